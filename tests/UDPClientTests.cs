using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using BoardStub;
using Xunit;

// The client binds fixed ports, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UDP_Tester.Tests
{
    /// <summary>
    /// Each test drives UDPClient as MainForm makes and calls it, against the board stand-in on
    /// loopback.
    /// </summary>
    public class UDPClientTests : IDisposable
    {
        /// <summary>
        /// The board binds its config and SC ports on this address, and the client uses the other
        /// one, so both sides can share loopback.
        /// </summary>
        private const string _BOARD_IP = "127.0.0.2";
        private const string _LOCAL_IP = "127.0.0.1";
        private Board m_board;
        private UDPClient m_udpClient;
        private string m_filename = Path.Combine(Path.GetTempPath(), "udp_tester_test.daq");

        public UDPClientTests()
        {
            m_board = new Board(IPAddress.Parse(_BOARD_IP));
            m_board.Start();
            m_udpClient = new UDPClient(1000, 1000, 500);
            m_udpClient.Connect(_BOARD_IP, _LOCAL_IP);
        }

        public void Dispose()
        {
            // Board.Stop joins its receive and stream threads before closing its sockets, so
            // nothing is sent after this returns.
            m_udpClient.Disconnect();
            m_board.Stop();
        }

        private static void WaitFor(Func<bool> x_condition)
        {
            // This polls at most 100 times at 50 ms, about 5 s, and returns without failing, so
            // the asserts that follow report a condition that never came true.
            for (int i = 0; i < 100 && !x_condition(); i++) Thread.Sleep(50);
        }

        /// <summary>
        /// A stop that hangs fails the test instead of the run.
        /// </summary>
        private static bool Returns(Action x_stop)
        {
            // Wait returns false if the action is still running after 5000 ms; an exception from
            // the action comes out of Wait wrapped in an AggregateException.
            return Task.Run(x_stop).Wait(5000);
        }

        [Fact]
        public void ConnectAgainAfterDisconnect()
        {
            m_udpClient.Disconnect();
            Assert.False(m_udpClient.IsConnected);
            m_udpClient.Connect(_BOARD_IP, _LOCAL_IP);
            // The board echoes every SC frame back to the SC address it was configured with, so
            // the answer equals the word sent.
            Assert.Equal(0x80010000u, m_udpClient.SendSC(0x80010000));
        }

        [Fact]
        public void GetVersionReadsTheBoardVersion()
        {
            // The board answers a 4-byte 0x20212223 frame on its config port with _VERSION as a
            // uint.
            Assert.Equal((int)Board._VERSION, m_udpClient.GetVersion());
        }

        [Fact]
        public void SendSCReturnsTheAnswer()
        {
            Assert.Equal(0x12345678u, m_udpClient.SendSC(0x12345678));
        }

        [Fact]
        public void LoopDAQWithAutoStopReceivesTheCount()
        {
            // The 8 fits the board's 8-bit count field, which makes it send one 8-word frame and
            // then stop on its own.
            m_udpClient.StartDAQ("15", true, "8", true);
            WaitFor(() => m_udpClient.RxCounter == 9);
            m_udpClient.StopDAQ();
            // A second stop after the stream has ended must still return.
            Assert.True(Returns(() => m_udpClient.StopDAQ()));
            // The counter starts at 1.
            Assert.Equal(9ul, m_udpClient.RxCounter);
            Assert.Equal(0u, m_udpClient.RxErrors);
        }

        [Fact]
        public void LoopDAQCheckErrorsCountsEachWordOnce()
        {
            m_udpClient.StartDAQ("15", false, "8", true);
            WaitFor(() => m_udpClient.RxCounter > 1024);
            m_udpClient.StopDAQ();
            Assert.True(m_udpClient.RxCounter > 1024);
            // With no count the board sends 256-word frames with a running counter, so after 5
            // frames RxCounter is 1281 and 1280 % 256 is 0.
            Assert.Equal(0ul, (m_udpClient.RxCounter - 1) % 256);
            Assert.Equal(0u, m_udpClient.RxErrors);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void LoopSCGetsEveryWordBack(bool x_random)
        {
            m_udpClient.StartSC("8", x_random);
            WaitFor(() => m_udpClient.RxCounter_SC > 0);
            m_udpClient.StopSC();
            Assert.True(Returns(() => m_udpClient.StopSC()));
            Assert.True(m_udpClient.RxCounter_SC > 0);
            Assert.Equal(0u, m_udpClient.RxErrors_SC);
        }

        [Fact]
        public void LoopSCTimeoutCountsOnlyTheMissingAnswer()
        {
            bool timeout_SC = false;
            m_udpClient.OnTimeout_SC = () => timeout_SC = true;
            m_udpClient.StartSC("8", false);
            WaitFor(() => m_udpClient.RxCounter_SC > 0);
            // Closing the board's sockets leaves the next SC word unanswered; exactly one error
            // means the words answered before it were not counted as errors.
            m_board.Stop();
            WaitFor(() => timeout_SC);
            m_udpClient.StopSC();
            Assert.True(timeout_SC);
            Assert.Equal(1u, m_udpClient.RxErrors_SC);
        }

        [Fact]
        public void FileDAQWritesEachCountedWord()
        {
            // 0x80000000 is the SC word that starts the board's endless stream, and it comes back
            // as the echo.
            Assert.Equal(0x80000000u, m_udpClient.StartFileDAQ(m_filename, 2000));
            WaitFor(() => m_udpClient.RxCounterFileDAQ > 1024);
            Assert.Equal(0x80000001u, m_udpClient.StopFileDAQ());
            Assert.True(m_udpClient.RxCounterFileDAQ > 1024);
            // Four bytes are written for each counted word.
            Assert.Equal((long)m_udpClient.RxCounterFileDAQ * 4, new FileInfo(m_filename).Length);
            Assert.True(Returns(() => m_udpClient.StopFileDAQ()));
            // A file that cannot be made is reported by the stop call.
            m_udpClient.StartFileDAQ(Path.Combine(Path.GetTempPath(), "udp_tester_missing", "test.daq"), 2000);
            Assert.Contains("udp_tester_missing", Assert.Throws<Exception>(() => m_udpClient.StopFileDAQ()).Message);
        }

        [Fact]
        public void FileDAQTimeoutRaisesItsOwnHandler()
        {
            bool timeout = false, timeoutFileDAQ = false;
            m_udpClient.OnTimeout = () => timeout = true;
            m_udpClient.OnTimeoutFileDAQ = () => timeoutFileDAQ = true;
            m_udpClient.StartFileDAQ(m_filename, 2000);
            // The board stops its stream on this word, so the file DAQ receives no more data for
            // longer than the 2000 passed at start.
            m_udpClient.SendSC(0x80000001);
            Thread.Sleep(2500);
            m_udpClient.StopFileDAQ();
            Assert.True(timeoutFileDAQ);
            Assert.False(timeout);
        }

        [Fact]
        public void NiosInfoAndDisableMsgReachTheBoard()
        {
            TextWriter stdout = Console.Out;
            StringWriter console = new StringWriter();
            // The board prints from its own receive thread, so the capturing writer is
            // synchronized.
            Console.SetOut(TextWriter.Synchronized(console));
            try
            {
                m_udpClient.PrintInfo();
                // The board clears its message flag only on a 0xCAFEDECA frame whose value is 0,
                // and that frame also stops any stream.
                m_udpClient.EnableMessages(false);
                // The board answers this after it has handled both frames, and prints no line for it.
                m_udpClient.GetVersion();
            }
            finally
            {
                Console.SetOut(stdout);
            }
            Assert.Contains("Info: version 0x0001, SC to 127.0.0.1, DAQ to 127.0.0.1, not streaming", console.ToString());
            Assert.DoesNotContain("0x20212223", console.ToString());
        }

        [Fact]
        public void BadSettingsAreRefused()
        {
            // An address with three parts is refused.
            Assert.Throws<ArgumentException>(() => m_udpClient.Connect("127.0.0", _LOCAL_IP));
            // The rate field holds 0 to 15 and the count field 0 to 255, so 16 and 256 fall
            // outside them.
            Assert.Throws<ArgumentException>(() => m_udpClient.StartDAQ("16", false, "8", false));
            Assert.Throws<ArgumentException>(() => m_udpClient.StartDAQ("15", true, "256", false));
            Assert.Throws<ArgumentException>(() => m_udpClient.StartSC("256", false));
        }

        [Fact]
        public void GetVersionWithNoBoardAnsweringIsMinusOne()
        {
            m_board.Stop();
            // With the board's sockets closed no version arrives, and -1 is returned.
            Assert.Equal(-1, m_udpClient.GetVersion());
        }
    }
}
