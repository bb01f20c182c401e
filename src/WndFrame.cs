using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO.Ports;

namespace XConsole
{
	/// <summary>
	/// The main MDI window. It builds the document, one port per device and one WndUsr per window
	/// of the CAD file, and writes the frames that go to the devices.
	/// </summary>
	public class WndFrame : Form
	{
		/// <summary>
		/// TCP port of every device reached over Ethernet; the IP comes from the config.
		/// </summary>
		public const int nTcpPort = 5000;

		Sys sys = new Sys();
		MessageList msl = new MessageList();
		DatInfo datInfo = new DatInfo();
		CtlInfo ctlInfo = new CtlInfo();
		public Doc doc;
		/// <summary>
		/// One per window of the document, each non-null below doc.nWndCount. A closed window is
		/// disposed, so it is built anew.
		/// </summary>
		public WndUsr[] wndUsr = new WndUsr[Sys.nWndMax];
		public Port[] port = new Port[Sys.nDevMax];
		/// <summary>
		/// Groups gathered by SendAdd: module names and their io, ch, aux, col and value.
		/// </summary>
		private ArrayList strSendMod = new ArrayList();
		private ArrayList nSendArg = new ArrayList();
		private byte[] nFrame = new byte[Sys.nPortBufferCount];
		private int nFrameSize = 0;
		/// <summary>
		/// Name characters of a preset, kept by ProgName and sent by ProgStore before the store.
		/// </summary>
		private int[,] nProgNameCode = new int[Sys.nDevMax, Sys.nProgNameLen];
		/// <summary>
		/// Set while all windows close, so that a closing channel window does not reopen the
		/// device window.
		/// </summary>
		private bool bWndCloseAll = false;
		private delegate void WndStatusHandler(int nDev, string str);

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItemStart;
		private System.Windows.Forms.MenuItem menuItemLogOn;
		private System.Windows.Forms.MenuItem menuItemFileView;
		private System.Windows.Forms.MenuItem menuItemSetup;
		private System.Windows.Forms.MenuItem menuItemPort;
		private System.Windows.Forms.MenuItem menuItemTools;
		private System.Windows.Forms.MenuItem menuItemSync;
		private System.Windows.Forms.MenuItem menuItemConfig;
		private System.Windows.Forms.MenuItem menuItemConfigSave;
		private System.Windows.Forms.MenuItem menuItemConfigOpen;
		private System.Windows.Forms.MenuItem menuItemUpgrade;
		private System.Windows.Forms.MenuItem menuItemFirmware;
		private System.Windows.Forms.MenuItem menuItemMode;
		private System.Windows.Forms.MenuItem menuItemOperation;
		private System.Windows.Forms.MenuItem menuItemDesign;
		private System.Windows.Forms.MenuItem menuItemCAD;
		private System.Windows.Forms.MenuItem menuItemCADNew;
		private System.Windows.Forms.MenuItem menuItemCADOpen;
		private System.Windows.Forms.MenuItem menuItemCADSave;
		private System.Windows.Forms.MenuItem menuItemCADSeparator;
		private System.Windows.Forms.MenuItem menuItemWndNew;
		private System.Windows.Forms.MenuItem menuItemWndPaste;
		private System.Windows.Forms.MenuItem menuItemShowAll;
		private System.Windows.Forms.MenuItem menuItemCloseAll;
		private System.Windows.Forms.MenuItem menuItemLanguage;
		private System.Windows.Forms.MenuItem menuItemEnglish;
		private System.Windows.Forms.MenuItem menuItemChinese;
		private System.Windows.Forms.MenuItem menuItemHelp;
		private System.Windows.Forms.MenuItem menuItemAbout;
		private System.Windows.Forms.Timer timer;

