namespace XConsole
{
    /// <summary>
    /// One control of a window. Rect_Window comes first, since SetLocation and SetSize act on entry
    /// 0, and every control has the same entries in the same order, which a paste relies on.
    /// </summary>
    public class Ctl : CtlBase
    {
        public string strType = "";

        /// <summary>
        /// Target values of -1 are generic: the control takes its window's target.
        /// </summary>
        public void Init(int nID, string _strType)
        {
            strType = _strType;
            strParam.Clear();
            strParam.Add("Rect_Window:0,0,64,24");
            strParam.Add("Str_Module:");
            strParam.Add("Str_Name:");
            strParam.Add("Str_ChildID:");
            strParam.Add("Str_Process:");
            strParam.Add("Int_TargetDev:-1");
            strParam.Add("Int_TargetIO:-1");
            strParam.Add("Int_TargetCh:-1");
            strParam.Add("Int_TargetAux:-1");
            strParam.Add("Color_Off:64,64,64");
            strParam.Add("Color_On:0,192,0");
            strParam.Add("Color_TextOff:255,255,255");
            strParam.Add("Color_TextOn:0,0,0");
            strParam.Add("Bool_Vertical:0");
            strParam.Add("Int_Count:10");
            strParam.Add("Int_TextLength:-1");
            strParam.Add("Int_Focus:0,0,0,0,0");
        }
    }
}
