/*
 * Modal setup dialog whose public combo boxes, text boxes, check box and color buttons are filled
 * in and read back by the caller. The dialog itself only lays out the controls and routes the four
 * color buttons through sys.SetColor. Every caption comes from msl.Get_Message, given a message
 * number and sys.Is_ch(). buttonOK and buttonCancel close the dialog with DialogResult OK or
 * Cancel, and Enter and Escape do the same through AcceptButton and CancelButton.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace XConsole
{
	public class DlgSetupControl : System.Windows.Forms.Form
	{
		public string strType;

		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		public System.Windows.Forms.ComboBox comboBoxMod;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		public System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.Label labelCheckBox1;
		private System.Windows.Forms.Label labelTextBox2;
		private System.Windows.Forms.Label labelTextBox1;
		public System.Windows.Forms.TextBox textBox1;
		public System.Windows.Forms.TextBox textBox2;
		private System.Windows.Forms.GroupBox groupBox1;
		public System.Windows.Forms.ComboBox comboBoxDev;
		private System.Windows.Forms.GroupBox groupBoxFader;
		public System.Windows.Forms.ComboBox comboBoxCh;
		public System.Windows.Forms.ComboBox comboBoxAux;
		private System.Windows.Forms.Label label8;
		public System.Windows.Forms.ComboBox comboBoxIO;
		public System.Windows.Forms.Button buttonColor4;
		private System.Windows.Forms.Label labelColor4;
		public System.Windows.Forms.Button buttonColor3;
		private System.Windows.Forms.Label labelColor3;
		public System.Windows.Forms.Button buttonColor2;
		private System.Windows.Forms.Label labelColor2;
		public System.Windows.Forms.Button buttonColor1;
		private System.Windows.Forms.Label labelColor1;
		public System.Windows.Forms.TextBox textBoxWnd;
		private System.Windows.Forms.Label label31;
		private System.Windows.Forms.Label labelTextBox3;
		public System.Windows.Forms.TextBox textBox3;
		private System.Windows.Forms.Label label4;
		public System.Windows.Forms.TextBox textBox5;
		private System.Windows.Forms.Label label3;
		public System.Windows.Forms.TextBox textBox4;
		private System.Windows.Forms.Label label5;
		public System.Windows.Forms.TextBox textBox6;
		/// <summary>
		/// Field initializers run before the constructor body, so InitializeComponent builds its
		/// captions against this fresh Sys, not the instance passed to the constructor.
		/// </summary>
		public Sys sys = new Sys();
		private MessageList msl = new MessageList();

		private System.ComponentModel.Container components = null;

		public DlgSetupControl( Sys _sys)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// From here on, the color click handlers call SetColor on the caller's Sys.
			sys = _sys;
		}
 
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components stays null unless something assigns it, hence the check.
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}



		#region "Windows Form Designer generated code"
		/// <summary>
		/// InitializeComponent
		/// </summary>
		private void InitializeComponent()
		{
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.buttonColor4 = new System.Windows.Forms.Button();
			this.textBoxWnd = new System.Windows.Forms.TextBox();
			this.labelColor4 = new System.Windows.Forms.Label();
			this.comboBoxIO = new System.Windows.Forms.ComboBox();
			this.buttonColor3 = new System.Windows.Forms.Button();
			this.label8 = new System.Windows.Forms.Label();
			this.labelColor3 = new System.Windows.Forms.Label();
			this.buttonColor2 = new System.Windows.Forms.Button();
			this.labelColor2 = new System.Windows.Forms.Label();
			this.comboBoxAux = new System.Windows.Forms.ComboBox();
			this.buttonColor1 = new System.Windows.Forms.Button();
			this.labelColor1 = new System.Windows.Forms.Label();
			this.comboBoxCh = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.comboBoxMod = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.comboBoxDev = new System.Windows.Forms.ComboBox();
			this.label31 = new System.Windows.Forms.Label();
			this.labelCheckBox1 = new System.Windows.Forms.Label();
			this.labelTextBox1 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.labelTextBox2 = new System.Windows.Forms.Label();
			this.textBox2 = new System.Windows.Forms.TextBox();
			this.groupBoxFader = new System.Windows.Forms.GroupBox();
			this.label5 = new System.Windows.Forms.Label();
			this.textBox6 = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.textBox5 = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.textBox4 = new System.Windows.Forms.TextBox();
			this.labelTextBox3 = new System.Windows.Forms.Label();
			this.textBox3 = new System.Windows.Forms.TextBox();
			this.groupBox1.SuspendLayout();
			this.groupBoxFader.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(228, 296);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(100, 30);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = msl.Get_Message(58, sys.Is_ch());
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(355, 296);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(100, 30);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = msl.Get_Message(56, sys.Is_ch());
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.buttonColor4);
			this.groupBox1.Controls.Add(this.textBoxWnd);
			this.groupBox1.Controls.Add(this.labelColor4);
			this.groupBox1.Controls.Add(this.comboBoxIO);
			this.groupBox1.Controls.Add(this.buttonColor3);
			this.groupBox1.Controls.Add(this.label8);
			this.groupBox1.Controls.Add(this.labelColor3);
			this.groupBox1.Controls.Add(this.buttonColor2);
			this.groupBox1.Controls.Add(this.labelColor2);
			this.groupBox1.Controls.Add(this.comboBoxAux);
			this.groupBox1.Controls.Add(this.buttonColor1);
			this.groupBox1.Controls.Add(this.labelColor1);
			this.groupBox1.Controls.Add(this.comboBoxCh);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.comboBoxMod);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.comboBoxDev);
			this.groupBox1.Controls.Add(this.label31);
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(328, 276);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = msl.Get_Message(186, sys.Is_ch());
			// 
			// buttonColor4
			// 
			this.buttonColor4.BackColor = System.Drawing.Color.Black;
			this.buttonColor4.FlatAppearance.BorderSize = 0;
			this.buttonColor4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonColor4.Location = new System.Drawing.Point(112, 239);
			this.buttonColor4.Name = "buttonColor4";
			this.buttonColor4.Size = new System.Drawing.Size(204, 23);
			this.buttonColor4.TabIndex = 17;
			this.buttonColor4.UseVisualStyleBackColor = false;
			this.buttonColor4.Click += new System.EventHandler(this.OnColor4Click);
			// 
			// textBoxWnd
			// 
			this.textBoxWnd.Location = new System.Drawing.Point(112, 109);
			this.textBoxWnd.Name = "textBoxWnd";
			this.textBoxWnd.Size = new System.Drawing.Size(134, 20);
			this.textBoxWnd.TabIndex = 21;
			// 
			// labelColor4
			// 
			this.labelColor4.Location = new System.Drawing.Point(16, 238);
			this.labelColor4.Name = "labelColor4";
			this.labelColor4.Size = new System.Drawing.Size(90, 24);
			this.labelColor4.TabIndex = 20;
			this.labelColor4.Text = msl.Get_Message(187, sys.Is_ch());
			this.labelColor4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// comboBoxIO
			// 
			this.comboBoxIO.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxIO.Location = new System.Drawing.Point(182, 56);
			this.comboBoxIO.Name = "comboBoxIO";
			this.comboBoxIO.Size = new System.Drawing.Size(64, 21);
			this.comboBoxIO.TabIndex = 14;
			// 
			// buttonColor3
			// 
			this.buttonColor3.BackColor = System.Drawing.Color.Black;
			this.buttonColor3.FlatAppearance.BorderSize = 0;
			this.buttonColor3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonColor3.Location = new System.Drawing.Point(112, 210);
			this.buttonColor3.Name = "buttonColor3";
			this.buttonColor3.Size = new System.Drawing.Size(204, 23);
			this.buttonColor3.TabIndex = 18;
			this.buttonColor3.UseVisualStyleBackColor = false;
			this.buttonColor3.Click += new System.EventHandler(this.OnColor3Click);
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(16, 79);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(48, 24);
			this.label8.TabIndex = 13;
			this.label8.Text = msl.Get_Message(188, sys.Is_ch());
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelColor3
			// 
			this.labelColor3.Location = new System.Drawing.Point(16, 209);
			this.labelColor3.Name = "labelColor3";
			this.labelColor3.Size = new System.Drawing.Size(90, 24);
			this.labelColor3.TabIndex = 19;
			this.labelColor3.Text = msl.Get_Message(189, sys.Is_ch());
			this.labelColor3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// buttonColor2
			// 
			this.buttonColor2.BackColor = System.Drawing.Color.Black;
			this.buttonColor2.FlatAppearance.BorderSize = 0;
			this.buttonColor2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonColor2.Location = new System.Drawing.Point(112, 181);
			this.buttonColor2.Name = "buttonColor2";
			this.buttonColor2.Size = new System.Drawing.Size(204, 23);
			this.buttonColor2.TabIndex = 13;
			this.buttonColor2.UseVisualStyleBackColor = false;
			this.buttonColor2.Click += new System.EventHandler(this.OnColor2Click);
			// 
			// labelColor2
			// 
			this.labelColor2.Location = new System.Drawing.Point(16, 180);
			this.labelColor2.Name = "labelColor2";
			this.labelColor2.Size = new System.Drawing.Size(90, 24);
			this.labelColor2.TabIndex = 16;
			this.labelColor2.Text = msl.Get_Message(190, sys.Is_ch());
			this.labelColor2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// comboBoxAux
			// 
			this.comboBoxAux.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxAux.Location = new System.Drawing.Point(112, 82);
			this.comboBoxAux.Name = "comboBoxAux";
			this.comboBoxAux.Size = new System.Drawing.Size(64, 21);
			this.comboBoxAux.TabIndex = 8;
			// 
			// buttonColor1
			// 
			this.buttonColor1.BackColor = System.Drawing.Color.Black;
			this.buttonColor1.FlatAppearance.BorderSize = 0;
			this.buttonColor1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonColor1.Location = new System.Drawing.Point(112, 152);
			this.buttonColor1.Name = "buttonColor1";
			this.buttonColor1.Size = new System.Drawing.Size(204, 23);
			this.buttonColor1.TabIndex = 14;
			this.buttonColor1.UseVisualStyleBackColor = false;
			this.buttonColor1.Click += new System.EventHandler(this.OnColor1Click);
			// 
			// labelColor1
			// 
			this.labelColor1.Location = new System.Drawing.Point(16, 151);
			this.labelColor1.Name = "labelColor1";
			this.labelColor1.Size = new System.Drawing.Size(90, 24);
			this.labelColor1.TabIndex = 15;
			this.labelColor1.Text = msl.Get_Message(191, sys.Is_ch());
			this.labelColor1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// comboBoxCh
			// 
			this.comboBoxCh.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxCh.Location = new System.Drawing.Point(252, 56);
			this.comboBoxCh.Name = "comboBoxCh";
			this.comboBoxCh.Size = new System.Drawing.Size(64, 21);
			this.comboBoxCh.TabIndex = 7;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(48, 24);
			this.label1.TabIndex = 1;
			this.label1.Text = msl.Get_Message(192, sys.Is_ch());
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// comboBoxMod
			// 
			this.comboBoxMod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxMod.Location = new System.Drawing.Point(112, 27);
			this.comboBoxMod.Name = "comboBoxMod";
			this.comboBoxMod.Size = new System.Drawing.Size(204, 21);
			this.comboBoxMod.TabIndex = 0;
			this.comboBoxMod.SelectedValueChanged += new System.EventHandler(this.OnModuleChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 53);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(90, 24);
			this.label2.TabIndex = 5;
			this.label2.Text = msl.Get_Message(193, sys.Is_ch());
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// comboBoxDev
			// 
			this.comboBoxDev.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDev.Location = new System.Drawing.Point(112, 56);
			this.comboBoxDev.Name = "comboBoxDev";
			this.comboBoxDev.Size = new System.Drawing.Size(64, 21);
			this.comboBoxDev.TabIndex = 4;
			// 
			// label31
			// 
			this.label31.Location = new System.Drawing.Point(16, 98);
			this.label31.Name = "label31";
			this.label31.Size = new System.Drawing.Size(102, 40);
			this.label31.TabIndex = 23;
			this.label31.Text = msl.Get_Message(194, sys.Is_ch());
			this.label31.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelCheckBox1
			// 
			this.labelCheckBox1.Location = new System.Drawing.Point(20, 208);
			this.labelCheckBox1.Name = "labelCheckBox1";
			this.labelCheckBox1.Size = new System.Drawing.Size(85, 24);
			this.labelCheckBox1.TabIndex = 9;
			this.labelCheckBox1.Text = msl.Get_Message(195, sys.Is_ch());
			this.labelCheckBox1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelTextBox1
			// 
			this.labelTextBox1.Location = new System.Drawing.Point(18, 24);
			this.labelTextBox1.Name = "labelTextBox1";
			this.labelTextBox1.Size = new System.Drawing.Size(88, 24);
			this.labelTextBox1.TabIndex = 8;
			this.labelTextBox1.Text = msl.Get_Message(196, sys.Is_ch());
			this.labelTextBox1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(112, 27);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(136, 20);
			this.textBox1.TabIndex = 7;
			// 
			// checkBox1
			// 
			this.checkBox1.Location = new System.Drawing.Point(112, 208);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(40, 24);
			this.checkBox1.TabIndex = 6;
			// 
			// labelTextBox2
			// 
			this.labelTextBox2.Location = new System.Drawing.Point(18, 51);
			this.labelTextBox2.Name = "labelTextBox2";
			this.labelTextBox2.Size = new System.Drawing.Size(90, 24);
			this.labelTextBox2.TabIndex = 10;
			this.labelTextBox2.Text = msl.Get_Message(197, sys.Is_ch());
			this.labelTextBox2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBox2
			// 
			this.textBox2.Location = new System.Drawing.Point(112, 54);
			this.textBox2.Name = "textBox2";
			this.textBox2.Size = new System.Drawing.Size(136, 20);
			this.textBox2.TabIndex = 9;
			// 
			// groupBoxFader
			// 
			this.groupBoxFader.Controls.Add(this.label5);
			this.groupBoxFader.Controls.Add(this.textBox6);
			this.groupBoxFader.Controls.Add(this.label4);
			this.groupBoxFader.Controls.Add(this.textBox5);
			this.groupBoxFader.Controls.Add(this.label3);
			this.groupBoxFader.Controls.Add(this.textBox4);
			this.groupBoxFader.Controls.Add(this.labelTextBox3);
			this.groupBoxFader.Controls.Add(this.textBox3);
			this.groupBoxFader.Controls.Add(this.labelCheckBox1);
			this.groupBoxFader.Controls.Add(this.checkBox1);
			this.groupBoxFader.Controls.Add(this.textBox1);
			this.groupBoxFader.Controls.Add(this.textBox2);
			this.groupBoxFader.Controls.Add(this.labelTextBox1);
			this.groupBoxFader.Controls.Add(this.labelTextBox2);
			this.groupBoxFader.Location = new System.Drawing.Point(342, 8);
			this.groupBoxFader.Name = "groupBoxFader";
			this.groupBoxFader.Size = new System.Drawing.Size(328, 276);
			this.groupBoxFader.TabIndex = 6;
			this.groupBoxFader.TabStop = false;
			this.groupBoxFader.Text = msl.Get_Message(198, sys.Is_ch());
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(20, 164);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(90, 24);
			this.label5.TabIndex = 18;
			this.label5.Text = msl.Get_Message(199, sys.Is_ch());
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBox6
			// 
			this.textBox6.Location = new System.Drawing.Point(112, 168);
			this.textBox6.Name = "textBox6";
			this.textBox6.Size = new System.Drawing.Size(136, 20);
			this.textBox6.TabIndex = 17;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(18, 136);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(90, 24);
			this.label4.TabIndex = 16;
			this.label4.Text = msl.Get_Message(200, sys.Is_ch());
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBox5
			// 
			this.textBox5.Location = new System.Drawing.Point(112, 140);
			this.textBox5.Name = "textBox5";
			this.textBox5.Size = new System.Drawing.Size(136, 20);
			this.textBox5.TabIndex = 15;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(18, 108);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(90, 24);
			this.label3.TabIndex = 14;
			this.label3.Text = msl.Get_Message(201, sys.Is_ch());
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBox4
			// 
			this.textBox4.Location = new System.Drawing.Point(112, 112);
			this.textBox4.Name = "textBox4";
			this.textBox4.Size = new System.Drawing.Size(136, 20);
			this.textBox4.TabIndex = 13;
			// 
			// labelTextBox3
			// 
			this.labelTextBox3.Location = new System.Drawing.Point(18, 79);
			this.labelTextBox3.Name = "labelTextBox3";
			this.labelTextBox3.Size = new System.Drawing.Size(90, 24);
			this.labelTextBox3.TabIndex = 12;
			this.labelTextBox3.Text = msl.Get_Message(202, sys.Is_ch());
			this.labelTextBox3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBox3
			// 
			this.textBox3.Location = new System.Drawing.Point(112, 83);
			this.textBox3.Name = "textBox3";
			this.textBox3.Size = new System.Drawing.Size(136, 20);
			this.textBox3.TabIndex = 11;
			// 
			// DlgSetupControl
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(680, 334);
			this.Controls.Add(this.groupBoxFader);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgSetupControl";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = msl.Get_Message(203, sys.Is_ch());
			this.TopMost = true;
			this.Load += new System.EventHandler(this.OnLoad);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBoxFader.ResumeLayout(false);
			this.groupBoxFader.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		//
		// Form load event handler 
		//
		private void OnLoad(object sender, System.EventArgs e)
		{
		}

		private void OnLinkChanged(object sender, System.EventArgs e)
		{
		}

		//
		// Module data changed event handler 
		//
		private void OnModuleChanged(object sender, System.EventArgs e)
		{
		}

		private void OnTargetChanged(object sender, System.EventArgs e)
		{
		}

		//
		// Color buttons event handler
		//
		private void OnColor1Click(object sender, System.EventArgs e)
		{
			// The button's BackColor is where the chosen color is kept: SetColor receives the
			// current color and its return value becomes the new one, so the caller reads the
			// choice back from buttonColor1.BackColor.
			buttonColor1.BackColor = sys.SetColor( buttonColor1.BackColor);
		}

		private void OnColor2Click(object sender, System.EventArgs e)
		{
			// Same pattern as OnColor1Click, for buttonColor2.
			buttonColor2.BackColor = sys.SetColor( buttonColor2.BackColor);
		}

		private void OnColor3Click(object sender, System.EventArgs e)
		{
			// Same pattern, for buttonColor3.
			buttonColor3.BackColor = sys.SetColor( buttonColor3.BackColor);
		}

		private void OnColor4Click(object sender, System.EventArgs e)
		{
			// Same pattern, for buttonColor4.
			buttonColor4.BackColor = sys.SetColor( buttonColor4.BackColor);
		}
	}
}
