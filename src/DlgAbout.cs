/*
 * Shows an About dialog with the application name and version, plus a suffix built from the device
 * master password when a port is connected. The form starts fully transparent; OnLoad fills in the
 * text and starts a 50 ms timer that fades the form in.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using System.ComponentModel;

namespace XConsole
{
public class DlgAbout : System.Windows.Forms.Form
{
	private Sys sys;
	private Doc doc;

	public DlgAbout(Doc _doc,Sys _sys)
	{
		doc  = _doc;
		sys  = _sys;
	
		//
		// Required for Windows Form Designer support
		//
		InitializeComponent();
	}

	private System.Windows.Forms.Button buttonOK;
	private System.Windows.Forms.Timer timer;
	public System.Windows.Forms.TextBox textBox;
	private System.ComponentModel.IContainer components = null;
	/// <summary>
	/// Fade tick count, clamped at 80 (full opacity).
	/// </summary>
	private int nTimer = 0;

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if (components != null) 
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	#region Windows Form Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		components = new System.ComponentModel.Container();
		this.buttonOK = new System.Windows.Forms.Button();
		this.timer = new System.Windows.Forms.Timer(this.components);
		this.textBox = new System.Windows.Forms.TextBox();
		this.SuspendLayout();
		// 
		// buttonOK
		// 
		this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
		this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.buttonOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.buttonOK.Location = new System.Drawing.Point(161, 40);
		this.buttonOK.Name = "buttonOK";
		this.buttonOK.Size = new System.Drawing.Size(100, 30);
		this.buttonOK.TabIndex = 7;
		this.buttonOK.Text = "OK";
		this.buttonOK.UseVisualStyleBackColor = true;
		// 
		// timer
		// 
		this.timer.Interval = 50;
		this.timer.Tick += new System.EventHandler(this.OnTimer);
		// 
		// textBox
		// 
		this.textBox.BackColor = System.Drawing.SystemColors.Control;
		this.textBox.Location = new System.Drawing.Point(9, 8);
		this.textBox.Name = "textBox";
		this.textBox.ReadOnly = true;
		this.textBox.Size = new System.Drawing.Size(400, 20);
		this.textBox.TabIndex = 9;
		this.textBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
		// 
		// DlgAbout
		// 
		this.AcceptButton = this.buttonOK;
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.CancelButton = this.buttonOK;
		this.ClientSize = new System.Drawing.Size(416, 77);
		this.Controls.Add(this.textBox);
		this.Controls.Add(this.buttonOK);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "DlgAbout";
		this.Opacity = 0;
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "About XConsole";
		this.Load += new System.EventHandler(this.OnLoad);
		this.ResumeLayout(false);
		this.PerformLayout();

	}
	#endregion

	private void OnLoad(object sender, System.EventArgs e)
	{
		string	str	= "";

		if (doc.bPortConnect)
		{
			string	strTemp;
			strTemp	= sys.StrEncode(doc.strDevMasterPassword, Sys.nPasswordLen);

			// On any other length the suffix stays empty and only the name and version show.
			if (strTemp.Length == Sys.nPasswordLen)
			{
				str	= " (";
				str	= str + sys.NumToHex(strTemp[0],0);
				str	= str + sys.NumToHex(strTemp[1],0);
				str	= str + sys.NumToHex(strTemp[2],0);
				str	= str + sys.NumToHex(strTemp[3],0);
				str	= str + sys.NumToHex(strTemp[0],1);
				str	= str + sys.NumToHex(strTemp[1],1);
				str	= str + sys.NumToHex(strTemp[2],1);
				str	= str + sys.NumToHex(strTemp[3],1);
				str	= str + ")";
			}
		}

		this.Text	= "About " + Sys.strApp;

		textBox.Text = Sys.strApp + " Version " + Sys.strAppVersion + str;
  
		timer.Start();
	}

	/// <summary>
	/// The first tick sets opacity 0 and the 81st reaches 1.0, about four seconds in. The timer
	/// keeps running after that, holding opacity at 1.0.
	/// </summary>
	private void OnTimer(object sender, System.EventArgs e)
	{
		this.Opacity = nTimer/80.0;
		if (++nTimer >= 80)
			nTimer = 80;
	}
}

}
