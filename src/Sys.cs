/*
 * Holds the application's shared constants (device command strings, lock, target and security
 * indices, limits, menu captions and XML element paths) together with helpers for drawing, number
 * and string formatting, and text encoding. The encoding helpers come in matched pairs:
 * ConvNumToAscStr and ConvNumToAsc write integers as base-96 digits offset from the space
 * character, and ConvAscToNum reads them back; StrEncode/StrDecode and CharEncode/CharDecode map
 * text through the strCharCode alphabet; PasswordEncode/PasswordDecode apply per-position
 * substitution tables. The language setting is static and so shared by every instance, while the
 * color dialog and its custom colors persist per instance across SetColor calls.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.IO.Ports;

namespace XConsole
{
    /////////////////////////////////////////////////////////////////////////
    // General UI Definition
    public class Sys
    {
        /////////////////////////////////////////////////////////////////////////
        // Global Definition

        // Application Version
        public const string strAppVersion = "9.06";

        // OEM, Product, Restriction, Debug
        public const bool bOEM = true;
        public const string strCompany = "ZALRINOR";
        public const string strApp = "DSP";
        public const bool bRestrict = false;
        /// <summary>
        /// Debug switches are const, so any code testing them is fixed at build time and cannot be
        /// toggled while running.
        /// </summary>
        public const bool bSysDebug = false;
        public const bool bPortDebug = false;
        public const bool bEvlerio = true;

        // Common Software Defintion
        public const byte nPortRd = (byte)'R';
        /// <summary>
        /// Read and write markers are single ASCII bytes, cast from chars so they can go straight
        /// into byte buffers.
        /// </summary>
        public const byte nPortWr = (byte)'W';
        /// <summary>
        /// Negative sentinel lying outside every count and index range defined in this class.
        /// </summary>
        public const int nError = -10000;
        public const int nProgMax = 30;
        public const int nLinkMax = 32;
        public const int nLinkGrpMax = 8;
        public const int nPasswordLen = 4;
        public const int nFIRTapsMax = 1600;
        public const string strFactoryPassword = "FACTORY_PASSWORD_PLACEHOLDER";
        public const int nDevPortBufMax = 1024;
        public const int nModMax = 100;
        public const int nWndMax = 50;
        public const int nCtlMax = 1000;
        public const int nCtlMaxPerWnd = 500;
        public const int nCommPortMax = 256;

        // Command Port Definition
        public const int nPortBufferCount = 30000;

        /// <summary>
        /// Each header constant is a distinct integer; the target headers run consecutively from 8
        /// to 12.
        /// </summary>
        public const int nPortStartHeader = 1;
        public const int nPortEndHeader = 2;
        public const int nPortCmdHeader = 3;
        public const int nPortTargetDevHeader = 8;
        public const int nPortTargetIOHeader = 9;
        public const int nPortTargetChHeader = 10;
        public const int nPortTargetAuxHeader = 11;
        public const int nPortTargetColHeader = 12;
        public const int nPortDatHeader = 16;

        public const int nPortProcHeader = 31;

        /// <summary>
        /// Lock category indices run contiguously from 0, and nLockDevMax holds their count (18),
        /// so a new category goes before it and the count rises with it.
        /// </summary>
        public const int nLockDevInMic = 0;
        public const int nLockDevInSignal = 1;
        public const int nLockDevInEQ = 2;
        public const int nLockDevInGEQ = 3;
        public const int nLockDevInXOver = 4;
        public const int nLockDevInComp = 5;
        public const int nLockDevInName = 6;
        public const int nLockDevOutSignal = 7;
        public const int nLockDevOutEQ = 8;
        public const int nLockDevOutXOver = 9;
        public const int nLockDevOutFIR = 10;
        public const int nLockDevOutLimit = 11;
        public const int nLockDevOutMix = 12;
        public const int nLockDevOutName = 13;
        public const int nLockDevPresetRecall = 14;
        public const int nLockDevPresetStore = 15;
        public const int nLockDevSystem = 16;
        public const int nLockDevMute = 17;
        public const int nLockDevMax = 18;

        /// <summary>
        /// Four-character device command strings, each starting with '%'; the window (%Wnd...) and
        /// procedure (%P_...) names below share the prefix but are longer.
        /// </summary>
        public const string strPortSyncPoll = "%SP0";
        public const string strPortSyncDown = "%SD0";
        public const string strPortSyncUp = "%SU0";
        public const string strPortLockPassword = "%LP0";
        public const string strPortLockKey = "%LK0";
        public const string strPortLockProc = "%Lb0";
        public const string strPortChInNum = "%nI0";
        public const string strPortChOutNum = "%nO0";
        public const string strPortProductName = "%NP0";
        public const string strPortVersion = "%NV0";
        public const string strPortDevNum = "%nD0";
        public const string strPortDevIP = "%EN0";
        public const string strPortDevNetworkID = "%nN0";
        public const string strPortDevName = "%ND0";
        public const string strPortSampling = "%nS0";
        public const string strPortProgNum = "%Pn0";
        public const string strPortProgModified = "%Pb0";
        public const string strPortProgName = "%PN0";
        public const string strPortProgRecall = "%PR0";
        public const string strPortProgStore = "%PS0";
        public const string strPortProgDownload = "%PD0";
        public const string strPortProgUpload = "%PU0";
        public const string strPortReset = "%RS0";
        public const string strPortFIRTaps = "%TP0";
        public const string strPortMicEnable = "%MP0";
        public const string strPortMicPhantom = "%PH0";
        public const string strPortMicExist = "%bM0";
        public const string strPortOemProgNum = "%PO0";
        /// <summary>
        /// Match the text bool.ToString produces, so stored flags can be compared against them
        /// directly.
        /// </summary>
        public const string strTrue = "True";
        public const string strFalse = "False";
       
        public const string strWndDev = "%WndDev";
        public const string strWndGraphPEQ = "%WndGraphPEQ";
        public const string strWndGraphGEQ = "%WndGraphGEQ";
        public const string strWndGraphPEQControls = "%WndGraphPEQControls";
        public const string strWndGraphGEQControls = "%WndGraphGEQControls";
        public const string strWndGraphXControls = "%WndGraphXControls";
        public const string strWndComp = "%WndComp";
        public const string strWndCompControls = "%WndCompControls";
        public const string strWndLimit = "%WndLimit";
        public const string strWndLimitControls = "%WndLimitControls";

        public const string strProcReset = "%P_RESET";
        public const string strProcPresets = "%P_PRESETS";
        public const string strProcFileOpen = "%P_FILEOPEN";
        public const string strProcFileSave = "%P_FILESAVE";
        public const string strProcFileView = "%P_FILEVIEW";
        public const string strProcProgRecall = "%P_PROGRECALL";
        public const string strProcProgStore = "%P_PROGSTORE";
        public const string strProcProgAll = "%P_PROGALL";
        public const string strProcDevice = "%P_DEVICE";
        public const string strProcSecurity = "%P_SECURITY";
        public const string strProcChangeCh = "%P_CHANGECH";
        public const string strProcGraphOption = "%P_GRAPHOPTION";
        public const string strProcTargetEQAux = "%P_TARGETEQAUX";
        public const string strProcTargetXAux = "%P_TARGETXAUX";
        public const string strProcPEQReset = "%P_PEQRESET";
        public const string strProcGEQReset = "%P_GEQRESET";
        public const string strProcXReset = "%P_XVRRESET";
        public const string strProcCompReset = "%P_COMPRESET";
        public const string strProcUpgrade = "%P_UPGRADE";
        public const string strProcFIRSetup = "%P_FIRSETUP";
        public const string strProcMicSetup = "%P_MICSETUP";
        /// <summary>
        /// Target indices 0 to 3, with nTargetCount as their count, the same pattern as the lock
        /// indices.
        /// </summary>
        public const int nTargetDev = 0;
        public const int nTargetIO = 1;
        public const int nTargetCh = 2;
        public const int nTargetAux = 3;
        public const int nTargetCount = 4;

        /// <summary>
        /// Communication control levels ascend from none to read to all.
        /// </summary>
        public const int nCommControlNone = 0;
        public const int nCommControlRead = 1;
        public const int nCommControlAll = 2;

        /// <summary>
        /// Security levels rise from none to factory; nSecurityLevel further down holds their
        /// count, 4.
        /// </summary>
        public const int nSecurityNone = 0;
        public const int nSecurityUser = 1;
        public const int nSecurityMaster = 2;
        public const int nSecurityFactory = 3;
        /// <summary>
        /// Member order is positional: the first five members index CmdList, CommandID and
        /// CommandDatMax, which each hold exactly five entries, so CMD_CUSTOM (value 5) has no
        /// entry in those arrays.
        /// </summary>
        public enum COMMANDID
        {
            CMD_MUTE,
            CMD_SIG_RELATIVELEVEL,
            CMD_SIG_ABSOLUTELEVEL,
            CMD_MIX_ABSOLUTEMIXER,
            CMD_SYS_PRESETRECALL,
            CMD_CUSTOM
        };
        public const string strNone = "None";
        public const string strMeter = "Meter";
        public const string strMute = "Mute";
        public const string strLevel = "Level";
        public const string strDelay = "Delay";
        public const string strPolarity = "Polarity";
        public const string strEQ = "EQ";
        public const string strType = "Type";
        public const string strFreq = "Freq";
        public const string strBand = "Band";
        public const string strMix = "Mix";
        public const string strXOver = "XOver";
        public const string strSlope = "Slope";
        public const string strCompressor = "Compressor";
        public const string strThreshold = "Threshold";
        public const string strAttack = "Attack";
        public const string strRelease = "Release";
        public const string strRatio = "Ratio";

        /// <summary>
        /// Extensions are stored without the leading dot.
        /// </summary>
        public const string strXConfigExt = "xcfg";
        public const string strXDataExt = "xdat";
        public const string strXCADExt = "xcad";
        public const string strXModuleExt = "xmod";
        public const string strXAllDataExt = "xpdt";
        public const string strXStartup = "XStartup";
        public const string strXData = "XData";
        public const string strXCAD = "XCAD";
        public const string strXModules = "XModules";
        public const string strXConfig = "XConfig";
        /// <summary>
        /// Element names for XML paths; strSys and strSystem hold the same text.
        /// </summary>
        public const string strRoot = "Root";
        public const string strFormat = "Format";
        public const string strVersion = "Version";
        public const string strSys = "System";
        public const string strOwn = "Own";
        public const string strWindow = "Window";
        public const string strChild = "Child";
        public const string strModule = "Module";
        public const string strSystem = "System";
        public const string strLock = "Lock";
        public const string strAudio = "Audio";
        public const string strPreset = "Preset";
        public const string strIn = "In";
        public const string strOut = "Out";
        public const int nDevMax = 16;
        public const int nChMax = 8;
        public const int nPEQBandMax = 8;
        /// <summary>
        /// Also fixes the length of nGEQFreq, whose sized initializer must list exactly this many
        /// values or the build fails.
        /// </summary>
        public const int nGEQBandMax = 31;
        public const int nProgNameLen = 12;
        public const int nSecurityLevel = 4;

        /// <summary>
        /// EQ type codes numbered 0 to 4.
        /// </summary>
        public const int nEQTypeParam = 0;
        public const int nEQTypeLo = 1;
        public const int nEQTypeHi = 2;
        public const int nEQTypeAP1 = 3;
        public const int nEQTypeAP2 = 4;

        /// <summary>
        /// Every value in nGEQFreq falls inside this range.
        /// </summary>
        public const int nFreqMin = 20;
        public const int nFreqMax = 30000;

        /// <summary>
        /// Alphabet for the CharEncode/StrEncode family. Index 0 is the space, which is also what
        /// unknown characters fall back to, so reordering this string changes every encoded name.
        /// </summary>
        private const string strCharCode = " ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789abcdefghijklmnopqrstuvwxyz";
        /// <summary>
        /// Plain password alphabet of 62 characters with no space; each row of
        /// strCharPasswordEncode substitutes position for position against it.
        /// </summary>
        private const string strCharPasswordDecode = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789abcdefghijklmnopqrstuvwxyz";
        /// <summary>
        /// Per-position markers written when a password character is missing or outside the plain
        /// alphabet; the encode loop reads only the first nPasswordLen (4) of them.
        /// </summary>
        private const string strCharPasswordEncodeNull = "!@#$%^()";

        /// <summary>
        /// Same byte value as nPortRd.
        /// </summary>
        public const byte nCommRead = (byte)'R';
        public const int nXPanelCmdMax = 5;
        public const int nXPanelLcdLineMax = 16;
        public const int nXPanelMenuMax = 30;
        public const int nXPanelTargetMax = 16;
        public const int nXPanelCmdSizeMax = 512;

        /// <summary>
        /// Four substitution rows, one per password position, picked by position modulo 4. Each row
        /// must hold a distinct character in every slot, because PasswordDecode's reverse lookup
        /// stops at the first match.
        /// </summary>
        private string[] strCharPasswordEncode = new string[]
                {
                    "ZzYyXxWwVvUuTtSsRrQqPpOoNnMmLlKkJjIiHhGgFfEeDdCcBbAa9876543210",
                    "BpCqDrEsFtGuHvIwJxKyLzMaNbOcPdQeRfSgThUiVjWkXlYmZn0o1A23456789",
                    "ZYXWVUTSRaQbPOcNdMeLfKgJhIiHjGkFlEmDnCoBpAq9r8s7t6u5v4w3x2y1z0",
                    "9A8B7C6D5E4F3G2H1I0JzKyLxMwNvOuPtQsRrSqTpUoVnWmXlYkZjaibhcgdef"
                };
        // Common General Function
        public bool IsExist(Form form)
        {
            // A form counts as existing only when the reference is non-null and its window handle
            // has been created, so a constructed but never-shown form returns false.
            if (form != null)
            {
                if (form.IsHandleCreated)
                    return true;
            }
            return false;
        }

        // Bar Setup
        public bool isConnect = false;
        /// <summary>
        /// Default caps on selected input and output counts, held per instance.
        /// </summary>
        public int nSelectedInCountMax = 2;
        public int nSelectedOutCountMax = 4;

        /// <summary>
        /// Menu captions listed in order, with "-" entries standing for separators.
        /// </summary>
        public string[] strMainMenu = new string[] {
            "File : New", 
            "File : Open",
            "File : Save",
            "-",        
            "Window : New",      
            "Window : Show All",        
            "Window : Paste",
            "-",
            "Color : Top",
            "Color : Bottom"};
        public string[] strMainBtn = new string[] {
            "New File", 
            "Open File",
            "Save File",
            "New Window",
            "Show all windows",
            "Paste Window"};
        public string[] strWndUsrMenu = new string[] {
            "Window : Details",
            "-",
            "Control : Add Button",
            "Control : Add Fader",                
            "Control : Add Shuttle",
            "Control : Add Meter",
            "Control : Add Label",
            "Control : Add Graph",
            "-",
            "Edit : Paste Control",
            "Edit : Copy Window",   
            "Edit : Delete Window"};
        public string[] strWndGraphMenu = new string[] {
            "Channel : Add"};
        public string[] strCtlMenu = new string[] {
            "Setup",
            "-",
            "Edit : Copy",
            "Edit : Delete"};
        public string[] strGraphMenu = new string[] {
            "Plot Phase"};
        public string[] strEQMenu = new string[] {
            "EQ Parameters",
            "Bypass"};
        public string[] strXMenu = new string[] {
            "Crossover Parameters",
            "Bypass"};
        public string[] strCompMenu = new string[] {
            "Compressor Parameters"};

        /// <summary>
        /// Each array is the element path from the Root node down, one name per level; for example,
        /// strXmlFolderAudioIn walks Root, Audio, In.
        /// </summary>
        public string[] strXmlFolderRoot = new string[] {strRoot};
        public string[] strXmlFolderFormat = new string[] {strRoot, strFormat};
        public string[] strXmlFolderVersion = new string[] {strRoot, strVersion};
        public string[] strXmlFolderSys = new string[] {strRoot, strSys };
        public string[] strXmlFolderLock = new string[] { strRoot, strLock };
        public string[] strXmlFolderAudio = new string[] { strRoot, strAudio };
        public string[] strXmlFolderAudioIn = new string[] { strRoot, strAudio, strIn };
        public string[] strXmlFolderAudioOut = new string[] { strRoot, strAudio, strOut };
        public string[] strXmlFolderPreset = new string[] { strRoot, strPreset };
        public string[] strXmlFolderPresetIn = new string[] { strRoot, strPreset, strIn };
        public string[] strXmlFolderPresetOut = new string[] { strRoot, strPreset, strOut };
        public string[] strXmlFolderWindow = new string[] {strRoot, strChild, strWindow};
        public string[] strXmlFolderWindowOwn = new string[] { strRoot, strChild, strWindow, strOwn };
        public string[] strXmlFolderWindowChild = new string[] { strRoot, strChild, strWindow, strChild };
        public string[] strXmlFolderModule = new string[] {strRoot, strModule};

        /// <summary>
        /// One dialog and custom color list shared by every SetColor call on this instance, so
        /// custom colors picked once appear again next time.
        /// </summary>
        public ColorDialog dlgColor = new ColorDialog();
        /// <summary>
        /// Sixteen slots, matching the custom color swatches of the standard color dialog.
        /// </summary>
        public int[] colorCustom = new int[16];

        /// <summary>
        /// GEQ band frequencies in ascending order, from 20 to 20000; index n gives the frequency
        /// of band n.
        /// </summary>
        public int[] nGEQFreq = new int[nGEQBandMax] 
		{ 
			20, 25, 32, 40, 50, 63, 80, 100, 125, 160, 200, 250, 315, 400, 500, 
			630, 800, 1000, 1250, 1600, 2000, 2500, 3200, 4000, 5000, 6300, 8000, 
			10000, 12500, 16000, 20000
		};
		/// <summary>
		/// Display names parallel to COMMANDID and to CommandID and CommandDatMax below; all three
		/// arrays are indexed by the same position and must be edited together.
		/// </summary>
		public string[] CmdList = { "Mute", 
									"Relative Signal Level", 
									"Absolute Signal Level", 
									"Absolute Mixer Level",
									"Preset Recall"};
		// Command string ID
		public string[] CommandID = {"MUT0","#LVL","LVL0","MIX0","%PR0"};
		// Command Range index
		public ushort[] CommandDatMax = {1, 1, 220, 161, 29};
		/////////////////////////////////////////////////////////////////////////////////////
		public void SetLanguage(string s)
		{
			// Writes the static field, so the language chosen through any instance applies to all
			// of them.
			strLanguage = s;
		}
		/// <summary>
		/// Exact, case-sensitive comparison with "ch"; any other value, including the default "en",
		/// gives false.
		/// </summary>
		public bool Is_ch()
		{
			if (strLanguage == "ch")
			{
				return true;
			}
			else
				return false;
		}
		/////////////////////////////////////////////////////////////////////////////////////
        // General Rectangle, Color and String Function
        private static string strLanguage = "en";
        /// <summary>
        /// Returns a copy with width and height raised to at least 10, keeping the location.
        /// Rectangle is a struct, so the caller's value is untouched; a 4x30 rectangle comes back
        /// as 10x30.
        /// </summary>
        public Rectangle Rect(Rectangle rect)
        {
            if (rect.Width < 10)
                rect.Width = 10;
            if (rect.Height < 10)
                rect.Height = 10;
            return rect;
        }
        /// <summary>
        /// Grows the size (or shrinks it, with negative deltas) while the top-left corner stays
        /// put; unlike Rect, it applies no minimum.
        /// </summary>
        public Rectangle RectScale(Rectangle rect, int nX, int nY)
        {
            Rectangle scaledRect = rect;

            scaledRect.Width = rect.Width + nX;
            scaledRect.Height = rect.Height + nY;
            return scaledRect;
        }
        /// <summary>
        /// Opens the dialog modally, seeded with the current color and the saved custom colors. On
        /// OK the custom colors are kept for the next call and the pick is returned; on any other
        /// result the input color comes back unchanged.
        /// </summary>
        public Color SetColor(Color color)
        {
            dlgColor.AllowFullOpen = true;
            dlgColor.FullOpen = true;

            dlgColor.Color = color;
            dlgColor.CustomColors = colorCustom;

            if (dlgColor.ShowDialog() == DialogResult.OK)
            {
                colorCustom = dlgColor.CustomColors;
                return dlgColor.Color;
            }
            else
                return color;
        }
        /// <summary>
        /// Clamps through Rect first so the fill and the border cover the same minimum-size area.
        /// </summary>
        public void FillRectangle(Graphics g, Rectangle rect, Color color, Border3DStyle style)
        {
            rect = Rect(rect);
            SolidBrush brush = new SolidBrush(color);
            g.FillRectangle(brush, rect);
            brush.Dispose();

            ControlPaint.DrawBorder3D(g, rect, style);
        }
        /// <summary>
        /// The gradient spans the full clamped height, with the top color at the upper edge and the
        /// bottom color at the lower edge.
        /// </summary>
        public void FillGradientRectangle2(Graphics g, Rectangle rect, Color colorTop, Color colorBottom, Border3DStyle style)
        {
            rect = Rect(rect);
            LinearGradientBrush brush = new LinearGradientBrush(rect, colorTop, colorBottom, LinearGradientMode.Vertical);
            g.FillRectangle(brush, rect);
            brush.Dispose();

            DrawBorder3D(g, rect, style);
        }
        /// <summary>
        /// The brush is defined on the top half only, so filling the whole rectangle repeats the
        /// gradient over the lower half as the wrap mode sets. The border goes through
        /// DrawBorder3D, which clamps its own copy of the rectangle.
        /// </summary>
        public void FillGradientRectangle(Graphics g, Rectangle rect, Color colorTop, Color colorBottom, Border3DStyle style)
        {
            Rectangle rectGradient = new Rectangle(rect.Location.X, rect.Location.Y, rect.Width, rect.Height / 2);
            LinearGradientBrush brush = new LinearGradientBrush(rectGradient, colorTop, colorBottom, LinearGradientMode.Vertical);
            brush.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipX;
            g.FillRectangle(brush, rect);
            brush.Dispose();

            DrawBorder3D(g, rect, style);
        }
        /// <summary>
        /// Applies the same minimum size as the fills so borders line up with them.
        /// </summary>
        public void DrawBorder3D(Graphics g, Rectangle rect, Border3DStyle style)
        {
            ControlPaint.DrawBorder3D(g, Rect(rect), style);
        }
        /// <summary>
        /// Bounds-tolerant Substring: a range running past the end yields "", and a length of zero
        /// or less means to the end. For "ABCDE": (1,3) gives "BCD", (3,5) gives "", and (2,-1)
        /// gives "CDE".
        /// </summary>
        public string SubString(string str, int nStart, int nLength)
        {
            if (nStart + nLength > str.Length)
                return "";
            else
            {
                if (nLength > 0)
                {
                    if (str.Length > nStart + nLength)
                    {
                        return str.Substring(nStart, nLength);
                    }
                }
                // Reached when the range ends exactly at the end of the string or the length is
                // not positive; both cases mean the rest of the string.
                return str.Substring(nStart);
            }
        }
        public string NumToStr(int nNum)
        {
            return Convert.ToString(nNum);
        }
        /// <summary>
        /// Formats with nDecimal places through the two-argument overload, then left-pads with
        /// zeros until the integer part has nDigit digits; negative numbers are not padded. For 5.5
        /// with nDigit 3 and nDecimal 1, "5.5" has one integer digit, so two zeros give "005.5".
        /// </summary>
        public string NumToStr(double nNum, int nDigit, int nDecimal)
        {
            int n, nDigitActual = 1;
            string str;

            str = NumToStr(nNum, nDecimal);

            if (nNum >= 0.0)
            {
                // Counts integer digits by repeated division by 10; values from 0 to just under 10
                // count as one digit.
                while (nNum >= 10.0)
                {
                    nNum /= 10.0;
                    nDigitActual++;
                }

                // Padding happens after the two-argument overload's 8-character cap, so the padded
                // result can exceed 8 characters.
                for (n = 0; n < nDigit - nDigitActual; n++)
                    str = str.Insert(0, "0");
            }

            return str;
        }
        /// <summary>
        /// Truncates rather than rounds. The text is cut at the separator when nDecimal is 0;
        /// otherwise it is padded with zeros and cut to nDecimal places. 3.14159 with 2 gives
        /// "3.14", 5 with 2 gives "5.00", and 2.9 with 0 gives "2".
        /// </summary>
        public string NumToStr(double nNum, int nDecimal)
        {
            int n;
            string str;
            // Convert.ToString follows the current culture, so both '.' and ',' are searched as
            // the decimal separator.
            str = Convert.ToString(nNum);

            int nIndex = str.IndexOf('.');

            if (nIndex < 0)
                nIndex = str.IndexOf(',');

            if (nDecimal == 0)
            {                
                if (nIndex >= 0)
                    str = str.Substring(0, nIndex);
            }
            else
            {
                // A string that begins with the separator gets a leading zero, which moves the
                // separator to index 1.
                if (nIndex == 0)
                {
                    nIndex = 1;
                    str = str.Insert(0, "0");
                }
                // Whole numbers get a separator appended so the zero padding lands after it.
                if (nIndex < 0)
                {
                    nIndex = str.Length;
                    str = str.Insert(str.Length, ".");
                }

                // Appending nDecimal zeros guarantees enough characters for the cut below, even
                // when the number had fewer decimals.
                for (n = 0; n < nDecimal; n++)
                    str = str.Insert(str.Length, "0");

                // Keeps the integer part, the separator and exactly nDecimal digits: for "5.00",
                // index 1 plus 2 plus 1 gives a length of 4.
                str = str.Substring(0, nIndex + nDecimal + 1);
            }

            // Every result is capped at 8 characters; longer numbers lose their rightmost
            // characters.
            if (str.Length > 8)
                str = str.Substring(0, 8);
            return str;
        }
        /// <summary>
        /// Parses an optional leading '-' followed by decimal digits, stopping at the first other
        /// character instead of throwing: "12ab" gives 12, "-7" gives -7, and "" or "x5" give 0.
        /// </summary>
        public int StrToInt32(string str)
        {
            char[] chrData = str.ToCharArray();

            bool bMinus = false;
            int nNum = 0;

            for (int n = 0; n < str.Length; n++)
            {
                // A minus sign counts only in the first position; anywhere else it ends the
                // number.
                if (n == 0 && chrData[0] == '-')
                {
                    bMinus = true;
                }
                else if (chrData[n] >= '0' && chrData[n] <= '9')
                {
                    nNum *= 10;
                    nNum += chrData[n] - '0';
                }
                else
                {
                    break;
                }
            }

            if (bMinus)
                nNum *= -1;
            return nNum;
        }
        /// <summary>
        /// Reads all digits as one integer while counting the digits after the point, then divides
        /// once: "-3.25" builds 325 with nDecimal 100 and returns -3.25. Only '.' acts as a
        /// separator, regardless of culture, and any other character ends parsing.
        /// </summary>
        public double StrToDouble(string str)
        {
            char[] chrData = str.ToCharArray();

            bool bDecimal = false;
            bool bMinus = false;
            int nDecimal = 1;
            double nNum = 0;

            for (int n = 0; n < str.Length; n++)
            {
                if (n == 0 && chrData[0] == '-')
                {
                    bMinus = true;
                }
                else if (chrData[n] >= '0' && chrData[n] <= '9')
                {
                    nNum *= 10;
                    nNum += chrData[n] - '0';
                    // Each digit after the point adds a factor of ten to the divisor.
                    if (bDecimal)
                        nDecimal *= 10;
                }
                else if (chrData[n] == '.')
                    bDecimal = true;
                else
                {
                    break;
                }
            }
            nNum /= nDecimal;

            if (bMinus)
                nNum *= -1.0;
            return nNum;
        }
        /// <summary>
        /// Renders each character as two uppercase hex digits, joined by commas inside angle
        /// brackets; "AB" becomes "&lt;41,42&gt;".
        /// </summary>
        public string StrReadable(string str)
        {
            int nIndex;
            string str0 = "<";
            for (int n = 0; n < str.Length; n++)
            {
                // High nibble: 0 to 9 map to '0' to '9' (48 to 57); above that, 57 is removed and
                // 64 added, so 10 (58) becomes 'A' (65).
                nIndex = str[n] / 16 + 48;
                if (nIndex > 57)
                    nIndex = nIndex - 57 + 65 - 1;
                str0 += (char)nIndex;
                // Low nibble, converted the same way.
                nIndex = str[n] % 16 + 48;
                if (nIndex > 57)
                    nIndex = nIndex - 57 + 65 - 1;
                str0 += (char)nIndex;
                if (n < str.Length - 1)
                    str0 += ",";
            }
            str0 += ">";
            return str0;
        }
        /// <summary>
        /// Replaces the character at nPos with CharDecode(nDat), the alphabet entry at that index;
        /// a position at or past the end leaves the string unchanged. For "ABC" with nDat 3 and
        /// nPos 1, inserting 'C' at index 2 gives "ABCC", and dropping index 1 leaves "ACC".
        /// </summary>
        public string StrSetCharEncode(string strDat, int nDat, int nPos)
        {
            string str = "";
            str += CharDecode(nDat);

            if (nPos < strDat.Length)
            {
                strDat = strDat.Insert(nPos + 1, str);
                strDat = strDat.Substring(0, nPos) + strDat.Substring(nPos + 1);
            }
            return strDat;
        }
        /// <summary>
        /// Returns the element at nID unboxed as int, or -1 when nID is past the end; elements must
        /// be boxed ints for the cast to succeed.
        /// </summary>
        public int GetArrayInt(System.Collections.ArrayList nTarget, int nID)
        {
            if (nID < nTarget.Count)
                return (int)nTarget[nID];
            else
                return -1;
        }
        /// <summary>
        /// Builds a new list holding the same element references, so a later Add or Remove on one
        /// list does not affect the other.
        /// </summary>
        public System.Collections.ArrayList CopyArray(System.Collections.ArrayList arraySource)
        {
            System.Collections.ArrayList arrayCopy = new System.Collections.ArrayList();

            for (int n = 0; n < arraySource.Count; n++)
                arrayCopy.Add(arraySource[n]);

            return arrayCopy;
        }
        /// <summary>
        /// Writes nNum as up to four base-96 digits, most significant first, each stored as the
        /// digit plus ' ' (so digit 0 is a space), then strips leading spaces. 100 = 1*96 + 4 gives
        /// "  !$", trimmed to "!$".
        /// </summary>
        public string ConvNumToAscStr(int nNum)
        {
            int n = 3;
            int nPow;
            string str = "";
            for (; n >= 0; n--)
            {
                // Place value for digit n: 96 cubed, 96 squared, 96, then 1.
                nPow = (int)Math.Pow(96, n);
                byte nDat;
                // The last digit takes whatever remains after the higher places were subtracted.
                if (n == 0)
                    nDat = (byte)nNum;
                else if (nNum >= nPow)
                {
                    nDat = (byte)(nNum / nPow);
                    nNum -= nDat * nPow;
                }
                else
                    nDat = 0;
                str += (char)(nDat + ' ');
            }

            // Finds the first non-space character; interior zero digits stay as spaces, since only
            // the leading run is skipped.
            for (n = 0; n < str.Length; n++)
            {
                if (str[n] != ' ')
                    break;
            }
            // A length of -1 makes SubString return everything from n onward.
            str = SubString(str, n, -1);

            // All digits were zero; a single space keeps the result non-empty, and it still
            // decodes to 0.
            if (str == "")
                str = " ";
            return str;
        }
        /// <summary>
        /// Picks one base-96 digit character, counting nDigit from the least significant end;
        /// digits beyond the trimmed string are zero, that is, a space. For 100 ("!$"), digit 0 is
        /// '$', digit 1 is '!', and digit 2 is ' '.
        /// </summary>
        public byte ConvNumToAsc(int nNum, int nDigit)
        {
            string str = ConvNumToAscStr(nNum);
            if (nDigit < str.Length)
                return (byte)str[str.Length - nDigit - 1];
            else
                return (byte)' ';
        }
        /// <summary>
        /// Inverse of ConvNumToAscStr over nDigits bytes, most significant first: the bytes of "!$"
        /// give (33-32)*96 + (36-32) = 100.
        /// </summary>
        public int ConvAscToNum(byte[] nBuf, int nIdx, int nDigits)
        {
            int nNum = 0;
            for (int n = 0; n < nDigits; n++)
            {
                nNum *= 96;
                nNum += (nBuf[nIdx + n] - ' ');
            }
            return nNum;
        }
        /// <summary>
        /// Same decoding over a list of boxed ints. Positions past the end still shift by 96 but
        /// add nothing, so they act as zero digits: reading 3 digits of [33,36] from index 0 gives
        /// 100*96 = 9600.
        /// </summary>
        public int ConvAscToNum(System.Collections.ArrayList nArray, int nIdx, int nDigits)
        {
            int nNum = 0;
            for (int n = 0; n < nDigits; n++)
            {
                nNum *= 96;
                if(nIdx+n < nArray.Count)
                    nNum += (int)nArray[nIdx + n] - ' ';
            }
            return nNum;
        }
        /// <summary>
        /// Returns the character's index in strCharCode; a character outside the alphabet gives 0,
        /// the same as a space.
        /// </summary>
        public int CharEncode(char nChar)
        {
            for (int n = 0; n < strCharCode.Length; n++)
            {
                if (nChar == strCharCode[n])
                    return n;
            }
            return 0;
        }
        public string StrEncode(string str, int nLen)
        {
            int m, n;
            string str0 = "";
            for (m = 0; m < nLen; m++)
            {
                if (m < str.Length)
                {
                    for (n = 0; n < strCharCode.Length; n++)
                    {
                        if (str[m] == strCharCode[n])
                        {
                            str0 += (char)(n + 1);
                            break;
                        }
                    }
                    // The search ran off the end, so the character is outside the alphabet.
                    if (n >= strCharCode.Length)
                        str0 += "\u0001";
                }
                else
                    str0 += "\u0001";
            }
            return str0;
        }
        /// <summary>
        /// Replaces each space with '_' and leaves every other character as it is; the length does
        /// not change.
        /// </summary>
        public string StrSpaceConv(string str)
        {
            string str0 = "";
            for (int n = 0; n < str.Length; n++)
            {
                if (str[n] == ' ')
                    str0 += '_';
                else
                    str0 += str[n];
            }
            return str0;
        }
        /// <summary>
        /// Removes trailing spaces only; leading spaces stay, and an all-space or empty string
        /// gives "".
        /// </summary>
        public string StrShrink(string str)
        {
            for (int n = str.Length - 1; n >= 0; n--)
            {
                if (str[n] != ' ')
                    return SubString(str, 0, n + 1);
            }
            return "";
        }
        /// <summary>
        /// Right-pads with spaces to nChar characters; a string already that long is returned as it
        /// is, never cut.
        /// </summary>
        public string StrExpand(string str, int nChar)
        {
            string str0 = str;
            for (int n = 0; n < nChar - str.Length; n++)
                str0 += " ";
            return str0;
        }
        /// <summary>
        /// Inverse of CharEncode; an index outside the alphabet gives a space.
        /// </summary>
        public char CharDecode(int nNum)
        {
            if (nNum >= 0 && nNum < strCharCode.Length)
                return strCharCode[nNum];
            else
                return ' ';
        }
        public string StrDecode(string str)
        {
            int n;
            string str0 = "";
            for (n = 0; n < str.Length; n++)
            {
                if (str[n] - 1 < strCharCode.Length)
                    str0 += strCharCode[str[n] - 1];
            }

            // Each trailing space is cut with SubString. A length of 0 returns the whole
            // remainder, so a result made only of spaces stops at one space rather than becoming
            // empty.
            for (n = str0.Length - 1; n >= 0; n--)
            {
                if (str0[n] == ' ')
                    str0 = SubString(str0, 0, n);
                else
                    break;

            }
            return str0;
        }
        /// <summary>
        /// Encodes exactly nPasswordLen (4) positions: each plain character is found in
        /// strCharPasswordDecode and replaced by the character at the same index in its position's
        /// substitution row. A missing or unknown character gets that position's marker from
        /// strCharPasswordEncodeNull instead, so the output always has 4 characters and input
        /// beyond 4 is ignored.
        /// </summary>
        public string PasswordEncode(string str)
        {
            int n, nIndex;
            string str0 = "";
            for (n = 0; n < nPasswordLen; n++)
            {
                for (nIndex = 0; nIndex < strCharPasswordDecode.Length; nIndex++)
                {
                    // The length test makes short input run through the whole search, leaving
                    // nIndex at the alphabet length so the marker branch is taken.
                    if (str.Length > n && str[n] == strCharPasswordDecode[nIndex])
                        break;
                }
                if (nIndex < strCharPasswordDecode.Length)
                    str0 += strCharPasswordEncode[n % 4][nIndex];
                else
                    str0 += strCharPasswordEncodeNull[n];
            }
            return str0;
        }
        /// <summary>
        /// Reverses PasswordEncode by searching each position's row for the encoded character.
        /// Decoding stops at the first character not found; the markers are not letters or digits,
        /// so a 2-character password encoded with two markers decodes back to 2 characters.
        /// </summary>
        public string PasswordDecode(string str)
        {
            int n, nIndex;
            string str0 = "";
            for (n = 0; n < nPasswordLen; n++)
            {
                for (nIndex = 0; nIndex < strCharPasswordDecode.Length; nIndex++)
                {
                    if (str.Length > n && str[n] == strCharPasswordEncode[n % 4][nIndex])
                        break;
                }
                if (nIndex < strCharPasswordDecode.Length)
                    str0 += strCharPasswordDecode[nIndex];
                else
                    break;
            }
            return str0;
        }

        // LSB 0-3,4-7
        public char NumToHex(int nNum, int nDigit)
        {
            // Returns hex digit nDigit of nNum as an uppercase character, digit 0 being the lowest
            // nibble. For 419 (0x1A3), digit 0 is 419 % 16 = 3, giving '3'; digit 1 is (419 % 256)
            // / 16 = 10, giving 'A'; digit 2 is 419 / 256 = 1, giving '1'. Any nDigit above 2 is
            // read as nNum / 4096.
            int n;
            if (nDigit == 0)
                n = nNum % 16;
            else if (nDigit == 1)
            {
                if (nNum >= 256)
                    n = (nNum % 256) / 16;
                else
                    n = nNum / 16;
            }
            else if (nDigit == 2)
            {
                if (nNum >= 4096)
                    n = (nNum % 4096) / 256;
                else
                    n = nNum / 256;
            }
            else
                n = nNum / 4096;

            // Values 0 to 9 are shifted onto '0'; 10 to 15 get 55 added, so 10 becomes 'A' (65).
            char ch = (char)n;
            if (ch < 10)
                ch += '0';
            else
                ch += (char)(55);

            return ch;
        }

        /// <summary>
        /// Combines a high and a low hex character, in either case, into a value from 0 to 255:
        /// "1A" gives 16 + 10 = 26. Any character other than 1 to 9 or A to F, including '0', adds
        /// nothing, so invalid input reads as zero in that place.
        /// </summary>
        public int HexToNum(char nHex1, char nHex0)
        {
            int nHex = 0;

            if (nHex1 == '1')
                nHex = 16;
            else if (nHex1 == '2')
                nHex = 32;
            else if (nHex1 == '3')
                nHex = 48;
            else if (nHex1 == '4')
                nHex = 64;
            else if (nHex1 == '5')
                nHex = 80;
            else if (nHex1 == '6')
                nHex = 96;
            else if (nHex1 == '7')
                nHex = 112;
            else if (nHex1 == '8')
                nHex = 128;
            else if (nHex1 == '9')
                nHex = 144;
            else if (nHex1 == 'A' || nHex1 == 'a')
                nHex = 160;
            else if (nHex1 == 'B' || nHex1 == 'b')
                nHex = 176;
            else if (nHex1 == 'C' || nHex1 == 'c')
                nHex = 192;
            else if (nHex1 == 'D' || nHex1 == 'd')
                nHex = 208;
            else if (nHex1 == 'E' || nHex1 == 'e')
                nHex = 224;
            else if (nHex1 == 'F' || nHex1 == 'f')
                nHex = 240;

            // The low digit is added onto the high nibble's value.
            if (nHex0 == '1')
                nHex += 1;
            else if (nHex0 == '2')
                nHex += 2;
            else if (nHex0 == '3')
                nHex += 3;
            else if (nHex0 == '4')
                nHex += 4;
            else if (nHex0 == '5')
                nHex += 5;
            else if (nHex0 == '6')
                nHex += 6;
            else if (nHex0 == '7')
                nHex += 7;
            else if (nHex0 == '8')
                nHex += 8;
            else if (nHex0 == '9')
                nHex += 9;
            else if (nHex0 == 'A' || nHex0 == 'a')
                nHex += 10;
            else if (nHex0 == 'B' || nHex0 == 'b')
                nHex += 11;
            else if (nHex0 == 'C' || nHex0 == 'c')
                nHex += 12;
            else if (nHex0 == 'D' || nHex0 == 'd')
                nHex += 13;
            else if (nHex0 == 'E' || nHex0 == 'e')
                nHex += 14;
            else if (nHex0 == 'F' || nHex0 == 'f')
                nHex += 15;
            return nHex;
        }
        
    }
}
