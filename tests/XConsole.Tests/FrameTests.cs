/*
 * Drives a full WndFrame through its menu items, its windows' key handlers, its dialogs and port 0
 * against a loopback socket, then checks the resulting Doc state, the startup files and the
 * messages gathered on the Answers object. Each test opens its Answers scope first, builds the
 * frame with Start.Frame and ends with Start.Stop, so the onForm handler and message list on that
 * object are in place for everything the frame does in between. Menu entries are found by the text
 * Start.Msg gives for a number, not by position, through Click and Find. Port tests pair port 0
 * with a TcpListener on a free loopback port, and Echo adds a background thread that records and
 * returns each byte. The Forms collection keeps these tests from running in parallel with each
 * other.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using XConsole;

namespace XConsole.Tests
{
    /// <summary>
    /// WndFrame as Program.Main starts it, beside the shipped XStartup files.
    /// </summary>
    [Collection("Forms")]
    public class FrameTests
    {
        /// <summary>
        /// Finds the top-level menu whose text is Start.Msg(nMenu), then its submenu item with text
        /// Start.Msg(nItem), clicks it, and pumps pending window messages once so the windows the
        /// click creates or closes are processed before the caller asserts.
        /// </summary>
        private void Click(WndFrame frame, int nMenu, int nItem)
        {
            MenuItem item = Find(frame.Menu.MenuItems, Start.Msg(nMenu));
            Find(item.MenuItems, Start.Msg(nItem)).PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// Linear search on exact text where the first match wins; a missing entry throws, so a
        /// changed menu text fails the test at the click rather than at a later assertion.
        /// </summary>
        private static MenuItem Find(Menu.MenuItemCollection items, string strText)
        {
            foreach (MenuItem item in items) if (item.Text == strText) return item;
            throw new Exception("no menu item " + strText);
        }

        [Fact]
        public void StartsOfflineWithTheDeviceWindow()
        {
            using (new Answers())
            {
                WndFrame frame = Start.Frame();
                // WndIdx gives the index of the window whose Str_ID is %WndDev; the next assert
                // rules out a negative result.
                int i = frame.doc.WndIdx("Str_ID", "%WndDev");
                Assert.True(i >= 0);
                Assert.True(frame.wndUsr[i].Visible);
                Assert.Same(frame, frame.wndUsr[i].MdiParent);
                // Each window slot below nWndCount must already hold its WndUsr object at start,
                // not only the visible device window.
                for (int j = 0; j < frame.doc.nWndCount; j++) Assert.NotNull(frame.wndUsr[j]);
                // No port may be connected, and the Doc's flag must agree, since nothing in this
                // test opened one.
                Assert.All(frame.port, p => Assert.False(p.bConnect));
                Assert.False(frame.doc.bPortConnect);
                Start.Stop(frame);
            }
        }

        [Fact]
        public void CadDesignModeRebuildsTheWindowsSizable()
        {
            using (new Answers())
            {
                WndFrame frame = Start.Frame();
                int i = frame.doc.WndIdx("Str_ID", "%WndDev");
                // Kept so the test can show that switching mode replaces the window object rather
                // than restyling the same form.
                WndUsr before = frame.wndUsr[i];
                // Menu pair 21/23 is the one these tests expect to set doc.bSetup; the tests that
                // add or paste windows turn it on first as well.
                Click(frame, 21, 23);
                Assert.True(frame.doc.bSetup);
                Assert.NotSame(before, frame.wndUsr[i]);
                Assert.True(frame.wndUsr[i].Visible);
                Assert.Equal(FormBorderStyle.Sizable, frame.wndUsr[i].FormBorderStyle);
                Start.Stop(frame);
            }
        }

        [Fact]
        public void WindowNewThenCopyAndPasteGivesTheSameControls()
        {
            using (new Answers())
            {
                WndFrame frame = Start.Frame();
                Click(frame, 21, 23);
                // The new window lands at index n, the old count, so n is read before the 24/29
                // click.
                int n = frame.doc.nWndCount;
                Click(frame, 24, 29);
                Assert.Equal(n + 1, frame.doc.nWndCount);
                WndUsr wnd = frame.wndUsr[n];
                Assert.True(wnd.Visible);
                wnd.ModCtlNew("Label");
                wnd.ModCtlNew("Fader");
                // Renames the first control of the new window so the paste can be shown to carry
                // parameters and not just types.
                frame.doc.ctl[frame.doc.wnd[n].nChildCtlID[0]].SetParamStr("Str_Name", "Pasted");
                // WndCopy puts window n on the clipboard, and the 24/30 item then pastes it as a
                // further window at index n + 1.
                wnd.WndCopy();
                Click(frame, 24, 30);
                Assert.Equal(n + 2, frame.doc.nWndCount);
                Assert.True(frame.wndUsr[n + 1].Visible);
                // The pasted window must hold both controls in their original order, with the
                // changed name on the first.
                Assert.Equal(2, frame.doc.WndCtlCount(n + 1));
                Ctl ctl = frame.doc.ctl[frame.doc.wnd[n + 1].nChildCtlID[0]];
                Assert.Equal("Label", ctl.strType);
                Assert.Equal("Pasted", ctl.GetParamStr("Str_Name"));
                Assert.Equal("Fader", frame.doc.ctl[frame.doc.wnd[n + 1].nChildCtlID[1]].strType);
                Start.Stop(frame);
            }
        }

        /// <summary>
        /// The first button of the device window that opens the window strID.
        /// </summary>
        private static ModCtl Opener(WndFrame frame, string strID)
        {
            int i = frame.doc.WndIdx("Str_ID", "%WndDev");
            // k is the position in the device window's child list and is used as the index into
            // modCtl as well; if no child opens strID, FindIndex gives -1 and modCtl[-1] throws.
            int k = frame.doc.wnd[i].nChildCtlID.FindIndex(n => frame.doc.ctl[n].GetParamStr("Str_ChildID") == strID);
            return frame.wndUsr[i].modCtl[k];
        }

        [Fact]
        public void AWindowClosedByItselfLeavesItsOpenerUpForTheNextPress()
        {
            using (new Answers())
            {
                WndFrame frame = Start.Frame();
                ModCtl opener = Opener(frame, "WndGain");
                int j = frame.doc.WndIdx("Str_ID", "WndGain");
                // The first press shows WndGain; closing the window from its own side must still
                // bring the opener's nDat back to 0, and a second press must show the window
                // again.
                opener.KeyEnter();
                frame.wndUsr[j].Close();
                Assert.Equal(0, opener.nDat);
                opener.KeyEnter();
                Assert.True(frame.wndUsr[j].Visible);
                Start.Stop(frame);
            }
        }

        /// <summary>
        /// The keys as the window's own key handler takes them.
        /// </summary>
        private static void KeyDown(WndUsr wnd, params Keys[] keys)
        {
            // Control.OnKeyDown is protected, so reflection calls it on the window directly; the
            // call dispatches to the window's override without focus or a real key message, one
            // down event per key in the given order.
            foreach (Keys key in keys)
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(wnd, new object[] { new KeyEventArgs(key) });
        }

        [Fact]
        public void ArrowKeysFromABandwidthReachItsBypassAndSpaceTogglesIt()
        {
            using (new Answers())
            {
                WndFrame frame = Start.Frame();
                // Pressing the device window's opener for WndCh shows that window.
                Opener(frame, "WndCh").KeyEnter();
                WndUsr wnd = frame.wndUsr[frame.doc.WndIdx("Str_ID", "WndCh")];
                // Tab focus starts at the control whose nFocusID is 25; Down then Right must bring
                // it to the control with nFocusID 34, and Space must leave that value at 1.
                wnd.ModCtlTabShow(Array.FindIndex(wnd.modCtl, c => c != null && c.nFocusID == 25));
                KeyDown(wnd, Keys.Down, Keys.Right, Keys.Space);
                ModCtl bypass = Array.Find(wnd.modCtl, c => c != null && c.nFocusID == 34);
                // Confirms the control with focus ID 34 is bound to Int_EQb0 before reading the
                // value at that control's own device, IO, channel and aux.
                Assert.Equal("Int_EQb0", new DatInfo().GetTitleFromMod(frame.doc.ctl[bypass.nCtlID].GetParamStr("Str_Module")));
                Assert.Equal(1, frame.doc.DatGet("Int_EQb0", bypass.nDev, bypass.nIO, bypass.nCh, bypass.nAux));
                Start.Stop(frame);
            }
        }

        [Fact]
        public void PasteControlWithAnEmptyClipboardGivesTheErrorAndTheWindowStays()
        {
            using (Answers answers = new Answers())
            {
                WndFrame frame = Start.Frame();
                Click(frame, 21, 23);
                WndUsr wnd = frame.wndUsr[frame.doc.WndIdx("Str_ID", "%WndDev")];
                // Control count before the paste, to show that the failed paste added none.
                int n = frame.doc.CtlCount();
                Clipboard.Clear();
                // With the clipboard cleared, menu item 9 of the window must show exactly one
                // message with that text and leave the window open.
                wnd.menuItem[9].PerformClick();
                Assert.Equal(new List<string> { "Clipboard Paste Error" }, answers.strMsg);
                Assert.Equal(n, frame.doc.CtlCount());
                Assert.True(wnd.Visible);
                Start.Stop(frame);
            }
        }

        [Fact]
        public void WindowSetupMovesTheWindowToTheTypedRectangleAndKeepsIt()
        {
            using (Answers answers = new Answers())
            {
                WndFrame frame = Start.Frame();
                Click(frame, 21, 23);
                int i = frame.doc.WndIdx("Str_ID", "%WndDev");
                // The handler types the rectangle as text and confirms; the test checks only that
                // its first two numbers become the location.
                answers.onForm = delegate(Form form)
                {
                    ((DlgSetupUsrWnd)form).textBoxWnd.Text = "300,150,601,655";
                    form.DialogResult = DialogResult.OK;
                };
                frame.wndUsr[i].menuItem[0].PerformClick();
                // The stored point is the client area's, and the form's Location sits left by the
                // frame border width and up by the caption height plus that border; with a 4 px
                // border and a 23 px caption, 300,150 becomes 296,123.
                int nBorder = SystemInformation.FrameBorderSize.Width;
                Assert.Equal(new Point(300 - nBorder, 150 - SystemInformation.CaptionHeight - nBorder), frame.wndUsr[i].Location);
                // After WndCloseAll the stored Rect_Window must still begin at the typed 300,150.
                frame.WndCloseAll();
                Assert.Equal(new Point(300, 150), frame.doc.wnd[i].GetParamRect("Rect_Window").Location);
                Start.Stop(frame);
            }
        }

        [Fact]
        public void AnEmptyNewWindowTakesKeysAndNewControlsStopAtTheTotalOf1000()
        {
            using (new Answers())
            {
                WndFrame frame = Start.Frame();
                Click(frame, 21, 23);
                int n = frame.doc.nWndCount;
                Click(frame, 24, 29);
                WndUsr wnd = frame.wndUsr[n];
                // Keys sent to a window that has no controls must leave it open.
                KeyDown(wnd, Keys.Down, Keys.Return, Keys.Space);
                Assert.True(wnd.Visible);
                while (frame.doc.CtlCount() < 999) frame.doc.CtlNew(0, "Label");
                // Filler controls go to window 0 until the document holds 999; one more in the new
                // window reaches 1000 and is accepted, the next is refused, so the limit counts
                // controls across all windows.
                Assert.True(wnd.ModCtlNew("Label"));
                Assert.False(wnd.ModCtlNew("Label"));
                Assert.Equal(1000, frame.doc.CtlCount());
                Start.Stop(frame);
            }
        }

        [Fact]
        public void CadOpenCancelledKeepsTheWindows()
        {
            using (new Answers())
            {
                WndFrame frame = Start.Frame();
                int n = frame.doc.nWndCount;
                // The 24/26 item must leave the window count and the visible device window
                // unchanged when its dialog ends without a choice.
                Click(frame, 24, 26);
                Assert.Equal(n, frame.doc.nWndCount);
                Assert.True(frame.wndUsr[frame.doc.WndIdx("Str_ID", "%WndDev")].Visible);
                Start.Stop(frame);
            }
        }

        [Fact]
        public void ConnectionDialogTakesAnOctetPickedFromItsList()
        {
            using (Answers answers = new Answers())
            {
                WndFrame frame = Start.Frame();
                frame.doc.config.SetParamInt(Config.strCommOnline, 1, 0);
                answers.onForm = delegate(Form form)
                {
                    List<ComboBox> octets = new List<ComboBox>();
                    Collect(form, octets);
                    // The fourth octet box is focused before item 41 is chosen, as a user pick
                    // would do; index 41 must be stored as the value 42 for the fourth octet.
                    octets[3].Focus();
                    octets[3].SelectedIndex = 41;
                    form.DialogResult = DialogResult.OK;
                };
                Click(frame, 2, 3);
                Assert.Equal(42, frame.doc.config.GetParamInt(Config.strCommIP4, 0));
                Start.Stop(frame);
            }
        }

        /// <summary>
        /// The octet boxes of the first device, in their order.
        /// </summary>
        private static void Collect(Control parent, List<ComboBox> octets)
        {
            foreach (Control c in parent.Controls)
            {
                // Only a ComboBox that allows three characters and carries Tag 0 is kept; the
                // recursion runs depth-first in Controls order, which gives the boxes in their
                // order on the form.
                if (c is ComboBox && ((ComboBox)c).MaxLength == 3 && (int)c.Tag == 0) octets.Add((ComboBox)c);
                Collect(c, octets);
            }
        }

        [Fact]
        public void LogOnWithTheDevicePasswordGivesMasterAndAWrongOneTheMessage()
        {
            using (Answers answers = new Answers())
            {
                WndFrame frame = Start.Frame();
                // The handler reads strEntry each time it runs, so changing that local between the
                // two clicks changes what the dialog gets.
                frame.doc.strDevMasterPassword = "abcd";
                string strEntry = "abce";
                answers.onForm = delegate(Form form)
                {
                    ((DlgSetupLogon)form).textBoxPassword.Text = strEntry;
                    form.DialogResult = DialogResult.OK;
                };
                Click(frame, 0, 1);
                // A wrong password leaves the security level at 0 and must produce message 43.
                Assert.Equal(0, frame.doc.nSecurityLevel);
                Assert.Contains(Start.Msg(43), answers.strMsg);
                strEntry = "abcd";
                Click(frame, 0, 1);
                Assert.Equal(Sys.nSecurityMaster, frame.doc.nSecurityLevel);
                Start.Stop(frame);
            }
        }

        [Fact]
        public void ClosingAsksWhetherToSaveAndCancelWritesNothing()
        {
            using (Answers answers = new Answers())
            {
                WndFrame frame = Start.Frame();
                // With bMsgOK left unset, the close question must be the only message, and an
                // unchanged write time on XStartup.xcad shows nothing was saved.
                string strCad = Application.StartupPath + "\\XStartup.xcad";
                DateTime time = File.GetLastWriteTime(strCad);
                frame.Close();
                Application.DoEvents();
                Assert.Equal(new List<string> { Start.Msg(45) }, answers.strMsg);
                Assert.Equal(time, File.GetLastWriteTime(strCad));
                // The close itself still completes and disposes the frame.
                Assert.True(frame.IsDisposed);
            }
        }

        /// <summary>
        /// Doc's windows, controls and config entries as text, to compare a layout after a restart.
        /// </summary>
        private static string Layout(Doc doc)
        {
            // Every raw window parameter comes first, then each control's type with a colon and
            // its raw parameters, then the config entries, each value ended by ';', so two docs
            // give the same string only when all of these match in this order.
            string str = "";
            for (int i = 0; i < doc.nWndCount; i++)
                for (int j = 0; j < doc.wnd[i].strParam.Count; j++) str += doc.wnd[i].GetParamRaw(j) + ";";
            for (int i = 0; i < doc.CtlCount(); i++)
            {
                str += doc.ctl[i].strType + ":";
                for (int j = 0; j < doc.ctl[i].strParam.Count; j++) str += doc.ctl[i].GetParamRaw(j) + ";";
            }
            for (int j = 0; j < doc.config.strParam.Count; j++) str += doc.config.GetParamRaw(j) + ";";
            return str;
        }

        [Fact]
        public void ClosingWithYesWritesStartupFilesThatTheNextStartReadsTheSame()
        {
            // Both startup files are backed up first and restored in finally, since this test
            // overwrites them and the other tests start from them.
            string[] strFile = { Application.StartupPath + "\\XStartup.xcad", Application.StartupPath + "\\XStartup.xcfg" };
            foreach (string str in strFile) File.Copy(str, str + ".bak", true);
            try
            {
                using (Answers answers = new Answers())
                {
                    // With bMsgOK set, closing must write XStartup.xcad, which the newer write
                    // time checks.
                    answers.bMsgOK = true;
                    WndFrame frame = Start.Frame();
                    // A changed config value and a window added in setup mode make the saved files
                    // differ from the shipped ones.
                    frame.doc.config.SetParamInt(Config.strDelayTemp, 31);
                    Click(frame, 21, 23);
                    Click(frame, 24, 29);
                    string strLayout = Layout(frame.doc);
                    DateTime time = File.GetLastWriteTime(strFile[0]);
                    frame.Close();
                    Application.DoEvents();
                    // The closed frame's ports are disposed by hand before a second frame is built
                    // in the same process.
                    foreach (Port port in frame.port) port.Dispose();
                    Assert.True(File.GetLastWriteTime(strFile[0]) > time);
                    // Read back as the start reads them, before any window is shown.
                    frame = new WndFrame();
                    Assert.Equal(31, frame.doc.config.GetParamInt(Config.strDelayTemp));
                    // The text must match the one taken before closing, so every window, control
                    // and config parameter survives the write and the read.
                    Assert.Equal(strLayout, Layout(frame.doc));
                    Start.Stop(frame);
                }
            }
            finally
            {
                foreach (string str in strFile)
                {
                    File.Copy(str + ".bak", str, true);
                    File.Delete(str + ".bak");
                }
            }
        }

        [Fact]
        public void LanguageChineseAsksForARestartAndTheNextStartIsChinese()
        {
            using (Answers answers = new Answers())
            {
                WndFrame frame = Start.Frame();
                // Menu pair 36/38 must give exactly message 49; the language change is checked
                // only on the next frame.
                Click(frame, 36, 38);
                Assert.Equal(new List<string> { Start.Msg(49) }, answers.strMsg);
                Start.Stop(frame);
                frame = new WndFrame();
                // A fresh Sys must report the changed language, and the rebuilt frame's first menu
                // must show Start.Msg(0) as Start now produces it.
                Assert.True(new Sys().Is_ch());
                Assert.Equal(Start.Msg(0), frame.Menu.MenuItems[0].Text);
                Start.Stop(frame);
                Start.Stop(Start.Frame());
            }
        }

        /// <summary>
        /// Port 0 of the frame connected to a loopback peer that the test drives by hand.
        /// </summary>
        private static Socket Peer(WndFrame frame)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            frame.port[0].OpenPort(new byte[] { 127, 0, 0, 1 }, ((IPEndPoint)listener.LocalEndpoint).Port);
            Socket peer = listener.AcceptSocket();
            listener.Stop();
            Assert.True(Start.Pump(() => frame.port[0].bConnect));
            return peer;
        }

        /// <summary>
        /// A loopback device that echoes every byte, as the device acknowledges a write by
        /// echoing it. Port 0 of the frame is connected to it.
        /// </summary>
        private static void Echo(WndFrame frame, MemoryStream rx)
        {
            Socket peer = Peer(frame);
            // The thread owns the peer socket and disposes it when Receive returns 0 or throws;
            // each received chunk is written to rx under a lock on rx, which readers take too, and
            // then sent back unchanged.
            Thread thread = new Thread(delegate()
            {
                try
                {
                    using (Socket s = peer)
                    {
                        byte[] buf = new byte[4096];
                        int n;
                        while ((n = s.Receive(buf)) > 0)
                        {
                            lock (rx) rx.Write(buf, 0, n);
                            s.Send(buf, n, SocketFlags.None);
                        }
                    }
                }
                catch (Exception) { }
            });
            // A background thread still blocked in Receive does not keep the test process alive.
            thread.IsBackground = true;
            thread.Start();
            // Waits for port 0 to clear its comm error flag; this Pump result is not asserted.
            Start.Pump(() => !frame.port[0].bCommError);
        }

        [Fact]
        public void UpgradeSendsNoBlockThatTheDeviceDoesNotAcknowledge()
        {
            using (Answers answers = new Answers())
            {
                WndFrame frame = Start.Frame();
                Socket peer = Peer(frame);
                // A zero-filled image of 0x80000 bytes is sent while the status shows the upgrade
                // in progress; the peer never echoes and replies 2, 2 instead, so the upgrade must
                // stop with bUpgrade false and the failure message.
                string strFile = Path.GetTempFileName();
                File.WriteAllBytes(strFile, new byte[0x80000]);
                frame.port[0].Upgrade(strFile);
                Assert.True(Start.Pump(() => frame.doc.strStatus[0] == "Upgrade in progress"));
                peer.Send(new byte[] { 2, 2 });
                Assert.True(Start.Pump(() => !frame.port[0].bUpgrade));
                Assert.Contains("Upgrade Failed. Please try again.", answers.strMsg);
                peer.Close();
                File.Delete(strFile);
                Start.Stop(frame);
            }
        }

        [Fact]
        public void FramesFromSendAndSendAddAreReadBackByPortIntoTheDoc()
        {
            using (new Answers())
            {
                WndFrame frame = Start.Frame();
                Echo(frame, new MemoryStream());
                Doc doc = frame.doc;
                // Send's numbers 0, 1, 2, 0 are read back at device 0, IO 1, channel 2, aux 0.
                // SendAdd's first three numbers land as IO, channel and aux on device 0, the
                // device given to Send(0, true), so EQF0 with 0, 1, 3 is read at DatGet(0, 0, 1,
                // 3).
                frame.Send(true, "LVL0", 0, 1, 2, 0, -1, 77);
                frame.SendClear();
                frame.SendAdd("EQF0", 0, 1, 3, -1, 1234);
                frame.SendAdd("MUT0", 0, 1, 0, -1, 1);
                frame.Send(0, true);
                // Waits until all three echoed values are in the Doc; the asserts after it name
                // whichever one did not arrive.
                Start.Pump(() => doc.DatGet("Int_LVL0", 0, 1, 2, 0) == 77 && doc.DatGet("Int_EQF0", 0, 0, 1, 3) == 1234
                    && doc.DatGet("Int_MUT0", 0, 0, 1, 0) == 1);
                Assert.Equal(77, doc.DatGet("Int_LVL0", 0, 1, 2, 0));
                Assert.Equal(1234, doc.DatGet("Int_EQF0", 0, 0, 1, 3));
                Assert.Equal(1, doc.DatGet("Int_MUT0", 0, 0, 1, 0));
                Start.Stop(frame);
            }
        }

        [Fact]
        public void SendAllInsideADownSyncSendsEveryChannelAndEndsOk()
        {
            using (new Answers())
            {
                WndFrame frame = Start.Frame();
                MemoryStream rx = new MemoryStream();
                Echo(frame, rx);
                Doc doc = frame.doc;
                // SendAll for device 0 inside a down sync must bring status 0 to 'Down Sync OK'.
                frame.SendAll(0, true);
                Start.Pump(() => doc.strStatus[0] == "Down Sync OK");
                Assert.Equal("Down Sync OK", doc.strStatus[0]);
                string str;
                // Each received byte becomes one char, so byte 3 and the letters LVL0 can be
                // searched as text.
                lock (rx) str = new string(Array.ConvertAll(rx.ToArray(), b => (char)b));
                // One frame per channel, each with the channel's level among its groups.
                int nLevels = str.Split(new string[] { "\u0003LVL0" }, StringSplitOptions.None).Length - 1;
                Assert.Equal(doc.nDevChInCount[0] + doc.nDevChOutCount[0], nLevels);
                Start.Stop(frame);
            }
        }
    }
}
