using CALVAVO.GaldeNo;
using Xunit;
using static CALVAVO.Model.Services.Tests.Rig;

namespace CALVAVO.Model.Services.Tests
{
	/// <summary>
	/// The configuration download chain of XS26Device.SendConfig (which starts with a WPF dialog and
	/// can't run under Mono), reading it back, and the configuration log.
	/// </summary>
	[Collection("controller")]
	public class ConfigurationTests
	{
		[Fact]
		public void SentConfigurationIsConfirmedAndReadBackIdentical()
		{
			// The stop and gate elements are not needed here.
			Project project = StopAndGateProject(out _, out _);
			BinaryProject sent = BinaryProject.CreateFromProject(project);
			using (var standIn = StandIn())
			{
				Client client = Connect();
				var write = new ConfigWriteToControllerService();
				write.SetConfiguation(sent.ConfigurationCRC, sent.ConfigurationToByteArray(), (uint)sent.ConfigurationLength);
				write.SetNotes(sent.NotesCRC, sent.NotesToByteArray(), (uint)sent.NotesLength);
				var read = new ConfigReadFromControllerService();
				// Same order as the SendConfig chain: enter configuration mode, write, run the
				// rule checker, then read back.
				Ok(client, EnterConfig(), write, new RunRuleCheckerService(), read);
				// As SendConfig does, the confirm carries the CRCs of the configuration read back.
				var confirm = new ConfirmConfigurationService { CRCConfiguration = read.ConfigurationCRC, CRCNotes = read.NotesCRC };
				var readConfirmed = new ConfigReadFromControllerService();
				Ok(client, confirm, readConfirmed, new ExitConfigModeService2());

				// The first read came before the confirm, so only the read after it shows the
				// configuration as confirmed.
				Assert.False(read.ConfigurationConfirmed);
				BinaryProject received = BinaryProject.CreateFromService(readConfirmed, null);
				Assert.True(received.IsConfirmed);
				Assert.True(received.ValidateCRC());
				Assert.Equal(sent.ConfigurationToByteArray(), received.ConfigurationToByteArray());
				Assert.Equal(sent.NotesToByteArray(), received.NotesToByteArray());
				Project back = received.ToXml().ToProject(new XMLConfigurationReader());
				Assert.Equal(new XmlProject(project, new XMLConfigurationWriter()).CopyToString(), new XmlProject(back, new XMLConfigurationWriter()).CopyToString());
				Assert.Equal(ControllerStandIn.DeviceState.MODE_NORMAL, standIn.State.Mode);

				var log = new ReadConfigurationLogService();
				Ok(client, log);
				// Exactly one log record, carrying the CRC of the configuration just sent.
				Assert.Equal(sent.ConfigurationCRC, Assert.Single(log.LogRecords).ConfigurationCRC);
				client.Close();
			}
		}
	}
}
