// SKELETON: replaced by the real WndFrame.
using System;
using System.Windows.Forms;

namespace XConsole
{
    public class WndFrame : Form
    {
        public WndUsr[] wndUsr = new WndUsr[50];
        public Port[] port = new Port[16];
        public void Send(bool bWrite, string strMod, int nDev, int nIO, int nCh, int nAux, int nCol, int nDat) { }
        public void SendClear() { }
        public void SendAdd(string strMod, int nIO, int nCh, int nAux, int nCol, int nDat) { }
        public void Send(int nDev, bool bWrite) { }
        public void SendAll(int nDev, bool bDownSync) { }
        public void ReadMeter(int nDev) { }
        public void UpdateMeters() { }
        public void WndDatUpdateAll() { }
        public void WndStatus(int nDev, string str) { }
        public void Block(int nDev, bool bOn) { }
        public void ProgName(int nDev, int i, int nCode) { }
        public void ProgRecall(int nDev, int n) { }
        public void ProgStore(int nDev, int n) { }
        public void WndShow(string strID, int nDev, int nIO, int nCh, int nAux, bool bToggle) { }
        public void WndClose(string strID) { }
        public void WndClosed(string strID) { }
        public void WndShowAll() { }
        public void WndCloseAll() { }
        public void WndDevOpen(int nDev, bool bOn) { }
        public void OfflineMsgBox() { }
        public void RestartMsgBox() { }
    }
}
