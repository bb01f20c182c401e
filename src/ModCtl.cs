// SKELETON: replaced by the real ModCtl.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
    public class ModCtl : UserControl
    {
        public int nID, nCtlID, nDev, nIO, nCh, nAux, nDat, nDatMax, nCount, nTextLength;
        public int nFocusID, nFocusLeft, nFocusRight, nFocusUp, nFocusDown, nEQCtlNum, nXCtlNum;
        public string strName = "";
        public Color colorOff, colorOn, colorTextOff, colorTextOn;
        public bool bVertical, bHighlight, bSelect, bMove, bBtnPressed, bTextClicked, bTextModified;
        public TextBox textBox = new TextBox();
        public ModCtl(WndUsr parent, Doc doc, Sys sys, int _nID) { nID = _nID; }
        public void Init(int _nCtlID, int _nDev, int _nIO, int _nCh, int _nAux) { }
        public string StrType() { return ""; }
        public void SetText(string str) { strName = str; }
        public void SetDat(int n) { nDat = n; }
        public void Block(bool bOn) { }
        public void ScreenRedraw() { }
        public void BtnRelease() { }
        public void KeyEnter() { }
    }
}
