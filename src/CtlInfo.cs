using System;

namespace XConsole
{
    /// <summary>
    /// The control types a window can hold, as WndUsr's menu adds them.
    /// </summary>
    public class CtlInfo
    {
        private string[] strType = new string[] { "Button", "Fader", "Shuttle", "Meter", "Label", "Graph" };

        public bool StrTypeValid(string str)
        {
            return Array.IndexOf(strType, str) >= 0;
        }
    }
}
