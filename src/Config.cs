/*
 * Holds the program's settings as a flat list of "Type_Name:value" strings and fills that list
 * with defaults. Config only contributes the key names and Init, and every read and write goes
 * through the inherited CtlBase accessors. Per-device communication keys hold 16 comma-separated
 * values. Link keys hold 32 values, one per link group. Init must run before any lookup; until
 * then the list is empty and every getter returns its fallback value.
 */
namespace XConsole
{
    /// <summary>
    /// Each constant is a full entry title, so it can be passed directly to the title-based getters
    /// and setters of CtlBase.
    /// </summary>
    public class Config : CtlBase
    {
        // Sys
        public const string strDevMax = "Int_DevMax";

        // Comm
        public const string strCommType = "Int_CommType";
        public const string strCommOnline = "Int_CommOnline";
        public const string strCommPort = "Int_CommPort";
        /// <summary>
        /// Device n's address is spread across the four keys at position n, so
        /// GetParamInt(strCommIP1, 2) reads the first octet of the third device.
        /// </summary>
        public const string strCommIP1 = "Int_CommIP1";
        public const string strCommIP2 = "Int_CommIP2";
        public const string strCommIP3 = "Int_CommIP3";
        public const string strCommIP4 = "Int_CommIP4";
        public const string strDelayTemp = "Int_DelayTemp";
        public const string strDelayUnit = "Str_DelayUnit";
        /// <summary>
        /// This is the only Rect entry. Its default "0,0,1024,768" is read by GetParamRect as X=0,
        /// Y=0, Width=1024, Height=768.
        /// </summary>
        public const string strRectApp = "Rect_App";
        public const string strGraphPlotMin = "Int_GraphPlotMin";
        public const string strGraphPlotMax = "Int_GraphPlotMax";

        // DrawGraph
        public const string strGraphMagColor1 = "Color_GraphMag1";
        public const string strGraphMagColor2 = "Color_GraphMag2";
        public const string strGraphMagColor3 = "Color_GraphMag3";
        public const string strGraphMagColor4 = "Color_GraphMag4";
        public const string strGraphMagColor5 = "Color_GraphMag5";
        public const string strGraphMagColor6 = "Color_GraphMag6";
        public const string strGraphMagColor7 = "Color_GraphMag7";
        public const string strGraphMagColor8 = "Color_GraphMag8";
        /// <summary>
        /// The numbering jumps from 8 to 11 on purpose, and Init builds these same names with the
        /// expression i &lt; 8 ? i + 1 : i + 3.
        /// </summary>
        public const string strGraphMagColor11 = "Color_GraphMag11";
        public const string strGraphMagColor12 = "Color_GraphMag12";
        public const string strGraphMagColor13 = "Color_GraphMag13";
        public const string strGraphMagColor14 = "Color_GraphMag14";
        public const string strGraphMagColor15 = "Color_GraphMag15";
        public const string strGraphMagColor16 = "Color_GraphMag16";
        public const string strGraphMagColor17 = "Color_GraphMag17";
        public const string strGraphMagColor18 = "Color_GraphMag18";

        /// <summary>
        /// The phase colours are seeded from the same eight-colour palette as the magnitude
        /// colours, so phase n and magnitude n start out identical.
        /// </summary>
        public const string strGraphPhaseColor1 = "Color_GraphPhase1";
        public const string strGraphPhaseColor2 = "Color_GraphPhase2";
        public const string strGraphPhaseColor3 = "Color_GraphPhase3";
        public const string strGraphPhaseColor4 = "Color_GraphPhase4";
        public const string strGraphPhaseColor5 = "Color_GraphPhase5";
        public const string strGraphPhaseColor6 = "Color_GraphPhase6";
        public const string strGraphPhaseColor7 = "Color_GraphPhase7";
        public const string strGraphPhaseColor8 = "Color_GraphPhase8";
        public const string strGraphPhaseColor11 = "Color_GraphPhase11";
        public const string strGraphPhaseColor12 = "Color_GraphPhase12";
        public const string strGraphPhaseColor13 = "Color_GraphPhase13";
        public const string strGraphPhaseColor14 = "Color_GraphPhase14";
        public const string strGraphPhaseColor15 = "Color_GraphPhase15";
        public const string strGraphPhaseColor16 = "Color_GraphPhase16";
        public const string strGraphPhaseColor17 = "Color_GraphPhase17";
        public const string strGraphPhaseColor18 = "Color_GraphPhase18";

