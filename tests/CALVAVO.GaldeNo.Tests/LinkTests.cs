using System.Net;
using System.Net.Sockets;
using System.Threading;
using CALVAVO.Device;
using ControllerStandIn;
using Xunit;
using static CALVAVO.GaldeNo.Tests.Link;

namespace CALVAVO.GaldeNo.Tests
{
	/// <summary>
	/// Opening each transport against the controller stand-in, and the error paths of the link.
	/// </summary>
	[Collection("controller")]
	public class LinkTests
	{
		const string SerialLink = "/dev/ttyUSB47";

		/// <summary>
		/// Open pings the wildcard address and learns the device's own address from the reply;
		/// then the connect sequence reads the protocol and the model.
		/// </summary>
		[Fact]
		public void TcpOpenLearnsTheAddressAndReadsTheModel()
		{
			using (var standIn = StandIn(c => c.State.Address = 0x17))
			{
				Client client = OpenTcp();
				Assert.Equal(0x17, client.DeviceAddress);
				Assert.Equal(12u, Ok(client, new CommandPPI()).ProtocolID);
				var mdl = Ok(client, new CommandMDL2());
				Assert.Equal(220412u, mdl.FirmwarePartNumber);
				Assert.Equal(0, mdl.DetectedExpansionModules);
				ModuleInformation model = mdl.BaseModuleInformation;
				Assert.Equal(7, model.FormatID);
				Assert.Equal(12u, model.ProtocolID);
				Assert.Equal("3.2.10", model.MicroAVersion.MajorVersion + "." + model.MicroAVersion.MinorVersion + "." + model.MicroAVersion.BuildCode);
				client.Close();
				Assert.False(client.IsOpen);
			}
		}

		[Fact]
		public void TlsClientExchangesFramesInsideTls()
		{
			using (var standIn = StandIn())
			{
				Assert.NotNull(standIn.Certificate);    // made now, not inside the client's 3.5 s handshake
				Client client = Open(new TLSClient(), new TCPClientInstance("127.0.0.1", 63752, TCPStreamType.LOWER_RAW));
				Assert.Equal(0x01, client.DeviceAddress);
				Assert.Equal(12u, Ok(client, new CommandPPI()).ProtocolID);
				client.Close();
				Assert.False(client.IsOpen);
			}
		}

		/// <summary>
		/// Runs in a test host that preloads the stand-in's pty modem shim (see the csproj).
		/// </summary>
		[Fact]
		public void UsbClientExchangesFramesOverTheSerialSide()
		{
			using (var standIn = StandIn(c => { c.Port = 0; c.SerialPath = SerialLink; c.State.Address = 0x09; }))
			{
				Client client = Open(new USBClient(), new SerialPortInstance("USB", SerialLink));
				Assert.Equal(0x09, client.DeviceAddress);
				Assert.Equal(12u, Ok(client, new CommandPPI()).ProtocolID);
				Assert.Equal(ControlModeType.NORMAL, Ok(client, new CommandDSBE2()).ControlMode);    // a 214-byte reply
				client.Close();
				Assert.False(client.IsOpen);
			}
		}

		/// <summary>
		/// A reply is checked before it is parsed: its total length, checksum, address and
		/// declared length. The frames are the stand-in's real reply, then altered.
		/// </summary>
		[Fact]
		public void MalformedRepliesAreRejected()
		{
			var ppi = new CommandPPI();
			ppi.CreateCommand(0x01);
			byte[] reply = new Controller().Process(ppi.TXBuffer, (int)ppi.TXBufferSize);
			Assert.Equal(ResultCode.OK, ppi.SetRXFrame(reply, (ushort)reply.Length));

			byte[] frame = (byte[])reply.Clone();
			frame[7] ^= 0x01;                                            // a data byte, checksum unchanged
			Assert.Equal(ResultCode.COMMAND_RESPONSE_CHECKSUM_INVALID_LOW_BYTE, ppi.SetRXFrame(frame, (ushort)frame.Length));
			Assert.Equal(ResultCode.COMMAND_RESPONSE_UNDERSIZE, ppi.SetRXFrame(reply, (ushort)(reply.Length - 1)));

			frame = (byte[])reply.Clone();
			frame[3] = 5;                                                // declared length 5 of 6 bytes
			Checksum(frame);
			Assert.Equal(ResultCode.COMMAND_RESPONSE_DATA_UNDERSIZE, ppi.SetRXFrame(frame, (ushort)frame.Length));

			frame = (byte[])reply.Clone();
			frame[1] = 0x02;                                             // another device
			Checksum(frame);
			Assert.Equal(ResultCode.COMMAND_RESPONSE_DEVICE_ADDRESS_MISMATCH, ppi.SetRXFrame(frame, (ushort)frame.Length));
		}

