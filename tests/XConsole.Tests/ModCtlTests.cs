/*
 * Builds one window of controls the way the program does and drives them through their protected
 * mouse and key handlers, checking the values written to the Doc and what the controls show or
 * draw. Load replaces the started frame's windows with a single window 0 whose controls are given
 * as type and module, each 200 by 24 pixels and 30 pixels apart, and returns its modCtl array.
 * Some tests then change a control's parameters and call ModCtlLoad again to apply them. Mouse and
 * Click reach the handlers by reflection, and Get reads values at device, IO and channel 0.
 * Dispose stops the frame after each test, since xUnit builds a new instance for every test.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using XConsole;

namespace XConsole.Tests
{
    /// <summary>
    /// One window built as the program builds it (Doc with the shipped modules, WndUsr, ModCtlLoad),
    /// driven through the controls' own mouse and key handlers. Needs DISPLAY.
    /// </summary>
    public class ModCtlTests : IDisposable
    {
        /// <summary>
        /// Shared by Load and the asserts; frame stays null until Load runs, which Dispose checks.
        /// </summary>
        Sys sys = new Sys();
        WndFrame frame;
        Doc doc;
        WndUsr wnd;

        /// <summary>
        /// Each entry is "Type Module"; control i lies at (0, 30 i), 200 x 24.
        /// </summary>
        ModCtl[] Load(bool bSetup, params string[] strCtl)
        {
            frame = Start.Frame();
            doc = frame.doc;
            // All windows of the started frame are closed and the count is set to 0, so WndNew
            // builds window 0 afresh with the given setup flag.
            frame.WndCloseAll();
            doc.nWndCount = 0;
            doc.bSetup = bSetup;
            doc.WndNew();
            for (int i = 0; i < strCtl.Length; i++)
            {
                // A space is appended so s[1] exists even for an entry that gives only a type.
                string[] s = (strCtl[i] + " ").Split(' ');
                doc.CtlNew(0, s[0]);
                doc.ctl[i].SetParamStr("Str_Module", s[1]);
                // Control i is placed at (0, 30 i), so the third sits at y 60 and no two overlap.
                doc.ctl[i].SetParamRect("Rect_Window", new Rectangle(0, 30 * i, 200, 24));
            }
            // The window is built for window 0 and stored in the frame's slot 0 before Init runs.
            wnd = new WndUsr(frame, doc, sys, 0);
            frame.wndUsr[0] = wnd;
            wnd.Init(0, 0, 0, 0);
            wnd.ModCtlDatUpdate();
            return wnd.modCtl;
        }

        static void Mouse(Control c, string strEvent, MouseButtons button, int x, int y)
        {
            // Finds the protected handler named strEvent that takes a MouseEventArgs and calls it
            // for one click at (x, y) with no wheel delta.
            typeof(Control).GetMethod(strEvent, BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(MouseEventArgs) }, null)
                .Invoke(c, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
        }

        /// <summary>
        /// Down then up at the same point, with no move in between.
        /// </summary>
        static void Click(Control c, int x, int y)
        {
            Mouse(c, "OnMouseDown", MouseButtons.Left, x, y);
            Mouse(c, "OnMouseUp", MouseButtons.Left, x, y);
        }

        int Get(string strTitle, int nAux)
        {
            // Reads at device 0, IO 0 and channel 0 with the given aux.
            return doc.DatGet(strTitle, 0, 0, 0, nAux);
        }

        public void Dispose()
        {
            if (frame != null) Start.Stop(frame);
        }

        [Fact]
        public void FaderSetsGainAndShowsItInDb()
        {
            ModCtl fader = Load(false, "Fader LVL0")[0];
            // LVL0 runs from 0 to 144; a press at x 0 gives 0, shown as -60.0dB, and a drag to x
            // 1000, past the 200 px width, gives 144, shown as 12.0dB.
            Assert.Equal(144, fader.nDatMax);
            Mouse(fader, "OnMouseDown", MouseButtons.Left, 0, 12);
            Assert.Equal(0, Get("Int_LVL0", 0));
            Assert.Equal("-60.0dB", fader.strName);
            Mouse(fader, "OnMouseMove", MouseButtons.Left, 1000, 12);
            Mouse(fader, "OnMouseUp", MouseButtons.Left, 1000, 12);
            Assert.Equal(144, Get("Int_LVL0", 0));
            Assert.Equal("12.0dB", fader.strName);
        }

        [Fact]
        public void FaderReleaseShowsGainOnTheLinkedChannel()
        {
            // The shipped config links the gain of inputs 1 and 2 of device 1.
            ModCtl[] ctl = Load(false, "Fader LVL0", "Label LVL0");
            // The label is pointed at target channel 1 and the controls are reloaded; a release at
            // the bottom must write 0 to channel 1 as well, and the label must show it.
            doc.ctl[1].SetParamInt("Int_TargetCh", 1);
            wnd.ModCtlLoad();
            wnd.Show();
            Mouse(ctl[0], "OnMouseDown", MouseButtons.Left, 0, 12);
            Mouse(ctl[0], "OnMouseUp", MouseButtons.Left, 0, 12);
            Assert.Equal(0, doc.DatGet("Int_LVL0", 0, 0, 1, 0));
            Assert.Equal("-60.0dB", ctl[1].strName);
        }

        [Fact]
        public void ButtonTogglesMute()
        {
            ModCtl button = Load(false, "Button MUT0")[0];
            // A click sets mute to 1 and leaves the button not held; a second click sets it back
            // to 0, and the button's nDat follows.
            Click(button, 10, 10);
            Assert.Equal(1, Get("Int_MUT0", 0));
            Assert.False(button.bBtnPressed);
            Click(button, 10, 10);
            Assert.Equal(0, Get("Int_MUT0", 0));
            Assert.Equal(0, button.nDat);
        }

        [Fact]
        public void GeqResetButtonIsNotLitByTheGeqBypass()
        {
            ModCtl button = Load(false, "Button EQb1")[0];
            // With the %P_GEQRESET process, a set Int_EQb1 must not light the button, so nDat
            // stays 0 after the values are loaded.
            doc.ctl[0].SetParamStr("Str_Process", "%P_GEQRESET");
            doc.ctl[0].SetParamStr("Str_Name", "GEQ Reset");
            doc.DatSet("Int_EQb1", 0, 0, 0, 0, 1);
            wnd.ModCtlLoad();
            wnd.ModCtlDatUpdate();
            Assert.Equal(0, button.nDat);
        }

        [Fact]
        public void LabelCommitsTypedName()
        {
            ModCtl label = Load(false, "Label NCH0")[0];
            // A text length of 6 becomes the edit box's MaxLength; the frame and window are shown
            // so the box can report Visible, the first click highlights the label, the second
            // opens the box, and KeyEnter stores the text as the channel name and closes the box.
            doc.ctl[0].SetParamInt("Int_TextLength", 6);
            wnd.ModCtlLoad();
            frame.Show();
            wnd.Show();
            Click(label, 10, 10);
            Assert.True(label.bHighlight);
            Click(label, 10, 10);
            Assert.True(label.textBox.Visible);
            Assert.Equal(6, label.textBox.MaxLength);
            label.textBox.Text = "Snare";
            label.KeyEnter();
            Assert.Equal("Snare", doc.DatGetStr("Int_NCH0", 0, 0, 0, 0, false));
            Assert.Equal("Snare", label.strName);
            Assert.False(label.textBox.Visible);
            Assert.False(label.bTextModified);
        }

        [Fact]
        public void LabelStoresNearestStepForValueOutOfRange()
        {
            ModCtl label = Load(false, "Label LVL0")[0];
            // With text length 0, typed numbers are taken as dB values: 20 lies above the 12 dB
            // top and is stored as 144, and -80 lies below -60 dB and is stored as 0.
            doc.ctl[0].SetParamInt("Int_TextLength", 0);
            wnd.ModCtlLoad();
            Click(label, 10, 10);
            Click(label, 10, 10);
            label.textBox.Text = "20";
            label.KeyEnter();
            Assert.Equal(144, Get("Int_LVL0", 0));
            Click(label, 10, 10);
            label.textBox.Text = "-80";
            label.KeyEnter();
            Assert.Equal(0, Get("Int_LVL0", 0));
            Assert.Equal("-60.0dB", label.strName);
        }

        [Fact]
        public void ShuttleStepsTheSelectedFirstModule()
        {
            ModCtl[] ctl = Load(false, "Label LVL0", "Shuttle");
            // LVL0 is module 0, the first module, which the shuttle steps once the label is
            // selected.
            Assert.Equal(0, doc.ModIdx("LVL0"));
            doc.DatSet("Int_LVL0", 0, 0, 0, 0, 120);
            Click(ctl[0], 10, 10);
            // Zones of 200 px: -3 -2 -1 +1 +2 +3; Int_DataScale of LVL0 is 1,2,10.
            Click(ctl[1], 190, 10);
            // x 190 falls in the last zone, +3, which steps by the third scale of 10, so 120
            // becomes 130; x 80 falls in the third zone, -1, which steps by the first scale of 1,
            // so 130 becomes 129.
            Assert.Equal(130, Get("Int_LVL0", 0));
            Click(ctl[1], 80, 10);
            Assert.Equal(129, Get("Int_LVL0", 0));
        }

        [Fact]
        public void MeterLightsSegmentsForItsValue()
        {
            ModCtl meter = Load(false, "Meter MTR0")[0];
            doc.DatSet("Int_MTR0", 0, 0, 0, 0, 30);
            // Pixel 90 lies in the fifth segment, which is lit, and pixel 110 in the sixth, which
            // is not.
            wnd.UpdateMeters();
            // 10 segments of 20 px over 0..60: 30 lights five.
            Bitmap bmp = new Bitmap(200, 24);
            meter.DrawToBitmap(bmp, new Rectangle(0, 0, 200, 24));
            Color colorOn = meter.colorOn, colorOff = meter.colorOff;
            Assert.Equal(colorOn.ToArgb(), bmp.GetPixel(90, 12).ToArgb());
            Assert.Equal(colorOff.ToArgb(), bmp.GetPixel(110, 12).ToArgb());
        }

        void ResetEQ()
        {
            // Sets the 8 bands of the EQ*0 modules to the values the graph test reads as flat and
            // not bypassed, and all 31 Int_EQL1 bands to 120.
            for (int i = 0; i < 8; i++)
            {
                doc.DatSet("Int_EQL0", 0, 0, 0, i, 120);
                doc.DatSet("Int_EQF0", 0, 0, 0, i, 980);
                doc.DatSet("Int_EQB0", 0, 0, 0, i, 31);
                doc.DatSet("Int_EQb0", 0, 0, 0, i, 0);
            }
            for (int i = 0; i < 31; i++) doc.DatSet("Int_EQL1", 0, 0, 0, i, 120);
        }

        [Fact]
        public void GraphIsFlatAtResetAndShowsBandGainsAtTheirCentres()
        {
            ModCtl graph = Load(false, "Graph")[0];
            ResetEQ();
            foreach (double f in new double[] { 20, 1000, 20000 })
                Assert.Equal(0.0, graph.Magnitude(0, f), 3);
            // Band 3 at gain 180 and frequency step 80, which is 100 Hz by DatGetUsr, gives +6 dB
            // at 100 Hz, so a gain step is 0.1 dB around 120; at 1 kHz the curve stays under 0.5
            // dB, and bypassing the band brings 100 Hz back to 0.
            doc.DatSet("Int_EQL0", 0, 0, 0, 3, 180);
            doc.DatSet("Int_EQF0", 0, 0, 0, 3, 80);
            Assert.Equal(100.0, doc.DatGetUsr("Int_EQF0", 0, 0, 0, 3));
            Assert.Equal(6.0, graph.Magnitude(0, 100), 3);
            Assert.True(graph.Magnitude(0, 1000) < 0.5);
            doc.DatSet("Int_EQb0", 0, 0, 0, 3, 1);
            Assert.Equal(0.0, graph.Magnitude(0, 100), 3);
            // The GEQ: band 17 is 1 kHz, -6 dB, until its bypass.
            doc.DatSet("Int_EQL1", 0, 0, 0, 17, 60);
            Assert.Equal(-6.0, graph.Magnitude(0, sys.nGEQFreq[17]), 3);
            // Setting Int_EQb1 at aux 0 removes band 17's -6 dB at 1 kHz.
            doc.DatSet("Int_EQb1", 0, 0, 0, 0, 1);
            Assert.Equal(0.0, graph.Magnitude(0, 1000), 3);
        }

        [Fact]
        public void GraphDrawsItsOwnChannelWithNoChannelTicked()
        {
            ModCtl graph = Load(false, "Graph")[0];
            // The graph is resized to 300 by 160 and reloaded; more than 100 pixels in the
            // Color_GraphMag1 colour show a curve was drawn with no channel ticked.
            doc.ctl[0].SetParamRect("Rect_Window", new Rectangle(0, 0, 300, 160));
            wnd.ModCtlLoad();
            Bitmap bmp = new Bitmap(300, 160);
            graph.DrawToBitmap(bmp, new Rectangle(0, 0, 300, 160));
            int nColor = doc.config.GetParamColor("Color_GraphMag1").ToArgb();
            int nCurve = 0;
            for (int x = 0; x < 300; x++)
                for (int y = 0; y < 160; y++) if (bmp.GetPixel(x, y).ToArgb() == nColor) nCurve++;
            Assert.True(nCurve > 100);
        }

        [Fact]
        public void SetupDragMovesAndCornerResizes()
        {
            ModCtl ctl = Load(true, "Button")[0];
            // In setup mode a drag from (20, 10) to (50, 15) selects the control and moves it by
            // (30, 5) from (0, 0).
            Mouse(ctl, "OnMouseDown", MouseButtons.Left, 20, 10);
            Mouse(ctl, "OnMouseMove", MouseButtons.Left, 50, 15);
            Mouse(ctl, "OnMouseUp", MouseButtons.Left, 50, 15);
            Assert.True(ctl.bSelect);
            Assert.Equal(new Point(30, 5), doc.ctl[0].GetParamRect("Rect_Window").Location);
            int w = ctl.ClientSize.Width, h = ctl.ClientSize.Height;
            // A press 2 px inside the bottom-right corner dragged by 40 and 10 resizes the control
            // from 200 by 24 to 240 by 34 and keeps its location.
            Mouse(ctl, "OnMouseDown", MouseButtons.Left, w - 2, h - 2);
            Mouse(ctl, "OnMouseMove", MouseButtons.Left, w + 38, h + 8);
            Mouse(ctl, "OnMouseUp", MouseButtons.Left, w + 38, h + 8);
            Assert.Equal(new Rectangle(30, 5, 240, 34), doc.ctl[0].GetParamRect("Rect_Window"));
        }

        [Fact]
        public void SetupMenuCopiesAndDeletes()
        {
            ModCtl[] ctl = Load(true, "Button MUT0", "Fader");
            // Context item 2 copies the control to the clipboard in the DSP format as an ArrayList
            // with the type first and parameters as name:value; item 3 deletes the control, so the
            // fader moves to modCtl[0].
            ctl[0].contextMenu.MenuItems[2].PerformClick();
            ArrayList str = (ArrayList)Clipboard.GetDataObject().GetData("DSP");
            Assert.Equal("Button", str[0]);
            Assert.Equal("Str_Module:MUT0", str[2]);
            ctl[0].contextMenu.MenuItems[3].PerformClick();
            Assert.Equal(1, doc.WndCtlCount(0));
            Assert.Equal("Fader", wnd.modCtl[0].StrType());
        }
    }
}
