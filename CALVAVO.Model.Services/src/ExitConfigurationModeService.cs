namespace CALVAVO.Model.Services
{
	using CALVAVO.GaldeNo;
	using CALVAVO.Device;

	/// <summary>
	/// Sends a single XCM command; success needs no extra reporting.
	/// </summary>
	public class ExitConfigurationModeService : SingleCommandService<CommandXCM>     // no callbacks required on success - nothing to report
	{
		private CommandXCM              _XCMCommand = new CommandXCM();
		public ExitConfigurationModeService()
			: base( ServiceType.CONFIGURATION_MODE_EXIT )
		{ }
	}
}
