using CALVAVO.Device;
using CALVAVO.GaldeNo;
using Xunit;
using static CALVAVO.Model.Services.Tests.Rig;

namespace CALVAVO.Model.Services.Tests
{
	/// <summary>
	/// Passwords and flex blocks, each written inside configuration mode as XS26Device's chains
	/// do, then read back (network settings and the controller name are tested through XS26Device
	/// in the view-model tests).
	/// </summary>
	[Collection("controller")]
	public class SettingsTests
	{
		[Fact]
		public void PasswordsAreWrittenThenRead()
		{
			using (var standIn = StandIn())
			{
				Client client = Connect();
				var write = new WritePasswordSettingsService();
				write.RequiredPassword.Value = Rig.Password;
				write.User1.Password.Value = "4321";
				write.User2.Password.Value = "2222";
				write.User2.AllowViewConfiguration = true;
				write.User3.Password.Value = "3333";
				write.User3.AllowChangeNetworkSettings = true;
				Ok(client, EnterConfig(), write, new ExitConfigModeService2());

				var read = new ReadPasswordSettingsService();
				read.RequiredPassword.Value = "4321";
				Ok(client, read);
				Assert.Equal("4321", read.User1.Password.Value);
				Assert.Equal("2222", read.User2.Password.Value);
				Assert.True(read.User2.AllowViewConfiguration);
				Assert.False(read.User2.AllowChangeConfiguration);
				Assert.True(read.User3.AllowChangeNetworkSettings);
				Assert.Equal(3, read.GetUser("3333"));
				Assert.True(read.CanViewConfig("2222"));
				Assert.False(read.CanChangeConfig("2222"));
				client.Close();
			}
		}

		/// <summary>
		/// The network passwords go to the controller as hashes in flex block 1 (as the network
		/// password manager writes them); a login with one of them names its user.
		/// </summary>
		[Fact]
		public void FlexBlockIsWrittenThenReadAndItsPasswordLogsIn()
		{
			using (var standIn = StandIn())
			{
				Client client = Connect();
				var block = new FlexBlock1();
				block.MakeDefaultFlexBlock1Buffer();
				block.PswdBytesUser2 = FlexBlock1.CalculateHashHex("net-two");
				block.WriteBuffer();
				block.Update_CRC();
				block.WriteCrcOnly();
				var info = new FlexBlockInfo();
				info.SetInfoFromFlexBlock1(block);
				var write = new WriteFlexBlockService();
				write.SetFlexBlock(info, block.BlockData, FlexBlock1.FLEX_BLOCK_1_SIZE);
				Ok(client, EnterConfig(), write, new ExitConfigModeService2());

				var read = new ReadFlexBlockService();
				Ok(client, read);
				FlexBlock1 back = read.GetFlexBlock1();
				Assert.True(back.Validate());
				Assert.Equal(block.CRC, back.CRC);
				Assert.Equal(FlexBlock1.CalculateHashHex("net-two"), back.PswdBytesUser2);

				var login = new NetworkLoginService(NetworkLoginMode.qLogin_enterPassword, FlexBlock1.CalculateHashHex("net-two"));
				Ok(client, login);
				Assert.Equal(AUTH_USER.USER2, login.GetAuthorizedUser());
				client.Close();
			}
		}
	}
}
