// Stand-in for the acquisition board, which these machines lack: a plain device stand-in, written
// from what UDPClient sends and expects over UDP and no more. It is not the board's firmware.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace BoardStub
{
    /// <summary>
    /// Listens on the board's config and SC ports at one address, echoes SC words and streams
    /// counter words to the DAQ destination. All words are little-endian uint32.
    /// </summary>
    public class Board
    {
        // constants ---------------------------------
        public const ushort _VERSION = 0x0001;
        private const ushort _UDP_PORT_SC = 50000;
        private const ushort _UDP_PORT_TX_SC = 50001;
        private const ushort _UDP_PORT_TX_DAQ = 50002;
        private const ushort _UDP_PORT_CFG = 50005;
        private const int _STREAM_WORDS = 256;

        //protected variables -------------------------
        private Socket m_socketCFG;
        private Socket m_socketSC;
        private Socket m_socketTX;
        private Thread m_thread, m_threadStream;
        private IPAddress m_scIP, m_daqIP;
        private volatile bool m_running, m_streaming, m_messages = true;

        // public methods -----------------------------
        public Board(IPAddress x_address)
        {
            m_socketCFG = Open(x_address, _UDP_PORT_CFG);
            m_socketSC = Open(x_address, _UDP_PORT_SC);
            m_socketTX = Open(x_address, 0);
        }

        public void Start()
        {
            m_running = true;
            m_thread = new Thread(() => Receive()) { Name = "RX_Thread" };
            m_thread.Start();
        }

        public void Stop()
        {
            m_running = false;
            m_thread.Join();
            StopStream();
            m_socketCFG.Close();
            m_socketSC.Close();
            m_socketTX.Close();
        }

        static void Main(string[] x_args)
        {
            Board board = new Board(IPAddress.Parse(x_args[0]));
            board.Start();
            Console.WriteLine("Board stand-in on " + x_args[0] + ", version 0x" + _VERSION.ToString("X4"));
            Thread.Sleep(Timeout.Infinite);
        }

        // protected methods --------------------------
        private static Socket Open(IPAddress x_address, ushort x_port)
        {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.Bind(new IPEndPoint(x_address, x_port));
            return socket;
        }

        /// <summary>
        /// One thread serves both ports, the config port first, so a command is never handled
        /// before the configuration frame sent ahead of it.
        /// </summary>
        private void Receive()
        {
            byte[] buffer = new byte[2048];
            while (m_running)
            {
                var ready = new List<Socket> { m_socketCFG, m_socketSC };
                // The 100 ms timeout lets the loop see Stop.
                Socket.Select(ready, null, null, 100000);
                foreach (Socket socket in ready)
                {
                    EndPoint sender = new IPEndPoint(IPAddress.Any, 0);
                    int length = socket.ReceiveFrom(buffer, ref sender);
                    uint word = length >= 4 ? BitConverter.ToUInt32(buffer, 0) : 0;
                    if (m_messages)
                        Console.WriteLine("Port {0}: {1} bytes, word 0x{2:X8}", ((IPEndPoint)socket.LocalEndPoint).Port, length, word);
                    if (socket == m_socketCFG) OnConfig(word, buffer, length, (IPEndPoint)sender);
                    else OnSC(word, buffer, length);
                }
            }
        }

        private void OnConfig(uint x_word, byte[] x_buffer, int x_length, IPEndPoint x_sender)
        {
            if (x_length == 12 && x_word == 0x1031AAE1)
            {
                m_scIP = new IPAddress(new byte[] { x_buffer[4], x_buffer[5], x_buffer[6], x_buffer[7] });
                m_daqIP = new IPAddress(new byte[] { x_buffer[8], x_buffer[9], x_buffer[10], x_buffer[11] });
            }
            else if (x_length == 4 && x_word == 0x20212223)
                m_socketCFG.SendTo(BitConverter.GetBytes((uint)_VERSION), new IPEndPoint(x_sender.Address, _UDP_PORT_CFG));
            else if (x_length == 8 && x_word == 0xCAFEDECA)
            {
                uint value = BitConverter.ToUInt32(x_buffer, 4);
                if (value == 0x81000000)
                    Console.WriteLine("Info: version 0x{0:X4}, SC to {1}, DAQ to {2}, {3}", _VERSION, m_scIP, m_daqIP, m_streaming ? "streaming" : "not streaming");
                else if (value == 0x80000000)
                    m_messages = true;
                else if (value == 0)
                {
                    m_messages = false;
                    StopStream();
                }
                else if ((value & 0x8000) != 0)
                    StartStream((int)(value & 0xF), (value & 0x4000) != 0 ? (int)((value >> 4) & 0xFF) : -1);
                else
                    StopStream();
            }
        }

        private void OnSC(uint x_word, byte[] x_buffer, int x_length)
        {
            // A stop is done before the echo, so it is done when it is answered; a start is answered
            // first, so that the client's short reply timeout does not wait on the stream thread.
            if (x_length == 4 && x_word == 0x80000001) StopStream();
            m_socketTX.SendTo(x_buffer, x_length, SocketFlags.None, new IPEndPoint(m_scIP, _UDP_PORT_TX_SC));
            if (x_length == 4 && x_word == 0x80000000) StartStream(0, -1);
        }

        /// <summary>
        /// x_count is the autostop word count, or -1 for a stream that runs until it is stopped.
        /// </summary>
        private void StartStream(int x_rateDivider, int x_count)
        {
            StopStream();
            m_streaming = true;
            m_threadStream = new Thread(() => RunStream(x_rateDivider, x_count)) { Name = "Stream_Thread" };
            m_threadStream.Start();
        }

        private void StopStream()
        {
            m_streaming = false;
            m_threadStream?.Join();
        }

        private void RunStream(int x_rateDivider, int x_count)
        {
            uint counter = 1;
            byte[] buffer = new byte[(x_count < 0 ? _STREAM_WORDS : x_count) * 4];
            IPEndPoint ep = new IPEndPoint(m_daqIP, _UDP_PORT_TX_DAQ);
            while (m_streaming)
            {
                for (int i = 0; i < buffer.Length; i += 4)
                    Array.Copy(BitConverter.GetBytes(counter++), 0, buffer, i, 4);
                m_socketTX.SendTo(buffer, ep);
                if (x_count >= 0) m_streaming = false;
                else Thread.Sleep(x_rateDivider + 1);
            }
        }
    }
}
