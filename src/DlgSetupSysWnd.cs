/*
 * A modal dialog that sets up the graph window. The caller fills and reads the public plot check
 * boxes, while the dialog loads the graph's dB range from doc.config and writes it back itself.
 * The constructor keeps only doc and sys, setting them before the controls are built so that the
 * captions use the caller's language.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
    /// <summary>
    /// Graph window setup. The caller fills the plot check boxes from doc and reads them back
    /// after OK; the dB range of the graph is kept in the config by the dialog itself.
    /// </summary>
    public class DlgSetupSysWnd : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.GroupBox groupBoxPlot;
        private System.Windows.Forms.GroupBox groupBoxScale;
        private System.Windows.Forms.Label labelMax;
        private System.Windows.Forms.Label labelMin;
        private System.Windows.Forms.NumericUpDown numericUpDownMax;
        private System.Windows.Forms.NumericUpDown numericUpDownMin;
        public System.Windows.Forms.CheckBox checkBoxPlot1;
        public System.Windows.Forms.CheckBox checkBoxPlot2;
        public System.Windows.Forms.CheckBox checkBoxPlot3;
        public System.Windows.Forms.CheckBox checkBoxPlot4;
        public System.Windows.Forms.CheckBox checkBoxPlot5;
        public System.Windows.Forms.CheckBox checkBoxPlot6;
        public System.Windows.Forms.CheckBox checkBoxPlot7;
        public System.Windows.Forms.CheckBox checkBoxPlot8;
        public System.Windows.Forms.CheckBox checkBoxPEQ;
        public System.Windows.Forms.CheckBox checkBoxGEQ;
        public System.Windows.Forms.CheckBox checkBoxMag;
        public System.Windows.Forms.CheckBox checkBoxPhase;

        /// <summary>
        /// The only use of doc is its config, which holds the graph's upper and lower dB limits.
        /// </summary>
        private Doc doc;
        private MessageList msl = new MessageList();
        private Sys sys = new Sys();
        private System.ComponentModel.IContainer components = null;

        public DlgSetupSysWnd(WndUsr _wnd, Doc _doc, Sys _sys, int _nDev)
        {
            doc = _doc;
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

        /// <summary>
        /// The channel boxes go in two columns of four: i / 4 picks the column and i % 4 the row.
        /// For example, i = 5 lands at (106, 46).
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBoxPlot = new System.Windows.Forms.GroupBox();
            this.groupBoxScale = new System.Windows.Forms.GroupBox();
            this.labelMax = new System.Windows.Forms.Label();
            this.labelMin = new System.Windows.Forms.Label();
            this.numericUpDownMax = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownMin = new System.Windows.Forms.NumericUpDown();
            this.checkBoxPlot1 = new System.Windows.Forms.CheckBox();
            this.checkBoxPlot2 = new System.Windows.Forms.CheckBox();
            this.checkBoxPlot3 = new System.Windows.Forms.CheckBox();
            this.checkBoxPlot4 = new System.Windows.Forms.CheckBox();
            this.checkBoxPlot5 = new System.Windows.Forms.CheckBox();
            this.checkBoxPlot6 = new System.Windows.Forms.CheckBox();
            this.checkBoxPlot7 = new System.Windows.Forms.CheckBox();
            this.checkBoxPlot8 = new System.Windows.Forms.CheckBox();
            this.checkBoxPEQ = new System.Windows.Forms.CheckBox();
            this.checkBoxGEQ = new System.Windows.Forms.CheckBox();
            this.checkBoxMag = new System.Windows.Forms.CheckBox();
            this.checkBoxPhase = new System.Windows.Forms.CheckBox();
            this.groupBoxPlot.SuspendLayout();
            this.groupBoxScale.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMin)).BeginInit();
            this.SuspendLayout();
            // 
            // checkBoxPlot1 .. checkBoxPlot8: channels in two columns
            // 
            CheckBox[] checkBoxPlot = { checkBoxPlot1, checkBoxPlot2, checkBoxPlot3, checkBoxPlot4,
                                        checkBoxPlot5, checkBoxPlot6, checkBoxPlot7, checkBoxPlot8 };
            for (int i = 0; i < Sys.nChMax; i++)
            {
                checkBoxPlot[i].AutoSize = true;
                checkBoxPlot[i].Location = new System.Drawing.Point(16 + (i / 4) * 90, 24 + (i % 4) * 22);
                checkBoxPlot[i].Name = "checkBoxPlot" + (i + 1);
                checkBoxPlot[i].TabIndex = i;
                checkBoxPlot[i].Text = msl.Get_Message(257 - i, sys.Is_ch());
                checkBoxPlot[i].UseVisualStyleBackColor = true;
                this.groupBoxPlot.Controls.Add(checkBoxPlot[i]);
            }
            // 
            // checkBoxPEQ, checkBoxGEQ, checkBoxMag, checkBoxPhase: third column
            // 
            CheckBox[] checkBoxShow = { checkBoxPEQ, checkBoxGEQ, checkBoxMag, checkBoxPhase };
            int[] nShowText = { 261, 262, 259, 258 };
            string[] strShowName = { "checkBoxPEQ", "checkBoxGEQ", "checkBoxMag", "checkBoxPhase" };
            for (int i = 0; i < 4; i++)
            {
                checkBoxShow[i].AutoSize = true;
                checkBoxShow[i].Location = new System.Drawing.Point(196, 24 + i * 22);
                checkBoxShow[i].Name = strShowName[i];
                checkBoxShow[i].TabIndex = 8 + i;
                checkBoxShow[i].Text = msl.Get_Message(nShowText[i], sys.Is_ch());
                checkBoxShow[i].UseVisualStyleBackColor = true;
                this.groupBoxPlot.Controls.Add(checkBoxShow[i]);
            }
            // 
            // groupBoxPlot
            // 
            this.groupBoxPlot.Location = new System.Drawing.Point(8, 8);
            this.groupBoxPlot.Name = "groupBoxPlot";
            this.groupBoxPlot.Size = new System.Drawing.Size(320, 116);
            this.groupBoxPlot.TabIndex = 0;
            this.groupBoxPlot.TabStop = false;
            this.groupBoxPlot.Text = msl.Get_Message(260, sys.Is_ch());
            // 
            // labelMax
            // 
            this.labelMax.AutoSize = true;
            this.labelMax.Location = new System.Drawing.Point(16, 28);
            this.labelMax.Name = "labelMax";
            this.labelMax.TabIndex = 0;
            this.labelMax.Text = msl.Get_Message(248, sys.Is_ch());
            // 
            // numericUpDownMax
            // 
            this.numericUpDownMax.Location = new System.Drawing.Point(96, 24);
            this.numericUpDownMax.Maximum = new decimal(60);
            this.numericUpDownMax.Minimum = new decimal(1);
            this.numericUpDownMax.Name = "numericUpDownMax";
            this.numericUpDownMax.Size = new System.Drawing.Size(56, 20);
            this.numericUpDownMax.TabIndex = 1;
            this.numericUpDownMax.Value = new decimal(18);
            // 
            // labelMin
            // 
            this.labelMin.AutoSize = true;
            this.labelMin.Location = new System.Drawing.Point(176, 28);
            this.labelMin.Name = "labelMin";
            this.labelMin.TabIndex = 2;
            this.labelMin.Text = msl.Get_Message(249, sys.Is_ch());
            // 
            // numericUpDownMin
            // 
            this.numericUpDownMin.Location = new System.Drawing.Point(248, 24);
            this.numericUpDownMin.Maximum = new decimal(-1);
            this.numericUpDownMin.Minimum = new decimal(-60);
            this.numericUpDownMin.Name = "numericUpDownMin";
            this.numericUpDownMin.Size = new System.Drawing.Size(56, 20);
            this.numericUpDownMin.TabIndex = 3;
            this.numericUpDownMin.Value = new decimal(-18);
            // 
            // groupBoxScale
            // 
            this.groupBoxScale.Controls.Add(this.labelMax);
            this.groupBoxScale.Controls.Add(this.numericUpDownMax);
            this.groupBoxScale.Controls.Add(this.labelMin);
            this.groupBoxScale.Controls.Add(this.numericUpDownMin);
            this.groupBoxScale.Location = new System.Drawing.Point(8, 132);
            this.groupBoxScale.Name = "groupBoxScale";
            this.groupBoxScale.Size = new System.Drawing.Size(320, 60);
            this.groupBoxScale.TabIndex = 1;
            this.groupBoxScale.TabStop = false;
            this.groupBoxScale.Text = msl.Get_Message(263, sys.Is_ch());
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(56, 204);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(100, 30);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = msl.Get_Message(58, sys.Is_ch());
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.OnOK);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(180, 204);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(100, 30);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = msl.Get_Message(56, sys.Is_ch());
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // DlgSetupSysWnd
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(336, 246);
            this.Controls.Add(this.groupBoxPlot);
            this.Controls.Add(this.groupBoxScale);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgSetupSysWnd";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = msl.Get_Message(264, sys.Is_ch());
            this.Load += new System.EventHandler(this.OnLoad);
            this.groupBoxPlot.ResumeLayout(false);
            this.groupBoxPlot.PerformLayout();
            this.groupBoxScale.ResumeLayout(false);
            this.groupBoxScale.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMin)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The range boxes start from the config. Max stays above 0 dB and Min below it, so the
        /// range can never be empty; a stored value outside that is shown at the nearest end.
        /// </summary>
        private void OnLoad(object sender, System.EventArgs e)
        {
            // The NumericUpDown Value setter throws when the value is out of range, so the stored
            // value is clamped first. For example, a stored 80 gives Min(60, 80) = 60 and then
            // Max(1, 60) = 60.
            numericUpDownMax.Value = Math.Max(numericUpDownMax.Minimum, Math.Min(numericUpDownMax.Maximum, doc.config.GetParamInt(Config.strGraphPlotMax)));
            numericUpDownMin.Value = Math.Max(numericUpDownMin.Minimum, Math.Min(numericUpDownMin.Maximum, doc.config.GetParamInt(Config.strGraphPlotMin)));
        }

        private void OnOK(object sender, System.EventArgs e)
        {
            // Runs only on OK, so Cancel leaves the config unchanged. The plot check boxes are not
            // saved here because the caller reads them.
            doc.config.SetParamInt(Config.strGraphPlotMax, (int)numericUpDownMax.Value);
            doc.config.SetParamInt(Config.strGraphPlotMin, (int)numericUpDownMin.Value);
        }
    }
}