        // Linkage
        public const string strLinkName = "Str_LinkName";
        /// <summary>
        /// Each of these Int keys holds 32 comma-separated values, and position g belongs to link
        /// group g.
        /// </summary>
        public const string strLinkEnable = "Int_LinkEnable";
        public const string strLinkDevices = "Int_LinkDevices";
        public const string strLinkIO = "Int_LinkIO";
        public const string strLinkModMute = "Int_LinkModMute";
        public const string strLinkModGain = "Int_LinkModGain";
        public const string strLinkModPol = "Int_LinkModPol";
        public const string strLinkModDelay = "Int_LinkModDelay";
        public const string strLinkModEQ = "Int_LinkModEQ";
        public const string strLinkModGEQ = "Int_LinkModGEQ";
        public const string strLinkModXOver = "Int_LinkModXOver";
        public const string strLinkModComp = "Int_LinkModComp";
        public const string strLinkModLimit = "Int_LinkModLimit";
        public const string strLinkModMix = "Int_LinkModMix";
        /// <summary>
        /// Position g of Int_LinkDevN together with position g of Int_LinkChN gives the Nth member
        /// of group g, which allows eight member slots per group.
        /// </summary>
        public const string strLinkDev1 = "Int_LinkDev1";
        public const string strLinkCh1 = "Int_LinkCh1";
        public const string strLinkDev2 = "Int_LinkDev2";
        public const string strLinkCh2 = "Int_LinkCh2";
        public const string strLinkDev3 = "Int_LinkDev3";
        public const string strLinkCh3 = "Int_LinkCh3";
        public const string strLinkDev4 = "Int_LinkDev4";
        public const string strLinkCh4 = "Int_LinkCh4";
        public const string strLinkDev5 = "Int_LinkDev5";
        public const string strLinkCh5 = "Int_LinkCh5";
        public const string strLinkDev6 = "Int_LinkDev6";
        public const string strLinkCh6 = "Int_LinkCh6";
        public const string strLinkDev7 = "Int_LinkDev7";
        public const string strLinkCh7 = "Int_LinkCh7";
        public const string strLinkDev8 = "Int_LinkDev8";
        public const string strLinkCh8 = "Int_LinkCh8";

        /// <summary>
        /// The base constructor creates an empty list, and nothing is added until Init is called.
        /// </summary>
        public Config()
        {

        }

        /// <summary>
        /// Adds every title above with its default value. Link keys hold one value per link group
        /// (members are 1-based device and channel numbers, 0 for none); connection keys hold one
        /// value per device (the port as a list index, the IP as four octets).
        /// </summary>
        public void Init()
        {
            int i;
            // Clearing first lets Init reset the settings to defaults. Without it, the new entries
            // would be appended after the old ones, and GetParamIdx, which returns the first
            // match, would still find the old values.
            strParam.Clear();
            // Int_DevMax ends up at index 0, which is the entry that SetLocation and SetSize
            // address by position.
            strParam.Add(strDevMax + ":16");
            strParam.Add(strCommType + ":0");
            strParam.Add(strCommOnline + ":" + Values("0", 16));
            strParam.Add(strCommPort + ":" + Values("0", 16));
            strParam.Add(strCommIP1 + ":" + Values("0", 16));
            strParam.Add(strCommIP2 + ":" + Values("0", 16));
            strParam.Add(strCommIP3 + ":" + Values("0", 16));
            strParam.Add(strCommIP4 + ":" + Values("0", 16));
            strParam.Add(strDelayTemp + ":20");
            strParam.Add(strDelayUnit + ":m");
            strParam.Add(strRectApp + ":0,0,1024,768");
            strParam.Add(strGraphPlotMin + ":-18");
            strParam.Add(strGraphPlotMax + ":18");
            // This palette holds eight "R,G,B" triples that GetParamColor parses. Both colour
            // loops cycle through it with i % 8.
            string[] strColor = { "255,255,0", "0,255,0", "0,255,255", "255,0,255", "255,128,0", "128,128,255", "255,0,0", "255,255,255" };
            // i=0 gives "Color_GraphMag1:255,255,0", i=7 gives "Color_GraphMag8:255,255,255", and
            // i=8 gives "Color_GraphMag11:255,255,0", so Mag11 through Mag18 repeat the colours of
            // Mag1 through Mag8.
            for (i = 0; i < 16; i++) strParam.Add("Color_GraphMag" + sys.NumToStr(i < 8 ? i + 1 : i + 3) + ":" + strColor[i % 8]);
            for (i = 0; i < 16; i++) strParam.Add("Color_GraphPhase" + sys.NumToStr(i < 8 ? i + 1 : i + 3) + ":" + strColor[i % 8]);
            // Values("", 32) yields 31 commas. GetParamStrArray splits that into 32 empty names,
            // one per link group.
            strParam.Add(strLinkName + ":" + Values("", 32));
            string[] strLink = { strLinkEnable, strLinkDevices, strLinkIO, strLinkModMute, strLinkModGain, strLinkModPol,
                strLinkModDelay, strLinkModEQ, strLinkModGEQ, strLinkModXOver, strLinkModComp, strLinkModLimit, strLinkModMix };
            // All thirteen link flag keys start at 0 for every one of the 32 groups.
            for (i = 0; i < strLink.Length; i++) strParam.Add(strLink[i] + ":" + Values("0", 32));
            for (i = 1; i <= 8; i++)
            {
                strParam.Add("Int_LinkDev" + sys.NumToStr(i) + ":" + Values("0", 32));
                strParam.Add("Int_LinkCh" + sys.NumToStr(i) + ":" + Values("0", 32));
            }
        }

        /// <summary>
        /// Joins nCount copies of strValue with commas, so Values("0", 3) gives "0,0,0". When
        /// nCount is 1 or less the loop does not run and a single copy is returned.
        /// </summary>
        private string Values(string strValue, int nCount)
        {
            string str = strValue;
            for (int i = 1; i < nCount; i++) str += "," + strValue;
            return str;
        }
    }
}
