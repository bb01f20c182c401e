/*
 * Lets the user pick one channel of a device side from a drop-down list. The constructor stores
 * doc, device, side and starting channel before building the layout. OnLoad fills and preselects
 * the list from doc's channel count. The OK click copies the selection into nCh before the
 * button's OK result closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
    /// <summary>
    /// Picks another channel of the same device and side. The caller reopens its window on nCh
    /// after an OK result.
    /// </summary>
    public class DlgSetupCh : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.GroupBox groupBoxCh;
        private System.Windows.Forms.Label labelCh;
        private System.Windows.Forms.ComboBox comboBoxCh;

        /// <summary>
        /// The current channel on entry; the chosen one after OK. Cancel leaves it as it was.
        /// </summary>
        public int nCh;

        private Doc doc;
        private int nDev;
        private int nIO;
        private MessageList msl = new MessageList();
        private Sys sys = new Sys();
        private System.ComponentModel.IContainer components = null;

        public DlgSetupCh(Doc _doc, int _nDev, int _nIO, int _nCh)
        {
            doc = _doc;
            nDev = _nDev;
            nIO = _nIO;
            nCh = _nCh;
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
            this.groupBoxCh = new System.Windows.Forms.GroupBox();
            this.labelCh = new System.Windows.Forms.Label();
            this.comboBoxCh = new System.Windows.Forms.ComboBox();
            this.groupBoxCh.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelCh
            // 
            this.labelCh.AutoSize = true;
            this.labelCh.Location = new System.Drawing.Point(16, 28);
            this.labelCh.Name = "labelCh";
            this.labelCh.Size = new System.Drawing.Size(46, 13);
            this.labelCh.TabIndex = 0;
            this.labelCh.Text = msl.Get_Message(184, sys.Is_ch());
            // 
            // comboBoxCh
            // 
            this.comboBoxCh.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCh.FormattingEnabled = true;
            this.comboBoxCh.Location = new System.Drawing.Point(96, 24);
            this.comboBoxCh.Name = "comboBoxCh";
            this.comboBoxCh.Size = new System.Drawing.Size(120, 21);
            this.comboBoxCh.TabIndex = 1;
            // 
            // groupBoxCh
            // 
            this.groupBoxCh.Controls.Add(this.labelCh);
            this.groupBoxCh.Controls.Add(this.comboBoxCh);
            this.groupBoxCh.Location = new System.Drawing.Point(8, 8);
            this.groupBoxCh.Name = "groupBoxCh";
            this.groupBoxCh.Size = new System.Drawing.Size(240, 60);
            this.groupBoxCh.TabIndex = 0;
            this.groupBoxCh.TabStop = false;
            this.groupBoxCh.Text = msl.Get_Message(185, sys.Is_ch());
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(16, 80);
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
            this.buttonCancel.Location = new System.Drawing.Point(140, 80);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(100, 30);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = msl.Get_Message(56, sys.Is_ch());
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // DlgSetupCh
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(256, 122);
            this.Controls.Add(this.groupBoxCh);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgSetupCh";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = msl.Get_Message(185, sys.Is_ch());
            this.Load += new System.EventHandler(this.OnLoad);
            this.groupBoxCh.ResumeLayout(false);
            this.groupBoxCh.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// One entry per channel the device has on this side, "In 1".. or "Out 1"..
        /// </summary>
        private void OnLoad(object sender, System.EventArgs e)
        {
            int i, nCount;
            // nIO 0 counts the device's inputs, any other value its outputs.
            if (nIO == 0) nCount = doc.nDevChInCount[nDev]; else nCount = doc.nDevChOutCount[nDev];
            for (i = 0; i < nCount; i++)
            {
                comboBoxCh.Items.Add(msl.Get_Message(nIO == 0 ? 136 : 137, sys.Is_ch()) + sys.NumToStr(i + 1));
            }
            // A starting channel outside the list, such as 6 with 4 channels, leaves nothing
            // selected.
            if (nCh >= 0 && nCh < nCount) comboBoxCh.SelectedIndex = nCh;
        }

        private void OnOK(object sender, System.EventArgs e)
        {
            // Item i is channel i, so the index is the channel; with nothing selected nCh keeps
            // its entry value.
            if (comboBoxCh.SelectedIndex >= 0) nCh = comboBoxCh.SelectedIndex;
        }
    }
}
