using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
    /// <summary>
    /// FIR taps per output pair (outputs 1-2, 3-4, 5-6, 7-8). On OK the dialog itself writes the
    /// taps of both outputs of each pair into doc and sends them to the device; its caller reads
    /// nothing back.
    /// </summary>
    public class DlgSetupFIR : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.GroupBox groupBoxTaps;
        private System.Windows.Forms.Label[] labelPair = new System.Windows.Forms.Label[4];
        private System.Windows.Forms.TextBox[] textBoxTaps = new System.Windows.Forms.TextBox[4];
        private System.Windows.Forms.Label labelRange;

        private Doc doc;
        private int nDev;
        private MessageList msl = new MessageList();
        private Sys sys = new Sys();
        private System.ComponentModel.IContainer components = null;

        public DlgSetupFIR(Doc _doc, Sys _sys, int _nDev)
        {
            doc = _doc;
            sys = _sys;
            nDev = _nDev;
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
            this.groupBoxTaps = new System.Windows.Forms.GroupBox();
            this.labelRange = new System.Windows.Forms.Label();
            this.groupBoxTaps.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelPair[0..3], textBoxTaps[0..3]: one row per output pair
            // 
            for (int i = 0; i < 4; i++)
            {
                this.labelPair[i] = new System.Windows.Forms.Label();
                this.labelPair[i].AutoSize = true;
                this.labelPair[i].Location = new System.Drawing.Point(16, 28 + i * 28);
                this.labelPair[i].Name = "labelPair" + (i + 1);
                this.labelPair[i].TabIndex = i * 2;
                this.labelPair[i].Text = msl.Get_Message(137, sys.Is_ch()) + sys.NumToStr(i * 2 + 1) + "-" + sys.NumToStr(i * 2 + 2);
                this.textBoxTaps[i] = new System.Windows.Forms.TextBox();
                this.textBoxTaps[i].Location = new System.Drawing.Point(96, 24 + i * 28);
                this.textBoxTaps[i].MaxLength = 4;
                this.textBoxTaps[i].Name = "textBoxTaps" + (i + 1);
                this.textBoxTaps[i].Size = new System.Drawing.Size(60, 20);
                this.textBoxTaps[i].TabIndex = i * 2 + 1;
                this.textBoxTaps[i].KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
                this.groupBoxTaps.Controls.Add(this.labelPair[i]);
                this.groupBoxTaps.Controls.Add(this.textBoxTaps[i]);
            }
            // 
            // labelRange
            // 
            this.labelRange.AutoSize = true;
            this.labelRange.Location = new System.Drawing.Point(168, 28);
            this.labelRange.Name = "labelRange";
            this.labelRange.TabIndex = 8;
            this.labelRange.Text = "0 - " + sys.NumToStr(Sys.nFIRTapsMax);
            // 
            // groupBoxTaps
            // 
            this.groupBoxTaps.Controls.Add(this.labelRange);
            this.groupBoxTaps.Location = new System.Drawing.Point(8, 8);
            this.groupBoxTaps.Name = "groupBoxTaps";
            this.groupBoxTaps.Size = new System.Drawing.Size(240, 136);
            this.groupBoxTaps.TabIndex = 0;
            this.groupBoxTaps.TabStop = false;
            this.groupBoxTaps.Text = msl.Get_Message(293, sys.Is_ch());
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(16, 156);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(100, 30);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = msl.Get_Message(58, sys.Is_ch());
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.OnOK);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(140, 156);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(100, 30);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = msl.Get_Message(56, sys.Is_ch());
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // DlgSetupFIR
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(256, 198);
            this.Controls.Add(this.groupBoxTaps);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgSetupFIR";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = msl.Get_Message(293, sys.Is_ch());
            this.Load += new System.EventHandler(this.OnLoad);
            this.groupBoxTaps.ResumeLayout(false);
            this.groupBoxTaps.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// A pair is shown when the device has its first output, and the dialog closes up over
        /// the pairs it lacks. A pair's taps are those of its first output, as the device keeps
        /// both outputs of a pair alike.
        /// </summary>
        private void OnLoad(object sender, System.EventArgs e)
        {
            for (int i = 0; i < 4; i++)
            {
                textBoxTaps[i].Text = sys.NumToStr(doc.DatGet("Int_XTP0", nDev, 1, i * 2, 0));
                if (i * 2 >= doc.nDevChOutCount[nDev])
                {
                    labelPair[i].Visible = false;
                    textBoxTaps[i].Visible = false;
                }
            }
            int nShrink = (textBoxTaps[1].Top - textBoxTaps[0].Top) * (4 - Math.Min(4, (doc.nDevChOutCount[nDev] + 1) / 2));
            groupBoxTaps.Height -= nShrink;
            buttonOK.Top -= nShrink;
            buttonCancel.Top -= nShrink;
            ClientSize = new Size(ClientSize.Width, ClientSize.Height - nShrink);
        }

        /// <summary>
        /// Taps over Sys.nFIRTapsMax keep the dialog open with the stored value shown again, and
        /// nothing is written or sent. Otherwise every shown pair is written to both outputs and
        /// sent as "%TP0" with the pair as index, the frame the device and Port's reader use.
        /// The OK button has no DialogResult of its own: it is set here only when the taps are
        /// taken, as resetting it to None in a click handler still closes the dialog under mono.
        /// </summary>
        private void OnOK(object sender, System.EventArgs e)
        {
            int i;
            bool bValid = true;
            for (i = 0; i < 4; i++)
            {
                if (sys.StrToInt32(textBoxTaps[i].Text) > Sys.nFIRTapsMax)
                {
                    textBoxTaps[i].Text = sys.NumToStr(doc.DatGet("Int_XTP0", nDev, 1, i * 2, 0));
                    bValid = false;
                }
            }
            if (!bValid)
            {
                return;
            }
            // Doc keeps its frame to itself and the caller passes none, so the frame is found
            // among the open forms; without one (no main window) only doc is written.
            WndFrame frame = null;
            foreach (Form form in Application.OpenForms)
            {
                if (form is WndFrame) frame = (WndFrame)form;
            }
            for (i = 0; i < 4 && i * 2 < doc.nDevChOutCount[nDev]; i++)
            {
                int nTaps = sys.StrToInt32(textBoxTaps[i].Text);
                doc.DatSet("Int_XTP0", nDev, 1, i * 2, 0, nTaps, false, false);
                doc.DatSet("Int_XTP0", nDev, 1, i * 2 + 1, 0, nTaps, false, false);
                if (frame != null) frame.Send(true, Sys.strPortFIRTaps, nDev, -1, -1, i, -1, nTaps);
            }
            DialogResult = DialogResult.OK;
        }

        private void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if ((e.KeyCode < Keys.D0 || e.KeyCode > Keys.D9) && (e.KeyCode < Keys.NumPad0 || e.KeyCode > Keys.NumPad9)
                && e.KeyCode != Keys.Left && e.KeyCode != Keys.Right && e.KeyCode != Keys.Tab && e.KeyCode != Keys.Delete
                && e.KeyCode != Keys.Back)
                e.SuppressKeyPress = true;
        }
    }
}
