/*
 * Drives the link between the console and one device over either a serial port or a TCP socket,
 * using byte ring buffers for sending and receiving. Outgoing frames are queued with TxAdd, which
 * can overwrite a matching queued frame in place. A 50 ms timer (OnTimer0) sends one frame at a
 * time, waiting for a reply or for 2 seconds of silence, then parses up to ten received frames per
 * tick into the shared Doc and into register strings. The same timer runs the firmware-upgrade
 * state machine while bUpgrade is set, and a second timer (OnTimer1) steps preset upload and
 * download. Both machines keep their state in nMode and their countdowns in nModeTime, indexed by
 * timer and set through ModeSet. Replies parsed in OnTimer0 raise bUploadPass and bDownloadPass,
 * which OnTimer1 polls to move on.
 */
namespace XConsole
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.IO.Ports;
    using System.Net;
    using System.Net.Sockets;
    using System.Windows.Forms;

    /// <summary>
    /// Holds no visible controls; the Form base supplies the component container, UI-thread timers
    /// and the FormClosed event that closes both ports.
    /// </summary>
    public class Port : Form
    {
        /// <summary>
        /// Size of the upgrade image buffer: 0x80000 = 524288 bytes. Bytes the image file doesn't
        /// reach keep the fill value set in Upgrade.
        /// </summary>
        private const int nFileSize = 0x80000;
        /// <summary>
        /// Offset in the upgrade file of the two hex characters holding the device ID: 0x7fffe =
        /// nFileSize - 2, the last two bytes of a full-size image.
        /// </summary>
        private const int nDevIDAdr = 0x7fffe;
        /// <summary>
        /// Number of blocks sent during an upgrade: 0x80 = 128 blocks of nFileBlockSize, so 128 *
        /// 2050 = 262400 bytes of nFile are transmitted.
        /// </summary>
        private const int nBlockMax = 0x80;
        /// <summary>
        /// Bytes per upgrade block: 0x802 = 2050. Block n starts at offset n * 2050 in nFile.
        /// </summary>
        private const int nFileBlockSize = 0x802;

        private Doc doc;
        private WndFrame parent;
        /// <summary>
        /// Device index passed to every parent and Doc call, so that status, blocking and data go
        /// to this device's slot.
        /// </summary>
        private int nDev;
        public int nIPPort;
        /// <summary>
        /// Device ID read from the upgrade file and sent as one character during the upgrade
        /// handshake.
        /// </summary>
        private int nDevID;
        private SerialPort portSerial;
        private Sys sys = new Sys();
        private MessageList msl = new MessageList();
        private DatInfo datInfo = new DatInfo();
        public bool bPortSerial = true;
        /// <summary>
        /// Created once and reused by every reconnect attempt in SocketConnect.
        /// </summary>
        private Socket portSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        /// <summary>
        /// Transmit ring: bytes from nTxRdPtr up to nTxWrPtr are queued. Equal pointers mean empty,
        /// and Tx always leaves one slot free so that a full ring never looks empty.
        /// </summary>
        private byte[] nTx = new byte[Sys.nPortBufferCount];
        /// <summary>
        /// Receive ring, filled by PortRx and consumed through RxEat or RxControl. Equal pointers
        /// mean empty.
        /// </summary>
        private byte[] nRx = new byte[Sys.nPortBufferCount];
        private int nTxWrPtr = 0;
        private int nTxRdPtr = 0;
        private int nRxWrPtr = 0;
        private int nRxRdPtr = 0;
        /// <summary>
        /// Set true once a received frame has been processed and cleared when a frame is sent.
        /// OnTimer0 therefore sends the next frame only after a reply or after a 2-second wait.
        /// </summary>
        private bool bCommActive = true;
        /// <summary>
        /// Set on link loss or socket disconnect. The next received frame that ends in an end
        /// header clears it and reports Connection OK.
        /// </summary>
        public bool bCommError = true;
        /// <summary>
        /// Ticks since the last send, capped at 10 seconds' worth. Reaching 2 seconds lets a send
        /// go out even without a reply.
        /// </summary>
        private int nTimerCtr = 0;
        /// <summary>
        /// Ticks without a reply while bCommActive is false. At 10 seconds the link is declared
        /// lost.
        /// </summary>
        private int nTimerLinkCtr = 0;
        public int nTimerStatus = 0;
        public bool bConnect = false;
        /// <summary>
        /// Pass counter for the extra meter read in OnTimer0, reset whenever a frame is sent.
        /// </summary>
        private int nMeterCtr = 0;
        /// <summary>
        /// Each register string is built one character per received value, at the index given in
        /// the frame. It is copied into Doc when the end code of the same mod arrives.
        /// </summary>
        public string strDevProductNameReg = "";
        public string strDevVerReg = "";
        public string strDevNameReg = "";
        public string strProgNameReg = "";
        public string strLockPasswordReg = "";
        public int[] nLockKeyReg = new int[Sys.nLockDevMax];
        public byte[] nIPAdr = new byte[4];
        private bool bSocketTrying = false;
        private int nTimerSocketRetry = 0;
        /// <summary>
        /// Set by link loss and cleared by UpSync. UpSync without bForce does nothing while it is
        /// false.
        /// </summary>
        public bool bUpSyncRequired = true;
        /// <summary>
        /// True while a sync, download or upload step runs. It suppresses meter reads and window
        /// refreshes in OnTimer0.
        /// </summary>
        private bool bBlock = false;
        private bool bUpload = false;
        private bool bDownload = false;
        /// <summary>
        /// Zero-based preset index being uploaded or downloaded, counting up to Sys.nProgMax.
        /// </summary>
        private int nLoadProg = 0;
        /// <summary>
        /// Raised by OnTimer0 when the awaited end frame arrives and polled then cleared by
        /// OnTimer1.
        /// </summary>
        private bool bUploadPass = false;
        private bool bDownloadPass = false;
        private string strUploadFolder = "";
        private string strPackedDataFile = "";
        public int nUpgradeProgress = 0;
        public bool bUpgrade = false;
        /// <summary>
        /// Index 0 holds the state of the upgrade machine in OnTimer0; index 1 holds the state of
        /// the upload/download machine in OnTimer1.
        /// </summary>
        private int[] nMode = new int[2];
        /// <summary>
        /// Countdowns in ticks of the matching timer, set by ModeSet and decremented once per tick
        /// until zero. Zero in a waiting state means a timeout.
        /// </summary>
        private int[] nModeTime = new int[2];
        /// <summary>
        /// Index of the upgrade block being sent or awaiting acknowledgement, 0 to 127.
        /// </summary>
        private int nBlock = 0;
        /// <summary>
        /// Whole upgrade image, sent block by block from offset 0.
        /// </summary>
        private byte[] nFile = new byte[nFileSize];
        private IContainer components;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Timer timer0;

        /// <summary>
        /// Keeps the shared Doc, Sys and parent window; the passed Sys replaces the one created by
        /// the field initializer.
        /// </summary>
        public Port(WndFrame _parent, Doc _doc, Sys _sys, int _nDev)
        {
            doc = _doc;
            sys = _sys;
            parent = _parent;
            nDev = _nDev;
            for (int index = 0; index < 2; index++)
            {
                nMode[index] = 0;
                nModeTime[index] = 0;
            }
            // Pads the program-name register with Sys.nProgNameLen spaces. Every index named by a
            // %PN0 value then already exists, so the character there is overwritten rather than
            // appended.
            for (int index = 0; index < Sys.nProgNameLen; index++)
            {
                strProgNameReg = strProgNameReg + ' ';
            }
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates both timers and the serial port inside the component container, so Dispose frees
        /// them. timer0 ticks every 50 ms, which gives nTicksPerSec = 20 in OnTimer0. timer1's
        /// interval is set by Upload or Download before it starts.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.timer0 = new System.Windows.Forms.Timer(this.components);
            this.portSerial = new SerialPort(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            //
            // timer0
            //
            this.timer0.Interval = 50;
            this.timer0.Tick += new EventHandler(this.OnTimer0);
            //
            // timer1
            //
            this.timer1.Tick += new EventHandler(this.OnTimer1);
            //
            // Port
            //
            this.ClientSize = new Size(292, 273);
            this.Name = "Port";
            this.StartPosition = FormStartPosition.CenterParent;
            this.FormClosed += new FormClosedEventHandler(this.OnClose);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Opens the named serial port at the given baud rate with 8 data bits, no parity, two stop
        /// bits and no handshake. It does so only when the name exactly matches one reported by
        /// SerialPort.GetPortNames, and on success marks the link connected and starts polling.
        /// </summary>
        public bool OpenPort(string strPort, int nBaud)
        {
            bPortSerial = true;
            string[] ports = System.IO.Ports.SerialPort.GetPortNames();
            int index = 0;
            for (; index < ports.Length; index++)
            {
                if (ports[index] == strPort)
                {
                    portSerial.PortName = strPort;
                    portSerial.BaudRate = nBaud;
                    portSerial.DataBits = 8;
                    portSerial.Parity = Parity.None;
                    portSerial.StopBits = StopBits.Two;
                    portSerial.Handshake = Handshake.None;
                    // Buffer size is set before Open, since SerialPort applies it when the port
                    // opens.
                    portSerial.ReadBufferSize = 4096;
                    portSerial.Open();
                    bConnect = true;
                    timer0.Start();
                    break;
                }
            }

            // The loop ran to its end without a match, so polling stops, the error dialog shows
            // message 359 followed by the port name, and false is returned.
            if (index >= ports.Length)
            {
                timer0.Stop();
                DlgMsgBox box = new DlgMsgBox(msl.Get_Message(359, sys.Is_ch()) + strPort, "Error", Color.Red, 0);
                box.ShowDialog();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Switches to TCP: copies the four address bytes, starts an asynchronous connect and
        /// starts polling. bConnect stays false until OnTimer0 sees the socket connected.
        /// </summary>
        public void OpenPort(byte[] nAdr, int nPort)
        {
            for (int index = 0; index < this.nIPAdr.Length; index++)
            {
                this.nIPAdr[index] = nAdr[index];
            }
            this.nIPPort = nPort;
            this.bPortSerial = false;
            this.SocketConnect();
            this.timer0.Start();
        }

        /// <summary>
        /// Starts a non-blocking connect to nIPAdr at nIPPort. The outcome is seen only in OnTimer0
        /// through portSocket.Connected, which calls this again every 2 seconds while the socket is
        /// disconnected.
        /// </summary>
        public void SocketConnect()
        {
            try
            {
                bSocketTrying = true;
                portSocket.BeginConnect(new IPAddress(nIPAdr), nIPPort, new AsyncCallback(SocketConnectCallback), portSocket);
            }
            catch
            {
                // A connect that fails at once gets a best-effort Disconnect(true), whose own
                // errors are ignored, and then a status message.
                try
                {
                    portSocket.Disconnect(true);
                }
                catch
                {
                }
                parent.WndStatus(nDev, "TCP Connect Error");
            }
        }

        /// <summary>
        /// Runs when the asynchronous connect completes. EndConnect raises any connect error, which
        /// is only reported as status; success shows up later through portSocket.Connected.
        /// </summary>
        private void SocketConnectCallback(IAsyncResult ar)
        {
            bSocketTrying = false;
            try
            {
                ((Socket)ar.AsyncState).EndConnect(ar);
            }
            catch
            {
                parent.WndStatus(nDev, "TCP Connect CallBack Error");
            }
        }

        /// <summary>
        /// Closes both transports whichever one is in use; called from OnClose when the form
        /// closes.
        /// </summary>
        public void ClosePort()
        {
            portSerial.Close();
            portSocket.Close();
        }

        /// <summary>
        /// Handles a serial read or write exception: it stops both timers so no further tick
        /// touches the port, shows message 360 modally, then hands over to the parent's restart
        /// dialog.
        /// </summary>
        private void PortSerialProblem()
        {
            timer0.Stop();
            timer1.Stop();
            DlgMsgBox box = new DlgMsgBox(this.msl.Get_Message(360, this.sys.Is_ch()), "Error", Color.Red, 0);
            box.ShowDialog();
            this.parent.RestartMsgBox();
        }

        /// <summary>
        /// Moves the bytes waiting on the active port into the receive ring, at most
        /// Sys.nDevPortBufMax per call. Serial errors go to PortSerialProblem, while socket errors
        /// just yield zero bytes.
        /// </summary>
        private void PortRx()
        {
            int count = 0;
            byte[] buffer = new byte[Sys.nDevPortBufMax];

            if (this.bPortSerial)
            {
                try
                {
                    count = this.portSerial.BytesToRead;
                    if (count > Sys.nDevPortBufMax)
                    {
                        count = Sys.nDevPortBufMax;
                    }
                    if (count > 0)
                    {
                        count = this.portSerial.Read(buffer, 0, count);
                    }
                }
                catch
                {
                    this.PortSerialProblem();
                }
            }
            else
            {
                try
                {
                    count = this.portSocket.Available;
                    if (count > Sys.nDevPortBufMax)
                    {
                        count = Sys.nDevPortBufMax;
                    }
                    if (count > 0)
                    {
                        count = this.portSocket.Receive(buffer, 0, count, SocketFlags.None);
                    }
                }
                catch
                {
                    count = 0;
                }
            }

            // The chunk is dropped whole when the ring isn't empty and count reaches the free
            // space before the read pointer. For example, with rd = 10 and wr = 4 the free space
            // is 6, so a chunk of 6 or more bytes is discarded. An empty ring always accepts the
            // chunk.
            bool bOverflow = (this.nRxRdPtr != this.nRxWrPtr)
                && ((this.nRxRdPtr >= this.nRxWrPtr) || (count >= ((this.nRxRdPtr + Sys.nPortBufferCount) - this.nRxWrPtr)))
                && ((this.nRxRdPtr <= this.nRxWrPtr) || (count >= (this.nRxRdPtr - this.nRxWrPtr)));
            if (!bOverflow)
            {
                // Copies byte by byte, wrapping the write pointer to 0 at the end of the ring.
                for (int index = 0; index < count; index++)
                {
                    this.nRx[this.nRxWrPtr] = buffer[index];
                    this.nRxWrPtr++;
                    if (this.nRxWrPtr >= Sys.nPortBufferCount)
                    {
                        this.nRxWrPtr = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Number of unread bytes, allowing for wrap. With ring size N, wr = 2 and rd = N - 3, the
        /// result is 2 + N - (N - 3) = 5.
        /// </summary>
        private int RxCount()
        {
            if (this.nRxWrPtr >= this.nRxRdPtr)
            {
                return (this.nRxWrPtr - this.nRxRdPtr);
            }
            return ((this.nRxWrPtr + Sys.nPortBufferCount) - this.nRxRdPtr);
        }

        /// <summary>
        /// Reads the byte nOffset places past the read pointer without consuming it. Only one
        /// subtraction wraps the index, so nOffset must stay below the ring size.
        /// </summary>
        private byte RxPeek(int nOffset)
        {
            int index = (this.nRxRdPtr + nOffset);
            if (index >= Sys.nPortBufferCount)
            {
                index -= Sys.nPortBufferCount;
            }
            return this.nRx[index];
        }

        /// <summary>
        /// Consumes nCount bytes by advancing the read pointer with a single wrap; callers pass at
        /// most RxCount().
        /// </summary>
        private void RxEat(int nCount)
        {
            this.nRxRdPtr += nCount;
            if (this.nRxRdPtr >= Sys.nPortBufferCount)
            {
                this.nRxRdPtr -= Sys.nPortBufferCount;
            }
        }

        /// <summary>
        /// Empties the ring by setting both pointers to 0. The stored bytes stay but become
        /// unreachable.
        /// </summary>
        public void RxClr()
        {
            this.nRxRdPtr = 0;
            this.nRxWrPtr = 0;
        }

        /// <summary>
        /// Empties the transmit ring, dropping any queued frames.
        /// </summary>
        public void TxClr()
        {
            this.nTxWrPtr = 0;
            this.nTxRdPtr = 0;
        }

        /// <summary>
        /// Number of queued bytes, counted with wrap the same way as RxCount.
        /// </summary>
        private int TxCount()
        {
            if (this.nTxWrPtr >= this.nTxRdPtr)
            {
                return (this.nTxWrPtr - this.nTxRdPtr);
            }
            return ((this.nTxWrPtr + Sys.nPortBufferCount) - this.nTxRdPtr);
        }

        /// <summary>
        /// Reads a queued byte nOffset places past the read pointer without removing it.
        /// </summary>
        private byte TxPeek(int nOffset)
        {
            int index = this.nTxRdPtr + nOffset;
            if (index >= Sys.nPortBufferCount)
            {
                index -= Sys.nPortBufferCount;
            }
            return this.nTx[index];
        }

        /// <summary>
        /// Appends nSize bytes starting at the write pointer plus nOffset, then moves the write
        /// pointer past the last stored byte. A byte is stored only when the slot after it isn't
        /// the read pointer, so one slot stays free. Bytes that would fill it are skipped rather
        /// than overwriting unsent data.
        /// </summary>
        private void Tx(byte[] nBuf, int nOffset, int nSize)
        {
            if ((nOffset + this.TxCount()) < Sys.nPortBufferCount)
            {
                int index = this.nTxWrPtr + nOffset;
                if (index >= Sys.nPortBufferCount)
                {
                    index -= Sys.nPortBufferCount;
                }
                for (int d = 0; d < nSize; d++)
                {
                    if (((index != Sys.nPortBufferCount - 1) && ((index + 1) != this.nTxRdPtr)) ||
                        ((index == Sys.nPortBufferCount - 1) && (this.nTxRdPtr != 0)))
                    {
                        this.nTx[index++] = nBuf[d];
                        if (index >= Sys.nPortBufferCount)
                        {
                            index = 0;
                        }
                    }
                }
                this.nTxWrPtr = index;
            }
        }

        /// <summary>
        /// Overwrites nSize bytes in place, starting nOffset past the read pointer, and leaves both
        /// pointers unchanged. TxAdd uses it to refresh a frame that is already queued.
        /// </summary>
        private void TxReplace(byte[] nBuf, int nOffset, int nSize)
        {
            int index = this.nTxRdPtr + nOffset;
            if (index >= Sys.nPortBufferCount)
            {
                index -= Sys.nPortBufferCount;
            }
            for (int i = 0; i < nSize; i++)
            {
                this.nTx[index++] = nBuf[i];
                if (index >= Sys.nPortBufferCount)
                {
                    index = 0;
                }
            }
        }

        /// <summary>
        /// Writes nCount queued bytes from the read pointer to the active port, then advances the
        /// read pointer by nCount even when the write failed, so a failed frame is not sent again.
        /// </summary>
        private void PortTx(int nCount)
        {
            if ((this.nTxRdPtr + nCount) < Sys.nPortBufferCount)
            {
                if (this.bPortSerial)
                {
                    try
                    {
                        this.portSerial.Write(this.nTx, this.nTxRdPtr, nCount);
                    }
                    catch
                    {
                        this.PortSerialProblem();
                    }
                }
                else
                {
                    try
                    {
                        this.portSocket.Send(this.nTx, this.nTxRdPtr, nCount, SocketFlags.None);
                    }
                    catch
                    {
                        this.parent.WndStatus(this.nDev, this.msl.Get_Message(362, this.sys.Is_ch()));
                    }
                }
            }
            else
            {
                // The run crosses the end of the ring, so it goes out as two writes. With N = 100,
                // rd = 97 and nCount = 5, count = 3 bytes go from index 97 and size = 2 bytes from
                // index 0. A run ending exactly at the ring end gives size 0, so only the first
                // write happens.
                int count = Sys.nPortBufferCount - this.nTxRdPtr;
                int size = nCount - count;
                if (this.bPortSerial)
                {
                    try
                    {
                        if (count > 0)
                        {
                            this.portSerial.Write(this.nTx, this.nTxRdPtr, count);
                        }
                        if (size > 0)
                        {
                            this.portSerial.Write(this.nTx, 0, size);
                        }
                    }
                    catch
                    {
                        this.PortSerialProblem();
                    }
                }
                else
                {
                    try
                    {
                        if (count > 0)
                        {
                            this.portSocket.Send(this.nTx, this.nTxRdPtr, count, SocketFlags.None);
                        }
                        if (size > 0)
                        {
                            this.portSocket.Send(this.nTx, 0, size, SocketFlags.None);
                        }
                    }
                    catch
                    {
                        this.parent.WndStatus(this.nDev, this.msl.Get_Message(362, this.sys.Is_ch()));
                    }
                }
            }
            // Advances past the sent bytes with a single wrap, matching the split used above.
            this.nTxRdPtr += nCount;
            if (this.nTxRdPtr >= Sys.nPortBufferCount)
            {
                this.nTxRdPtr -= Sys.nPortBufferCount;
            }
        }

        /// <summary>
        /// Sends a string outside the ring buffer. The serial port writes it directly; the socket
        /// path narrows each char to its low byte in a 1000-byte scratch buffer and sends only the
        /// first index bytes.
        /// </summary>
        private void PortTx(string str)
        {
            if (this.bPortSerial)
            {
                try
                {
                    this.portSerial.Write(str);
                    return;
                }
                catch
                {
                    this.PortSerialProblem();
                    return;
                }
            }
            byte[] buffer = new byte[1000];

            int index = 0;
            while (index < str.Length)
            {
                buffer[index] = (byte) str[index];
                index++;
            }
            try
            {
                this.portSocket.Send(buffer, index, SocketFlags.None);
            }
            catch
            {
                this.parent.WndStatus(this.nDev, this.msl.Get_Message(362, this.sys.Is_ch()));
            }
        }

        /// <summary>
        /// Queues a frame for OnTimer0 to send, but first looks for a queued frame of the same
        /// length whose compared bytes match. A match is overwritten in place, so frames differing
        /// only in uncompared bytes occupy a single queue slot holding the newest copy. Nothing is
        /// queued while bConnect is false.
        /// </summary>
        public void TxAdd(byte[] nTxBuf, int nSize)
        {
            int i;
            int start = 0;
            int value = 0;
            bool bCompare = true;
            if (this.bConnect)
            {
                // pos is incremented before its first use, so the scan reads offsets 1 through
                // TxCount(). start marks the latest start header seen, and each end header closes
                // a candidate frame running from start to pos.
                int pos = 0;
                while (pos++ < this.TxCount())
                {
                    if (this.TxPeek(pos) == Sys.nPortStartHeader)
                    {
                        start = pos;
                    }
                    if (this.TxPeek(pos) == Sys.nPortEndHeader)
                    {
                        // A candidate must be exactly nSize bytes long, and a queued frame whose
                        // byte at start + 4 is '%' is never replaced.
                        if (((pos - start) + 1 == nSize) && (this.TxPeek(start + 4) != '%'))
                        {
                            bool bSame = true;
                            // Compares the new frame with the queued one byte by byte. A byte from
                            // Sys.nPortDatHeader to Sys.nPortProcHeader turns comparing off; that
                            // check runs last, so it wins. Any other byte below ' ' turns
                            // comparing back on, and bytes seen while it is off are not compared.
                            for (i = 0; i < nSize; i++)
                            {
                                value = nTxBuf[i];
                                if (value < ' ')
                                {
                                    if (value != Sys.nPortDatHeader)
                                    {
                                        bCompare = true;
                                    }
                                }
                                if ((value >= Sys.nPortDatHeader) && (value <= Sys.nPortProcHeader))
                                {
                                    bCompare = false;
                                }
                                if (bCompare && (value != this.TxPeek(start + i)))
                                {
                                    bSame = false;
                                }
                            }
                            if (bSame)
                            {
                                this.TxReplace(nTxBuf, start, nSize);
                                return;
                            }
                        }
                    }
                }
                // No queued frame matched, so the new frame goes to the end of the queue.
                this.Tx(nTxBuf, 0, nSize);
            }
        }

        private void WndStatus(string str)
        {
            this.parent.WndStatus(this.nDev, str);
        }

        /// <summary>
        /// Looks for strRx in the receive ring, sliding one byte at a time. Bytes before a match
        /// are discarded, the match itself is consumed, and true is returned. Without a match it
        /// returns false, leaving at most strRx.Length - 1 bytes.
        /// </summary>
        private bool RxControl(string strRx)
        {
            int index;
            int count = this.RxCount();
            while (count >= strRx.Length)
            {
                index = 0;
                string str = "";
                while (index < strRx.Length)
                {
                    str = str + ((char) this.RxPeek(index));
                    index++;
                }
                if (str == strRx)
                {
                    this.RxEat(strRx.Length);
                    return true;
                }
                this.RxEat(1);
                count = this.RxCount();
            }
            return false;
        }

        /// <summary>
        /// Requests the device's current data with %SU0 and blocks this device's windows until
        /// OnTimer0 sees the %SU0 end frame. Without bForce it runs only when bUpSyncRequired is
        /// set; link loss sets that flag and this call clears it.
        /// </summary>
        public void UpSync(bool bForce)
        {
            if (!bForce)
            {
                if (!this.bUpSyncRequired)
                {
                    return;
                }
            }
            this.parent.Block(this.nDev, true);
            this.bBlock = true;
            this.parent.Send(false, "%SU0", this.nDev, -1, -1, -1, -1, -1);
            this.parent.WndStatus(this.nDev, "Connecting Device to retrieve current data...");
            this.bUpSyncRequired = false;
        }

        /// <summary>
        /// Turning on blocks the device and sends %SD0 with 1; the block lifts when a %SD0 end
        /// frame with value 0 arrives. Turning off just sends %SD0 with 0.
        /// </summary>
        public void DownSync(bool bOn)
        {
            if (bOn)
            {
                this.parent.Block(this.nDev, true);
                this.bBlock = true;
                this.parent.Send(true, "%SD0", this.nDev, -1, -1, -1, -1, 1);
                this.parent.WndStatus(this.nDev, "Down Sync in progress");
            }
            else
            {
                this.parent.Send(true, "%SD0", this.nDev, -1, -1, -1, -1, 0);
            }
        }

        /// <summary>
        /// Starts the upload machine in OnTimer1 at 100 ms per tick. The path must contain a '\' or
        /// '/' separator, and the folder kept for per-preset files includes that trailing
        /// separator.
        /// </summary>
        public void Upload(string strFile)
        {
            int index = strFile.LastIndexOfAny(new char[] { '\\', '/' });
            if (index >= 0)
            {
                this.strPackedDataFile = strFile;
                this.strUploadFolder = this.sys.SubString(strFile, 0, index + 1);
                this.parent.Block(this.nDev, true);
                this.bUpload = true;
                this.nLoadProg = 0;
                // With nSec = 0 the result doesn't depend on timer1's interval, so setting the
                // interval afterwards is harmless.
                this.ModeSet(1, 0, 0);
                this.timer1.Interval = 100;
                this.timer1.Start();
            }
            else
            {
                DlgMsgBox box = new DlgMsgBox("Folder Error", "Error", Color.Red, 0);
                box.ShowDialog();
            }
        }

        /// <summary>
        /// Ends an upload either way: recalls program 0, unblocks the device, reports the result
        /// and stops timer1.
        /// </summary>
        private void UploadEnd(bool bFlag)
        {
            this.parent.ProgRecall(this.nDev, 0);
            this.parent.Block(this.nDev, false);
            this.bUpload = false;
            if (bFlag)
            {
                this.WndStatus("Upload Successful");
                DlgMsgBox box = new DlgMsgBox("Upload Successful", "Message", Color.Blue, 0);
                box.ShowDialog();
            }
            else
            {
                this.WndStatus("Upload Failed");
                DlgMsgBox box = new DlgMsgBox("Upload Failed", "Error", Color.Red, 0);
                box.ShowDialog();
            }
            this.timer1.Stop();
        }

        /// <summary>
        /// Starts the download machine in OnTimer1 at 1 second per tick, so its timeouts count
        /// whole seconds. strFile is the packed data file, read one preset at a time.
        /// </summary>
        public void Download(string strFile)
        {
            this.parent.Block(this.nDev, true);
            this.bBlock = true;
            this.bDownload = true;
            this.nLoadProg = 0;
            this.ModeSet(1, 0, 0);
            this.strPackedDataFile = strFile;
            this.timer1.Interval = 1000;
            this.timer1.Start();
        }

        /// <summary>
        /// Sends one preset. parent.SendAll and SendClear run first; then each name character is
        /// set and added as %PN0 at its index and flushed with Send, and %PS0 with the preset
        /// number goes last. OnTimer0 sets bDownloadPass when the %PS0 end frame returns.
        /// </summary>
        public void DownloadProc(int nProg)
        {
            this.parent.SendAll(this.nDev, false);
            this.parent.SendClear();
            // The name is cut or padded with spaces to Sys.nProgNameLen. With a length of 12,
            // "Mix" goes out as its three letters followed by nine spaces.
            for (int i = 0; i < Sys.nProgNameLen; i++)
            {
                char ch;
                if (i < this.doc.strDownloadPresetFileName.Length)
                {
                    ch = this.doc.strDownloadPresetFileName[i];
                }
                else
                {
                    ch = ' ';
                }
                this.parent.ProgName(this.nDev, i, this.sys.CharEncode(ch));
                this.parent.SendAdd("%PN0", 0, 0, i, 0, this.sys.CharEncode(ch));
            }
            this.parent.Send(this.nDev, true);
            this.parent.Send(true, "%PS0", this.nDev, -1, -1, -1, -1, nProg);
        }

        /// <summary>
        /// Ends a download either way: recalls program 0, unblocks the device, reports the result
        /// and stops timer1.
        /// </summary>
        private void DownloadEnd(bool bFlag)
        {
            this.parent.ProgRecall(this.nDev, 0);
            this.parent.Block(this.nDev, false);
            this.bDownload = false;
            if (bFlag)
            {
                this.WndStatus("Download Successful");
                DlgMsgBox box = new DlgMsgBox("Download Successful", "Message", Color.Blue, 0);
                box.ShowDialog();
            }
            else
            {
                this.WndStatus("Download Failed");
                DlgMsgBox box = new DlgMsgBox("Download Failed", "Error", Color.Red, 0);
                box.ShowDialog();
            }
            this.timer1.Stop();
        }

        /// <summary>
        /// Prepares a firmware upgrade. It clears the transmit ring, sends %RS0, sets bUpgrade so
        /// that OnTimer0 runs only the upgrade machine, and loads the image file into nFile.
        /// ModeSet(0, 0, 0) at the end puts the machine in its first state, which OnTimer0 runs on
        /// its next tick.
        /// </summary>
        public void Upgrade(string strFile)
        {
            this.TxClr();
            this.parent.Send(true, "%RS0", this.nDev, -1, -1, -1, -1, 0x5f);
            this.bUpgrade = true;
            this.parent.WndDevOpen(0, true);
            this.parent.Block(0, true);

            long i;
            byte[] buffer = new byte[2];
            FileStream input = File.Open(strFile, FileMode.Open, FileAccess.Read, FileShare.None);
            try
            {
                long pos = 0L;
                // Fills the whole image with byte value 70 first, so bytes past the end of a short
                // file hold that value when sent.
                for (i = 0L; i < nFileSize; i++)
                {
                    nFile[i] = 70;
                }
                // Copies the file one byte at a time from offset 0.
                while (input.Read(buffer, 0, 1) > 0)
                {
                    nFile[pos++] = buffer[0];
                }
                // Reads the two characters at nDevIDAdr and converts them with Sys.HexToNum; the
                // result is sent during the handshake in OnTimer0.
                input.Seek(nDevIDAdr, SeekOrigin.Begin);
                input.Read(buffer, 0, 2);
                nDevID = this.sys.HexToNum((char)buffer[0], (char)buffer[1]);
            }
            finally
            {
                if (input != null)
                {
                    input.Dispose();
                }
            }
            this.ModeSet(0, 0, 0);
        }

        /// <summary>
        /// Ends an upgrade either way. It stops both timers, reports the result and hands over to
        /// the parent's restart dialog, then empties both rings before clearing bUpgrade so that
        /// leftover upgrade bytes are not parsed as frames.
        /// </summary>
        private void UpgradeEnd(bool bFlag)
        {
            this.timer0.Stop();
            this.timer1.Stop();
            if (bFlag)
            {
                this.WndStatus("Upgrade Successful. Please turn Device OFF then ON.");
                DlgMsgBox box = new DlgMsgBox("Upgrade Successful. Please turn Device OFF then ON for normal operation.", "Message", Color.Blue, 0);
                box.ShowDialog();
            }
            else
            {
                this.WndStatus("Upgrade Failed. Please try again.");
                DlgMsgBox box = new DlgMsgBox("Upgrade Failed. Please try again.", "Error", Color.Red, 0);
                box.ShowDialog();
            }
            this.parent.RestartMsgBox();
            this.TxClr();
            this.RxClr();
            this.bUpgrade = false;
            this.parent.Block(0, false);
        }

        /// <summary>
        /// Sets the state of timer nTimer's machine and converts nSec seconds into that timer's
        /// ticks. With timer0 at 50 ms, nSec = 2 gives 2000 / 50 = 40 ticks; with timer1 at 1000
        /// ms, nSec = 120 gives 120 ticks. nSec = 0 gives 0, which is only used for states that
        /// don't wait.
        /// </summary>
        private void ModeSet(int nTimer, int _nMode, int nSec)
        {
            this.nMode[nTimer] = _nMode;
            if (nTimer == 0)
            {
                this.nModeTime[0] = (nSec * 1000) / this.timer0.Interval;
            }
            else
            {
                this.nModeTime[1] = (nSec * 1000) / this.timer1.Interval;
            }
        }

        /// <summary>
        /// Runs every 50 ms: it keeps the TCP link up and pulls received bytes. It then either
        /// steps the upgrade machine or sends at most one queued frame and parses replies.
        /// </summary>
        private void OnTimer0(object sender, EventArgs e)
        {
            int i;
            int j;
            int nPos;
            int nLen;
            int nDigits;
            int nCode;
            byte nSum;
            byte[] buffer = new byte[nFileBlockSize];
            string str;
            string strMod;
            int nGroup;
            int nCh;
            int nIndex;
            int nSub;
            int nValue;
            bool bSent = false;
            // 20 ticks per second at the 50 ms interval; every timeout below is a multiple of
            // this.
            int nTicksPerSec = 1000 / this.timer0.Interval;

            // For TCP, losing the connection marks a comm error and requests an up-sync once. A
            // reconnect is tried after 40 ticks (2 seconds), and nothing else runs until the
            // socket reports connected.
            if (!this.bPortSerial)
            {
                if (!this.portSocket.Connected)
                {
                    if (this.bConnect)
                    {
                        this.bCommError = true;
                        this.bUpSyncRequired = true;
                        this.WndStatus("Connection Error");
                    }
                    this.bConnect = false;
                    if (this.nTimerSocketRetry < (nTicksPerSec * 2))
                    {
                        this.nTimerSocketRetry++;
                    }
                    else
                    {
                        this.nTimerSocketRetry = 0;
                        this.SocketConnect();
                    }
                    return;
                }
                this.bConnect = true;
            }
            if (!this.bConnect)
            {
                return;
            }
            // The countdown runs before the upgrade states check it, so a state waiting 40 ticks
            // times out on the 40th tick after ModeSet.
            if (this.nModeTime[0] > 0)
            {
                this.nModeTime[0]--;
            }
            this.PortRx();

            // While upgrading, only the upgrade machine runs. Its states are checked by
            // consecutive ifs, so a state set in one branch can run in the same tick; for example,
            // state 3 moving to 4 sends the first block at once.
            if (this.bUpgrade)
            {
                // State 0 flushes every queued transmit byte in one write, clears the receive
                // ring, resets the block counter and waits up to 2 seconds for the device.
                if (this.nMode[0] == 0)
                {
                    this.WndStatus("Upgrade in progress");
                    this.PortTx(this.TxCount());
                    this.RxClr();
                    this.nBlock = 0;
                    this.ModeSet(0, 1, 2);
                }
                if (this.nMode[0] == 1)
                {
                    // State 1: two 0x02 bytes start the handshake. After 2 seconds without them
                    // the user is asked to power-cycle, and state 2 waits 15 seconds (300 ticks).
                    if (this.nModeTime[0] == 0)
                    {
                        this.WndStatus("Please cycle power OFF then ON");
                        this.ModeSet(0, 2, 15);
                    }
                    else if (this.RxControl("\u0002\u0002"))
                    {
                        // Handshake reply: a 0x02 byte, the device ID as one character, then a
                        // 0x03 byte. State 3 then waits 4 seconds for a 0x06 byte.
                        str = "\u0002";
                        str = str + ((char)this.nDevID);
                        str += "\u0003";
                        this.PortTx(str);
                        this.ModeSet(0, 3, 4);
                    }
                }
                // State 2 is the same wait after the power-cycle prompt, but a timeout now fails
                // the upgrade.
                if (this.nMode[0] == 2)
                {
                    if (this.nModeTime[0] == 0)
                    {
                        this.UpgradeEnd(false);
                    }
                    else if (this.RxControl("\u0002\u0002"))
                    {
                        str = "\u0002";
                        str = str + ((char)this.nDevID);
                        str += "\u0003";
                        this.PortTx(str);
                        this.ModeSet(0, 3, 4);
                    }
                }
                if (this.nMode[0] == 3)
                {
                    if (this.nModeTime[0] == 0)
                    {
                        this.UpgradeEnd(false);
                    }
                    else if (this.RxControl("\u0006"))
                    {
                        this.ModeSet(0, 4, 0);
                    }
                }
                // State 4 sends block nBlock, showing progress as nBlock * 100 / 128, so block 64
                // shows 50%. The receive ring is cleared first so that only a reply to this block
                // can answer it, and state 5 waits 6 seconds.
                if (this.nMode[0] == 4)
                {
                    str = "Upgrading " + this.sys.NumToStr((this.nBlock * 100) / nBlockMax) + "%";
                    this.WndStatus(str);
                    this.RxClr();
                    for (i = 0; i < nFileBlockSize; i++)
                    {
                        // The long cast keeps nBlock * 2050 in 64-bit arithmetic. The highest
                        // offset read is 127 * 2050 + 2049 = 262399, inside nFile.
                        buffer[i] = this.nFile[(this.nBlock * (long)nFileBlockSize) + i];
                    }
                    this.Tx(buffer, 0, nFileBlockSize);
                    this.PortTx(nFileBlockSize);
                    this.ModeSet(0, 5, 6);
                }
                // Each 0x06 byte acknowledges one block. Once block 127 is acknowledged, nBlock
                // reaches 128 and the upgrade succeeds.
                if (this.nMode[0] == 5)
                {
                    if (this.nModeTime[0] == 0)
                    {
                        this.UpgradeEnd(false);
                    }
                    else if (this.RxControl("\u0006"))
                    {
                        this.nBlock++;
                        if (this.nBlock >= nBlockMax)
                        {
                            this.UpgradeEnd(true);
                        }
                        else
                        {
                            this.ModeSet(0, 4, 0);
                        }
                    }
                }
                return;
            }

            // Counts ticks since the last send, stopping at 200 (10 seconds).
            if (this.nTimerCtr < (nTicksPerSec * 10))
            {
                this.nTimerCtr++;
            }
            // While a sent frame has no reply, 200 ticks (10 seconds) declare the link lost. The
            // error is shown, an up-sync is requested for later, and the meter values for two
            // groups by Sys.nChMax channels are zeroed and redrawn.
            if (!this.bCommActive)
            {
                this.nTimerLinkCtr++;
                if (this.nTimerLinkCtr >= (nTicksPerSec * 10))
                {
                    this.nTimerLinkCtr = 0;
                    this.bCommError = true;
                    this.WndStatus("Connection Error");
                    this.bUpSyncRequired = true;
                    for (i = 0; i < 2; i++)
                    {
                        for (j = 0; j < Sys.nChMax; j++)
                        {
                            this.doc.DatSet("Int_MTR0", this.nDev, i, j, 0, 0, false, false);
                        }
                    }
                    this.parent.UpdateMeters();
                }
            }
            // A frame goes out only after the previous one was answered or after 40 ticks (2
            // seconds) of silence. The bytes up to and including the first end header in the queue
            // are sent, and bCommActive is cleared until a reply arrives.
            if (this.bCommActive || (this.nTimerCtr >= (nTicksPerSec * 2)))
            {
                this.nTimerCtr = 0;
                i = 0;
                for (; i < this.TxCount(); i++)
                {
                    if (this.TxPeek(i) == Sys.nPortEndHeader)
                    {
                        this.PortTx(i + 1);
                        this.bCommActive = false;
                        bSent = true;
                        break;
                    }
                }
                // Queued bytes with no end header can never form a frame, so the whole queue is
                // dropped.
                if ((i != 0) && !bSent)
                {
                    this.TxClr();
                }
                // Meters are read when nothing was sent and no sync, upload or download is
                // running.
                if (!bSent && !this.bBlock && !this.bDownload && !this.bUpload)
                {
                    this.parent.ReadMeter(this.nDev);
                }
                // nTimerCtr was reset to 0 just above, so this branch is taken whenever a frame
                // was sent. Otherwise nMeterCtr counts passes, and a further meter read happens on
                // every fourth pass, when the counter value 3 exceeds 20 / 10.
                if (bSent && (this.nTimerCtr < (nTicksPerSec * 2)))
                {
                    this.nMeterCtr = 0;
                }
                else
                {
                    if (this.nMeterCtr++ > (nTicksPerSec / 10))
                    {
                        this.nMeterCtr = 0;
                        if (!this.bBlock && !this.bDownload && !this.bUpload)
                        {
                            this.parent.ReadMeter(this.nDev);
                        }
                    }
                }
            }

            // Parses at most ten complete frames per tick. A frame runs from the read pointer to
            // the first end header; if the ring holds none, nLen stays 0 and parsing waits for the
            // next tick.
            for (int nTry = 0; nTry < 10; nTry++)
            {
                if (this.RxCount() <= 0)
                {
                    break;
                }
                strMod = "";
                nValue = 0;
                nSub = 0;
                nIndex = 0;
                nCh = 0;
                nGroup = 0;
                nLen = 0;
                for (i = 0; i < this.RxCount(); i++)
                {
                    if (this.RxPeek(i) != Sys.nPortEndHeader)
                    {
                        continue;
                    }
                    // Any byte run ending in an end header counts as link activity, even one whose
                    // checksum fails.
                    this.nTimerLinkCtr = 0;
                    if (this.bCommError)
                    {
                        this.bCommError = false;
                        this.WndStatus("Connection OK");
                    }
                    nLen = i + 1;
                    // Only frames starting with the start header are decoded. The checksum is the
                    // byte-wise sum, wrapping at 256, of every byte but the last two, converted by
                    // Sys.ConvNumToAsc and compared with the byte just before the end header.
                    // Frames that fail are discarded.
                    if (this.RxPeek(0) == Sys.nPortStartHeader)
                    {
                        nSum = 0;
                        for (j = 0; j < (nLen - 2); j++)
                        {
                            nSum = (byte)(nSum + this.RxPeek(j));
                        }
                        if (this.sys.ConvNumToAsc(nSum, 0) == this.RxPeek(nLen - 2))
                        {
                            buffer[0] = this.RxPeek(2);
                            // Decoding starts at offset 3 and reads code bytes, each followed by
                            // its own payload. A command code carries a mod string, target codes
                            // carry one character each, and a data code carries a number; process
                            // and end codes act on what has been collected.
                            nPos = 3;
                            while (nPos < nLen)
                            {
                                nCode = this.RxPeek(nPos++);
                                // A code from Sys.nPortCmdHeader up to Sys.nPortTargetDevHeader is
                                // followed by a mod string of (nCode - Sys.nPortCmdHeader) + 4
                                // characters. The lowest such code therefore carries a
                                // four-character mod like %NV0.
                                if ((nCode >= Sys.nPortCmdHeader) && (nCode < Sys.nPortTargetDevHeader))
                                {
                                    nDigits = (nCode - Sys.nPortCmdHeader) + 4;
                                    strMod = "";
                                    for (j = 0; j < nDigits; j++)
                                    {
                                        strMod = strMod + ((char)this.RxPeek(nPos++));
                                    }
                                }
                                else if (nCode == Sys.nPortTargetIOHeader)
                                {
                                    // Each target code is followed by one character decoded with
                                    // Sys.ConvAscToNum. Group, channel, index and column keep
                                    // their values for every later process code in the same frame.
                                    buffer[0] = this.RxPeek(nPos++);
                                    nGroup = this.sys.ConvAscToNum(buffer, 0, 1);
                                }
                                else if (nCode == Sys.nPortTargetChHeader)
                                {
                                    buffer[0] = this.RxPeek(nPos++);
                                    nCh = this.sys.ConvAscToNum(buffer, 0, 1);
                                }
                                else if (nCode == Sys.nPortTargetAuxHeader)
                                {
                                    buffer[0] = this.RxPeek(nPos++);
                                    nIndex = this.sys.ConvAscToNum(buffer, 0, 1);
                                }
                                else if (nCode == Sys.nPortTargetColHeader)
                                {
                                    buffer[0] = this.RxPeek(nPos++);
                                    nSub = this.sys.ConvAscToNum(buffer, 0, 1);
                                }
                                else if ((nCode >= Sys.nPortDatHeader) && (nCode < Sys.nPortProcHeader))
                                {
                                    // A data code carries (nCode - Sys.nPortDatHeader) + 1 digits,
                                    // decoded into nValue; the third data code, for example,
                                    // carries 3 digits.
                                    nDigits = (nCode - Sys.nPortDatHeader) + 1;
                                    for (j = 0; j < nDigits; j++)
                                    {
                                        buffer[j] = this.RxPeek(nPos++);
                                    }
                                    nValue = this.sys.ConvAscToNum(buffer, 0, nDigits);
                                }
                                else if (nCode == Sys.nPortProcHeader)
                                {
                                    // A process code applies the current mod, targets and value.
                                    // Register strings overwrite the character at nIndex: with
                                    // "ABC", index 1 and 'X', Insert gives "AXBC" and Remove gives
                                    // "AXC". At an index equal to the length, the character is
                                    // appended instead.
                                    if (strMod == "%NV0")
                                    {
                                        this.strDevVerReg = this.strDevVerReg.Insert(nIndex, Convert.ToString((char)nValue));
                                        if (nIndex < (this.strDevVerReg.Length - 1))
                                        {
                                            this.strDevVerReg = this.strDevVerReg.Remove(nIndex + 1, 1);
                                        }
                                    }
                                    else if (strMod == "%MP0")
                                    {
                                        if (nValue != 0)
                                        {
                                            this.doc.bDevMicEnable[this.nDev, nIndex] = true;
                                        }
                                        else
                                        {
                                            this.doc.bDevMicEnable[this.nDev, nIndex] = false;
                                        }
                                    }
                                    else if (strMod == "%PH0")
                                    {
                                        if (nValue != 0)
                                        {
                                            this.doc.bDevMicPhantom[this.nDev, nIndex] = true;
                                        }
                                        else
                                        {
                                            this.doc.bDevMicPhantom[this.nDev, nIndex] = false;
                                        }
                                    }
                                    else if (strMod == "%bM0")
                                    {
                                        if (nValue == 0)
                                        {
                                            this.doc.bDevMicExist[this.nDev] = false;
                                        }
                                        else
                                        {
                                            this.doc.bDevMicExist[this.nDev] = true;
                                        }
                                    }
                                    else if (strMod == "%NP0")
                                    {
                                        this.strDevProductNameReg = this.strDevProductNameReg.Insert(nIndex, Convert.ToString(Convert.ToChar(nValue)));
                                        if (nIndex < (this.strDevProductNameReg.Length - 1))
                                        {
                                            this.strDevProductNameReg = this.strDevProductNameReg.Remove(nIndex + 1, 1);
                                        }
                                    }
                                    else if (strMod == "%EN0")
                                    {
                                        // %EN0 indexes cover three four-byte addresses: 0-3 IP,
                                        // 4-7 gateway and 8-11 subnet, so index 6 sets gateway
                                        // byte 2. Higher indexes are ignored.
                                        if (nIndex < 4)
                                        {
                                            this.doc.nDevIP[nIndex] = nValue;
                                        }
                                        else if (nIndex < 8)
                                        {
                                            this.doc.nDevGateway[nIndex - 4] = nValue;
                                        }
                                        else if (nIndex < 12)
                                        {
                                            this.doc.nDevSubnet[nIndex - 8] = nValue;
                                        }
                                    }
                                    else if (strMod == "%nN0")
                                    {
                                        if (nIndex == 0)
                                        {
                                            this.doc.nDevNetworkID = nValue;
                                        }
                                    }
                                    else if (strMod == "%ND0")
                                    {
                                        this.strDevNameReg = this.strDevNameReg.Insert(nIndex, Convert.ToString(this.sys.CharDecode(nValue)));
                                        if (nIndex < (this.strDevNameReg.Length - 1))
                                        {
                                            this.strDevNameReg = this.strDevNameReg.Remove(nIndex + 1, 1);
                                        }
                                    }
                                    else if (strMod == "%PN0")
                                    {
                                        this.strProgNameReg = this.strProgNameReg.Insert(nIndex, Convert.ToString(this.sys.CharDecode(nValue)));
                                        if (nIndex < (this.strProgNameReg.Length - 1))
                                        {
                                            this.strProgNameReg = this.strProgNameReg.Remove(nIndex + 1, 1);
                                        }
                                    }
                                    else if (strMod == "%LK0")
                                    {
                                        // Lock values for indexes at or above Sys.nLockDevMax are
                                        // ignored.
                                        if (nIndex < Sys.nLockDevMax)
                                        {
                                            this.doc.nDevLock[this.nDev, nIndex] = nValue;
                                        }
                                    }
                                    else if (strMod == "%LP0")
                                    {
                                        this.strLockPasswordReg = this.strLockPasswordReg.Insert(nIndex, Convert.ToString(this.sys.CharDecode(nValue)));
                                        if (nIndex < (this.strLockPasswordReg.Length - 1))
                                        {
                                            this.strLockPasswordReg = this.strLockPasswordReg.Remove(nIndex + 1, 1);
                                        }
                                    }
                                    else if (strMod == "%nS0")
                                    {
                                        // Sampling values above 1 are ignored.
                                        if (nValue <= 1)
                                        {
                                            this.doc.nDevSampling[this.nDev] = nValue;
                                        }
                                    }
                                    else if (strMod == "%PO0")
                                    {
                                        this.doc.nDevOemProgNum[this.nDev] = nValue;
                                    }
                                    else if (strMod == "%Pn0")
                                    {
                                        this.doc.nProgNum[this.nDev] = nValue;
                                    }
                                    else if (strMod == "%Pb0")
                                    {
                                        if (nValue > 0)
                                        {
                                            this.doc.bProgModified[this.nDev] = true;
                                        }
                                        else
                                        {
                                            this.doc.bProgModified[this.nDev] = false;
                                        }
                                    }
                                    else if (strMod == "%TP0")
                                    {
                                        // %TP0 index n maps to group 1 and the channel pair 2n and
                                        // 2n + 1, so index 3 sets channels 6 and 7 to the same
                                        // value. Indexes 4 and up are ignored.
                                        if (nIndex < 4)
                                        {
                                            nGroup = 1;
                                            nCh = nIndex * 2;
                                            nIndex = 0;
                                            this.doc.DatSet("Int_XTP0", this.nDev, nGroup, nCh, nIndex, nValue, false, false);
                                            this.doc.DatSet("Int_XTP0", this.nDev, nGroup, nCh + 1, nIndex, nValue, false, false);
                                        }
                                    }
                                    else
                                    {
                                        // Any other mod is mapped to its data title by DatInfo and
                                        // stored through Doc.DatSet with the collected group,
                                        // channel, index and value.
                                        this.doc.DatSet(this.datInfo.GetTitleFromMod(strMod), this.nDev, nGroup, nCh, nIndex, nValue, false, false);
                                    }
                                }
                                else if (nCode == Sys.nPortEndHeader)
                                {
                                    // An end code finishes a mod. Meter frames redraw the meters
                                    // unless an operation is blocked, acknowledgements advance the
                                    // upload or download machine or start an up-sync, and register
                                    // mods copy their built string into Doc.
                                    if (strMod == this.datInfo.GetModFromTitle("Int_MTR0"))
                                    {
                                        if (!this.bBlock)
                                        {
                                            this.parent.UpdateMeters();
                                        }
                                    }
                                    else if (strMod == "%PS0")
                                    {
                                        // %PS0 acknowledges a preset store. During a download it
                                        // releases OnTimer1's wait; otherwise the device data is
                                        // re-read with a forced up-sync.
                                        if (this.bDownload)
                                        {
                                            this.bDownloadPass = true;
                                        }
                                        else
                                        {
                                            this.WndStatus("Preset Store OK");
                                            this.UpSync(true);
                                        }
                                    }
                                    else if (strMod == "%PD0")
                                    {
                                        // %PD0 with value 0 ends the blocked state and forces an
                                        // up-sync.
                                        if (nValue == 0)
                                        {
                                            this.bBlock = false;
                                            this.UpSync(true);
                                        }
                                    }
                                    else if (strMod == "%SD0")
                                    {
                                        if (nValue == 0)
                                        {
                                            this.parent.Block(this.nDev, false);
                                            this.bBlock = false;
                                            this.WndStatus("Down Sync OK");
                                        }
                                    }
                                    else if (strMod == "%PR0")
                                    {
                                        // %PR0 and %SU0 both release OnTimer1's wait during
                                        // upload; the upload machine expects %PR0 in state 2 and
                                        // %SU0 in state 3.
                                        if (this.bUpload)
                                        {
                                            this.bUploadPass = true;
                                        }
                                        else
                                        {
                                            this.WndStatus("Preset Recall OK");
                                            this.UpSync(true);
                                        }
                                    }
                                    else if (strMod == "%SU0")
                                    {
                                        if (this.bUpload)
                                        {
                                            this.bUploadPass = true;
                                        }
                                        else
                                        {
                                            // Outside upload, the %SU0 end code means the up-sync
                                            // finished: the device is unblocked, its data is
                                            // marked as loaded and every data window refreshes.
                                            this.parent.Block(this.nDev, false);
                                            this.bBlock = false;
                                            this.WndStatus("Connection OK");
                                            this.doc.bProg[this.nDev] = true;
                                            this.doc.bUpsyncPass[this.nDev] = true;
                                            this.parent.WndDatUpdateAll();
                                        }
                                    }
                                    else if (strMod == "%nI0")
                                    {
                                        // Channel counts above Sys.nChMax are ignored.
                                        if (nValue <= Sys.nChMax)
                                        {
                                            this.doc.nDevChInCount[this.nDev] = nValue;
                                        }
                                    }
                                    else if (strMod == "%nO0")
                                    {
                                        if (nValue <= Sys.nChMax)
                                        {
                                            this.doc.nDevChOutCount[this.nDev] = nValue;
                                        }
                                    }
                                    else if (strMod == "%NP0")
                                    {
                                        // The product name is split by position. Characters 0-1 go
                                        // to strProduct; for names longer than 3, the characters
                                        // from index 3 on, shrunk by StrShrink, go to strCompany.
                                        // Character 2 is skipped.
                                        this.doc.strDevProductName[this.nDev] = this.strDevProductNameReg;
                                        this.doc.strProduct[this.nDev] = this.sys.SubString(this.strDevProductNameReg, 0, 2);
                                        if (this.strDevProductNameReg.Length > 3)
                                        {
                                            this.doc.strCompany = this.sys.StrShrink(this.sys.SubString(this.strDevProductNameReg, 3, this.strDevProductNameReg.Length - 3));
                                        }
                                    }
                                    else if (strMod == "%LP0")
                                    {
                                        // Only the first Sys.nPasswordLen characters of the
                                        // password register are used.
                                        this.doc.strDevMasterPassword = this.sys.StrShrink(this.sys.SubString(this.strLockPasswordReg, 0, Sys.nPasswordLen));
                                    }
                                    else if (strMod == "%NV0")
                                    {
                                        this.doc.strDevVer = this.strDevVerReg;
                                        // A four-character version gets a '.' after its second
                                        // character, so "0102" becomes "01.02". When it starts
                                        // with '0', Sys.SubString is then taken from index 1.
                                        if (this.doc.strDevVer.Length == 4)
                                        {
                                            this.doc.strDevVer = this.doc.strDevVer.Insert(2, ".");
                                            if (this.doc.strDevVer[0] == '0')
                                            {
                                                this.doc.strDevVer = this.sys.SubString(this.doc.strDevVer, 1, -1);
                                            }
                                        }
                                    }
                                    else if (strMod == "%ND0")
                                    {
                                        this.doc.strDevName[this.nDev] = this.sys.StrShrink(this.strDevNameReg);
                                    }
                                    else if (strMod == "%PN0")
                                    {
                                        // The program name is stored under the program number
                                        // carried in the channel target, and only when that number
                                        // is below Sys.nProgMax.
                                        if (nCh < Sys.nProgMax)
                                        {
                                            this.doc.strDevProgName[this.nDev, nCh] = this.sys.StrSpaceConv(this.sys.StrShrink(this.strProgNameReg));
                                        }
                                    }
                                    else if (!this.bBlock)
                                    {
                                        this.parent.WndDatUpdateAll();
                                    }
                                }
                            }
                        }
                    }
                    // The frame is consumed whether or not it decoded, and setting bCommActive
                    // lets OnTimer0 send the next frame.
                    this.RxEat(nLen);
                    this.bCommActive = true;
                    break;
                }
                if (nLen == 0)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Steps the upload or download machine once per tick of timer1. nModeTime[1] counts down
        /// first, so a state's timeout is the number of ticks ModeSet gave it.
        /// </summary>
        private void OnTimer1(object sender, EventArgs e)
        {
            if (this.nModeTime[1] > 0)
            {
                this.nModeTime[1]--;
            }
            // Upload uses an else-if chain, so exactly one state runs per 100 ms tick.
            if (this.bUpload)
            {
                // State 0 sends %PU0 with 1 to open the upload.
                if (this.nMode[1] == 0)
                {
                    this.WndStatus("Upload: Initiating");
                    this.parent.Send(true, "%PU0", this.nDev, -1, -1, -1, -1, 1);
                    this.ModeSet(1, 1, 0);
                }
                else if (this.nMode[1] == 1)
                {
                    // State 1 recalls preset nLoadProg, and state 2 waits up to 10 seconds (100
                    // ticks) for the %PR0 end frame.
                    this.WndStatus("Upload: Recalling Preset " + this.sys.NumToStr(this.nLoadProg + 1));
                    this.parent.Send(true, "%PR0", this.nDev, -1, -1, -1, -1, this.nLoadProg);
                    this.bUploadPass = false;
                    this.ModeSet(1, 2, 10);
                }
                else if (this.nMode[1] == 2)
                {
                    if (this.nModeTime[1] == 0)
                    {
                        this.UploadEnd(false);
                    }
                    else if (this.bUploadPass)
                    {
                        this.WndStatus("Upload: UpSyncing Preset " + this.sys.NumToStr(this.nLoadProg + 1));
                        this.bUploadPass = false;
                        // After the recall, %SU0 reads the preset's data with bBlock set, so
                        // OnTimer0 neither refreshes windows nor reads meters; state 3 waits
                        // another 10 seconds.
                        this.parent.Send(false, "%SU0", this.nDev, -1, -1, -1, -1, -1);
                        this.bBlock = true;
                        this.ModeSet(1, 3, 10);
                    }
                }
                else if (this.nMode[1] == 3)
                {
                    if (this.nModeTime[1] == 0)
                    {
                        this.UploadEnd(false);
                    }
                    else if (this.bUploadPass)
                    {
                        this.bUploadPass = false;
                        // The preset is saved as "Preset" plus its number formatted by
                        // Sys.NumToStr(..., 2, 0), an underscore and its name with invalid
                        // file-name characters replaced. After Sys.nProgMax presets, the packed
                        // file is written and %PU0 with 0 closes the upload.
                        this.doc.XmlDatSave(this.nDev, this.strUploadFolder + @"\Preset" + this.sys.NumToStr(this.nLoadProg + 1, 2, 0) + "_" + FileNamePart(this.doc.strDevProgName[this.nDev, this.nLoadProg]) + ".xdat", true);
                        this.nLoadProg++;
                        if (this.nLoadProg >= Sys.nProgMax)
                        {
                            this.doc.XmlPackedDataSave(this.nDev, this.strPackedDataFile);
                            this.parent.Send(true, "%PU0", this.nDev, -1, -1, -1, -1, 0);
                            this.UploadEnd(true);
                        }
                        else
                        {
                            this.ModeSet(1, 1, 0);
                        }
                    }
                }
            }
            else if (this.bDownload)
            {
                // Download states are separate ifs, so state 0 flows into state 1, and state 1
                // into state 2, within the same 1-second tick.
                if (this.nMode[1] == 0)
                {
                    this.WndStatus("Download: Initiating");
                    this.parent.Send(true, "%PD0", this.nDev, -1, -1, -1, -1, 1);
                    this.ModeSet(1, 1, 0);
                }
                if (this.nMode[1] == 1)
                {
                    this.WndStatus("Download: Downloading Preset " + this.sys.NumToStr(this.nLoadProg + 1));
                    // XmlPackedDataOpen's result picks the path. 2 sends the preset and waits up
                    // to 120 seconds for the %PS0 end frame; 1 marks the preset done at once with
                    // a 2-second window, so state 2 advances in the same tick; any other value
                    // fails the download.
                    int nResult = this.doc.XmlPackedDataOpen(this.nDev, this.strPackedDataFile, this.nLoadProg);
                    if (nResult == 2)
                    {
                        this.bDownloadPass = false;
                        this.DownloadProc(this.nLoadProg);
                        this.ModeSet(1, 2, 120);
                    }
                    else if (nResult == 1)
                    {
                        this.bDownloadPass = true;
                        this.ModeSet(1, 2, 2);
                    }
                    else
                    {
                        this.DownloadEnd(false);
                    }
                }
                if (this.nMode[1] == 2)
                {
                    if (this.nModeTime[1] == 0)
                    {
                        this.DownloadEnd(false);
                    }
                    else if (this.bDownloadPass)
                    {
                        this.nLoadProg++;
                        if (this.nLoadProg >= Sys.nProgMax)
                        {
                            this.parent.Send(true, "%PD0", this.nDev, -1, -1, -1, -1, 0);
                            this.DownloadEnd(true);
                        }
                        else
                        {
                            this.ModeSet(1, 1, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces each character listed by Path.GetInvalidFileNameChars with '_', so "A/B"
        /// becomes "A_B". A null name is returned unchanged.
        /// </summary>
        private static string FileNamePart(string str)
        {
            if (str == null)
            {
                return str;
            }
            char[] invalid = Path.GetInvalidFileNameChars();
            char[] chars = str.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (Array.IndexOf(invalid, chars[i]) >= 0)
                {
                    chars[i] = '_';
                }
            }
            return new string(chars);
        }

        /// <summary>
        /// Closing the form closes both ports.
        /// </summary>
        private void OnClose(object sender, FormClosedEventArgs e)
        {
            this.ClosePort();
        }
    }
}
