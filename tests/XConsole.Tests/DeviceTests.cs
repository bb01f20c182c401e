using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using DeviceStub;
using Xunit;

namespace XConsole.Tests
{
    /// <summary>
    /// The program's Port talking to the device stand-in on a free loopback port. Frames are
    /// written here in the wire format that WndFrame.Send writes (its skeleton sends nothing yet).
    /// </summary>
    public class DeviceTests : IDisposable
    {
        private Sys sys;
        private Doc doc;
        private Port port;
        private WndFrame frame;
        private DeviceServer device;
        private System.Windows.Forms.Timer closer;
        private string strDir;

        public void Dispose()
        {
            if (closer != null) closer.Dispose();
            if (frame != null) Start.Stop(frame);
            if (device != null) device.Stop();
            if (strDir != null) Directory.Delete(strDir, true);
        }

        /// <summary>
        /// The program as it starts, and a timer that closes any message box, so that no test
        /// waits on one.
        /// </summary>
        private void MakeDoc()
        {
            frame = Start.Frame();
            sys = new Sys();
            doc = frame.doc;
            closer = new System.Windows.Forms.Timer();
            closer.Interval = 100;
            closer.Tick += delegate
            {
                foreach (Form form in new List<Form>(OpenForms())) form.Close();
            };
            closer.Start();
        }

