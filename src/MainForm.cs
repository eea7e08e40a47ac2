/*
 * Windows Forms front end that drives a UDP test session through a single UDPClient. The user
 * connects first, and the Loop Mode box read at that moment decides which tests are offered: the
 * DAQ and SC loop tests, or DAQ to file plus single SC words. Each start/stop button toggles by
 * comparing its own Text with a constant, so the caption doubles as the run state. Receive
 * timeouts arrive through callbacks that only raise flags. A shared 500 ms timer logs those flags
 * and copies the client's counters and rates into the read-only boxes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Globalization;

namespace UDP_Tester
{
	public class MainForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtRemoteIP;
		private System.Windows.Forms.Button butConnect;
		private System.Windows.Forms.TextBox txtLog;
		private System.Windows.Forms.Button butClear;
		private System.Windows.Forms.TextBox txtWord32;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txtErrors;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Button butStartDAQ;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox txtNbWord32;
		private System.Windows.Forms.CheckBox chkAutoStop;
		private System.Windows.Forms.TextBox txtLocalIP;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Timer Timer;
		private System.Windows.Forms.TextBox txtRate;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtRateDivider;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.CheckBox chkErrors;
		private System.Windows.Forms.Button butStartSC;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.TextBox txtNbWord32_SC;
		private System.Windows.Forms.CheckBox chkRandom_SC;
		private System.Windows.Forms.TextBox txtErrors_SC;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.TextBox txtWord32_SC;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Button butGetVersion;
		private System.Windows.Forms.Button butSendSC;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.TextBox txtTXSC;
		private System.Windows.Forms.TextBox txtRXSC;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.CheckBox chkLoopMode;
		private System.Windows.Forms.Button butStartFileDAQ;
		private System.Windows.Forms.TextBox txtDAQFileName;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.TextBox txtDAQFileNbWord;
		private System.Windows.Forms.TextBox txtDAQfileRate;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.Button butNiosInfo;
		private System.Windows.Forms.Button butDisableMsg;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Created once in the constructor and reused across every connect and disconnect cycle.
		/// </summary>
		UDPClient m_udpClient;
		/// <summary>
		/// Each flag is set by a timeout callback and cleared by the next tick after logging, so
		/// several timeouts between two ticks produce one log line.
		/// </summary>
		bool m_timeout;
		bool m_timeout_SC;
		bool m_timeoutFileDAQ;
		private const int _TIMER_INTERVAL_MS = 500;

		/// <summary>
		/// Start handlers compare button captions against these constants. The file DAQ button also
		/// uses _butStartDAQ, so the constructor replaces its designer caption with "Start DAQ".
		/// </summary>
		private const string _butStartDAQ = "Start DAQ";
		private const string _butStartSC = "Start SC";
		private const string _butConnect = "Connect";


		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Every test button stays disabled until a connection succeeds.
			butStartDAQ.Enabled = false;
			butStartSC.Enabled = false;
			butSendSC.Enabled = false;
			butStartFileDAQ.Enabled = false;
			butGetVersion.Enabled = false;
			butNiosInfo.Enabled = false;
			butDisableMsg.Enabled = false;
			butConnect.Text = _butConnect;
			butStartDAQ.Text = _butStartDAQ;
			butStartSC.Text = _butStartSC;
			butStartFileDAQ.Text = _butStartDAQ;

			// The SC loop test waits one timer interval between its requests.
			m_udpClient = new UDPClient(1000, 1000, MainForm._TIMER_INTERVAL_MS);
			Timer.Interval = MainForm._TIMER_INTERVAL_MS;

			// The callbacks only set flags; all logging and control updates wait for Timer_Tick.
			m_udpClient.OnTimeout = () => 
			{
				m_timeout = true;
			};
			m_udpClient.OnTimeout_SC = () =>
			{
				m_timeout_SC = true;
			};
			m_udpClient.OnTimeoutFileDAQ = () =>
			{
				m_timeoutFileDAQ = true;
			};
		}

		/// <summary>
		/// If Connect throws, the caption is still "Connect" and no button has been enabled, so the
		/// form stays disconnected. The Loop Mode box is locked while connected, because it chose
		/// which buttons were enabled.
		/// </summary>
		private void butConnect_Click(object sender, System.EventArgs e)
		{
			try
			{
				if(butConnect.Text == _butConnect)
				{
					m_udpClient.Connect(txtRemoteIP.Text, txtLocalIP.Text);
					butConnect.Text = "Disconnect";
					// Checked enables the DAQ and SC loop tests; unchecked enables file DAQ and
					// single Send SC.
					butStartDAQ.Enabled = chkLoopMode.Checked;
					butStartSC.Enabled = chkLoopMode.Checked;
					butStartFileDAQ.Enabled = !chkLoopMode.Checked;
					butSendSC.Enabled = !chkLoopMode.Checked;
					butGetVersion.Enabled = true;
					butNiosInfo.Enabled = true;
					butDisableMsg.Enabled = true;
					chkLoopMode.Enabled = false;
				}
				else
				{
					m_udpClient.Disconnect();
					butConnect.Text = _butConnect;
					butStartDAQ.Enabled = false;
					butStartSC.Enabled = false;
					butSendSC.Enabled = false;
					butStartFileDAQ.Enabled = false;
					butGetVersion.Enabled = false;
					butNiosInfo.Enabled = false;
					butDisableMsg.Enabled = false;
					chkLoopMode.Enabled = true;
				}
			}
			catch(Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// The timeout flag is cleared before starting, so a timeout left from an earlier run is
		/// not logged as new.
		/// </summary>
		private void butStartDAQ_Click(object sender, System.EventArgs e)
		{
			try
			{
				if(butStartDAQ.Text == _butStartDAQ)
				{
					butStartDAQ.Text = "Stop DAQ";
					butConnect.Enabled = false;
					m_timeout = false;
					if(chkAutoStop.Checked)
						Log(String.Format("\r\nStarted UDP DAQ test with  {0} Rate divider, Check Error = {1} and Auto-Stop enabled / {2} Word32 packets", txtRateDivider.Text, chkErrors.Checked, txtNbWord32.Text));
					else
						Log(String.Format("\r\nStarted UDP DAQ test with {0} Rate divider, Check Error = {1} and Auto-Stop disabled ",  txtRateDivider.Text, chkErrors.Checked));

					m_udpClient.StartDAQ(txtRateDivider.Text, chkAutoStop.Checked, txtNbWord32.Text, chkErrors.Checked);
					Timer.Start();
				}
				else
				{
					butStartDAQ.Text = _butStartDAQ;

					Log("Stopped UDP DAQ test");
					// Rates are divided by 1.024 before display; an XferRate of 2048 shows as
					// "2000.0".
					Log("AVG rate (KB/s): " + (m_udpClient.XferRate / 1.024).ToString("F1"));
					Log("MAX rate (KB/s): " + (m_udpClient.MaxXferRate / 1.024).ToString("F1"));
					m_udpClient.StopDAQ();
					// The DAQ and SC loops share one timer. It stops, and Connect is re-enabled,
					// only when the SC test is idle too.
					if(butStartSC.Text == _butStartSC)
					{
						Timer.Stop();
						butConnect.Enabled = true;
					}

					// The final counts are written here because the timer may already be stopped.
					txtWord32.Text = m_udpClient.RxCounter.ToString();
					txtErrors.Text = m_udpClient.RxErrors.ToString();
				}
			}
			catch(Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// Mirrors the DAQ handler: it clears its flag before starting and stops the shared timer
		/// only when the DAQ test is idle.
		/// </summary>
		private void butStartSC_Click(object sender, System.EventArgs e)
		{
			try
			{
				if(butStartSC.Text == _butStartSC)
				{
					butStartSC.Text = "Stop SC";
					butConnect.Enabled = false;
					m_timeout_SC = false;
					Log(String.Format("\r\nStarted UDP SC test with Random = {0} and {1} Word32 packets", chkRandom_SC.Checked, txtNbWord32_SC.Text));
					m_udpClient.StartSC(txtNbWord32_SC.Text, chkRandom_SC.Checked);
					Timer.Start();
				}
				else
				{
					butStartSC.Text = _butStartSC;
					Log("Stopped UDP SC test");
					m_udpClient.StopSC();
					if(butStartDAQ.Text == _butStartDAQ)
					{
						Timer.Stop();
						butConnect.Enabled = true;
					}
					txtWord32_SC.Text = m_udpClient.RxCounter_SC.ToString();
					txtErrors_SC.Text = m_udpClient.RxErrors_SC.ToString();
				}
			}
			catch(Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// Each pending timeout is logged once and cleared. Then every display box is refreshed
		/// from the client, whichever tests are running.
		/// </summary>
		private void Timer_Tick(object sender, System.EventArgs e)
		{
			if(m_timeout)
			{
				Log(String.Format(".... RX DAQ Timeout ({0} word32) ..............", m_udpClient.RxCounter));
				m_timeout = false;
			}
			if(m_timeout_SC)
			{
				Log(String.Format(".... RX SC Timeout ({0} word32) ..............", m_udpClient.RxCounter_SC));
				m_timeout_SC = false;
			}
			if (m_timeoutFileDAQ)
			{
				Log(String.Format(".... RX Filename DAQ Timeout ({0} word32) ..............", m_udpClient.RxCounterFileDAQ));
				m_timeoutFileDAQ = false;
			}
			txtWord32.Text = m_udpClient.RxCounter.ToString();
			txtErrors.Text = m_udpClient.RxErrors.ToString();
			txtRate.Text = (m_udpClient.RealTimeXferRate / 1.024).ToString("F1");
			txtWord32_SC.Text = m_udpClient.RxCounter_SC.ToString();
			txtErrors_SC.Text = m_udpClient.RxErrors_SC.ToString();
			txtDAQFileNbWord.Text = m_udpClient.RxCounterFileDAQ.ToString();
			txtDAQfileRate.Text = (m_udpClient.RealTimeXferRateFileDAQ / 1.024).ToString("F1");

		}

		private void butClear_Click(object sender, System.EventArgs e)
		{
			txtLog.Text = "";
		}

		/// <summary>
		/// The version is formatted as at least four hex digits; 258 logs as "0x0102".
		/// </summary>
		private void butGetVersion_Click(object sender, System.EventArgs e)
		{
			Log(String.Format("NIOS version = 0x{0:X4}", m_udpClient.GetVersion()));
		}

		/// <summary>
		/// Sends one SC word and shows the reply. A SocketException is logged as a reply timeout;
		/// any other exception is logged with its message.
		/// </summary>
		private void butSendSC_Click(object sender, System.EventArgs e)
		{
			try
			{
				uint txSC;

				// NumberStyles.HexNumber accepts digits only, without a "0x" prefix, which the
				// label already shows. The default "80010000" parses to 2147549184. The reply is
				// shown as eight hex digits.
				if(uint.TryParse(txtTXSC.Text, NumberStyles.HexNumber, CultureInfo.CurrentCulture, out txSC) == true)
				{
					txtRXSC.Text = String.Format("{0:X8}", m_udpClient.SendSC(txSC));
				}else
				{
					Log("Error Parsing TX SC hexadecimal word");
				}
	
			}
			catch(SocketException)
			{
				//timeout
				Log("RX SC Timeout");
			}
			catch(Exception ex)
			{
				Log("RX SC Exception (" + ex.Message + ")");

			}
		}

		private void butNiosInfo_Click(object sender, EventArgs e)
		{
			m_udpClient.PrintInfo();
		}

		private void butDisableMsg_Click(object sender, EventArgs e)
		{
			m_udpClient.EnableMessages(false);
		}

		/// <summary>
		/// Only reachable with Loop Mode off, so the loop tests cannot be sharing the timer.
		/// Stopping therefore stops it without checking the other tests.
		/// </summary>
		private void butStartFileDAQ_Click(object sender, EventArgs e)
		{
			try
			{
				if (butStartFileDAQ.Text == _butStartDAQ)
				{
					butStartFileDAQ.Text = "Stop DAQ";
					butConnect.Enabled = false;
					// Cleared before starting so an old file DAQ timeout is not reported.
					m_timeoutFileDAQ = false;

					// The reply word of the start command is logged; 2000 ms is the file DAQ
					// receive timeout.
					Log(String.Format("\r\nStarted UDP DAQ, SC answer = 0x{0:X8}", m_udpClient.StartFileDAQ(txtDAQFileName.Text, 2000)));
					Timer.Start();
				}
				else
				{
					butStartFileDAQ.Text = _butStartDAQ;

					// The stop reply is logged before the rates are read.
					Log(String.Format("Stopped UDP DAQ, SC answer = 0x{0:X8}", m_udpClient.StopFileDAQ()));
					Log("AVG rate (KB/s): " + (m_udpClient.XferRateFileDAQ / 1.024).ToString("F1"));
					Log("MAX rate (KB/s): " + (m_udpClient.MaxXferRateFileDAQ / 1.024).ToString("F1"));
					Timer.Stop();
					butConnect.Enabled = true;
					

					// The final file DAQ count is written to its own box here, since the timer is
					// stopped and the next tick does not run.
					txtDAQFileNbWord.Text = m_udpClient.RxCounterFileDAQ.ToString();
				}
			}
			catch (Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// Each entry gets the local time in the current culture's format and ends with CRLF.
		/// AppendText adds it after the existing log text.
		/// </summary>
		private void Log(string x_text)
		{
			txtLog.AppendText(DateTime.Now.ToString() + ": " + x_text + "\r\n");
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components holds the timer, so disposing the form also disposes the timer.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Builds the designer layout. The timer is registered in components and its Tick is wired
		/// to Timer_Tick; its Interval is set afterwards in the constructor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.label1 = new System.Windows.Forms.Label();
			this.txtRemoteIP = new System.Windows.Forms.TextBox();
			this.butConnect = new System.Windows.Forms.Button();
			this.txtLog = new System.Windows.Forms.TextBox();
			this.butClear = new System.Windows.Forms.Button();
			this.txtWord32 = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.txtErrors = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.butStartDAQ = new System.Windows.Forms.Button();
			this.label6 = new System.Windows.Forms.Label();
			this.txtNbWord32 = new System.Windows.Forms.TextBox();
			this.chkAutoStop = new System.Windows.Forms.CheckBox();
			this.txtLocalIP = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.Timer = new System.Windows.Forms.Timer(this.components);
			this.txtRate = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.txtRateDivider = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.chkErrors = new System.Windows.Forms.CheckBox();
			this.butStartSC = new System.Windows.Forms.Button();
			this.label10 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.txtNbWord32_SC = new System.Windows.Forms.TextBox();
			this.chkRandom_SC = new System.Windows.Forms.CheckBox();
			this.txtErrors_SC = new System.Windows.Forms.TextBox();
			this.label12 = new System.Windows.Forms.Label();
			this.txtWord32_SC = new System.Windows.Forms.TextBox();
			this.label13 = new System.Windows.Forms.Label();
			this.butGetVersion = new System.Windows.Forms.Button();
			this.butSendSC = new System.Windows.Forms.Button();
			this.label14 = new System.Windows.Forms.Label();
			this.txtTXSC = new System.Windows.Forms.TextBox();
			this.txtRXSC = new System.Windows.Forms.TextBox();
			this.label15 = new System.Windows.Forms.Label();
			this.chkLoopMode = new System.Windows.Forms.CheckBox();
			this.butStartFileDAQ = new System.Windows.Forms.Button();
			this.txtDAQFileName = new System.Windows.Forms.TextBox();
			this.label16 = new System.Windows.Forms.Label();
			this.txtDAQFileNbWord = new System.Windows.Forms.TextBox();
			this.txtDAQfileRate = new System.Windows.Forms.TextBox();
			this.label17 = new System.Windows.Forms.Label();
			this.label18 = new System.Windows.Forms.Label();
			this.butNiosInfo = new System.Windows.Forms.Button();
			this.butDisableMsg = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(17, 39);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(60, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Remote IP:";
			// 
			// txtRemoteIP
			// 
			this.txtRemoteIP.Location = new System.Drawing.Point(91, 36);
			this.txtRemoteIP.Name = "txtRemoteIP";
			this.txtRemoteIP.Size = new System.Drawing.Size(89, 20);
			this.txtRemoteIP.TabIndex = 1;
			this.txtRemoteIP.Text = "192.168.11.10";
			// 
			// butConnect
			// 
			this.butConnect.Location = new System.Drawing.Point(20, 6);
			this.butConnect.Name = "butConnect";
			this.butConnect.Size = new System.Drawing.Size(113, 24);
			this.butConnect.TabIndex = 2;
			this.butConnect.Text = "Connect";
			this.butConnect.UseVisualStyleBackColor = true;
			this.butConnect.Click += new System.EventHandler(this.butConnect_Click);
			// 
			// txtLog
			// 
			this.txtLog.AcceptsReturn = true;
			this.txtLog.Location = new System.Drawing.Point(244, 36);
			this.txtLog.Multiline = true;
			this.txtLog.Name = "txtLog";
			this.txtLog.ReadOnly = true;
			this.txtLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtLog.Size = new System.Drawing.Size(544, 306);
			this.txtLog.TabIndex = 3;
			// 
			// butClear
			// 
			this.butClear.Location = new System.Drawing.Point(704, 6);
			this.butClear.Name = "butClear";
			this.butClear.Size = new System.Drawing.Size(84, 24);
			this.butClear.TabIndex = 4;
			this.butClear.Text = "Clear Log";
			this.butClear.UseVisualStyleBackColor = true;
			this.butClear.Click += new System.EventHandler(this.butClear_Click);
			// 
			// txtWord32
			// 
			this.txtWord32.Location = new System.Drawing.Point(91, 224);
			this.txtWord32.Name = "txtWord32";
			this.txtWord32.ReadOnly = true;
			this.txtWord32.Size = new System.Drawing.Size(132, 20);
			this.txtWord32.TabIndex = 5;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(17, 227);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(66, 13);
			this.label4.TabIndex = 6;
			this.label4.Text = "Word32 RX:";
			// 
			// txtErrors
			// 
			this.txtErrors.Location = new System.Drawing.Point(91, 250);
			this.txtErrors.Name = "txtErrors";
			this.txtErrors.ReadOnly = true;
			this.txtErrors.Size = new System.Drawing.Size(132, 20);
			this.txtErrors.TabIndex = 5;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(17, 253);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(37, 13);
			this.label5.TabIndex = 6;
			this.label5.Text = "Errors:";
			// 
			// butStartDAQ
			// 
			this.butStartDAQ.Location = new System.Drawing.Point(20, 111);
			this.butStartDAQ.Name = "butStartDAQ";
			this.butStartDAQ.Size = new System.Drawing.Size(113, 24);
			this.butStartDAQ.TabIndex = 2;
			this.butStartDAQ.Text = "Start DAQ";
			this.butStartDAQ.UseVisualStyleBackColor = true;
			this.butStartDAQ.Click += new System.EventHandler(this.butStartDAQ_Click);
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(17, 201);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(65, 13);
			this.label6.TabIndex = 0;
			this.label6.Text = "Nb Word32:";
			// 
			// txtNbWord32
			// 
			this.txtNbWord32.Location = new System.Drawing.Point(91, 198);
			this.txtNbWord32.Name = "txtNbWord32";
			this.txtNbWord32.Size = new System.Drawing.Size(42, 20);
			this.txtNbWord32.TabIndex = 1;
			this.txtNbWord32.Text = "8";
			// 
			// chkAutoStop
			// 
			this.chkAutoStop.AutoSize = true;
			this.chkAutoStop.Location = new System.Drawing.Point(157, 201);
			this.chkAutoStop.Name = "chkAutoStop";
			this.chkAutoStop.Size = new System.Drawing.Size(71, 17);
			this.chkAutoStop.TabIndex = 7;
			this.chkAutoStop.Text = "Auto-stop";
			this.chkAutoStop.UseVisualStyleBackColor = true;
			// 
			// txtLocalIP
			// 
			this.txtLocalIP.Location = new System.Drawing.Point(91, 62);
			this.txtLocalIP.Name = "txtLocalIP";
			this.txtLocalIP.Size = new System.Drawing.Size(89, 20);
			this.txtLocalIP.TabIndex = 9;
			this.txtLocalIP.Text = "192.168.11.2";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(17, 65);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(49, 13);
			this.label7.TabIndex = 8;
			this.label7.Text = "Local IP:";
			// 
			// Timer
			// 
			this.Timer.Tick += new System.EventHandler(this.Timer_Tick);
			// 
			// txtRate
			// 
			this.txtRate.Location = new System.Drawing.Point(91, 276);
			this.txtRate.Name = "txtRate";
			this.txtRate.ReadOnly = true;
			this.txtRate.Size = new System.Drawing.Size(132, 20);
			this.txtRate.TabIndex = 5;
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(17, 279);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(66, 13);
			this.label8.TabIndex = 6;
			this.label8.Text = "Rate (KB/s):";
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label9.Location = new System.Drawing.Point(17, 182);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(147, 13);
			this.label9.TabIndex = 0;
			this.label9.Text = "Auto-stop Nb Word (max 255)";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(17, 159);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(69, 13);
			this.label2.TabIndex = 0;
			this.label2.Text = "Rate Divider:";
			// 
			// txtRateDivider
			// 
			this.txtRateDivider.Location = new System.Drawing.Point(91, 156);
			this.txtRateDivider.Name = "txtRateDivider";
			this.txtRateDivider.Size = new System.Drawing.Size(42, 20);
			this.txtRateDivider.TabIndex = 1;
			this.txtRateDivider.Text = "15";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label3.Location = new System.Drawing.Point(88, 140);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(60, 13);
			this.label3.TabIndex = 0;
			this.label3.Text = "(max 4-bits)";
			// 
			// chkErrors
			// 
			this.chkErrors.AutoSize = true;
			this.chkErrors.Location = new System.Drawing.Point(157, 158);
			this.chkErrors.Name = "chkErrors";
			this.chkErrors.Size = new System.Drawing.Size(87, 17);
			this.chkErrors.TabIndex = 7;
			this.chkErrors.Text = "Check Errors";
			this.chkErrors.UseVisualStyleBackColor = true;
			// 
			// butStartSC
			// 
			this.butStartSC.Location = new System.Drawing.Point(20, 314);
			this.butStartSC.Name = "butStartSC";
			this.butStartSC.Size = new System.Drawing.Size(113, 24);
			this.butStartSC.TabIndex = 2;
			this.butStartSC.Text = "Start SC";
			this.butStartSC.UseVisualStyleBackColor = true;
			this.butStartSC.Click += new System.EventHandler(this.butStartSC_Click);
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(24, 364);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(65, 13);
			this.label10.TabIndex = 0;
			this.label10.Text = "Nb Word32:";
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label11.Location = new System.Drawing.Point(24, 345);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(99, 13);
			this.label11.TabIndex = 0;
			this.label11.Text = "Nb Word (max 255)";
			// 
			// txtNbWord32_SC
			// 
			this.txtNbWord32_SC.Location = new System.Drawing.Point(98, 361);
			this.txtNbWord32_SC.Name = "txtNbWord32_SC";
			this.txtNbWord32_SC.Size = new System.Drawing.Size(42, 20);
			this.txtNbWord32_SC.TabIndex = 1;
			this.txtNbWord32_SC.Text = "8";
			// 
			// chkRandom_SC
			// 
			this.chkRandom_SC.AutoSize = true;
			this.chkRandom_SC.Location = new System.Drawing.Point(157, 363);
			this.chkRandom_SC.Name = "chkRandom_SC";
			this.chkRandom_SC.Size = new System.Drawing.Size(66, 17);
			this.chkRandom_SC.TabIndex = 7;
			this.chkRandom_SC.Text = "Random";
			this.chkRandom_SC.UseVisualStyleBackColor = true;
			// 
			// txtErrors_SC
			// 
			this.txtErrors_SC.Location = new System.Drawing.Point(91, 410);
			this.txtErrors_SC.Name = "txtErrors_SC";
			this.txtErrors_SC.ReadOnly = true;
			this.txtErrors_SC.Size = new System.Drawing.Size(132, 20);
			this.txtErrors_SC.TabIndex = 5;
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(48, 413);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(37, 13);
			this.label12.TabIndex = 6;
			this.label12.Text = "Errors:";
			// 
			// txtWord32_SC
			// 
			this.txtWord32_SC.Location = new System.Drawing.Point(91, 387);
			this.txtWord32_SC.Name = "txtWord32_SC";
			this.txtWord32_SC.ReadOnly = true;
			this.txtWord32_SC.Size = new System.Drawing.Size(132, 20);
			this.txtWord32_SC.TabIndex = 5;
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(17, 390);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(66, 13);
			this.label13.TabIndex = 6;
			this.label13.Text = "Word32 RX:";
			// 
			// butGetVersion
			// 
			this.butGetVersion.Location = new System.Drawing.Point(245, 6);
			this.butGetVersion.Name = "butGetVersion";
			this.butGetVersion.Size = new System.Drawing.Size(84, 24);
			this.butGetVersion.TabIndex = 4;
			this.butGetVersion.Text = "NIOS Version";
			this.butGetVersion.UseVisualStyleBackColor = true;
			this.butGetVersion.Click += new System.EventHandler(this.butGetVersion_Click);
			// 
			// butSendSC
			// 
			this.butSendSC.Location = new System.Drawing.Point(270, 354);
			this.butSendSC.Name = "butSendSC";
			this.butSendSC.Size = new System.Drawing.Size(141, 24);
			this.butSendSC.TabIndex = 2;
			this.butSendSC.Text = "Send SC";
			this.butSendSC.UseVisualStyleBackColor = true;
			this.butSendSC.Click += new System.EventHandler(this.butSendSC_Click);
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(265, 387);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(60, 13);
			this.label14.TabIndex = 0;
			this.label14.Text = "S/C TX: 0x";
			// 
			// txtTXSC
			// 
			this.txtTXSC.Location = new System.Drawing.Point(324, 384);
			this.txtTXSC.Name = "txtTXSC";
			this.txtTXSC.Size = new System.Drawing.Size(87, 20);
			this.txtTXSC.TabIndex = 1;
			this.txtTXSC.Text = "80010000";
			// 
			// txtRXSC
			// 
			this.txtRXSC.Location = new System.Drawing.Point(324, 410);
			this.txtRXSC.Name = "txtRXSC";
			this.txtRXSC.ReadOnly = true;
			this.txtRXSC.Size = new System.Drawing.Size(87, 20);
			this.txtRXSC.TabIndex = 5;
			// 
			// label15
			// 
			this.label15.AutoSize = true;
			this.label15.Location = new System.Drawing.Point(267, 413);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(58, 13);
			this.label15.TabIndex = 6;
			this.label15.Text = "S/C RX:0x";
			// 
			// chkLoopMode
			// 
			this.chkLoopMode.AutoSize = true;
			this.chkLoopMode.Location = new System.Drawing.Point(19, 88);
			this.chkLoopMode.Name = "chkLoopMode";
			this.chkLoopMode.Size = new System.Drawing.Size(137, 17);
			this.chkLoopMode.TabIndex = 7;
			this.chkLoopMode.Text = "S/C && DAQ Loop Mode";
			this.chkLoopMode.UseVisualStyleBackColor = true;
			// 
			// butStartFileDAQ
			// 
			this.butStartFileDAQ.Location = new System.Drawing.Point(428, 354);
			this.butStartFileDAQ.Name = "butStartFileDAQ";
			this.butStartFileDAQ.Size = new System.Drawing.Size(141, 24);
			this.butStartFileDAQ.TabIndex = 2;
			this.butStartFileDAQ.Text = "Start DAQ to File";
			this.butStartFileDAQ.UseVisualStyleBackColor = true;
			this.butStartFileDAQ.Click += new System.EventHandler(this.butStartFileDAQ_Click);
			// 
			// txtDAQFileName
			// 
			this.txtDAQFileName.Location = new System.Drawing.Point(428, 410);
			this.txtDAQFileName.Name = "txtDAQFileName";
			this.txtDAQFileName.Size = new System.Drawing.Size(360, 20);
			this.txtDAQFileName.TabIndex = 11;
			this.txtDAQFileName.Text = "./test/test.daq";
			// 
			// label16
			// 
			this.label16.AutoSize = true;
			this.label16.Location = new System.Drawing.Point(425, 387);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(78, 13);
			this.label16.TabIndex = 10;
			this.label16.Text = "DAQ file name:";
			// 
			// txtDAQFileNbWord
			// 
			this.txtDAQFileNbWord.Location = new System.Drawing.Point(656, 358);
			this.txtDAQFileNbWord.Name = "txtDAQFileNbWord";
			this.txtDAQFileNbWord.ReadOnly = true;
			this.txtDAQFileNbWord.Size = new System.Drawing.Size(132, 20);
			this.txtDAQFileNbWord.TabIndex = 5;
			// 
			// txtDAQfileRate
			// 
			this.txtDAQfileRate.Location = new System.Drawing.Point(656, 383);
			this.txtDAQfileRate.Name = "txtDAQfileRate";
			this.txtDAQfileRate.ReadOnly = true;
			this.txtDAQfileRate.Size = new System.Drawing.Size(132, 20);
			this.txtDAQfileRate.TabIndex = 5;
			// 
			// label17
			// 
			this.label17.AutoSize = true;
			this.label17.Location = new System.Drawing.Point(582, 361);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(66, 13);
			this.label17.TabIndex = 6;
			this.label17.Text = "Word32 RX:";
			// 
			// label18
			// 
			this.label18.AutoSize = true;
			this.label18.Location = new System.Drawing.Point(582, 386);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(66, 13);
			this.label18.TabIndex = 6;
			this.label18.Text = "Rate (KB/s):";
			// 
			// butNiosInfo
			// 
			this.butNiosInfo.Location = new System.Drawing.Point(518, 6);
			this.butNiosInfo.Name = "butNiosInfo";
			this.butNiosInfo.Size = new System.Drawing.Size(84, 24);
			this.butNiosInfo.TabIndex = 12;
			this.butNiosInfo.Text = "NIOS Info";
			this.butNiosInfo.UseVisualStyleBackColor = true;
			this.butNiosInfo.Click += new System.EventHandler(this.butNiosInfo_Click);
			// 
			// butDisableMsg
			// 
			this.butDisableMsg.Location = new System.Drawing.Point(428, 6);
			this.butDisableMsg.Name = "butDisableMsg";
			this.butDisableMsg.Size = new System.Drawing.Size(84, 24);
			this.butDisableMsg.TabIndex = 13;
			this.butDisableMsg.Text = "Disable Msg";
			this.butDisableMsg.UseVisualStyleBackColor = true;
			this.butDisableMsg.Click += new System.EventHandler(this.butDisableMsg_Click);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(800, 438);
			this.Controls.Add(this.butDisableMsg);
			this.Controls.Add(this.butNiosInfo);
			this.Controls.Add(this.txtDAQFileName);
			this.Controls.Add(this.label16);
			this.Controls.Add(this.txtRXSC);
			this.Controls.Add(this.txtLocalIP);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.chkErrors);
			this.Controls.Add(this.chkLoopMode);
			this.Controls.Add(this.chkRandom_SC);
			this.Controls.Add(this.chkAutoStop);
			this.Controls.Add(this.label18);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.label12);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label15);
			this.Controls.Add(this.label13);
			this.Controls.Add(this.label17);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.txtDAQfileRate);
			this.Controls.Add(this.txtRate);
			this.Controls.Add(this.txtErrors_SC);
			this.Controls.Add(this.txtErrors);
			this.Controls.Add(this.txtDAQFileNbWord);
			this.Controls.Add(this.txtWord32_SC);
			this.Controls.Add(this.txtWord32);
			this.Controls.Add(this.butGetVersion);
			this.Controls.Add(this.butClear);
			this.Controls.Add(this.txtLog);
			this.Controls.Add(this.butStartFileDAQ);
			this.Controls.Add(this.butSendSC);
			this.Controls.Add(this.butStartSC);
			this.Controls.Add(this.butStartDAQ);
			this.Controls.Add(this.butConnect);
			this.Controls.Add(this.txtRateDivider);
			this.Controls.Add(this.txtTXSC);
			this.Controls.Add(this.txtNbWord32_SC);
			this.Controls.Add(this.txtNbWord32);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.label14);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label10);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.txtRemoteIP);
			this.Controls.Add(this.label1);
			this.Name = "MainForm";
			this.Text = "Dramedor UDP Tester";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		


	}
}
