/*
 * Talks UDP to a remote board through one send socket and three receive sockets, all bound to the
 * local address on fixed ports. Connect must run first: it parses both dotted addresses, binds the
 * sockets, builds the two remote endpoints and sends a setup datagram carrying the local address.
 * Two kinds of stream then run on background threads: a DAQ receiver that either writes datagrams
 * to a file or counts and checks words, and an SC loop that sends counter frames and checks the
 * echoes. Each thread resets its statistics, loops until its stop flag is set or a receive times
 * out, drains leftover datagrams, then sets an event that the matching Stop method waits on. Both
 * DAQ modes share m_thread, m_stop, m_event, m_exception and m_rxBuffer, so only one of them runs
 * at a time.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.IO;

namespace UDP_Tester
{
    public class UDPClient
    {
        // constants ---------------------------------
        private const int _BUFF_SIZE = 1472;
        // UDP const.
        private const ushort _UDP_PORT_TX_SRC = 0;
        /// <summary>
        /// Remote destination ports for commands; the source port of 0 on the line above makes the
        /// send socket bind to a port the system picks.
        /// </summary>
        private const ushort _UDP_PORT_TX_SC = 50000;
        private const ushort _UDP_PORT_TX_CFG = 50005;
        /// <summary>
        /// RX_SRC only seeds the endpoint objects handed to ReceiveFrom, which replaces them with
        /// the actual sender; the CFG number serves both as the remote destination and as the local
        /// receive port.
        /// </summary>
        private const ushort _UDP_PORT_RX_SRC = 50000;
        private const ushort _UDP_PORT_RX_SC = 50001;
        private const ushort _UDP_PORT_RX_DAQ = 50002;
        private const ushort _UDP_PORT_RX_CFG = 50005;

        //protected variables -------------------------
        private Socket m_socketTX;
        private Socket m_socketRX_DAQ;
        private Socket m_socketRX_SC;
        private Socket m_socketRX_CFG;
        /// <summary>
        /// Built once in Connect: SC words and counter frames go to the first endpoint, setup,
        /// version and testing commands to the second.
        /// </summary>
        private IPEndPoint m_epTX_SC;
        private IPEndPoint m_epTX_CFG;
        private IPAddress m_localIP; // Computer
        private IPAddress m_remoteIP; // X2LR
        private Thread m_thread;
        private Thread m_thread_SC;
        /// <summary>
        /// Each event is set by its thread after the drain loop and consumed by the matching Stop
        /// method; an AutoResetEvent clears itself after one wait.
        /// </summary>
        private AutoResetEvent m_event;
        private AutoResetEvent m_event_SC;
        /// <summary>
        /// Error recorded by a DAQ thread and rethrown by StopFileDAQ or StopDAQ.
        /// </summary>
        private Exception m_exception;
        /// <summary>
        /// m_rxBuffer is shared by both DAQ threads; m_rxBuffer_SC is shared by SendSC and the SC
        /// thread.
        /// </summary>
        private byte[] m_rxBuffer;
        private byte[] m_rxBuffer_SC;
        /// <summary>
        /// Stop flags are set by the Stop methods or on a receive timeout and are checked once per
        /// loop pass.
        /// </summary>
        private bool m_stop, m_autostop, m_checkErrors, m_random, m_stop_SC;
        private byte m_nbWord32_SC;
        private string m_DAQfilename;
        private const byte _AVERAGING = 4;
        /// <summary>
        /// Timeouts in milliseconds, applied to the sockets when StartDAQ and StartSC start their
        /// threads; the sleep time is the pause after each SC frame.
        /// </summary>
        private int m_timeoutRX_DAQ, m_timeoutRX_SC;
        private int m_sleepTime_SC;

        //properties ---------------------------------
        public ulong RxCounterFileDAQ { get; private set; }
        /// <summary>
        /// Rates are bytes per millisecond, which is about KB/s; these file-run values are written
        /// only by RunThreadRXFileDAQ.
        /// </summary>
        public uint XferRateFileDAQ { get; private set; }
        public uint RealTimeXferRateFileDAQ { get; private set; }
        public uint MaxXferRateFileDAQ { get; private set; }
        public TimeSpan ElapsedTimeFileDAQ { get; private set; }
        /// <summary>
        /// Set once the sockets are bound and cleared by Disconnect; every Start method throws
        /// while it is false.
        /// </summary>
        public bool IsConnected { get; private set; }

        // events -------------------------------------
        public Action OnTimeoutFileDAQ;
        /// <summary>
        /// Invoked on the worker thread, not the UI thread, when a receive fails, just before that
        /// loop stops.
        /// </summary>
        public Action OnTimeout;
        public Action OnTimeout_SC;

        // public methods -----------------------------  
        public UDPClient(int x_timeoutRX_DAQ, int x_timeoutRX_SC, int x_sleepTime_SC)
        {
            // Only stores settings and allocates buffers and events; no socket exists until
            // Connect.
            m_timeoutRX_DAQ = x_timeoutRX_DAQ;
            m_timeoutRX_SC = x_timeoutRX_SC;
            m_sleepTime_SC = x_sleepTime_SC;
            m_rxBuffer = new byte[_BUFF_SIZE];
            m_rxBuffer_SC = new byte[_BUFF_SIZE];
            m_event = new AutoResetEvent(false);
            m_event_SC = new AutoResetEvent(false);
        }

        public void Connect(string x_remoteIP, string x_localIP)
        {
            // Each dot-separated part must parse as 0 to 255. The count of parts is not checked
            // here, and the IPAddress constructor throws unless it gets 4 or 16 bytes; that
            // happens before the try, so it is not wrapped like socket errors.
            string[] remoteAddrBytes = x_remoteIP.Split('.'); // 172.16.0.2
            byte[] _remoteAddrBytes = new byte[remoteAddrBytes.Length];
            for (byte i = 0; i < remoteAddrBytes.Length; i++)
            {
                if (!byte.TryParse(remoteAddrBytes[i], out _remoteAddrBytes[i])) throw new ArgumentException("Remote IP address is invalid (wrong byte)");
            }
            m_remoteIP = new IPAddress(_remoteAddrBytes);

            // Same parsing for the local address that all four sockets bind to.
            string[] localAddrBytes = x_localIP.Split('.'); // 172.16.0.1
            byte[] _localAddrBytes = new byte[localAddrBytes.Length];
            for (byte i = 0; i < localAddrBytes.Length; i++)
            {
                if (!byte.TryParse(localAddrBytes[i], out _localAddrBytes[i])) throw new ArgumentException("Local IP address is invalid (wrong byte)");
            }
            m_localIP = new IPAddress(_localAddrBytes);

            try
            {
                //Sockets
                m_socketTX = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                // The three receive sockets bind to fixed ports, so Bind throws if another socket
                // already holds one of them.
                m_socketTX.Bind(new IPEndPoint(m_localIP, _UDP_PORT_TX_SRC));
                m_socketRX_DAQ = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                m_socketRX_DAQ.Bind(new IPEndPoint(m_localIP, _UDP_PORT_RX_DAQ));
                m_socketRX_SC = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                m_socketRX_SC.Bind(new IPEndPoint(m_localIP, _UDP_PORT_RX_SC));
                m_socketRX_CFG = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                m_socketRX_CFG.Bind(new IPEndPoint(m_localIP, _UDP_PORT_RX_CFG));
                m_epTX_SC = new IPEndPoint(m_remoteIP, _UDP_PORT_TX_SC);
                m_epTX_CFG = new IPEndPoint(m_remoteIP, _UDP_PORT_TX_CFG);
                IsConnected = true;
                // The local address goes into both address fields of the setup datagram.
                ConfigureUDP(m_localIP, m_localIP);
            }
            catch (Exception ex)
            {
                // IsConnected can still be false here, so Disconnect would not close the sockets
                // already bound.
                m_socketTX?.Close();
                m_socketRX_DAQ?.Close();
                m_socketRX_SC?.Close();
                m_socketRX_CFG?.Close();
                // Only the inner message is kept in the new exception's text; its type and stack
                // are not.
                throw new Exception("UDP connect failed from exception (" + ex.Message + ")");
            }
        }

        public void Disconnect()
        {
            try
            {
                // Does nothing when not connected, so a second call returns quietly; running
                // threads are not stopped here.
                if (IsConnected)
                {
                    m_socketTX?.Close();
                    m_socketRX_DAQ?.Close();
                    m_socketRX_SC?.Close();
                    m_socketRX_CFG?.Close();
                    IsConnected = false;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("UDP disconnect failed from exception (" + ex.Message + ")");
            }
        }

        public int GetVersion()
        {
            // Returns -1 when no reply arrives within 500 ms, otherwise the first two reply bytes
            // read as a UInt16 in host byte order.
            int result = -1;
            // The same 4-byte buffer carries the request and then receives the reply.
            byte[] rxBuffer = new byte[4];
            byte[] word = BitConverter.GetBytes((uint)0x20212223);
            for (byte i = 0; i < 4; i++) rxBuffer[i] = word[i];
            m_socketTX.SendTo(rxBuffer, rxBuffer.Length, SocketFlags.None, m_epTX_CFG);
            IPEndPoint ep_tx = new IPEndPoint(m_remoteIP, _UDP_PORT_RX_SRC);
            IPEndPoint ep_rx = new IPEndPoint(m_remoteIP, _UDP_PORT_RX_SRC);
            // This timeout stays on the CFG socket after the call returns.
            m_socketRX_CFG.ReceiveTimeout = 500;
            try
            {
                // ReceiveFrom needs an EndPoint of the right family to fill with the sender's
                // address; the preset values do not filter which sender is accepted.
                ep_rx.Address = ep_tx.Address;
                ep_rx.Port = ep_tx.Port;
                EndPoint EndPointRx = ep_rx;
                m_socketRX_CFG.ReceiveFrom(rxBuffer, 4, SocketFlags.None, ref EndPointRx);
                result = BitConverter.ToUInt16(rxBuffer, 0);
            }
            catch (SocketException)
            {
                // continue
            }
            return result;
        }

        private void ConfigureUDP(IPAddress x_sc_ip, IPAddress x_daq_addr)
        {
            // 12 bytes: a 4-byte constant in host byte order, then two IPv4 addresses in network
            // order as GetAddressBytes returns them.
            byte[] txBuffer = new byte[12];
            byte[] word = BitConverter.GetBytes((uint)0x1031AAE1);
            for (byte i = 0; i < 4; i++) txBuffer[i] = word[i];
            word = x_sc_ip.GetAddressBytes();
            for (byte i = 0; i < 4; i++) txBuffer[i + 4] = word[i];
            word = x_daq_addr.GetAddressBytes();
            for (byte i = 0; i < 4; i++) txBuffer[i + 8] = word[i];
            m_socketTX.SendTo(txBuffer, txBuffer.Length, SocketFlags.None, m_epTX_CFG);
        }

        public uint StartFileDAQ(string x_filename, int x_timeout)
        {
            // The timeout is put on the DAQ socket before the thread starts, so the thread's first
            // receive already uses it.
            if (IsConnected)
            {
                m_socketRX_DAQ.ReceiveTimeout = x_timeout;
                // m_thread is shared with StartDAQ, so a running counter DAQ also blocks a file
                // DAQ.
                if ((m_thread == null) || (!m_thread.IsAlive))
                {
                    m_thread = null;
                    m_DAQfilename = x_filename;
                    m_thread = new Thread(() => RunThreadRXFileDAQ())
                    {
                        Priority = ThreadPriority.AboveNormal,
                        Name = "RXFileDAQ_Thread"
                    };
                    m_thread.Start();
                    // Gives the receiver a chance to reset its statistics and open the file before
                    // the start word goes out; it does not guarantee that order.
                    Thread.Yield();
                    // Returns the board's 4-byte reply to the start word, or 0 if the reply has
                    // another length.
                    return SendSC(0x80000000); // Start
                }
                else
                    throw new Exception("Thread DAQ is still running");
            }
            else
                throw new Exception("Socket is not connected");
        }

        public uint StopFileDAQ()
        {
            uint sc_result = 0;
            try
            {
                // The stop word goes out first so the board stops sending and the thread's 20 ms
                // drain loop can end.
                sc_result = SendSC(0x80000001); // Stop
                if (m_thread != null)
                {
                    m_stop = true;
                    // This blocks until the thread has drained and set m_event. The thread is then
                    // forgotten, so a second stop does not wait for an event that no thread sets.
                    m_event.WaitOne();
                    // The thread has already set the event by now, so Abort and Join only make
                    // sure it has finished before the reference is dropped.
                    m_thread.Abort();
                    m_thread.Join();
                    m_thread = null;
                    // The thread's error is rethrown and then wrapped again by the catch below, so
                    // its message ends up nested twice.
                    if (m_exception != null) throw m_exception;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Stop DAQ Thread failed from exception (" + ex.Message + ")");
            }
            return sc_result;
        }

        private void RunThreadRXFileDAQ()
        {
            // Statistics are reset on the worker thread, so a caller polling the properties right
            // after Start may still see the previous run's values.
            ulong lastCounter = 0;
            byte averaging = 0;
            RxCounterFileDAQ = 0;
            m_stop = false;
            m_exception = null;
            DateTime startTime = DateTime.Now, lastTime;
            lastTime = startTime;
            ElapsedTimeFileDAQ = TimeSpan.Zero;
            RealTimeXferRateFileDAQ = 0;
            XferRateFileDAQ = 0;
            MaxXferRateFileDAQ = 0;
            // Before each receive, ep_rx is reset from ep_tx and passed as the EndPoint that
            // ReceiveFrom fills with the sender.
            IPEndPoint ep_tx = new IPEndPoint(m_remoteIP, _UDP_PORT_RX_SRC);
            IPEndPoint ep_rx = new IPEndPoint(m_remoteIP, _UDP_PORT_RX_SRC);
            int bytesReceived = 0;
            FileStream fs = null;
            try
            {
                // FileMode.Create truncates an existing file, and FileShare.None stops others from
                // opening it during the run. If opening fails, the catch below records the error
                // and the drain still runs.
                fs = File.Open(m_DAQfilename, FileMode.Create, FileAccess.Write, FileShare.None);
                // fast loop
                while (m_stop != true)
                {
                    try
                    {
                        ep_rx.Address = ep_tx.Address;
                        ep_rx.Port = ep_tx.Port;
                        EndPoint EndPointRx = ep_rx;
                        // Payloads are appended unchanged, so the file is the raw concatenation of
                        // all datagrams in arrival order.
                        bytesReceived = m_socketRX_DAQ.ReceiveFrom(m_rxBuffer, ref EndPointRx);
                        fs.Write(m_rxBuffer, 0, bytesReceived);
                    }
                    catch (SocketException)
                    {
                        // A receive timeout or any other socket error notifies OnTimeoutFileDAQ
                        // and ends the run; nothing is counted for that pass.
                        bytesReceived = 0;
                        OnTimeoutFileDAQ?.Invoke();
                        m_stop = true;
                    }
                    // The counter is in 32-bit words, so a trailing partial word is dropped: 1470
                    // bytes counts as 367 words.
                    RxCounterFileDAQ += (uint)(bytesReceived / 4);
                    ElapsedTimeFileDAQ = DateTime.Now - startTime;
                    // Average over the whole run, words times 4 giving bytes over elapsed
                    // milliseconds: 250000 words after 1000 ms gives 1000.
                    XferRateFileDAQ = (uint)((RxCounterFileDAQ * 4) / ElapsedTimeFileDAQ.TotalMilliseconds); // KBytes per sec.
                    // Every fifth pass (the counter runs from 0 to _AVERAGING = 4) the rate is
                    // taken over the bytes since the last sample. For example, 10000 bytes over 10
                    // ms gives 1000 bytes/ms, which is about KB/s.
                    if (averaging == _AVERAGING) { RealTimeXferRateFileDAQ = (uint)((RxCounterFileDAQ * 4 - lastCounter) / (DateTime.Now - lastTime).TotalMilliseconds); lastTime = DateTime.Now; averaging = 0; lastCounter = RxCounterFileDAQ * 4; }
                    else averaging++; // KBytes per sec.
                    // The peak follows only the sampled real-time rate, not the overall average.
                    if (MaxXferRateFileDAQ < RealTimeXferRateFileDAQ) MaxXferRateFileDAQ = RealTimeXferRateFileDAQ;
                }
            }
            catch (ThreadAbortException) { }
            catch (Exception ex)
            {
                // The error is kept for StopFileDAQ, and the thread still drains and sets m_event.
                fs?.Close();
                fs = null;
                m_exception = new Exception("RX DAQ Thread exception (" + ex.Message + ")");
            }
            // stopping all received words
            m_socketRX_DAQ.ReceiveTimeout = 20;
            bool lstop = false;
            while (lstop != true)
            {
                try
                {
                    ep_rx.Address = ep_tx.Address;
                    ep_rx.Port = ep_tx.Port;
                    EndPoint EndPointRx = ep_rx;
                    bytesReceived = m_socketRX_DAQ.ReceiveFrom(m_rxBuffer, ref EndPointRx);
                    fs?.Write(m_rxBuffer, 0, bytesReceived);
                }
                catch (SocketException)
                {
                    lstop = true;
                }
            }
            // The file is closed before the event is set, so it is complete by the time
            // StopFileDAQ returns.
            fs?.Close();
            m_event.Set(); // sync. stop
        }

        public uint SendSC(uint x_value)
        {
            // Sends one 4-byte word in host byte order to the SC port and waits up to 20 ms for
            // the reply. A timeout throws SocketException to the caller; a reply of any length
            // other than 4 returns 0.
            uint result = 0;
            IPEndPoint ep_tx = new IPEndPoint(m_remoteIP, _UDP_PORT_RX_SRC);
            IPEndPoint ep_rx = new IPEndPoint(m_remoteIP, _UDP_PORT_RX_SRC);
            int bytesReceived = 0;
            // This timeout stays on the SC socket after the call.
            m_socketRX_SC.ReceiveTimeout = 20;
            byte[] word = BitConverter.GetBytes(x_value);
            m_socketTX.SendTo(word, 4, SocketFlags.None, m_epTX_SC);
            ep_rx.Address = ep_tx.Address;
            ep_rx.Port = ep_tx.Port;
            EndPoint EndPointRx = ep_rx;
            bytesReceived = m_socketRX_SC.ReceiveFrom(m_rxBuffer_SC, ref EndPointRx);
            if (bytesReceived == 4) result = BitConverter.ToUInt32(m_rxBuffer_SC, 0);
            return result;
        }

        public void SendTesting(uint x_value)
        {
            // 8 bytes to the CFG port: a fixed 4-byte marker, then the value, both in host byte
            // order.
            byte[] txBuffer = new byte[8];
            byte[] word = BitConverter.GetBytes(0xCAFEDECA);
            for (byte i = 0; i < 4; i++) txBuffer[i] = word[i];
            word = BitConverter.GetBytes(x_value);
            for (byte i = 0; i < 4; i++) txBuffer[i + 4] = word[i];
            m_socketTX.SendTo(txBuffer, txBuffer.Length, SocketFlags.None, m_epTX_CFG);
        }

        public void EnableMessages(bool x_en)
        {
            // Enabling sends only bit 31; disabling sends zero.
            if (x_en) SendTesting(0x80000000);
            else SendTesting(0);
        }

        public void PrintInfo()
        {
            // Sends bits 31 and 24 through the same testing command.
            SendTesting(0x81000000);
        }

        public void ConfigureTesting(bool x_start, bool x_ascii, byte x_rate, bool x_autostop, byte x_autostopNb)
        {
            // Bit 15 marks start, bits 0 to 3 hold the rate, bit 14 marks autostop and bit 13
            // ASCII. Example: start, rate 5 and autostop with 10 give 0x8000 + 5 + 0x4000 + 0xA0 =
            // 0xC0A5.
            int value = 0;
            // When not starting, rate and autostop are ignored, so a stop sends 0, or 0x2000 with
            // ASCII.
            if (x_start)
            {
                value = 0x8000;
                // Only the low 4 bits of the rate are kept, so 17 becomes 1.
                value += x_rate & 0xF;
                // The count is a byte, so once shifted it stays in bits 4 to 11.
                if (x_autostop) value += 0x4000 + (x_autostopNb << 4);
            }
            value += x_ascii ? 0x2000 : 0;
            SendTesting((uint)value);
        }

        public void StartDAQ(string x_rateDivider, bool x_autostop, string x_nbWord32, bool x_checkErrors)
        {
            // Both strings are parsed and checked before anything is stored, but the two flags
            // below are stored before the connection and thread checks, so they change even when
            // those checks throw.
            byte nbWord32;
            if (!byte.TryParse(x_nbWord32, out nbWord32)) throw new ArgumentException("Nb of Word32 is invalid (wrong byte)");
            byte rateDivider;
            if (!byte.TryParse(x_rateDivider, out rateDivider)) throw new ArgumentException("Rate Divider is invalid (wrong byte)");
            // 15 is the largest value that fits the 4 rate bits ConfigureTesting keeps.
            if (rateDivider > 15) throw new ArgumentException("Rate Divider is too large (max. 15)");
            m_autostop = x_autostop;
            m_checkErrors = x_checkErrors;
            if (IsConnected)
            {
                // Uses the timeout given to the constructor, while StartFileDAQ takes one per
                // call.
                m_socketRX_DAQ.ReceiveTimeout = m_timeoutRX_DAQ;
                if ((m_thread == null) || (!m_thread.IsAlive))
                {
                    m_thread = null;
                    m_thread = new Thread(() => RunThreadRXDAQ())
                    {
                        Priority = ThreadPriority.Normal,
                        Name = "RXDAQ_Thread"
                    };
                    m_thread.Start();
                    Thread.Yield();
                    // Starts through the testing command, so no reply is awaited; the word count
                    // is sent only when autostop is on.
                    ConfigureTesting(true, false, rateDivider, x_autostop, nbWord32); // start
                }
                else
                    throw new Exception("Thread DAQ is still running");
            }
            else
                throw new Exception("Socket is not connected");
        }

        public void StopDAQ()
        {
            try
            {
                ConfigureTesting(false, false, 0, false, 0); // stop
                if (m_thread != null)
                {
                    m_stop = true;
                    // If the thread already ended by timeout, the event is still set and this wait
                    // returns at once.
                    m_event.WaitOne();
                    m_thread.Abort();
                    m_thread.Join();
                    m_thread = null;
                    if (m_exception != null) throw m_exception;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Stop DAQ Thread failed from exception (" + ex.Message + ")");
            }
        }

        public void StartSC(string x_nbWord32, bool x_random)
        {
            byte nbWord32;
            if (!byte.TryParse(x_nbWord32, out nbWord32)) throw new ArgumentException("Nb of Word32 is invalid (wrong byte)");
            // The thread reads the count at start and, in random mode, on each pass. A byte caps a
            // frame at 255 words, 1020 bytes, within the 1472-byte buffer.
            m_nbWord32_SC = nbWord32;
            m_random = x_random;
            if (IsConnected)
            {
                // This timeout covers each echo wait in the SC loop.
                m_socketRX_SC.ReceiveTimeout = m_timeoutRX_SC;
                if ((m_thread_SC == null) || (!m_thread_SC.IsAlive))
                {
                    m_thread_SC = null;
                    m_thread_SC = new Thread(() => RunThreadSC())
                    {
                        Priority = ThreadPriority.Normal,
                        Name = "SC_Thread"
                    };
                    // No start command is sent here; the thread itself starts sending frames.
                    m_thread_SC.Start();
                }
                else
                    throw new Exception("Thread SC is still running");
            }
            else
                throw new Exception("Socket is not connected");
        }

        public void StopSC()
        {
            try
            {
                if (m_thread_SC != null)
                {
                    // Nothing is sent to the board. The loop sees the flag only after its current
                    // receive and sleep, so this can wait up to one receive timeout plus one
                    // sleep, then the drain.
                    m_stop_SC = true;
                    m_event_SC.WaitOne();
                    m_thread_SC.Abort();
                    m_thread_SC.Join();
                    m_thread_SC = null;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Stop SC Thread failed from exception (" + ex.Message + ")");
            }
        }

        // protected methods --------------------------

        private void RunThreadRXDAQ()
        {
            ulong lastCounter = 0;
            byte averaging = 0;
            // Starts at 1 because, with checking on, the first word received must equal 1, the
            // next 2, and so on; after n words it reads n + 1.
            RxCounter = 1;
            RxErrors = 0;
            m_stop = false;
            m_exception = null;
            DateTime startTime = DateTime.Now, lastTime;
            lastTime = startTime;
            ElapsedTime = TimeSpan.Zero;
            RealTimeXferRate = 0;
            XferRate = 0;
            MaxXferRate = 0;
            IPEndPoint ep_tx = new IPEndPoint(m_remoteIP, _UDP_PORT_RX_SRC);
            IPEndPoint ep_rx = new IPEndPoint(m_remoteIP, _UDP_PORT_RX_SRC);
            int bytesReceived = 0;
            try
            {
                // fast loop
                while (m_stop != true)
                {
                    try
                    {
                        ep_rx.Address = ep_tx.Address;
                        ep_rx.Port = ep_tx.Port;
                        EndPoint EndPointRx = ep_rx;
                        bytesReceived = m_socketRX_DAQ.ReceiveFrom(m_rxBuffer, ref EndPointRx);
                    }
                    catch (SocketException)
                    {
                        bytesReceived = 0;
                        OnTimeout?.Invoke();
                        m_stop = true;
                    }
                    // The count moves on per word whether or not it matched, so it follows the
                    // words received, not their values: words 1, 2, 4 give one error and leave the
                    // count at 4.
                    if (m_checkErrors)
                    {
                        for (int i = 0; i < bytesReceived; i += 4)
                        {
                            uint rxWord = BitConverter.ToUInt32(m_rxBuffer, i);
                            if (rxWord != RxCounter) RxErrors++;
                            RxCounter++;
                        }
                    }
                    else
                        RxCounter += (uint)(bytesReceived / 4);
                    // In autostop mode the main loop ends after one pass, and the drain below then
                    // reads the rest of the stream without counting it.
                    if (m_autostop) m_stop = true;
                    ElapsedTime = DateTime.Now - startTime;
                    // Same formula as the file run: words times 4 over elapsed milliseconds.
                    XferRate = (uint)((RxCounter * 4) / ElapsedTime.TotalMilliseconds); // KBytes per sec.
                    if (averaging == _AVERAGING) { RealTimeXferRate = (uint)((RxCounter * 4 - lastCounter) / (DateTime.Now - lastTime).TotalMilliseconds); lastTime = DateTime.Now; averaging = 0; lastCounter = RxCounter * 4; }
                    else averaging++; // KBytes per sec.
                    if (MaxXferRate < RealTimeXferRate) MaxXferRate = RealTimeXferRate;
                }
            }
            catch (ThreadAbortException) { }
            catch (Exception ex)
            {
                // The board is told to stop streaming, and the error is kept for StopDAQ while the
                // thread still drains and sets m_event.
                ConfigureTesting(false, false, 0, false, 0); // stop
                m_exception = new Exception("RX DAQ Thread exception (" + ex.Message + ")");
            }
            // stopping all received words
            m_socketRX_DAQ.ReceiveTimeout = 20;
            // Drained datagrams are discarded, not counted or checked.
            bool lstop = false;
            while (lstop != true)
            {
                try
                {
                    ep_rx.Address = ep_tx.Address;
                    ep_rx.Port = ep_tx.Port;
                    EndPoint EndPointRx = ep_rx;
                    bytesReceived = m_socketRX_DAQ.ReceiveFrom(m_rxBuffer, ref EndPointRx);
                }
                catch (SocketException)
                {
                    lstop = true;
                }
            }
            // Reached on both the normal and the error path, so StopDAQ's wait ends once the drain
            // does.
            m_event.Set(); // sync. stop
        }

        private void RunThreadSC()
        {
            // Starts as the full word count; random mode redraws it each frame.
            ushort Nword32 = m_nbWord32_SC;
            Random rnd = new Random();
            // txCounter continues across frames, and RxCounter_SC does the same on the receive
            // side, so echoes are checked against one sequence starting at 0.
            uint txCounter = 0;
            byte[] txSCbuffer = new byte[_BUFF_SIZE];
            RxCounter_SC = 0;
            RxErrors_SC = 0;
            m_stop_SC = false;
            IPEndPoint ep_tx = new IPEndPoint(m_remoteIP, _UDP_PORT_RX_SRC);
            IPEndPoint ep_rx = new IPEndPoint(m_remoteIP, _UDP_PORT_RX_SRC);
            int bytesReceived = 0;
            try
            {
                // fast loop
                while (m_stop_SC != true)
                {
                    int byteCounter = 0;
                    if (m_random)
                    {
                        // In random mode each frame holds between 1 and nbWord32-1 words. The
                        // floor of 1 avoids sending an empty datagram.
                        Nword32 = (ushort)(m_nbWord32_SC * rnd.NextDouble());
                        // Example: 10 words and a draw of 0.57 give 5; any draw below 0.1 gives 0,
                        // raised to 1.
                        if (Nword32 < 1) Nword32 = 1;
                    }
                    for (int i = 0; i < Nword32; i++)
                    {
                        // Each word is the running counter in host byte order, written from the
                        // start of the buffer; bytes past Nword32 * 4 left from longer frames are
                        // not sent.
                        byte[] word = BitConverter.GetBytes(txCounter++);
                        for (byte j = 0; j < 4; j++)
                            txSCbuffer[byteCounter++] = word[j];
                    }
                    m_socketTX.SendTo(txSCbuffer, Nword32 * 4, SocketFlags.None, m_epTX_SC);
                    try
                    {
                        ep_rx.Address = ep_tx.Address;
                        ep_rx.Port = ep_tx.Port;
                        EndPoint EndPointRx = ep_rx;
                        bytesReceived = m_socketRX_SC.ReceiveFrom(m_rxBuffer_SC, ref EndPointRx);
                    }
                    catch (SocketException)
                    {
                        // After a timeout the loop ends once this pass finishes; the missing reply
                        // counts as a length error below whenever a word was sent.
                        bytesReceived = 0;
                        OnTimeout_SC?.Invoke();
                        m_stop_SC = true;
                    }
                    // A wrong length counts one error for the frame, and each echoed word that
                    // differs from the running count adds another. Example: 3 words sent and 2
                    // correct ones echoed give 1 error and leave RxCounter_SC at 2.
                    if (bytesReceived != (Nword32 * 4)) RxErrors_SC++;
                    for (int i = 0; i < bytesReceived; i += 4)
                    {
                        uint rxWord = BitConverter.ToUInt32(m_rxBuffer_SC, i);
                        if (rxWord != RxCounter_SC) RxErrors_SC++;
                        RxCounter_SC++;
                    }
                    // The stop flag is checked only after this pause.
                    Thread.Sleep(m_sleepTime_SC); // wait a little time
                }
            }
            catch (ThreadAbortException) { }
            catch (Exception ex)
            {
                throw new Exception("RX SC Thread exception (" + ex.Message + ")");
            }
            // stopping all received words
            m_socketRX_SC.ReceiveTimeout = 20;
            // Leftover echoes are read and discarded until a 20 ms gap.
            bool lstop = false;
            while (lstop != true)
            {
                try
                {
                    ep_rx.Address = ep_tx.Address;
                    ep_rx.Port = ep_tx.Port;
                    EndPoint EndPointRx = ep_rx;
                    bytesReceived = m_socketRX_SC.ReceiveFrom(m_rxBuffer_SC, ref EndPointRx);
                }
                catch (SocketException)
                {
                    lstop = true;
                }
            }
            m_event_SC.Set(); // sync. stop
        }

        /// <summary>
        /// The SC thread reads this at every pause, so a new value applies from the next sleep.
        /// </summary>
        public int SleepTime_SC { get { return m_sleepTime_SC; } set { m_sleepTime_SC = value; } }

        /// <summary>
        /// Written only by the SC thread; the UI can poll them while it runs.
        /// </summary>
        public ulong RxCounter_SC { get; private set; }
        public uint RxErrors_SC { get; private set; }

        /// <summary>
        /// Counter-mode DAQ statistics, written only by RunThreadRXDAQ.
        /// </summary>
        public ulong RxCounter { get; private set; }
        public uint RxErrors { get; private set; }
        public uint XferRate { get; private set; }
        public uint RealTimeXferRate { get; private set; }
        public uint MaxXferRate { get; private set; }
        public TimeSpan ElapsedTime { get; private set; }
    }
}
