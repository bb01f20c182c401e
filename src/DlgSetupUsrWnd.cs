/*
 * Shows one user window's settings in a fixed dialog for editing. When the form loads, OnLoad
 * copies the name, the ID and the raw rectangle text of doc.wnd at the window's nWndID into the
 * text boxes. Clicking a colour button passes its background to sys.SetColor and keeps the result.
 * OK and Cancel close the form with their DialogResult, also on Enter and Escape, and nothing here
 * writes back to the document. Every caption is a message number looked up in msl with
 * sys.Is_ch().
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
    /// <summary>
    /// Window setup in CAD mode. The dialog fills name, ID and rectangle from the window; the
    /// caller fills the target combos and the colour buttons and reads everything back after OK.
    /// </summary>
    public class DlgSetupUsrWnd : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.GroupBox groupBoxWnd;
        private System.Windows.Forms.GroupBox groupBoxColor;
        private System.Windows.Forms.GroupBox groupBoxTarget;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.Label labelID;
        private System.Windows.Forms.Label labelWnd;
        private System.Windows.Forms.Label labelTop;
        private System.Windows.Forms.Label labelBottom;
        private System.Windows.Forms.Label labelDev;
        private System.Windows.Forms.Label labelOut;
        private System.Windows.Forms.Label labelCh;
        private System.Windows.Forms.Label labelAux;
        /// <summary>
        /// These are public, like the buttons and combos below, so the caller can fill them before
        /// showing the form and read them after OK.
        /// </summary>
        public System.Windows.Forms.TextBox textBoxName;
        public System.Windows.Forms.TextBox textBoxID;
        public System.Windows.Forms.TextBox textBoxWnd;
        public System.Windows.Forms.Button buttonTop;
        public System.Windows.Forms.Button buttonBottom;
        public System.Windows.Forms.ComboBox comboBoxDev;
        public System.Windows.Forms.ComboBox comboBoxOut;
        public System.Windows.Forms.ComboBox comboBoxCh;
        public System.Windows.Forms.ComboBox comboBoxAux;

        private WndUsr wnd;
        private Doc doc;
        private MessageList msl = new MessageList();
        private Sys sys = new Sys();
        private System.ComponentModel.IContainer components = null;

        public DlgSetupUsrWnd(WndUsr _wnd, Doc _doc, Sys _sys)
        {
            wnd = _wnd;
            doc = _doc;
            // This is set before InitializeComponent, whose captions read sys.Is_ch(), and it
            // replaces the field's own new Sys().
            sys = _sys;
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBoxWnd = new System.Windows.Forms.GroupBox();
            this.groupBoxColor = new System.Windows.Forms.GroupBox();
            this.groupBoxTarget = new System.Windows.Forms.GroupBox();
            this.labelName = new System.Windows.Forms.Label();
            this.labelID = new System.Windows.Forms.Label();
            this.labelWnd = new System.Windows.Forms.Label();
            this.labelTop = new System.Windows.Forms.Label();
            this.labelBottom = new System.Windows.Forms.Label();
            this.labelDev = new System.Windows.Forms.Label();
            this.labelOut = new System.Windows.Forms.Label();
            this.labelCh = new System.Windows.Forms.Label();
            this.labelAux = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.textBoxID = new System.Windows.Forms.TextBox();
            this.textBoxWnd = new System.Windows.Forms.TextBox();
            this.buttonTop = new System.Windows.Forms.Button();
            this.buttonBottom = new System.Windows.Forms.Button();
            this.comboBoxDev = new System.Windows.Forms.ComboBox();
            this.comboBoxOut = new System.Windows.Forms.ComboBox();
            this.comboBoxCh = new System.Windows.Forms.ComboBox();
            this.comboBoxAux = new System.Windows.Forms.ComboBox();
            this.groupBoxWnd.SuspendLayout();
            this.groupBoxColor.SuspendLayout();
            this.groupBoxTarget.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(16, 28);
            this.labelName.Name = "labelName";
            this.labelName.TabIndex = 0;
            this.labelName.Text = msl.Get_Message(352, sys.Is_ch());
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(224, 24);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(160, 20);
            this.textBoxName.TabIndex = 1;
            // 
            // labelID
            // 
            this.labelID.AutoSize = true;
            this.labelID.Location = new System.Drawing.Point(16, 56);
            this.labelID.Name = "labelID";
            this.labelID.TabIndex = 2;
            this.labelID.Text = msl.Get_Message(354, sys.Is_ch());
            // 
            // textBoxID
            // 
            this.textBoxID.Location = new System.Drawing.Point(224, 52);
            this.textBoxID.Name = "textBoxID";
            this.textBoxID.Size = new System.Drawing.Size(160, 20);
            this.textBoxID.TabIndex = 3;
            // 
            // labelWnd
            // 
            this.labelWnd.AutoSize = true;
            this.labelWnd.Location = new System.Drawing.Point(16, 84);
            this.labelWnd.Name = "labelWnd";
            this.labelWnd.TabIndex = 4;
            this.labelWnd.Text = msl.Get_Message(353, sys.Is_ch());
            // 
            // textBoxWnd
            // 
            this.textBoxWnd.Location = new System.Drawing.Point(224, 80);
            this.textBoxWnd.Name = "textBoxWnd";
            this.textBoxWnd.Size = new System.Drawing.Size(160, 20);
            this.textBoxWnd.TabIndex = 5;
            // 
            // groupBoxWnd
            // 
            this.groupBoxWnd.Controls.Add(this.labelName);
            this.groupBoxWnd.Controls.Add(this.textBoxName);
            this.groupBoxWnd.Controls.Add(this.labelID);
            this.groupBoxWnd.Controls.Add(this.textBoxID);
            this.groupBoxWnd.Controls.Add(this.labelWnd);
            this.groupBoxWnd.Controls.Add(this.textBoxWnd);
            this.groupBoxWnd.Location = new System.Drawing.Point(8, 8);
            this.groupBoxWnd.Name = "groupBoxWnd";
            this.groupBoxWnd.Size = new System.Drawing.Size(400, 112);
            this.groupBoxWnd.TabIndex = 0;
            this.groupBoxWnd.TabStop = false;
            this.groupBoxWnd.Text = msl.Get_Message(358, sys.Is_ch());
            // 
            // labelTop
            // 
            this.labelTop.AutoSize = true;
            this.labelTop.Location = new System.Drawing.Point(16, 28);
            this.labelTop.Name = "labelTop";
            this.labelTop.TabIndex = 0;
            this.labelTop.Text = msl.Get_Message(357, sys.Is_ch());
            // 
            // buttonTop
            // 
            this.buttonTop.FlatAppearance.BorderSize = 0;
            this.buttonTop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonTop.Location = new System.Drawing.Point(80, 24);
            this.buttonTop.Name = "buttonTop";
            this.buttonTop.Size = new System.Drawing.Size(96, 23);
            this.buttonTop.TabIndex = 1;
            this.buttonTop.UseVisualStyleBackColor = false;
            this.buttonTop.Click += new System.EventHandler(this.OnTopClick);
            // 
            // labelBottom
            // 
            this.labelBottom.AutoSize = true;
            this.labelBottom.Location = new System.Drawing.Point(16, 60);
            this.labelBottom.Name = "labelBottom";
            this.labelBottom.TabIndex = 2;
            this.labelBottom.Text = msl.Get_Message(356, sys.Is_ch());
            // 
            // buttonBottom
            // 
            this.buttonBottom.FlatAppearance.BorderSize = 0;
            this.buttonBottom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonBottom.Location = new System.Drawing.Point(80, 56);
            this.buttonBottom.Name = "buttonBottom";
            this.buttonBottom.Size = new System.Drawing.Size(96, 23);
            this.buttonBottom.TabIndex = 3;
            this.buttonBottom.UseVisualStyleBackColor = false;
            this.buttonBottom.Click += new System.EventHandler(this.OnBottomClick);
            // 
            // groupBoxColor
            // 
            this.groupBoxColor.Controls.Add(this.labelTop);
            this.groupBoxColor.Controls.Add(this.buttonTop);
            this.groupBoxColor.Controls.Add(this.labelBottom);
            this.groupBoxColor.Controls.Add(this.buttonBottom);
            this.groupBoxColor.Location = new System.Drawing.Point(8, 128);
            this.groupBoxColor.Name = "groupBoxColor";
            this.groupBoxColor.Size = new System.Drawing.Size(192, 148);
            this.groupBoxColor.TabIndex = 1;
            this.groupBoxColor.TabStop = false;
            this.groupBoxColor.Text = msl.Get_Message(355, sys.Is_ch());
            // 
            // labelDev
            // 
            this.labelDev.AutoSize = true;
            this.labelDev.Location = new System.Drawing.Point(16, 28);
            this.labelDev.Name = "labelDev";
            this.labelDev.TabIndex = 0;
            this.labelDev.Text = msl.Get_Message(76, sys.Is_ch());
            // 
            // comboBoxDev
            // 
            this.comboBoxDev.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDev.FormattingEnabled = true;
            this.comboBoxDev.Location = new System.Drawing.Point(104, 24);
            this.comboBoxDev.Name = "comboBoxDev";
            this.comboBoxDev.Size = new System.Drawing.Size(88, 21);
            this.comboBoxDev.TabIndex = 1;
            // 
            // labelOut
            // 
            this.labelOut.AutoSize = true;
            this.labelOut.Location = new System.Drawing.Point(16, 58);
            this.labelOut.Name = "labelOut";
            this.labelOut.TabIndex = 2;
            this.labelOut.Text = msl.Get_Message(77, sys.Is_ch());
            // 
            // comboBoxOut
            // 
            this.comboBoxOut.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxOut.FormattingEnabled = true;
            this.comboBoxOut.Location = new System.Drawing.Point(104, 54);
            this.comboBoxOut.Name = "comboBoxOut";
            this.comboBoxOut.Size = new System.Drawing.Size(88, 21);
            this.comboBoxOut.TabIndex = 3;
            // 
            // labelCh
            // 
            this.labelCh.AutoSize = true;
            this.labelCh.Location = new System.Drawing.Point(16, 88);
            this.labelCh.Name = "labelCh";
            this.labelCh.TabIndex = 4;
            this.labelCh.Text = msl.Get_Message(78, sys.Is_ch());
            // 
            // comboBoxCh
            // 
            this.comboBoxCh.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCh.FormattingEnabled = true;
            this.comboBoxCh.Location = new System.Drawing.Point(104, 84);
            this.comboBoxCh.Name = "comboBoxCh";
            this.comboBoxCh.Size = new System.Drawing.Size(88, 21);
            this.comboBoxCh.TabIndex = 5;
            // 
            // labelAux
            // 
            this.labelAux.AutoSize = true;
            this.labelAux.Location = new System.Drawing.Point(16, 118);
            this.labelAux.Name = "labelAux";
            this.labelAux.TabIndex = 6;
            this.labelAux.Text = msl.Get_Message(127, sys.Is_ch());
            // 
            // comboBoxAux
            // 
            this.comboBoxAux.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAux.FormattingEnabled = true;
            this.comboBoxAux.Location = new System.Drawing.Point(104, 114);
            this.comboBoxAux.Name = "comboBoxAux";
            this.comboBoxAux.Size = new System.Drawing.Size(88, 21);
            this.comboBoxAux.TabIndex = 7;
            // 
            // groupBoxTarget
            // 
            this.groupBoxTarget.Controls.Add(this.labelDev);
            this.groupBoxTarget.Controls.Add(this.comboBoxDev);
            this.groupBoxTarget.Controls.Add(this.labelOut);
            this.groupBoxTarget.Controls.Add(this.comboBoxOut);
            this.groupBoxTarget.Controls.Add(this.labelCh);
            this.groupBoxTarget.Controls.Add(this.comboBoxCh);
            this.groupBoxTarget.Controls.Add(this.labelAux);
            this.groupBoxTarget.Controls.Add(this.comboBoxAux);
            this.groupBoxTarget.Location = new System.Drawing.Point(208, 128);
            this.groupBoxTarget.Name = "groupBoxTarget";
            this.groupBoxTarget.Size = new System.Drawing.Size(200, 148);
            this.groupBoxTarget.TabIndex = 2;
            this.groupBoxTarget.TabStop = false;
            this.groupBoxTarget.Text = msl.Get_Message(74, sys.Is_ch());
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(92, 288);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(100, 30);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = msl.Get_Message(58, sys.Is_ch());
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(224, 288);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(100, 30);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = msl.Get_Message(56, sys.Is_ch());
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // DlgSetupUsrWnd
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(416, 330);
            this.Controls.Add(this.groupBoxWnd);
            this.Controls.Add(this.groupBoxColor);
            this.Controls.Add(this.groupBoxTarget);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgSetupUsrWnd";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = msl.Get_Message(358, sys.Is_ch());
            this.Load += new System.EventHandler(this.OnLoad);
            this.groupBoxWnd.ResumeLayout(false);
            this.groupBoxWnd.PerformLayout();
            this.groupBoxColor.ResumeLayout(false);
            this.groupBoxColor.PerformLayout();
            this.groupBoxTarget.ResumeLayout(false);
            this.groupBoxTarget.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The rectangle is shown as stored, "X,Y,Width,Height"; the caller stores the edited text
        /// back through SetParamRect, which leaves the window as it was when fewer than four
        /// numbers are given.
        /// </summary>
        private void OnLoad(object sender, System.EventArgs e)
        {
            // wnd serves only for its nWndID, which must index doc.wnd by the time the form loads.
            textBoxName.Text = doc.wnd[wnd.nWndID].GetParamStr("Str_Name");
            textBoxID.Text = doc.wnd[wnd.nWndID].GetParamStr("Str_ID");
            textBoxWnd.Text = doc.wnd[wnd.nWndID].GetParamRaw("Rect_Window");
        }

        /// <summary>
        /// The button's background holds the colour; the caller reads it back from the button.
        /// </summary>
        private void OnTopClick(object sender, System.EventArgs e)
        {
            buttonTop.BackColor = sys.SetColor(buttonTop.BackColor);
        }

        private void OnBottomClick(object sender, System.EventArgs e)
        {
            // The current background goes in and the result replaces it, as for the top button.
            buttonBottom.BackColor = sys.SetColor(buttonBottom.BackColor);
        }
    }
}
