// SKELETON: each class is replaced by its own file.
using System;
using System.Windows.Forms;

namespace XConsole
{
    public class DlgSetupCh : Form
    {
        public int nCh;
        public DlgSetupCh(Doc doc, int nDev, int nIO, int _nCh) { nCh = _nCh; }
    }
    public class DlgSetupSysWnd : Form
    {
        public CheckBox checkBoxPlot1 = new CheckBox(), checkBoxPlot2 = new CheckBox(), checkBoxPlot3 = new CheckBox(), checkBoxPlot4 = new CheckBox();
        public CheckBox checkBoxPlot5 = new CheckBox(), checkBoxPlot6 = new CheckBox(), checkBoxPlot7 = new CheckBox(), checkBoxPlot8 = new CheckBox();
        public CheckBox checkBoxPEQ = new CheckBox(), checkBoxGEQ = new CheckBox(), checkBoxMag = new CheckBox(), checkBoxPhase = new CheckBox();
        public DlgSetupSysWnd(WndUsr wnd, Doc doc, Sys sys, int nDev) { }
    }
    public class DlgSetupProg : Form
    {
        public int nOption;
        public ComboBox comboBoxNum = new ComboBox();
        public TextBox textBoxName = new TextBox();
        public DlgSetupProg(Doc doc, Sys sys, int nDev, bool bConnect) { }
    }
    public class DlgSetupFIR : Form
    {
        public DlgSetupFIR(Doc doc, Sys sys, int nDev) { }
    }
    public class DlgSetupMic : Form
    {
        public ComboBox comboBoxType1 = new ComboBox(), comboBoxType2 = new ComboBox(), comboBoxType3 = new ComboBox(), comboBoxType4 = new ComboBox();
        public ComboBox comboBoxType5 = new ComboBox(), comboBoxType6 = new ComboBox(), comboBoxType7 = new ComboBox(), comboBoxType8 = new ComboBox();
        public CheckBox checkBoxPhantom1 = new CheckBox(), checkBoxPhantom2 = new CheckBox(), checkBoxPhantom3 = new CheckBox(), checkBoxPhantom4 = new CheckBox();
        public CheckBox checkBoxPhantom5 = new CheckBox(), checkBoxPhantom6 = new CheckBox(), checkBoxPhantom7 = new CheckBox(), checkBoxPhantom8 = new CheckBox();
        public ComboBox comboBoxGain1 = new ComboBox(), comboBoxGain2 = new ComboBox(), comboBoxGain3 = new ComboBox(), comboBoxGain4 = new ComboBox();
        public ComboBox comboBoxGain5 = new ComboBox(), comboBoxGain6 = new ComboBox(), comboBoxGain7 = new ComboBox(), comboBoxGain8 = new ComboBox();
        public DlgSetupMic(Doc doc, int nDev) { }
    }
    public class DlgSetupUsrWnd : Form
    {
        public ComboBox comboBoxDev = new ComboBox(), comboBoxOut = new ComboBox(), comboBoxCh = new ComboBox(), comboBoxAux = new ComboBox();
        public Button buttonTop = new Button(), buttonBottom = new Button();
        public TextBox textBoxName = new TextBox(), textBoxID = new TextBox(), textBoxWnd = new TextBox();
        public DlgSetupUsrWnd(WndUsr wnd, Doc doc, Sys sys) { }
    }
}
