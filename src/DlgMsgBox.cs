/*
 * Shows a fixed-size, topmost modal message with localized OK and Cancel buttons that close it
 * through their DialogResults; the constructor fills in text, colour and caption, then trims to OK
 * alone for any type but 1.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
    /// <summary>
    /// A message in the given colour. Type 0 offers OK only; type 1 offers OK and Cancel, and
    /// callers test ShowDialog() == DialogResult.OK.
    /// </summary>
    public class DlgMsgBox : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label labelText;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private MessageList msl = new MessageList();
        private Sys sys = new Sys();

        public DlgMsgBox(string strText, string strCaption, Color color, int nType)
        {
            InitializeComponent();
            labelText.Text = strText;
            labelText.ForeColor = color;
            Text = strCaption;
            if (nType != 1)
            {
                buttonCancel.Visible = false;
                // Centres OK: a 360-wide client and a 100-wide button put it at 130; Escape then
                // presses OK too.
                buttonOK.Left = (ClientSize.Width - buttonOK.Width) / 2;
                CancelButton = buttonOK;
            }
        }

        private void InitializeComponent()
        {
            this.labelText = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelText
            // 
            this.labelText.Location = new System.Drawing.Point(12, 12);
            this.labelText.Name = "labelText";
            this.labelText.Size = new System.Drawing.Size(336, 64);
            this.labelText.TabIndex = 0;
            this.labelText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(72, 86);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(100, 30);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = msl.Get_Message(58, sys.Is_ch());
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(188, 86);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(100, 30);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = msl.Get_Message(56, sys.Is_ch());
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // DlgMsgBox
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(360, 128);
            this.Controls.Add(this.labelText);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgMsgBox";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
