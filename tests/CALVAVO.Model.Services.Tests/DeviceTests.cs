using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Threading;
using CALVAVO.GaldeNo;
using ControllerStandIn;
using Xunit;
using static CALVAVO.Model.Services.Tests.Rig;
using SystemInterface = System.Net.NetworkInformation.NetworkInterface;

namespace CALVAVO.Model.Services.Tests
{
	/// <summary>
	/// Firmware update and discovery against the controller stand-in.
	/// </summary>
	[Collection("controller")]
	public class DeviceTests
	{
		/// <summary>
		/// XS26Device.ValidateDeviceFirmwareCompatibility's check of the boot file's rule, then
		/// UpdateDeviceFirmware's chain with a two-sector image, its CRCs computed as the boot file
		/// reader does.
		/// </summary>
		[Fact]
		public void FirmwareUpdateFlashesTheBootFileImage()
		{
			var image = new byte[1024];
			new Random(7).NextBytes(image);
			var bootFile = new FirmwareBootFile
			{
				Version = "3.3.0", AddressStart = 0x8000, AddressEnd = 0x83FF,
				FwBinaryData = image, FwBinaryActualSize = (uint)image.Length,
				FwCRC = CrcOp.update_crc(0, image, (uint)image.Length), FwSectorCRC = CrcOp.update_crc(0, image, (uint)image.Length),
				Rules = new[] { new FirmwareCompatibilityRule { PartNumber = "220412", MicroVersion = "3.0" } }
			};
			bootFile.Rules[0].SetRuleComparison(">=");
			var progress = new ConcurrentQueue<int>();
			using (var standIn = StandIn())
			{
				Client client = Connect();
				var update = new FirmwareUpdateService();
				update.SetProgressObject(new Progress<ProgressReportArg>(p => progress.Enqueue(p.PercentageComplete)));
				Assert.True(update.SetFirmwareBootFile(bootFile));
				var compatibility = new FirmwareUpdateCompatibilityService();
				compatibility.SetRules(bootFile.Rules);
				Ok(client, compatibility, EnterConfig(), update, new ExitConfigModeService2());
				Assert.True(bootFile.Rules[0].ResultMatch);
				Assert.Equal(1, standIn.State.FirmwareUpdates);
				Assert.Equal(image, standIn.State.FlashImage);
				SpinWait.SpinUntil(() => progress.Contains(100), 5000);
				Assert.Contains(100, progress);
				client.Close();
			}
		}

		/// <summary>
		/// The loopback interface is selected as AvailableControllersVM selects a network interface.
		/// The service's own send socket binds 127.0.0.1:63754 (Mono shares ports), so the stand-in
		/// listens on 127.0.0.2, where App.config sends the requests, and broadcasts its reply.
		/// </summary>
		[Fact]
		public void DiscoveryFindsTheControllerOnLoopbackAndFlashesItsLed()
		{
			var loopback = SystemInterface.GetAllNetworkInterfaces().First(n => n.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Loopback);
			var nic = new CALVAVO.Networking2.NetworkInterface(loopback.Id);
			CALVAVO.Services.NetworkNeighborhoodDiscoveryService.UpdateNetworkInterfaceProperties(nic, loopback);
			nic.OperationalStatus = System.Net.NetworkInformation.OperationalStatus.Up;	// Linux reports lo's state as unknown
			using (var standIn = StandIn(c => { c.BindAddress = IPAddress.Parse("127.0.0.2"); c.Port = 0; c.DiscoveryPort = 63754; c.State.ControllerName = "Cell 9"; }))
			{
				var discovery = new SensorNeighborhoodDiscoveryService { SelectedNetworkInterfaces = new[] { nic } };
				discovery.IsEnabled = true;
				try
				{
					DateTime until = DateTime.UtcNow.AddSeconds(10);
					while (discovery.DiscoveredSensors.Count == 0 && DateTime.UtcNow < until)
					{
						discovery.ForceRefresh();
						Thread.Sleep(200);
					}
					DiscoveryReplyPacket found = Assert.Single(discovery.DiscoveredSensors);
					Assert.Equal("Cell 9", found.ContDiscoverInfo.deviceName);
					discovery.SendFlashLed(found.ContDiscoverInfo.macAddress.ToString().ToUpper());
					until = DateTime.UtcNow.AddSeconds(5);
					while (standIn.State.LedFlashUntil < DateTime.UtcNow && DateTime.UtcNow < until)
						Thread.Sleep(100);
					Assert.True(standIn.State.LedFlashUntil > DateTime.UtcNow);
				}
				finally
				{
					discovery.IsEnabled = false;
				}
			}
		}
	}
}
