namespace XConsole
{
    partial class DlgSetupDevice
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.comboBoxDevNum = new System.Windows.Forms.ComboBox();
            this.labelDevNum = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.groupBoxIP = new System.Windows.Forms.GroupBox();
            this.comboBoxPresets = new System.Windows.Forms.ComboBox();
            this.textBoxNetworkID = new System.Windows.Forms.TextBox();
            this.labelPresets = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.textBoxMac = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.textBoxSubnet4 = new System.Windows.Forms.TextBox();
            this.textBoxSubnet3 = new System.Windows.Forms.TextBox();
            this.textBoxSubnet2 = new System.Windows.Forms.TextBox();
            this.textBoxSubnet1 = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxGateway4 = new System.Windows.Forms.TextBox();
            this.textBoxGateway3 = new System.Windows.Forms.TextBox();
            this.textBoxGateway2 = new System.Windows.Forms.TextBox();
            this.textBoxGateway1 = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxIP4 = new System.Windows.Forms.TextBox();
            this.textBoxIP3 = new System.Windows.Forms.TextBox();
            this.textBoxIP2 = new System.Windows.Forms.TextBox();
            this.textBoxIP1 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2.SuspendLayout();
            this.groupBoxIP.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.Color.Transparent;
            this.groupBox2.Controls.Add(this.comboBoxDevNum);
            this.groupBox2.Controls.Add(this.labelDevNum);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.textBoxName);
            this.groupBox2.Location = new System.Drawing.Point(4, 4);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(486, 68);
            this.groupBox2.TabIndex = 9;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = msl.Get_Message(173, sys.Is_ch());
            // 
            // comboBoxDevNum
            // 
            this.comboBoxDevNum.FormattingEnabled = true;
            this.comboBoxDevNum.Location = new System.Drawing.Point(344, 24);
            this.comboBoxDevNum.Name = "comboBoxDevNum";
            this.comboBoxDevNum.Size = new System.Drawing.Size(49, 21);
            this.comboBoxDevNum.TabIndex = 13;
            // 
            // labelDevNum
            // 
            this.labelDevNum.AutoSize = true;
            this.labelDevNum.Location = new System.Drawing.Point(277, 28);
            this.labelDevNum.Name = "labelDevNum";
            this.labelDevNum.Size = new System.Drawing.Size(61, 13);
            this.labelDevNum.TabIndex = 27;
            this.labelDevNum.Text = msl.Get_Message(174, sys.Is_ch());
            this.labelDevNum.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(16, 28);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(72, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = msl.Get_Message(175, sys.Is_ch());
            this.label3.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(96, 24);
            this.textBoxName.MaxLength = 12;
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(132, 20);
            this.textBoxName.TabIndex = 4;
            // 
            // buttonCancel
            // 
            this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(264, 227);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(100, 30);
            this.buttonCancel.TabIndex = 10;
            this.buttonCancel.Text = msl.Get_Message(56, sys.Is_ch());
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonOK.Location = new System.Drawing.Point(144, 227);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(100, 30);
            this.buttonOK.TabIndex = 8;
            this.buttonOK.Text = msl.Get_Message(58, sys.Is_ch());
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.OnOK);
            // 
            // groupBoxIP
            // 
            this.groupBoxIP.BackColor = System.Drawing.Color.Transparent;
            this.groupBoxIP.Controls.Add(this.comboBoxPresets);
            this.groupBoxIP.Controls.Add(this.textBoxNetworkID);
            this.groupBoxIP.Controls.Add(this.labelPresets);
            this.groupBoxIP.Controls.Add(this.label7);
            this.groupBoxIP.Controls.Add(this.textBoxMac);
            this.groupBoxIP.Controls.Add(this.label5);
            this.groupBoxIP.Controls.Add(this.textBoxSubnet4);
            this.groupBoxIP.Controls.Add(this.textBoxSubnet3);
            this.groupBoxIP.Controls.Add(this.textBoxSubnet2);
            this.groupBoxIP.Controls.Add(this.textBoxSubnet1);
            this.groupBoxIP.Controls.Add(this.label4);
            this.groupBoxIP.Controls.Add(this.textBoxGateway4);
            this.groupBoxIP.Controls.Add(this.textBoxGateway3);
            this.groupBoxIP.Controls.Add(this.textBoxGateway2);
            this.groupBoxIP.Controls.Add(this.textBoxGateway1);
            this.groupBoxIP.Controls.Add(this.label2);
            this.groupBoxIP.Controls.Add(this.textBoxIP4);
            this.groupBoxIP.Controls.Add(this.textBoxIP3);
            this.groupBoxIP.Controls.Add(this.textBoxIP2);
            this.groupBoxIP.Controls.Add(this.textBoxIP1);
            this.groupBoxIP.Controls.Add(this.label1);
            this.groupBoxIP.Location = new System.Drawing.Point(4, 78);
            this.groupBoxIP.Name = "groupBoxIP";
            this.groupBoxIP.Size = new System.Drawing.Size(486, 132);
            this.groupBoxIP.TabIndex = 11;
            this.groupBoxIP.TabStop = false;
            this.groupBoxIP.Text = msl.Get_Message(176, sys.Is_ch());
            // 
            // comboBoxPresets
            // 
            this.comboBoxPresets.FormattingEnabled = true;
            this.comboBoxPresets.Location = new System.Drawing.Point(344, 92);
            this.comboBoxPresets.Name = "comboBoxPresets";
            this.comboBoxPresets.Size = new System.Drawing.Size(49, 21);
            this.comboBoxPresets.TabIndex = 0;
            // 
            // textBoxNetworkID
            // 
            this.textBoxNetworkID.Location = new System.Drawing.Point(344, 31);
            this.textBoxNetworkID.MaxLength = 3;
            this.textBoxNetworkID.Name = "textBoxNetworkID";
            this.textBoxNetworkID.Size = new System.Drawing.Size(60, 20);
            this.textBoxNetworkID.TabIndex = 27;
            // 
            // labelPresets
            // 
            this.labelPresets.AutoSize = true;
            this.labelPresets.Location = new System.Drawing.Point(252, 95);
            this.labelPresets.Name = "labelPresets";
            this.labelPresets.Size = new System.Drawing.Size(80, 13);
            this.labelPresets.TabIndex = 7;
            this.labelPresets.Text = msl.Get_Message(177, sys.Is_ch());
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(256, 31);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(61, 13);
            this.label7.TabIndex = 26;
            this.label7.Text = msl.Get_Message(178, sys.Is_ch());
            this.label7.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // textBoxMac
            // 
            this.textBoxMac.Location = new System.Drawing.Point(344, 59);
            this.textBoxMac.MaxLength = 3;
            this.textBoxMac.Name = "textBoxMac";
            this.textBoxMac.ReadOnly = true;
            this.textBoxMac.Size = new System.Drawing.Size(124, 20);
            this.textBoxMac.TabIndex = 25;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(256, 63);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(67, 13);
            this.label5.TabIndex = 24;
            this.label5.Text = msl.Get_Message(179, sys.Is_ch());
            this.label5.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // textBoxSubnet4
            // 
            this.textBoxSubnet4.Location = new System.Drawing.Point(204, 84);
            this.textBoxSubnet4.MaxLength = 3;
            this.textBoxSubnet4.Name = "textBoxSubnet4";
            this.textBoxSubnet4.Size = new System.Drawing.Size(26, 20);
            this.textBoxSubnet4.TabIndex = 23;
            // 
            // textBoxSubnet3
            // 
            this.textBoxSubnet3.Location = new System.Drawing.Point(172, 84);
            this.textBoxSubnet3.MaxLength = 3;
            this.textBoxSubnet3.Name = "textBoxSubnet3";
            this.textBoxSubnet3.Size = new System.Drawing.Size(26, 20);
            this.textBoxSubnet3.TabIndex = 22;
            // 
            // textBoxSubnet2
            // 
            this.textBoxSubnet2.Location = new System.Drawing.Point(140, 84);
            this.textBoxSubnet2.MaxLength = 3;
            this.textBoxSubnet2.Name = "textBoxSubnet2";
            this.textBoxSubnet2.Size = new System.Drawing.Size(26, 20);
            this.textBoxSubnet2.TabIndex = 21;
            // 
            // textBoxSubnet1
            // 
            this.textBoxSubnet1.Location = new System.Drawing.Point(108, 84);
            this.textBoxSubnet1.MaxLength = 3;
            this.textBoxSubnet1.Name = "textBoxSubnet1";
            this.textBoxSubnet1.Size = new System.Drawing.Size(26, 20);
            this.textBoxSubnet1.TabIndex = 20;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(16, 84);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(82, 13);
            this.label4.TabIndex = 19;
            this.label4.Text = msl.Get_Message(180, sys.Is_ch());
            this.label4.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // textBoxGateway4
            // 
            this.textBoxGateway4.Location = new System.Drawing.Point(204, 56);
            this.textBoxGateway4.MaxLength = 3;
            this.textBoxGateway4.Name = "textBoxGateway4";
            this.textBoxGateway4.Size = new System.Drawing.Size(26, 20);
            this.textBoxGateway4.TabIndex = 18;
            // 
            // textBoxGateway3
            // 
            this.textBoxGateway3.Location = new System.Drawing.Point(172, 56);
            this.textBoxGateway3.MaxLength = 3;
            this.textBoxGateway3.Name = "textBoxGateway3";
            this.textBoxGateway3.Size = new System.Drawing.Size(26, 20);
            this.textBoxGateway3.TabIndex = 17;
            // 
            // textBoxGateway2
            // 
            this.textBoxGateway2.Location = new System.Drawing.Point(140, 56);
            this.textBoxGateway2.MaxLength = 3;
            this.textBoxGateway2.Name = "textBoxGateway2";
            this.textBoxGateway2.Size = new System.Drawing.Size(26, 20);
            this.textBoxGateway2.TabIndex = 16;
            // 
            // textBoxGateway1
            // 
            this.textBoxGateway1.Location = new System.Drawing.Point(108, 56);
            this.textBoxGateway1.MaxLength = 3;
            this.textBoxGateway1.Name = "textBoxGateway1";
            this.textBoxGateway1.Size = new System.Drawing.Size(26, 20);
            this.textBoxGateway1.TabIndex = 15;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(16, 56);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(90, 13);
            this.label2.TabIndex = 14;
            this.label2.Text = msl.Get_Message(181, sys.Is_ch());
            this.label2.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // textBoxIP4
            // 
            this.textBoxIP4.Location = new System.Drawing.Point(204, 28);
            this.textBoxIP4.MaxLength = 3;
            this.textBoxIP4.Name = "textBoxIP4";
            this.textBoxIP4.Size = new System.Drawing.Size(26, 20);
            this.textBoxIP4.TabIndex = 13;
            // 
            // textBoxIP3
            // 
            this.textBoxIP3.Location = new System.Drawing.Point(172, 28);
            this.textBoxIP3.MaxLength = 3;
            this.textBoxIP3.Name = "textBoxIP3";
            this.textBoxIP3.Size = new System.Drawing.Size(26, 20);
            this.textBoxIP3.TabIndex = 12;
            // 
            // textBoxIP2
            // 
            this.textBoxIP2.Location = new System.Drawing.Point(140, 28);
            this.textBoxIP2.MaxLength = 3;
            this.textBoxIP2.Name = "textBoxIP2";
            this.textBoxIP2.Size = new System.Drawing.Size(26, 20);
            this.textBoxIP2.TabIndex = 11;
            // 
            // textBoxIP1
            // 
            this.textBoxIP1.Location = new System.Drawing.Point(108, 28);
            this.textBoxIP1.MaxLength = 3;
            this.textBoxIP1.Name = "textBoxIP1";
            this.textBoxIP1.Size = new System.Drawing.Size(26, 20);
            this.textBoxIP1.TabIndex = 10;
            this.textBoxIP1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(82, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = msl.Get_Message(182, sys.Is_ch());
            this.label1.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // DlgSetupDevice
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(502, 266);
            this.Controls.Add(this.groupBoxIP);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Name = "DlgSetupDevice";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = msl.Get_Message(183, sys.Is_ch());
            this.Load += new System.EventHandler(this.OnLoad);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBoxIP.ResumeLayout(false);
            this.groupBoxIP.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        public System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.GroupBox groupBoxIP;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxMac;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.TextBox textBoxSubnet4;
        public System.Windows.Forms.TextBox textBoxSubnet3;
        public System.Windows.Forms.TextBox textBoxSubnet2;
        public System.Windows.Forms.TextBox textBoxSubnet1;
        public System.Windows.Forms.TextBox textBoxGateway4;
        public System.Windows.Forms.TextBox textBoxGateway3;
        public System.Windows.Forms.TextBox textBoxGateway2;
        public System.Windows.Forms.TextBox textBoxGateway1;
        public System.Windows.Forms.TextBox textBoxIP4;
        public System.Windows.Forms.TextBox textBoxIP3;
        public System.Windows.Forms.TextBox textBoxIP2;
        public System.Windows.Forms.TextBox textBoxIP1;
        public System.Windows.Forms.TextBox textBoxNetworkID;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label labelDevNum;
        public System.Windows.Forms.ComboBox comboBoxDevNum;
        public System.Windows.Forms.ComboBox comboBoxPresets;
        private System.Windows.Forms.Label labelPresets;
    }
}
