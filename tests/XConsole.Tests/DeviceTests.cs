/*
 * Drives the whole program against a DeviceServer on loopback: up sync, fader sends and links,
 * meters, preset store and recall, packed upload and download, factory reset, logon, the about
 * text, firmware upgrade and file paths. Each test builds its own frame through StartFrame. A test
 * that needs the device calls Connect, which starts the server first, then opens port 0 on the
 * server's port and waits for a first up sync. Answers collects the messages the program shows and
 * fills the dialogs it opens, and Dispose stops whatever the test created.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using DeviceStub;
using Xunit;

namespace XConsole.Tests
{
    /// <summary>
    /// The program as Program.Main starts it, its port 0 opened on the device stand-in, which the
    /// test starts on a free loopback port (the config's fixed TCP port cannot be shared), and the
    /// program's own calls for each job.
    /// </summary>
    [Collection("Forms")]
    public class DeviceTests : IDisposable
    {
        /// <summary>
        /// Filled by StartFrame; port is the frame's port 0, the one Connect opens.
        /// </summary>
        private WndFrame frame;
        private Doc doc;
        private Port port;
        /// <summary>
        /// Set only by Connect, so a test that never connects leaves it null for Dispose.
        /// </summary>
        private DeviceServer device;
        /// <summary>
        /// Records shown messages in strMsg, answers them OK when bMsgOK is set, and hands each
        /// opened form to onForm.
        /// </summary>
        private Answers answers = new Answers();
        /// <summary>
        /// Set by TempDir; a test makes at most one folder, and Dispose deletes it with its
        /// contents.
        /// </summary>
        private string strDir;

        /// <summary>
        /// Each part is stopped only if the test created it: frame-only tests have no device, and
        /// only TempDir sets strDir.
        /// </summary>
        public void Dispose()
        {
            answers.Dispose();
            if (frame != null) Start.Stop(frame);
            if (device != null) device.Stop();
            if (strDir != null) Directory.Delete(strDir, true);
        }

        private void StartFrame()
        {
            frame = Start.Frame();
            doc = frame.doc;
            port = frame.port[0];
        }

        /// <summary>
        /// The device, the program connected to it as WndFrame connects an online device, and
        /// the up sync that the frame's timer starts.
        /// </summary>
        private void Connect(Action<DeviceServer> setup)
        {
            device = new DeviceServer(null);
            // Port 0 lets the system pick a free port; after Start the server holds the real one,
            // which OpenPort then reads.
            device.nPort = 0;
            // Keeps the per-frame log out of the test output.
            device.log = TextWriter.Null;
            // setup runs before Start, so the first up sync already sees the state the test wants.
            setup(device);
            device.Start();
            StartFrame();
            port.OpenPort(IPAddress.Loopback.GetAddressBytes(), device.nPort);
            doc.bPortConnect = true;
            Assert.True(Start.Pump(() => port.bConnect, 5));
            Assert.True(UpSync());
        }

        /// <summary>
        /// Returns whether the document marks device 0's up sync as passed within the wait.
        /// </summary>
        private bool UpSync()
        {
            // Cleared first, so a pass left from an earlier sync cannot satisfy the wait.
            doc.bUpsyncPass[0] = false;
            port.UpSync(true);
            return Start.Pump(() => doc.bUpsyncPass[0]);
        }

        private string TempDir()
        {
            strDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(strDir);
            return strDir;
        }

        private WndUsr DevWnd()
        {
            // The device window is looked up by its Str_ID, not by a fixed index.
            return frame.wndUsr[doc.WndIdx("Str_ID", Sys.strWndDev)];
        }

        /// <summary>
        /// Whether the device window shows its fader of the given module on input 1.
        /// </summary>
        private bool FaderShown(string strMod)
        {
            WndUsr wnd = DevWnd();
            int i = DevWndIdx();
            // Walks the controls the document lists for the device window; the input 1 fader of
            // the module counts as shown only when the window holds it in Controls.
            for (int k = 0; k < doc.WndCtlCount(i); k++)
            {
                ModCtl ctl = wnd.modCtl[k];
                if (ctl.StrType() == "Fader" && ctl.nIO == 0 && ctl.nCh == 0
                    && doc.ctl[ctl.nCtlID].GetParamStr("Str_Module") == strMod) return wnd.Controls.Contains(ctl);
            }
            // Throwing keeps a missing fader from reading as a hidden one.
            throw new Exception("no fader " + strMod);
        }

        private int DevWndIdx()
        {
            return doc.WndIdx("Str_ID", Sys.strWndDev);
        }

        private static void Click(WndFrame frame, int nMenu, int nItem)
        {
            foreach (MenuItem menu in frame.Menu.MenuItems)
            {
                // Menus and items are matched by the text Start.Msg gives for each number, and
                // every matching item is clicked.
                if (menu.Text != Start.Msg(nMenu)) continue;
                foreach (MenuItem item in menu.MenuItems) if (item.Text == Start.Msg(nItem)) item.PerformClick();
            }
            // Lets the click's handlers, and any dialog they open, run before the test checks.
            Application.DoEvents();
        }

        [Fact]
        public void UpSyncBringsTheDeviceState()
        {
            Connect(d =>
            {
                d.strName = "HALL LEFT";
                d.nInCount = 4;
                d.nOutCount = 6;
                // dat is indexed [side, channel]; side 1, channel 3 comes back through DatGet as
                // io 1, channel 3.
                d.dat[1, 3].nDat["LVL0"][0] = 100;
                // Index 1 is the second output pair, so output 4 (channel 3) reports 512 taps,
                // matching the pairing the FIR dialog test shows.
                d.nFIRTaps[1] = 512;
                // The device's padded 12-character name reads as trimmed SPEECH in the document.
                d.preset[2].strName = "SPEECH      ";
            });
            Assert.Equal(4, doc.nDevChInCount[0]);
            Assert.Equal(6, doc.nDevChOutCount[0]);
            Assert.Equal("HALL LEFT", doc.strDevName[0]);
            Assert.Equal(Sys.strAppVersion, doc.strDevVer);
            Assert.Equal(100, doc.DatGet("Int_LVL0", 0, 1, 3, 0));
            Assert.Equal(512, doc.DatGet("Int_XTP0", 0, 1, 3, 0));
            Assert.Equal("SPEECH", doc.strDevProgName[0, 2]);
            Assert.Equal("Connection OK", doc.strStatus[0]);
            Assert.True(doc.bProg[0]);
        }

        [Fact]
        public void AFaderChangeReachesTheDeviceAndItsLinkedChannel()
        {
            Connect(d => { });
            // The fader's path: WndUsr.ModCtlSignal sets the value with sending and links on.
            doc.DatSet("Int_LVL0", 0, 0, 0, 0, 90);
            // Waits until the device holds 90 on input 1 and on input 2, the linked channel; the
            // document's own copy of input 2 is checked next.
            Assert.True(Start.Pump(() => device.dat[0, 0].Get("LVL0", 0) == 90 && device.dat[0, 1].Get("LVL0", 0) == 90, 5));
            Assert.Equal(90, doc.DatGet("Int_LVL0", 0, 0, 1, 0));
        }

        [Fact]
        public void MetersFollowTheDevicesGainAndMute()
        {
            Connect(d =>
            {
                // Muting input 1 must make its meter read 0.
                d.dat[0, 0].nDat["MUT0"][0] = 1;
                // Output 1's level of 144 is the +12 dB gain counted in the expected meter range.
                d.dat[1, 0].nDat["LVL0"][0] = 144;
            });
            // Asks once for device 0's meters; the values arrive later, so the test waits for a
            // nonzero reading.
            frame.ReadMeter(0);
            Assert.True(Start.Pump(() => doc.DatGet("Int_MTR0", 0, 1, 0, 0) > 0, 5));
            Assert.InRange(doc.DatGet("Int_MTR0", 0, 1, 0, 0), 36, 48);    // -10 +-6 dB, +12 dB gain
            Assert.Equal(0, doc.DatGet("Int_MTR0", 0, 0, 0, 0));
        }

        [Fact]
        public void PresetStoreWithANameAndRecall()
        {
            Connect(d => { });
            string strName = "BAND LIVE";
            // The name goes in one character at a time through ProgName, padded with spaces to
            // Sys.nProgNameLen and coded by Sys.CharEncode.
            for (int i = 0; i < Sys.nProgNameLen; i++)
            {
                frame.ProgName(0, i, new Sys().CharEncode(i < strName.Length ? strName[i] : ' '));
            }
            doc.DatSet("Int_LVL0", 0, 1, 0, 0, 100);
            // Cleared before storing because the store ends with an up sync, which the test waits
            // on.
            doc.bUpsyncPass[0] = false;
            frame.ProgStore(0, 5);
            Assert.True(Start.Pump(() => doc.bUpsyncPass[0]));
            // The document shows the inner space as an underscore, while the device keeps the
            // 12-character padded name.
            Assert.Equal("BAND_LIVE", doc.strDevProgName[0, 5]);
            Assert.Equal("BAND LIVE   ", device.preset[5].strName);
            // Changing the level after the store lets the recall prove that it brings back 100.
            doc.DatSet("Int_LVL0", 0, 1, 0, 0, 50);
            Assert.True(Start.Pump(() => device.dat[1, 0].Get("LVL0", 0) == 50, 5));
            doc.bUpsyncPass[0] = false;
            frame.ProgRecall(0, 5);
            Assert.True(Start.Pump(() => doc.bUpsyncPass[0]));
            Assert.Equal(100, doc.DatGet("Int_LVL0", 0, 1, 0, 0));
            Assert.Equal(5, device.nProgNum);
        }

        [Fact]
        public void AllPresetsUploadToAPackedFileAndDownloadBack()
        {
            Connect(d =>
            {
                d.nInCount = 1;
                d.nOutCount = 1;
                d.preset[3].strName = "THIRD       ";
                d.preset[3].dat[1, 0].nDat["LVL0"][0] = 77;
            });
            // Every message is answered OK, so the finished transfer's message is recorded without
            // blocking.
            answers.bMsgOK = true;
            string strFile = TempDir() + "/All.xpdt";
            port.Upload(strFile);
            // The transfers get a longer bound than the 5 used for single changes.
            Assert.True(Start.Pump(() => answers.strMsg.Count > 0, 90));
            Assert.Equal("Upload Successful", answers.strMsg[0]);
            // Preset index 3 is written beside the target as number 04, with its name trimmed.
            Assert.True(File.Exists(strDir + "/Preset04_THIRD.xdat"));
            // The device copy is changed so that the download must restore both the name and the
            // level.
            device.preset[3].strName = "OTHER       ";
            device.preset[3].dat[1, 0].nDat["LVL0"][0] = 0;
            port.Download(strFile);
            Assert.True(Start.Pump(() => answers.strMsg.Count > 1, 120));
            Assert.Equal("Download Successful", answers.strMsg[1]);
            Assert.Equal("THIRD       ", device.preset[3].strName);
            Assert.Equal(77, device.preset[3].dat[1, 0].Get("LVL0", 0));
        }

        [Fact]
        public void ResetSendsTheFactoryData()
        {
            Connect(d => d.dat[1, 2].nDat["LVL0"][0] = 10);
            Assert.Equal(10, doc.DatGet("Int_LVL0", 0, 1, 2, 0));
            // The %P_RESET button: the factory file, then everything inside a down sync.
            doc.XmlDatOpen(0, true, "");
            // The factory value only has to differ from 10 for the send to be checked.
            int nFactory = doc.DatGet("Int_LVL0", 0, 1, 2, 0);
            Assert.NotEqual(10, nFactory);
            // SendAll with true runs the down sync; afterwards the device's bDownSync must be off
            // again.
            frame.SendAll(0, true);
            Assert.True(Start.Pump(() => doc.strStatus[0] == "Down Sync OK"));
            Assert.Equal(nFactory, device.dat[1, 2].Get("LVL0", 0));
            Assert.False(device.bDownSync);
        }

        [Fact]
        public void LogOnWithTheDevicePasswordShowsWhatTheDeviceLocks()
        {
            Connect(d =>
            {
                d.strPassword = "AB12";
                d.nLock[1] = 1;     // input level, polarity and delay
            });
            // Opens device 0's window first, so the locked input fader is seen hidden before
            // logon.
            frame.WndDevOpen(0, true);
            Assert.False(FaderShown("LVL0"));
            // Runs when the logon dialog opens: it types the device password and closes the dialog
            // with OK.
            answers.onForm = delegate(Form form)
            {
                ((DlgSetupLogon)form).textBoxPassword.Text = "AB12";
                form.DialogResult = DialogResult.OK;
            };
            Click(frame, 0, 1);
            Assert.Equal(Sys.nSecurityMaster, doc.nSecurityLevel);
            Assert.True(FaderShown("LVL0"));
        }

        [Fact]
        public void AboutShowsTheCodedPasswordWhenConnected()
        {
            Connect(d => d.strPassword = "AB12");
            string strText = null;
            answers.onForm = delegate(Form form)
            {
                strText = ((DlgAbout)form).textBox.Text;
                form.DialogResult = DialogResult.OK;
            };
            Click(frame, 33, 35);
            // The coded password shows as eight hex digits in parentheses; only its shape is
            // checked.
            Assert.Matches(@"^DSP Version \S+ \([0-9A-Fa-f]{8}\)$", strText);
        }

        [Fact]
        public void UpgradeRunsToItsEnd()
        {
            Connect(d => { });
            answers.bMsgOK = true;
            // A 512 KiB image whose last two bytes are the characters 2 and A, which the device
            // reports as ID 0x2a.
            byte[] nFile = new byte[0x80000];
            nFile[0x7fffe] = (byte)'2';
            nFile[0x7ffff] = (byte)'A';
            File.WriteAllBytes(TempDir() + "/fw.bin", nFile);
            port.Upgrade(strDir + "/fw.bin");
            // The upgrade has ended when port.bUpgrade drops.
            Assert.True(Start.Pump(() => !port.bUpgrade, 30));
            Assert.Equal(0x2a, device.nUpgradeDevID);
            // 0x80000 bytes in 128 blocks is 4096 bytes a block.
            Assert.Equal(128, device.nUpgradeBlocks);
            Assert.False(device.bRaw);
        }

        [Fact]
        public void ASerialPortThatDoesNotExistGivesTheMessage()
        {
            // No device is needed: opening a serial port name the test expects to be missing
            // returns false and records a message that ends in that name.
            StartFrame();
            Assert.False(port.OpenPort("COM9", 115200));
            Assert.Contains(Start.Msg(0x167) + "COM9", answers.strMsg);
        }

        [Fact]
        public void DataFilePathsWithSlashesKeepTheFileName()
        {
            StartFrame();
            // A path with forward slashes must still leave only the file name; the name is cleared
            // before opening, so the open has to set it again.
            doc.XmlDatSave(0, TempDir() + "/Live.xdat", true);
            Assert.Equal("Live.xdat", doc.strFileName[0]);
            doc.strFileName[0] = "";
            Assert.True(doc.XmlDatOpen(0, false, strDir + "/Live.xdat"));
            Assert.Equal("Live.xdat", doc.strFileName[0]);
        }

        [Fact]
        public void PackedSaveTakesThePresetsBesideTheTarget()
        {
            StartFrame();
            TempDir();
            // Slots 1 and 3 get names, and the saved file names Preset01_A and Preset03_C follow
            // them.
            doc.strDevProgName[0, 0] = "A";
            doc.strDevProgName[0, 2] = "C";
            // Each preset file holds a different level, 77 or 33, so the level after a load shows
            // which file it came from.
            doc.DatSet("Int_LVL0", 0, 0, 0, 0, 77, false, false);
            doc.XmlDatSave(0, strDir + "/Preset01_A.xdat", true);
            doc.DatSet("Int_LVL0", 0, 0, 0, 0, 33, false, false);
            doc.XmlDatSave(0, strDir + "/Preset03_C.xdat", true);
            doc.XmlPackedDataSave(0, strDir + "/All.xpdt");
            // Zeroed, so loading slot 0 must restore 77.
            doc.DatSet("Int_LVL0", 0, 0, 0, 0, 0, false, false);
            // Slots 0 and 2, which have files beside the target, return 2 and load their levels;
            // slot 1, which has none, returns 1.
            Assert.Equal(2, doc.XmlPackedDataOpen(0, strDir + "/All.xpdt", 0));
            Assert.Equal(77, doc.DatGet("Int_LVL0", 0, 0, 0, 0));
            Assert.Equal(1, doc.XmlPackedDataOpen(0, strDir + "/All.xpdt", 1));
            Assert.Equal(2, doc.XmlPackedDataOpen(0, strDir + "/All.xpdt", 2));
            Assert.Equal(33, doc.DatGet("Int_LVL0", 0, 0, 0, 0));
        }
    }
}
