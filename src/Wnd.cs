using System.Collections.Generic;

namespace XConsole
{
    /// <summary>
    /// One window of the layout: its own entries, Rect_Window first, and the ids of its controls.
    /// </summary>
    public class Wnd : CtlBase
    {
        public List<int> nChildCtlID = new List<int>();

        public void Init(int nID)
        {
            nChildCtlID.Clear();
            strParam.Clear();
            strParam.Add("Rect_Window:300,20,300,200");
            strParam.Add("Str_Name:");
            strParam.Add("Str_ID:");
            strParam.Add("Color_Top:96,96,96");
            strParam.Add("Color_Bottom:32,32,32");
            strParam.Add("Int_TargetDev:-1");
            strParam.Add("Int_TargetIO:-1");
            strParam.Add("Int_TargetCh:-1");
            strParam.Add("Int_TargetAux:-1");
        }
    }
}
