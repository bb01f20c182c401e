/*
 * Runs a modal connection dialog that trades data with the caller only through its public arrays.
 * Load reads nPort, nIP, bOnline, nType and bComPortAvailable once to fill the controls, so the
 * caller must set them before the form is shown. After that, the event handlers write each edit
 * straight back into the same arrays, which the caller reads once the dialog closes. init builds
 * one row per device at runtime: a toggle button, a port list and four octet boxes, under two mode
 * buttons. RadioUpdate and CheckUpdate share one rule: a row's inputs are enabled only when its
 * toggle is on, and only in the column of the chosen mode.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

namespace XConsole {
    public class DlgSetupConnect2 : System.Windows.Forms.Form {
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.GroupBox gB;
        private System.Windows.Forms.GroupBox gBTool;

        private Button buttonCommandPrompt;
        private Button buttonDeviceManager;

        private System.ComponentModel.IContainer components = null;
        private Sys sys = new Sys ();
        /// <summary>
        /// Holds the selected list index for each device row. Load adds item j from the number j +
        /// 1, so index 0 is the first listed port.
        /// </summary>
        public int [] nPort = new int [Sys.nDevMax];
        /// <summary>
        /// Holds four numbers per device row, one for each octet box in comNet. comNet_KeyUp
        /// rewrites the whole row at once.
        /// </summary>
        public int [, ] nIP = new int [Sys.nDevMax, 4];
        /// <summary>
        /// Holds the on/off flag for each row. Load copies it to the toggle buttons and CheckUpdate
        /// updates it.
        /// </summary>
        public bool [] bOnline = new bool [Sys.nDevMax];
        private CheckButton [] butDevice = new CheckButton [Sys.nDevMax];
        private radioButton radioPort = new radioButton ();
        private radioButton radioNet = new radioButton ();
        private System.Windows.Forms.ComboBox [] comPort =
            new System.Windows.Forms.ComboBox [Sys.nDevMax];
        private System.Windows.Forms.ComboBox [, ] comNet =
            new System.Windows.Forms.ComboBox [Sys.nDevMax, 4];
        /// <summary>
        /// Set by comNet_KeyDown and read by comNet_KeyPress for the same keystroke; this works
        /// because KeyDown fires before KeyPress.
        /// </summary>
        private bool bKeyNumber;
        public int nDev;
        /// <summary>
        /// Indexed by port number minus one. Load only marks unavailable ports in their caption and
        /// still lists them, so they stay selectable.
        /// </summary>
        public bool [] bComPortAvailable = new bool [Sys.nCommPortMax];
        /// <summary>
        /// 0 means port mode and 1 means network mode. Load treats any non-zero value as network
        /// mode, and RadioUpdate writes the value back.
        /// </summary>
        public int nType;

        public DlgSetupConnect2 () {
            // The designer controls must exist first, because init places the runtime rows inside
            // gB and sizes the layout around gBTool.
            InitializeComponent ();
            init ();
            // Both mode buttons share one handler, which tells them apart by their index field.
            radioPort.Click += new System.EventHandler (RadioUpdate);
            radioNet.Click += new System.EventHandler (RadioUpdate);
        }

        protected override void Dispose (bool disposing) {
            if (disposing && components != null) {
                components.Dispose ();
            }
            base.Dispose (disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent () {
            this.buttonCancel = new System.Windows.Forms.Button ();
            this.buttonOK = new System.Windows.Forms.Button ();
            this.gB = new System.Windows.Forms.GroupBox ();
            this.gBTool = new System.Windows.Forms.GroupBox ();
            this.buttonCommandPrompt = new System.Windows.Forms.Button ();
            this.buttonDeviceManager = new System.Windows.Forms.Button ();
            this.gB.SuspendLayout ();
            this.gBTool.SuspendLayout ();
            this.SuspendLayout ();
            // 
            // buttonCancel
            // 
            this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(255, 523);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(100, 28);
            this.buttonCancel.TabIndex = 9;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point (63, 523);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(100, 28);
            this.buttonOK.TabIndex = 8;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // gB
            // 
            this.gB.Controls.Add (this.gBTool);
            this.gB.Location = new System.Drawing.Point (10, 8);
            this.gB.Name = "gB";
            this.gB.Size = new System.Drawing.Size(401, 504);
            this.gB.TabIndex = 112;
            this.gB.TabStop = false;
            this.gB.Text = "Connection";
            // 
            // gBTool
            // 
            this.gBTool.BackColor = System.Drawing.Color.Transparent;
            this.gBTool.Controls.Add (this.buttonCommandPrompt);
            this.gBTool.Controls.Add (this.buttonDeviceManager);
            this.gBTool.Location = new System.Drawing.Point (3, 442);
            this.gBTool.Name = "gBTool";
            this.gBTool.Size = new System.Drawing.Size(391, 52);
            this.gBTool.TabIndex = 29;
            this.gBTool.TabStop = false;
            this.gBTool.Text = "Windows Tools for troubleshooting";
            // 
            // buttonCommandPrompt
            // 
            this.buttonCommandPrompt.Location = new System.Drawing.Point(225, 22);
            this.buttonCommandPrompt.Name = "buttonCommandPrompt";
            this.buttonCommandPrompt.Size = new System.Drawing.Size(124, 21);
            this.buttonCommandPrompt.TabIndex = 9;
            this.buttonCommandPrompt.Text = "Command Prompt";
            this.buttonCommandPrompt.UseVisualStyleBackColor = true;
            this.buttonCommandPrompt.Click += new System.EventHandler(this.OnCommandPrompt);
            // 
            // buttonDeviceManager
            // 
            this.buttonDeviceManager.Location = new System.Drawing.Point(39, 23);
            this.buttonDeviceManager.Name = "buttonDeviceManager";
            this.buttonDeviceManager.Size = new System.Drawing.Size(124, 21);
            this.buttonDeviceManager.TabIndex = 8;
            this.buttonDeviceManager.Text = "Device Manager";
            this.buttonDeviceManager.UseVisualStyleBackColor = true;
            this.buttonDeviceManager.Click += new System.EventHandler(this.OnDeviceManager);
            // 
            // DlgSetupConnect2
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size (422, 559);
            this.Controls.Add (this.gB);
            this.Controls.Add (this.buttonCancel);
            this.Controls.Add (this.buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgSetupConnect2";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Connection Setup";
            this.Load += new System.EventHandler (this.DlgSetupConnect2_Load);
            this.gB.ResumeLayout(false);
            this.gBTool.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Builds all runtime controls and sizes the group box and form to fit them. Each position
        /// is computed from controls created earlier, so the creation order here matters.
        /// </summary>
        private void init ( ) {
            radioPort.Location = new Point (79, 15);
            radioPort.Size = new Size (121, 24);
            radioPort.strText = "Serial Port/USB";
            // RadioUpdate checks for -1 to recognise this button; radioNet gets -2.
            radioPort.index = -1;
            gB.Controls.Add (radioPort);

            // Placed 10 px to the right of radioPort: 79 + 121 + 10 gives a left edge of 210.
            radioNet.Location = new Point (radioPort.Left + radioPort.Width + 10,
                radioPort.Top);
            radioNet.Size = new Size (180, 24);
            radioNet.strText = "CAT-5 Ethernet";
            radioNet.index = -2;
            gB.Controls.Add (radioNet);

            butDevice [0] = new CheckButton ();
            butDevice [0].Location = new Point (7, 42);
            butDevice [0].Size = new Size (69, 22);
            butDevice [0].Text = "Device 1";
            butDevice [0].index = 0;
            gB.Controls.Add (butDevice [0]);
            butDevice [0].Click += new System.EventHandler (CheckUpdate);

            // Each button sits 3 px below the previous one, and buttons are 22 px high, so row i
            // has top 42 + 25 * i. For example, the third row (i = 2) starts at 92.
            for (int i = 1; i < butDevice.Length; i++) {
                butDevice [i] = new CheckButton ();
                butDevice [i].Location = new Point (butDevice [i - 1].Left,
                    butDevice [i - 1].Top + butDevice [i - 1].Height + 3);
                butDevice [i].Size = new Size (69, 22);
                butDevice [i].Text = "Device " + (i + 1).ToString ();
                butDevice [i].index = i;
                gB.Controls.Add (butDevice [i]);
                butDevice [i].Click += new System.EventHandler (CheckUpdate);
            }
            // The group height is the last button's bottom, plus 10 px, plus room for the tools
            // box, which is moved below the rows further down.
            gB.Height = butDevice [butDevice.Length - 1].Top +
                butDevice [butDevice.Length - 1].Height + 10 + gBTool.Height;
            // 210 + 180 + 7 gives a group width of 397.
            gB.Width = radioNet.Left + radioNet.Width + 7;
            for (int i = 0; i < comPort.Length; i++) {
                comPort [i] = new ComboBox ();
                // Each port list takes its row's top and the width of the port mode button, so it
                // lines up in a column under that button.
                comPort [i].Location = new Point (radioPort.Left, butDevice [i].Top);
                comPort [i].Size = new Size (radioPort.Width, 20);
                comPort [i].DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                comPort [i].Enabled = false;
                // Tag keeps the row number as a boxed int, which the handlers cast back to find
                // the row.
                comPort [i].Tag = i;
                gB.Controls.Add (comPort [i]);
                comPort [i].SelectedIndexChanged += new System.EventHandler (comPort_SelectedIndexChanged);
            }
            for (int i = 0; i <= comNet.GetUpperBound (0); i++) {
                for (int j = 0; j <= comNet.GetUpperBound (1); j++) {
                    comNet [i, j] = new ComboBox ();
                    comNet [i, j].Size = new Size (45, 20);
                    // Octet j starts at 210 + 45 * j, so the four boxes sit at 210, 255, 300 and
                    // 345, under the network mode button.
                    comNet [i, j].Location = new Point (radioNet.Left +
                        j * comNet [i, j].Width, butDevice [i].Top);
                    comNet [i, j].Enabled = false;
                    comNet [i, j].MaxLength = 3;
                    comNet [i, j].Tag = i;
                    gB.Controls.Add (comNet [i, j]);
                    comNet [i, j].Enter += new System.EventHandler (comNet_Enter);
                    comNet [i, j].KeyDown += new KeyEventHandler (comNet_KeyDown);
                    comNet [i, j].KeyPress += new KeyPressEventHandler (comNet_KeyPress);
                    comNet [i, j].KeyUp += new KeyEventHandler (comNet_KeyUp);
                    // Picking from the list raises no KeyUp, so this rereads the row through the
                    // same handler. The null argument is harmless because comNet_KeyUp never reads
                    // it.
                    comNet [i, j].SelectedIndexChanged += delegate (object o, EventArgs ev) { comNet_KeyUp (o, null); };
                }
            }
            // Moves the tools box to 5 px below the last row, replacing its designer position.
            gBTool.Top = butDevice [butDevice.Length - 1].Top +
               butDevice [butDevice.Length - 1].Height + 5;
            // The form width is the group's right edge plus a 10 px margin: 10 + 397 + 10 = 417.
            Width = gB.Left + gB.Width + 10;
        }

        /// <summary>
        /// Copies the caller's arrays into the controls, then applies the saved mode so the enabled
        /// state matches.
        /// </summary>
        private void DlgSetupConnect2_Load (object sender, EventArgs e) {
            for (int i = 0; i < comPort.Length; i++) {
                for (int j = 0; j < Sys.nCommPortMax; j++) {
                    // Every port is listed whether or not it is available, so list index j always
                    // stands for port j + 1 and a stored nPort index keeps its meaning.
                    if (bComPortAvailable [j])
                        comPort [i].Items.Add (sys.NumToStr (j + 1));
                    else
                        comPort [i].Items.Add (sys.NumToStr (j + 1) + " (Not Available)");
                }
                // Throws if nPort holds a value outside -1 to Sys.nCommPortMax - 1. Assigning it
                // also raises comPort_SelectedIndexChanged, which writes the same value back.
                comPort [i].SelectedIndex = nPort [i];
                // Setting Checked from code raises no Click, so CheckUpdate does not run here;
                // enabling the inputs is left to the RadioUpdate call below.
                butDevice [i].Checked = bOnline [i];
                for (int j = 0; j <= comNet.GetUpperBound (1); j++) {
                    // The octet lists are still empty at this point, since they fill on first
                    // focus, so only the text is set.
                    comNet [i, j].Text = nIP [i, j].ToString ();
                }
            }
            // RadioUpdate is called directly because setting Checked from code does not raise the
            // Click event it is wired to.
            if (nType == 0) {
                radioPort.Checked = true;
                RadioUpdate (radioPort, new EventArgs ());
            } else {
                radioNet.Checked = true;
                RadioUpdate (radioNet, new EventArgs ());
            }
        }

        /// <summary>
        /// Rereads all four octets of the row on every key release and every pick from the list,
        /// so nIP tracks the shown text.
        /// </summary>
        private void comNet_KeyUp (object sender, KeyEventArgs e) {
            // Tag holds the row, so a change in any of the four boxes rereads the whole row.
            int iIndex = (int) ((ComboBox) sender).Tag;
            nIP [iIndex, 0] = sys.StrToInt32 (comNet [iIndex, 0].Text);
            nIP [iIndex, 1] = sys.StrToInt32 (comNet [iIndex, 1].Text);
            nIP [iIndex, 2] = sys.StrToInt32 (comNet [iIndex, 2].Text);
            nIP [iIndex, 3] = sys.StrToInt32 (comNet [iIndex, 3].Text);
        }

        private void comPort_SelectedIndexChanged (object sender, EventArgs e) {
            int iIndex = (int) ((ComboBox) sender).Tag;
            // Stores the list index itself, not a port number. Item k was built from the number k
            // + 1.
            nPort [iIndex] = comPort [iIndex].SelectedIndex;
        }

        private void comNet_KeyPress (object sender, KeyPressEventArgs e) {
            // Marking the key handled drops its character, so only keys flagged by comNet_KeyDown
            // put text in the box.
            if (!bKeyNumber)
                e.Handled = true;
        }

        private void comNet_KeyDown (object sender, KeyEventArgs e) {
            // Top-row digits, keypad digits and Backspace mark the keystroke as allowed; any other
            // key clears the flag.
            if ((e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9) || (e.KeyCode >= Keys.NumPad0 && e.KeyCode <= Keys.NumPad9) ||
                 e.KeyCode == Keys.Back)
                bKeyNumber = true;
            else
                bKeyNumber = false;
        }

        private void comNet_Enter (object sender, EventArgs e) {
            // Fills the list with 1 to 255 on first focus only; the count check stops a second
            // fill when the box is entered again. 0 is not offered in the list, though it can be
            // typed.
            if (((ComboBox) sender).Items.Count < 1) {
                for (int i = 1; i <= 255; i++)
                    ((ComboBox) sender).Items.Add (i);
            }
        }

        /// <summary>
        /// Enables only the checked rows in the chosen mode's column and disables the other column
        /// entirely. Any index other than -1 is taken as network mode.
        /// </summary>
        private void RadioUpdate (object sender, EventArgs e) {           
            if (((radioButton) sender).index == -1) {  // port
                for (int i = 0; i <= comNet.GetUpperBound (0); i++) {
                    for (int j = 0; j <= comNet.GetUpperBound (1); j++) {
                        comNet [i, j].Enabled = false;
                    }
                }
                for (int i = 0; i < butDevice.Length; i++) {
                    if (butDevice[i].Checked)
                        comPort [i].Enabled = true;
                    else
                        comPort [i].Enabled = false;
                }
                nType = 0;
            } else {  // net
                for (int i = 0; i < butDevice.Length; i++)
                    comPort [i].Enabled = false;
                for (int i = 0; i <= comNet.GetUpperBound (0); i++) {
                    for (int j = 0; j <= comNet.GetUpperBound (1); j++) {
                        if (butDevice [i].Checked)
                            comNet [i, j].Enabled = true;
                        else
                            comNet [i, j].Enabled = false;
                    }
                }
                nType = 1;
            }
        }
        
        /// <summary>
        /// Keeps one row in step when its toggle changes. The row's control in the current mode
        /// follows the toggle, the other column stays as RadioUpdate left it, and bOnline records
        /// the new state.
        /// </summary>
        private void CheckUpdate (object sender, EventArgs e) {
            if (((CheckButton) sender).Checked) {
                if (radioPort.Checked)
                    comPort [((CheckButton) sender).index].Enabled = true;
                else {
                    // 4 matches the second dimension of comNet.
                    for (int i = 0; i < 4; i++)
                        comNet [((CheckButton) sender).index, i].Enabled = true;
                }
            } else {
                if (radioPort.Checked)
                    comPort [((CheckButton) sender).index].Enabled = false;
                else {
                    for (int i = 0; i < 4; i++)
                        comNet [((CheckButton) sender).index, i].Enabled = false;
                }
            }
            bOnline [((CheckButton) sender).index] = ((CheckButton) sender).Checked;
        }

        private void OnDeviceManager (object sender, EventArgs e) {
            // Launch errors are swallowed, so a failed start leaves the dialog running unchanged.
            try {
                Process process = new Process();
                process.StartInfo.FileName = "devmgmt.msc";
                process.StartInfo.CreateNoWindow = true;
                process.Start();
                // Dispose releases only this Process object; the launched tool keeps running.
                process.Dispose();
            }
            catch {
            }
        }

        private void OnCommandPrompt(object sender, EventArgs e) {
            try {
                Process process = new Process();
                process.StartInfo.FileName = "cmd";
                process.StartInfo.CreateNoWindow = true;
                process.Start();
                process.Dispose();
            }
            catch {
            }
        }        
    }

    /// <summary>
    /// A check box drawn as a push button. It shows a transparent background when checked and the
    /// plain control colour when not; index holds its row for CheckUpdate.
    /// </summary>
    public class CheckButton : System.Windows.Forms.CheckBox {
        public int index = 0;

        protected override void OnCheckedChanged(System.EventArgs e) {
            if (Checked) {
                BackColor = System.Drawing.Color.Transparent;
            } else {
                BackColor = System.Drawing.SystemColors.Control;
            }
            base.OnCheckedChanged(e);
        }

        protected override void OnCreateControl() {
            Appearance = System.Windows.Forms.Appearance.Button;
            // Applies the colour for the initial Checked state, because OnCheckedChanged otherwise
            // runs only when the state changes.
            OnCheckedChanged(new System.EventArgs());
        }
    }

    /// <summary>
    /// Draws strText itself, centred, instead of Text. When checked, the text shifts down 1 px.
    /// </summary>
    public class radioButton : System.Windows.Forms.RadioButton {
        public string strText = "";
        public int index = -1;

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) {
            // The base paint draws the button face first; strText is then drawn over it.
            base.OnPaint(e);

            System.Drawing.StringFormat sf = new System.Drawing.StringFormat();
            sf.Alignment = System.Drawing.StringAlignment.Center;
            sf.LineAlignment = System.Drawing.StringAlignment.Center;
            System.Drawing.Rectangle r = ClientRectangle;
            if (Checked)
                r.Offset(0, 1);
            System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(ForeColor);
            e.Graphics.DrawString(strText, Font, brush, r, sf);
            brush.Dispose();
            sf.Dispose();
        }

        protected override void OnCheckedChanged(System.EventArgs e) {
            if (Checked) {
                BackColor = System.Drawing.Color.Transparent;
            } else {
                BackColor = System.Drawing.SystemColors.Control;
            }
            base.OnCheckedChanged(e);
        }

        protected override void OnCreateControl() {
            Appearance = System.Windows.Forms.Appearance.Button;
            // Applies the initial background colour in the same way as CheckButton.
            OnCheckedChanged(new System.EventArgs());
        }
    }
}
