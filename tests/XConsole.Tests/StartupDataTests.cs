/*
 * Each test builds the frame as the program's start does, stops it, and then works only on
 * frame.doc, opening the config, the factory data or the layout and comparing values in their
 * displayed text form. One test instead cuts XStartup.xcfg in half, reads the error box through
 * Answers and restores the file afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;
using XConsole;

namespace XConsole.Tests
{
    /// <summary>
    /// Doc reading the data files shipped next to the program, as the start does.
    /// </summary>
    public class StartupDataTests
    {
        /// <summary>
        /// The document as the start builds it from the shipped files.
        /// </summary>
        private Doc OpenDoc()
        {
            WndFrame frame = Start.Frame();
            // The frame and its ports are disposed before the doc is returned, and the tests then
            // use only the doc's own methods.
            Start.Stop(frame);
            return frame.doc;
        }

        [Fact]
        public void DamagedConfigGivesTheErrorBoxAndTheProgramStillStarts()
        {
            string strFile = Application.StartupPath + "\\XStartup.xcfg";
            string strText = File.ReadAllText(strFile);
            try
            {
                // Keeping half the text, for example 500 of 1000 characters, breaks the XML; the
                // finally puts the full text back even when an assertion fails.
                File.WriteAllText(strFile, strText.Substring(0, strText.Length / 2));
                // Answers has to exist before the frame is made, because the error box is modal
                // and comes up inside Start.Frame; without it the start would wait on that box.
                using (Answers answers = new Answers())
                {
                    WndFrame frame = Start.Frame();
                    // The box's label text is recorded, and the box is cancelled because bMsgOK
                    // stays false.
                    Assert.Contains("Configuration File Error", answers.strMsg);
                    // The device window is looked up by its Str_ID and must still be shown after
                    // the error.
                    Assert.True(frame.wndUsr[frame.doc.WndIdx("Str_ID", "%WndDev")].Visible);
                    Start.Stop(frame);
                }
            }
            finally
            {
                File.WriteAllText(strFile, strText);
            }
        }

        [Fact]
        public void ConfigGivesLoopbackDevicesOfflineOverEthernet()
        {
            Doc doc = OpenDoc();
            Assert.True(doc.XmlConfigOpen(true));
            Assert.Equal(1, doc.config.GetParamInt(Config.strCommType));
            string[] strIP = { Config.strCommIP1, Config.strCommIP2, Config.strCommIP3, Config.strCommIP4 };
            int[,] nIP = { { 127, 0, 0, 1 }, { 127, 0, 0, 2 } };
            for (int dev = 0; dev < 2; dev++)
                for (int i = 0; i < 4; i++) Assert.Equal(nIP[dev, i], doc.config.GetParamInt(strIP[i], dev));
            // The online flag is checked as 0 for devices 0 to 15.
            for (int dev = 0; dev < 16; dev++) Assert.Equal(0, doc.config.GetParamInt(Config.strCommOnline, dev));
        }

        [Fact]
        public void FactoryDataIsNeutralAndFormatted()
        {
            Doc doc = OpenDoc();
            Assert.True(doc.XmlDatOpen(0, true, ""));
            // io 0 is the inputs and io 1 the outputs; only outputs have the mix checked.
            for (int io = 0; io < 2; io++)
                for (int ch = 0; ch < 8; ch++)
                {
                    Assert.Equal("0.0dB", doc.DatGetStr("Int_LVL0", 0, io, ch, 0, true));
                    Assert.Equal("Off", doc.DatGetStr("Int_MUT0", 0, io, ch, 0, true));
                    Assert.Equal("1000Hz", doc.DatGetStr("Int_EQF0", 0, io, ch, 4, true));
                    for (int b = 0; b < 8; b++)
                    {
                        Assert.Equal("0.0dB", doc.DatGetStr("Int_EQL0", 0, io, ch, b, true));
                        Assert.Equal("0.33oct", doc.DatGetStr("Int_EQB0", 0, io, ch, b, true));
                    }
                    Assert.Equal("20000Hz", doc.DatGetStr("Int_XRF0", 0, io, ch, 1, true));
                    // Int_EQL1 at index 30 is checked on inputs only.
                    if (io == 0) Assert.Equal("0.0dB", doc.DatGetStr("Int_EQL1", 0, io, ch, 30, true));
                    // Output n takes input n at 0 dB and nothing else.
                    if (io == 1)
                        for (int i = 0; i < 8; i++) Assert.Equal(i == ch ? "0.0dB" : "-80.0dB", doc.DatGetStr("Int_MIX0", 0, io, ch, i, true));
                }
        }

        [Fact]
        public void ConfigLinkGroupCarriesGainOfInput1ToInput2()
        {
            Doc doc = OpenDoc();
            Assert.True(doc.XmlConfigOpen(true));
            Assert.True(doc.XmlDatOpen(0, true, ""));
            // Setting input 1 (io 0, channel 0) to the raw value 100 must show as -10.0dB on input
            // 2, which the config links to it, while input 3 and output 2 keep 0.0dB.
            doc.DatSet("Int_LVL0", 0, 0, 0, 0, 100, false, true);
            Assert.Equal("-10.0dB", doc.DatGetStr("Int_LVL0", 0, 0, 1, 0, true));
            Assert.Equal("0.0dB", doc.DatGetStr("Int_LVL0", 0, 0, 2, 0, true));
            Assert.Equal("0.0dB", doc.DatGetStr("Int_LVL0", 0, 1, 1, 0, true));
        }

        [Fact]
        public void LayoutHoldsTheWindowsAndEveryControlIsUsable()
        {
            Doc doc = OpenDoc();
            Assert.True(doc.XmlCADOpen(true));
            foreach (string strID in new string[] { "%WndDev", "WndCh", "WndMeter", "WndGain", "WndMix" })
                Assert.True(doc.WndIdx("Str_ID", strID) >= 0, strID);
            // The empty entry lets controls without a process pass the check on Str_Process.
            string[] strProcess = { "", "%P_PEQRESET", "%P_GEQRESET", "%P_CHANGECH", "%P_GRAPHOPTION", "%P_RESET",
                "%P_PRESETS", "%P_FIRSETUP", "%P_MICSETUP", "%P_DEVICE" };
            CtlInfo ctlInfo = new CtlInfo();
            List<string> strUsed = new List<string>();
            for (int i = 0; i < doc.CtlCount(); i++)
            {
                Ctl ctl = doc.ctl[i];
                Assert.True(ctlInfo.StrTypeValid(ctl.strType), ctl.strType);
                string strMod = ctl.GetParamStr("Str_Module");
                Assert.True(strMod == "" || doc.ModIdx(strMod) >= 0, strMod);
                string strChild = ctl.GetParamStr("Str_ChildID");
                Assert.True(strChild == "" || doc.WndIdx("Str_ID", strChild) >= 0, strChild);
                Assert.Contains(ctl.GetParamStr("Str_Process"), strProcess);
                // Child IDs and processes go into one list, so the checks below only need each
                // name to appear somewhere in it.
                strUsed.Add(strChild);
                strUsed.Add(ctl.GetParamStr("Str_Process"));
            }
            // Every window but the device window and every process is reached from a button.
            foreach (string str in strProcess) Assert.Contains(str, strUsed);
            foreach (string str in new string[] { "WndCh", "WndMeter", "WndGain", "WndMix" }) Assert.Contains(str, strUsed);
        }
    }
}