		static void Checksum(byte[] frame)
		{
			ushort sum = Controller.Checksum(frame, frame.Length - 2);
			frame[frame.Length - 2] = (byte)sum;
			frame[frame.Length - 1] = (byte)(sum >> 8);
		}

		/// <summary>
		/// A non-zero success code fails the command, except a wrong password on CFG, which is
		/// reported through the command's success code with the mode unchanged.
		/// </summary>
		[Fact]
		public void SuccessCodeErrorsAndAWrongConfigurationPassword()
		{
			using (var standIn = StandIn())
			{
				Client client = OpenTcp();
				var wdc = new CommandWDC { ConfigurationSize = 64, ConfigurationPageCount = 1 };
				Assert.Equal(ResultCode.COMMAND_RESPONSE_SUCCESS_CODE_ERROR, Send(client, wdc));
				Assert.Equal(SuccessCodeType.ERROR_CONFIGURATION_MODE_EXPECTED, wdc.SuccessCode.Type);

				var cfg = new CommandCFG();
				cfg.RequiredPassword.Value = "0000";
				Assert.Equal(ResultCode.OK, Send(client, cfg));
				Assert.Equal(SuccessCodeType.ERROR_PASSWORD_INCORRECT, cfg.SuccessCode.Type);
				Assert.Equal(ControlModeType.NORMAL, cfg.ControlMode);
				lock (standIn.State)
				{
					Assert.Equal(DeviceState.MODE_NORMAL, standIn.State.Mode);
				}
				client.Close();
			}
		}

		[Fact]
		public void LosingTheControllerAbortsTheConnection()
		{
			Client client;
			var aborted = new ManualResetEventSlim();
			ResultCode abortCode = ResultCode.OK;
			using (var standIn = StandIn())
			{
				client = OpenTcp();
				client.ConnectionAborted += (s, e) => { abortCode = e.ResultCode; aborted.Set(); };
				Ok(client, new CommandPPI());
			}
			client.SendCommand(new CommandPPI());
			Assert.True(aborted.Wait(10000), "no abort");
			Assert.Equal(ResultCode.CONNECTION_LOST_FROM_CONTROLLER, abortCode);
			Assert.False(client.IsOpen);
			Assert.Equal(ResultCode.CLIENT_SEND_WHEN_DISCONNECTED, client.SendCommand(new CommandPPI()));

			// The port is held without listening, so the connect is refused: Open reports it.
			using (var held = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
			{
				held.Bind(new IPEndPoint(IPAddress.Loopback, 63752));
				client = new TCPClient { Instance = new TCPClientInstance("127.0.0.1", 63752, TCPStreamType.UPPER_ENCRYPT) };
				Assert.Equal(ResultCode.TCP_OPEN_FAILED, client.Open());
				Assert.False(client.IsOpen);
			}
		}

		/// <summary>
		/// A reply that never comes ends the command with CommandTimedOut (the services stop on it
		/// while the link is still open), then the link is closed so that a late reply can't be
		/// taken for the next command's.
		/// </summary>
		[Fact]
		public void AnUnansweredCommandTimesOut()
		{
			using (var standIn = StandIn())
			{
				Client client = OpenTcp();
				lock (standIn.State)
				{
					standIn.State.Address = 0x22;        // the stand-in ignores frames for address 1 now
				}
				Assert.Equal(ResultCode.FAILED_COMMAND_TIMED_OUT, Send(client, new CommandPPI()));
				Assert.True(SpinWait.SpinUntil(() => !client.IsOpen, 2000));
			}
		}
	}
}
