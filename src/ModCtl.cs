using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Collections.Generic;
using System.Windows.Forms;

namespace XConsole
{
	/// <summary>
	/// One control of a user window: a Button, Fader, Shuttle, Meter, Label or Graph, drawn in the
	/// control's own colours. WndUsr makes one per control of its window, loads it, and handles
	/// what it signals back.
	/// </summary>
	public class ModCtl : UserControl
	{
		Sys sys;
		Doc doc;
		WndUsr parent;
		DatInfo datInfo = new DatInfo();
		public int nID;
		public int nCtlID = 0;
		public int nDev = 0;
		public int nIO = 0;
		public int nCh = 0;
		public int nAux = 0;
		public int nDat = 0;
		public int nDatMax = 0;
		public int nCount = 10;
		public int nTextLength = -1;
		public int nFocusID = 0;
		public int nFocusLeft = 0;
		public int nFocusRight = 0;
		public int nFocusUp = 0;
		public int nFocusDown = 0;
		public int nEQCtlNum = 0;
		public int nXCtlNum = 0;
		public string strName = "";
		public Color colorOff = Color.DimGray;
		public Color colorOn = Color.Lime;
		public Color colorTextOff = Color.White;
		public Color colorTextOn = Color.Black;
		public bool bVertical = false;
		public bool bHighlight = false;
		public bool bSelect = false;
		public bool bMove = false;
		public bool bBtnPressed = false;
		public bool bTextClicked = false;
		public bool bTextModified = false;
		public TextBox textBox;
		public ContextMenu contextMenu = new ContextMenu();
		private bool bSize = false;
		private Point ptSize = new Point(0,0);
		private Size sizeStart = new Size(0,0);
		private int nShuttlePressed = 0;
		private const int nGrip = 8;
		private const int nKnob = 12;
		/// <summary>
		/// The graph computes its filters at the device's sample rate.
		/// </summary>
		private const double dFs = 96000.0;
		private const double dFreqMin = 20.0;
		private const double dFreqMax = 20000.0;
		private System.ComponentModel.IContainer components = null;

		public ModCtl(WndUsr _parent, Doc _doc, Sys _sys, int _nID)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			parent = _parent;
			doc = _doc;
			sys = _sys;
			nID = _nID;

			// The setup menu: item 0 setup, 2 copy, 3 delete; its index goes back to WndUsr.
			for (int i = 0; i < sys.strCtlMenu.Length; i++)
			{
				MenuItem menuItem = new MenuItem(sys.strCtlMenu[i]);
				menuItem.Click += new EventHandler(menuItem_Click);
				contextMenu.MenuItems.Add(menuItem);
			}

			// Double buffering as in WndUsr. Selectable lets the focus links and the keys of the
			// window reach the control.
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer |
				ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
		}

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

