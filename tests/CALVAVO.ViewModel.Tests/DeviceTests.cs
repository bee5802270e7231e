using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using CALVAVO.GaldeNo;
using CALVAVO.Model;
using CALVAVO.Model.Services;
using CALVAVO.ViewModel.Communication;
using Xunit;
using static CALVAVO.ViewModel.Tests.Rig;

namespace CALVAVO.ViewModel.Tests
{
	/// <summary>The controller jobs through XS26Device against the controller stand-in.</summary>
	[Collection("controller")]
	public class DeviceTests
	{
		[Fact]
		public void ConnectReadsModelInformationNetworkSettingsAndName()
		{
			using (StandIn(c => c.State.ControllerName = "Press 4"))
			{
				XS26Device device = Connect();
				Assert.Equal(12u, device.ProtocolID);
				Assert.Equal(3, device.ModelInfo.BaseModuleInformation.MasterID);
				Assert.True(device.CveLveSupported);
				Assert.Equal("127.0.0.1", device.NetworkProperties.EthernetSettings.IPAddress.Text);
				Assert.Equal("Press 4", device.NetworkProperties.EthernetSettings.ControllerName);
				Assert.Equal(ClientType.TCP, device.GaldeNoClient.Type);
				device.Close();
				Assert.Null(device.GaldeNoClient);
			}
		}

		/// <summary>
		/// The network-settings write that SendNetwork and SendConfig put in their chains carries the
		/// project's CVE/LVE. (Those chains start with a WPF dialog and can't run under Mono, so the
		/// write is taken from XS26Device and run inside configuration mode as they run it.)
		/// </summary>
		[Fact]
		public void NetworkSettingsWriteCarriesTheProjectsCveAndLve()
		{
			Project project = NewProject();
			project.EthernetProperties.EthernetSettings.CveEnabled = project.EthernetProperties.EthernetSettings.LveEnabled = true;
			using (StandIn())
			{
				XS26Device device = Connect();
				var write = (SingleCommandService)typeof(XS26Device).GetMethod("NetworkSettingsToService", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(device, new object[] { project });
				var enter = new EnterConfigurationModeService();
				enter.RequiredPassword.Value = "1901";
				Assert.True(XS26Device.ExecService(enter, device.GaldeNoClient).Success);
				Assert.True(XS26Device.ExecService(write, device.GaldeNoClient).Success);
				Assert.True(XS26Device.ExecService(new ExitConfigModeService2(), device.GaldeNoClient).Success);
				var read = device.NetworkSettingsReadProperties().ReturnValue.EthernetSettings;
				Assert.True(read.CveEnabled && read.LveEnabled);
				device.Close();
			}
		}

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
			}))
			{
				XS26Device device = Connect();
				var monitor = new FunctionalMonitor(project);
				var states = new BlockingCollection<StateChangedElementEventArgs>();
				monitor.StateChangedElement += (s, e) => { if (e.TargetElement == output) states.Add(e); };
				var ended = new BlockingCollection<ServiceCompletionInfo>();
				device.LiveModeStart(monitor, ended.Add);

				StateChangedElementEventArgs on;
				Assert.True(states.TryTake(out on, 20000));
				Assert.Equal(OperatingStateType.ON, on.TargetState);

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
				device.Close();
			}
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
