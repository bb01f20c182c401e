/*
 * Backs a modal dialog that edits one device's name, number, network ID, IP address, gateway and
 * subnet mask. OnLoad copies values from the Doc into the controls and hides or disables parts
 * based on security level, communication type and product type. OnOK only checks ranges; it writes
 * nothing back to the Doc, and on bad input it cancels the close so the user can correct it. The
 * edited values stay in the public controls, which the caller reads after ShowDialog returns OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
    public partial class DlgSetupDevice : Form
    {
        /// <summary>
        /// Built by the field initializer, so it exists before InitializeComponent calls
        /// Get_Message for the captions.
        /// </summary>
        MessageList msl = new MessageList();
        private Sys sys = new Sys();

        /// <summary>
        /// _nDev is a zero-based device index into doc.strDevName and doc.nDevOemProgNum, and it
        /// must be below Sys.nDevMax. Otherwise setting comboBoxDevNum.SelectedIndex in OnLoad
        /// throws.
        /// </summary>
        public DlgSetupDevice(Doc _doc, Sys _sys, int _nDev)
        {
            doc = _doc;
            // This replaces the default Sys instance and must come before InitializeComponent,
            // which reads sys.Is_ch() to pick the caption language.
            sys = _sys;
            nDev = _nDev;
            InitializeComponent();
        }

        private void OnLoad(object sender, EventArgs e)
        {
            textBoxName.Text = doc.strDevName[nDev];
            int i;
            // The list shows one-based numbers while SelectedIndex stays zero-based, so nDev 2
            // selects the item "3".
            for (i = 0; i < Sys.nDevMax; i++)
                comboBoxDevNum.Items.Add(i + 1);
            comboBoxDevNum.SelectedIndex = nDev;
            // The IP, gateway and subnet arrays are indexed by octet alone, not by nDev, so every
            // device opens with the same four-part values.
            textBoxIP1.Text = sys.NumToStr(doc.nDevIP[0]);
            textBoxIP2.Text = sys.NumToStr(doc.nDevIP[1]);
            textBoxIP3.Text = sys.NumToStr(doc.nDevIP[2]);
            textBoxIP4.Text = sys.NumToStr(doc.nDevIP[3]);
            textBoxGateway1.Text = sys.NumToStr(doc.nDevGateway[0]);
            textBoxGateway2.Text = sys.NumToStr(doc.nDevGateway[1]);
            textBoxGateway3.Text = sys.NumToStr(doc.nDevGateway[2]);
            textBoxGateway4.Text = sys.NumToStr(doc.nDevGateway[3]);
            textBoxSubnet1.Text = sys.NumToStr(doc.nDevSubnet[0]);
            textBoxSubnet2.Text = sys.NumToStr(doc.nDevSubnet[1]);
            textBoxSubnet3.Text = sys.NumToStr(doc.nDevSubnet[2]);
            textBoxSubnet4.Text = sys.NumToStr(doc.nDevSubnet[3]);
            textBoxNetworkID.Text = sys.NumToStr(doc.nDevNetworkID);
            // Builds the read-only MAC text from a fixed prefix, the network ID divided by 256,
            // the network ID itself and the device index. Each value goes to NumToHex twice, first
            // with 1 and then with 0. For ID 300 the first pair receives 1 and the second receives
            // 300.
            textBoxMac.Text = "AC DE 48 ";
            textBoxMac.Text += sys.NumToHex(doc.nDevNetworkID / 256, 1);
            textBoxMac.Text += sys.NumToHex(doc.nDevNetworkID / 256, 0);
            textBoxMac.Text += " ";
            textBoxMac.Text += sys.NumToHex(doc.nDevNetworkID, 1);
            textBoxMac.Text += sys.NumToHex(doc.nDevNetworkID, 0);
            textBoxMac.Text += " ";
            textBoxMac.Text += sys.NumToHex(nDev, 1);
            textBoxMac.Text += sys.NumToHex(nDev, 0);
            // Item i holds the value i, so a stored program number can be used directly as the
            // SelectedIndex.
            for (i = 0; i < Sys.nProgMax; i++)
                comboBoxPresets.Items.Add(i);
            // An out-of-range program number falls back to 0 rather than throwing when the index
            // is set.
            if (doc.nDevOemProgNum[nDev] < Sys.nProgMax)
                comboBoxPresets.SelectedIndex = doc.nDevOemProgNum[nDev];
            else
                comboBoxPresets.SelectedIndex = 0;
            if (doc.nSecurityLevel != Sys.nSecurityFactory)
            {
                labelPresets.Visible = false;
                comboBoxPresets.Visible = false;
            }

            if (doc.config.GetParamInt("Int_CommType") != 0)
            {
                groupBoxIP.Enabled = false;
            }

            if (doc.ProductRack(nDev))
            {
                labelDevNum.Enabled = false;
                comboBoxDevNum.Enabled = false;
            }
        }

        /// <summary>
        /// The OK button already carries DialogResult.OK, so setting DialogResult.None here is what
        /// keeps the form open after an error. The octet check and the network-ID check run
        /// independently, so both message boxes can appear in one click. Only an upper bound of 255
        /// is tested for each octet, and 65535 for the network ID.
        /// </summary>
        private void OnOK(object sender, EventArgs e)
        {
            bool bValid = true;
            if (sys.StrToInt32(textBoxIP1.Text) > 255)
                bValid = false;
            if (sys.StrToInt32(textBoxIP2.Text) > 255)
                bValid = false;
            if (sys.StrToInt32(textBoxIP3.Text) > 255)
                bValid = false;
            if (sys.StrToInt32(textBoxIP4.Text) > 255)
                bValid = false;
            if (sys.StrToInt32(textBoxGateway1.Text) > 255)
                bValid = false;
            if (sys.StrToInt32(textBoxGateway2.Text) > 255)
                bValid = false;
            if (sys.StrToInt32(textBoxGateway3.Text) > 255)
                bValid = false;
            if (sys.StrToInt32(textBoxGateway4.Text) > 255)
                bValid = false;
            if (sys.StrToInt32(textBoxSubnet1.Text) > 255)
                bValid = false;
            if (sys.StrToInt32(textBoxSubnet2.Text) > 255)
                bValid = false;
            if (sys.StrToInt32(textBoxSubnet3.Text) > 255)
                bValid = false;
            if (sys.StrToInt32(textBoxSubnet4.Text) > 255)
                bValid = false;
            if (!bValid)
            {
                DlgMsgBox msgbox = new DlgMsgBox(msl.Get_Message(343, sys.Is_ch()), "Error", Color.Red, 0);
                msgbox.ShowDialog();
                this.DialogResult = DialogResult.None;
            }
            if (sys.StrToInt32(textBoxNetworkID.Text) > 65535)
            {
                DlgMsgBox msgbox = new DlgMsgBox(msl.Get_Message(344, sys.Is_ch()), "Error", Color.Red, 0);
                msgbox.ShowDialog();
                this.DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// Suppresses every key except digits, keypad digits, Left, Right, Tab, Delete and
        /// Backspace. KeyCode ignores modifier state, so a digit key is allowed whatever modifiers
        /// are held.
        /// </summary>
        private void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode != Keys.D0 && e.KeyCode != Keys.D1 && e.KeyCode != Keys.D2 && e.KeyCode != Keys.D3 && e.KeyCode != Keys.D4
                && e.KeyCode != Keys.D5 && e.KeyCode != Keys.D6 && e.KeyCode != Keys.D7 && e.KeyCode != Keys.D8 && e.KeyCode != Keys.D9
                && e.KeyCode != Keys.NumPad0 && e.KeyCode != Keys.NumPad1 && e.KeyCode != Keys.NumPad2 && e.KeyCode != Keys.NumPad3
                && e.KeyCode != Keys.NumPad4 && e.KeyCode != Keys.NumPad5 && e.KeyCode != Keys.NumPad6 && e.KeyCode != Keys.NumPad7
                && e.KeyCode != Keys.NumPad8 && e.KeyCode != Keys.NumPad9
                && e.KeyCode != Keys.Left && e.KeyCode != Keys.Right && e.KeyCode != Keys.Tab && e.KeyCode != Keys.Delete
                && e.KeyCode != Keys.Back)
                e.SuppressKeyPress = true;
        }

        private Doc doc;
        private int nDev;
    }
}
