using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using XConsole;

namespace XConsole.Tests
{
    /// <summary>
    /// WndFrame as Program.Main starts it, in the test output folder beside the shipped
    /// XStartup files. Modal dialogs are answered by a timer, so no test waits on one.
    /// </summary>
    [Collection("Forms")]
    public class FrameTests
    {
        private Sys sys = new Sys();

        /// <summary>
        /// Message n in the current language (MessageList is internal to the program).
        /// </summary>
        private string Msg(int n)
        {
            Type type = typeof(Sys).Assembly.GetType("XConsole.MessageList");
            return (string)type.GetMethod("Get_Message").Invoke(Activator.CreateInstance(type), new object[] { n, sys.Is_ch() });
        }

        /// <summary>
        /// Answers every modal form: message boxes are recorded and cancelled unless bMsgOK,
        /// other forms go to the given handler (or are cancelled).
        /// </summary>
        private class Answers : IDisposable
        {
            public List<string> strMsg = new List<string>();
            public bool bMsgOK = false;
            public Action<Form> onForm = null;
            private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

            public Answers()
            {
                timer.Interval = 50;
                timer.Tick += delegate
                {
                    foreach (Form form in new List<Form>(EnumForms()))
                    {
                        if (!form.Modal || !form.Visible) continue;
                        if (form is DlgMsgBox)
                        {
                            foreach (Control c in form.Controls) if (c is Label) strMsg.Add(c.Text);
                            form.DialogResult = bMsgOK ? DialogResult.OK : DialogResult.Cancel;
                        }
                        else if (onForm != null) onForm(form);
                        else form.DialogResult = DialogResult.Cancel;
                    }
                };
                timer.Start();
            }

            private IEnumerable<Form> EnumForms()
            {
                foreach (Form form in Application.OpenForms) yield return form;
            }

            public void Dispose()
            {
                timer.Stop();
                timer.Dispose();
            }
        }

        private static WndFrame Start()
        {
            WndFrame frame = new WndFrame();
            frame.Show();
            Application.DoEvents();
            return frame;
        }

        private static void Pump(Func<bool> bDone)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!bDone() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private void Click(WndFrame frame, int nMenu, int nItem)
        {
            MenuItem item = Find(frame.Menu.MenuItems, Msg(nMenu));
            Find(item.MenuItems, Msg(nItem)).PerformClick();
            Application.DoEvents();
        }

        private static MenuItem Find(Menu.MenuItemCollection items, string strText)
        {
            foreach (MenuItem item in items) if (item.Text == strText) return item;
            throw new Exception("no menu item " + strText);
        }

        private static void Stop(WndFrame frame)
        {
            frame.Dispose();
            Application.DoEvents();
        }

        // Needs XStartup.xcad with a %WndDev window.
        [Fact]
        public void StartsOfflineWithTheDeviceWindow()
        {
            using (new Answers())
            {
                WndFrame frame = Start();
                int i = frame.doc.WndIdx("Str_ID", "%WndDev");
                Assert.True(i >= 0);
                Assert.True(frame.wndUsr[i].Visible);
                Assert.Same(frame, frame.wndUsr[i].MdiParent);
                for (int j = 0; j < frame.doc.nWndCount; j++) Assert.NotNull(frame.wndUsr[j]);
                Assert.All(frame.port, p => Assert.False(p.bConnect));
                Assert.False(frame.doc.bPortConnect);
                Stop(frame);
            }
        }

        // Needs XStartup.xcad with a %WndDev window.
        [Fact]
        public void CadDesignModeRebuildsTheWindowsSizable()
        {
            using (new Answers())
            {
                WndFrame frame = Start();
                int i = frame.doc.WndIdx("Str_ID", "%WndDev");
                WndUsr before = frame.wndUsr[i];
                Click(frame, 21, 23);
                Assert.True(frame.doc.bSetup);
                Assert.NotSame(before, frame.wndUsr[i]);
                Assert.True(frame.wndUsr[i].Visible);
                Assert.Equal(FormBorderStyle.Sizable, frame.wndUsr[i].FormBorderStyle);
                Stop(frame);
            }
        }

        [Fact]
        public void WindowNewThenCopyAndPasteGivesTheSameControls()
        {
            using (new Answers())
            {
                WndFrame frame = Start();
                Click(frame, 21, 23);
                int n = frame.doc.nWndCount;
                Click(frame, 24, 29);
                Assert.Equal(n + 1, frame.doc.nWndCount);
                WndUsr wnd = frame.wndUsr[n];
                Assert.True(wnd.Visible);
                wnd.ModCtlNew("Label");
                wnd.ModCtlNew("Fader");
                frame.doc.ctl[frame.doc.wnd[n].nChildCtlID[0]].SetParamStr("Str_Name", "Pasted");
                wnd.WndCopy();
                Click(frame, 24, 30);
                Assert.Equal(n + 2, frame.doc.nWndCount);
                Assert.True(frame.wndUsr[n + 1].Visible);
                Assert.Equal(2, frame.doc.WndCtlCount(n + 1));
                Ctl ctl = frame.doc.ctl[frame.doc.wnd[n + 1].nChildCtlID[0]];
                Assert.Equal("Label", ctl.strType);
                Assert.Equal("Pasted", ctl.GetParamStr("Str_Name"));
                Assert.Equal("Fader", frame.doc.ctl[frame.doc.wnd[n + 1].nChildCtlID[1]].strType);
                Stop(frame);
            }
        }

