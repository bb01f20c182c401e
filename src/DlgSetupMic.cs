/*
 * Lays out one row per input, each with a line/mic choice, a phantom power box and a gain list,
 * and fills them from doc for one device when the form loads. The numbered controls are gathered
 * into arrays so the layout loop and OnLoad reach row i by index. Gain items are the texts GainStr
 * makes for the steps of module MIC0. Rows the device lacks are hidden and cut from the form's
 * height.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
    /// <summary>
    /// Microphone setup per input: type (line or mic), phantom power and mic gain. The dialog
    /// shows doc's values; the caller applies and sends the choice after OK.
    /// </summary>
    public class DlgSetupMic : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.GroupBox groupBoxMic;
        private System.Windows.Forms.Label labelType;
        private System.Windows.Forms.Label labelPhantom;
        private System.Windows.Forms.Label labelGain;
        private System.Windows.Forms.Label[] labelIn = new System.Windows.Forms.Label[Sys.nChMax];
        /// <summary>
        /// Index 0 is line, 1 is mic.
        /// </summary>
        public System.Windows.Forms.ComboBox comboBoxType1;
        public System.Windows.Forms.ComboBox comboBoxType2;
        public System.Windows.Forms.ComboBox comboBoxType3;
        public System.Windows.Forms.ComboBox comboBoxType4;
        public System.Windows.Forms.ComboBox comboBoxType5;
        public System.Windows.Forms.ComboBox comboBoxType6;
        public System.Windows.Forms.ComboBox comboBoxType7;
        public System.Windows.Forms.ComboBox comboBoxType8;
        public System.Windows.Forms.CheckBox checkBoxPhantom1;
        public System.Windows.Forms.CheckBox checkBoxPhantom2;
        public System.Windows.Forms.CheckBox checkBoxPhantom3;
        public System.Windows.Forms.CheckBox checkBoxPhantom4;
        public System.Windows.Forms.CheckBox checkBoxPhantom5;
        public System.Windows.Forms.CheckBox checkBoxPhantom6;
        public System.Windows.Forms.CheckBox checkBoxPhantom7;
        public System.Windows.Forms.CheckBox checkBoxPhantom8;
        /// <summary>
        /// One item per step of module MIC0; the index is the step.
        /// </summary>
        public System.Windows.Forms.ComboBox comboBoxGain1;
        public System.Windows.Forms.ComboBox comboBoxGain2;
        public System.Windows.Forms.ComboBox comboBoxGain3;
        public System.Windows.Forms.ComboBox comboBoxGain4;
        public System.Windows.Forms.ComboBox comboBoxGain5;
        public System.Windows.Forms.ComboBox comboBoxGain6;
        public System.Windows.Forms.ComboBox comboBoxGain7;
        public System.Windows.Forms.ComboBox comboBoxGain8;
        /// <summary>
        /// Row-indexed views of the numbered public controls; they are filled before the layout
        /// loop in InitializeComponent, which reaches each control only through them.
        /// </summary>
        private System.Windows.Forms.ComboBox[] comboBoxType;
        private System.Windows.Forms.CheckBox[] checkBoxPhantom;
        private System.Windows.Forms.ComboBox[] comboBoxGain;

        private Doc doc;
        private int nDev;
        private MessageList msl = new MessageList();
        private Sys sys = new Sys();
        private System.ComponentModel.IContainer components = null;

        public DlgSetupMic(Doc _doc, int _nDev)
        {
            doc = _doc;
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
            this.groupBoxMic = new System.Windows.Forms.GroupBox();
            this.labelType = new System.Windows.Forms.Label();
            this.labelPhantom = new System.Windows.Forms.Label();
            this.labelGain = new System.Windows.Forms.Label();
            this.comboBoxType1 = new System.Windows.Forms.ComboBox();
            this.comboBoxType2 = new System.Windows.Forms.ComboBox();
            this.comboBoxType3 = new System.Windows.Forms.ComboBox();
            this.comboBoxType4 = new System.Windows.Forms.ComboBox();
            this.comboBoxType5 = new System.Windows.Forms.ComboBox();
            this.comboBoxType6 = new System.Windows.Forms.ComboBox();
            this.comboBoxType7 = new System.Windows.Forms.ComboBox();
            this.comboBoxType8 = new System.Windows.Forms.ComboBox();
            this.checkBoxPhantom1 = new System.Windows.Forms.CheckBox();
            this.checkBoxPhantom2 = new System.Windows.Forms.CheckBox();
            this.checkBoxPhantom3 = new System.Windows.Forms.CheckBox();
            this.checkBoxPhantom4 = new System.Windows.Forms.CheckBox();
            this.checkBoxPhantom5 = new System.Windows.Forms.CheckBox();
            this.checkBoxPhantom6 = new System.Windows.Forms.CheckBox();
            this.checkBoxPhantom7 = new System.Windows.Forms.CheckBox();
            this.checkBoxPhantom8 = new System.Windows.Forms.CheckBox();
            this.comboBoxGain1 = new System.Windows.Forms.ComboBox();
            this.comboBoxGain2 = new System.Windows.Forms.ComboBox();
            this.comboBoxGain3 = new System.Windows.Forms.ComboBox();
            this.comboBoxGain4 = new System.Windows.Forms.ComboBox();
            this.comboBoxGain5 = new System.Windows.Forms.ComboBox();
            this.comboBoxGain6 = new System.Windows.Forms.ComboBox();
            this.comboBoxGain7 = new System.Windows.Forms.ComboBox();
            this.comboBoxGain8 = new System.Windows.Forms.ComboBox();
            this.comboBoxType = new System.Windows.Forms.ComboBox[] { comboBoxType1, comboBoxType2, comboBoxType3, comboBoxType4,
                                                                      comboBoxType5, comboBoxType6, comboBoxType7, comboBoxType8 };
            this.checkBoxPhantom = new System.Windows.Forms.CheckBox[] { checkBoxPhantom1, checkBoxPhantom2, checkBoxPhantom3, checkBoxPhantom4,
                                                                         checkBoxPhantom5, checkBoxPhantom6, checkBoxPhantom7, checkBoxPhantom8 };
            this.comboBoxGain = new System.Windows.Forms.ComboBox[] { comboBoxGain1, comboBoxGain2, comboBoxGain3, comboBoxGain4,
                                                                      comboBoxGain5, comboBoxGain6, comboBoxGain7, comboBoxGain8 };
            this.groupBoxMic.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelType
            // 
            this.labelType.AutoSize = true;
            this.labelType.Location = new System.Drawing.Point(96, 20);
            this.labelType.Name = "labelType";
            this.labelType.TabIndex = 0;
            this.labelType.Text = msl.Get_Message(64, sys.Is_ch());
            // 
            // labelPhantom
            // 
            this.labelPhantom.AutoSize = true;
            this.labelPhantom.Location = new System.Drawing.Point(192, 20);
            this.labelPhantom.Name = "labelPhantom";
            this.labelPhantom.TabIndex = 1;
            this.labelPhantom.Text = msl.Get_Message(226, sys.Is_ch());
            // 
            // labelGain
            // 
            this.labelGain.AutoSize = true;
            this.labelGain.Location = new System.Drawing.Point(272, 20);
            this.labelGain.Name = "labelGain";
            this.labelGain.TabIndex = 2;
            this.labelGain.Text = msl.Get_Message(80, sys.Is_ch());
            // 
            // labelIn[0..7], comboBoxType1..8, checkBoxPhantom1..8, comboBoxGain1..8: one row per input
            // 
            for (int i = 0; i < Sys.nChMax; i++)
            {
                this.labelIn[i] = new System.Windows.Forms.Label();
                this.labelIn[i].AutoSize = true;
                this.labelIn[i].Location = new System.Drawing.Point(16, 44 + i * 28);
                this.labelIn[i].Name = "labelIn" + (i + 1);
                this.labelIn[i].TabIndex = 3 + i * 4;
                this.labelIn[i].Text = msl.Get_Message(214 - i, sys.Is_ch());
                this.comboBoxType[i].DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                this.comboBoxType[i].FormattingEnabled = true;
                this.comboBoxType[i].Items.AddRange(new object[] { "Line", "Mic" });
                this.comboBoxType[i].Location = new System.Drawing.Point(96, 40 + i * 28);
                this.comboBoxType[i].Name = "comboBoxType" + (i + 1);
                this.comboBoxType[i].Size = new System.Drawing.Size(72, 21);
                this.comboBoxType[i].TabIndex = 4 + i * 4;
                this.checkBoxPhantom[i].AutoSize = true;
                this.checkBoxPhantom[i].Location = new System.Drawing.Point(212, 42 + i * 28);
                this.checkBoxPhantom[i].Name = "checkBoxPhantom" + (i + 1);
                this.checkBoxPhantom[i].Size = new System.Drawing.Size(15, 14);
                this.checkBoxPhantom[i].TabIndex = 5 + i * 4;
                this.checkBoxPhantom[i].UseVisualStyleBackColor = true;
                this.comboBoxGain[i].DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                this.comboBoxGain[i].FormattingEnabled = true;
                this.comboBoxGain[i].Location = new System.Drawing.Point(272, 40 + i * 28);
                this.comboBoxGain[i].Name = "comboBoxGain" + (i + 1);
                this.comboBoxGain[i].Size = new System.Drawing.Size(72, 21);
                this.comboBoxGain[i].TabIndex = 6 + i * 4;
                this.groupBoxMic.Controls.Add(this.labelIn[i]);
                this.groupBoxMic.Controls.Add(this.comboBoxType[i]);
                this.groupBoxMic.Controls.Add(this.checkBoxPhantom[i]);
                this.groupBoxMic.Controls.Add(this.comboBoxGain[i]);
            }
            // 
            // groupBoxMic
            // 
            this.groupBoxMic.Controls.Add(this.labelType);
            this.groupBoxMic.Controls.Add(this.labelPhantom);
            this.groupBoxMic.Controls.Add(this.labelGain);
            this.groupBoxMic.Location = new System.Drawing.Point(8, 8);
            this.groupBoxMic.Name = "groupBoxMic";
            this.groupBoxMic.Size = new System.Drawing.Size(364, 268);
            this.groupBoxMic.TabIndex = 0;
            this.groupBoxMic.TabStop = false;
            this.groupBoxMic.Text = msl.Get_Message(215, sys.Is_ch());
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(76, 288);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(100, 30);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = msl.Get_Message(58, sys.Is_ch());
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(204, 288);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(100, 30);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = msl.Get_Message(56, sys.Is_ch());
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // DlgSetupMic
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(380, 330);
            this.Controls.Add(this.groupBoxMic);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgSetupMic";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = msl.Get_Message(215, sys.Is_ch());
            this.Load += new System.EventHandler(this.OnLoad);
            this.groupBoxMic.ResumeLayout(false);
            this.groupBoxMic.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Fills every row from doc; rows beyond the device's input count are hidden (the caller
        /// applies only the rows the device has) and the dialog closes up over them. The gain items are the steps of MIC0 in the
        /// text DatGetStr gives them.
        /// </summary>
        private void OnLoad(object sender, System.EventArgs e)
        {
            int i, n;
            // The number of MIC0 steps for this device, which is both the gain list's length and
            // the bound a stored gain must stay below.
            int nMax = doc.ModDatMax(nDev, "MIC0");
            for (i = 0; i < Sys.nChMax; i++)
            {
                // The stored mic flag picks the index: true shows Mic, false Line.
                comboBoxType[i].SelectedIndex = doc.bDevMicEnable[nDev, i] ? 1 : 0;
                checkBoxPhantom[i].Checked = doc.bDevMicPhantom[nDev, i];
                for (n = 0; n < nMax; n++)
                {
                    comboBoxGain[i].Items.Add(GainStr(n));
                }
                n = doc.DatGet("Int_MIC0", nDev, 0, i, 0);
                // A stored step outside 0..nMax-1 leaves the gain list unselected rather than
                // throwing.
                if (n >= 0 && n < nMax) comboBoxGain[i].SelectedIndex = n;
                if (i >= doc.nDevChInCount[nDev])
                {
                    labelIn[i].Visible = false;
                    comboBoxType[i].Visible = false;
                    checkBoxPhantom[i].Visible = false;
                    comboBoxGain[i].Visible = false;
                }
            }
            // Rows are one pitch apart, 28 as laid out; if Sys.nChMax is 8 and the device has 6
            // inputs, the box, the buttons and the form shrink by 56. Math.Min keeps a device with
            // more inputs from making the shrink negative.
            int nShrink = (comboBoxType2.Top - comboBoxType1.Top) * (Sys.nChMax - Math.Min(Sys.nChMax, doc.nDevChInCount[nDev]));
            groupBoxMic.Height -= nShrink;
            buttonOK.Top -= nShrink;
            buttonCancel.Top -= nShrink;
            ClientSize = new Size(ClientSize.Width, ClientSize.Height - nShrink);
        }

        /// <summary>
        /// The text of step n of MIC0 as DatGetStr shows a stored step: its selection text, or
        /// the value of its section with the module's decimals, then the unit.
        /// </summary>
        private string GainStr(int n)
        {
            int modIdx = doc.ModIdx("MIC0");
            // Without a MIC0 module the bare step number is shown, with no unit.
            if (modIdx < 0) return sys.NumToStr(n);
            Mod mod = doc.mod[modIdx];
            string str = mod.GetSelectionStr(n);
            // An empty selection text means this step has none, so its value is computed from the
            // module's data sections.
            if (str == "")
            {
                // For example, with 5 steps in section 1 and 11 in section 2, step 7 passes
                // section 1 and becomes step 2 of section 2; from section 3 on, n is no longer
                // reduced.
                int nSection = 1, nSteps = mod.GetParamInt("Int_DataSteps1");
                // Steps run through section 1, then 2, then 3.
                while (nSection < 3 && n >= nSteps)
                {
                    n -= nSteps;
                    nSection++;
                    nSteps = mod.GetParamInt("Int_DataSteps" + nSection);
                }
                double dMin = mod.GetParamDbl("Dbl_DataMin" + nSection);
                double dMax = mod.GetParamDbl("Dbl_DataMax" + nSection);
                double d = dMin;
                // Linear spread over the section: in the example above, Dbl_DataMin2 0 and
                // Dbl_DataMax2 20 give 20*2/10 = 4; a section of one step or fewer gives its
                // minimum.
                if (nSteps > 1) d = (dMax - dMin) * n / (nSteps - 1) + dMin;
                // A negative Int_Decimal is treated as zero decimals.
                str = sys.NumToStr(d, Math.Max(0, mod.GetParamInt("Int_Decimal")));
            }
            return str + mod.GetParamStr("Str_Unit");
        }
    }
}