		// Make ModCtl
		private void InitializeComponent()
		{
			this.textBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// textBox
			// 
			this.textBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBox.Location = new System.Drawing.Point(0, 0);
			this.textBox.Name = "textBox";
			this.textBox.Size = new System.Drawing.Size(64, 20);
			this.textBox.Visible = false;
			this.textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(OnTextKeyDown);
			// 
			// ModCtl
			// 
			this.Controls.Add(this.textBox);
			this.Name = "ModCtl";
			this.Size = new System.Drawing.Size(64, 24);
			this.TabStop = true;
			this.Paint += new System.Windows.Forms.PaintEventHandler(OnPaint);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(OnMouseDown);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(OnMouseMove);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(OnMouseUp);
			this.Resize += new System.EventHandler(OnResize);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The control's own Target settings win, and a negative value means the window's target
		/// passed in.
		/// </summary>
		public void Init(int _nCtlID, int _nDev, int _nIO, int _nCh, int _nAux)
		{
			nCtlID = _nCtlID;
			nDev = doc.ctl[nCtlID].GetParamInt("Int_TargetDev");
			nIO = doc.ctl[nCtlID].GetParamInt("Int_TargetIO");
			nCh = doc.ctl[nCtlID].GetParamInt("Int_TargetCh");
			nAux = doc.ctl[nCtlID].GetParamInt("Int_TargetAux");
			if (nDev < 0)
			{
				nDev = _nDev;
			}
			if (nIO < 0)
			{
				nIO = _nIO;
			}
			if (nCh < 0)
			{
				nCh = _nCh;
			}
			if (nAux < 0)
			{
				nAux = _nAux;
			}
			// The inline editor takes at most Int_TextLength characters when that is above 0.
			int nLength = doc.ctl[nCtlID].GetParamInt("Int_TextLength");
			textBox.MaxLength = nLength > 0 ? nLength : 32767;
			textBox.Visible = false;
			bTextClicked = false;
			Invalidate();
		}

		public string StrType()
		{
			return doc.ctl[nCtlID].strType;
		}

		/// <summary>
		/// Buttons and faders with a module also take their state from the document here, since
		/// WndUsr only calls SetDat for controls without a name. A button that opens a window or
		/// runs a process does not set its module (the module only decides where it is shown),
		/// so its state stays WndUsr's.
		/// </summary>
		public void SetText(string str)
		{
			strName = str;
			string strType = StrType();
			if (strType == "Fader" || (strType == "Button" && doc.ctl[nCtlID].GetParamStr("Str_Process") == "" &&
				doc.ctl[nCtlID].GetParamStr("Str_ChildID") == ""))
			{
				string strMod = doc.ctl[nCtlID].GetParamStr("Str_Module");
				if (strMod != "")
				{
					int n = doc.DatGet(datInfo.GetTitleFromMod(strMod), nDev, nIO, nCh, nAux);
					if (n >= 0)
					{
						nDat = n;
					}
				}
			}
			Invalidate();
		}

		public void SetDat(int n)
		{
			nDat = n;
			Invalidate();
		}

		public void Block(bool bOn)
		{
			Enabled = !bOn;
			Invalidate();
		}

		public void ScreenRedraw()
		{
			Invalidate();
		}

		public void BtnRelease()
		{
			bBtnPressed = false;
			Invalidate();
		}

		/// <summary>
		/// Enter (and Space on a button) from the window: a button is pressed, a label commits its
		/// edit, or opens it as a second click would.
		/// </summary>
		public void KeyEnter()
		{
			string strType = StrType();
			if (strType == "Button")
			{
				BtnPress();
			}
			else if (strType == "Label")
			{
				if (bTextClicked)
				{
					// The focus comes back before the box hides, so that it stays on this label.
					Focus();
					bTextModified = true;
					bTextClicked = false;
					textBox.Visible = false;
					TextLimit();
					parent.TextUpdate();
					bTextModified = false;
					parent.parent.WndDatUpdateAll();
				}
				else
				{
					parent.TextClicked(nID);
				}
			}
		}

		/// <summary>
		/// A number beyond the module's range becomes its nearest end, since the document stores
		/// nothing for a value that no step reaches. Names and selections are left as typed.
		/// </summary>
		private void TextLimit()
		{
			string strMod = doc.ctl[nCtlID].GetParamStr("Str_Module");
			int nMod = doc.ModIdx(strMod);
			if (nMod < 0 || strMod == "NCH0")
			{
				return;
			}
			int nSections = doc.mod[nMod].GetParamInt("Int_DataSections");
			if (nSections >= 1 && nSections <= 3)
			{
				double d = sys.StrToDouble(textBox.Text);
				double dMin = doc.mod[nMod].GetParamDbl("Dbl_DataMin1");
				double dMax = doc.mod[nMod].GetParamDbl("Dbl_DataMax" + sys.NumToStr(nSections));
				if (d < dMin)
				{
					textBox.Text = Convert.ToString(dMin, CultureInfo.InvariantCulture);
				}
				else if (d > dMax)
				{
					textBox.Text = Convert.ToString(dMax, CultureInfo.InvariantCulture);
				}
			}
		}

		/// <summary>
		/// A press toggles the state; WndUsr then handles the module, child window or process.
		/// </summary>
		private void BtnPress()
		{
			bBtnPressed = true;
			if (nDat != 0)
			{
				nDat = 0;
			}
			else
			{
				nDat = 1;
			}
			Invalidate();
			Update();
			parent.ModCtlSignal(nID, nDat);
		}

		/// <summary>
		/// Arrow keys go to the window's KeyDown, which follows the focus links.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			if (keyData == Keys.Up || keyData == Keys.Down || keyData == Keys.Left || keyData == Keys.Right)
			{
				return true;
			}
			return base.IsInputKey(keyData);
		}

