using System.Linq;
using System.Text;
using CALVAVO.Device;
using CALVAVO.Model;
using ControllerStandIn;
using Xunit;
using static CALVAVO.GaldeNo.Tests.Link;

namespace CALVAVO.GaldeNo.Tests
{
	/// <summary>
	/// One exchange sequence per command group, over TCP against the controller stand-in.
	/// </summary>
	[Collection("controller")]
	public class CommandTests
	{
		[Fact]
		public void ConfigurationIsWrittenConfirmedAndReadBack()
		{
			byte[] configuration = Enumerable.Range(0, 100).Select(i => (byte)(i * 7)).ToArray();
			using (var standIn = StandIn())
			{
				Client client = OpenTcp();
				EnterConfigurationMode(client);
				Ok(client, new CommandWDC { CRC = 0x1234ABCD, ConfigurationSize = 100, ConfigurationPageCount = 2, FormatID = 7 });
				for (ushort page = 0; page < 2; page++)
				{
					var wda = new CommandWDA();
					wda.SetPageData(page, configuration, page * 64u, (ushort)(page == 0 ? 64 : 36));
					Ok(client, wda);
				}
				Ok(client, new CommandCFM { CRCConfiguration = 0x1234ABCD });
				Assert.Equal(1, Ok(client, new CommandXCM()).IsExitConfigCompleted());

				var rdc = Ok(client, new CommandRDC());
				Assert.Equal(0x1234ABCDu, rdc.CRC);
				Assert.Equal(100u, rdc.ConfigurationSize);
				Assert.Equal(2, rdc.ConfigurationPageCount);
				Assert.True(rdc.ConfigurationConfirmed);
				var rda = new CommandRDA { TargetPageNumber = 1 };
				Ok(client, rda);
				Assert.Equal(configuration.Skip(64), rda.PageData.Take(rda.PageDataSize));
				Assert.Equal(ControlModeType.NORMAL, Ok(client, new CommandDSD()).ControlMode);
				client.Close();
			}
		}

		[Fact]
		public void FaultLockoutAndConfigurationLogsAreReadAndTheFaultLogCleared()
		{
			using (var standIn = StandIn())
			{
				lock (standIn.State)
				{
					standIn.State.LockoutLog.Add(new FaultRecord { FaultNumber = 3, InstanceId = 0x02, ObjectIndex = 1, AdvancedCode = 0x0012, Text = "IN2", ModuleIndex = 1 });
					standIn.State.ConfigLog.Add(new ConfigLogRecord { Date = "2024-05-01", Time = "10:20:30", User = 2, Name = "Press 4", Crc = 0xCAFE });
				}
				Client client = OpenTcp();
				Assert.Equal(2, Ok(client, new CommandGFL()).TotalLogRecords);
				FaultLogRecord fault = Ok(client, new CommandDFL { LogIndex = 0 }).LogRecord;
				Assert.Equal("4.4.3.5.3.B0", fault.FullyEncodedError);
				Assert.Equal(12, fault.SecondsSinceBoot.TotalSeconds);
				Ok(client, new CommandCFL());
				Assert.Equal(0, Ok(client, new CommandGFL()).TotalLogRecords);

				Assert.Equal(1, Ok(client, new CommandGLL()).TotalLogRecords);
				FaultLogRecord lockout = Ok(client, new CommandDLL { LogIndex = 0 }).LogRecord;
				Assert.Equal(FaultLogRecord.GeneralErrorCodeType.INPUT, lockout.GeneralErrorCode);
				Assert.Equal("M1:IN2", lockout.InstanceID);

				Assert.Equal(1, Ok(client, new CommandGCL()).TotalLogRecords);
				ConfigurationLogRecord entry = Ok(client, new CommandDCL { LogIndex = 0 }).LogRecord;
				Assert.Equal("2024-05-01 10:20:30 Press 4", entry.ConfigurationDate + " " + entry.ConfigurationTime + " " + entry.ConfiguationName);
				Assert.Equal(2, entry.ConfigurationUserNumber);
				Assert.Equal(0xCAFEu, entry.ConfigurationCRC);
				client.Close();
			}
		}

