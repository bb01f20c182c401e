// Stand-in for the DSP device that the program controls over TCP. It is not part of the product:
// a plain TCP server that speaks the frames Port reads and WndFrame writes (see stubs/README.md)
// and keeps the state a device would hold, so the program can be run and tested here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml;
using XConsole;

namespace DeviceStub
{
    /// <summary>
    /// The parameters of one channel, module by module with one value per element, as the
    /// program's Dat.Init lays them out (inputs and outputs differ). The stand-in keeps its own
    /// copy of that layout and its own number coding, and uses only constants of the program (a Sys
    /// or Dat instance opens a dialog form, which would tie the device to a display).
    /// </summary>
    public class Channel
    {
        private static readonly string[] strBoth = { "NCH0:6", "MUT0:1", "LVL0:1", "POL0:1", "DLY3:1", "EQT0:8", "EQL0:8", "EQF0:8", "EQB0:8", "EQb0:8", "XRT0:2", "XRF0:2", "MTR0:2" };
        private static readonly string[] strIn = { "MIC0:1", "EQL1:31", "EQb1:1", "CMT0:1", "CMX0:1", "CMA0:1", "CMR0:1" };
        private static readonly string[] strOut = { "XTP0:1", "LMT0:1", "LMA0:1", "LMR0:1", "MIX0:8" };
        public List<string> strMod = new List<string>();
        public Dictionary<string, int[]> nDat = new Dictionary<string, int[]>();

        public Channel(bool bOut, Dictionary<string, int> nDefault)
        {
            List<string> str = new List<string>(strBoth);
            str.AddRange(bOut ? strOut : strIn);
            foreach (string strEntry in str)
            {
                string strName = strEntry.Substring(0, 4);
                int[] nValue = new int[int.Parse(strEntry.Substring(5))];
                for (int n = 0; n < nValue.Length; n++) nValue[n] = nDefault.ContainsKey(strName) ? nDefault[strName] : 0;
                strMod.Add(strName);
                nDat[strName] = nValue;
            }
        }

        public Channel(Channel src)
        {
            strMod = src.strMod;
            foreach (KeyValuePair<string, int[]> pair in src.nDat) nDat[pair.Key] = (int[])pair.Value.Clone();
        }

        public int Get(string strName, int n)
        {
            int[] nValue;
            if (nDat.TryGetValue(strName, out nValue) && n < nValue.Length) return nValue[n];
            return 0;
        }
    }

    /// <summary>
    /// One stored preset: its 12-character name and a copy of every channel's parameters.
    /// </summary>
    public class Preset
    {
        public string strName = new string(' ', 12);
        public Channel[,] dat = new Channel[2, 8];
    }

    /// <summary>
    /// The device: settings and state are public fields (set them before Start), each received
    /// frame is answered on the connection it came from, and every step is logged as a line.
    /// </summary>
    public class DeviceServer
    {
        public IPAddress address = IPAddress.Loopback;
        public int nPort = 5000;
        public string strName = "STAND IN";
        public int nNumber = 0;
        public int nInCount = 2;
        public int nOutCount = 4;
        public string strProduct = "XD " + Sys.strCompany;
        public string strVersion = Sys.strAppVersion.Replace(".", "").PadLeft(4, '0');
        public string strPassword = "1234";
        public int[] nLock = new int[Sys.nLockDevMax];
        public int[] nNet = new int[12];            // IP 0..3, gateway 4..7, subnet 8..11
        public int nNetworkID = 0;
        public int nSampling = 1;
        public int nOemProg = 0;
        public int nProgNum = 0;
        public bool bProgModified = false;
        public bool bMicExist = true;
        public bool[] bMicEnable = new bool[8];
        public bool[] bMicPhantom = new bool[8];
        public int[] nFIRTaps = new int[4];
        public Channel[,] dat = new Channel[2, 8];
        public Preset[] preset = new Preset[Sys.nProgMax];
        public string strPendingName = new string(' ', 12);
        public bool bDownSync, bUpload, bDownload;
        public bool bRaw;
        public int nUpgradeDevID = -1;
        public int nUpgradeBlocks = 0;
        public TextWriter log = Console.Out;

