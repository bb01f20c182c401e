/*
 * A modal dialog that asks which of six preset transfers to run and, for the preset actions, which
 * preset slot and name to use. The result goes back through the public nOption, comboBoxNum and
 * textBoxName, which the caller reads after the dialog closes. OnLoad fills the preset list from
 * doc and disables the device actions when there is no connection. OnOptionChanged keeps a single
 * action checked across the group boxes and enables the preset fields to match, and OnOK turns the
 * checked button into nOption.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
    /// <summary>
    /// Presets: what to transfer between PC and device. The caller acts on nOption after OK:
    /// 0 open a .xdat file and send it, 1 download all presets from a .xpdt file, 2 save a .xdat
    /// file, 3 upload all presets to a .xpdt file, 4 recall the preset in comboBoxNum, 5 store
    /// to it under the name in textBoxName.
    /// </summary>
    public class DlgSetupProg : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.GroupBox groupBoxToDev;
        private System.Windows.Forms.GroupBox groupBoxToPC;
        private System.Windows.Forms.GroupBox groupBoxPreset;
        private System.Windows.Forms.RadioButton radioButtonOpen;
        private System.Windows.Forms.RadioButton radioButtonDownload;
        private System.Windows.Forms.RadioButton radioButtonSave;
        private System.Windows.Forms.RadioButton radioButtonUpload;
        private System.Windows.Forms.RadioButton radioButtonRecall;
        private System.Windows.Forms.RadioButton radioButtonStore;
        private System.Windows.Forms.Label labelNum;
        private System.Windows.Forms.Label labelName;
        public System.Windows.Forms.ComboBox comboBoxNum;
        public System.Windows.Forms.TextBox textBoxName;

        /// <summary>
        /// Set only by OnOK, so after Cancel a new dialog still holds 0.
        /// </summary>
        public int nOption = 0;

        private Doc doc;
        private int nDev;
        private bool bConnect;
        private MessageList msl = new MessageList();
        private Sys sys = new Sys();
        private System.ComponentModel.IContainer components = null;

        public DlgSetupProg(Doc _doc, Sys _sys, int _nDev, bool _bConnect)
        {
            doc = _doc;
            // Replaces the Sys built by the field initializer, so the captions follow the caller's
            // language setting.
            sys = _sys;
            nDev = _nDev;
            bConnect = _bConnect;
            // Must run after the fields are set, because the captions read sys and the event
            // handlers read doc and nDev.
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
            this.groupBoxToDev = new System.Windows.Forms.GroupBox();
            this.groupBoxToPC = new System.Windows.Forms.GroupBox();
            this.groupBoxPreset = new System.Windows.Forms.GroupBox();
            this.radioButtonOpen = new System.Windows.Forms.RadioButton();
            this.radioButtonDownload = new System.Windows.Forms.RadioButton();
            this.radioButtonSave = new System.Windows.Forms.RadioButton();
            this.radioButtonUpload = new System.Windows.Forms.RadioButton();
            this.radioButtonRecall = new System.Windows.Forms.RadioButton();
            this.radioButtonStore = new System.Windows.Forms.RadioButton();
            this.labelNum = new System.Windows.Forms.Label();
            this.labelName = new System.Windows.Forms.Label();
            this.comboBoxNum = new System.Windows.Forms.ComboBox();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.groupBoxToDev.SuspendLayout();
            this.groupBoxToPC.SuspendLayout();
            this.groupBoxPreset.SuspendLayout();
            this.SuspendLayout();
            // 
            // radioButtonOpen
            // 
            this.radioButtonOpen.AutoSize = true;
            this.radioButtonOpen.Checked = true;
            this.radioButtonOpen.Location = new System.Drawing.Point(16, 22);
            this.radioButtonOpen.Name = "radioButtonOpen";
            this.radioButtonOpen.TabIndex = 0;
            this.radioButtonOpen.TabStop = true;
            this.radioButtonOpen.Text = msl.Get_Message(145, sys.Is_ch());
            this.radioButtonOpen.UseVisualStyleBackColor = true;
            this.radioButtonOpen.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // radioButtonDownload
            // 
            this.radioButtonDownload.AutoSize = true;
            this.radioButtonDownload.Location = new System.Drawing.Point(16, 46);
            this.radioButtonDownload.Name = "radioButtonDownload";
            this.radioButtonDownload.TabIndex = 1;
            this.radioButtonDownload.Text = msl.Get_Message(146, sys.Is_ch());
            this.radioButtonDownload.UseVisualStyleBackColor = true;
            this.radioButtonDownload.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // groupBoxToDev
            // 
            this.groupBoxToDev.Controls.Add(this.radioButtonOpen);
            this.groupBoxToDev.Controls.Add(this.radioButtonDownload);
            this.groupBoxToDev.Location = new System.Drawing.Point(8, 8);
            this.groupBoxToDev.Name = "groupBoxToDev";
            this.groupBoxToDev.Size = new System.Drawing.Size(384, 74);
            this.groupBoxToDev.TabIndex = 0;
            this.groupBoxToDev.TabStop = false;
            this.groupBoxToDev.Text = msl.Get_Message(144, sys.Is_ch());
            // 
            // radioButtonSave
            // 
            this.radioButtonSave.AutoSize = true;
            this.radioButtonSave.Location = new System.Drawing.Point(16, 22);
            this.radioButtonSave.Name = "radioButtonSave";
            this.radioButtonSave.TabIndex = 0;
            this.radioButtonSave.Text = msl.Get_Message(148, sys.Is_ch());
            this.radioButtonSave.UseVisualStyleBackColor = true;
            this.radioButtonSave.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // radioButtonUpload
            // 
            this.radioButtonUpload.AutoSize = true;
            this.radioButtonUpload.Location = new System.Drawing.Point(16, 46);
            this.radioButtonUpload.Name = "radioButtonUpload";
            this.radioButtonUpload.TabIndex = 1;
            this.radioButtonUpload.Text = msl.Get_Message(149, sys.Is_ch());
            this.radioButtonUpload.UseVisualStyleBackColor = true;
            this.radioButtonUpload.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // groupBoxToPC
            // 
            this.groupBoxToPC.Controls.Add(this.radioButtonSave);
            this.groupBoxToPC.Controls.Add(this.radioButtonUpload);
            this.groupBoxToPC.Location = new System.Drawing.Point(8, 88);
            this.groupBoxToPC.Name = "groupBoxToPC";
            this.groupBoxToPC.Size = new System.Drawing.Size(384, 74);
            this.groupBoxToPC.TabIndex = 1;
            this.groupBoxToPC.TabStop = false;
            this.groupBoxToPC.Text = msl.Get_Message(147, sys.Is_ch());
            // 
            // radioButtonRecall
            // 
            this.radioButtonRecall.AutoSize = true;
            this.radioButtonRecall.Location = new System.Drawing.Point(16, 22);
            this.radioButtonRecall.Name = "radioButtonRecall";
            this.radioButtonRecall.TabIndex = 0;
            this.radioButtonRecall.Text = msl.Get_Message(151, sys.Is_ch());
            this.radioButtonRecall.UseVisualStyleBackColor = true;
            this.radioButtonRecall.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // radioButtonStore
            // 
            this.radioButtonStore.AutoSize = true;
            this.radioButtonStore.Location = new System.Drawing.Point(16, 46);
            this.radioButtonStore.Name = "radioButtonStore";
            this.radioButtonStore.TabIndex = 1;
            this.radioButtonStore.Text = msl.Get_Message(150, sys.Is_ch());
            this.radioButtonStore.UseVisualStyleBackColor = true;
            this.radioButtonStore.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // labelNum
            // 
            this.labelNum.AutoSize = true;
            this.labelNum.Location = new System.Drawing.Point(16, 80);
            this.labelNum.Name = "labelNum";
            this.labelNum.TabIndex = 2;
            this.labelNum.Text = msl.Get_Message(143, sys.Is_ch());
            // 
            // comboBoxNum
            // 
            this.comboBoxNum.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxNum.FormattingEnabled = true;
            this.comboBoxNum.Location = new System.Drawing.Point(112, 76);
            this.comboBoxNum.MaxDropDownItems = 15;
            this.comboBoxNum.Name = "comboBoxNum";
            this.comboBoxNum.Size = new System.Drawing.Size(160, 21);
            this.comboBoxNum.TabIndex = 3;
            this.comboBoxNum.SelectedIndexChanged += new System.EventHandler(this.OnNumChanged);
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(16, 108);
            this.labelName.Name = "labelName";
            this.labelName.TabIndex = 4;
            this.labelName.Text = msl.Get_Message(142, sys.Is_ch());
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(112, 104);
            this.textBoxName.MaxLength = 12;
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(160, 20);
            this.textBoxName.TabIndex = 5;
            // 
            // groupBoxPreset
            // 
            this.groupBoxPreset.Controls.Add(this.radioButtonRecall);
            this.groupBoxPreset.Controls.Add(this.radioButtonStore);
            this.groupBoxPreset.Controls.Add(this.labelNum);
            this.groupBoxPreset.Controls.Add(this.comboBoxNum);
            this.groupBoxPreset.Controls.Add(this.labelName);
            this.groupBoxPreset.Controls.Add(this.textBoxName);
            this.groupBoxPreset.Location = new System.Drawing.Point(8, 168);
            this.groupBoxPreset.Name = "groupBoxPreset";
            this.groupBoxPreset.Size = new System.Drawing.Size(384, 136);
            this.groupBoxPreset.TabIndex = 2;
            this.groupBoxPreset.TabStop = false;
            this.groupBoxPreset.Text = msl.Get_Message(291, sys.Is_ch());
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(88, 316);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(100, 30);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = msl.Get_Message(58, sys.Is_ch());
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.OnOK);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(212, 316);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(100, 30);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = msl.Get_Message(56, sys.Is_ch());
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // DlgSetupProg
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(400, 358);
            this.Controls.Add(this.groupBoxToDev);
            this.Controls.Add(this.groupBoxToPC);
            this.Controls.Add(this.groupBoxPreset);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgSetupProg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = msl.Get_Message(152, sys.Is_ch());
            this.Load += new System.EventHandler(this.OnLoad);
            this.groupBoxToDev.ResumeLayout(false);
            this.groupBoxToDev.PerformLayout();
            this.groupBoxToPC.ResumeLayout(false);
            this.groupBoxToPC.PerformLayout();
            this.groupBoxPreset.ResumeLayout(false);
            this.groupBoxPreset.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Lists the 30 presets as "number name" with the current one selected. Without a device
        /// only the file options 0 and 2 are offered.
        /// </summary>
        private void OnLoad(object sender, System.EventArgs e)
        {
            int i;
            for (i = 0; i < Sys.nProgMax; i++)
            {
                // Index i holds preset i+1, so SelectedIndex indexes strDevProgName directly; for
                // example, item 0 shows NumToStr(1) and the name at [nDev, 0]. Setting
                // SelectedIndex below raises OnNumChanged, so textBoxName starts with the selected
                // preset's name.
                comboBoxNum.Items.Add(sys.NumToStr(i + 1) + " " + doc.strDevProgName[nDev, i]);
            }
            // A current preset of 30 or more selects preset 1.
            if (doc.nProgNum[nDev] < Sys.nProgMax)
                comboBoxNum.SelectedIndex = doc.nProgNum[nDev];
            else
                comboBoxNum.SelectedIndex = 0;
            // radioButtonOpen is checked at construction, so the starting choice is never one of
            // the buttons disabled here.
            if (!bConnect)
            {
                radioButtonDownload.Enabled = false;
                radioButtonUpload.Enabled = false;
                radioButtonRecall.Enabled = false;
                radioButtonStore.Enabled = false;
            }
            // Checked was set on radioButtonOpen before its handler was attached, so no event ran
            // for the first choice. This call disables the number and name fields for that choice.
            OnOptionChanged(radioButtonOpen, EventArgs.Empty);
        }

        /// <summary>
        /// The radio buttons sit in three group boxes, each of which would keep its own checked
        /// one, so checking one clears the others. The preset number is used by recall and store,
        /// the name only by store.
        /// </summary>
        private void OnOptionChanged(object sender, System.EventArgs e)
        {
            // Also runs when a button is unchecked, including the unchecks made by the loop below;
            // those calls only repeat the two Enabled lines.
            RadioButton radio = (RadioButton)sender;
            RadioButton[] radioButton = { radioButtonOpen, radioButtonDownload, radioButtonSave,
                                          radioButtonUpload, radioButtonRecall, radioButtonStore };
            if (radio.Checked)
            {
                foreach (RadioButton r in radioButton)
                {
                    if (r != radio) r.Checked = false;
                }
            }
            comboBoxNum.Enabled = radioButtonRecall.Checked || radioButtonStore.Checked;
            textBoxName.Enabled = radioButtonStore.Checked;
        }

        private void OnNumChanged(object sender, System.EventArgs e)
        {
            // The list is drop-down only and holds one entry per preset, so the index stays in
            // range. Picking a preset replaces any name already typed.
            textBoxName.Text = doc.strDevProgName[nDev, comboBoxNum.SelectedIndex];
        }

        private void OnOK(object sender, System.EventArgs e)
        {
            // Because OnOptionChanged leaves one button checked, exactly one branch applies; the
            // last one stands for store. This handler also runs when Enter triggers the accept
            // button.
            if (radioButtonOpen.Checked) nOption = 0;
            else if (radioButtonDownload.Checked) nOption = 1;
            else if (radioButtonSave.Checked) nOption = 2;
            else if (radioButtonUpload.Checked) nOption = 3;
            else if (radioButtonRecall.Checked) nOption = 4;
            else nOption = 5;
        }
    }
}
