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
	/// The USB transport against the controller stand-in (TCP and TLS are opened through
	/// XS26Device in the view-model tests), and the error paths of the link.
	/// </summary>
	[Collection("controller")]
	public class LinkTests
	{
		const string SerialLink = "/dev/ttyUSB47";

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
		/// A non-zero success code fails the command (a wrong password on CFG, which is exempt, is
		/// tested through the configuration-mode service).
		/// </summary>
		[Fact]
		public void ASuccessCodeErrorFailsTheCommand()
		{
			using (var standIn = StandIn())
			{
				Client client = OpenTcp();
				var wdc = new CommandWDC { ConfigurationSize = 64, ConfigurationPageCount = 1 };
				Assert.Equal(ResultCode.COMMAND_RESPONSE_SUCCESS_CODE_ERROR, Send(client, wdc));
				Assert.Equal(SuccessCodeType.ERROR_CONFIGURATION_MODE_EXPECTED, wdc.SuccessCode.Type);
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

			// The port given is the one dialled.
			using (var standIn = StandIn(c => c.Port = 0))
				Open(new TCPClient(), new TCPClientInstance("127.0.0.1", standIn.Port, TCPStreamType.UPPER_ENCRYPT)).Close();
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