		[Fact]
		public void LiveStatusShowsTheModeAndBitArrays()
		{
			using (var standIn = StandIn())
			{
				lock (standIn.State)
				{
					standIn.State.Mode = DeviceState.MODE_LOCKOUT;
					standIn.State.BitArrays[1][0] = 0x05;
					standIn.State.BitArrays[5][31] = 0x80;
					standIn.State.StatusBits[3] = 0x11;
				}
				Client client = OpenTcp();
				var dsbe = Ok(client, new CommandDSBE2());
				Assert.Equal(ControlModeType.SYSTEM_LOCKOUT, dsbe.ControlMode);
				Assert.Equal(0x05, dsbe.BitArrayLive[0]);
				Assert.Equal(0x11, dsbe.BitArrayStatus[3]);
				Assert.Equal(0x80, dsbe.BitArrayAlternate3[31]);
				Assert.Equal(ControlModeType.SYSTEM_LOCKOUT, Ok(client, new CommandDSD()).ControlMode);
				client.Close();
			}
		}

		[Fact]
		public void IsdChainInformationIsRead()
		{
			using (var standIn = StandIn())
			{
				lock (standIn.State)
				{
					standIn.State.IsdChains[1] = new System.Collections.Generic.List<byte> { 3, 7 };
				}
				Client client = OpenTcp();
				var risd = Ok(client, new CommandRISD());
				Assert.Equal(2u, risd.IsdChannelInfoChannel1.Count);
				Assert.Equal(3u, risd.IsdChannelInfoChannel1.OnOffStatus);
				Assert.Equal(0u, risd.IsdChannelInfoChannel2.Count);
				var riso = Ok(client, new CommandRISO { Channel = 1 });
				Assert.Equal(1, riso.ChannelIndex);
				Assert.Equal(new[] { 3, 7 }, riso.Types.Take(riso.Count));
				client.Close();
			}
		}

		[Fact]
		public void NetworkSettingsAndControllerNameAreWrittenAndReadBack()
		{
			using (var standIn = StandIn())
			{
				Client client = OpenTcp();
				EnterConfigurationMode(client);
				var wrn = new CommandWRN2 { EthernetEnabled = true, LinkOption = CALVAVO.Networking.LinkOptionType.FULL_DUPLEX_100_MBPS, NetworkTimeoutMilliseconds = 5000 };
				wrn.IPAddress.Text = "10.1.2.3";
				wrn.NetworkMask.Text = "255.255.0.0";
				Ok(client, wrn);
				var wcna = new CommandWCNA();
				Assert.True(wcna.SetControllerName("Press 4"));
				Ok(client, wcna);
				Ok(client, new CommandXCM());

				var rdn = Ok(client, new CommandRDN2());
				Assert.Equal("10.1.2.3", rdn.IPAddress.Text);
				Assert.Equal("255.255.0.0", rdn.NetworkMask.Text);
				Assert.Equal(CALVAVO.Networking.LinkOptionType.FULL_DUPLEX_100_MBPS, rdn.LinkOption);
				Assert.Equal(5000, rdn.NetworkTimeoutMilliseconds);
				Assert.True(rdn.EthernetEnabled);
				Assert.Equal("Press 4", Ok(client, new CommandRCNA()).ControllerName);
				client.Close();
			}
		}

		[Fact]
		public void UserPasswordsAreWrittenAndReadBack()
		{
			using (var standIn = StandIn())
			{
				Client client = OpenTcp();
				EnterConfigurationMode(client);
				var wps = new CommandWPS { RequiredPassword = new Password(UserPassword) };
				wps.User1.Password.Value = "4321";
				wps.User2.Password.Value = "2222";
				wps.User2.AllowViewConfiguration = true;
				Ok(client, wps);
				Ok(client, new CommandXCM());

				var rps = new CommandRPS();
				rps.RequiredPassword.Value = "4321";
				Ok(client, rps);
				Assert.Equal("4321", rps.User1.Password.Value);
				Assert.Equal("2222", rps.User2.Password.Value);
				Assert.True(rps.User2.AllowViewConfiguration);
				Assert.False(rps.User2.AllowChangeConfiguration);
				client.Close();
			}
		}

