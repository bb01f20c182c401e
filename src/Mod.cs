using System.Collections;

namespace XConsole
{
    /// <summary>
    /// One module definition. It starts empty; XmlModulesOpen appends what the file holds.
    /// </summary>
    public class Mod : CtlBase
    {
        public void Init(int nID)
        {
            strParam.Clear();
        }

        /// <summary>
        /// Element n of Str_Selection, or "" when the module has no such element.
        /// </summary>
        public string GetSelectionStr(int n)
        {
            ArrayList strArray = GetParamStrArray("Str_Selection");
            if (n >= 0 && n < strArray.Count) return (string)strArray[n];
            return "";
        }
    }
}
