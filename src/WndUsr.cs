/*
 * Shows one user-defined window from the document as a child form of the frame, filled with ModCtl
 * controls built from that window's control records in doc. The constructor creates one ModCtl per
 * child record. Init settles the target device, IO, channel and aux, then ModCtlLoad decides which
 * controls are shown. ModCtlDatUpdate refreshes their text and ModCtlSignal acts when a control
 * changes. In setup mode (doc.bSetup) the same form lets the user select, move, add, copy and edit
 * controls, and writes positions back into doc. The selection fields set by TextClicked and
 * ModCtlTabShow are what ModShuttle and OnKeyDown act on.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace XConsole
{
	public class WndUsr : Form
	{
		/// <summary>
		/// The constructor replaces this instance with the Sys object passed in, so every later
		/// call uses the caller's shared object and not this one.
		/// </summary>
		Sys sys = new Sys();
		/// <summary>
		/// Source of the display strings; ModCtlDatUpdate and the dialogs look them up by message
		/// number together with sys.Is_ch().
		/// </summary>
		MessageList msl = new MessageList();
		DatInfo datInfo = new DatInfo();
		private Doc doc;
		public WndFrame parent;
		public int nWndID;
		public Color colorTop;
		public Color colorBottom;
		/// <summary>
		/// Caption height; with nBorder it is the offset between the client origin kept in
		/// Rect_Window and the form's own Location.
		/// </summary>
		private int nTopHeight = 0;
		/// <summary>
		/// Stays 0 unless the window is opened in setup mode, where it takes the width of the
		/// sizable frame border.
		/// </summary>
		private int nBorder = 0;
		public int nDev = 0;
		public int nIO = 0;
		public int nCh = 0;
		public int nAux = 0;
		/// <summary>
		/// Indexed by a control's position in this window's child list, not by its index in
		/// doc.ctl; nChildCtlID maps one to the other.
		/// </summary>
		public ModCtl[] modCtl = new ModCtl[Sys.nCtlMaxPerWnd];
		public ContextMenu contextMenu = new ContextMenu();
		/// <summary>
		/// All twenty items get a Click handler, but only as many as sys.strWndUsrMenu holds are
		/// added to the context menu, so that array must not have more than twenty entries.
		/// </summary>
		public MenuItem[] menuItem = new MenuItem[20];
		/// <summary>
		/// Both grids are sized channel by channel and zeroed in the constructor.
		/// </summary>
		public Point[,] ptMixStart = new Point[Sys.nChMax, Sys.nChMax];
		public Point[,] ptMixEnd = new Point[Sys.nChMax, Sys.nChMax];
		/// <summary>
		/// Set by OnLoad; until then OnResize ignores size changes, so layout done during
		/// construction cannot overwrite the stored window rectangle.
		/// </summary>
		private bool bLoad = false;
		/// <summary>
		/// True while a rubber-band drag is in progress in setup mode; OnMouseDown sets it and
		/// OnMouseUp clears it after choosing the selected controls.
		/// </summary>
		private bool bGroupSelect = false;
		private Point ptGroupSelect = new Point(0,0);
		private Point ptGroupMove = new Point(0,0);
		private Rectangle rectGroupSelect = new Rectangle(0,0,0,0);
		public bool bBlock = false;
		/// <summary>
		/// The data title of the highlighted control, used by ModShuttle as the value to step; set
		/// by TextClicked and ModCtlTabShow.
		/// </summary>
		string strTitleSelected = "";
		int nModSelected = 0;
		/// <summary>
		/// Init copies the window's device, IO and channel into these three, but leaves
		/// nAuxSelected as it was.
		/// </summary>
		int nDevSelected = 0;
		int nIOSelected = 0;
		int nChSelected = 0;
		int nAuxSelected = 0;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Order matters: InitializeComponent runs first, and then parent, doc and sys must be set
		/// before anything below reads doc.wnd[nWndID] or sys.
		/// </summary>
		public WndUsr(WndFrame _parent, Doc _doc, Sys _sys, int nID)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			parent = _parent;
			MdiParent = _parent;
			nWndID = nID;
			doc = _doc;
			sys = _sys;

			//
			// Setup
			//
			int i;
			for (i = 0; i < menuItem.Length; i++)
			{
				menuItem[i] = new MenuItem();
			}
			// Labels come from sys.strWndUsrMenu in order, so menu position i always fires
			// menuItem i's handler.
			for (i = 0; i < sys.strWndUsrMenu.Length; i++)
			{
				menuItem[i].Text = sys.strWndUsrMenu[i];
				contextMenu.MenuItems.Add(menuItem[i]);
			}
			for (i = 0; i < Sys.nChMax; i++)
			{
				for (int j = 0; j < Sys.nChMax; j++)
				{
					ptMixStart[i,j] = new Point(0,0);
					ptMixEnd[i,j] = new Point(0,0);
				}
			}

			menuItem[0].Click += new EventHandler(menuItem0_Click);
			menuItem[1].Click += new EventHandler(menuItem1_Click);
			menuItem[2].Click += new EventHandler(menuItem2_Click);
			menuItem[3].Click += new EventHandler(menuItem3_Click);
			menuItem[4].Click += new EventHandler(menuItem4_Click);
			menuItem[5].Click += new EventHandler(menuItem5_Click);
			menuItem[6].Click += new EventHandler(menuItem6_Click);
			menuItem[7].Click += new EventHandler(menuItem7_Click);
			menuItem[8].Click += new EventHandler(menuItem8_Click);
			menuItem[9].Click += new EventHandler(menuItem9_Click);
			menuItem[10].Click += new EventHandler(menuItem10_Click);
			menuItem[11].Click += new EventHandler(menuItem11_Click);
			menuItem[12].Click += new EventHandler(menuItem12_Click);
			menuItem[13].Click += new EventHandler(menuItem13_Click);
			menuItem[14].Click += new EventHandler(menuItem14_Click);
			menuItem[15].Click += new EventHandler(menuItem15_Click);
			menuItem[16].Click += new EventHandler(menuItem16_Click);
			menuItem[17].Click += new EventHandler(menuItem17_Click);
			menuItem[18].Click += new EventHandler(menuItem18_Click);
			menuItem[19].Click += new EventHandler(menuItem19_Click);

			// Every paint goes through OnPaint into an off-screen buffer, which keeps the
			// rubber-band rectangle from flickering while it is dragged.
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			// Only setup windows get a resizable border; in run mode nBorder stays 0 and the form
			// keeps its fixed border.
			if (doc.bSetup)
			{
				nBorder = SystemInformation.FrameBorderSize.Width;
				FormBorderStyle = FormBorderStyle.Sizable;
			}
			nTopHeight = SystemInformation.CaptionHeight;
			// Rect_Window holds the client origin, so the caption and border are subtracted to get
			// the form position. Example: stored (100, 80), caption 23, border 4 gives (96, 53);
			// negative results are clamped to 0.
			Point pt = doc.wnd[nWndID].GetParamRect("Rect_Window").Location - new Size(nBorder, nTopHeight+nBorder);
			if (pt.X < 0)
			{
				pt.X = 0;
			}
			if (pt.Y < 0)
			{
				pt.Y = 0;
			}
			Location = pt;
			colorTop = doc.wnd[nWndID].GetParamColor("Color_Top");
			colorBottom = doc.wnd[nWndID].GetParamColor("Color_Bottom");
			BackColor = doc.colorBack;
			// One ModCtl per child record, created with its list position i; ModCtlLoad later
			// binds each to its doc.ctl entry.
			for (i = 0; i < doc.WndCtlCount(nWndID); i++)
			{
				modCtl[i] = new ModCtl(this, doc, sys,i);
			}
		}

		protected override void Dispose( bool disposing )
		{
			// Only managed components are released on an explicit Dispose; the base class then
			// frees the form itself.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		// Make WndUsr
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WndUsr));
			this.SuspendLayout();
			// 
			// WndUsr
			// 
			this.AutoSize = true;
			this.BackColor = System.Drawing.Color.LightGray;
			ClientSize = new System.Drawing.Size(294, 275);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			KeyPreview = true;
			MaximizeBox = false;
			MinimizeBox = false;
			this.Name = "WndUsr";
			ShowIcon = false;
			StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			TopMost = true;
			Load += new System.EventHandler(OnLoad);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(OnMouseUp);
			this.Paint += new System.Windows.Forms.PaintEventHandler(OnPaint);
			Shown += new System.EventHandler(OnShown);
			FormClosed += new System.Windows.Forms.FormClosedEventHandler(OnClosed);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(OnMouseDown);
			this.Move += new System.EventHandler(OnMove);
			this.Resize += new System.EventHandler(OnResize);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(OnMouseMove);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(OnKeyDown);
			this.ResumeLayout(false);

		}

		// Updates from WndFrame
		public void Init(int _nDev, int _nIO, int _nCh, int _nAux)
		{
			// The window's own targets take priority; a negative value means generic, so the
			// caller's value is used, and if that is negative too the value becomes 0. Example:
			// Int_TargetCh -1 and _nCh 3 give nCh 3; both -1 give 0.
			nDev = doc.wnd[nWndID].GetParamInt("Int_TargetDev");
			nIO = doc.wnd[nWndID].GetParamInt("Int_TargetIO");
			nCh = doc.wnd[nWndID].GetParamInt("Int_TargetCh");
			nAux = doc.wnd[nWndID].GetParamInt("Int_TargetAux");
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
			if (nDev < 0)
			{
				nDev = 0;
			}
			if (nIO < 0)
			{
				nIO = 0;
			}
			if (nCh < 0)
			{
				nCh = 0;
			}
			if (nAux < 0)
			{
				nAux = 0;
			}
			// The selection starts on the window's target, so a shuttle turned before anything is
			// clicked still acts on this device, IO and channel.
			nDevSelected = nDev;
			nIOSelected = nIO;
			nChSelected = nCh;

			// ModCtlTabInit only considers controls whose Created flag is set, so it runs after
			// ModCtlLoad has put them on the form.
			ModCtlLoad();
			ModCtlTabInit();
		}

		/// <summary>
		/// Flattens every control of the window into one list: each control's type followed by all
		/// its parameters in order. Example: two controls with three parameters each give eight
		/// entries.
		/// </summary>
		public void WndCopy()
		{
			int i, j, k;
			ArrayList str = new ArrayList();
			for (i = 0; i < doc.WndCtlCount(nWndID); i++)
			{
				k = doc.wnd[nWndID].nChildCtlID[i];
				str.Add(doc.ctl[k].strType);
				for (j = 0; j < doc.ctl[k].strParam.Count; j++)
				{
					str.Add(doc.ctl[k].strParam[j]);
				}
			}
			ClipboardCopy(str);
		}

		/// <summary>
		/// The frame closes every window, the record is removed from doc, and then the frame shows
		/// the windows again from the changed list.
		/// </summary>
		public void WndDelete()
		{
			parent.WndCloseAll();
			doc.WndDelete(nWndID);
			parent.WndShowAll();
		}

		/// <summary>
		/// DataFormats.GetFormat registers the "DSP" format if it is new; ModCtlPaste reads the
		/// list back under the same name.
		/// </summary>
		private void ClipboardCopy(ArrayList str)
		{
			DataFormats.Format myFormat;
			myFormat = DataFormats.GetFormat("DSP");
			DataObject data = new DataObject(myFormat.Name, str);
			Clipboard.SetDataObject(data);
		}

		/// <summary>
		/// Only acts when the device number matches this window's; it sets bBlock, shows the wait
		/// cursor while blocked and passes the state to every control.
		/// </summary>
		public void Block(int _nDev, bool bOn)
		{
			if (nDev == _nDev)
			{
				bBlock = bOn;
				if (bOn)
				{
					Cursor = Cursors.WaitCursor;
				}
				else
				{
					Cursor = Cursors.Arrow;
				}

				for (int i = 0; i < doc.WndCtlCount(nWndID); i++)
				{
					modCtl[i].Block(bOn);
				}
			}
		}

		// Updates from ModCtl
		public void UpdateMeters()
		{
			// Only Meter controls are refreshed, each from Int_MTR0 at its own device, IO, channel
			// and aux, which may differ from the window's.
			for (int i = 0; i < doc.WndCtlCount(nWndID); i++)
			{
				if (modCtl[i].StrType() == "Meter")
				{
					modCtl[i].SetDat(doc.DatGet("Int_MTR0", modCtl[i].nDev, modCtl[i].nIO, modCtl[i].nCh, modCtl[i].nAux));
				}
			}
		}
		/// <summary>
		/// Takes an index into doc.ctl, not a position in modCtl; MenuCtlClick passes the control's
		/// nCtlID.
		/// </summary>
		public void ModCtlCopy(int nCtlID)
		{
			ArrayList str = new ArrayList();
			str.Add(doc.ctl[nCtlID].strType);
			for (int i = 0; i < doc.ctl[nCtlID].strParam.Count; i++)
			{
				str.Add(doc.ctl[nCtlID].strParam[i]);
			}
			ClipboardCopy(str);
		}

		/// <summary>
		/// Any failure, such as no "DSP" data on the clipboard (GetData then returns null), a wrong
		/// type or too few parameters, ends in the error box and nothing is reloaded.
		/// </summary>
		public void ModCtlPaste()
		{
			try
			{
				IDataObject data = Clipboard.GetDataObject();
				ArrayList str = (ArrayList) data.GetData("DSP");
				if (ModCtlNew((string)str[0]))
				{
					// The new control is taken to be the last in doc.ctl; parameters are copied by
					// position and it is moved to (0,0), so a paste always lands at the top-left
					// corner.
					int j = doc.CtlCount()-1;
					for (int i = 0; i < str.Count-1; i++)
					{
						doc.ctl[j].strParam[i] = (string)str[i+1];
					}
					doc.ctl[j].SetLocation(new Point(0,0));
					ModCtlLoad();
				}
			}
			catch (Exception)
			{
				DlgMsgBox dlg = new DlgMsgBox("Clipboard Paste Error", "Error", Color.Red, 0);
				dlg.ShowDialog();
			}
		}

		/// <summary>
		/// The new record is taken to be last in this window's child list, so its ModCtl goes at
		/// that position before the reload; returns false without touching modCtl when doc refuses.
		/// </summary>
		public bool ModCtlNew(string strCtlType)
		{
			if (doc.CtlNew(nWndID, strCtlType))
			{
				int i = doc.WndCtlCount(nWndID)-1;
				modCtl[i] = new ModCtl(this, doc, sys, i);
				ModCtlLoad();
				return true;
			}
			else 
				return false;
		}

		/// <summary>
		/// The record is removed from doc first, then ModCtlLoad rebuilds the form from the changed
		/// child list.
		/// </summary>
		public void ModCtlDelete(int nCtlID)
		{
			doc.CtlDelete(nWndID, nCtlID);
			ModCtlLoad();
		}

		/// <summary>
		/// Returns true when the device lock table forbids this module for the given IO; users at
		/// or above Sys.nSecurityMaster are never locked. The device checked is this window's nDev
		/// field, not the control's. Example: nIO 0, input-EQ lock set and "EQL0" give "EQ" and
		/// "0", so it is locked; "EQL1" falls under the GEQ lock instead.
		/// </summary>
		public bool ModLocked(string strMod, int nIO, int nAux)
		{
			bool bVal = false;
			if (doc.nSecurityLevel < Sys.nSecurityMaster)
			{
				if ((nIO == 0 && doc.nDevLock[nDev, Sys.nLockDevInSignal] != 0) || (nIO == 1 && doc.nDevLock[nDev, Sys.nLockDevOutSignal] != 0))
				{
					// The signal lock covers level, polarity and every module whose name begins
					// with DLY.
					if (strMod == "LVL0" || strMod == "POL0" || sys.SubString(strMod, 0, 3) == "DLY")
					{
						bVal = true;
					}
				}
				if ((nIO == 0 && doc.nDevLock[nDev, Sys.nLockDevInEQ] != 0) || (nIO == 1 && doc.nDevLock[nDev, Sys.nLockDevOutEQ] != 0))
				{
					if (sys.SubString(strMod, 0, 2) == "EQ" && sys.SubString(strMod, 3, 1) == "0")
					{
						bVal = true;
					}
				}
				if (nIO == 0 && doc.nDevLock[nDev, Sys.nLockDevInGEQ] != 0)
				{
					if (sys.SubString(strMod, 0, 2) == "EQ" && sys.SubString(strMod, 3, 1) == "1")
					{
						bVal = true;
					}
				}
				// XR and XF modules share one crossover lock per side.
				if ((nIO == 0 && doc.nDevLock[nDev, Sys.nLockDevInXOver] != 0) || (nIO == 1 && doc.nDevLock[nDev, Sys.nLockDevOutXOver] != 0))
				{
					if (sys.SubString(strMod, 0, 2) == "XR" || sys.SubString(strMod, 0, 2) == "XF")
					{
						bVal = true;
					}
				}
				if (nIO == 0 && doc.nDevLock[nDev, Sys.nLockDevInComp] != 0)
				{
					// For compressor and limiter locks, MTR0 with aux 1 is locked too, so the
					// meter tied to that aux is hidden along with the modules.
					if (sys.SubString(strMod, 0, 2) == "CM" ||
						(nAux == 1 && strMod == "MTR0"))
					{
						bVal = true;
					}
				}
				if (nIO == 1 && doc.nDevLock[nDev, Sys.nLockDevOutLimit] != 0)
				{
					if (sys.SubString(strMod, 0, 2) == "LM" ||
						(nAux == 1 && strMod == "MTR0"))
					{
						bVal = true;
					}
				}
				if (nIO == 1 && doc.nDevLock[nDev, Sys.nLockDevOutMix] != 0)
				{
					if (strMod == "MIX0")
					{
						bVal = true;
					}
				}
				if ((nIO == 0 && doc.nDevLock[nDev, Sys.nLockDevInName] != 0) || (nIO == 1 && doc.nDevLock[nDev, Sys.nLockDevOutName] != 0))
				{
					if (strMod == "NCH0")
					{
						bVal = true;
					}
				}
				// The mute lock has no IO test and applies to inputs and outputs alike.
				if (doc.nDevLock[nDev, Sys.nLockDevMute] != 0)
				{
					if (strMod == "MUT0")
					{
						bVal = true;
					}
				}
			}
			return bVal;
		}

		/// <summary>
		/// Rebuilds the visible set: every ModCtl is re-read from its doc.ctl record, and only
		/// those that pass all the checks below are added back. Controls.Clear removes the controls
		/// without disposing them, so the same objects are reused.
		/// </summary>
		public void ModCtlLoad()
		{
			// Remove
			Controls.Clear();

			// Make All
			for (int i = 0; i < doc.WndCtlCount(nWndID); i++)
			{
				int j = doc.wnd[nWndID].nChildCtlID[i];
				// Init gets the window's targets; the control may resolve its own nDev, nIO, nCh
				// and nAux from them, and those are what the later checks read.
				modCtl[i].Init(j, nDev, nIO, nCh, nAux);
				modCtl[i].Location = doc.ctl[j].GetParamRect("Rect_Window").Location;
				modCtl[i].Size = doc.ctl[j].GetParamRect("Rect_Window").Size;
				modCtl[i].colorOff = doc.ctl[j].GetParamColor("Color_Off");
				modCtl[i].colorOn = doc.ctl[j].GetParamColor("Color_On");
				modCtl[i].colorTextOff = doc.ctl[j].GetParamColor("Color_TextOff");
				modCtl[i].colorTextOn = doc.ctl[j].GetParamColor("Color_TextOn");
				modCtl[i].bVertical = doc.ctl[j].GetParamBool("Bool_Vertical");
				modCtl[i].nCount = doc.ctl[j].GetParamInt("Int_Count");
				// ModDatMax gives a count, so one is subtracted to get the highest allowed value.
				modCtl[i].nDatMax = doc.ModDatMax(nDev, doc.ctl[j].GetParamStr("Str_Module")) - 1;
				modCtl[i].SetText(doc.ctl[j].GetParamStr("Str_Name"));
				modCtl[i].nTextLength = doc.ctl[j].GetParamInt("Int_TextLength");
				// Int_Focus holds five numbers: this control's focus id and then the ids reached
				// by Left, Right, Up and Down, which ModCtlTab follows.
				modCtl[i].nFocusID = doc.ctl[j].GetParamInt("Int_Focus",0);
				modCtl[i].nFocusLeft = doc.ctl[j].GetParamInt("Int_Focus",1);
				modCtl[i].nFocusRight = doc.ctl[j].GetParamInt("Int_Focus",2);
				modCtl[i].nFocusUp = doc.ctl[j].GetParamInt("Int_Focus",3);
				modCtl[i].nFocusDown = doc.ctl[j].GetParamInt("Int_Focus",4);
				string strMod = ModGetCtlStr(i, "Str_Module");
				string strProcess = ModGetCtlStr(i, "Str_Process");
				string strName = ModGetCtlStr(i, "Str_Name");
				string strChildID = ModGetCtlStr(i, "Str_ChildID");
				bool bVal = false;
				// A control starts visible in setup mode, when it has no module, or when its value
				// exists for its target (not Sys.nError); each check after this can only hide it.
				if (doc.bSetup || strMod == "" || doc.DatGet(datInfo.GetTitleFromMod(strMod),modCtl[i].nDev, modCtl[i].nIO, modCtl[i].nCh, modCtl[i].nAux) != Sys.nError)
				{
					bVal = true;
				}
				if (doc.bPortConnect)
				{
					if (strProcess == "%P_MICSETUP" && (!doc.bPortConnect || !doc.bDevMicExist[nDev]))
					{
						bVal = false;
					}
					if (doc.strProduct[nDev] != "XD" && strProcess == "%P_FIRSETUP")
					{
						bVal = false;
					}
					if (doc.strProduct[nDev] != "XD" && sys.SubString(strMod, 0, 2) == "XF")
					{
						bVal = false;
					}
					// Channels beyond what the connected device has are hidden. Example: four
					// outputs and an output control on channel index 5 means it is not shown.
					if ((modCtl[i].nIO == 0 && modCtl[i].nCh >= doc.nDevChInCount[nDev]) ||
						(modCtl[i].nIO != 0 && modCtl[i].nCh >= doc.nDevChOutCount[nDev]))
					{
						bVal = false;
					}
					// For MIX0 the aux index selects an input, so it is checked against the input
					// count.
					if (strMod == "MIX0" && modCtl[i].nAux >= doc.nDevChInCount[nDev])
					{
						bVal = false;
					}
					// Devices with fewer than four inputs hide XF modules and the FIR setup
					// button.
					if (doc.nDevChInCount[nDev] < 4)
					{
						if (sys.SubString(strMod, 0, 2) == "XF" || strProcess == "%P_FIRSETUP")
						{
							bVal = false;
						}
					}
				}
				Language langobj = new Language();
				// Offline, the channel limits come from the Language object instead of the device
				// counts.
				if (!sys.isConnect && ((modCtl[i].nIO == 0 && modCtl[i].nCh >= langobj.GetInCountMax()) ||
					(modCtl[i].nIO != 0 && modCtl[i].nCh >= langobj.GetOutCountMax())))
				{
					bVal = false;
				}
				// Compares the control's strName field, not the Str_Name parameter read above.
				if (!sys.isConnect && modCtl[i].strName == "Microphone")
				{
					bVal = false;
				}
				// Modules named EQ?1 (the ones ModLocked puts under the GEQ lock) are hidden when
				// ProductHigh is false for this device.
				if (!doc.ProductHigh(nDev) && (sys.SubString(strMod, 0, 2) == "EQ" && sys.SubString(strMod, 3, 1) == "1"))
				{
					bVal = false;
				}
				if (ModLocked(strMod, modCtl[i].nIO, modCtl[i].nAux))
				{
					bVal = false;
				}
				if (doc.nSecurityLevel < Sys.nSecurityMaster)
				{
					// With the output mix lock set, the %V_MIXNUM label is hidden as well as the
					// MIX0 module.
					if (modCtl[i].nIO == 1 && doc.nDevLock[nDev, Sys.nLockDevOutMix] != 0 && strName == "%V_MIXNUM")
					{
						bVal = false;
					}
				}
				if (bVal)
				{
					// Controls are added in list order and each is brought to the front, so later
					// controls draw over earlier ones where they overlap.
					Controls.Add(modCtl[i]);
					modCtl[i].BringToFront();
				}
			}
			// Fix width
			if (doc.wnd[nWndID].GetParamStr("Str_ID")  == "WndGain")
			{
				if (nIO == 0)
				{
					Width = doc.nDevChInCount[nDev] * 64 + 8;
				}
				else
				{
					Width = doc.nDevChOutCount[nDev] * 64 + 8;
				}
			}
			if (doc.wnd[nWndID].GetParamStr("Str_ID")  == "WndMix")
			{
				Width = doc.nDevChInCount[nDev] * 64 + 8;
			}
		
		}

		/// <summary>
		/// Asks the frame to show this same window id for another IO and channel, keeping the
		/// device and passing aux 1.
		/// </summary>
		public void WndUpdate(int io, int ch)
		{
			string strID = doc.wnd[nWndID].GetParamStr("Str_ID");
			parent.WndShow(strID, nDev, io, ch, 1, false);
		}
		/// <summary>
		/// Builds the text for every control: % names are computed values, other names are shown as
		/// written with %Ch filled in, and an empty name shows the formatted value. Fixed English
		/// strings are then swapped for numbered messages before SetText.
		/// </summary>
		public void ModCtlDatUpdate()
		{
			string str = "";
			string strName, strMod;
			double x;
			int nCtlID, nDat;
			string strData;
			int i, k;
			int n;
			// These locals hide the fields of the same names; the window's own channel and IO are
			// reached with this. below.
			int nDev, nIO, nCh, nAux;

			for (int nID = 0; nID < doc.WndCtlCount(nWndID); nID++)
			{
				// Update Text
				str = "";
				nCtlID = modCtl[nID].nCtlID;
				nDev = modCtl[nID].nDev;
				nIO = modCtl[nID].nIO;
				nCh = modCtl[nID].nCh;
				nAux = modCtl[nID].nAux;
				// Str_Module is turned into the data title that DatGet and DatGetStr take.
				strMod = datInfo.GetTitleFromMod(doc.ctl[nCtlID].GetParamStr("Str_Module"));
				strName = doc.ctl[nCtlID].GetParamStr("Str_Name");
				nDat = doc.DatGet(strMod, nDev, nIO, nCh, nAux);
				strData = doc.DatGetStr(strMod, nDev, nIO, nCh, nAux, true);

				if (strName != "")
				{
					if (sys.SubString(strName, 0, 1) == "%")
					{
						// CH
						if (strName == "%V_CH")
						{
							// Example: input channel index 2 named "Kick" gives message 136, then
							// "3", then message 363, then ": Kick"; without a name the suffix is
							// left off.
							strData = doc.DatGetStr("Int_NCH0", nDev, nIO, nCh, nAux, true);
							if (nIO == 0)
							{
								str = msl.Get_Message(136, sys.Is_ch());
							}
							else
							{
								str = msl.Get_Message(137, sys.Is_ch());
							}
							str += sys.NumToStr(nCh + 1);
							str += msl.Get_Message(363, sys.Is_ch());
							if (strData != "")
							{
								str = str + ": " + strData;
							}
						}
						// CH_CHANGE
						if (strName == "%V_CH_CHANGE")
						{
							if (nIO == 0)
							{
								str = msl.Get_Message(136, sys.Is_ch());
							}
							else
							{
								str = msl.Get_Message(137, sys.Is_ch());
							}
							str += sys.NumToStr(nCh+1);
							// The button for the channel this window shows is set on (1) and the
							// others off, so it works as a channel indicator.
							if (nCh == this.nCh && nIO == this.nIO)
							{
								modCtl[nID].nDat = 1;
							}
							else
							{
								modCtl[nID].nDat = 0;
							}
						}
						// Dat Name
						if (strName == "%V_DAT")
						{
							str = strData;
						}
						// FILTER
						else if (strName == "%V_FILTER")
						{
							str = "";
							// EQ
							if (!ModLocked("EQL0", nIO, nAux))
							{
								k = 0;
								for (i = 0; i < Sys.nPEQBandMax; i++)
								{
									if (doc.DatGet("Int_EQb0", nDev, nIO, nCh, i) == 0 &&
										doc.DatGetUsr("Int_EQL0", nDev, nIO, nCh, i) != 0)
									{
										k++;
									}
								}
								if (k > 0)
								{
									str = sys.NumToStr(k) + msl.Get_Message(138, sys.Is_ch());
								}
							}
							if (!ModLocked("EQL1", nIO, nAux) && doc.IsDatExist("Int_EQL1", nDev, nIO, nCh))
							{
								k = 0;
								for (i = 0; i < Sys.nGEQBandMax; i++)
								{
									// The GEQ bypass is read once at aux 0 for all bands, while
									// the level is read per band.
									if (doc.DatGet("Int_EQb1", nDev, nIO, nCh, 0) == 0 &&
										doc.DatGetUsr("Int_EQL1", nDev, nIO, nCh, i) != 0)
									{
										k++;
									}
								}
								if (k > 0)
								{
									str += sys.NumToStr(k) + " GEQ\n";
								}
							}
							// XR
							if (!ModLocked("XRT0", nIO, nAux) && doc.IsDatExist("Int_XRT0", nDev, nIO, nCh))
							{
								// Index 0 adds 1 and index 1 adds 2, so k of 1, 2 or 3 gives HP,
								// LP or BP; both set (k = 3) gives "BP".
								k = 0;
								for (i = 0; i < 2; i++)
								{
									if (doc.DatGet("Int_XRT0", nDev, nIO, nCh, i) != 0)
									{
										if (i == 0)
										{
											k += 1;
										}
										else
										{
											k += 2;
										}
									}	
								}
								if (k > 0)
								{
									if (k == 1)
									{
										str += "HP";
									}
									else if (k == 2)
									{
										str += "LP";
									}
									else if (k == 3)
									{
										str += "BP";
									}
								}
							}
							// With no EQ or crossover text at all, message 139 is shown.
							if (str == "")
							{
								str = msl.Get_Message(139, sys.Is_ch());
							}
						}
						// MIXNUM
						else if (strName == "%V_MIXNUM")
						{
							// Lists the 1-based numbers of nonzero mix entries after message 366.
							// Example: entries 0 and 2 on give the message plus " 1 3"; if nothing
							// is added the text is "Off".
							i = 0;
							str = "";
							for (i = 0; i < doc.DatGetCount("Int_MIX0", nDev, nIO, nCh); i++)
							{
								if (i == 0)
								{
									str += msl.Get_Message(366, sys.Is_ch());
								}
								if (doc.DatGet("Int_MIX0", nDev, nIO, nCh, i) != 0)
								{
									str = str + " " + sys.NumToStr(i+1);
								}
							}
							if (str == msl.Get_Message(366, sys.Is_ch()))
							{
								str = "Off";
							}
						}
						else if (strName == "%V_DELAY")
						{
							// x is the square root of 400.4 times the configured temperature plus
							// 273.15. Example: 20 gives about 342.6; nDat 960 then gives 960 *
							// 342.6 / 96000 = 3.43 m, and the feet form divides by 0.3048 to give
							// 11.24 ft.
							x = System.Math.Pow(400.4*(273.15+doc.config.GetParamInt("Int_DelayTemp")),0.5);
							if (doc.config.GetParamStr("Str_DelayUnit") == "m")
							{
								str = sys.NumToStr(nDat*x/96000.0,2) + " m";
							}
							else if (doc.config.GetParamStr("Str_DelayUnit") == "ft")
							{
								str = sys.NumToStr(nDat*x/96000.0*100.0/2.54/12.0, 2) + " ft";
							}
							else
							{
								// Any other unit shows the plain formatted value from DatGetStr.
								str = strData;
							}
						}
						else if (strName == "%V_DELAYM" || strName == "%V_DELAYFT")
						{
							// Same formula as %V_DELAY, but the unit is fixed by the name instead
							// of by Str_DelayUnit.
							x = System.Math.Pow(400.4*(273.15+doc.config.GetParamInt("Int_DelayTemp")),0.5);
							if (strName == "%V_DELAYM")
							{
								str = sys.NumToStr(nDat*x/96000.0,2) + " m";
							}
							else
							{
								str = sys.NumToStr(nDat*x/96000.0*100.0/2.54/12.0, 2) + " ft";
							}
						}
						else if (strName == "%V_EQBWQ")
						{
							// With N = (nDat + 2) / 100, Q = 2^(N/2) / (2^N - 1). Example: nDat 98
							// gives N = 1 and Q = 1.414.
							x = System.Math.Pow(2, ((nDat+2)/200.0));
							x = x / (System.Math.Pow(2,((nDat+2)/100.0))-1.0);
							str = "Q=" + sys.NumToStr(x, 3);
						}
					}
					else
					{
						// The %Ch token is replaced by a colon and the channel name. Example:
						// "Gain %Ch" with name "Vox" becomes "Gain :Vox"; with no name it becomes
						// "Gain ".
						n = strName.IndexOf("%Ch");
						if (n >= 0)
						{
							string s = doc.DatGetStr("Int_NCH0", nDev, nIO, nCh, 0, false);
							if (s != "")
							{
								strName = strName.Insert(n+3, ":" + s);
							}
							strName = strName.Remove(n, 3);
						}
						str = strName;
					}
				}
				else
				{
					// Not defined, Append value
					if (strMod != "Int_NCH0")
					{
						// The value is passed to the control except for Int_NCH0, which holds
						// text.
						modCtl[nID].SetDat(doc.DatGet(strMod, nDev, nIO, nCh, nAux));
					}
					str = strData;
				}

				// Graph Bits
				if (modCtl[nID].StrType() == "Graph")
				{
					// Graphs are redrawn on every update, whatever their text.
					modCtl[nID].ScreenRedraw();
				}

				// Sub Customization
				if (strName == "%V_STATUS")
				{
					// The status text uses the window's device, not the control's.
					str = doc.strStatus[this.nDev];
				}
				// Mute
				if (str == "Mute")
				{
					// From here on each exact English string is swapped for its numbered message;
					// the text must match exactly, spacing included, or it is shown unchanged.
					if (strMod == "Int_MUT0" & nCtlID == 178)
						str = msl.Get_Message(273, sys.Is_ch());
					else
						str = msl.Get_Message(273, sys.Is_ch());
				}
				// Gain
				if (str == "Gain")
				{
					str = msl.Get_Message(274, sys.Is_ch());
				}
				// Delay
				if (str == "Delay")
				{
					if (strMod == "Int_DLY3")
						str = msl.Get_Message(275, sys.Is_ch());
					else
						str = msl.Get_Message(275, sys.Is_ch());
				}
				// Limiter
				if (str == "Limiter")
				{
					str = msl.Get_Message(276, sys.Is_ch());
				}
				// Device
				if (str == "Device")
				{
					str = msl.Get_Message(277, sys.Is_ch());
				}
				// Name
				if (str == "Name")
				{
					str = msl.Get_Message(278, sys.Is_ch());
				}
				// Mixer
				if (str == "Mixer")
				{
					if (strMod == "Int_MIX0")
						str = msl.Get_Message(279, sys.Is_ch());
					else
						str = msl.Get_Message(279, sys.Is_ch());
				}
				// + Polarity
				if (str == "+ Polarity")
				{
					str = msl.Get_Message(280, sys.Is_ch());
				}
				// - Polarity
				if (str == "- Polarity")
				{
					str = msl.Get_Message(281, sys.Is_ch());
				}
				if (str == "Change Channel")
				{
					str = msl.Get_Message(282, sys.Is_ch());
				}
				if (str == "Bypass")
				{
					if (strMod == "Int_EQb0")
						str = msl.Get_Message(283, sys.Is_ch());
					else if (strMod == "Int_EQb1")
						str = msl.Get_Message(283, sys.Is_ch());
					else
						str = msl.Get_Message(283, sys.Is_ch());
				}
				if (str == "Filter")
				{
					str = msl.Get_Message(284, sys.Is_ch());
				}
				if (str == "Compress")
				{
					str = msl.Get_Message(285, sys.Is_ch());
				}
				if (str == "PEQ")
				{
					str = msl.Get_Message(286, sys.Is_ch());
				}
				if (str == "GEQ Reset")
				{
					str = msl.Get_Message(287, sys.Is_ch());
				}
				if (str == "Limit")
				{
					str = msl.Get_Message(288, sys.Is_ch());
				}
				if (str == "Offline Mode")
				{
					str = msl.Get_Message(289, sys.Is_ch());
				}
				if (str == "PEQ Reset")
				{
					str = msl.Get_Message(290, sys.Is_ch());
				}
				if (str == "Presets")
				{
					str = msl.Get_Message(291, sys.Is_ch());
				}
				if (str == "Meters")
				{
					str = msl.Get_Message(292, sys.Is_ch());
				}
				if (str == "FIR Filter" || str == "FIR Filters")
				{
					str = msl.Get_Message(293, sys.Is_ch());
				}
				if (str == "Microphone")
				{
					str = msl.Get_Message(294, sys.Is_ch());
				}
				if (str == "Plot Options")
				{
					str = msl.Get_Message(295, sys.Is_ch());
				}
				if (str == "TCP Connect Error")
				{
					str = msl.Get_Message(296, sys.Is_ch());
				}
				if (str == "TCP Connect CallBack Error")
				{
					str = msl.Get_Message(297, sys.Is_ch());
				}
				if (str == "TCP Send Error")
				{
					str = msl.Get_Message(298, sys.Is_ch());
				}
				if (str == "Connecting Device to retrieve current data...")
				{
					str = msl.Get_Message(299, sys.Is_ch());
				}
				if (str == "Down Sync in progress")
				{
					str = msl.Get_Message(300, sys.Is_ch());
				}
				if (str == "Upload Successful")
				{
					str = msl.Get_Message(301, sys.Is_ch());
				}
				if (str == "Upload Failed")
				{
					str = msl.Get_Message(302, sys.Is_ch());
				}
				if (str == "Download Successful")
				{
					str = msl.Get_Message(303, sys.Is_ch());
				}
				if (str == "Download Failed")
				{
					str = msl.Get_Message(304, sys.Is_ch());
				}
				if (str == "Upgrade Successful. Please turn Device OFF then ON.")
				{
					str = msl.Get_Message(305, sys.Is_ch());
				}
				if (str == "Upgrade Failed. Please try again.")
				{
					str = msl.Get_Message(306, sys.Is_ch());
				}
				if (str == "Upgrade in progress")
				{
					str = msl.Get_Message(307, sys.Is_ch());
				}
				if (str == "Please cycle power OFF then ON")
				{
					str = msl.Get_Message(308, sys.Is_ch());
				}
				if (str == "Preset Store OK")
				{
					str = msl.Get_Message(309, sys.Is_ch());
				}
				if (str == "Down Sync OK")
				{
					str = msl.Get_Message(310, sys.Is_ch());
				}
				if (str == "Preset Recall OK")
				{
					str = msl.Get_Message(311, sys.Is_ch());
				}
				if (str == "Connection OK")
				{
					str = msl.Get_Message(312, sys.Is_ch());
				}
				if (str == "Upload: Initiating")
				{
					str = msl.Get_Message(313, sys.Is_ch());
				}
				if (str == "Preset Recall in Progress")
				{
					str = msl.Get_Message(314, sys.Is_ch());
				}
				if (str == "Preset Store in Progress")
				{
					str = msl.Get_Message(315, sys.Is_ch());
				}
				if (str == "GEQ(Hz)")
				{
					str = msl.Get_Message(316, sys.Is_ch());
				}
				if (str == "X-Lo/ HPF")
				{
					str = msl.Get_Message(317, sys.Is_ch());
				}
				if (str == "X-Hi/ LPF")
				{
					str = msl.Get_Message(318, sys.Is_ch());
				}
				if (str == "GEQ (Hz)")
				{
					str = msl.Get_Message(319, sys.Is_ch());
				}
				if (str == "Connection Error")
				{
					str = msl.Get_Message(320, sys.Is_ch());
				}
				if (str == "Download: Initiating")
				{
					str = msl.Get_Message(321, sys.Is_ch());
				}
				if (str == "Input Audio RMS Level (dBu)  [All numeric values refer to their left most LED]")
				{
					str = msl.Get_Message(322, sys.Is_ch());
				}
				if (str == "Signal Compression for Compressor/Limiter (dB)")
				{
					str = msl.Get_Message(323, sys.Is_ch());
				}
				if (str == "Inputs")
				{
					str = msl.Get_Message(324, sys.Is_ch());
				}
				if (str == "Outputs")
				{
					str = msl.Get_Message(325, sys.Is_ch());
				}
				if (str == "Value +")
					str = msl.Get_Message(364, sys.Is_ch());
				if (str == "Value -")
					str = msl.Get_Message(365, sys.Is_ch());

				
				// Write
				modCtl[nID].SetText(str);
			}
			// One repaint of the form after all controls are updated.
			Invalidate();
		}
		//
		// Updates from modCtl
		//
		public void ModCtlSignal(int nID, int nDat)
		{
			// Get Data
			int i;
			// Called when control nID (a position in modCtl) changes; it acts by type: Button,
			// Fader or Shuttle.
			int nCtlID = modCtl[nID].nCtlID;
			string strMod = datInfo.GetTitleFromMod(doc.ctl[nCtlID].GetParamStr("Str_Module"));
			string strName = doc.ctl[nCtlID].GetParamStr("Str_Name");
			// Buttons
			if (modCtl[nID].StrType() == "Button")
			{
				string strChildID = doc.ctl[nCtlID].GetParamStr("Str_ChildID");
				string strProcess = doc.ctl[nCtlID].GetParamStr("Str_Process");
				// Wnd
				if (strChildID != "")
				{
					// Below master security, every other button in any window with the same
					// ChildID is set off, so only the pressed one stays lit.
					for (int j = 0 ; j < doc.nWndCount; j++ )
					{
						for (int k = 0 ; k < doc.WndCtlCount(j); k++ )
						{
							if (doc.nSecurityLevel < Sys.nSecurityMaster)
							{
								if (strChildID == doc.ctl[doc.wnd[j].nChildCtlID[k]].GetParamStr("Str_ChildID"))
								{
									if (nID != k || j != nWndID)
									{
										// Skips windows whose control at that position has not
										// been built.
										if (parent.wndUsr[j].modCtl[k] != null)
											parent.wndUsr[j].modCtl[k].SetDat(0);
									}
								}
							}
						}
					}
					// Open
					if (nDat != 0)
					{
						// Offline, the meter window is refused: the message box is shown and the
						// button is reset and released.
						if (!doc.bPortConnect && strChildID == "WndMeter")
						{
							parent.OfflineMsgBox();
							modCtl[nID].SetDat(0);
							modCtl[nID].BtnRelease();
						}
						else
							parent.WndShow(strChildID, modCtl[nID].nDev, modCtl[nID].nIO, modCtl[nID].nCh, modCtl[nID].nAux, false);
					}
					else
						parent.WndClose(strChildID);
					// Opening or closing the channel window changes what other windows show, so
					// all of them are refreshed.
					if (strChildID == "WndCh")
					{
						parent.WndDatUpdateAll();
					}
				}
				// Process
				else
				{
					if (strProcess != "")
					{
						if (sys.SubString(strProcess,0,2) == "%P")
						{
							// PEQRESET and GEQRESET are separate tests; the chain that follows
							// starts at CHANGECH, so its last else also runs for them but matches
							// nothing there.
							if (strProcess == "%P_PEQRESET")
							{
								DlgMsgBox dlg = new DlgMsgBox(msl.Get_Message(140, sys.Is_ch()) , "Confirm", Color.Red, 1);
								if (dlg.ShowDialog() == DialogResult.OK)
								{
									for (i = 0; i < Sys.nPEQBandMax; i++)
									{
										// After confirmation every PEQ band gets the fixed level,
										// frequency and width values, with bypass set to 0.
										doc.DatSet("Int_EQL0",nDev,nIO,nCh,i,120);
										doc.DatSet("Int_EQF0",nDev,nIO,nCh,i,980);
										doc.DatSet("Int_EQB0",nDev,nIO,nCh,i,31);
										doc.DatSet("Int_EQb0",nDev,nIO,nCh,i,0);
									}
								}
							}
							if (strProcess == "%P_GEQRESET")
							{
								DlgMsgBox dlg = new DlgMsgBox(msl.Get_Message(220, sys.Is_ch()) , "Confirm", Color.Red, 1);
								if (dlg.ShowDialog() == DialogResult.OK)
								{
									for (i = 0; i < Sys.nGEQBandMax; i++)
									{
										doc.DatSet("Int_EQL1",nDev,nIO,nCh,i,120);
									}
									// GEQ bypass has a single entry at aux 0.
									doc.DatSet("Int_EQb1",nDev,nIO,nCh,0,0);
								}
							}
							// CHANGE CH
							if (strProcess == "%P_CHANGECH")
							{
								DlgSetupCh dlg = new DlgSetupCh(doc, nDev, nIO, nCh);
								if (dlg.ShowDialog() == DialogResult.OK)
								{
									string strID = doc.wnd[nWndID].GetParamStr("Str_ID");
									// Shows the same window id on the channel chosen in the
									// dialog, with aux 1.
									parent.WndShow(strID, nDev, nIO, dlg.nCh, 1, false);
								}
							}
							else if (strProcess == "%P_GRAPHOPTION")
							{
								// Finds the first Graph; if there is none, i equals the count and
								// no dialog opens.
								for (i = 0; i < doc.WndCtlCount(nWndID); i++)
								{
									if (modCtl[i].StrType() == "Graph")
									{
										break;
									}
								}
								if (i < doc.WndCtlCount(nWndID))
								{
									DlgSetupSysWnd dlg = new DlgSetupSysWnd(this, doc, sys, nDev);
									dlg.checkBoxPlot1.Checked = doc.bGraphPlotCh[0];
									dlg.checkBoxPlot2.Checked = doc.bGraphPlotCh[1];
									dlg.checkBoxPlot3.Checked = doc.bGraphPlotCh[2];
									dlg.checkBoxPlot4.Checked = doc.bGraphPlotCh[3];
									dlg.checkBoxPlot5.Checked = doc.bGraphPlotCh[4];
									dlg.checkBoxPlot6.Checked = doc.bGraphPlotCh[5];
									dlg.checkBoxPlot7.Checked = doc.bGraphPlotCh[6];
									dlg.checkBoxPlot8.Checked = doc.bGraphPlotCh[7];
									dlg.checkBoxPEQ.Checked = doc.bGraphPlotPEQ;
									dlg.checkBoxGEQ.Checked = doc.bGraphPlotGEQ;
									dlg.checkBoxMag.Checked = doc.bGraphPlotMag;
									dlg.checkBoxPhase.Checked = doc.bGraphPlotPhase;
									if (dlg.ShowDialog() == DialogResult.OK)
									{
										doc.bGraphPlotCh[0] = dlg.checkBoxPlot1.Checked;
										doc.bGraphPlotCh[1] = dlg.checkBoxPlot2.Checked;
										doc.bGraphPlotCh[2] = dlg.checkBoxPlot3.Checked;
										doc.bGraphPlotCh[3] = dlg.checkBoxPlot4.Checked;
										doc.bGraphPlotCh[4] = dlg.checkBoxPlot5.Checked;
										doc.bGraphPlotCh[5] = dlg.checkBoxPlot6.Checked;
										doc.bGraphPlotCh[6] = dlg.checkBoxPlot7.Checked;
										doc.bGraphPlotCh[7] = dlg.checkBoxPlot8.Checked;
										doc.bGraphPlotPEQ = dlg.checkBoxPEQ.Checked;
										doc.bGraphPlotGEQ = dlg.checkBoxGEQ.Checked;
										doc.bGraphPlotMag = dlg.checkBoxMag.Checked;
										doc.bGraphPlotPhase = dlg.checkBoxPhase.Checked;

										Invalidate(true);
										// Only the first graph's on-colour is set to white.
										modCtl[i].colorOn = Color.White;
									}
									// Releases the pressed state whether or not the dialog was
									// accepted.
									modCtl[nID].bBtnPressed = false;
								}
							}
							else if (strProcess == "%P_TARGETEQAUX")
							{
								modCtl[nID].nEQCtlNum = doc.ctl[nCtlID].GetParamInt("Int_TargetAux");
							}
							else if (strProcess == "%P_TARGETXAUX")
							{
								modCtl[nID].nXCtlNum = doc.ctl[nCtlID].GetParamInt("Int_TargetAux");
							}
							else if (strProcess == "%P_RESET")
							{
								DlgMsgBox dlg = new DlgMsgBox(msl.Get_Message(338, sys.Is_ch()), "Warning", Color.Red, 1);
								if (dlg.ShowDialog() == DialogResult.OK)
								{
									// After the warning, the device data is reopened with the true
									// flag and then all of it is sent to the device.
									doc.XmlDatOpen(nDev, true, "");
									parent.SendAll(nDev, true);
								}
							}
							else
							{
								if (strProcess == "%P_PRESETS")
								{
									DlgSetupProg dlg = new DlgSetupProg(doc, sys, nDev, parent.port[nDev].bConnect);
									if (dlg.ShowDialog() == DialogResult.OK)
									{
										// Options 0 to 4 each pick one action; any other value
										// stores a preset.
										if (dlg.nOption == 0)	// Partial Recall
										{
											if (doc.XmlDatOpen(nDev, false, ""))
											{
												parent.SendAll(nDev, true);
											}
										}
										else if (dlg.nOption == 1)	// File Download
										{
											DlgMsgBox dlgMsgBox = new DlgMsgBox(msl.Get_Message( 336 , sys.Is_ch()), "Confirm", Color.Blue, 1);
											if (dlgMsgBox.ShowDialog() == DialogResult.OK)
											{
												OpenFileDialog dlgOpen = new OpenFileDialog();
												dlgOpen.Filter = "Packed Data files (*.xpdt)|*.xpdt";
												if (dlgOpen.ShowDialog() == DialogResult.OK)
												{
													parent.port[nDev].Download(dlgOpen.FileName);
												}
											}
										}
										else if (dlg.nOption == 2)	// Partial Save
										{
											DlgSetupPartialSave dlgPartialSave = new DlgSetupPartialSave(doc, sys, nDev);
											if (dlgPartialSave.ShowDialog() == DialogResult.OK)
											{
												if (dlgPartialSave.checkBoxAll.Checked)
												{
													doc.XmlDatSave(nDev, "", true);
												}
												else
												{
													doc.XmlDatSave(nDev, "", false);
												}
											}
										}
										else if (dlg.nOption == 3)	// File Upload
										{
											DlgMsgBox dlgMsgBox = new DlgMsgBox(msl.Get_Message( 339 , sys.Is_ch()), "Confirm", Color.Blue, 1);
											if (dlgMsgBox.ShowDialog() == DialogResult.OK)
											{
												SaveFileDialog dlgSave = new SaveFileDialog();
												dlgSave.Filter = "Packed Data files (*.xpdt)|*.xpdt";
												if (dlgSave.ShowDialog() == DialogResult.OK)
												{
													parent.port[nDev].Upload(dlgSave.FileName);
												}
											}
										}
										else if (dlg.nOption == 4)	// Preset Recall
										{
											parent.ProgRecall(nDev, dlg.comboBoxNum.SelectedIndex);
										}
										else		// Preset Store
										{
											// The name is sent one character at a time, cut or
											// padded with spaces to Sys.nProgNameLen. Example:
											// "Live" with a length of 8 is sent as "Live" plus
											// four spaces.
											for (i = 0; i < Sys.nProgNameLen; i++)
											{
												char ch;
												if (i < dlg.textBoxName.Text.Length) ch = dlg.textBoxName.Text[i]; else ch = ' ';
												parent.ProgName(nDev, i, sys.CharEncode(ch));
											}
											parent.ProgStore(nDev, dlg.comboBoxNum.SelectedIndex);
										}
									}
								}
								else if (strProcess == "%P_FIRSETUP")
								{
									DlgSetupFIR dlg = new DlgSetupFIR(doc, sys, nDev);
									dlg.ShowDialog();
								}
								else if (strProcess == "%P_MICSETUP")
								{
									DlgSetupMic dlg = new DlgSetupMic(doc, nDev);
									if (dlg.ShowDialog() == DialogResult.OK)
									{
										// Index 0 of each type box means disabled; any other index
										// enables that input's microphone.
										if (dlg.comboBoxType1.SelectedIndex == 0) doc.bDevMicEnable[nDev, 0] = false; else doc.bDevMicEnable[nDev, 0] = true;
										if (dlg.comboBoxType2.SelectedIndex == 0) doc.bDevMicEnable[nDev, 1] = false; else doc.bDevMicEnable[nDev, 1] = true;
										if (dlg.comboBoxType3.SelectedIndex == 0) doc.bDevMicEnable[nDev, 2] = false; else doc.bDevMicEnable[nDev, 2] = true;
										if (dlg.comboBoxType4.SelectedIndex == 0) doc.bDevMicEnable[nDev, 3] = false; else doc.bDevMicEnable[nDev, 3] = true;
										if (dlg.comboBoxType5.SelectedIndex == 0) doc.bDevMicEnable[nDev, 4] = false; else doc.bDevMicEnable[nDev, 4] = true;
										if (dlg.comboBoxType6.SelectedIndex == 0) doc.bDevMicEnable[nDev, 5] = false; else doc.bDevMicEnable[nDev, 5] = true;
										if (dlg.comboBoxType7.SelectedIndex == 0) doc.bDevMicEnable[nDev, 6] = false; else doc.bDevMicEnable[nDev, 6] = true;
										if (dlg.comboBoxType8.SelectedIndex == 0) doc.bDevMicEnable[nDev, 7] = false; else doc.bDevMicEnable[nDev, 7] = true;
										// Commands are batched with SendClear, SendAdd and Send;
										// only the device's real input count is sent, though all
										// eight flags are stored.
										parent.SendClear();
										for (i = 0; i < doc.nDevChInCount[nDev]; i++)
										{
											if (doc.bDevMicEnable[nDev, i])
											{
												parent.SendAdd("%MP0", -1, -1, i, -1, 1);
											}
											else
											{
												parent.SendAdd("%MP0", -1, -1, i, -1, 0);
											}
										}
										parent.Send(nDev, true);

										if (!dlg.checkBoxPhantom1.Checked) doc.bDevMicPhantom[nDev, 0] = false; else doc.bDevMicPhantom[nDev, 0] = true;
										if (!dlg.checkBoxPhantom2.Checked) doc.bDevMicPhantom[nDev, 1] = false; else doc.bDevMicPhantom[nDev, 1] = true;
										if (!dlg.checkBoxPhantom3.Checked) doc.bDevMicPhantom[nDev, 2] = false; else doc.bDevMicPhantom[nDev, 2] = true;
										if (!dlg.checkBoxPhantom4.Checked) doc.bDevMicPhantom[nDev, 3] = false; else doc.bDevMicPhantom[nDev, 3] = true;
										if (!dlg.checkBoxPhantom5.Checked) doc.bDevMicPhantom[nDev, 4] = false; else doc.bDevMicPhantom[nDev, 4] = true;
										if (!dlg.checkBoxPhantom6.Checked) doc.bDevMicPhantom[nDev, 5] = false; else doc.bDevMicPhantom[nDev, 5] = true;
										if (!dlg.checkBoxPhantom7.Checked) doc.bDevMicPhantom[nDev, 6] = false; else doc.bDevMicPhantom[nDev, 6] = true;
										if (!dlg.checkBoxPhantom8.Checked) doc.bDevMicPhantom[nDev, 7] = false; else doc.bDevMicPhantom[nDev, 7] = true;

										parent.SendClear();
										for (i = 0; i < doc.nDevChInCount[nDev]; i++)
										{
											if (doc.bDevMicPhantom[nDev, i])
											{
												parent.SendAdd("%PH0", -1, -1, i, -1, 1);
											}
											else
											{
												parent.SendAdd("%PH0", -1, -1, i, -1, 0);
											}
										}
										parent.Send(nDev, true);
										// Gain
										if (doc.nDevChInCount[nDev] >= 1) doc.DatSet("Int_MIC0", nDev, 0, 0, 0, dlg.comboBoxGain1.SelectedIndex);
										if (doc.nDevChInCount[nDev] >= 2) doc.DatSet("Int_MIC0", nDev, 0, 1, 0, dlg.comboBoxGain2.SelectedIndex);
										if (doc.nDevChInCount[nDev] >= 3) doc.DatSet("Int_MIC0", nDev, 0, 2, 0, dlg.comboBoxGain3.SelectedIndex);
										if (doc.nDevChInCount[nDev] >= 4) doc.DatSet("Int_MIC0", nDev, 0, 3, 0, dlg.comboBoxGain4.SelectedIndex);
										if (doc.nDevChInCount[nDev] >= 5) doc.DatSet("Int_MIC0", nDev, 0, 4, 0, dlg.comboBoxGain5.SelectedIndex);
										if (doc.nDevChInCount[nDev] >= 6) doc.DatSet("Int_MIC0", nDev, 0, 5, 0, dlg.comboBoxGain6.SelectedIndex);
										if (doc.nDevChInCount[nDev] >= 7) doc.DatSet("Int_MIC0", nDev, 0, 6, 0, dlg.comboBoxGain7.SelectedIndex);
										if (doc.nDevChInCount[nDev] >= 8) doc.DatSet("Int_MIC0", nDev, 0, 7, 0, dlg.comboBoxGain8.SelectedIndex);
									}
								}
								else if (strProcess == "%P_DEVICE")
								{
									// Device settings need a live connection; offline only the
									// message is shown.
									if (!doc.bPortConnect)
									{
										parent.OfflineMsgBox();
									}
									else
									{
										DlgSetupDevice dlg = new DlgSetupDevice(doc, sys, nDev);
										if (dlg.ShowDialog() == DialogResult.OK)
										{
											doc.strDevName[nDev] = dlg.textBoxName.Text;
											// The device name is always sent as sixteen
											// characters, padded with spaces.
											for (i = 0; i < 16; i++)
											{
												char ch;
												if (i < dlg.textBoxName.Text.Length) ch = dlg.textBoxName.Text[i]; else ch = ' ';
												parent.Send(true, "%ND0",nDev, -1, -1, i, -1, sys.CharEncode(ch));
											}
											// A new device number is announced to the user first
											// and then sent to the device.
											if (nDev != dlg.comboBoxDevNum.SelectedIndex)
											{
												DlgMsgBox d = new DlgMsgBox(msl.Get_Message(221, sys.Is_ch()) + "DSP" + msl.Get_Message(222, sys.Is_ch()), "Message", Color.Blue, 0);
												d.ShowDialog();                                           
												parent.Send(true, "%nD0",nDev, -1, -1, 1, -1, dlg.comboBoxDevNum.SelectedIndex);
											}
											doc.nDevIP[0] = sys.StrToInt32(dlg.textBoxIP1.Text);
											doc.nDevIP[1] = sys.StrToInt32(dlg.textBoxIP2.Text);
											doc.nDevIP[2] = sys.StrToInt32(dlg.textBoxIP3.Text);
											doc.nDevIP[3] = sys.StrToInt32(dlg.textBoxIP4.Text);
											doc.nDevGateway[0] = sys.StrToInt32(dlg.textBoxGateway1.Text);
											doc.nDevGateway[1] = sys.StrToInt32(dlg.textBoxGateway2.Text);
											doc.nDevGateway[2] = sys.StrToInt32(dlg.textBoxGateway3.Text);
											doc.nDevGateway[3] = sys.StrToInt32(dlg.textBoxGateway4.Text);
											doc.nDevSubnet[0] = sys.StrToInt32(dlg.textBoxSubnet1.Text);
											doc.nDevSubnet[1] = sys.StrToInt32(dlg.textBoxSubnet2.Text);
											doc.nDevSubnet[2] = sys.StrToInt32(dlg.textBoxSubnet3.Text);
											doc.nDevSubnet[3] = sys.StrToInt32(dlg.textBoxSubnet4.Text);
											doc.nDevNetworkID = sys.StrToInt32(dlg.textBoxNetworkID.Text);
											parent.Send(true, "%nN0", nDev, -1, -1, -1, -1, doc.nDevNetworkID);

											parent.SendClear();
											// One %EN0 batch uses aux 0 to 3 for the IP, 4 to 7
											// for the gateway and 8 to 11 for the subnet.
											for (i = 0; i < 4; i++)
											{
												parent.SendAdd("%EN0", -1, -1, i, -1, doc.nDevIP[i]);
											}
											for (i = 4; i < 8; i++)
											{
												parent.SendAdd("%EN0", -1, -1, i, -1, doc.nDevGateway[i-4]);
											}
											for (i = 8; i < 12; i++)
											{
												parent.SendAdd("%EN0", -1, -1, i, -1, doc.nDevSubnet[i-8]);
											}
											parent.Send(nDev, true);

											// The OEM preset number is only written at factory
											// security.
											if (doc.nSecurityLevel == Sys.nSecurityFactory)
											{
												doc.nDevOemProgNum[nDev] = dlg.comboBoxPresets.SelectedIndex;
												parent.Send(true, "%PO0", nDev, -1, -1, -1, -1, doc.nDevOemProgNum[nDev]);
											}
										}
									}
								}
							}

							// Update Button State
							modCtl[nID].SetDat(0);
						}
					}
					else
					{
						// Update Dat
						if (modCtl[nID].nDat != 0)
						{
							// A button with no child or process toggles its module: on sets the
							// top value (DatMax for the window's device minus 1), off sets 0.
							doc.DatSet(strMod, modCtl[nID].nDev, modCtl[nID].nIO, modCtl[nID].nCh, modCtl[nID].nAux, doc.DatMax(nDev, strMod) - 1);
						}
						else
						{
							doc.DatSet(strMod, modCtl[nID].nDev, modCtl[nID].nIO, modCtl[nID].nCh, modCtl[nID].nAux, 0);
						}
					}
					// Update Processed Text
					parent.WndDatUpdateAll();

					modCtl[nID].BtnRelease(); // Fix for %V_CH Button down bug
				}
			}
			else if (modCtl[nID].StrType() == "Fader")
			{
				// The fader value is written to doc first, and the text is then read back
				// formatted.
				doc.DatSet(strMod, modCtl[nID].nDev, modCtl[nID].nIO, modCtl[nID].nCh, modCtl[nID].nAux, nDat);
				modCtl[nID].SetText(doc.DatGetStr(strMod, modCtl[nID].nDev, modCtl[nID].nIO, modCtl[nID].nCh, modCtl[nID].nAux, true));
			}
			else if (modCtl[nID].StrType() == "Shuttle")
			{
				// The control repaints before the step is applied to the selected value.
				modCtl[nID].Update();
				ModShuttle(nDat);
			}
		}
		
		/// <summary>
		/// Steps the selected value, not the shuttle's own; Int_DataScale at index |nDat| - 1 gives
		/// the size and the sign of nDat the direction. Example: nDat -2 reads entry 1, say 5, and
		/// subtracts 5.
		/// </summary>
		public void ModShuttle(int nDat)
		{
			string strModS = datInfo.GetModFromTitle(strTitleSelected);
			int nModS = doc.ModIdx(strModS);
			// An unknown module (index -1) is ignored, and so are channel names in Int_NCH0, which
			// are text.
			if (nModS >= 0 && strTitleSelected != "Int_NCH0" && !ModLocked(strModS,nIOSelected,nAuxSelected))
			{
				int nInc = doc.mod[nModS].GetParamInt("Int_DataScale",System.Math.Abs(nDat)-1);
				if (nDat < 0) nInc *= -1;
				int nDatS = doc.DatGet(strTitleSelected,nDevSelected,nIOSelected,nChSelected,nAuxSelected) + nInc;
				// On inputs, Int_XRT0 is never stepped to 4 or above; the step is dropped and
				// nothing is redrawn.
				if (nIOSelected == 0 && (strTitleSelected == "Int_XRT0" && nDatS >= 4))
				{
					return;
				}
				doc.DatSet(strTitleSelected, nDevSelected, nIOSelected, nChSelected, nAuxSelected, nDatS, true, true);
				parent.WndDatUpdateAll();
				this.Update();
			}
		}

		public void TextClicked(int nID)
		{
			// Pending text edits are committed and all windows refreshed before the click is
			// handled.
			TextUpdate();
			parent.WndDatUpdateAll();
			
			// The first click only highlights and selects the control for the shuttle; a click on
			// a control that is already highlighted opens its text box if Int_TextLength is not
			// negative.
			if (!modCtl[nID].bHighlight)
			{
				for (int i = 0; i < doc.WndCtlCount(nWndID); i++)
				{
					modCtl[i].bHighlight = false;
				}

				// Save & Paint
				strTitleSelected = datInfo.GetTitleFromMod(ModGetCtlStr(nID,"Str_Module"));
				nModSelected = nID;
				nDevSelected = modCtl[nID].nDev;
				nIOSelected = modCtl[nID].nIO;
				nChSelected = modCtl[nID].nCh;
				nAuxSelected = modCtl[nID].nAux;
				modCtl[nID].bHighlight = true;
				Invalidate(true);
			}
			else
			{
				if (ModGetCtlInt(nID,"Int_TextLength") >= 0)
				{
					strTitleSelected = datInfo.GetTitleFromMod(ModGetCtlStr(nID,"Str_Module"));
					modCtl[nID].bTextClicked = true;
					modCtl[nID].textBox.Visible = true;
					modCtl[nID].textBox.Text = modCtl[nID].strName;
					modCtl[nID].textBox.Focus();
					modCtl[nID].textBox.SelectAll();
				}
			}
		}

		/// <summary>
		/// Each control with edited text writes it to doc, clears strName and shows the formatted
		/// value read back.
		/// </summary>
		public void TextUpdate()
		{
			for (int i = 0; i < doc.WndCtlCount(nWndID); i++)
			{
				if (modCtl[i].bTextModified)
				{
					string strTitle = datInfo.GetTitleFromMod(doc.ctl[modCtl[i].nCtlID].GetParamStr("Str_Module"));
					doc.DatSet(strTitle, modCtl[i].nDev, modCtl[i].nIO, modCtl[i].nCh, modCtl[i].nAux,  modCtl[i].textBox.Text);
					modCtl[i].strName = "";
					modCtl[i].SetText(doc.DatGetStr(strTitle, modCtl[i].nDev, modCtl[i].nIO, modCtl[i].nCh, modCtl[i].nAux, true));
				}
			}
		}

		// Updates from modCtl
		public void ModCtlSaveWnd()
		{
			// Copies each control's current location and size back into its doc.ctl record.
			for (int i = 0; i < doc.WndCtlCount(nWndID); i++)
			{
				int j = doc.wnd[nWndID].nChildCtlID[i];
				Ctl ctl = doc.ctl[j];
				ctl.SetParamRect("Rect_Window", new Rectangle(modCtl[i].Location, modCtl[i].Size));
			}
		}

		/// <summary>
		/// Returns 0 for a position with no ModCtl; the string version below returns an empty
		/// string.
		/// </summary>
		public int ModGetCtlInt(int nID, string str)
		{
			if (modCtl[nID] != null)
				return doc.ctl[modCtl[nID].nCtlID].GetParamInt(str);
			else
				return 0;
		}

		public int ModGetCtlInt(int nID, string str, int nPos)
		{
			if (modCtl[nID] != null)
				return doc.ctl[modCtl[nID].nCtlID].GetParamInt(str, nPos);
			else
				return 0;
		}

		public string ModGetCtlStr(int nID, string str)
		{
			if (modCtl[nID] != null)
				return doc.ctl[modCtl[nID].nCtlID].GetParamStr(str);
			else
				return "";
		}

		/// <summary>
		/// Menu item 0 edits the control, 2 copies and 3 deletes; any other item does nothing.
		/// </summary>
		public void MenuCtlClick(string strType, int nID, int nMenuItem)
		{
			int i, nCtlID;
			Ctl ctl;
			DlgSetupControl dlg = new DlgSetupControl(sys);
			nCtlID = modCtl[nID].nCtlID;
			ctl = doc.ctl[nCtlID];
			if (nMenuItem == 0)
			{
				dlg.strType = strType;
				dlg.textBoxWnd.Text = ctl.GetParamRaw("Rect_Window");
				dlg.comboBoxMod.Text = ctl.GetParamStr("Str_Module");

				dlg.comboBoxDev.Items.Add("Generic");
				for (i = 0; i < Sys.nDevMax; i++)
				{
					dlg.comboBoxDev.Items.Add("Dev" + sys.NumToStr(i+1));
				}

				dlg.comboBoxIO.Items.Add("Generic");
				dlg.comboBoxIO.Items.Add("In");
				dlg.comboBoxIO.Items.Add("Out");

				dlg.comboBoxCh.Items.Add("Generic");
				for (i = 0; i < Sys.nChMax; i++)
				{
					dlg.comboBoxCh.Items.Add(sys.NumToStr(i+1));
				}

				dlg.comboBoxAux.Items.Add("Generic");
				for (i = 0; i < 31; i++)
				{
					dlg.comboBoxAux.Items.Add(sys.NumToStr(i+1));
				}

				// Index 0 is "Generic" for a stored -1, so indexes are stored values plus 1.
				// Example: Int_TargetCh 2 selects "3"; on OK one is subtracted again.
				dlg.comboBoxDev.SelectedIndex = ctl.GetParamInt("Int_TargetDev")+1;
				dlg.comboBoxIO.SelectedIndex = ctl.GetParamInt("Int_TargetIO")+1;
				dlg.comboBoxCh.SelectedIndex = ctl.GetParamInt("Int_TargetCh")+1;
				dlg.comboBoxAux.SelectedIndex = ctl.GetParamInt("Int_TargetAux")+1;

				dlg.comboBoxMod.Items.Add("");
				for (i = 0; i < doc.nModCount; i++)
				{
					dlg.comboBoxMod.Items.Add(doc.mod[i].GetParamStr("Str_Module"));
				}
				// If the stored module is not in the list, the empty first entry is selected.
				for (i = 0; i < dlg.comboBoxMod.Items.Count; i++)
				{
					if ((string) dlg.comboBoxMod.Items[i] == ctl.GetParamStr("Str_Module"))
					{
						break;
					}
				}
				if (i < dlg.comboBoxMod.Items.Count)
				{
					dlg.comboBoxMod.SelectedIndex = i;
				}
				else
				{
					dlg.comboBoxMod.SelectedIndex = 0;
				}
				dlg.buttonColor1.BackColor = ctl.GetParamColor("Color_Off");
				dlg.buttonColor2.BackColor = ctl.GetParamColor("Color_On");
				dlg.buttonColor3.BackColor = ctl.GetParamColor("Color_TextOff");
				dlg.buttonColor4.BackColor = ctl.GetParamColor("Color_TextOn");
				dlg.textBox1.Text = ctl.GetParamStr("Str_Name");
				dlg.textBox2.Text = ctl.GetParamStr("Str_ChildID");
				dlg.textBox3.Text = ctl.GetParamStr("Str_Process");
				dlg.textBox4.Text = Convert.ToString(ctl.GetParamInt("Int_TextLength"));
				dlg.textBox5.Text = Convert.ToString(ctl.GetParamInt("Int_Count"));
				dlg.textBox6.Text = ctl.GetParamRaw("Int_Focus");
				dlg.checkBox1.Checked = ctl.GetParamBool("Bool_Vertical");

				if (dlg.ShowDialog() == DialogResult.OK)
				{
					// Apply Values
					ctl.SetParamStr("Str_Module", dlg.comboBoxMod.Text);
					ctl.SetParamRect("Rect_Window", dlg.textBoxWnd.Text);
					ctl.SetParamInt("Int_TargetDev", dlg.comboBoxDev.SelectedIndex - 1);
					ctl.SetParamInt("Int_TargetIO", dlg.comboBoxIO.SelectedIndex - 1);
					ctl.SetParamInt("Int_TargetCh", dlg.comboBoxCh.SelectedIndex - 1);
					ctl.SetParamInt("Int_TargetAux", dlg.comboBoxAux.SelectedIndex - 1);
					ctl.SetParamColor("Color_Off", dlg.buttonColor1.BackColor);
					ctl.SetParamColor("Color_On", dlg.buttonColor2.BackColor);
					ctl.SetParamColor("Color_TextOff", dlg.buttonColor3.BackColor);
					ctl.SetParamColor("Color_TextOn", dlg.buttonColor4.BackColor);
					ctl.SetParamStr("Str_Name", dlg.textBox1.Text);
					ctl.SetParamStr("Str_ChildID", dlg.textBox2.Text);
					ctl.SetParamStr("Str_Process", dlg.textBox3.Text);
					// Convert.ToInt32 throws on text that is not a number, so the dialog's two
					// number boxes must hold integers.
					ctl.SetParamInt("Int_TextLength", Convert.ToInt32(dlg.textBox4.Text));
					ctl.SetParamInt("Int_Count", Convert.ToInt32(dlg.textBox5.Text));
					ctl.SetParamRaw("Int_Focus", dlg.textBox6.Text);
					// If Vertical Changed, Flip Size
					if (dlg.checkBox1.Checked != ctl.GetParamBool("Bool_Vertical"))
					{
						ctl.SetParamBool("Bool_Vertical", dlg.checkBox1.Checked);
						Size size = ctl.GetParamRect("Rect_Window").Size;
						size = new Size(size.Height, size.Width);
						ctl.SetSize(size);
					}


					ModCtlLoad();
				}
			}
			else if (nMenuItem == 2)
			{
				ModCtlCopy(nCtlID);
			}
			else if (nMenuItem == 3)
			{
				ModCtlDelete(nCtlID);
			}
		}

		/// <summary>
		/// Records the drag anchor that MouseMoveSignal measures from; ignored outside setup mode.
		/// </summary>
		public void MouseDownSignal(Point ptMouse)
		{
			if (doc.bSetup)
			{
				ptGroupMove = ptMouse;
			}
		}

		/// <summary>
		/// Every selected control moves by the distance from ptGroupMove to the mouse, and its new
		/// rectangle is saved to doc straight away; ptGroupMove itself is not changed here.
		/// </summary>
		public void MouseMoveSignal(Point ptMouse)
		{
			if (doc.bSetup)
			{
				if (ptGroupMove != ptMouse)
				{
					// Group
					for (int i = 0; i < doc.WndCtlCount(nWndID); i++)
					{
						int j = doc.wnd[nWndID].nChildCtlID[i];
						if (modCtl[i].bSelect)
						{
							modCtl[i].Location += new Size(ptMouse.X, ptMouse.Y) - new Size(ptGroupMove.X, ptGroupMove.Y);
							doc.ctl[j].SetParamRect("Rect_Window", new Rectangle(modCtl[i].Location, modCtl[i].Size));
						}
					}
				}
			}
		}

		/// <summary>
		/// Ends a drag by clearing bMove on every control and repainting.
		/// </summary>
		public void MouseUpSignal()
		{
			if (doc.bSetup)
			{
				// Group
				for (int i = 0; i < doc.WndCtlCount(nWndID); i++)
				{
					modCtl[i].bMove = false;
				}
				Invalidate();
			}
		}

		public void ModCtlTabShow(int nID)
		{
			// Does nothing if the control is already highlighted; otherwise it moves the
			// highlight, selection and focus to it and repaints at once.
			if (!modCtl[nID].bHighlight)
			{
				for (int i = 0; i < doc.WndCtlCount(nWndID); i++)
				{
					modCtl[i].bHighlight = false;
				}

				// Save & Paint
				strTitleSelected = datInfo.GetTitleFromMod(ModGetCtlStr(nID,"Str_Module"));
				nModSelected = nID;
				nDevSelected = modCtl[nID].nDev;
				nIOSelected = modCtl[nID].nIO;
				nChSelected = modCtl[nID].nCh;
				nAuxSelected = modCtl[nID].nAux;
				modCtl[nID].bHighlight = true;
				modCtl[nID].Focus();
				Invalidate(true);
				Update();
			}
		}

		/// <summary>
		/// Follows the focus link for the arrow key to the control with that focus id. If that
		/// control cannot take focus, its own links are followed on the next pass. After 22 passes
		/// without a stop the method returns.
		/// </summary>
		public void ModCtlTab(int nID, Keys key)
		{
			int i, nModCtl;
			int nCheck = 0;
			do
			{
				if (key == Keys.Left)
				{
					nModCtl = modCtl[nID].nFocusLeft;
				}
				else if (key == Keys.Right)
				{
					nModCtl = modCtl[nID].nFocusRight;
				}
				else if (key == Keys.Up)
				{
					nModCtl = modCtl[nID].nFocusUp;
				}
				else
				{
					nModCtl = modCtl[nID].nFocusDown;
				}
				for (i = 0; i < doc.WndCtlCount(nWndID); i++)
				{
					// Links below 1 lead nowhere, so the loop runs to the end and the pass repeats
					// until the counter returns.
					if (nModCtl >= 1 && modCtl[i].nFocusID == nModCtl)
					{
						if (modCtl[i].CanFocus)
						{
							ModCtlTabShow(modCtl[i].nID);
							break;
						}
						nID = modCtl[i].nID;
					}
				}
				if (nCheck++ > 20) return;
			} while (i >= doc.WndCtlCount(nWndID));
		}

		private void ModCtlTabInit()
		{
			// Starts on the first built control that has a focus id and is on the window's current
			// channel.
			for (int i = 0; i < doc.WndCtlCount(nWndID); i++)
			{
				if (modCtl[i].Created && modCtl[i].nFocusID >= 1 && modCtl[i].nCh == nCh)
				{
					ModCtlTabShow(i);
					break;
				}
			}
		}


		//
		// Paint Things
		//

		private void OnLoad(object sender, EventArgs e)
		{
			// From now on OnResize may save the size.
			bLoad = true;
		}
		private void OnShown(object sender, EventArgs e)
		{
			// Repeated here because controls are only built once the form is shown, so the call
			// from Init may have found none.
			ModCtlTabInit();
		}

		/// <summary>
		/// Builds the caption: the window name is split on '%' and every segment after the first
		/// that begins with IO, Ch, Dev or Aux is expanded. Example: "Gain %IO %Ch" on input
		/// channel index 2 named "Kick" becomes "Gain In 3:Kick"; other segments are kept without
		/// their '%'.
		/// </summary>
		private void OnPaint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;

			// %Strings
			string[] strTitle;
			string str = doc.wnd[nWndID].GetParamStr("Str_Name");
			int i;
			string s;
			String r;
			char[] ch = new char[1]; ch[0] = '%';
			strTitle = str.Split(ch);
			str = "";
			for (i = 0; i < strTitle.Length; i++)
			{
				s = "";
				if (i > 0 && strTitle[i] != "")
				{
					if (strTitle[i].Length >= 2)
					{
						if (sys.SubString(strTitle[i], 0,2) == "IO")
						{
							if (nIO == 0) s = s + "In" + sys.SubString(strTitle[i], 2, -1);
							else if (nIO == 1) s = s + "Out" + sys.SubString(strTitle[i], 2, -1);
						}
						if (sys.SubString(strTitle[i], 0,2) == "Ch")
						{
							s = s + sys.NumToStr(nCh+1) + sys.SubString(strTitle[i], 2, -1);
							r = doc.DatGetStr("Int_NCH0", nDev, nIO, nCh, 0, false);
							if (r != "")
							{
								s = s + ":" + r;
							}
						}
					}
					if (strTitle[i].Length >= 3)
					{
						if (sys.SubString(strTitle[i], 0,3) == "Dev")
							s = s + sys.NumToStr(nDev+1) + sys.SubString(strTitle[i], 3, -1);
						if (sys.SubString(strTitle[i], 0,3) == "Aux")
							s = s + sys.NumToStr(nAux+1) + sys.SubString(strTitle[i], 3, -1);
					}
				}
				if (s != "")
				{
					str += s;
				}
				else
				{
					str += strTitle[i];
				}
			}

			// The device window's caption also gets the device name, then either the preset number
			// (with * if modified) and name or the file name, and then the firmware version.
			if (nDev >= 0)
			{
				if (doc.wnd[nWndID].GetParamStr("Str_ID") == "%WndDev")
				{
					str = str + " - " + doc.strDevName[nDev];
					if (doc.bProg[nDev])
					{
						str = str + "  Preset " + sys.NumToStr(doc.nProgNum[nDev]+1);
						if (doc.bProgModified[nDev]) str += "*";
						str = str + "  " + doc.ProgName(nDev);
					}
					else
					{
						str = str + "  File: " + doc.strFileName[nDev];
					}
					str += " [";
					str = str + "Firmware v" + doc.strDevVer + "]";
				}
			}

			// Setup captions start with the window id, so windows can be told apart while editing.
			if (doc.bSetup)
				Text = nWndID.ToString() + " : " + str;
			else
				Text = str;

			if (doc.bSetup)
			{
				if (bGroupSelect)
				{
					// The rubber band is drawn only in setup mode while a drag is in progress.
					e.Graphics.DrawRectangle(Pens.LightGray, rectGroupSelect);
				}
			}
		}

		/// <summary>
		/// In run mode a left click commits edits and refreshes. In setup mode a left click clears
		/// the selection and starts a rubber band, or, if one is still active, moves its anchor; a
		/// right click opens the context menu.
		/// </summary>
		private void OnMouseDown(object sender, MouseEventArgs e)
		{
			// Run
			if (!doc.bSetup && e.Button == MouseButtons.Left)
			{
				TextUpdate();
				parent.WndDatUpdateAll();
			}
			// Select/Unselect
			else if (doc.bSetup)
			{
				if (e.Button == MouseButtons.Left)
				{
					for (int i = 0; i < doc.WndCtlCount(nWndID); i++)
					{
						modCtl[i].bSelect = false;
					}
					if (bGroupSelect)
					{
						ptGroupMove = new Point(e.X, e.Y);
					}
					else
					{
						bGroupSelect = true;
						ptGroupSelect = new Point(e.X, e.Y);
						ptGroupMove = new Point(e.X, e.Y);
					}
				}
				else if (e.Button == MouseButtons.Right)
				{
					contextMenu.Show(this, new Point(e.X, e.Y));
				}
			}
		}

		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			if (doc.bSetup && bGroupSelect)
			{
				// The rectangle is rebuilt from the start point with Min and Abs, so a drag up or
				// left works. Example: start (50, 40) and mouse (20, 60) give x 20, y 40, width
				// 30, height 20.
				if (e.Button == MouseButtons.Left)
				{
					// Recalc Rect
					rectGroupSelect = new Rectangle(System.Math.Min(e.X, ptGroupSelect.X), System.Math.Min(e.Y, ptGroupSelect.Y), System.Math.Abs(ptGroupSelect.X - e.X), System.Math.Abs(ptGroupSelect.Y - e.Y));
					ptGroupMove.X = e.X;
					ptGroupMove.Y = e.Y;

					Invalidate();
				}
			}
		}

		private void OnMouseUp(object sender, MouseEventArgs e)
		{
			if (doc.bSetup)
			{
				if (e.Button == MouseButtons.Left)
				{
					// Every control that touches the rubber band is selected and given a 3D
					// border; the rest are cleared.
					if (bGroupSelect)
					{
						ptGroupMove = new Point(e.X, e.Y);
						bGroupSelect = false;
						for ( int i = 0; i < doc.WndCtlCount(nWndID); i++)
						{
							Rectangle rect = new Rectangle(modCtl[i].Location, modCtl[i].Size);
							if (rectGroupSelect.Contains(rect) || rectGroupSelect.IntersectsWith(rect))
							{
								modCtl[i].bSelect = true;
								modCtl[i].BorderStyle = BorderStyle.Fixed3D;
							}
							else
							{
								modCtl[i].bSelect = false;
								modCtl[i].BorderStyle = BorderStyle.None;
							}
						}
					}
				}
			}
			// Repaints in run mode too, which removes any leftover rubber band.
			Invalidate();
		}

		/// <summary>
		/// KeyPreview lets this form see keys before the focused control. Arrows commit a label
		/// being edited and then move focus; Return, or Space on a button, acts on the control;
		/// Escape closes the window.
		/// </summary>
		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if (modCtl[nModSelected] != null && (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right))
			{
				if (modCtl[nModSelected].StrType() == "Label" && modCtl[nModSelected].bTextClicked)
				{
					modCtl[nModSelected].KeyEnter();
					TextUpdate();
					parent.WndDatUpdateAll();
				}
				ModCtlTab(nModSelected, e.KeyCode);
				e.Handled = true;
			}
			if (modCtl[nModSelected] != null && (e.KeyCode == Keys.Return || (modCtl[nModSelected].StrType() == "Button" && e.KeyCode == Keys.Space)))
				modCtl[nModSelected].KeyEnter();
			if (e.KeyCode == Keys.Escape)
				Close();
		}

		private void OnClosed(object sender, FormClosedEventArgs e)
		{
			// The stored origin is the form position plus the caption and border, the reverse of
			// the constructor's step.
			Rectangle rect = doc.wnd[nWndID].GetParamRect("Rect_Window");
			rect.Location = Location + new Size(nBorder, nTopHeight + nBorder);
			doc.wnd[nWndID].SetParamRect("Rect_Window", rect);
			parent.WndClosed(doc.wnd[nWndID].GetParamStr("Str_ID"));
			parent.WndDatUpdateAll();
			// Closing the channel window brings back the device window for the same target.
			if (doc.wnd[nWndID].GetParamStr("Str_ID") == "WndCh")
			{
				parent.WndShow("%WndDev", nDev, nIO, nCh, nAux, false);
			}
		}
		private void OnResize(object sender, EventArgs e)
		{
			// Size changes are saved only after load and only in setup mode; the stored size is
			// the client area. Example: a 300x250 form with border 4 and caption 23 stores
			// 292x219.
			if (bLoad)
			{
				if (doc.bSetup)
				{
					doc.wnd[nWndID].SetParamRect("Rect_Window", new Rectangle(Location + new Size(nBorder, nTopHeight + nBorder), Size - new Size(nBorder*2, nTopHeight+nBorder*2)));
				}
			}
		}
		// Follow
		private void OnMove(object sender, EventArgs e)
		{
			// Unlike resizing, every move is saved, in run mode too.
			doc.wnd[nWndID].SetLocation(Location + new Size(nBorder, nTopHeight + nBorder));
		}

		/// <summary>
		/// Edits this window's own settings; the target combo boxes use the same value-plus-one
		/// mapping as MenuCtlClick.
		/// </summary>
		private void menuItem0_Click(object sender, EventArgs e)
		{
			if (doc.bSetup)
			{
				int i;
				DlgSetupUsrWnd dlg = new DlgSetupUsrWnd(this, doc, sys);

				dlg.comboBoxDev.Items.Add("Generic");
				for (i = 0; i < Sys.nDevMax; i++)
				{
					dlg.comboBoxDev.Items.Add("Dev" + sys.NumToStr(i+1));
				}

				dlg.comboBoxOut.Items.Add("Generic");
				dlg.comboBoxOut.Items.Add("In");
				dlg.comboBoxOut.Items.Add("Out");

				dlg.comboBoxCh.Items.Add("Generic");
				for (i = 0; i < Sys.nChMax; i++)
				{
					dlg.comboBoxCh.Items.Add(sys.NumToStr(i+1));
				}

				dlg.comboBoxAux.Items.Add("Generic");
				for (i = 0; i < 31; i++)
				{
					dlg.comboBoxAux.Items.Add(sys.NumToStr(i+1));
				}

				dlg.comboBoxDev.SelectedIndex = doc.wnd[nWndID].GetParamInt("Int_TargetDev")+1;
				dlg.comboBoxOut.SelectedIndex = doc.wnd[nWndID].GetParamInt("Int_TargetIO")+1;
				dlg.comboBoxCh.SelectedIndex = doc.wnd[nWndID].GetParamInt("Int_TargetCh")+1;
				dlg.comboBoxAux.SelectedIndex = doc.wnd[nWndID].GetParamInt("Int_TargetAux")+1;
				dlg.buttonTop.BackColor = colorTop;
				dlg.buttonBottom.BackColor = colorBottom;
	
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					doc.wnd[nWndID].SetParamStr("Str_Name", dlg.textBoxName.Text);
					doc.wnd[nWndID].SetParamStr("Str_ID", dlg.textBoxID.Text);
					doc.wnd[nWndID].SetParamColor("Color_Top", dlg.buttonTop.BackColor);
					doc.wnd[nWndID].SetParamColor("Color_Bottom", dlg.buttonBottom.BackColor);
					doc.wnd[nWndID].SetParamInt("Int_TargetDev", dlg.comboBoxDev.SelectedIndex - 1);
					doc.wnd[nWndID].SetParamInt("Int_TargetIO", dlg.comboBoxOut.SelectedIndex - 1);
					doc.wnd[nWndID].SetParamInt("Int_TargetCh", dlg.comboBoxCh.SelectedIndex - 1);
					doc.wnd[nWndID].SetParamInt("Int_TargetAux", dlg.comboBoxAux.SelectedIndex - 1);
					doc.wnd[nWndID].SetParamRect("Rect_Window", dlg.textBoxWnd.Text);
					// The window shows the new place, colours and name now, and the next setup starts from them.
					Location = doc.wnd[nWndID].GetParamRect("Rect_Window").Location - new Size(nBorder, nTopHeight+nBorder);
					colorTop = dlg.buttonTop.BackColor;
					colorBottom = dlg.buttonBottom.BackColor;
					Invalidate(true);
				}
			}
		}

		private void menuItem1_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Menu items 2 to 7 each add one control type, and only in setup mode.
		/// </summary>
		private void menuItem2_Click(object sender, EventArgs e)
		{
			if (doc.bSetup)
			{
				ModCtlNew("Button");
			}
		}
		private void menuItem3_Click(object sender, EventArgs e)
		{
			if (doc.bSetup)
			{
				ModCtlNew("Fader");
			}
		}

		private void menuItem4_Click(object sender, EventArgs e)
		{
			if (doc.bSetup)
			{
				ModCtlNew("Shuttle");
			}
		}

		private void menuItem5_Click(object sender, EventArgs e)
		{
			if (doc.bSetup)
			{
				ModCtlNew("Meter");
			}
		}
		private void menuItem6_Click(object sender, EventArgs e)
		{
			if (doc.bSetup)
			{
				ModCtlNew("Label");
			}
		}

		private void menuItem7_Click(object sender, EventArgs e)
		{
			if (doc.bSetup)
			{
				ModCtlNew("Graph");
			}
		}

		private void menuItem8_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Adds a control from the clipboard in the format written by ModCtlCopy.
		/// </summary>
		private void menuItem9_Click(object sender, EventArgs e)
		{
			if (doc.bSetup)
			{
				ModCtlPaste();
			}
		}

		/// <summary>
		/// Copies every control of this window to the clipboard as one list.
		/// </summary>
		private void menuItem10_Click(object sender, EventArgs e)
		{
			if (doc.bSetup)
			{
				WndCopy();
			}
		}

		private void menuItem11_Click(object sender, EventArgs e)
		{
			if (doc.bSetup)
			{
				// The window is deleted only if the user answers Yes.
				if ( MessageBox. Show( msl.Get_Message( 340 ,sys.Is_ch()), "Warning", MessageBoxButtons.YesNo) == DialogResult.Yes ) WndDelete();

			}
		}

		private void menuItem12_Click(object sender, EventArgs e)
		{

		}

		private void menuItem13_Click(object sender, EventArgs e)
		{
		}

		private void menuItem14_Click(object sender, EventArgs e)
		{
		}

		private void menuItem15_Click(object sender, EventArgs e)
		{
		}

		private void menuItem16_Click(object sender, EventArgs e)
		{
		}

		private void menuItem17_Click(object sender, EventArgs e)
		{
		}

		private void menuItem18_Click(object sender, EventArgs e)
		{
		}

		private void menuItem19_Click(object sender, EventArgs e)
		{
		}

	}
}