		private void OnTextKeyDown(object sender, KeyEventArgs e)
		{
			// The window's KeyPreview has committed the edit by KeyEnter; the box only keeps the
			// key from going further.
			if (e.KeyCode == Keys.Return)
			{
				e.Handled = true;
				e.SuppressKeyPress = true;
			}
		}

		private void OnResize(object sender, EventArgs e)
		{
			textBox.Location = new Point(0, System.Math.Max(0, (ClientSize.Height - textBox.Height) / 2));
			textBox.Width = ClientSize.Width;
		}

		private void menuItem_Click(object sender, EventArgs e)
		{
			parent.MenuCtlClick(StrType(), nID, ((MenuItem)sender).Index);
		}

		//
		// Mouse
		//

		private void OnMouseDown(object sender, MouseEventArgs e)
		{
			if (doc.bSetup)
			{
				if (e.Button == MouseButtons.Left)
				{
					// A click on a control outside the selection selects it alone; a click on a
					// selected one keeps the group, so that all of it moves.
					if (!bSelect)
					{
						for (int i = 0; i < doc.WndCtlCount(parent.nWndID); i++)
						{
							if (parent.modCtl[i] != null && parent.modCtl[i] != this)
							{
								parent.modCtl[i].bSelect = false;
								parent.modCtl[i].BorderStyle = BorderStyle.None;
							}
						}
						// Its border is set when the button is released: a new border remakes
						// the window, which would drop the mouse capture of the drag.
						bSelect = true;
					}
					if (e.X >= ClientSize.Width - nGrip && e.Y >= ClientSize.Height - nGrip)
					{
						bSize = true;
						ptSize = e.Location;
						sizeStart = Size;
					}
					else
					{
						// The point is in the control's own coordinates: it stays where the
						// control was grabbed, so WndUsr moves the selection by each step of the
						// mouse.
						bMove = true;
						parent.MouseDownSignal(e.Location);
					}
				}
				else if (e.Button == MouseButtons.Right)
				{
					contextMenu.Show(this, e.Location);
				}
				return;
			}
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			string strType = StrType();
			if (strType == "Button")
			{
				Focus();
				BtnPress();
			}
			else if (strType == "Fader")
			{
				Focus();
				FaderMove(e.Location);
			}
			else if (strType == "Shuttle")
			{
				Focus();
				nShuttlePressed = ShuttleZone(e.Location);
				Invalidate();
				Update();
				if (nShuttlePressed != 0)
				{
					parent.ModCtlSignal(nID, nShuttlePressed);
				}
			}
			else if (strType == "Label")
			{
				Focus();
				parent.TextClicked(nID);
			}
		}

		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			if (doc.bSetup)
			{
				if (bSize)
				{
					Size = new Size(System.Math.Max(nGrip * 2, sizeStart.Width + e.X - ptSize.X), System.Math.Max(nGrip * 2, sizeStart.Height + e.Y - ptSize.Y));
				}
				else if (bMove && e.Button == MouseButtons.Left)
				{
					parent.MouseMoveSignal(e.Location);
				}
				else if (e.X >= ClientSize.Width - nGrip && e.Y >= ClientSize.Height - nGrip)
				{
					Cursor = Cursors.SizeNWSE;
				}
				else
				{
					Cursor = Cursors.SizeAll;
				}
				return;
			}
			Cursor = Cursors.Default;
			if (e.Button == MouseButtons.Left && StrType() == "Fader")
			{
				FaderMove(e.Location);
			}
		}

		private void OnMouseUp(object sender, MouseEventArgs e)
		{
			if (doc.bSetup)
			{
				if (bSelect)
				{
					BorderStyle = BorderStyle.Fixed3D;
				}
				if (bSize)
				{
					bSize = false;
					parent.ModCtlSaveWnd();
				}
				if (bMove)
				{
					parent.MouseUpSignal();
				}
				return;
			}
			if (StrType() == "Button" && bBtnPressed)
			{
				BtnRelease();
			}
			// WndUsr only stores the fader's steps: at the release every window shows the value,
			// on this channel's other controls and on its linked channels.
			if (e.Button == MouseButtons.Left && StrType() == "Fader")
			{
				parent.parent.WndDatUpdateAll();
			}
			if (nShuttlePressed != 0)
			{
				nShuttlePressed = 0;
				Invalidate();
			}
		}

		//
		// Fader and shuttle geometry
		//

		/// <summary>
		/// The part of the control that shows the fader's text: a strip at the bottom of a
		/// vertical fader, at the right of a horizontal one.
		/// </summary>
		private Rectangle FaderTextRect()
		{
			Rectangle rect = ClientRectangle;
			if (bVertical)
			{
				int h = System.Math.Min(Font.Height + 4, rect.Height / 3);
				return new Rectangle(rect.X, rect.Bottom - h, rect.Width, h);
			}
			int w = System.Math.Min(56, rect.Width / 3);
			return new Rectangle(rect.Right - w, rect.Y, w, rect.Height);
		}

		/// <summary>
		/// The travel of the knob's centre: from step 0 (bottom or left) to nDatMax.
		/// </summary>
		private void FaderTravel(out int nStart, out int nEnd)
		{
			Rectangle rect = FaderTextRect();
			if (bVertical)
			{
				nStart = rect.Top - nKnob / 2 - 2;
				nEnd = nKnob / 2 + 2;
			}
			else
			{
				nStart = nKnob / 2 + 2;
				nEnd = rect.Left - nKnob / 2 - 2;
			}
		}

		private int FaderPos(int n)
		{
			int nStart, nEnd;
			FaderTravel(out nStart, out nEnd);
			if (nDatMax <= 0)
			{
				return nStart;
			}
			n = System.Math.Max(0, System.Math.Min(nDatMax, n));
			return nStart + (nEnd - nStart) * n / nDatMax;
		}

		private void FaderMove(Point pt)
		{
			int nStart, nEnd;
			FaderTravel(out nStart, out nEnd);
			if (nEnd == nStart)
			{
				return;
			}
			int nPos = bVertical ? pt.Y : pt.X;
			int n = (int)System.Math.Round((double)(nPos - nStart) * nDatMax / (nEnd - nStart));
			n = System.Math.Max(0, System.Math.Min(nDatMax, n));
			if (n != nDat)
			{
				nDat = n;
				Invalidate();
				parent.ModCtlSignal(nID, nDat);
			}
		}

		/// <summary>
		/// Six zones, from -3 to +3 without 0: left to right, or bottom to top when vertical.
		/// </summary>
		private Rectangle ShuttleRect(int nStep)
		{
			int i = nStep < 0 ? nStep + 3 : nStep + 2;
			Rectangle rect = ClientRectangle;
			if (bVertical)
			{
				int y0 = rect.Height * (5 - i) / 6;
				int y1 = rect.Height * (6 - i) / 6;
				return new Rectangle(rect.X, rect.Y + y0, rect.Width, y1 - y0);
			}
			int x0 = rect.Width * i / 6;
			int x1 = rect.Width * (i + 1) / 6;
			return new Rectangle(rect.X + x0, rect.Y, x1 - x0, rect.Height);
		}

		private int ShuttleZone(Point pt)
		{
			int[] nSteps = { -3, -2, -1, 1, 2, 3 };
			foreach (int n in nSteps)
			{
				if (ShuttleRect(n).Contains(pt))
				{
					return n;
				}
			}
			return 0;
		}

		//
		// Paint
		//

		private void OnPaint(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle rect = ClientRectangle;
			if (rect.Width <= 0 || rect.Height <= 0)
			{
				return;
			}
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;
			string strType = StrType();
			string str = strName;
			// In setup mode a control without text shows its type, so that it can be found.
			if (doc.bSetup && str == "" && strType != "Graph" && strType != "Meter")
			{
				str = strType;
			}

			if (strType == "Button")
			{
				bool bOn = nDat != 0 || bBtnPressed;
				sys.FillGradientRectangle(g, rect, ControlPaint.Light(bOn ? colorOn : colorOff), bOn ? colorOn : colorOff,
					bOn ? Border3DStyle.Sunken : Border3DStyle.Raised);
				g.DrawString(str, FitFont(g, str, rect.Width), new SolidBrush(bOn ? colorTextOn : colorTextOff), rect, format);
			}
			else if (strType == "Fader")
			{
				PaintFader(g, str, format);
			}
			else if (strType == "Shuttle")
			{
				PaintShuttle(g, format);
			}
			else if (strType == "Meter")
			{
				PaintMeter(g);
			}
			else if (strType == "Label")
			{
				sys.FillRectangle(g, rect, bHighlight ? colorOn : colorOff, Border3DStyle.Flat);
				g.DrawString(str, FitFont(g, str, rect.Width), new SolidBrush(bHighlight ? colorTextOn : colorTextOff), rect, format);
			}
			else if (strType == "Graph")
			{
				PaintGraph(g);
			}

			// The shuttle's target (and the focus) is framed; a label shows it by its colours.
			if (bHighlight && strType != "Label")
			{
				g.DrawRectangle(new Pen(colorOn, 2), 1, 1, rect.Width - 2, rect.Height - 2);
			}
			if (!Enabled)
			{
				g.FillRectangle(new SolidBrush(Color.FromArgb(96, Color.Gray)), rect);
			}
			if (doc.bSetup)
			{
				// The corner that resizes.
				Point[] pt = { new Point(rect.Right, rect.Bottom - nGrip), new Point(rect.Right, rect.Bottom), new Point(rect.Right - nGrip, rect.Bottom) };
				g.FillPolygon(new SolidBrush(Color.LightGray), pt);
			}
		}

		private void PaintFader(Graphics g, string str, StringFormat format)
		{
			Rectangle rect = ClientRectangle;
			Rectangle rectText = FaderTextRect();
			sys.FillGradientRectangle2(g, rect, parent.colorTop, parent.colorBottom, Border3DStyle.Sunken);
			int nStart, nEnd;
			FaderTravel(out nStart, out nEnd);
			int nPos = FaderPos(nDat);
			Rectangle rectSlot, rectFill, rectKnob;
			if (bVertical)
			{
				int x = rect.Width / 2;
				rectSlot = new Rectangle(x - 3, nEnd, 6, nStart - nEnd);
				rectFill = new Rectangle(x - 3, nPos, 6, nStart - nPos);
				rectKnob = new Rectangle(4, nPos - nKnob / 2, rect.Width - 8, nKnob);
			}
			else
			{
				int y = rect.Height / 2;
				rectSlot = new Rectangle(nStart, y - 3, nEnd - nStart, 6);
				rectFill = new Rectangle(nStart, y - 3, nPos - nStart, 6);
				rectKnob = new Rectangle(nPos - nKnob / 2, 4, nKnob, rect.Height - 8);
			}
			g.FillRectangle(new SolidBrush(Color.Black), rectSlot);
			g.FillRectangle(new SolidBrush(colorOn), rectFill);
			ControlPaint.DrawBorder3D(g, rectSlot, Border3DStyle.SunkenOuter);
			if (rectKnob.Width > 0 && rectKnob.Height > 0)
			{
				sys.FillGradientRectangle(g, rectKnob, ControlPaint.Light(colorOff), colorOff, Border3DStyle.Raised);
				Pen pen = new Pen(colorTextOff);
				if (bVertical)
				{
					g.DrawLine(pen, rectKnob.Left + 2, nPos, rectKnob.Right - 3, nPos);
				}
				else
				{
					g.DrawLine(pen, nPos, rectKnob.Top + 2, nPos, rectKnob.Bottom - 3);
				}
			}
			// The value stays on one line, clear of the 3D borders.
			format.FormatFlags = StringFormatFlags.NoWrap;
			g.DrawString(str, FitFont(g, str, rectText.Width), new SolidBrush(colorTextOff), rectText, format);
		}

		/// <summary>
		/// A text wider than the room, less the 3D borders, takes a smaller font.
		/// </summary>
		private Font FitFont(Graphics g, string str, int nRoom)
		{
			float fWidth = g.MeasureString(str, Font).Width;
			int nWidth = nRoom - 6;
			if (fWidth > nWidth && nWidth > 0)
			{
				return new Font(Font.FontFamily, System.Math.Max(5f, Font.Size * nWidth / fWidth));
			}
			return Font;
		}

		private void PaintShuttle(Graphics g, StringFormat format)
		{
			string[] strStep = { "<<<", "<<", "<", ">", ">>", ">>>" };
			if (bVertical)
			{
				strStep = new string[] { "vvv", "vv", "v", "^", "^^", "^^^" };
			}
			int[] nSteps = { -3, -2, -1, 1, 2, 3 };
			// Arrows keep to one line in a narrow zone.
			format.FormatFlags = StringFormatFlags.NoWrap;
			for (int i = 0; i < nSteps.Length; i++)
			{
				Rectangle rect = ShuttleRect(nSteps[i]);
				bool bOn = nShuttlePressed == nSteps[i];
				sys.FillGradientRectangle(g, rect, ControlPaint.Light(bOn ? colorOn : colorOff), bOn ? colorOn : colorOff,
					bOn ? Border3DStyle.Sunken : Border3DStyle.Raised);
				g.DrawString(strStep[i], Font, new SolidBrush(bOn ? colorTextOn : colorTextOff), rect, format);
			}
		}

		/// <summary>
		/// nCount segments, lit up to nDat out of nDatMax, from the bottom or from the left.
		/// </summary>
		private void PaintMeter(Graphics g)
		{
			Rectangle rect = ClientRectangle;
			g.FillRectangle(new SolidBrush(Color.Black), rect);
			int n = System.Math.Max(1, nCount);
			int nLit = 0;
			if (nDatMax > 0)
			{
				nLit = (int)System.Math.Round((double)System.Math.Max(0, System.Math.Min(nDatMax, nDat)) * n / nDatMax);
			}
			for (int i = 0; i < n; i++)
			{
				Rectangle rectSeg;
				if (bVertical)
				{
					int y0 = rect.Height * (n - i - 1) / n;
					int y1 = rect.Height * (n - i) / n;
					rectSeg = new Rectangle(1, y0 + 1, rect.Width - 2, y1 - y0 - 2);
				}
				else
				{
					int x0 = rect.Width * i / n;
					int x1 = rect.Width * (i + 1) / n;
					rectSeg = new Rectangle(x0 + 1, 1, x1 - x0 - 2, rect.Height - 2);
				}
				if (rectSeg.Width > 0 && rectSeg.Height > 0)
				{
					g.FillRectangle(new SolidBrush(i < nLit ? colorOn : colorOff), rectSeg);
				}
			}
		}

		//
		// Graph
		//

		/// <summary>
		/// The magnitude in dB, at dFreq Hz, of channel nCh of the control's device and side: its
		/// PEQ bands and GEQ as doc.bGraphPlotPEQ/GEQ say.
		/// </summary>
		public double Magnitude(int nCh, double dFreq)
		{
			double dMag, dPhase;
			Response(Filters(nCh), dFreq, out dMag, out dPhase);
			return dMag;
		}

		/// <summary>
		/// The phase in degrees, -180 to 180, of the same response.
		/// </summary>
		public double Phase(int nCh, double dFreq)
		{
			double dMag, dPhase;
			Response(Filters(nCh), dFreq, out dMag, out dPhase);
			return dPhase;
		}

		/// <summary>
		/// The biquads of a channel, each as b0, b1, b2, a1, a2 (a0 = 1). PEQ bands that are not
		/// bypassed (Int_EQb0), by their type, level, frequency and bandwidth in octaves; then the
		/// GEQ's 1/3-octave peaks at Sys.nGEQFreq, unless Int_EQb1 bypasses them.
		/// </summary>
		private List<double[]> Filters(int _nCh)
		{
			List<double[]> filters = new List<double[]>();
			int i;
			if (doc.bGraphPlotPEQ)
			{
				for (i = 0; i < Sys.nPEQBandMax; i++)
				{
					if (doc.DatGet("Int_EQb0", nDev, nIO, _nCh, i) != 0)
					{
						continue;
					}
					filters.Add(Biquad(doc.DatGet("Int_EQT0", nDev, nIO, _nCh, i),
						doc.DatGetUsr("Int_EQL0", nDev, nIO, _nCh, i),
						doc.DatGetUsr("Int_EQF0", nDev, nIO, _nCh, i),
						doc.DatGetUsr("Int_EQB0", nDev, nIO, _nCh, i)));
				}
			}
			if (doc.bGraphPlotGEQ && doc.IsDatExist("Int_EQL1", nDev, nIO, _nCh) && doc.DatGet("Int_EQb1", nDev, nIO, _nCh, 0) == 0)
			{
				for (i = 0; i < Sys.nGEQBandMax; i++)
				{
					filters.Add(Biquad(Sys.nEQTypeParam, doc.DatGetUsr("Int_EQL1", nDev, nIO, _nCh, i), sys.nGEQFreq[i], 1.0 / 3.0));
				}
			}
			return filters;
		}

		/// <summary>
		/// The filter of one band (RBJ cookbook, bandwidth in octaves; shelves take the Q of the
		/// same bandwidth).
		/// </summary>
		private double[] Biquad(int nType, double dGain, double dFreq, double dOct)
		{
			double w0 = 2.0 * System.Math.PI * dFreq / dFs;
			double cosw = System.Math.Cos(w0);
			double sinw = System.Math.Sin(w0);
			double alpha = sinw * System.Math.Sinh(System.Math.Log(2.0) / 2.0 * dOct * w0 / sinw);
			double A = System.Math.Pow(10.0, dGain / 40.0);
			double b0, b1, b2, a0, a1, a2;
			if (nType == Sys.nEQTypeLo)
			{
				double s = 2.0 * System.Math.Sqrt(A) * alpha;
				b0 = A * ((A + 1) - (A - 1) * cosw + s);
				b1 = 2 * A * ((A - 1) - (A + 1) * cosw);
				b2 = A * ((A + 1) - (A - 1) * cosw - s);
				a0 = (A + 1) + (A - 1) * cosw + s;
				a1 = -2 * ((A - 1) + (A + 1) * cosw);
				a2 = (A + 1) + (A - 1) * cosw - s;
			}
			else if (nType == Sys.nEQTypeHi)
			{
				double s = 2.0 * System.Math.Sqrt(A) * alpha;
				b0 = A * ((A + 1) + (A - 1) * cosw + s);
				b1 = -2 * A * ((A - 1) + (A + 1) * cosw);
				b2 = A * ((A + 1) + (A - 1) * cosw - s);
				a0 = (A + 1) - (A - 1) * cosw + s;
				a1 = 2 * ((A - 1) - (A + 1) * cosw);
				a2 = (A + 1) - (A - 1) * cosw - s;
			}
			else if (nType == Sys.nEQTypeAP1)
			{
				// First order: (c + z^-1) / (1 + c z^-1), -90 degrees at the frequency.
				double t = System.Math.Tan(System.Math.PI * dFreq / dFs);
				double c = (t - 1) / (t + 1);
				b0 = c;
				b1 = 1;
				b2 = 0;
				a0 = 1;
				a1 = c;
				a2 = 0;
			}
			else if (nType == Sys.nEQTypeAP2)
			{
				b0 = 1 - alpha;
				b1 = -2 * cosw;
				b2 = 1 + alpha;
				a0 = 1 + alpha;
				a1 = -2 * cosw;
				a2 = 1 - alpha;
			}
			else
			{
				b0 = 1 + alpha * A;
				b1 = -2 * cosw;
				b2 = 1 - alpha * A;
				a0 = 1 + alpha / A;
				a1 = -2 * cosw;
				a2 = 1 - alpha / A;
			}
			return new double[] { b0 / a0, b1 / a0, b2 / a0, a1 / a0, a2 / a0 };
		}

		private void Response(List<double[]> filters, double dFreq, out double dMag, out double dPhase)
		{
			double w = 2.0 * System.Math.PI * dFreq / dFs;
			double c1 = System.Math.Cos(w), s1 = System.Math.Sin(w);
			double c2 = System.Math.Cos(2 * w), s2 = System.Math.Sin(2 * w);
			dMag = 0;
			dPhase = 0;
			foreach (double[] f in filters)
			{
				double nr = f[0] + f[1] * c1 + f[2] * c2;
				double ni = -(f[1] * s1 + f[2] * s2);
				double dr = 1 + f[3] * c1 + f[4] * c2;
				double di = -(f[3] * s1 + f[4] * s2);
				dMag += 10.0 * System.Math.Log10((nr * nr + ni * ni) / (dr * dr + di * di));
				dPhase += System.Math.Atan2(ni, nr) - System.Math.Atan2(di, dr);
			}
			dPhase = dPhase * 180.0 / System.Math.PI;
			dPhase -= 360.0 * System.Math.Floor((dPhase + 180.0) / 360.0);
		}

		private void PaintGraph(Graphics g)
		{
			Rectangle rect = ClientRectangle;
			sys.FillRectangle(g, rect, colorOff, Border3DStyle.Sunken);
			StringFormat formatRight = new StringFormat();
			formatRight.Alignment = StringAlignment.Far;
			formatRight.LineAlignment = StringAlignment.Center;
			StringFormat formatCenter = new StringFormat();
			formatCenter.Alignment = StringAlignment.Center;
			Brush brushText = new SolidBrush(colorTextOff);
			Pen penGrid = new Pen(Color.FromArgb(80, colorTextOff));
			Pen penMajor = new Pen(Color.FromArgb(140, colorTextOff));

			Rectangle plot = new Rectangle(rect.X + 30, rect.Y + 6, rect.Width - 30 - 16, rect.Height - Font.Height - 10);
			if (plot.Width < 10 || plot.Height < 10)
			{
				return;
			}
			double dMin = doc.config.GetParamInt("Int_GraphPlotMin");
			double dMax = doc.config.GetParamInt("Int_GraphPlotMax");
			if (dMax <= dMin)
			{
				dMax = dMin + 1;
			}

			// Frequency grid: every 1-2-..-9 of each decade, labels at 20, 50, 100, ...
			double d;
			for (double dDecade = 10; dDecade < dFreqMax; dDecade *= 10)
			{
				for (int k = 1; k < 10; k++)
				{
					d = dDecade * k;
					if (d < dFreqMin || d > dFreqMax)
					{
						continue;
					}
					int x = GraphX(plot, d);
					bool bMajor = k == 1 || k == 2 || k == 5;
					g.DrawLine(bMajor ? penMajor : penGrid, x, plot.Top, x, plot.Bottom);
					if (bMajor)
					{
						string s = d >= 1000 ? sys.NumToStr((int)(d / 1000)) + "k" : sys.NumToStr((int)d);
						g.DrawString(s, Font, brushText, x, plot.Bottom + 1, formatCenter);
					}
				}
			}
			// Level grid: about six lines over the range.
			double dStep = System.Math.Max(1, System.Math.Ceiling((dMax - dMin) / 6.0));
			for (d = System.Math.Ceiling(dMin / dStep) * dStep; d <= dMax; d += dStep)
			{
				int y = GraphY(plot, d, dMin, dMax);
				g.DrawLine(d == 0 ? penMajor : penGrid, plot.Left, y, plot.Right, y);
				g.DrawString(sys.NumToStr((int)d), Font, brushText, new RectangleF(rect.X, y - Font.Height / 2, 28, Font.Height), formatRight);
			}
			g.DrawRectangle(penMajor, plot);

			// Curves for the graph's own channel and the chosen ones that the device has on this side.
			int nChCount = nIO == 0 ? doc.nDevChInCount[nDev] : doc.nDevChOutCount[nDev];
			g.SetClip(plot);
			g.SmoothingMode = SmoothingMode.AntiAlias;
			for (int ch = 0; ch < Sys.nChMax && ch < nChCount; ch++)
			{
				if (!doc.bGraphPlotCh[ch] && ch != nCh)
				{
					continue;
				}
				List<double[]> filters = Filters(ch);
				Point[] ptMag = new Point[plot.Width + 1];
				Point[] ptPhase = new Point[plot.Width + 1];
				for (int x = 0; x <= plot.Width; x++)
				{
					double dFreq = dFreqMin * System.Math.Pow(dFreqMax / dFreqMin, (double)x / plot.Width);
					double dMag, dPhase;
					Response(filters, dFreq, out dMag, out dPhase);
					dMag = System.Math.Max(dMin - 1, System.Math.Min(dMax + 1, dMag));
					ptMag[x] = new Point(plot.Left + x, GraphY(plot, dMag, dMin, dMax));
					ptPhase[x] = new Point(plot.Left + x, GraphY(plot, dPhase, -180, 180));
				}
				if (doc.bGraphPlotPhase)
				{
					Pen pen = new Pen(doc.config.GetParamColor("Color_GraphPhase" + sys.NumToStr(ch + 1)));
					pen.DashStyle = DashStyle.Dash;
					g.DrawLines(pen, ptPhase);
				}
				if (doc.bGraphPlotMag)
				{
					g.DrawLines(new Pen(doc.config.GetParamColor("Color_GraphMag" + sys.NumToStr(ch + 1)), 2), ptMag);
				}
			}
			g.ResetClip();
		}

		private int GraphX(Rectangle plot, double dFreq)
		{
			return plot.Left + (int)System.Math.Round(plot.Width * System.Math.Log(dFreq / dFreqMin) / System.Math.Log(dFreqMax / dFreqMin));
		}

		private int GraphY(Rectangle plot, double dVal, double dMin, double dMax)
		{
			return plot.Bottom - (int)System.Math.Round(plot.Height * (dVal - dMin) / (dMax - dMin));
		}
	}
}
