using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using CALVAVO.GaldeNo;
using CALVAVO.Model;
using CALVAVO.Model.Services;
using CALVAVO.ViewModel.Communication;
using GalaSoft.MvvmLight.Messaging;
using Xunit;
using static CALVAVO.ViewModel.Tests.Rig;

namespace CALVAVO.ViewModel.Tests
{
	/// <summary>The controller jobs through XS26Device against the controller stand-in.</summary>
	[Collection("controller")]
	public class DeviceTests
	{
		/// <summary>
		/// XS26Device.Create as DeviceManagerVM calls it, over TCP (learning the controller's
		/// address) and over TLS on the same port.
		/// </summary>
		[Fact]
		public void ConnectReadsModelInformationNetworkSettingsAndName()
		{
			using (var standIn = StandIn(c => { c.State.ControllerName = "Press 4"; c.State.Address = 0x17; c.Device.ExpansionModules.Add(1); }))
			{
				XS26Device device = Connect();
				Assert.Equal(0x17, device.GaldeNoClient.DeviceAddress);
				Assert.Equal(12u, device.ProtocolID);
				Assert.Equal(3, device.ModelInfo.BaseModuleInformation.MasterID);
				Assert.Single(device.ModelInfo.ExpansionModules);
				Assert.True(device.CveLveSupported);
				Assert.Equal("127.0.0.1", device.NetworkProperties.EthernetSettings.IPAddress.Text);
				Assert.Equal("Press 4", device.NetworkProperties.EthernetSettings.ControllerName);
				Assert.Equal(ClientType.TCP, device.GaldeNoClient.Type);
				device.Close();
				Assert.Null(device.GaldeNoClient);

				Assert.NotNull(standIn.Certificate);    // made now, not inside the client's 3.5 s handshake
				device = XS26Device.Create(new TCPClientInstance("127.0.0.1", DeviceManagerVM.CONTROLLER_TCP_PORT, TCPStreamType.LOWER_RAW), new Messenger());
				Assert.IsType<TLSClient>(device.GaldeNoClient);
				Assert.Equal(12u, device.ProtocolID);
				device.Close();
			}
		}