        [Fact]
        public void LogOnWithTheDevicePasswordGivesMasterAndAWrongOneTheMessage()
        {
            using (Answers answers = new Answers())
            {
                WndFrame frame = Start();
                frame.doc.strDevMasterPassword = "abcd";
                string strEntry = "abce";
                answers.onForm = delegate(Form form)
                {
                    ((DlgSetupLogon)form).textBoxPassword.Text = strEntry;
                    form.DialogResult = DialogResult.OK;
                };
                Click(frame, 0, 1);
                Assert.Equal(0, frame.doc.nSecurityLevel);
                Assert.Contains(Msg(43), answers.strMsg);
                strEntry = "abcd";
                Click(frame, 0, 1);
                Assert.Equal(Sys.nSecurityMaster, frame.doc.nSecurityLevel);
                Stop(frame);
            }
        }

        [Fact]
        public void ClosingAsksWhetherToSaveAndCancelWritesNothing()
        {
            using (Answers answers = new Answers())
            {
                WndFrame frame = Start();
                answers.strMsg.Clear();
                string strCad = Application.StartupPath + "\\XStartup.xcad";
                DateTime time = File.GetLastWriteTime(strCad);
                frame.Close();
                Application.DoEvents();
                Assert.Equal(new List<string> { Msg(45) }, answers.strMsg);
                Assert.Equal(time, File.GetLastWriteTime(strCad));
                Assert.True(frame.IsDisposed);
            }
        }

        /// <summary>
        /// A loopback device that echoes every byte, as the device acknowledges a write by
        /// echoing it. Port 0 of the frame is connected to it.
        /// </summary>
        private static TcpListener Echo(WndFrame frame, MemoryStream rx)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Thread thread = new Thread(delegate()
            {
                try
                {
                    using (Socket s = listener.AcceptSocket())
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
            thread.IsBackground = true;
            thread.Start();
            frame.port[0].OpenPort(new byte[] { 127, 0, 0, 1 }, ((IPEndPoint)listener.LocalEndpoint).Port);
            Pump(() => frame.port[0].bConnect && !frame.port[0].bCommError);
            Assert.True(frame.port[0].bConnect);
            return listener;
        }

        [Fact]
        public void FramesFromSendAndSendAddAreReadBackByPortIntoTheDoc()
        {
            using (new Answers())
            {
                WndFrame frame = Start();
                TcpListener listener = Echo(frame, new MemoryStream());
                Doc doc = frame.doc;
                frame.Send(true, "LVL0", 0, 1, 2, 0, -1, 77);
                frame.SendClear();
                frame.SendAdd("EQF0", 0, 1, 3, -1, 1234);
                frame.SendAdd("MUT0", 0, 1, 0, -1, 1);
                frame.Send(0, true);
                Pump(() => doc.DatGet("Int_LVL0", 0, 1, 2, 0) == 77 && doc.DatGet("Int_EQF0", 0, 0, 1, 3) == 1234
                    && doc.DatGet("Int_MUT0", 0, 0, 1, 0) == 1);
                Assert.Equal(77, doc.DatGet("Int_LVL0", 0, 1, 2, 0));
                Assert.Equal(1234, doc.DatGet("Int_EQF0", 0, 0, 1, 3));
                Assert.Equal(1, doc.DatGet("Int_MUT0", 0, 0, 1, 0));
                listener.Stop();
                Stop(frame);
            }
        }

        [Fact]
        public void SendAllInsideADownSyncSendsEveryChannelAndEndsOk()
        {
            using (new Answers())
            {
                WndFrame frame = Start();
                MemoryStream rx = new MemoryStream();
                TcpListener listener = Echo(frame, rx);
                Doc doc = frame.doc;
                frame.SendAll(0, true);
                Pump(() => doc.strStatus[0] == "Down Sync OK");
                Assert.Equal("Down Sync OK", doc.strStatus[0]);
                string str;
                lock (rx) str = new string(Array.ConvertAll(rx.ToArray(), b => (char)b));
                // One frame per channel, each with the channel's level among its groups.
                int nLevels = str.Split(new string[] { "\u0003LVL0" }, StringSplitOptions.None).Length - 1;
                Assert.Equal(doc.nDevChInCount[0] + doc.nDevChOutCount[0], nLevels);
                listener.Stop();
                Stop(frame);
            }
        }
    }
}
