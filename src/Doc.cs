/*
 * Holds the program's editable state and moves it between memory and XML files: per-device channel
 * data in dat, module definitions in mod, design windows and their controls in wnd and ctl, and
 * the config settings. Each Open method streams through an XmlTextReader and keeps strFolder as
 * the stack of element names from the root down; entering an element on a known path arms a flag,
 * and the next text node is stored into the matching parameter. Each Save method seeds a Root
 * document, adds Format and Version, nests the data beneath and writes it with single-quoted
 * attributes. XmlModulesOpen has to run before data is loaded or edited, because ModIdx searches
 * only loaded modules and the data readers and DatSet skip titles whose module it cannot find.
 * DatGetUsr, DatGetStr and the string DatSet convert between stored step numbers and user values
 * using each module's up to three linear sections.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Collections;

namespace XConsole
{
    public class Doc
    {
        /// <summary>
        /// Shared helper for substrings, number and string conversion and the expected XML element
        /// paths; set once by the constructor and used by almost every method.
        /// </summary>
        private Sys sys;

        /// <summary>
        /// Owning frame; DatSet calls its Send to pass stored values on, for the edited channel and
        /// for linked ones, when bCommOut is true.
        /// </summary>
        private WndFrame wndFrame;

        /// <summary>
        /// Maps a parameter title to the name of its module through GetModFromTitle; that module
        /// name is then looked up in mod with ModIdx.
        /// </summary>
        private DatInfo datInfo = new DatInfo();

        /// <summary>
        /// Used by XmlCADOpen to accept only element names that StrTypeValid recognizes as control
        /// types.
        /// </summary>
        private CtlInfo ctlInfo = new CtlInfo();

        /// <summary>
        /// Supplies the maximum input and output counts the constructor gives devices when
        /// sys.isConnect is false.
        /// </summary>
        private Language lang = new Language();

        public string strDevVer;

        public Color colorBack = Color.DarkGray;

        /// <summary>
        /// Application settings, loaded by XmlConfigOpen and written by XmlConfigSave; DatSet also
        /// reads the link definitions from it, one entry per link index.
        /// </summary>
        public Config config = new Config();

        /// <summary>
        /// Fixed pool of controls shared by all windows. The live ones are slots 0 to CtlCount() -
        /// 1, and the ids in each window's nChildCtlID index into this array.
        /// </summary>
        public Ctl[] ctl = new Ctl[Sys.nCtlMax];

        /// <summary>
        /// Fixed pool of windows; only the first nWndCount are live. WndNew reinitializes the next
        /// slot and WndDelete shifts later windows down to close a gap.
        /// </summary>
        public Wnd[] wnd = new Wnd[Sys.nWndMax];

        /// <summary>
        /// Module definitions read by XmlModulesOpen; only the first nModCount take part in ModIdx
        /// lookups.
        /// </summary>
        public Mod[] mod = new Mod[Sys.nModMax];

        /// <summary>
        /// Count of live windows. CtlCount sums the child lists of this many windows, so setting it
        /// to zero also brings the control count to zero.
        /// </summary>
        public int nWndCount = 0;

        public int nModCount = 0;

        public bool bSetup = false;

        public int nSecurityLevel = 0;

        public string[] strStatus = new string[Sys.nDevMax];

        /// <summary>
        /// Which input channels XmlDatSave writes when bAll is false; indexed by channel alone, so
        /// the same choice applies to whichever device is saved.
        /// </summary>
        public bool[] bSaveIn = new bool[Sys.nChMax];

        /// <summary>
        /// The same choice for output channels.
        /// </summary>
        public bool[] bSaveOut = new bool[Sys.nChMax];

        /// <summary>
        /// This flag and the bSave flags after it each select one parameter group for a partial
        /// XmlDatSave; the groups are matched by title prefix or exact title in that method.
        /// </summary>
        public bool bSaveMute = false;

        public bool bSaveGain = false;

        public bool bSavePol = false;

        public bool bSaveDelay = false;

        public bool bSaveEQ = false;

        public bool bSaveGEQ = false;

        public bool bSaveXOver = false;

        public bool bSaveComp = false;

        public bool bSaveLimit = false;

        public bool bSaveMix = false;

        /// <summary>
        /// Channel data indexed by device, then 0 for inputs or 1 for outputs, then channel. The
        /// constructor fills every cell, so callers can index any valid slot without a null check.
        /// </summary>
        public Dat[,,] dat = new Dat[Sys.nDevMax, 2, Sys.nChMax]; 

        /// <summary>
        /// Cleared after a data file for the device is read without error or saved.
        /// </summary>
        public bool[] bProg = new bool[Sys.nDevMax];

        /// <summary>
        /// Current program of each device; ProgName gives an empty name when this is not below
        /// Sys.nProgMax.
        /// </summary>
        public int[] nProgNum = new int[Sys.nDevMax];

        /// <summary>
        /// Set by DatSet on any store to a known module, including the string and name stores that
        /// route through it.
        /// </summary>
        public bool[] bProgModified = new bool[Sys.nDevMax];

        /// <summary>
        /// File name without its folder, set after a data file is read or saved for the device.
        /// </summary>
        public string[] strFileName = new string[Sys.nDevMax];

        /// <summary>
        /// Product code per device, set to XD by the constructor; ProductRack and ProductHigh test
        /// it, and ProductHigh changes the step limit ModDatMax gives DLY3.
        /// </summary>
        public string[] strProduct = new string[Sys.nDevMax];

        public string strCompany = "";

        public bool bGraphPlotPEQ = true;

        public bool bGraphPlotGEQ = true;

        public bool bGraphPlotMag = true;

        public bool bGraphPlotPhase = false;

        public bool[] bGraphPlotCh = new bool[Sys.nChMax];

        public string[] strLinkName = new string[Sys.nLinkMax];

        public int[] nLinkIO = new int[Sys.nLinkMax];

        public int[,] nLinkDev = new int[Sys.nLinkMax, Sys.nLinkGrpMax];

        public int[,] nLinkCh = new int[Sys.nLinkMax, Sys.nLinkGrpMax];

        public string[] strDevProductName = new string[Sys.nDevMax];

        public string[] strDevName = new string[Sys.nDevMax];

        /// <summary>
        /// Program names per device, 31 slots each; XmlPackedDataSave builds preset file and
        /// element names from them and ProgName reads the current one.
        /// </summary>
        public string[,] strDevProgName = new string[Sys.nDevMax, 31];

        public string strDevMasterPassword = "\u0002";

        /// <summary>
        /// Input channel count per device; XmlDatSave and XmlPackedDataSave write only channels
        /// below this count.
        /// </summary>
        public int[] nDevChInCount = new int[Sys.nDevMax];

        /// <summary>
        /// Output channel count per device, used the same way for output channels.
        /// </summary>
        public int[] nDevChOutCount = new int[Sys.nDevMax];

        /// <summary>
        /// Sampling setting per device; ModDatMin reads the _96 minimum for sampling-aware modules
        /// when this is 1, which the constructor sets.
        /// </summary>
        public int[] nDevSampling = new int[Sys.nDevMax];

        /// <summary>
        /// Network settings are held as four-element arrays, one value per address octet.
        /// </summary>
        public int[] nDevIP = new int[4];

        public int[] nDevGateway = new int[4];

        public int[] nDevSubnet = new int[4];

        public int nDevNetworkID = 0;

        public int[] nDevOemProgNum = new int[Sys.nDevMax];

        public int[,] nDevLock = new int[Sys.nDevMax, Sys.nLockDevMax];

        public bool[] bDevMicExist = new bool[Sys.nDevMax];

        /// <summary>
        /// Microphone enable and phantom flags per device and channel, all false after
        /// construction.
        /// </summary>
        public bool[,] bDevMicEnable = new bool[Sys.nDevMax, Sys.nChMax];

        public bool[,] bDevMicPhantom = new bool[Sys.nDevMax, Sys.nChMax];

        public bool bPortConnect = false;

        public bool[] bUpsyncPass = new bool[Sys.nDevMax];

        /// <summary>
        /// Full path of the last data file XmlDatOpen read with a valid format.
        /// </summary>
        public string strXmlFileName = "";

        /// <summary>
        /// Text after the first underscore of the preset element XmlPackedDataOpen matched last, or
        /// empty when that name had no underscore.
        /// </summary>
        public string strDownloadPresetFileName = "";

        /// <summary>
        /// Panel address in the same four-octet form, given a default by the constructor.
        /// </summary>
        public int[] nXPanelIP = new int[4];

        /// <summary>
        /// Sets per-device defaults and allocates every Dat, Wnd, Ctl and Mod slot once, so later
        /// code reinitializes slots instead of creating them. Window and module counts stay zero
        /// until WndNew and ModNew run.
        /// </summary>
        public Doc(WndFrame _wndFrame, Sys _sys)
        {
            wndFrame = _wndFrame;
            sys = _sys;
            // Config is initialized first so its parameters exist before a configuration file is
            // read into it.
            config.Init();
            for (int dev = 0; dev < Sys.nDevMax; dev++)
            {
                nDevSampling[dev] = 1;
                bProg[dev] = false;
                bDevMicExist[dev] = false;
                strProduct[dev] = "XD";
                // Program names start empty rather than null, so ProgName and the preset names
                // built in XmlPackedDataSave get a string.
                for (int progid = 0; progid < 31; progid++) strDevProgName[dev, progid] = "";
                for (int devparamid = 0; devparamid < Sys.nLockDevMax; devparamid++) nDevLock[dev, devparamid] = 0; 
                for (int ch = 0; ch < Sys.nChMax; ch++)
                {
                    bDevMicEnable[dev, ch] = false;
                    bDevMicPhantom[dev, ch] = false;
                }
                for (int io = 0; io < 2; io++)
                {
                    for (int ch = 0; ch < Sys.nChMax; ch++)
                    {
                        // Each Dat is created before Init is called on it, since a new array holds
                        // only nulls.
                        dat[dev, io, ch] = new Dat();
                        if (io == 0) dat[dev, io, ch].Init(false); else dat[dev, io, ch].Init(true);
                    }
                }
            }
            // Only the first eight devices get channel counts here; higher devices keep zero, so
            // saves write no channel groups for them until their counts are changed.
            for (int dev = 0; dev < 8; dev++)
            {
                // With no connection the maximum counts from lang are used; with one, the device
                // starts at two inputs and four outputs.
                if (!sys.isConnect)
                {
                    nDevChInCount[dev] = lang.GetInCountMax();
                    nDevChOutCount[dev] = lang.GetOutCountMax();
                }
                else
                {
                    nDevChInCount[dev] = 2;
                    nDevChOutCount[dev] = 4;
                }
            }
            // Every pool slot is created here once; WndNew, CtlNew and ModNew later call Init on
            // an existing slot.
            for (int i = 0; i < Sys.nWndMax; i++) wnd[i] = new Wnd();
            for (int i = 0; i < Sys.nCtlMax; i++) ctl[i] = new Ctl();
            for (int i = 0; i < Sys.nModMax; i++) mod[i] = new Mod();

            nXPanelIP[0] = 192;
            nXPanelIP[1] = 168;
            nXPanelIP[2] = 1;
            nXPanelIP[3] = 1;
        }

        /// <summary>
        /// Lets the user pick a data file and hands it to an external browser process for viewing;
        /// nothing is parsed or loaded into the document.
        /// </summary>
        public void XmlFileView()
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Data files (*.xdat)|*.xdat";
            if (dlg.ShowDialog() == DialogResult.OK) System.Diagnostics.Process.Start("IExplore.exe", dlg.FileName);
        }
        
        /// <summary>
        /// Compares the first nLevel names of the current element path with an expected path. For
        /// example, the path Root, Audio, In1 against Root, Audio with nLevel 2 is true, while a
        /// path with fewer than nLevel names gives false. With nLevel 0 the loop is skipped and the
        /// result is true.
        /// </summary>
        public bool XmlFolderMatch(ArrayList strMatch1, String[] strMatch2, int nLevel)
        {
            if (strMatch1.Count >= nLevel && strMatch2.Length >= nLevel)
            {
                for (int i = 0; i < nLevel; i++)
                {
                    if (strMatch2[i] != (String)strMatch1[i]) return false;
                }
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Creates a child element, appends it to parent and sets its text; the returned element
        /// lets callers nest further children. CreateElement throws XmlException when strElem is
        /// not a valid XML name, so parameter titles and preset names written through here must be
        /// valid names.
        /// </summary>
        public XmlElement XmlCreateElement(XmlDocument doc, string strElem, string strValue, XmlElement parent)
        {
            XmlElement elem = doc.CreateElement(strElem);
            parent.AppendChild(elem);
            elem.InnerText = strValue;
            return elem;
        }

        /// <summary>
        /// Reads configuration values into config, from the fixed startup file or from a file the
        /// user picks. Returns false on a cancelled dialog, on a read error, or when the Format
        /// text is not XConfig.
        /// </summary>
        public bool XmlConfigOpen(bool bStartup)
        {
            int idx = -1;
            String strText, strFilename;
            // bFolderEnter is true only between a start tag and the next node, so the path checks
            // below arm a flag once per entered element, and the following text node consumes that
            // flag.
            bool bFolderEnter = false;
            bool bFormatEnter = false;
            bool bVersionEnter = false;
            bool bFormatValid = false;
            bool bVersionValid = false;
            bool bContentEnter = false;
            XmlTextReader xrd = null;
            ArrayList strFolder = new ArrayList();

            if (!bStartup)
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Filter = "Configuration files (*.xcfg)|*.xcfg";
                if (dlg.ShowDialog() == DialogResult.OK) strFilename = dlg.FileName; 
                else return false;
            }
            else strFilename = Application.StartupPath + "\\XStartup.xcfg";

            xrd = new XmlTextReader(strFilename);
            // WhitespaceHandling.None keeps indentation out of the node stream, so the first text
            // node after a start tag is the element's value.
            xrd.WhitespaceHandling = WhitespaceHandling.None;
            try
            {
                while (xrd.Read())
                {
                    // Element pushes its name onto strFolder and EndElement pops it, so strFolder
                    // tracks the path from the root to the current element.
                    if (xrd.NodeType == XmlNodeType.Element)
                    {
                        bFolderEnter = true;
                        strFolder.Add(xrd.Name);
                    }
                    else if (xrd.NodeType == XmlNodeType.Text)
                    {
                        strText = xrd.Value;
                        if (bFormatEnter)
                        {
                            // The Format element must hold exactly the text XmlConfigSave writes.
                            if (strText == "XConfig") bFormatValid = true;
                            bFormatEnter = false;
                        }
                        if (bVersionEnter)
                        {
                            if (strText == Sys.strAppVersion) bVersionValid = true;
                            bVersionEnter = false;
                        }
                        if (bContentEnter)
                        {
                            // idx was chosen when the parameter element was entered; clearing the
                            // flag after storing keeps a later text node from being taken for the
                            // same parameter.
                            config.SetParamRaw(idx, strText);
                            bContentEnter = false;
                        }
                    }
                    else if (xrd.NodeType == XmlNodeType.EndElement)
                    {
                        // Closing an element drops any armed content flag, so a parameter with no
                        // text leaves nothing pending for the next element.
                        bFolderEnter = false;
                        bContentEnter = false;
                        strFolder.RemoveAt(strFolder.Count - 1);
                    }
                    // Format and Version are direct children of the root, at depth two.
                    if (strFolder.Count == 2)
                    {
                        if (bFolderEnter && XmlFolderMatch(strFolder, sys.strXmlFolderFormat, 2)) bFormatEnter = true;
                    }
                    if (strFolder.Count == 2)
                    {
                        if (bFolderEnter && XmlFolderMatch(strFolder, sys.strXmlFolderVersion, 2)) bVersionEnter = true;
                    }
                    else if (strFolder.Count == 3)
                    {
                        // At depth three under the system path the third name is a parameter
                        // title; titles config does not know give a negative index and are
                        // skipped.
                        if (bFolderEnter && XmlFolderMatch(strFolder, sys.strXmlFolderSys, 2))
                        {
                            if ((idx = config.GetParamIdx((string)strFolder[2])) >= 0) bContentEnter = true;
                        }
                    }
                }
            }
            catch
            {
                // Any exception while reading shows an error and returns false; values stored
                // before the failure stay in config.
                DlgMsgBox dlgMsgBox = new DlgMsgBox("Configuration File Error", "Error", Color.Red, 0);
                dlgMsgBox.ShowDialog();
                return false;
            }
            finally
            {
                // The reader is closed on every exit from the try, including the early return in
                // the catch.
                if (xrd != null) xrd.Close();
            }
            bVersionValid = true;   //no version checking for now
            // Parameter values are applied as they are read, so they are already in config even
            // when the Format check fails here.
            if (!bFormatValid || !bVersionValid)
            {
                DlgMsgBox dlgMsgBox = new DlgMsgBox("Configuration File Error", "Error", Color.Red, 0);
                dlgMsgBox.ShowDialog();
            }
            return bFormatValid;
        }

        /// <summary>
        /// Writes config under Root as Format, Version and a System element holding one child per
        /// parameter, named by its title and carrying its raw value. bAuto writes the startup file
        /// without asking; otherwise a cancelled dialog writes nothing.
        /// </summary>
        public void XmlConfigSave(bool bAuto)
        {
            int i;
            String strFilename;
            XmlElement root;
            XmlDocument doc = new XmlDocument();
            XmlTextWriter xwt;

            if (!bAuto)
            {
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.Filter = "Configuration files (*.xcfg)|*.xcfg";
                if (dlg.ShowDialog() == DialogResult.OK) strFilename = dlg.FileName; 
                else return;
            }
            else strFilename = Application.StartupPath + "\\XStartup.xcfg";

            xwt = new XmlTextWriter(strFilename, null);
            xwt.Formatting = Formatting.Indented;
            xwt.QuoteChar = '\'';

            // The document is seeded from a string so Root carries its xmlns:id declaration; the
            // children follow in the order XmlConfigOpen looks for them.
            string strContent = "<Root xmlns:id='XConfig_v1.00'></Root>";
            doc.Load(new StringReader(strContent));
            XmlCreateElement(doc, "Format", "XConfig", doc.DocumentElement);
            XmlCreateElement(doc, "Version", Sys.strAppVersion, doc.DocumentElement);
            root = XmlCreateElement(doc, "System", "", doc.DocumentElement);
            for (i = 0; i < config.strParam.Count; i++) XmlCreateElement(doc, config.GetParamTitle(i), config.GetParamRaw(i), root);
            // Save writes the document through the writer; Close then flushes and releases the
            // file.
            doc.Save(xwt);
            xwt.Close();
        }

        /// <summary>
        /// Loads a data file into the channels of device nDev. With bStartup the fixed startup file
        /// is read and strFile is ignored; otherwise an empty strFile opens a dialog. Nothing is
        /// cleared first, so parameters absent from the file keep their current values.
        /// </summary>
        public bool XmlDatOpen(int nDev, bool bStartup, string strFile)
        {
            int idx = -1, io = 0, ch = 0;
            String strText;
            bool bFolderEnter = false;
            bool bFormatEnter = false;
            bool bVersionEnter = false;
            bool bFormatValid = false;
            bool bVersionValid = false;
            bool bContentEnter = false;
            XmlTextReader xrd = null;
            ArrayList strFolder = new ArrayList();

            if (!bStartup)
            {
                if (strFile == "")
                {
                    OpenFileDialog dlg = new OpenFileDialog();
                    dlg.Filter = "Data files (*.xdat)|*.xdat";
                    if (dlg.ShowDialog() == DialogResult.OK) strFile = dlg.FileName; 
                    else return false;
                }
            }
            else
            {
                strFile = Application.StartupPath + "\\XStartup.xdat";
            }

            xrd = new XmlTextReader(strFile);
            xrd.WhitespaceHandling = WhitespaceHandling.None;
            try
            {
                while (xrd.Read())
                {
                    if (xrd.NodeType == XmlNodeType.Element)
                    {
                        bFolderEnter = true;
                        strFolder.Add(xrd.Name);
                    }
                    else if (xrd.NodeType == XmlNodeType.Text)
                    {
                        strText = xrd.Value;
                        if (bFormatEnter)
                        {
                            // Unlike the exact comparison in XmlPackedDataOpen, this compares only
                            // the leading part sys.SubString returns, so Format text that starts
                            // with XData passes.
                            if (sys.SubString(strText, 0, 5) == "XData") 
                            {
                                bFormatValid = true;
                            }
                            bFormatEnter = false;
                        }
                        if (bContentEnter)
                        {
                            // Stores into the channel and index picked when the parameter element
                            // was entered.
                            dat[nDev, io, ch].SetParamRaw(idx, strText);
                            bContentEnter = false;
                        }
                    }
                    else if (xrd.NodeType == XmlNodeType.EndElement)
                    {
                        bFolderEnter = false;
                        bContentEnter = false;
                        strFolder.RemoveAt(strFolder.Count - 1);
                    }
                    if (strFolder.Count == 2)
                    {
                        if (bFolderEnter && XmlFolderMatch(strFolder, sys.strXmlFolderFormat, 2)) bFormatEnter = true;
                    }
                    if (strFolder.Count == 2)
                    {
                        if (bFolderEnter && XmlFolderMatch(strFolder, sys.strXmlFolderVersion, 2)) bVersionEnter = true;
                    }
                    else if (strFolder.Count == 4)
                    {
                        if (bFolderEnter && XmlFolderMatch(strFolder, sys.strXmlFolderAudio, 2))
                        {
                            if (((string)strFolder[2]).Length >= 3 && sys.SubString((String)strFolder[2], 0, 2) == "In")
                            {
                                io = 0;
                                ch = sys.StrToInt32(sys.SubString((String)strFolder[2], 2, -1)) - 1;
                                // Only parameters whose module, cut to its first four characters,
                                // is loaded in mod are taken. A known module's title that the
                                // channel lacks is appended as the title followed by a colon,
                                // giving SetParamRaw a slot to fill.
                                if (ModIdx(sys.SubString(datInfo.GetModFromTitle((string)strFolder[3]), 0, 4)) >= 0)
                                {
                                    if ((idx = dat[nDev, io, ch].GetParamIdx((string)strFolder[3])) < 0)
                                    {
                                        dat[nDev, io, ch].strParam.Add((string)strFolder[3] + ":");
                                        idx = dat[nDev, io, ch].strParam.Count - 1;
                                    }
                                    bContentEnter = true;
                                }  
                            }
                            if (((string)strFolder[2]).Length >= 4 && sys.SubString((String)strFolder[2], 0, 3) == "Out")
                            {
                                io = 1;
                                ch = sys.StrToInt32(sys.SubString((String)strFolder[2], 3, -1)) - 1;
                                if (ModIdx(sys.SubString(datInfo.GetModFromTitle((string)strFolder[3]), 0, 4)) >= 0)
                                {
                                    if ((idx = dat[nDev, io, ch].GetParamIdx((string)strFolder[3])) < 0)
                                    {
                                        dat[nDev, io, ch].strParam.Add((string)strFolder[3] + ":");
                                        idx = dat[nDev, io, ch].strParam.Count - 1;
                                    }
                                    bContentEnter = true;
                                }  
                            }
                        }
                    }
                }
            }
            catch
            {
                // A read error returns false with no file name recorded; channels already filled
                // keep the values read so far.
                DlgMsgBox dlgMsgBox = new DlgMsgBox("Data File Error", "Error", Color.Red, 0);
                dlgMsgBox.ShowDialog();
                return false;
            }
            finally
            {
                if (xrd != null) xrd.Close();
            }

            // Without a separator LastIndexOfAny gives -1, so the whole string becomes the file
            // name. The name and bProg are set even when the format check below fails;
            // strXmlFileName changes only on success.
            int idirection = strFile.LastIndexOfAny(new char[] { '\\', '/' });
            strFileName[nDev] = sys.SubString(strFile, idirection + 1, -1);
            bProg[nDev] = false;
            bVersionValid = true;       //no version checking for now
            if (!bFormatValid || !bVersionValid)
            {
                DlgMsgBox dlgMsgBox = new DlgMsgBox("Data File Error", "Error", Color.Red, 0);
                dlgMsgBox.ShowDialog();
            }
            if (bFormatValid && bVersionValid)
            {
                strXmlFileName = strFile;
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Writes the channels of device nDev to strFile, or to a file picked in a dialog when
        /// strFile is empty. With bAll each channel below the device's counts and each of its
        /// parameters is written; otherwise only channels flagged in bSaveIn or bSaveOut, and in
        /// them only parameters of the selected groups. The file name is recorded and bProg cleared
        /// afterwards.
        /// </summary>
        public void XmlDatSave(int nDev, string strFile, bool bAll)
        {
            int ch, i;
            String strTitle;
            XmlElement root, group;
            XmlDocument doc = new XmlDocument();
            XmlTextWriter xwt;

            if (strFile == "")
            {
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.Filter = "Data files (*.xdat)|*.xdat";
                if (dlg.ShowDialog() == DialogResult.OK) strFile = dlg.FileName;
                else return;
            }

            xwt = new XmlTextWriter(strFile, null);
            xwt.Formatting = Formatting.Indented;
            xwt.QuoteChar = '\'';

            string strContent = "<Root xmlns:id='XData_v1.00'></Root>";
            doc.Load(new StringReader(strContent));
            XmlCreateElement(doc, "Format", "XData", doc.DocumentElement);
            XmlCreateElement(doc, "Version", Sys.strAppVersion, doc.DocumentElement);
            root = XmlCreateElement(doc, "Audio", "", doc.DocumentElement);
            for (ch = 0; ch < nDevChInCount[nDev]; ch++)
            {
                if (bAll || bSaveIn[ch])
                {
                    // Group elements are named In plus the one-based channel number, which
                    // XmlDatOpen turns back into a zero-based index.
                    group = XmlCreateElement(doc, "In" + sys.NumToStr(ch + 1), "", root);
                    for (i = 0; i < dat[nDev, 0, ch].strParam.Count; i++)
                    {
                        strTitle = dat[nDev, 0, ch].GetParamTitle(i);
                        // Each bracketed term is true when its group is unselected or the title is
                        // outside it, so the conjunction is true only for titles in no selected
                        // group and its negation keeps titles in at least one. With only bSaveGain
                        // set, Int_LVL0 makes the gain term false and is written; Int_MUT0 leaves
                        // every term true and is skipped. With no group selected and bAll false,
                        // the channel element is written empty.
                        if (bAll || !((!bSaveMute || sys.SubString(strTitle, 0, 7) != "Int_MUT") &&
                            (!bSaveGain || sys.SubString(strTitle, 0, 7) != "Int_LVL") &&
                            (!bSavePol || sys.SubString(strTitle, 0, 7) != "Int_POL") &&
                            (!bSaveDelay || sys.SubString(strTitle, 0, 7) != "Int_DLY") &&
                            (!bSaveEQ || (strTitle != "Int_EQT0" && strTitle != "Int_EQL0" && strTitle != "Int_EQF0" && strTitle != "Int_EQB0"
                            && strTitle != "Int_EQb0"))
                            && (!bSaveGEQ || (strTitle != "Int_EQL1" && strTitle != "Int_EQb1"))
                            && (!bSaveXOver || sys.SubString(strTitle, 0, 5) != "Int_X")
                            && (!bSaveComp || sys.SubString(strTitle, 0, 6) != "Int_CM")
                            && (!bSaveLimit || sys.SubString(strTitle, 0, 6) != "Int_LM")
                            && (!bSaveMix || sys.SubString(strTitle, 0, 7) != "Int_MIX")))
                        {
                            XmlCreateElement(doc, strTitle, dat[nDev, 0, ch].GetParamRaw(i), group);
                        }
                    }
                }
            }
            for (ch = 0; ch < nDevChOutCount[nDev]; ch++)
            {
                if (bAll || bSaveOut[ch])
                {
                    group = XmlCreateElement(doc, "Out" + sys.NumToStr(ch + 1), "", root);
                    for (i = 0; i < dat[nDev, 1, ch].strParam.Count; i++)
                    {
                        strTitle = dat[nDev, 1, ch].GetParamTitle(i);
                        // Outputs use the same selection as inputs. Titles match on seven leading
                        // characters for the MUT, LVL, POL, DLY and MIX groups, on five for Int_X,
                        // on six for Int_CM and Int_LM, and on exact titles for the two EQ groups.
                        if (bAll || !((!bSaveMute || sys.SubString(strTitle, 0, 7) != "Int_MUT") &&
                            (!bSaveGain || sys.SubString(strTitle, 0, 7) != "Int_LVL") &&
                            (!bSavePol || sys.SubString(strTitle, 0, 7) != "Int_POL") &&
                            (!bSaveDelay || sys.SubString(strTitle, 0, 7) != "Int_DLY") &&
                            (!bSaveEQ || (strTitle != "Int_EQT0" && strTitle != "Int_EQL0" && strTitle != "Int_EQF0" && strTitle != "Int_EQB0"
                            && strTitle != "Int_EQb0"))
                            && (!bSaveGEQ || (strTitle != "Int_EQL1" && strTitle != "Int_EQb1"))
                            && (!bSaveXOver || sys.SubString(strTitle, 0, 5) != "Int_X")
                            && (!bSaveComp || sys.SubString(strTitle, 0, 6) != "Int_CM")
                            && (!bSaveLimit || sys.SubString(strTitle, 0, 6) != "Int_LM")
                            && (!bSaveMix || sys.SubString(strTitle, 0, 7) != "Int_MIX")))
                        {
                            XmlCreateElement(doc, strTitle, dat[nDev, 1, ch].GetParamRaw(i), group);
                        }
                    }
                }
            }
            // The document is written in full before the file name and bProg are updated.
            doc.Save(xwt);
            xwt.Close();
            int idirection = strFile.LastIndexOfAny(new char[] { '\\', '/' });
            strFileName[nDev] = sys.SubString(strFile, idirection + 1, -1);
            bProg[nDev] = false;
        }

        /// <summary>
        /// Loads one program, nProg, from a packed file of many presets into device nDev. Returns 0
        /// when the Format text is not exactly XData, 1 when it is but no matching preset element
        /// is found, and 2 when one is found and read. On a read error the status reached so far is
        /// returned after the error message.
        /// </summary>
        public int XmlPackedDataOpen(int nDev, string strFile, int nProg)
        {
            int idx = -1, io = 0, ch = 0, nGetData = -1;
            string strText;
            bool bFolderEnter = false;
            bool bFormatEnter = false;
            bool bVersionEnter = false;
            bool bFormatValid = false;
            bool bContentEnter = false;
            XmlTextReader xrd = null;
            ArrayList strFolder = new ArrayList();
            int nStatus = 0;

            xrd = new XmlTextReader(strFile);
            xrd.WhitespaceHandling = WhitespaceHandling.None;
            try
            {
                while (xrd.Read())
                {
                    if (xrd.NodeType == XmlNodeType.Element)
                    {
                        bFolderEnter = true;
                        strFolder.Add(xrd.Name);
                    }
                    else if (xrd.NodeType == XmlNodeType.Text)
                    {
                        strText = xrd.Value;
                        if (bFormatEnter)
                        {
                            if (strText == "XData") 
                            {
                                bFormatValid = true;
                                nStatus = 1;
                            }
                            bFormatEnter = false;
                        }
                        if (bContentEnter)
                        {
                            dat[nDev, io, ch].SetParamRaw(idx, strText);
                            bContentEnter = false;
                        }
                    }
                    else if (xrd.NodeType == XmlNodeType.EndElement)
                    {
                        bFolderEnter = false;
                        bContentEnter = false;
                        strFolder.RemoveAt(strFolder.Count - 1);
                    }
                    if (strFolder.Count == 2)
                    {
                        if (bFolderEnter && XmlFolderMatch(strFolder, sys.strXmlFolderFormat, 2)) bFormatEnter = true;
                        if (bFolderEnter && XmlFolderMatch(strFolder, sys.strXmlFolderVersion, 2)) bVersionEnter = true;
                        // A preset element is a direct child of the root whose name starts with
                        // Preset, and it counts only after Format has passed, which
                        // XmlPackedDataSave writes first. nGetData is reset on each preset
                        // element, so only channels under the one matching nProg are loaded.
                        if (bFormatValid && bFolderEnter && XmlFolderMatch(strFolder, sys.strXmlFolderRoot, 1) && ((String)strFolder[1]).Length >= 6 && sys.SubString((string)strFolder[1], 0, 6) == "Preset")
                        {
  							nGetData = -1;
                            // The expected prefix is Preset plus the one-based program number as
                            // NumToStr formats it, compared with the first eight characters of the
                            // element name.
                            strText = "Preset" + sys.NumToStr((nProg + 1), 2, 0);
                           	if (bFolderEnter && sys.SubString((String)strFolder[1], 0, 8) == strText)
						    {
                                nGetData = nProg;
								// Text after the first underscore is the preset's name, so an
								// element PresetNN_Hall gives Hall; with no underscore the name is
								// empty.
								int i = ((String)strFolder[1]).IndexOf('_');
								if (i >= 0) strDownloadPresetFileName = sys.SubString((String)strFolder[1], i + 1, -1);
								else strDownloadPresetFileName = "";
                                nStatus = 2;
						    }
                        }
                    }
                    // Depth four is preset, channel group and parameter, read as in XmlDatOpen
                    // except that the full module name from datInfo is looked up without cutting
                    // it to four characters. nGetData stays set until another preset element is
                    // entered.
                    if (strFolder.Count == 4)
                    {
                        if (nGetData >= 0)
                        {
                            if (((string)strFolder[2]).Length >= 3 && sys.SubString((String)strFolder[2], 0, 2) == "In")
                            {
                                io = 0;
                                ch = sys.StrToInt32(sys.SubString((String)strFolder[2], 2, -1)) - 1;
                                if (ModIdx(datInfo.GetModFromTitle((string)strFolder[3])) >= 0)
                                {
                                    if ((idx = dat[nDev, io, ch].GetParamIdx((string)strFolder[3])) < 0)
                                    {
                                        dat[nDev, io, ch].strParam.Add((string)strFolder[3] + ":");
                                        idx = dat[nDev, io, ch].strParam.Count - 1;
                                    }
                                    bContentEnter = true;
                                }  
                            }
                            if (((string)strFolder[2]).Length >= 4 && sys.SubString((String)strFolder[2], 0, 3) == "Out")
                            {
                                io = 1;
                                ch = sys.StrToInt32(sys.SubString((String)strFolder[2], 3, -1)) - 1;
                                if (ModIdx(datInfo.GetModFromTitle((string)strFolder[3])) >= 0)
                                {
                                    if ((idx = dat[nDev, io, ch].GetParamIdx((string)strFolder[3])) < 0)
                                    {
                                        dat[nDev, io, ch].strParam.Add((string)strFolder[3] + ":");
                                        idx = dat[nDev, io, ch].strParam.Count - 1;
                                    }
                                    bContentEnter = true;
                                }  
                            }
                        }
                    }
                }
            }
            catch
            {
                DlgMsgBox dlgMsgBox = new DlgMsgBox("Data File Error", "Error", Color.Red, 0);
                dlgMsgBox.ShowDialog();
                return nStatus;
            }
            finally
            {
                if (xrd != null) xrd.Close();
            }
            return nStatus;
        }

        /// <summary>
        /// Packs the per-program data files found in the folder of strFile into one file. For each
        /// program the folder is scanned for a file named PresetNN_ plus the program name with the
        /// xdat extension; when found it is loaded into device nDev with XmlDatOpen and its
        /// channels are copied under an element of the same name. Programs with no such file are
        /// left out.
        /// </summary>
        public void XmlPackedDataSave(int nDev, string strFile)
        {
            int nprog, ch, i, idirection;
            string strPath;
            XmlElement preset, group;
            XmlDocument doc = new XmlDocument();
            XmlTextWriter xwt;

            idirection = strFile.LastIndexOfAny(new char[] { '\\', '/' });
            strPath = "";
            // strPath keeps the trailing separator, so file names can be appended to it directly.
            if (idirection >= 0) strPath = strFile.Substring(0, idirection + 1);

            xwt = new XmlTextWriter(strFile, null);
            xwt.Formatting = Formatting.Indented;
            xwt.QuoteChar = '\'';

            string strContent = "<Root xmlns:id='XData_v1.00'></Root>";
            doc.Load(new StringReader(strContent));
            XmlCreateElement(doc, "Format", "XData", doc.DocumentElement);
            XmlCreateElement(doc, "Version", Sys.strAppVersion, doc.DocumentElement);
            for (nprog = 0; nprog < Sys.nProgMax; nprog++)
            {
                // The folder listing is taken again for each program, and a file matches only on
                // an exact name comparison.
                DirectoryInfo di = new DirectoryInfo(strPath);
                FileInfo[] rgFiles = di.GetFiles();
                bool bDatfile = false;
                string strPresetname = "Preset" + sys.NumToStr((nprog + 1), 2, 0) + "_" + strDevProgName[nDev, nprog];
                foreach (FileInfo fi in rgFiles)
                {
                    // strFile is reused as the loop variable; the writer already holds the output
                    // path, so its original value is no longer needed.
                    strFile = fi.Name;
                    if (strFile == strPresetname + ".xdat")
                    {
                        bDatfile = true;
                        break;
                    }
                }
                if (bDatfile)
                {
                    // This loads into the live channels of nDev and updates strFileName and bProg,
                    // so after the loop the device holds the last packed preset, with parameters
                    // missing from later files kept from earlier ones. The return value is not
                    // checked; a failed load shows its own message and the current channel
                    // contents are packed.
                    XmlDatOpen(nDev, false, strPath + strPresetname + ".xdat");
                    preset = XmlCreateElement(doc, strPresetname, "", doc.DocumentElement);
                    for (ch = 0; ch < nDevChInCount[nDev]; ch++)
                    {
                        group = XmlCreateElement(doc, "In" + sys.NumToStr(ch + 1), "", preset);
                        for (i = 0; i < dat[nDev, 0, ch].strParam.Count; i++) XmlCreateElement(doc, dat[nDev, 0, ch].GetParamTitle(i), dat[nDev, 0, ch].GetParamRaw(i), group);
                    }
                    for (ch = 0; ch < nDevChOutCount[nDev]; ch++)
                    {
                        group = XmlCreateElement(doc, "Out" + sys.NumToStr(ch + 1), "", preset);
                        for (i = 0; i < dat[nDev, 1, ch].strParam.Count; i++) XmlCreateElement(doc, dat[nDev, 1, ch].GetParamTitle(i), dat[nDev, 1, ch].GetParamRaw(i), group);
                    }
                }
            }
            doc.Save(xwt);
            xwt.Close();
        }

        /// <summary>
        /// Replaces the design windows and controls with those in a CAD file. The expected layout
        /// is the one XmlCADSave writes: windows under the root's Child, each with Own holding its
        /// parameters and Child holding one element per control, named by control type, with the
        /// control's parameters inside.
        /// </summary>
        public bool XmlCADOpen(bool bStartup)
        {
            int idx = -1, i;
            String strText, strFilename;
            bool bFolderEnter = false;
            bool bFormatEnter = false;
            bool bVersionEnter = false;
            bool bFormatValid = false;
            bool bVersionValid = false;
            bool bContentEnter = false;
            bool bContentEnterEx = false;
            XmlTextReader xrd = null;
            ArrayList strFolder = new ArrayList();

            if (!bStartup)
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Filter = "CAD Design files (*.xcad)|*.xcad";
                if (dlg.ShowDialog() == DialogResult.OK) strFilename = dlg.FileName; 
                else return false;
            }
            else
            {
                strFilename = Application.StartupPath + "\\XStartup.xcad";
            }
            // Resetting nWndCount also brings CtlCount to zero, since it sums the child lists of
            // live windows only.
            nWndCount = 0;
            for (i = 0; i < Sys.nWndMax; i++) wnd[i].Init(i);

            xrd = new XmlTextReader(strFilename);
            xrd.WhitespaceHandling = WhitespaceHandling.None;
            try
            {
                while (xrd.Read())
                {
                    if (xrd.NodeType == XmlNodeType.Element)
                    {
                        bFolderEnter = true;
                        strFolder.Add(xrd.Name);
                    }
                    else if (xrd.NodeType == XmlNodeType.Text)
                    {
                        strText = xrd.Value;
                        if (bFormatEnter)
                        {
                            if (strText == "XCAD") bFormatValid = true;
                            bFormatEnter = false;
                        }
                        if (bVersionEnter)
                        {
                            if (strText == Sys.strAppVersion) bVersionValid = true;
                            bVersionEnter = false;
                        }
                        if (bContentEnter)
                        {
                            // Values go to the most recently created window or control, so each
                            // window's or control's values must follow its own start tag.
                            if (idx >= 0) wnd[nWndCount - 1].SetParamRaw(idx, strText);
                            bContentEnter = false;
                        }
                        if (bContentEnterEx)
                        {
                            if (idx >= 0) ctl[CtlCount() - 1].SetParamRaw(idx, strText);
                            bContentEnterEx = false;
                        }
                        
                    }
                    else if (xrd.NodeType == XmlNodeType.EndElement)
                    {
                        bFolderEnter = false;
                        bContentEnter = false;
                        bContentEnterEx = false;
                        strFolder.RemoveAt(strFolder.Count - 1);
                    }
                    if (strFolder.Count == 2)
                    {
                        if (bFolderEnter && XmlFolderMatch(strFolder, sys.strXmlFolderFormat, 2)) bFormatEnter = true;
                    }
                    if (strFolder.Count == 2)
                    {
                        if (bFolderEnter && XmlFolderMatch(strFolder, sys.strXmlFolderVersion, 2)) bVersionEnter = true;
                    }
                    // Entering a window element at depth three creates a window; its parameters
                    // and controls at depths five and six attach to it.
                    if (strFolder.Count == 3)
                    {
                        if (bFolderEnter && XmlFolderMatch(strFolder, sys.strXmlFolderWindow, 3)) WndNew();
                    }
                    else if (strFolder.Count == 5)
                    {
                        if (bFolderEnter && XmlFolderMatch(strFolder, sys.strXmlFolderWindowOwn, 4))
                        {
                            if ((idx = wnd[nWndCount - 1].GetParamIdx((String)strFolder[4])) >= 0) bContentEnter = true;
                        }
                        // A control element at depth five creates a control of that type in the
                        // current window; names ctlInfo does not accept are not created.
                        if (XmlFolderMatch(strFolder, sys.strXmlFolderWindowChild, 4))
                        {
                            if (bFolderEnter && ctlInfo.StrTypeValid((string)strFolder[4])) CtlNew(nWndCount - 1, (string)strFolder[4]);
                           }
                    }
                    else if (strFolder.Count == 6)
                    {
                        // Depth six holds a control's parameters; titles the control does not know
                        // give a negative index and are skipped.
                        if (bFolderEnter && XmlFolderMatch(strFolder, sys.strXmlFolderWindowChild, 4))
                        {
                            if ((idx = ctl[CtlCount() - 1].GetParamIdx((string)strFolder[5])) >= 0) bContentEnterEx = true;
                        }
                    }
                }
            }
            catch
            {
                DlgMsgBox dlgMsgBox = new DlgMsgBox("CAD Design File Error", "Error", Color.Red, 0);
                dlgMsgBox.ShowDialog();
                return false;
            }
            finally
            {
                if (xrd != null) xrd.Close();
            }
            bVersionValid = true;       //no version checking for now
            // Windows and controls read before a format failure stay loaded, because they are
            // created as the file is read.
            if (!bFormatValid || !bVersionValid)
            {
                DlgMsgBox dlgMsgBox = new DlgMsgBox("CAD Design File Error", "Error", Color.Red, 0);
                dlgMsgBox.ShowDialog();
            }
            return bFormatValid;
        }

        /// <summary>
        /// Writes the design as Root with Format, Version, an empty Own and a Child element; each
        /// live window becomes a Window with Own for its parameters and Child for its controls, in
        /// nChildCtlID order. bAuto writes the startup file without a dialog.
        /// </summary>
        public void XmlCADSave(bool bAuto)
        {
            int i, j, id;
            string strFilename;
            XmlElement root, cad, wndElem, ctlElem, elem;
            XmlDocument doc = new XmlDocument();
            XmlTextWriter xwt;

            if (!bAuto)
            {
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.Filter = "CAD Design files (*.xcad)|*.xcad";
                if (dlg.ShowDialog() == DialogResult.OK) strFilename = dlg.FileName; 
                else return;
            }
            else strFilename = Application.StartupPath + "\\XStartup.xcad";

            xwt = new XmlTextWriter(strFilename, null);
            xwt.Formatting = Formatting.Indented;
            xwt.QuoteChar = '\'';

            string strContent = "<Root xmlns:id='XCAD_v1.00'></Root>";
            doc.Load(new StringReader(strContent));
            XmlCreateElement(doc, "Format", "XCAD", doc.DocumentElement);
            XmlCreateElement(doc, "Version", Sys.strAppVersion, doc.DocumentElement);
            root = XmlCreateElement(doc, "Own", "", doc.DocumentElement);
            cad = XmlCreateElement(doc, "Child", "", doc.DocumentElement);
            for (i = 0; i < nWndCount; i++)
            {
                wndElem = XmlCreateElement(doc, "Window", "", cad);
                elem = XmlCreateElement(doc, "Own", "", wndElem);
                ctlElem = XmlCreateElement(doc, "Child", "", wndElem);
                for (j = 0; j < wnd[i].strParam.Count; j++) XmlCreateElement(doc, wnd[i].GetParamTitle(j), wnd[i].GetParamRaw(j), elem);
                for (j = 0; j < wnd[i].nChildCtlID.Count; j++)
                {
                    id = wnd[i].nChildCtlID[j];
                    // The control's type becomes the element name, which XmlCADOpen checks with
                    // ctlInfo when reading it back.
                    elem = XmlCreateElement(doc, ctl[id].strType, "", ctlElem);
                    for (int k = 0; k < ctl[id].strParam.Count; k++) XmlCreateElement(doc, ctl[id].GetParamTitle(k), ctl[id].GetParamRaw(k), elem);
                }
            }
            doc.Save(xwt);
            xwt.Close();
        }

        /// <summary>
        /// Loads module definitions from the startup module file, replacing earlier ones because
        /// nModCount is reset first. Each element on the module path at depth two starts a new
        /// module, and each of its children at depth three becomes a parameter, appended as title
        /// and colon if the module lacks it. Returns false on a read error or a Format text other
        /// than XModules.
        /// </summary>
        public bool XmlModulesOpen()
        {
            int idx = -1;
            String strText;
            bool bFolderEnter = false;
            bool bFormatEnter = false;
            bool bVersionEnter = false;
            bool bFormatValid = false;
            bool bVersionValid = false;
            bool bContentEnterEx = false;
            XmlTextReader xrd = null;
            ArrayList strFolder = new ArrayList();
            nModCount = 0;

            xrd = new XmlTextReader(Application.StartupPath + "\\XStartup.xmod");
            xrd.WhitespaceHandling = WhitespaceHandling.None;
            try
            {
                while (xrd.Read())
                {
                    if (xrd.NodeType == XmlNodeType.Element)
                    {
                        bFolderEnter = true;
                        strFolder.Add(xrd.Name);
                    }
                    else if (xrd.NodeType == XmlNodeType.Text)
                    {
                        strText = xrd.Value;
                        if (bFormatEnter)
                        {
                            if (strText == "XModules") bFormatValid = true;
                            bFormatEnter = false;
                        }
                        if (bVersionEnter)
                        {
                            if (strText == Sys.strAppVersion) bVersionValid = true;
                            bVersionEnter = false;
                        }
                        if (bContentEnterEx)
                        {
                            if (idx >= 0) mod[nModCount - 1].SetParamRaw(idx, strText);
                            bContentEnterEx = false;
                        }
                        
                    }
                    else if (xrd.NodeType == XmlNodeType.EndElement)
                    {
                        bFolderEnter = false;
                        bContentEnterEx = false;
                        strFolder.RemoveAt(strFolder.Count - 1);
                    }
                    if (strFolder.Count == 2)
                    {
                        if (bFolderEnter && XmlFolderMatch(strFolder, sys.strXmlFolderFormat, 2)) bFormatEnter = true;
                    }
                    if (strFolder.Count == 2)
                    {
                        if (bFolderEnter && XmlFolderMatch(strFolder, sys.strXmlFolderVersion, 2)) bVersionEnter = true;
                    }
                    if (strFolder.Count == 2)
                    {
                        if (bFolderEnter && XmlFolderMatch(strFolder, sys.strXmlFolderModule, 2)) ModNew();
                    }
                    else if (strFolder.Count == 3)
                    {
                        if (bFolderEnter && XmlFolderMatch(strFolder, sys.strXmlFolderModule, 2))
                        {
                            if ((idx = mod[nModCount - 1].GetParamIdx((string)strFolder[2])) < 0)
                            {
                                mod[nModCount - 1].strParam.Add((string)strFolder[2] + ":");
                                idx = mod[nModCount - 1].strParam.Count - 1;
                            }
                            bContentEnterEx = true;
                        }
                    }
                }
            }
            catch
            {
                DlgMsgBox dlgMsgBox = new DlgMsgBox("Module File Error", "Error", Color.Red, 0);
                dlgMsgBox.ShowDialog();
                return false;
            }
            finally
            {
                if (xrd != null) xrd.Close();
            }
            bVersionValid = true;       //no version checking for now
            if (!bFormatValid || !bVersionValid)
            {
                DlgMsgBox dlgMsgBox = new DlgMsgBox("Module File Error", "Error", Color.Red, 0);
                dlgMsgBox.ShowDialog();
            }
            return bFormatValid;
        }
        
        /// <summary>
        /// Same conversion using the default value table, nAlter 0.
        /// </summary>
        public double DatGetUsr(string strTitle, int nDev, int nIO, int nCh, int nAux)
        {
            return DatGetUsr(strTitle, nDev, nIO, nCh, nAux, 0);
        }

        /// <summary>
        /// Turns the stored step for a title into a user value. Steps form up to three linear
        /// sections: steps 0 to m map from Min1 to Max1, the next n + 1 from Min2 to Max2, the rest
        /// from Min3 to Max3, where m, n and o are one less than each step count. Returns 0 for
        /// out-of-range indices and Sys.nError when the module is unknown or the step is not below
        /// the DatMax limit. nAlter selects the module's alternate value table.
        /// </summary>
        public double DatGetUsr(string strTitle, int nDev, int nIO, int nCh, int nAux, int nAlter)
        {
            if (nDev < 0 || nDev >= Sys.nDevMax || nIO < 0 || nIO >= 2 || nCh < 0 || nCh >= Sys.nChMax || nAux < 0) return 0;
            double d1, d2, d3, d4, d5, d6, d0 = Sys.nError;
            int m,n,o;
            string strModule = dat[nDev, nIO, nCh].GetParamName(strTitle);
            int n0 = dat[nDev, nIO, nCh].GetParamInt(strTitle, nAux);
            int modIdx = ModIdx(strModule);
            if (modIdx >= 0 && n0 < DatMax(nDev, strModule))
            {
                d1 = mod[modIdx].GetParamDbl("Dbl_DataMin1", nAlter);
                d2 = mod[modIdx].GetParamDbl("Dbl_DataMax1", nAlter);
                m = mod[modIdx].GetParamInt("Int_DataSteps1", nAlter) - 1;
                d3 = mod[modIdx].GetParamDbl("Dbl_DataMin2", nAlter);
                d4 = mod[modIdx].GetParamDbl("Dbl_DataMax2", nAlter);
                n = mod[modIdx].GetParamInt("Int_DataSteps2", nAlter) - 1;
                d5 = mod[modIdx].GetParamDbl("Dbl_DataMin3", nAlter);
                d6 = mod[modIdx].GetParamDbl("Dbl_DataMax3", nAlter);
                o = mod[modIdx].GetParamInt("Int_DataSteps3", nAlter) - 1;
                // Example with Min1 -10, Max1 0, 11 steps (m 10) and Min2 0.5, Max2 10, 20 steps
                // (n 19): step 5 gives 10 * 5 / 10 - 10 = -5; step 12 falls in section two at
                // offset 12 - 10 - 1 = 1 and gives 9.5 * 1 / 19 + 0.5 = 1.0. A section with one
                // step yields its minimum.
                if (n0 <= m)
                {
                    if (m > 0) d0 = (d2 - d1) * n0 / m + d1;
                    else d0 = d1;
                }
                else if (n0 <= m + n + 1)
                {
                    if (n > 0) d0 = (d4 - d3) * (n0 - m - 1) / n + d3;
                    else d0 = d3;
                }
                else
                {
                    if (o > 0) d0 = (d6 - d5) * (n0 - m - n - 2) / o + d5;
                    else d0 = d5;
                }
            }
            return d0;
        }

        /// <summary>
        /// Formats a stored value for display. The name title is decoded from six character slots;
        /// otherwise the module's selection text for the step is used when it has one, else the
        /// user value with the module's decimals, plus the unit when bUnit is set. Returns an empty
        /// string for bad indices or an unknown module.
        /// </summary>
        public string DatGetStr(string strTitle, int nDev, int nIO, int nCh, int nAux, bool bUnit)
        {
            if (nDev < 0 || nDev >= Sys.nDevMax || nIO < 0 || nIO >= 2 || nCh < 0 || nCh >= Sys.nChMax || nAux < 0) return "";
            int i, n = DatGet(strTitle, nDev, nIO, nCh, nAux);
            string str = datInfo.GetModFromTitle(strTitle);
            string str0 = "";
            int modIdx = ModIdx(str), nAlter = 0;
            int nDecimal = 0;
            if (modIdx >= 0) nDecimal = mod[modIdx].GetParamInt("Int_Decimal");
            // A negative decimal count is treated as zero.
            if (nDecimal < 0) nDecimal = 0;
            if (modIdx >= 0)
            {
                if (strTitle == "Int_NCH0")
                {
                    str = "";
                    for (i = 0; i < 6; i++) 
                    {
                        str = str + sys.CharDecode(DatGet(strTitle, nDev, nIO, nCh, i));
                    }
                    return sys.StrShrink(str);
                }
                // For the module of Int_EQB0, when Int_EQT0 at the same aux holds 3, the alternate
                // table (nAlter 1) supplies both the value and the unit; the string DatSet applies
                // a similar rule when parsing.
                if (mod[modIdx].GetParamStr("Str_Module") == datInfo.GetModFromTitle("Int_EQB0") && dat[nDev, nIO, nCh].GetParamInt("Int_EQT0", nAux) == 3) nAlter = 1;
                else nAlter = 0;

                if ((str0 = mod[modIdx].GetSelectionStr(n)) == "")
                {
                    str0 = sys.NumToStr(DatGetUsr(strTitle, nDev, nIO, nCh, nAux, nAlter), nDecimal);
                }
                if (bUnit) str0 = str0 + mod[modIdx].GetParamStr("Str_Unit", nAlter);  
                if (strTitle == "Int_CMX0") str0 = str0.Insert(0, "1:");
            }
            // A result starting with the text of Sys.nError, which DatGetUsr returns when it
            // cannot convert the step, is shown as Off, with or without a unit after it.
            if (str0.Length >= sys.NumToStr(Sys.nError).Length)
            {
                if (sys.SubString(str0, 0, sys.NumToStr(Sys.nError).Length) == sys.NumToStr(Sys.nError)) str0 = "Off";
            }
            return str0;
        }
        
        /// <summary>
        /// Returns the stored step for a title, or Sys.nError for negative indices or a negative
        /// stored value. A step at or above the module's limit is replaced by the module default,
        /// so callers get a usable step.
        /// </summary>
        public int DatGet(string strTitle, int nDev, int nIO, int nCh, int nAux)
        {
            if (nDev < 0 || nIO < 0 || nCh < 0 || nAux < 0) return Sys.nError;
            string module = dat[nDev, nIO, nCh].GetParamName(strTitle);
            int idx = dat[nDev, nIO, nCh].GetParamInt(strTitle, nAux);
            if (idx < 0) return Sys.nError;
            if (idx < ModDatMax(nDev, module)) return idx;
            return ModDatDefault(nDev, module);
        }
        
        /// <summary>
        /// Stores step nDat for a title, clamped into 0 to DatMax - 1; with a limit of 41, 50
        /// becomes 40 and -3 becomes 0. It marks the device's program modified, copies the value to
        /// linked channels when bLinkEnable is set, and sends to the frame when bCommOut is set.
        /// Returns the stored step, or 0 when indices are negative or the module is unknown.
        /// </summary>
        public int DatSet(string strTitle, int nDev, int nIO, int nCh, int nAux, int nDat, bool bCommOut, bool bLinkEnable)
        {
            int i, j;
            int[] nChDev = new int[Sys.nLinkGrpMax];
            int[] nChCh = new int[Sys.nLinkGrpMax];
            if (nDev < 0 || nIO < 0 || nCh < 0 || nAux < 0) return 0; 
            if (ModIdx(datInfo.GetModFromTitle(strTitle)) >= 0)
            {
                bProgModified[nDev] = true;
                if (nDat < 0) nDat = 0;
                if (nDat >= DatMax(nDev, strTitle)) nDat = DatMax(nDev, strTitle) - 1;
                dat[nDev, nIO, nCh].SetParamInt(strTitle, nDat, nAux);
                if (bLinkEnable)
                {
                    for (i = 0; i < Sys.nLinkMax; i++)
                    {
                        // A link applies when it is enabled, one of its group flags covers this
                        // title's group, and either the edited side matches Int_LinkIO or
                        // Int_LinkDevices is set.
                        if (config.GetParamInt("Int_LinkEnable", i) != 0)
                        {
                            bool bLink = false;
                            if (sys.SubString(strTitle, 0, 7) == "Int_MUT" && config.GetParamInt("Int_LinkModMute", i) != 0) bLink = true;
                            if (sys.SubString(strTitle, 0, 7) == "Int_LVL" && config.GetParamInt("Int_LinkModGain", i) != 0) bLink = true;
                            if (sys.SubString(strTitle, 0, 7) == "Int_POL" && config.GetParamInt("Int_LinkModPol", i) != 0) bLink = true;
                            if (sys.SubString(strTitle, 0, 7) == "Int_DLY" && config.GetParamInt("Int_LinkModDelay", i) != 0) bLink = true;
                            if (config.GetParamInt("Int_LinkModEQ", i) != 0 && (strTitle == "Int_EQT0" || strTitle == "Int_EQL0" ||
                                strTitle == "Int_EQF0" || strTitle == "Int_EQB0" || strTitle == "Int_EQb0")) bLink = true;
                            if (config.GetParamInt("Int_LinkModGEQ", i) != 0 && (strTitle == "Int_EQL1" ||
                                strTitle == "Int_EQb1")) bLink = true;
                            if (sys.SubString(strTitle, 0, 6) == "Int_XR" && config.GetParamInt("Int_LinkModXOver", i) != 0) bLink = true;
                            if (sys.SubString(strTitle, 0, 6) == "Int_CM" && config.GetParamInt("Int_LinkModComp", i) != 0) bLink = true;
                            if (sys.SubString(strTitle, 0, 6) == "Int_LM" && config.GetParamInt("Int_LinkModLimit", i) != 0) bLink = true;
                            if (sys.SubString(strTitle, 0, 7) == "Int_MIX" && config.GetParamInt("Int_LinkModMix", i) != 0) bLink = true;
                            
                            if (bLink && (nIO == config.GetParamInt("Int_LinkIO", i) || config.GetParamInt("Int_LinkDevices", i) != 0))
                            {
                                bLink = false;
                                for (j = 0; j < Sys.nLinkGrpMax; j++)
                                {
                                    // Member keys are built by replacing the last character of the
                                    // first key name with j + 1, so for j 2 the key ends in 3 and
                                    // for j 9 it ends in 10. Stored members are one-based;
                                    // subtracting 1 turns an unset 0 into -1, which the range
                                    // check below skips.
                                    string strname = sys.SubString(Config.strLinkDev1, 0, Config.strLinkDev1.Length - 1) + System.Convert.ToString(j + 1);
                                    nChDev[j] = config.GetParamInt(strname, i) - 1;
                                    strname = sys.SubString(Config.strLinkCh1, 0, Config.strLinkCh1.Length - 1) + System.Convert.ToString(j + 1);
                                    // With Int_LinkDevices set, each member device is linked on
                                    // the edited channel itself, so the same channel follows
                                    // across devices.
                                    if (config.GetParamInt("Int_LinkDevices", i) != 0) nChCh[j] = nCh;
                                    else nChCh[j] = config.GetParamInt(strname, i) - 1;
                                    // The change spreads only when the edited device and channel
                                    // are themselves a member of the link.
                                    if (nDev == nChDev[j] && nCh == nChCh[j]) bLink = true;
                                }
                                if (bLink)
                                {
                                    for (j = 0; j < Sys.nLinkGrpMax; j++)
                                    {
                                        if (nDev != nChDev[j] || nCh != nChCh[j])
                                        {
                                            if (nChDev[j] >= 0 && nChDev[j] < Sys.nDevMax && nChCh[j] >= 0 && nChCh[j] < Sys.nChMax)
                                            {
                                                // Linked members receive the already clamped value;
                                                // the edited channel is skipped since it was stored
                                                // above.
                                                dat[nChDev[j], nIO, nChCh[j]].SetParamInt(strTitle, nDat, nAux);
                                                if (bCommOut) wndFrame.Send(true, datInfo.GetModFromTitle(strTitle), nChDev[j], nIO, nChCh[j], nAux, 0, nDat);
                                            }
                                        }                                    
                                    }
                                }
                            }
                        }
                    }
                }
                // The edited channel is sent last, after any linked members.
                if (bCommOut) wndFrame.Send(true, datInfo.GetModFromTitle(strTitle), nDev, nIO, nCh, nAux, -1, nDat);
                return nDat;
            }
            return 0;
        }

        /// <summary>
        /// Stores a step with sending and links on, as the windows' own controls do.
        /// </summary>
        public int DatSet(string strTitle, int nDev, int nIO, int nCh, int nAux, int nDat)
        {
            return DatSet(strTitle, nDev, nIO, nCh, nAux, nDat, true, true);
        }

        /// <summary>
        /// Parses a user value and stores the matching step through the full DatSet with sending
        /// and linking on. The name title Int_NCH0 is instead encoded into six character slots,
        /// unused slots set to 0. For other titles the first step whose value is at least the input
        /// is chosen, searching section one, then two, then three; section two starts at step
        /// _steps1 and section three at _steps1 + _steps2, the layout DatGetUsr reads. A value
        /// above every section stores nothing.
        /// </summary>
        public void DatSet(string strTitle, int nDev, int nIO, int nCh, int nAux, string str)
        {
            int i, nAlter;
            double d = sys.StrToDouble(str);
            int modIdx = ModIdx(datInfo.GetModFromTitle(strTitle));
            if (modIdx < 0) return;
            bProgModified[nDev] = true;
            if (strTitle == "Int_NCH0")
            {
                str = sys.StrEncode(str, 6);
                // Each encoded character is stored as one less than its character code, one per
                // aux slot.
                for (i = 0; i < str.Length; i++) DatSet(strTitle, nDev, nIO, nCh, i, str[i] - 1, true, true);
                for (; i < 6; i++) DatSet(strTitle, nDev, nIO, nCh, i, 0, true, true);
            }
            else
            {
                // Bounds follow nAlter, while step counts are read from the default table.
                if (strTitle == "Int_EQB0" && dat[nDev, nIO, nCh].GetParamInt("Int_EQT0", nAux) == 3) nAlter = 1;
                else nAlter = 0;
                double _dmin1 = mod[modIdx].GetParamDbl("Dbl_DataMin1", nAlter);
                double _dmax1 = mod[modIdx].GetParamDbl("Dbl_DataMax1", nAlter);
                int _steps1 = mod[modIdx].GetParamInt("Int_DataSteps1");
                double _dmin2 = mod[modIdx].GetParamDbl("Dbl_DataMin2", nAlter);
                double _dmax2 = mod[modIdx].GetParamDbl("Dbl_DataMax2", nAlter);
                int _steps2 = mod[modIdx].GetParamInt("Int_DataSteps2");
                double _dmin3 = mod[modIdx].GetParamDbl("Dbl_DataMin3", nAlter);
                double _dmax3 = mod[modIdx].GetParamDbl("Dbl_DataMax3", nAlter);
                int _steps3 = mod[modIdx].GetParamInt("Int_DataSteps3");
                // Example with Min1 -10, Max1 0 and 11 steps: input -4.5 passes steps 0 to 5 (-10
                // to -5) and stops at step 6, value -4, so inputs round up to the next step. Only
                // section one also requires the input to be at least its minimum; smaller inputs
                // move on to later sections.
                for (i = 0; i < _steps1; i++)
                {
                    if (d >= _dmin1 && d <= (_dmax1 - _dmin1) * i / (_steps1 - 1) + _dmin1)
                    {
                        DatSet(strTitle, nDev, nIO, nCh, nAux, i, true, true);
                        return;
                    }
                }
                for (i = 0; i < _steps2; i++)
                {
                    if (d <= (_dmax2 - _dmin2) * i / (_steps2 - 1) + _dmin2)
                    {
                        DatSet(strTitle, nDev, nIO, nCh, nAux, i + _steps1, true, true);
                        return;
                    }
                }
                for (i = 0; i < _steps3; i++)
                {
                    if (d <= (_dmax3 - _dmin3) * i / (_steps3 - 1) + _dmin3)
                    {
                        DatSet(strTitle, nDev, nIO, nCh, nAux, i + _steps1 + _steps2, true, true);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Number of values stored under a title for the channel; 0 for negative indices.
        /// </summary>
        public int DatGetCount(string strTitle, int nDev, int nIO, int nCh)
        {
            if (nDev < 0 || nIO < 0 || nCh < 0) return 0;
            return dat[nDev, nIO, nCh].GetParamCount(strTitle);
        }

        /// <summary>
        /// Step limit for a title, found through the title's module; DatSet clamps below it.
        /// </summary>
        public int DatMax(int nDev, string strTitle)
        {
            return ModDatMax(nDev, datInfo.GetModFromTitle(strTitle));
        }

        /// <summary>
        /// The lowest value and the default are, like DatMax, looked up through the title's module.
        /// </summary>
        public int DatMin(int nDev, string strTitle)
        {
            return ModDatMin(nDev, datInfo.GetModFromTitle(strTitle));
        }

        public int DatDefault(int nDev, string strTitle)
        {
            return ModDatDefault(nDev, datInfo.GetModFromTitle(strTitle));
        }

        /// <summary>
        /// True unless the device's product code is XM.
        /// </summary>
        public bool ProductRack(int nDev)
        {
            if (strProduct[nDev] != "XM") return true;
            else return false;
        }

        /// <summary>
        /// True for the codes XD and XP; ModDatMax uses it to choose the DLY3 step limit.
        /// </summary>
        public bool ProductHigh(int nDev)
        {
            if (strProduct[nDev] == "XD" || strProduct[nDev] == "XP") return true;
            else return false;
        }

        /// <summary>
        /// Name of the device's current program, or empty when the program number is not below
        /// Sys.nProgMax.
        /// </summary>
        public string ProgName(int nDev)
        {
            if (nProgNum[nDev] < Sys.nProgMax) return strDevProgName[nDev, nProgNum[nDev]];
            else return "";
        }

        /// <summary>
        /// Index of the first live window whose parameter strTitle equals strValue, or -1.
        /// </summary>
        public int WndIdx(string strTitle, string strValue)
        {
            for (int i = 0; i < nWndCount; i++)
            {
                if (wnd[i].GetParamStr(strTitle) == strValue) return i;
            }
            return -1;
        }

        /// <summary>
        /// Activates the next free window slot and places it 8 units further right and down per
        /// existing window; the third window (nWndCount 2) lands at 316, 36. Returns false when the
        /// pool is full.
        /// </summary>
        public bool WndNew()
        {
            if (nWndCount < Sys.nWndMax)
            {
                wnd[nWndCount].Init(nWndCount);
                wnd[nWndCount].SetLocation(new Point(300 + nWndCount * 8, 20 + nWndCount * 8));
                nWndCount++;
                return true;
            }
            return false; 
        }

        /// <summary>
        /// Deletes the window's controls first, each call removing the list's first id until none
        /// are left, then closes the gap by copying later windows' parameters and child ids down
        /// one slot. The old last slot keeps stale data, but it lies past nWndCount and WndNew
        /// reinitializes it before reuse.
        /// </summary>
        public void WndDelete(int nWndID)
        {
            while (WndCtlCount(nWndID) > 0) CtlDelete(nWndID, wnd[nWndID].nChildCtlID[0]);
            nWndCount--;
            for (int j = nWndID; j < nWndCount; j++)
            {
                wnd[j].strParam.Clear();
                wnd[j].nChildCtlID.Clear();
                for (int i = 0; i < wnd[j + 1].strParam.Count; i++) wnd[j].strParam.Add(wnd[j + 1].strParam[i]);
                for (int i = 0; i < wnd[j + 1].nChildCtlID.Count; i++) wnd[j].nChildCtlID.Add(wnd[j + 1].nChildCtlID[i]);
            }
        }

        /// <summary>
        /// Activates the next module slot; returns false when mod is full.
        /// </summary>
        public bool ModNew()
        {
            if (nModCount < Sys.nModMax)
            {
                mod[nModCount].Init(nModCount);
                nModCount++;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Index of the first loaded module whose Str_Module equals strMod, or -1; slots past
        /// nModCount are not searched, so nothing matches before XmlModulesOpen has run.
        /// </summary>
        public int ModIdx(string strMod)
        {
            for (int i = 0; i < nModCount; i++)
            {
                if (mod[i].GetParamStr("Str_Module") == strMod) return i;
            }
            return -1;
        }

        /// <summary>
        /// Number of steps a module's values take. With Int_DataSections 0 it is the size of the
        /// Str_Selection list; with 1 to 3 it is the sum of that many section step counts, for
        /// example 11 + 20 = 31 for two sections. Unknown modules give 1, and DLY3 gets a fixed
        /// limit on devices where ProductHigh is false.
        /// </summary>
        public int ModDatMax(int nDev, string strMod)
        {
            int nMaxVal = 1;
            int nSelect;
            int modIdx = ModIdx(strMod);
            if (modIdx >= 0)
            {
                nSelect = mod[modIdx].GetParamInt("Int_DataSections");
                nMaxVal = mod[modIdx].GetParamStrArray("Str_Selection").Count;
                if (nSelect >= 1)
                {
                    nMaxVal = mod[modIdx].GetParamInt("Int_DataSteps1");
                    if (nSelect >= 2) nMaxVal += mod[modIdx].GetParamInt("Int_DataSteps2");
                    if (nSelect == 3) nMaxVal += mod[modIdx].GetParamInt("Int_DataSteps3");
                }
            }
            if (!ProductHigh(nDev) && strMod == "DLY3") return 8641;
            return nMaxVal;
        }
        /// <summary>
        /// Minimum value of a module, read as an integer; sampling-aware modules use their _96
        /// minimum when the device's sampling setting is 1. Unknown modules give 0.
        /// </summary>
        public int ModDatMin(int nDev, string strMod)
        {
            int nMinVal = 0;
            int modIdx = ModIdx(strMod);
            if (modIdx >= 0)
            {
                if (mod[modIdx].GetParamInt("Int_Sampling") > 0 && nDevSampling[nDev] == 1) nMinVal = mod[modIdx].GetParamInt("Dbl_DataMin1_96");
                else nMinVal = mod[modIdx].GetParamInt("Dbl_DataMin1");
            }
            return nMinVal;
        }

        /// <summary>
        /// The module's default step, 0 for an unknown module; DatGet returns it when a stored step
        /// is at or above the limit.
        /// </summary>
        public int ModDatDefault(int nDev, string strModule)
        {
            int nDefaultVal = 0;
            int modIdx = ModIdx(strModule);
            if (modIdx >= 0)
            {
                nDefaultVal = mod[modIdx].GetParamInt("Int_DataDefault");
            }
            return nDefaultVal;
        }

        /// <summary>
        /// First four characters of a module name longer than four; names of four characters or
        /// fewer give an empty string.
        /// </summary>
        public string ModCommCmd(string strModule)
        {
            if (strModule.Length > 4) return sys.SubString(strModule, 0, 4);
            else return "";
        }

        /// <summary>
        /// Takes the next pool slot, CtlCount(), and adds its id to the window. Init must run
        /// before the id is added, because adding it raises CtlCount by one and a later call would
        /// point past the slot. Returns false when the pool is full.
        /// </summary>
        public bool CtlNew(int nWndID, string strCtlType)
        {
            if (CtlCount() < Sys.nCtlMax)
            {
                ctl[CtlCount()].Init(CtlCount(), strCtlType);
                wnd[nWndID].nChildCtlID.Add(CtlCount());
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes a control from the pool and from its window: later pool entries move down one
        /// slot with their type and parameters, the id is dropped from the window, and ids above it
        /// in every window fall by one. Example: windows holding 0, 1 and 2, 3; deleting 1 from the
        /// first leaves 0 and 1, 2, with the old controls 2 and 3 now in slots 1 and 2. Ids not
        /// below CtlCount are ignored.
        /// </summary>
        public void CtlDelete(int nWndID, int nCtlID)
        {
            if (nCtlID >= CtlCount()) return;
            for (int j = nCtlID; j < CtlCount() - 1; j++)
            {
                ctl[j].strType = ctl[j + 1].strType;
                ctl[j].strParam.Clear();
                for (int i = 0; i < ctl[j + 1].strParam.Count; i++) ctl[j].strParam.Add(ctl[j + 1].strParam[i]);
            }
            // List.Remove takes the first id equal to nCtlID. This must run before the
            // renumbering below; otherwise a renumbered id equal to nCtlID could be removed in its
            // place.
            wnd[nWndID].nChildCtlID.Remove(nCtlID);
            for (int j = 0; j < nWndCount; j++)
                for (int i = 0; i < WndCtlCount(j); i++)
                {
                    if (wnd[j].nChildCtlID[i] > nCtlID) wnd[j].nChildCtlID[i] = wnd[j].nChildCtlID[i] - 1;
                }
        }

        public int WndCtlCount(int nWndID)
        {
            return wnd[nWndID].nChildCtlID.Count;
        }

        /// <summary>
        /// Recomputed on each call as the sum of the live windows' child lists, so it stays right
        /// after deletes and shifts without a separate counter.
        /// </summary>
        public int CtlCount()
        {
            int nCtlCount = 0;
            for (int i = 0; i < nWndCount; i++) nCtlCount += wnd[i].nChildCtlID.Count;
            return nCtlCount;
        }

        /// <summary>
        /// True when the channel already holds a parameter with this title.
        /// </summary>
        public bool IsDatExist(string strTitle, int nDev, int nIO, int nCh)
        {
            if (dat[nDev, nIO, nCh].GetParamIdx(strTitle) < 0) return false;
            else return true;
        }

    }
}