        private static IEnumerable<Form> OpenForms()
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form is DlgMsgBox) yield return form;
            }
        }

        private void Connect(Action<DeviceServer> setup)
        {
            device = new DeviceServer(null);
            device.nPort = 0;
            device.log = TextWriter.Null;
            setup(device);
            device.Start();
            MakeDoc();
            port = frame.port[0];
            port.OpenPort(IPAddress.Loopback.GetAddressBytes(), device.nPort);
            Assert.True(Pump(() => port.bConnect, 5000));
        }

        private static bool Pump(Func<bool> done, int nMs)
        {
            DateTime end = DateTime.Now.AddMilliseconds(nMs);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return done();
        }

        private List<byte> Head(bool bWrite)
        {
            return new List<byte> { 1, bWrite ? Sys.nPortWr : Sys.nPortRd, sys.ConvNumToAsc(0, 0) };
        }

        /// <summary>
        /// 3 + module, 9 io, 10 ch, 11 aux (each only when not -1), and for a write 16 + (n - 1),
        /// the n value digits and 31.
        /// </summary>
        private void Group(List<byte> frame, string strMod, int nIO, int nCh, int nAux, int nDat)
        {
            frame.Add((byte)(3 + strMod.Length - 4));
            foreach (char c in strMod) frame.Add((byte)c);
            int[] nTarget = { nIO, nCh, nAux };
            for (int i = 0; i < 3; i++)
            {
                if (nTarget[i] >= 0) frame.AddRange(new byte[] { (byte)(9 + i), sys.ConvNumToAsc(nTarget[i], 0) });
            }
            if (frame[1] == Sys.nPortWr)
            {
                string str = sys.ConvNumToAscStr(nDat);
                frame.Add((byte)(16 + str.Length - 1));
                foreach (char c in str) frame.Add((byte)c);
                frame.Add(31);
            }
        }

        private void Tx(List<byte> frame)
        {
            byte nSum = 0;
            foreach (byte b in frame) nSum = (byte)(nSum + b);
            frame.Add(sys.ConvNumToAsc(nSum, 0));
            frame.Add(2);
            port.TxAdd(frame.ToArray(), frame.Count);
        }

        private void Send(bool bWrite, string strMod, int nIO, int nCh, int nAux, int nDat)
        {
            List<byte> frame = Head(bWrite);
            Group(frame, strMod, nIO, nCh, nAux, nDat);
            Tx(frame);
        }

        private bool UpSync()
        {
            doc.bUpsyncPass[0] = false;
            Send(false, "%SU0", -1, -1, -1, 0);
            return Pump(() => doc.bUpsyncPass[0], 10000);
        }

        [Fact]
        public void UpSyncBringsTheDeviceState()
        {
            Connect(d =>
            {
                d.strName = "HALL LEFT";
                d.nInCount = 4;
                d.nOutCount = 6;
                d.strPassword = "AB12";
                d.nLock[Sys.nLockDevPresetStore] = 1;
                d.dat[1, 3].nDat["LVL0"][0] = 100;
                d.nFIRTaps[1] = 512;
                d.preset[2].strName = "SPEECH      ";
            });
            Assert.True(UpSync());
            Assert.Equal(4, doc.nDevChInCount[0]);
            Assert.Equal(6, doc.nDevChOutCount[0]);
            Assert.Equal("HALL LEFT", doc.strDevName[0]);
            Assert.Equal("XD", doc.strProduct[0]);
            Assert.Equal(Sys.strCompany, doc.strCompany);
            Assert.Equal(Sys.strAppVersion, doc.strDevVer);
            Assert.Equal("AB12", doc.strDevMasterPassword);
            Assert.Equal(1, doc.nDevLock[0, Sys.nLockDevPresetStore]);
            Assert.Equal(100, doc.DatGet("Int_LVL0", 0, 1, 3, 0));
            Assert.Equal(512, doc.DatGet("Int_XTP0", 0, 1, 3, 0));
            Assert.Equal("SPEECH", doc.strDevProgName[0, 2]);
            Assert.Equal(127, doc.nDevIP[0]);
            Assert.True(doc.bDevMicExist[0]);
        }

        [Fact]
        public void WritesAreAppliedAndEchoed()
        {
            Connect(d => { });
            Send(true, "LVL0", 1, 2, 0, 90);
            Send(true, "MUT0", 0, 1, 0, 1);
            Send(true, "%EN0", -1, -1, 8, 240);
            // doc changes only through the echo, as nothing here sets it.
            Assert.True(Pump(() => doc.nDevSubnet[0] == 240, 5000));
            Assert.Equal(90, doc.DatGet("Int_LVL0", 0, 1, 2, 0));
            Assert.Equal(1, doc.DatGet("Int_MUT0", 0, 0, 1, 0));
            Assert.Equal(90, device.dat[1, 2].Get("LVL0", 0));
            Assert.Equal(1, device.dat[0, 1].Get("MUT0", 0));
            Assert.Equal(240, device.nNet[8]);
        }

        [Fact]
        public void MetersFollowGainAndMute()
        {
            Connect(d =>
            {
                d.dat[0, 0].nDat["MUT0"][0] = 1;
                d.dat[1, 0].nDat["LVL0"][0] = 144;
                d.dat[1, 1].nDat["LVL0"][0] = 0;
            });
            doc.DatSet("Int_MTR0", 0, 0, 0, 0, 30, false, false);
            Send(false, "MTR0", -1, -1, -1, 0);
            Assert.True(Pump(() => doc.DatGet("Int_MTR0", 0, 1, 0, 0) > 0, 5000));
            int nLevel = doc.DatGet("Int_MTR0", 0, 1, 0, 0);
            Assert.InRange(nLevel, 36, 48);     // -10 +-6 dB signal, +12 dB gain, 40 = 0 dB
            Assert.Equal(0, doc.DatGet("Int_MTR0", 0, 0, 0, 0));
            Assert.Equal(0, doc.DatGet("Int_MTR0", 0, 1, 1, 0));
        }

        [Fact]
        public void PresetStoreAndRecallWithName()
        {
            Connect(d => { });
            Send(true, "LVL0", 1, 0, 0, 100);
            List<byte> frame = Head(true);
            string strName = "BAND LIVE";
            for (int i = 0; i < 12; i++) Group(frame, "%PN0", 0, 0, i, sys.CharEncode(i < strName.Length ? strName[i] : ' '));
            Tx(frame);
            Send(true, "%PS0", -1, -1, -1, 5);
            Send(true, "LVL0", 1, 0, 0, 50);
            Send(true, "%PR0", -1, -1, -1, 5);
            Assert.True(UpSync());      // answered after every frame before it
            Assert.Equal("BAND LIVE   ", device.preset[5].strName);
            Assert.Equal(100, doc.DatGet("Int_LVL0", 0, 1, 0, 0));
            Assert.Equal("BAND_LIVE", doc.strDevProgName[0, 5]);
            Assert.Equal(5, doc.nProgNum[0]);
            Assert.False(doc.bProgModified[0]);
        }

        [Fact]
        public void UpgradeRunsToItsEnd()
        {
            Connect(d => { });
            strDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(strDir);
            byte[] nFile = new byte[0x80000];
            nFile[0x7fffe] = (byte)'2';
            nFile[0x7ffff] = (byte)'A';
            File.WriteAllBytes(strDir + "/fw.bin", nFile);
            port.Upgrade(strDir + "/fw.bin");
            Assert.True(Pump(() => !port.bUpgrade, 20000));
            Assert.Equal(0x2a, device.nUpgradeDevID);
            Assert.Equal(128, device.nUpgradeBlocks);
            Assert.False(device.bRaw);
        }

        [Fact]
        public void DataFilePathsWithSlashesKeepTheFileName()
        {
            MakeDoc();
            strDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(strDir);
            doc.XmlDatSave(0, strDir + "/Live.xdat", true);
            Assert.Equal("Live.xdat", doc.strFileName[0]);
            doc.strFileName[0] = "";
            Assert.True(doc.XmlDatOpen(0, false, strDir + "/Live.xdat"));
            Assert.Equal("Live.xdat", doc.strFileName[0]);
        }

        [Fact]
        public void PackedSaveTakesThePresetsBesideTheTarget()
        {
            MakeDoc();
            strDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(strDir);
            doc.strDevProgName[0, 0] = "A";
            doc.strDevProgName[0, 2] = "C";
            doc.DatSet("Int_LVL0", 0, 0, 0, 0, 77, false, false);
            doc.XmlDatSave(0, strDir + "/Preset01_A.xdat", true);
            doc.DatSet("Int_LVL0", 0, 0, 0, 0, 33, false, false);
            doc.XmlDatSave(0, strDir + "/Preset03_C.xdat", true);
            doc.XmlPackedDataSave(0, strDir + "/All.xpdt");
            doc.DatSet("Int_LVL0", 0, 0, 0, 0, 0, false, false);
            Assert.Equal(2, doc.XmlPackedDataOpen(0, strDir + "/All.xpdt", 0));
            Assert.Equal(77, doc.DatGet("Int_LVL0", 0, 0, 0, 0));
            Assert.Equal(1, doc.XmlPackedDataOpen(0, strDir + "/All.xpdt", 1));
            Assert.Equal(2, doc.XmlPackedDataOpen(0, strDir + "/All.xpdt", 2));
            Assert.Equal(33, doc.DatGet("Int_LVL0", 0, 0, 0, 0));
        }
    }
}
