using CALVAVO.GaldeNo;
using ControllerStandIn;
using Xunit;
using static CALVAVO.Model.Services.Tests.Rig;

namespace CALVAVO.Model.Services.Tests
{
	[Collection("controller")]
	public class ConnectTests
	{
		/// <summary>The connect sequence of XS26Device: protocol ID, then the model information.</summary>
		[Fact]
		public void ReadsProtocolIdAndModelInformation()
		{
			using (var standIn = StandIn(c => { c.Device.ExpansionModules.Add(1); c.State.ConfigurationName = "Press 4"; }))
			{
				Client client = Connect();
				var protocol = new ReadProtocolIDService();
				Ok(client, protocol);
				Assert.Equal(12u, protocol.ProtocolID);
				var model = new ReadModelInformationService(protocol.ProtocolID);
				Ok(client, model);
				Assert.Equal(3, model.MasterID);
				Assert.Equal(7, model.BaseModuleInformation.FormatID);
				Assert.Single(model.ExpansionModules);
				Assert.True(model.HasEthernet);
				Assert.Equal("127.0.0.1", model.IPAddress.Text);
				Assert.Equal("02:00:00:00:00:01", model.MACAddress.ToString().ToLower().Replace('-', ':'));
				Assert.Equal("Press 4", model.ConfigurationName);
				client.Close();
			}
		}

		/// <summary>
		/// The factory picks the transport from the stream type: the plain TCP client for the
		/// upper and default types (AvailableControllersVM uses Command), TLS for the lower ones.
		/// </summary>
		[Fact]
		public void FactoryClientsReachTheControllerOverTcpAndTls()
		{
			using (var standIn = StandIn())
			{
				foreach (var instance in new[] { new TCPClientInstance("127.0.0.1", 63752, TCPStreamType.Command), new TCPClientInstance("127.0.0.1", 63752, TCPStreamType.LOWER_RAW) })
				{
					Client client = ClientInstanceFactory.CreateClientInstance(instance);
					Assert.IsType(instance.StreamType == TCPStreamType.LOWER_RAW ? typeof(TLSClient) : typeof(TCPClient), client);
					client.Open();
					var protocol = new ReadProtocolIDService();
					Ok(client, protocol);
					Assert.Equal(12u, protocol.ProtocolID);
					client.Close();
				}
			}
		}
	}
}
