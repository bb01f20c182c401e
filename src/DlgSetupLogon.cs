/*
 * Shows a small modal password prompt; the caller reads the public textBoxPassword after OK. Input
 * is masked and capped at eight characters. Every caption comes from msl.Get_Message by message
 * number, with the flag from sys.Is_ch.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole {
	public class DlgSetupLogon : System.Windows.Forms.Form
	{		
		private System.Windows.Forms.Button buttonCancel;
		public System.Windows.Forms.TextBox textBoxPassword;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox groupBoxDetails;
		private System.Windows.Forms.Button buttonOK;

		private System.ComponentModel.IContainer components = null;
		private Sys sys = new Sys ();
		private MessageList msl = new MessageList ();

		public DlgSetupLogon()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			buttonCancel = new System.Windows.Forms.Button();
			buttonOK = new System.Windows.Forms.Button();
			textBoxPassword = new System.Windows.Forms.TextBox();
			label2 = new System.Windows.Forms.Label();
			groupBoxDetails = new System.Windows.Forms.GroupBox();
			groupBoxDetails.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonCancel
			// 
			this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point (152, 82);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size (100, 32);
			this.buttonCancel.TabIndex = 5;
			this.buttonCancel.Text = msl.Get_Message (56, sys.Is_ch ());
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// buttonOK
			// 
			this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonOK.Location = new System.Drawing.Point (40, 82);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size (100, 32);
			this.buttonOK.TabIndex = 4;
			this.buttonOK.Text = msl.Get_Message (58, sys.Is_ch ());
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// textBoxPassword
			// 
			this.textBoxPassword.Location = new System.Drawing.Point (148, 22);
			this.textBoxPassword.MaxLength = 8;
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.Size = new System.Drawing.Size (121, 20);
			this.textBoxPassword.TabIndex = 1;
			this.textBoxPassword.UseSystemPasswordChar = true;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point (16, 26);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size (85, 14);
			this.label2.TabIndex = 0;
			this.label2.Text = msl.Get_Message (269, sys.Is_ch ());
			// 
			// groupBoxDetails
			// 
			this.groupBoxDetails.BackColor = System.Drawing.Color.Transparent;
			this.groupBoxDetails.Controls.Add (this.label2);
			this.groupBoxDetails.Controls.Add (this.textBoxPassword);
			this.groupBoxDetails.Location = new System.Drawing.Point (8, 9);
			this.groupBoxDetails.Name = "groupBoxDetails";
			this.groupBoxDetails.Size = new System.Drawing.Size (280, 56);
			this.groupBoxDetails.TabIndex = 0;
			this.groupBoxDetails.TabStop = false;
			this.groupBoxDetails.Text = msl.Get_Message (270, sys.Is_ch ());
			// 
			// DlgSetupLogon
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size (294, 121);
			this.Controls.Add (this.buttonCancel);
			this.Controls.Add (this.buttonOK);
			this.Controls.Add (this.groupBoxDetails);
			this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgSetupLogon";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = msl.Get_Message (271, sys.Is_ch ());
			groupBoxDetails.ResumeLayout(false);
			groupBoxDetails.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