		/// <summary>
		/// The network settings and controller name that SendNetwork and SendConfig write carry the
		/// project's values, CVE/LVE included. (Those chains start with a WPF dialog and can't run
		/// under Mono, so the writes are built as they build them and run inside configuration mode.)
		/// </summary>
		[Fact]
		public void NetworkSettingsAndNameAreWrittenFromTheProject()
		{
			Project project = NewProject();
			var settings = project.EthernetProperties.EthernetSettings;
			settings.CveEnabled = settings.LveEnabled = true;
			settings.ControllerName = "Line 3 cell";
			using (StandIn())
			{
				XS26Device device = Connect();
				var write = (SingleCommandService)typeof(XS26Device).GetMethod("NetworkSettingsToService", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(device, new object[] { project });
				var name = new WriteNetworkControllerNameService();
				name.SetControllerName(settings.ControllerName);
				var enter = new EnterConfigurationModeService();
				enter.RequiredPassword.Value = "1901";
				Assert.True(XS26Device.ExecService(enter, device.GaldeNoClient).Success);
				Assert.True(XS26Device.ExecService(write, device.GaldeNoClient).Success);
				Assert.True(XS26Device.ExecService(name, device.GaldeNoClient).Success);
				Assert.True(XS26Device.ExecService(new ExitConfigModeService2(), device.GaldeNoClient).Success);
				var read = device.NetworkSettingsReadProperties().ReturnValue.EthernetSettings;
				Assert.True(read.CveEnabled && read.LveEnabled);
				Assert.Equal(settings.IPAddress.Text, read.IPAddress.Text);
				Assert.Equal("Line 3 cell", device.ReadControllerName().ReturnValue);
				device.Close();
			}
		}

		/// <summary>The send dialog's summary shows who configured the configuration it sends, its CRC and the controller's MAC address.</summary>
		[Fact]
		public void SendSummaryShowsTheConfigurationCrcAndMac()
		{
			using (StandIn())
			{
				XS26Device device = Connect();
				Project project = NewProject();
				project.ProjectProperties.Author.Value = "J. Smith";
				var vm = new Dialogs.SendConfigurationVM(project, device);
				Assert.Equal(string.Format("{0:X}h", BinaryProject.CreateFromProject(project).ConfigurationCRC), vm.ConfigurationCRC);
				Assert.Equal("J. Smith", vm.ConfiguredBy);
				Assert.Equal(device.ReadMacAddress().ReturnValue.ToString(), vm.MacID);
				device.Close();
			}
		}

		static T Next<T>(BlockingCollection<T> events, Func<T, bool> match)
		{
			DateTime until = DateTime.UtcNow.AddSeconds(20);
			T e;
			while (events.TryTake(out e, until - DateTime.UtcNow > TimeSpan.Zero ? until - DateTime.UtcNow : TimeSpan.Zero))
			{
				if (match(e))
					return e;
			}
			throw new TimeoutException("no matching " + typeof(T).Name);
		}

		/// <summary>
		/// Live mode: element, terminal and lockout-log states from the status frames, polled every
		/// 100 ms over the network, until the link drops.
		/// </summary>
		[Fact]
		public void LiveModeReportsElementStatesAndALostLink()
		{
			Project project = NewProject();
			var output = project.SafetyOutputs[0];
			int bit = project.BitIndexes.GetBitIndexViaElement(output);
			using (var standIn = StandIn(c =>
			{
				c.State.BitArrays[0][bit / 8] |= (byte)(1 << (bit % 8));	// control
				c.State.BitArrays[1][bit / 8] |= (byte)(1 << (bit % 8));	// live
				c.State.Terminals[0] = 0x01;								// base module terminal 0 on
				c.State.LockoutLog.Add(new ControllerStandIn.FaultRecord { FaultNumber = 3, InstanceId = 0x02, ObjectIndex = 1, AdvancedCode = 0x0012, Text = "IN2", ModuleIndex = 1 });
				c.Log = new System.IO.StringWriter();
			}))
			{
				XS26Device device = Connect();
				var monitor = new FunctionalMonitor(project);
				var states = new BlockingCollection<StateChangedElementEventArgs>();
				var terminals = new BlockingCollection<StateChangedTerminalsEventArgs>();
				var lockouts = new BlockingCollection<StateChangedLockoutLogRecordsEventArgs>();
				monitor.StateChangedElement += (s, e) => { if (e.TargetElement == output) states.Add(e); };
				monitor.StateChangedTerminals += (s, e) => terminals.Add(e);
				monitor.StateChangedLockoutLogRecords += (s, e) => lockouts.Add(e);
				var ended = new BlockingCollection<ServiceCompletionInfo>();
				device.LiveModeStart(monitor, ended.Add);

				Assert.Equal(OperatingStateType.ON, Next(states, e => true).TargetState);
				// The output's terminals follow its control bit; a terminal that is on but used by
				// no element is a fault.
				var terminalStates = Next(terminals, e => e.Module == project.Modules[0] && e.TerminalStates.Count > 2).TerminalStates;
				Assert.Equal(TrackerStateType.FAULT, terminalStates.Single(t => t.Terminal.NumericID == 0).State);
				Assert.Equal(TrackerStateType.INPUT_INACTIVE, terminalStates.Single(t => t.Terminal.NumericID == 1).State);
				var lockout = Next(lockouts, e => e.LockoutLogRecords.Count > 0).LockoutLogRecords.Single();
				Assert.Equal(FaultLogRecord.GeneralErrorCodeType.INPUT, lockout.GeneralErrorCode);
				Assert.Equal("M1:IN2", lockout.InstanceID);
				int Frames() { lock (standIn.Log) return standIn.Log.ToString().Split('\n').Count(l => l.Contains(": DSBE2")); }
				int before = Frames();
				Thread.Sleep(1000);
				Assert.InRange(Frames() - before, 5, 15);

				// The link drops: live mode ends with an error that DeviceManagerVM shows.
				standIn.Stop();
				ServiceCompletionInfo info;
				Assert.True(ended.TryTake(out info, 30000));
				Assert.True(info.IsError);
				device.LiveModeEnd();
				Assert.Null(device.LiveMonitorService);
			}
		}

		[Fact]
		public void FaultLogIsReadAndClearedAndConfigurationLogRead()
		{
			using (var standIn = StandIn(c => c.State.ConfigLog.Add(new ControllerStandIn.ConfigLogRecord { Date = "01/02/2026", Time = "10:00", User = 1, Name = "Press 4", Crc = 0x1234 })))
			{
				XS26Device device = Connect();
				var faults = device.FaultLogRead();
				Assert.True(faults.Success);
				Assert.Equal(new ushort[] { 1, 2 }, faults.ReturnValue.Select(r => r.FaultNumber));
				Assert.Equal("4.4.3.5.3.B0", faults.ReturnValue.First().FullyEncodedError);
				Assert.True(device.FaultLogClear().Success);
				Assert.Empty(device.FaultLogRead().ReturnValue);
				Assert.Equal(0x1234u, Assert.Single(device.ConfigLogRead().ReturnValue).ConfigurationCRC);
				device.Close();
			}
		}

		[Fact]
		public void LedFlashes()
		{
			using (var standIn = StandIn())
			{
				XS26Device device = Connect();
				DateTime sent = DateTime.UtcNow;
				Assert.True(device.FlashControllerLed().Success);
				Assert.True(standIn.State.LedFlashUntil >= sent);
				device.Close();
			}
		}

		[Fact]
		public void SystemResetIsAccepted()
		{
			using (var standIn = StandIn())
			{
				XS26Device device = Connect();
				DateTime booted = standIn.State.BootTime;
				Assert.True(device.ResetSystem(MicrosResetType.SHOW_STARTUP_SCREEN).Success);
				Assert.True(standIn.State.BootTime > booted);
			}
		}

		[Fact]
		public void IsdChainIsRead()
		{
			using (StandIn(c => c.State.IsdChains[2] = new System.Collections.Generic.List<byte> { 1, 2, 1 }))
			{
				XS26Device device = Connect();
				var chain = device.ReadIsdChainInfo2(2);
				Assert.True(chain.Success);
				Assert.Equal(new[] { 1, 2, 1 }, chain.ReturnValue.IsdTypes.Take(3));
				Assert.Equal(new[] { 1, 2, 1, 0 }, device.ReadIsdChainInfo(2).ReturnValue.IsdTypes.Take(4));
				device.Close();
			}
		}

		/// <summary>
		/// A network password edited into one that another user holds is refused, and the one
		/// accepted before it is not kept for OK to write.
		/// </summary>
		[Fact]
		public void NetworkPasswordTakenByAnotherUserIsNotKept()
		{
			var flexBlock = new Device.FlexBlock1 { PswdBytesUser2 = Device.FlexBlock1.CalculateHashHex("Second2#"), PswdBytesUser3 = Device.FlexBlock1.CalculateHashHex("Third3#x") };
			var vm = new Dialogs.NetworkPasswordSetVM(1, flexBlock);
			Assert.Equal(Dialogs.InputPasswordFaultCode.Success, vm.ValidatePassword("First1#a"));
			Assert.Equal(Dialogs.InputPasswordFaultCode.DuplicatedPasswordDetected, vm.ValidatePassword("Second2#"));
			Assert.Equal("", vm.UserPassword);
		}

		[Fact]
		public void SerialNumberForPasswordRecoveryIsRead()
		{
			using (StandIn())
			{
				XS26Device device = Connect();
				Assert.Equal(123456u, device.ReadSerialNumber().ReturnValue);
				device.Close();
			}
		}
	}
}