		/// <summary>
		/// Network passwords live in flex block 1 (CRC, then a 32-byte hash per user); the network
		/// login checks a hash against it.
		/// </summary>
		[Fact]
		public void FlexBlockIsWrittenReadAndUsedForTheNetworkLogin()
		{
			byte[] hash = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();
			byte[] block = new byte[100];
			hash.CopyTo(block, 4);
			using (var standIn = StandIn())
			{
				Client client = OpenTcp();
				EnterConfigurationMode(client);
				var wfi = new CommandWFI();
				wfi.SetFlexBlockInfo(new FlexBlockInfo { BlockId = 1, Crc = 0xBEEF, Size = 100, PageCnt = 2 });
				Assert.Equal(0, Ok(client, wfi).GetSuccessCode());
				for (ushort page = 0; page < 2; page++)
				{
					var wfd = new CommandWFD();
					wfd.SetPageData(page, block, page * 64u, (ushort)(page == 0 ? 64 : 36));
					Assert.Equal(page == 0 ? 1 : 0, Ok(client, wfd).IsWriteCompleted());
				}
				Ok(client, new CommandXCM());

				var rfi = new CommandRFI();
				rfi.SetFlexBlockNumToRead(1);
				FlexBlockInfo info = Ok(client, rfi).GetFlexBlockInfo();
				Assert.Equal(0xBEEFu, info.Crc);
				Assert.Equal(100u, info.Size);
				Assert.Equal(2, info.PageCnt);
				var rfd = new CommandRFD { TargetPageNumber = 0 };
				rfd.SetFlexBlockInfo(info);
				Assert.Equal(block.Take(64), Ok(client, rfd).GetDataBytes());

				var auth = new CommandAUTH();
				auth.SetPasswordHash(hash);
				Ok(client, auth);
				Assert.Equal(1, auth.AuthorizedUser);
				Assert.Equal(1, auth.CanChangeConfig);
				auth.SetPasswordHash(Encoding.ASCII.GetBytes("not the hash"));
				Ok(client, auth);
				Assert.Equal(0, auth.AuthorizedUser);
				client.Close();
			}
		}

		[Fact]
		public void FirmwareIsCheckedFlashedAndVerified()
		{
			byte[] image = Enumerable.Range(0, 512).Select(i => (byte)(i ^ 0x5A)).ToArray();
			uint crc = Controller.Crc32(0, image);
			using (var standIn = StandIn())
			{
				Client client = OpenTcp();
				var rule = new FirmwareCompatibilityRule { PartNumber = "220412", MicroVersion = "3.0" };
				rule.SetRuleComparison(">=");
				var compat = new CommandFWCompatibilityCheck();
				compat.SetRule(rule);
				Ok(client, compat);
				Assert.True(rule.ResultMatch);

				EnterConfigurationMode(client);
				Assert.Equal(220412u, Ok(client, new CommandUpdateFW()).Signature);
				Ok(client, new CommandWriteExtFlashBounds(0, 511, crc));
				var write = new CommandWriteExtFlash();
				write.SetCommandParameters(0, image, 0);
				Ok(client, write);
				var check = new CommandCheckExtFlashCRC();
				check.SetCrcType(CommandCheckExtFlashCRC.CrcTypes.Update);
				Ok(client, check);
				Assert.True(check.IsCrcSuccess());
				Assert.Equal(crc, check.CrcUpdate);
				Ok(client, new CommandExitProgramMode());
				lock (standIn.State)
				{
					Assert.Equal(1, standIn.State.FirmwareUpdates);
				}
				client.Close();
			}
		}
	}
}
