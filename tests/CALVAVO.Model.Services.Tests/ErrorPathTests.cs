using System;
using CALVAVO.GaldeNo;
using Xunit;
using static CALVAVO.Model.Services.Tests.Rig;

namespace CALVAVO.Model.Services.Tests
{
	/// <summary>
	/// How a service ends when the controller refuses it or goes away.
	/// </summary>
	[Collection("controller")]
	public class ErrorPathTests
	{
		[Fact]
		public void WrongPasswordIsRefusedAndLeavesTheModeAlone()
		{
			using (var standIn = StandIn())
			{
				Client client = Connect();
				ServiceCompletionInfo info = Run(client, EnterConfig("0000"), new ExitConfigModeService2());
				// CFG exempts the wrong-password code, so the service waits for a mode that never comes.
				Assert.Equal(ServiceType.CONFIGURATION_MODE_ENTER, info.ServiceType);
				Assert.Equal(ServiceCompletionType.FAILED_ENTER_CONFIGURATION_MODE_TIMEOUT, info.CompletionType);
				Assert.Equal(ControllerStandIn.DeviceState.MODE_NORMAL, standIn.State.Mode);

				var read = new ReadPasswordSettingsService();
				read.RequiredPassword.Value = "0000";
				info = Run(client, read);
				Assert.Equal(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, info.CompletionType);
				client.Close();
			}
		}

		/// <summary>A rule check with no configuration stored finds a violation.</summary>
		[Fact]
		public void RuleCheckViolationFailsTheCheck()
		{
			using (var standIn = StandIn())
			{
				Client client = Connect();
				var check = new RunRuleCheckerService();
				Assert.False(check.CompletionInfo.IsError || check.CompletionInfo.IsCompleted);
				ServiceCompletionInfo info = Run(client, EnterConfig(), check);
				Assert.Equal(ServiceCompletionType.FAILED_RULE_CHECK_VIOLATION, info.CompletionType);
				Assert.True(check.RuleViolationDetected);
				Assert.Equal(1, check.ErrorID);
				Ok(client, new ExitConfigModeService2());
				client.Close();
			}
		}
	}
}