        private const int nUpgradeBlockSize = 0x802;
        private const int nUpgradeBlockMax = 0x80;
        private const string strCharCode = " ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789abcdefghijklmnopqrstuvwxyz";
        private object sync = new object();
        private TcpListener listener;
        private List<TcpClient> clients = new List<TcpClient>();
        private Dictionary<string, int> nDefault = new Dictionary<string, int>();
        private int nRawState = 0;
        private int nRawCount = 0;

        /// <summary>
        /// Every channel and preset starts at the module defaults of the module table
        /// (XStartup.xmod next to Device.exe unless another file is given).
        /// </summary>
        public DeviceServer(string strModFile)
        {
            if (strModFile == null) strModFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XStartup.xmod");
            XmlDocument xmod = new XmlDocument();
            xmod.Load(strModFile);
            foreach (XmlNode node in xmod.SelectNodes("Root/Module"))
            {
                XmlNode def = node.SelectSingleNode("Int_DataDefault");
                nDefault[node.SelectSingleNode("Str_Module").InnerText] = def == null ? 0 : int.Parse(def.InnerText);
            }
            for (int io = 0; io < 2; io++)
            {
                for (int ch = 0; ch < 8; ch++) dat[io, ch] = new Channel(io == 1, nDefault);
            }
            for (int n = 0; n < preset.Length; n++)
            {
                preset[n] = new Preset();
                CopyDat(dat, preset[n].dat);
            }
            nNet[8] = nNet[9] = nNet[10] = 255;
        }