		public WndFrame()
		{
			// The language file sets the language of every text, the menu captions included.
			Language language = new Language();
			language.readLanguage();

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// Document
			//
			int i, dev;
			doc = new Doc(this, sys);
			doc.XmlModulesOpen();
			doc.XmlConfigOpen(true);
			doc.XmlCADOpen(true);
			for (dev = 0; dev < Sys.nDevMax; dev++)
			{
				doc.XmlDatOpen(dev, true, "");
			}
			Bounds = doc.config.GetParamRect(Config.strRectApp);

			//
			// Ports: the devices marked online, over Ethernet (type 1) or a serial port
			//
			bool bOpen = false;
			for (dev = 0; dev < Sys.nDevMax; dev++)
			{
				port[dev] = new Port(this, doc, sys, dev);
			}
			for (dev = 0; dev < Sys.nDevMax; dev++)
			{
				if (doc.config.GetParamInt(Config.strCommOnline, dev) != 0)
				{
					if (doc.config.GetParamInt(Config.strCommType) == 1)
					{
						byte[] nIP = new byte[4];
						nIP[0] = (byte)doc.config.GetParamInt(Config.strCommIP1, dev);
						nIP[1] = (byte)doc.config.GetParamInt(Config.strCommIP2, dev);
						nIP[2] = (byte)doc.config.GetParamInt(Config.strCommIP3, dev);
						nIP[3] = (byte)doc.config.GetParamInt(Config.strCommIP4, dev);
						port[dev].OpenPort(nIP, nTcpPort);
						bOpen = true;
					}
					else if (port[dev].OpenPort("COM" + sys.NumToStr(doc.config.GetParamInt(Config.strCommPort, dev) + 1), 115200))
					{
						bOpen = true;
					}
				}
			}
			doc.bPortConnect = bOpen;
			sys.isConnect = bOpen;

			//
			// Windows
			//
			for (i = 0; i < doc.nWndCount; i++)
			{
				WndBuild(i);
			}
			menuItemOperation.Checked = !doc.bSetup;
			menuItemDesign.Checked = doc.bSetup;
			TitleUpdate();
			timer.Start();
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

		// Make WndFrame
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mainMenu = new System.Windows.Forms.MainMenu(this.components);
			this.menuItemStart = new System.Windows.Forms.MenuItem();
			this.menuItemLogOn = new System.Windows.Forms.MenuItem();
			this.menuItemFileView = new System.Windows.Forms.MenuItem();
			this.menuItemSetup = new System.Windows.Forms.MenuItem();
			this.menuItemPort = new System.Windows.Forms.MenuItem();
			this.menuItemTools = new System.Windows.Forms.MenuItem();
			this.menuItemSync = new System.Windows.Forms.MenuItem();
			this.menuItemConfig = new System.Windows.Forms.MenuItem();
			this.menuItemConfigSave = new System.Windows.Forms.MenuItem();
			this.menuItemConfigOpen = new System.Windows.Forms.MenuItem();
			this.menuItemUpgrade = new System.Windows.Forms.MenuItem();
			this.menuItemFirmware = new System.Windows.Forms.MenuItem();
			this.menuItemMode = new System.Windows.Forms.MenuItem();
			this.menuItemOperation = new System.Windows.Forms.MenuItem();
			this.menuItemDesign = new System.Windows.Forms.MenuItem();
			this.menuItemCAD = new System.Windows.Forms.MenuItem();
			this.menuItemCADNew = new System.Windows.Forms.MenuItem();
			this.menuItemCADOpen = new System.Windows.Forms.MenuItem();
			this.menuItemCADSave = new System.Windows.Forms.MenuItem();
			this.menuItemCADSeparator = new System.Windows.Forms.MenuItem();
			this.menuItemWndNew = new System.Windows.Forms.MenuItem();
			this.menuItemWndPaste = new System.Windows.Forms.MenuItem();
			this.menuItemShowAll = new System.Windows.Forms.MenuItem();
			this.menuItemCloseAll = new System.Windows.Forms.MenuItem();
			this.menuItemLanguage = new System.Windows.Forms.MenuItem();
			this.menuItemEnglish = new System.Windows.Forms.MenuItem();
			this.menuItemChinese = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.menuItemAbout = new System.Windows.Forms.MenuItem();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemStart,
				this.menuItemSetup,
				this.menuItemTools,
				this.menuItemMode,
				this.menuItemCAD,
				this.menuItemLanguage,
				this.menuItemHelp});
			// 
			// menuItemStart
			// 
			this.menuItemStart.Index = 0;
			this.menuItemStart.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemLogOn,
				this.menuItemFileView});
			this.menuItemStart.Text = msl.Get_Message(0, sys.Is_ch());
			// 
			// menuItemLogOn
			// 
			this.menuItemLogOn.Index = 0;
			this.menuItemLogOn.Text = msl.Get_Message(1, sys.Is_ch());
			this.menuItemLogOn.Click += new System.EventHandler(this.OnLogOn);
			// 
			// menuItemFileView
			// 
			this.menuItemFileView.Index = 1;
			this.menuItemFileView.Text = "&View Data File";
			this.menuItemFileView.Click += new System.EventHandler(this.OnFileView);
			// 
			// menuItemSetup
			// 
			this.menuItemSetup.Index = 1;
			this.menuItemSetup.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemPort});
			this.menuItemSetup.Text = msl.Get_Message(2, sys.Is_ch());
			// 
			// menuItemPort
			// 
			this.menuItemPort.Index = 0;
			this.menuItemPort.Text = msl.Get_Message(3, sys.Is_ch());
			this.menuItemPort.Click += new System.EventHandler(this.OnPortConnection);
			// 
			// menuItemTools
			// 
			this.menuItemTools.Index = 2;
			this.menuItemTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemSync,
				this.menuItemConfig,
				this.menuItemUpgrade});
			this.menuItemTools.Text = msl.Get_Message(9, sys.Is_ch());
			// 
			// menuItemSync
			// 
			this.menuItemSync.Index = 0;
			this.menuItemSync.Text = msl.Get_Message(10, sys.Is_ch());
			this.menuItemSync.Click += new System.EventHandler(this.OnSynchronize);
			// 
			// menuItemConfig
			// 
			this.menuItemConfig.Index = 1;
			this.menuItemConfig.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemConfigSave,
				this.menuItemConfigOpen});
			this.menuItemConfig.Text = msl.Get_Message(14, sys.Is_ch());
			// 
			// menuItemConfigSave
			// 
			this.menuItemConfigSave.Index = 0;
			this.menuItemConfigSave.Text = msl.Get_Message(15, sys.Is_ch());
			this.menuItemConfigSave.Click += new System.EventHandler(this.OnConfigSave);
			// 
			// menuItemConfigOpen
			// 
			this.menuItemConfigOpen.Index = 1;
			this.menuItemConfigOpen.Text = msl.Get_Message(16, sys.Is_ch());
			this.menuItemConfigOpen.Click += new System.EventHandler(this.OnConfigOpen);
			// 
			// menuItemUpgrade
			// 
			this.menuItemUpgrade.Index = 2;
			this.menuItemUpgrade.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemFirmware});
			this.menuItemUpgrade.Text = msl.Get_Message(17, sys.Is_ch());
			// 
			// menuItemFirmware
			// 
			this.menuItemFirmware.Index = 0;
			this.menuItemFirmware.Text = msl.Get_Message(18, sys.Is_ch());
			this.menuItemFirmware.Click += new System.EventHandler(this.OnUpgradeFirmware);
			// 
			// menuItemMode
			// 
			this.menuItemMode.Index = 3;
			this.menuItemMode.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemOperation,
				this.menuItemDesign});
			this.menuItemMode.Text = msl.Get_Message(21, sys.Is_ch());
			// 
			// menuItemOperation
			// 
			this.menuItemOperation.Index = 0;
			this.menuItemOperation.RadioCheck = true;
			this.menuItemOperation.Text = msl.Get_Message(22, sys.Is_ch());
			this.menuItemOperation.Click += new System.EventHandler(this.OnModeOperation);
			// 
			// menuItemDesign
			// 
			this.menuItemDesign.Index = 1;
			this.menuItemDesign.RadioCheck = true;
			this.menuItemDesign.Text = msl.Get_Message(23, sys.Is_ch());
			this.menuItemDesign.Click += new System.EventHandler(this.OnModeDesign);
			// 
			// menuItemCAD
			// 
			this.menuItemCAD.Index = 4;
			this.menuItemCAD.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemCADNew,
				this.menuItemCADOpen,
				this.menuItemCADSave,
				this.menuItemCADSeparator,
				this.menuItemWndNew,
				this.menuItemWndPaste,
				this.menuItemShowAll,
				this.menuItemCloseAll});
			this.menuItemCAD.Text = msl.Get_Message(24, sys.Is_ch());
			// 
			// menuItemCADNew
			// 
			this.menuItemCADNew.Index = 0;
			this.menuItemCADNew.Text = msl.Get_Message(25, sys.Is_ch());
			this.menuItemCADNew.Click += new System.EventHandler(this.OnCADNew);
			// 
			// menuItemCADOpen
			// 
			this.menuItemCADOpen.Index = 1;
			this.menuItemCADOpen.Text = msl.Get_Message(26, sys.Is_ch());
			this.menuItemCADOpen.Click += new System.EventHandler(this.OnCADOpen);
			// 
			// menuItemCADSave
			// 
			this.menuItemCADSave.Index = 2;
			this.menuItemCADSave.Text = msl.Get_Message(27, sys.Is_ch());
			this.menuItemCADSave.Click += new System.EventHandler(this.OnCADSave);
			// 
			// menuItemCADSeparator
			// 
			this.menuItemCADSeparator.Index = 3;
			this.menuItemCADSeparator.Text = msl.Get_Message(28, sys.Is_ch());
			// 
			// menuItemWndNew
			// 
			this.menuItemWndNew.Index = 4;
			this.menuItemWndNew.Text = msl.Get_Message(29, sys.Is_ch());
			this.menuItemWndNew.Click += new System.EventHandler(this.OnWndNew);
			// 
			// menuItemWndPaste
			// 
			this.menuItemWndPaste.Index = 5;
			this.menuItemWndPaste.Text = msl.Get_Message(30, sys.Is_ch());
			this.menuItemWndPaste.Click += new System.EventHandler(this.OnWndPaste);
			// 
			// menuItemShowAll
			// 
			this.menuItemShowAll.Index = 6;
			this.menuItemShowAll.Text = msl.Get_Message(31, sys.Is_ch());
			this.menuItemShowAll.Click += new System.EventHandler(this.OnShowAll);
			// 
			// menuItemCloseAll
			// 
			this.menuItemCloseAll.Index = 7;
			this.menuItemCloseAll.Text = msl.Get_Message(32, sys.Is_ch());
			this.menuItemCloseAll.Click += new System.EventHandler(this.OnCloseAll);
			// 
			// menuItemLanguage
			// 
			this.menuItemLanguage.Index = 5;
			this.menuItemLanguage.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemEnglish,
				this.menuItemChinese});
			this.menuItemLanguage.Text = msl.Get_Message(36, sys.Is_ch());
			// 
			// menuItemEnglish
			// 
			this.menuItemEnglish.Index = 0;
			this.menuItemEnglish.RadioCheck = true;
			this.menuItemEnglish.Checked = !sys.Is_ch();
			this.menuItemEnglish.Text = msl.Get_Message(37, sys.Is_ch());
			this.menuItemEnglish.Click += new System.EventHandler(this.OnLanguageEnglish);
			// 
			// menuItemChinese
			// 
			this.menuItemChinese.Index = 1;
			this.menuItemChinese.RadioCheck = true;
			this.menuItemChinese.Checked = sys.Is_ch();
			this.menuItemChinese.Text = msl.Get_Message(38, sys.Is_ch());
			this.menuItemChinese.Click += new System.EventHandler(this.OnLanguageChinese);
			// 
			// menuItemHelp
			// 
			this.menuItemHelp.Index = 6;
			this.menuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemAbout});
			this.menuItemHelp.Text = msl.Get_Message(33, sys.Is_ch());
			// 
			// menuItemAbout
			// 
			this.menuItemAbout.Index = 0;
			this.menuItemAbout.Text = msl.Get_Message(35, sys.Is_ch());
			this.menuItemAbout.Click += new System.EventHandler(this.OnAbout);
			// 
			// timer
			// 
			this.timer.Interval = 500;
			this.timer.Tick += new System.EventHandler(this.OnTimer);
			// 
			// WndFrame
			// 
			this.ClientSize = new System.Drawing.Size(1016, 734);
			this.IsMdiContainer = true;
			this.Menu = this.mainMenu;
			this.Name = "WndFrame";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = Sys.strApp;
			this.Load += new System.EventHandler(this.OnLoad);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnClosing);
			this.ResumeLayout(false);

		}

		//
		// Frames to the devices
		//

		/// <summary>
		/// One frame of one group. A write carries nDat; a read leaves it out.
		/// </summary>
		public void Send(bool bWrite, string strMod, int nDev, int nIO, int nCh, int nAux, int nCol, int nDat)
		{
			FrameStart(bWrite, nDev);
			FrameGroup(bWrite, strMod, nIO, nCh, nAux, nCol, nDat);
			FrameEnd(nDev);
		}

		public void SendClear()
		{
			strSendMod.Clear();
			nSendArg.Clear();
		}

		public void SendAdd(string strMod, int nIO, int nCh, int nAux, int nCol, int nDat)
		{
			strSendMod.Add(strMod);
			nSendArg.Add(new int[] {nIO, nCh, nAux, nCol, nDat});
		}

		/// <summary>
		/// One frame holding every group gathered by SendAdd since SendClear.
		/// </summary>
		public void Send(int nDev, bool bWrite)
		{
			if (strSendMod.Count == 0)
			{
				return;
			}
			FrameStart(bWrite, nDev);
			for (int i = 0; i < strSendMod.Count; i++)
			{
				int[] n = (int[])nSendArg[i];
				FrameGroup(bWrite, (string)strSendMod[i], n[0], n[1], n[2], n[3], n[4]);
			}
			FrameEnd(nDev);
		}

		/// <summary>
		/// Sends every parameter of the device, one frame per channel. With bDownSync the frames
		/// go inside a Down Sync of a connected device, which blocks its windows until the device
		/// acknowledges the end.
		/// </summary>
		public void SendAll(int nDev, bool bDownSync)
		{
			int io, ch, i, nAux, nCount, nDat;
			string strTitle;
			bool bSync = bDownSync && port[nDev].bConnect;
			if (bSync)
			{
				port[nDev].DownSync(true);
			}
			for (io = 0; io < 2; io++)
			{
				if (io == 0)
				{
					nCount = doc.nDevChInCount[nDev];
				}
				else
				{
					nCount = doc.nDevChOutCount[nDev];
				}
				for (ch = 0; ch < nCount; ch++)
				{
					SendClear();
					for (i = 0; i < doc.dat[nDev, io, ch].strParam.Count; i++)
					{
						strTitle = doc.dat[nDev, io, ch].GetParamTitle(i);
						// Meters are read from the device, never written to it.
						if (strTitle == "Int_MTR0")
						{
							continue;
						}
						for (nAux = 0; nAux < doc.DatGetCount(strTitle, nDev, io, ch); nAux++)
						{
							nDat = doc.DatGet(strTitle, nDev, io, ch, nAux);
							if (nDat >= 0)
							{
								SendAdd(datInfo.GetModFromTitle(strTitle), io, ch, nAux, -1, nDat);
							}
						}
					}
					Send(nDev, true);
				}
			}
			SendClear();
			if (bSync)
			{
				port[nDev].DownSync(false);
			}
		}

		public void ReadMeter(int nDev)
		{
			Send(false, datInfo.GetModFromTitle("Int_MTR0"), nDev, -1, -1, -1, -1, -1);
		}

		/// <summary>
		/// 1, R or W, the device number as one digit.
		/// </summary>
		private void FrameStart(bool bWrite, int nDev)
		{
			nFrameSize = 0;
			nFrame[nFrameSize++] = Sys.nPortStartHeader;
			if (bWrite)
			{
				nFrame[nFrameSize++] = Sys.nPortWr;
			}
			else
			{
				nFrame[nFrameSize++] = Sys.nPortRd;
			}
			nFrame[nFrameSize++] = sys.ConvNumToAsc(nDev, 0);
		}

		/// <summary>
		/// 3..7 and the 4..8 module characters, then each target given (not negative) after its
		/// code, then for a write 16+(n-1), the n value digits and 31.
		/// </summary>
		private void FrameGroup(bool bWrite, string strMod, int nIO, int nCh, int nAux, int nCol, int nDat)
		{
			int i;
			nFrame[nFrameSize++] = (byte)(Sys.nPortCmdHeader + strMod.Length - 4);
			for (i = 0; i < strMod.Length; i++)
			{
				nFrame[nFrameSize++] = (byte)strMod[i];
			}
			FrameTarget(Sys.nPortTargetIOHeader, nIO);
			FrameTarget(Sys.nPortTargetChHeader, nCh);
			FrameTarget(Sys.nPortTargetAuxHeader, nAux);
			FrameTarget(Sys.nPortTargetColHeader, nCol);
			if (bWrite)
			{
				string str = sys.ConvNumToAscStr(nDat);
				nFrame[nFrameSize++] = (byte)(Sys.nPortDatHeader + str.Length - 1);
				for (i = 0; i < str.Length; i++)
				{
					nFrame[nFrameSize++] = (byte)str[i];
				}
				nFrame[nFrameSize++] = Sys.nPortProcHeader;
			}
		}

		private void FrameTarget(int nCode, int nTarget)
		{
			if (nTarget >= 0)
			{
				nFrame[nFrameSize++] = (byte)nCode;
				nFrame[nFrameSize++] = sys.ConvNumToAsc(nTarget, 0);
			}
		}

		/// <summary>
		/// The checksum digit of the byte sum so far, then 2. The port queues the frame; it drops
		/// it when the device is not connected.
		/// </summary>
		private void FrameEnd(int nDev)
		{
			byte nSum = 0;
			for (int i = 0; i < nFrameSize; i++)
			{
				nSum += nFrame[i];
			}
			nFrame[nFrameSize++] = sys.ConvNumToAsc(nSum, 0);
			nFrame[nFrameSize++] = Sys.nPortEndHeader;
			port[nDev].TxAdd(nFrame, nFrameSize);
		}

		//
		// Presets
		//

		/// <summary>
		/// Keeps one name character; ProgStore sends the name before the store.
		/// </summary>
		public void ProgName(int nDev, int i, int nCode)
		{
			nProgNameCode[nDev, i] = nCode;
		}

		public void ProgRecall(int nDev, int n)
		{
			doc.nProgNum[nDev] = n;
			WndStatus(nDev, "Preset Recall in Progress");
			Send(true, "%PR0", nDev, -1, -1, -1, -1, n);
		}

		public void ProgStore(int nDev, int n)
		{
			doc.nProgNum[nDev] = n;
			WndStatus(nDev, "Preset Store in Progress");
			SendClear();
			for (int i = 0; i < Sys.nProgNameLen; i++)
			{
				SendAdd("%PN0", 0, 0, i, 0, nProgNameCode[nDev, i]);
			}
			Send(nDev, true);
			SendClear();
			Send(true, "%PS0", nDev, -1, -1, -1, -1, n);
		}

		//
		// Windows
		//

		private bool WndShown(int i)
		{
			return wndUsr[i] != null && !wndUsr[i].IsDisposed && wndUsr[i].Visible;
		}

		/// <summary>
		/// WndUsr reads the window's controls and doc.bSetup when it is made, so a window is made
		/// anew after its layout or the mode changed.
		/// </summary>
		private void WndBuild(int i)
		{
			if (wndUsr[i] != null)
			{
				wndUsr[i].Dispose();
			}
			wndUsr[i] = new WndUsr(this, doc, sys, i);
		}

		private void WndOpen(int i, int nDev, int nIO, int nCh, int nAux)
		{
			if (wndUsr[i] == null || wndUsr[i].IsDisposed)
			{
				WndBuild(i);
			}
			wndUsr[i].Init(nDev, nIO, nCh, nAux);
			wndUsr[i].Show();
			wndUsr[i].BringToFront();
			wndUsr[i].ModCtlDatUpdate();
			WndTitle(i);
		}

		/// <summary>
		/// WndUsr makes its title as it paints. Under mono an MDI child's caption is drawn again
		/// only when its frame changes, so a changed title is shown by a resize to the same size.
		/// </summary>
		private void WndTitle(int i)
		{
			string str = wndUsr[i].Text;
			wndUsr[i].Refresh();
			if (wndUsr[i].Text != str)
			{
				wndUsr[i].Width += 1;
				wndUsr[i].Width -= 1;
			}
		}

		/// <summary>
		/// Closes every window, makes all anew and shows the device window of device 0.
		/// </summary>
		private void WndRebuild()
		{
			WndCloseAll();
			for (int i = 0; i < wndUsr.Length; i++)
			{
				if (wndUsr[i] != null)
				{
					wndUsr[i].Dispose();
					wndUsr[i] = null;
				}
			}
			for (int i = 0; i < doc.nWndCount; i++)
			{
				WndBuild(i);
			}
			WndDevOpen(0, true);
		}

		/// <summary>
		/// Remakes the windows that closing has disposed.
		/// </summary>
		private void WndRenew()
		{
			if (bWndCloseAll || IsDisposed)
			{
				return;
			}
			for (int i = 0; i < doc.nWndCount; i++)
			{
				if (wndUsr[i] == null || wndUsr[i].IsDisposed)
				{
					WndBuild(i);
				}
			}
		}

		public void WndShow(string strID, int nDev, int nIO, int nCh, int nAux, bool bToggle)
		{
			int i = doc.WndIdx("Str_ID", strID);
			if (i < 0 || bWndCloseAll)
			{
				return;
			}
			if (bToggle && WndShown(i))
			{
				wndUsr[i].Close();
				return;
			}
			WndOpen(i, nDev, nIO, nCh, nAux);
		}

		public void WndClose(string strID)
		{
			int i = doc.WndIdx("Str_ID", strID);
			if (i >= 0 && WndShown(i))
			{
				wndUsr[i].Close();
			}
		}

		/// <summary>
		/// Called by a window as it closes. The buttons that open it go back up. The window is
		/// disposed after this returns, so it is made anew afterwards.
		/// </summary>
		public void WndClosed(string strID)
		{
			for (int j = 0; j < doc.nWndCount; j++)
			{
				for (int k = 0; WndShown(j) && k < doc.WndCtlCount(j); k++)
				{
					if (wndUsr[j].modCtl[k] != null && doc.ctl[doc.wnd[j].nChildCtlID[k]].GetParamStr("Str_ChildID") == strID)
					{
						wndUsr[j].modCtl[k].SetDat(0);
					}
				}
			}
			if (IsHandleCreated)
			{
				BeginInvoke(new MethodInvoker(WndRenew));
			}
		}

		public void WndShowAll()
		{
			for (int i = 0; i < doc.nWndCount; i++)
			{
				if (!WndShown(i))
				{
					WndBuild(i);
					WndOpen(i, 0, 0, 0, 0);
				}
			}
		}

		public void WndCloseAll()
		{
			bWndCloseAll = true;
			for (int i = 0; i < doc.nWndCount; i++)
			{
				if (WndShown(i))
				{
					wndUsr[i].Close();
				}
			}
			bWndCloseAll = false;
		}

		public void WndDevOpen(int nDev, bool bOn)
		{
			if (bOn)
			{
				WndShow(Sys.strWndDev, nDev, 0, 0, 0, false);
			}
			else
			{
				WndClose(Sys.strWndDev);
			}
		}

		public void WndDatUpdateAll()
		{
			for (int i = 0; i < doc.nWndCount; i++)
			{
				if (WndShown(i))
				{
					wndUsr[i].ModCtlDatUpdate();
					WndTitle(i);
				}
			}
		}

		public void UpdateMeters()
		{
			for (int i = 0; i < doc.nWndCount; i++)
			{
				if (WndShown(i))
				{
					wndUsr[i].UpdateMeters();
				}
			}
		}

		public void Block(int nDev, bool bOn)
		{
			for (int i = 0; i < doc.nWndCount; i++)
			{
				if (wndUsr[i] != null && !wndUsr[i].IsDisposed)
				{
					wndUsr[i].Block(nDev, bOn);
					// What the device reported (channel counts, microphones, locks) decides which
					// controls its windows show.
					if (!bOn && wndUsr[i].nDev == nDev && WndShown(i))
					{
						wndUsr[i].ModCtlLoad();
					}
				}
			}
		}

		/// <summary>
		/// Stores the device's status line, shown by %V_STATUS labels and in the title. Ports call
		/// this from a socket callback too, so it moves to the window's thread.
		/// </summary>
		public void WndStatus(int nDev, string str)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new WndStatusHandler(WndStatus), new object[] {nDev, str});
				return;
			}
			doc.strStatus[nDev] = str;
			TitleUpdate();
			WndDatUpdateAll();
		}

		private void TitleUpdate()
		{
			string str = Sys.strApp + " ";
			if (doc.bPortConnect)
			{
				str += msl.Get_Message(53, sys.Is_ch());
			}
			else
			{
				str += msl.Get_Message(54, sys.Is_ch());
			}
			for (int dev = 0; dev < Sys.nDevMax; dev++)
			{
				if (doc.strStatus[dev] != null && doc.strStatus[dev] != "")
				{
					str = str + "  " + msl.Get_Message(57, sys.Is_ch()) + sys.NumToStr(dev + 1) + ": " + doc.strStatus[dev];
				}
			}
			Text = str;
		}

		public void OfflineMsgBox()
		{
			DlgMsgBox dlg = new DlgMsgBox(msl.Get_Message(48, sys.Is_ch()), "Message", Color.Blue, 0);
			dlg.ShowDialog();
		}

		public void RestartMsgBox()
		{
			DlgMsgBox dlg = new DlgMsgBox(msl.Get_Message(49, sys.Is_ch()), "Message", Color.Blue, 0);
			dlg.ShowDialog();
		}

		//
		// Events
		//

		private void OnLoad(object sender, EventArgs e)
		{
			WndDevOpen(0, true);
		}

		/// <summary>
		/// Up sync of each connected device once its link answers, again after a link error.
		/// </summary>
		private void OnTimer(object sender, EventArgs e)
		{
			for (int dev = 0; dev < Sys.nDevMax; dev++)
			{
				if (port[dev].bConnect && !port[dev].bCommError)
				{
					port[dev].UpSync(false);
				}
			}
		}

		private void OnClosing(object sender, FormClosingEventArgs e)
		{
			DlgMsgBox dlg = new DlgMsgBox(msl.Get_Message(45, sys.Is_ch()), "Confirm", Color.Blue, 1);
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				doc.config.SetParamRect(Config.strRectApp, Bounds);
				doc.XmlCADSave(true);
				doc.XmlConfigSave(true);
			}
			// The windows close with the frame and must not reopen the device window.
			bWndCloseAll = true;
		}

		/// <summary>
		/// The device's master password gives the master level, the factory password the factory
		/// level; the windows are made anew so that the locks of the new level apply.
		/// </summary>
		private void OnLogOn(object sender, EventArgs e)
		{
			DlgSetupLogon dlg = new DlgSetupLogon();
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				if (dlg.textBoxPassword.Text == doc.strDevMasterPassword)
				{
					doc.nSecurityLevel = Sys.nSecurityMaster;
				}
				else if (dlg.textBoxPassword.Text == Sys.strFactoryPassword)
				{
					doc.nSecurityLevel = Sys.nSecurityFactory;
				}
				else
				{
					DlgMsgBox dlgMsgBox = new DlgMsgBox(msl.Get_Message(43, sys.Is_ch()), "Error", Color.Red, 0);
					dlgMsgBox.ShowDialog();
					return;
				}
				WndRebuild();
			}
		}

		private void OnFileView(object sender, EventArgs e)
		{
			doc.XmlFileView();
		}

		/// <summary>
		/// The connection of each device, kept in the config; it takes effect at the next start.
		/// </summary>
		private void OnPortConnection(object sender, EventArgs e)
		{
			int i, j;
			string[] strIP = new string[] {Config.strCommIP1, Config.strCommIP2, Config.strCommIP3, Config.strCommIP4};
			DlgSetupConnect2 dlg = new DlgSetupConnect2();
			// Ports named COM1..COM256 are available; other names are not in the list.
			string[] strPorts = SerialPort.GetPortNames();
			for (i = 0; i < strPorts.Length; i++)
			{
				if (sys.SubString(strPorts[i], 0, 3) == "COM")
				{
					j = sys.StrToInt32(sys.SubString(strPorts[i], 3, -1));
					if (j >= 1 && j <= Sys.nCommPortMax)
					{
						dlg.bComPortAvailable[j - 1] = true;
					}
				}
			}
			for (i = 0; i < Sys.nDevMax; i++)
			{
				dlg.nPort[i] = doc.config.GetParamInt(Config.strCommPort, i);
				dlg.bOnline[i] = doc.config.GetParamInt(Config.strCommOnline, i) != 0;
				for (j = 0; j < 4; j++)
				{
					dlg.nIP[i, j] = doc.config.GetParamInt(strIP[j], i);
				}
			}
			dlg.nType = doc.config.GetParamInt(Config.strCommType);
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				for (i = 0; i < Sys.nDevMax; i++)
				{
					doc.config.SetParamInt(Config.strCommPort, dlg.nPort[i], i);
					doc.config.SetParamInt(Config.strCommOnline, dlg.bOnline[i] ? 1 : 0, i);
					for (j = 0; j < 4; j++)
					{
						doc.config.SetParamInt(strIP[j], dlg.nIP[i, j], i);
					}
				}
				doc.config.SetParamInt(Config.strCommType, dlg.nType);
				RestartMsgBox();
			}
		}

		private void OnSynchronize(object sender, EventArgs e)
		{
			bool bSync = false;
			for (int dev = 0; dev < Sys.nDevMax; dev++)
			{
				if (port[dev].bConnect)
				{
					port[dev].UpSync(true);
					bSync = true;
				}
			}
			if (!bSync)
			{
				OfflineMsgBox();
			}
		}

		private void OnConfigSave(object sender, EventArgs e)
		{
			doc.XmlConfigSave(false);
		}

		private void OnConfigOpen(object sender, EventArgs e)
		{
			doc.XmlConfigOpen(false);
		}

		private void OnUpgradeFirmware(object sender, EventArgs e)
		{
			if (!port[0].bConnect)
			{
				OfflineMsgBox();
				return;
			}
			DlgMsgBox dlg = new DlgMsgBox(msl.Get_Message(47, sys.Is_ch()), "Confirm", Color.Red, 1);
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				OpenFileDialog dlgOpen = new OpenFileDialog();
				dlgOpen.Filter = "All files (*.*)|*.*";
				if (dlgOpen.ShowDialog() == DialogResult.OK)
				{
					port[0].Upgrade(dlgOpen.FileName);
				}
			}
		}

		private void OnModeOperation(object sender, EventArgs e)
		{
			ModeSet(false);
		}

		private void OnModeDesign(object sender, EventArgs e)
		{
			ModeSet(true);
		}

		private void ModeSet(bool bSetup)
		{
			doc.bSetup = bSetup;
			menuItemOperation.Checked = !bSetup;
			menuItemDesign.Checked = bSetup;
			WndRebuild();
		}

		private void OnCADNew(object sender, EventArgs e)
		{
			DlgMsgBox dlg = new DlgMsgBox(msl.Get_Message(42, sys.Is_ch()), "Confirm", Color.Red, 1);
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				WndCloseAll();
				for (int i = 0; i < doc.wnd.Length; i++)
				{
					doc.wnd[i].Init(i);
				}
				doc.nWndCount = 0;
				WndRebuild();
			}
		}

		private void OnCADOpen(object sender, EventArgs e)
		{
			WndCloseAll();
			doc.XmlCADOpen(false);
			WndRebuild();
		}

		private void OnCADSave(object sender, EventArgs e)
		{
			doc.XmlCADSave(false);
		}

		private void OnWndNew(object sender, EventArgs e)
		{
			if (doc.bSetup)
			{
				if (doc.WndNew())
				{
					WndBuild(doc.nWndCount - 1);
					WndOpen(doc.nWndCount - 1, 0, 0, 0, 0);
				}
			}
		}

		/// <summary>
		/// A window copied by WndUsr.WndCopy: a flat list in which each control's type is followed
		/// by its "Title:value" entries. It becomes a new window with the same controls.
		/// </summary>
		private void OnWndPaste(object sender, EventArgs e)
		{
			if (doc.bSetup)
			{
				try
				{
					IDataObject data = Clipboard.GetDataObject();
					ArrayList str = (ArrayList) data.GetData("DSP");
					// An empty or foreign clipboard fails here and lands in the catch.
					if (ctlInfo.StrTypeValid((string)str[0]) && doc.WndNew())
					{
						int nWnd = doc.nWndCount - 1;
						for (int i = 0; i < str.Count; i++)
						{
							string s = (string)str[i];
							if (ctlInfo.StrTypeValid(s))
							{
								doc.CtlNew(nWnd, s);
							}
							else
							{
								int n = s.LastIndexOf(':');
								doc.ctl[doc.CtlCount() - 1].SetParamRaw(s.Substring(0, n), s.Substring(n + 1));
							}
						}
						WndBuild(nWnd);
						WndOpen(nWnd, 0, 0, 0, 0);
					}
				}
				catch (Exception)
				{
					DlgMsgBox dlg = new DlgMsgBox(msl.Get_Message(40, sys.Is_ch()), "Error", Color.Red, 0);
					dlg.ShowDialog();
				}
			}
		}

		private void OnShowAll(object sender, EventArgs e)
		{
			WndShowAll();
		}

		private void OnCloseAll(object sender, EventArgs e)
		{
			WndCloseAll();
		}

		private void OnLanguageEnglish(object sender, EventArgs e)
		{
			Language language = new Language();
			language.SetLanguageEn();
			RestartMsgBox();
		}

		private void OnLanguageChinese(object sender, EventArgs e)
		{
			Language language = new Language();
			language.SetLanguageCh();
			RestartMsgBox();
		}

		private void OnAbout(object sender, EventArgs e)
		{
			DlgAbout dlg = new DlgAbout(doc, sys);
			dlg.ShowDialog();
		}
	}
}