        public void Start()
        {
            byte[] nAdr = address.GetAddressBytes();
            for (int i = 0; i < 4; i++)
            {
                if (nNet[i] == 0) nNet[i] = nAdr[i];
                if (i < 3 && nNet[4 + i] == 0) nNet[4 + i] = nAdr[i];
            }
            if (nNet[7] == 0) nNet[7] = 1;
            listener = new TcpListener(address, nPort);
            listener.Start();
            nPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            Log("listening on " + address + ":" + nPort);
            Thread thread = new Thread(Accept);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            listener.Stop();
            lock (clients)
            {
                foreach (TcpClient client in clients) client.Close();
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    lock (clients) clients.Add(client);
                    Log("connected " + client.Client.RemoteEndPoint);
                    Thread thread = new Thread(() => Serve(client));
                    thread.IsBackground = true;
                    thread.Start();
                }
            }
            catch (SocketException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            byte[] buf = new byte[4096];
            List<byte> frame = new List<byte>();
            bool bIn = false;
            int n;
            try
            {
                NetworkStream ns = client.GetStream();
                while ((n = ns.Read(buf, 0, buf.Length)) > 0)
                {
                    for (int i = 0; i < n; i++)
                    {
                        if (bRaw)
                        {
                            RawByte(ns, buf[i]);
                            continue;
                        }
                        if (buf[i] == Sys.nPortStartHeader)
                        {
                            frame.Clear();
                            bIn = true;
                        }
                        if (!bIn) continue;
                        frame.Add(buf[i]);
                        if (buf[i] == Sys.nPortEndHeader)
                        {
                            bIn = false;
                            lock (sync) Frame(ns, frame.ToArray());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (!(e is IOException || e is ObjectDisposedException || e is SocketException)) Log("error " + e);
            }
            Log("disconnected");
            client.Close();
        }

        private void Log(string str)
        {
            lock (log) log.WriteLine(str);
            log.Flush();
        }

        /// <summary>
        /// Firmware upgrade, after %RS0 = 0x5f: the device has sent 2,2 and waits for 2, device
        /// id, 3, which it acknowledges with 6; then it takes 128 blocks of 0x802 bytes,
        /// acknowledging each with 6, and goes back to frames.
        /// </summary>
        private void RawByte(NetworkStream ns, byte b)
        {
            if (nRawState == 0)
            {
                if (b == 2) nRawState = 1;
            }
            else if (nRawState == 1)
            {
                nUpgradeDevID = b;
                nRawState = 2;
            }
            else if (nRawState == 2)
            {
                nRawState = b == 3 ? 3 : 0;
                nRawCount = 0;
                if (nRawState == 3)
                {
                    Log("upgrade: device id " + nUpgradeDevID);
                    ns.Write(new byte[] { 6 }, 0, 1);
                }
            }
            else if (++nRawCount == nUpgradeBlockSize)
            {
                nRawCount = 0;
                nUpgradeBlocks++;
                ns.Write(new byte[] { 6 }, 0, 1);
                if (nUpgradeBlocks % 16 == 0) Log("upgrade: block " + nUpgradeBlocks);
                if (nUpgradeBlocks >= nUpgradeBlockMax)
                {
                    bRaw = false;
                    nRawState = 0;
                    Log("upgrade: done, back to frames");
                }
            }
        }

        /// <summary>
        /// One frame from 1 to 2: checked like Port checks it, its groups read like Port reads
        /// them (targets stay set until changed), writes applied at 31 and echoed, reads answered
        /// with write-style frames.
        /// </summary>
        private void Frame(NetworkStream ns, byte[] nFrame)
        {
            int nLen = nFrame.Length;
            byte nSum = 0;
            for (int j = 0; j < nLen - 2; j++) nSum = (byte)(nSum + nFrame[j]);
            if (nLen < 5 || Digit(nSum) != nFrame[nLen - 2])
            {
                Log("checksum error, frame dropped");
                return;
            }
            byte nDevByte = nFrame[2];
            bool bWrite = nFrame[1] == Sys.nPortWr;
            string strMod = "";
            int[] nTarget = new int[4];
            int[] nGiven = new int[] { -1, -1, -1, -1 };
            int nValue = 0;
            List<byte[]> answer = new List<byte[]>();
            int nPos = 3;
            while (nPos < nLen - 2)
            {
                int nCode = nFrame[nPos++];
                if (nCode >= 3 && nCode < 8)
                {
                    if (!bWrite && strMod != "") Read(answer, nDevByte, strMod, nGiven);
                    strMod = "";
                    for (int j = 0; j < nCode - 3 + 4; j++) strMod += (char)nFrame[nPos++];
                    nGiven = new int[] { -1, -1, -1, -1 };
                }
                else if (nCode >= 9 && nCode <= 12)
                {
                    nTarget[nCode - 9] = nGiven[nCode - 9] = Number(nFrame, nPos++, 1);
                }
                else if (nCode >= 16 && nCode < 31)
                {
                    nValue = Number(nFrame, nPos, nCode - 16 + 1);
                    nPos += nCode - 16 + 1;
                }
                else if (nCode == 31)
                {
                    Apply(strMod, nTarget[0], nTarget[1], nTarget[2], nValue);
                }
            }
            if (bWrite && strMod == "%RS0" && nValue == 0x5f)
            {
                Log("upgrade: raw mode");
                bRaw = true;
                nRawState = 0;
                nUpgradeBlocks = 0;
                Write(ns, new byte[] { 2, 2 });
                return;
            }
            if (!bWrite && strMod != "") Read(answer, nDevByte, strMod, nGiven);
            if (answer.Count == 0) answer.Add(nFrame);
            foreach (byte[] nAnswer in answer) Write(ns, nAnswer);
        }

        private void Write(NetworkStream ns, byte[] nBuf)
        {
            ns.Write(nBuf, 0, nBuf.Length);
        }

        private static string SetChar(string str, int n, char c)
        {
            if (n < 0 || n >= str.Length) return str;
            return str.Substring(0, n) + c + str.Substring(n + 1);
        }

        private static void CopyDat(Channel[,] src, Channel[,] dst)
        {
            for (int io = 0; io < 2; io++)
            {
                for (int ch = 0; ch < 8; ch++) dst[io, ch] = new Channel(src[io, ch]);
            }
        }

        private static byte Digit(int n)
        {
            return (byte)(n % 96 + 32);
        }

        /// <summary>
        /// Base-96 digits offset by 32, most significant first, at least one.
        /// </summary>
        private static string Digits(int n)
        {
            string str = "" + (char)Digit(n);
            for (n /= 96; n > 0; n /= 96) str = (char)Digit(n) + str;
            return str;
        }

        private static int Number(byte[] nBuf, int nPos, int nDigits)
        {
            int n = 0;
            for (int i = 0; i < nDigits; i++) n = n * 96 + nBuf[nPos + i] - 32;
            return n;
        }

        private static int CharEncode(char c)
        {
            return Math.Max(0, strCharCode.IndexOf(c));
        }

        private static char CharDecode(int n)
        {
            return n >= 0 && n < strCharCode.Length ? strCharCode[n] : ' ';
        }

        private void Apply(string strMod, int nIO, int nCh, int nAux, int nValue)
        {
            Log("W " + strMod + " io" + nIO + " ch" + nCh + " aux" + nAux + " = " + nValue);
            switch (strMod)
            {
                case "%ND0": strName = SetChar(strName.PadRight(16), nAux, CharDecode(nValue)); break;
                case "%nD0": nNumber = nValue; break;
                case "%EN0": if (nAux < 12) nNet[nAux] = nValue; break;
                case "%nN0": nNetworkID = nValue; break;
                case "%nS0": nSampling = nValue; break;
                case "%PO0": nOemProg = nValue; break;
                case "%Pn0": nProgNum = nValue; break;
                case "%Pb0": bProgModified = nValue != 0; break;
                case "%bM0": bMicExist = nValue != 0; break;
                case "%MP0": if (nAux < 8) bMicEnable[nAux] = nValue != 0; break;
                case "%PH0": if (nAux < 8) bMicPhantom[nAux] = nValue != 0; break;
                case "%LK0": if (nAux < nLock.Length) nLock[nAux] = nValue; break;
                case "%LP0": strPassword = SetChar(strPassword.PadRight(Sys.nPasswordLen), nAux, CharDecode(nValue)); break;
                case "%NP0": strProduct = SetChar(strProduct, nAux, (char)nValue); break;
                case "%NV0": strVersion = SetChar(strVersion, nAux, (char)nValue); break;
                case "%nI0": nInCount = nValue; break;
                case "%nO0": nOutCount = nValue; break;
                case "%PN0": strPendingName = SetChar(strPendingName, nAux, CharDecode(nValue)); break;
                case "%SD0": bDownSync = nValue != 0; break;
                case "%PU0": bUpload = nValue != 0; break;
                case "%PD0": bDownload = nValue != 0; break;
                case "%TP0":
                    if (nAux < 4)
                    {
                        nFIRTaps[nAux] = nValue;
                        dat[1, nAux * 2].nDat["XTP0"][0] = nValue;
                        dat[1, nAux * 2 + 1].nDat["XTP0"][0] = nValue;
                    }
                    break;
                case "%PR0":
                    if (nValue < preset.Length)
                    {
                        CopyDat(preset[nValue].dat, dat);
                        nProgNum = nValue;
                        bProgModified = false;
                        Log("preset " + (nValue + 1) + " recalled '" + preset[nValue].strName + "'");
                    }
                    break;
                case "%PS0":
                    if (nValue < preset.Length)
                    {
                        CopyDat(dat, preset[nValue].dat);
                        preset[nValue].strName = strPendingName;
                        nProgNum = nValue;
                        bProgModified = false;
                        Log("preset " + (nValue + 1) + " stored '" + strPendingName + "'");
                    }
                    break;
                default:
                    int[] nDat;
                    if (nIO < 2 && nCh < 8 && dat[nIO, nCh].nDat.TryGetValue(strMod, out nDat) && nAux < nDat.Length)
                    {
                        nDat[nAux] = nValue;
                        bProgModified = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Answers one read: %SU0 with everything and then a %SU0 frame, MTR0 with one frame of
        /// meters, a '%' module with its field, a channel module with its values (targets left out
        /// mean all).
        /// </summary>
        private void Read(List<byte[]> answer, byte nDevByte, string strMod, int[] nGiven)
        {
            Log("R " + strMod);
            if (strMod == Sys.strPortSyncUp)
            {
                answer.Add(Field(nDevByte, Sys.strPortChInNum));
                answer.Add(Field(nDevByte, Sys.strPortChOutNum));
                answer.Add(Field(nDevByte, Sys.strPortProductName));
                answer.Add(Field(nDevByte, Sys.strPortVersion));
                answer.Add(Field(nDevByte, Sys.strPortDevName));
                answer.Add(Field(nDevByte, Sys.strPortLockPassword));
                answer.Add(Field(nDevByte, Sys.strPortDevNum));
                for (int io = 0; io < 2; io++)
                {
                    for (int ch = 0; ch < (io == 0 ? nInCount : nOutCount); ch++)
                    {
                        List<byte> frame = Start(nDevByte);
                        foreach (string str in dat[io, ch].strMod)
                        {
                            for (int n = 0; n < dat[io, ch].nDat[str].Length; n++) Group(frame, str, io, ch, n, dat[io, ch].nDat[str][n]);
                        }
                        answer.Add(End(frame));
                    }
                }
                for (int n = 0; n < preset.Length; n++) answer.Add(Name(nDevByte, Sys.strPortProgName, n, preset[n].strName, true));
                List<byte> fields = Start(nDevByte);
                // %Pb0 last: Port's %TP0 (like every channel value) marks the program modified.
                foreach (string str in new string[] { Sys.strPortDevIP, Sys.strPortDevNetworkID, Sys.strPortSampling, "%PO0",
                    Sys.strPortProgNum, "%bM0", Sys.strPortMicEnable, Sys.strPortMicPhantom, Sys.strPortLockKey,
                    Sys.strPortFIRTaps, Sys.strPortProgModified })
                {
                    FieldGroups(fields, str);
                }
                answer.Add(End(fields));
                List<byte> last = Start(nDevByte);
                Group(last, Sys.strPortSyncUp, -1, -1, -1, 0);
                answer.Add(End(last));
            }
            else if (strMod == "MTR0")
            {
                List<byte> frame = Start(nDevByte);
                for (int io = 0; io < 2; io++)
                {
                    for (int ch = 0; ch < (io == 0 ? nInCount : nOutCount); ch++)
                    {
                        if ((nGiven[0] >= 0 && nGiven[0] != io) || (nGiven[1] >= 0 && nGiven[1] != ch)) continue;
                        int nLevel, nReduce;
                        Meter(io, ch, out nLevel, out nReduce);
                        Group(frame, "MTR0", io, ch, 0, nLevel);
                        Group(frame, "MTR0", io, ch, 1, nReduce);
                    }
                }
                answer.Add(End(frame));
            }
            else if (strMod[0] == '%')
            {
                byte[] nField = Field(nDevByte, strMod);
                if (nField != null) answer.Add(nField);
            }
            else if (dat[0, 0].nDat.ContainsKey(strMod) || dat[1, 0].nDat.ContainsKey(strMod))
            {
                List<byte> frame = Start(nDevByte);
                for (int io = 0; io < 2; io++)
                {
                    for (int ch = 0; ch < 8; ch++)
                    {
                        if ((nGiven[0] >= 0 && nGiven[0] != io) || (nGiven[1] >= 0 && nGiven[1] != ch)) continue;
                        int[] nDat;
                        if (!dat[io, ch].nDat.TryGetValue(strMod, out nDat)) continue;
                        for (int n = 0; n < nDat.Length; n++)
                        {
                            if (nGiven[2] < 0 || nGiven[2] == n) Group(frame, strMod, io, ch, n, nDat[n]);
                        }
                    }
                }
                answer.Add(End(frame));
            }
        }

        /// <summary>
        /// Level: a signal of about -10 dB that swings over a few seconds, plus the channel's gain
        /// (LVL0, 0.5 dB steps, 120 = 0 dB) and, on a mic input, the mic gain (MIC0, 10 dB steps);
        /// muted gives step 0. Meter step = 40 + dB, 0..60. Element 1 is the gain reduction in dB
        /// of the compressor (inputs: threshold CMT0 - 40 dB, ratio 1 + CMX0 / 2) or the limiter
        /// (outputs: threshold LMT0 / 2 - 30 dB).
        /// </summary>
        public void Meter(int nIO, int nCh, out int nLevel, out int nReduce)
        {
            Channel d = dat[nIO, nCh];
            double dB = -10 + 6 * Math.Sin(Environment.TickCount / 700.0 + nCh + nIO * 4);
            dB += (d.Get("LVL0", 0) - 120) * 0.5;
            if (nIO == 0 && bMicEnable[nCh]) dB += d.Get("MIC0", 0) * 10;
            double dOver;
            if (nIO == 0) dOver = (dB - (d.Get("CMT0", 0) - 40)) * (1 - 1 / (1 + d.Get("CMX0", 0) * 0.5));
            else dOver = dB - (d.Get("LMT0", 0) * 0.5 - 30);
            nReduce = Math.Max(0, Math.Min(60, (int)Math.Round(dOver)));
            nLevel = Math.Max(0, Math.Min(60, (int)Math.Round(40 + dB - nReduce)));
            if (d.Get("MUT0", 0) != 0) nLevel = nReduce = 0;
        }

        /// <summary>
        /// A device field as one frame; texts go one character per aux index, in order, as Port
        /// builds them up character by character.
        /// </summary>
        private byte[] Field(byte nDevByte, string strMod)
        {
            switch (strMod)
            {
                case "%NP0": return Name(nDevByte, strMod, -1, strProduct, false);
                case "%NV0": return Name(nDevByte, strMod, -1, strVersion, false);
                case "%ND0": return Name(nDevByte, strMod, -1, strName.PadRight(16), true);
                case "%LP0": return Name(nDevByte, strMod, -1, strPassword, true);
            }
            List<byte> frame = Start(nDevByte);
            if (!FieldGroups(frame, strMod)) return null;
            return End(frame);
        }

        private bool FieldGroups(List<byte> frame, string strMod)
        {
            int n;
            switch (strMod)
            {
                case "%nI0": Group(frame, strMod, -1, -1, 0, nInCount); break;
                case "%nO0": Group(frame, strMod, -1, -1, 0, nOutCount); break;
                case "%nD0": Group(frame, strMod, -1, -1, 1, nNumber); break;
                case "%nN0": Group(frame, strMod, -1, -1, 0, nNetworkID); break;
                case "%nS0": Group(frame, strMod, -1, -1, 0, nSampling); break;
                case "%PO0": Group(frame, strMod, -1, -1, 0, nOemProg); break;
                case "%Pn0": Group(frame, strMod, -1, -1, 0, nProgNum); break;
                case "%Pb0": Group(frame, strMod, -1, -1, 0, bProgModified ? 1 : 0); break;
                case "%bM0": Group(frame, strMod, -1, -1, 0, bMicExist ? 1 : 0); break;
                case "%EN0": for (n = 0; n < 12; n++) Group(frame, strMod, -1, -1, n, nNet[n]); break;
                case "%MP0": for (n = 0; n < 8; n++) Group(frame, strMod, -1, -1, n, bMicEnable[n] ? 1 : 0); break;
                case "%PH0": for (n = 0; n < 8; n++) Group(frame, strMod, -1, -1, n, bMicPhantom[n] ? 1 : 0); break;
                case "%LK0": for (n = 0; n < nLock.Length; n++) Group(frame, strMod, -1, -1, n, nLock[n]); break;
                case "%TP0": for (n = 0; n < 4; n++) Group(frame, strMod, -1, -1, n, nFIRTaps[n]); break;
                default: return false;
            }
            return true;
        }

        private byte[] Name(byte nDevByte, string strMod, int nCh, string str, bool bEncode)
        {
            List<byte> frame = Start(nDevByte);
            for (int n = 0; n < str.Length; n++) Group(frame, strMod, -1, nCh, n, bEncode ? CharEncode(str[n]) : str[n]);
            return End(frame);
        }

        private List<byte> Start(byte nDevByte)
        {
            return new List<byte> { Sys.nPortStartHeader, Sys.nPortWr, nDevByte };
        }

        /// <summary>
        /// 3 + module, the targets that are not -1, 16 + (n - 1) + value digits, 31.
        /// </summary>
        private void Group(List<byte> frame, string strMod, int nIO, int nCh, int nAux, int nValue)
        {
            frame.Add((byte)(Sys.nPortCmdHeader + strMod.Length - 4));
            foreach (char c in strMod) frame.Add((byte)c);
            if (nIO >= 0) frame.AddRange(new byte[] { Sys.nPortTargetIOHeader, Digit(nIO) });
            if (nCh >= 0) frame.AddRange(new byte[] { Sys.nPortTargetChHeader, Digit(nCh) });
            if (nAux >= 0) frame.AddRange(new byte[] { Sys.nPortTargetAuxHeader, Digit(nAux) });
            string strValue = Digits(nValue);
            frame.Add((byte)(Sys.nPortDatHeader + strValue.Length - 1));
            foreach (char c in strValue) frame.Add((byte)c);
            frame.Add(Sys.nPortProcHeader);
        }

        private byte[] End(List<byte> frame)
        {
            byte nSum = 0;
            foreach (byte b in frame) nSum = (byte)(nSum + b);
            frame.Add(Digit(nSum));
            frame.Add(Sys.nPortEndHeader);
            return frame.ToArray();
        }
    }
}
