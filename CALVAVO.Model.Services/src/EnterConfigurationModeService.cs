/*
 * Puts a controller into configuration mode by sending a CFG command and, if the reply shows it is
 * not yet in that mode, resending it on a one-shot timer until it is or a time budget runs out.
 * The budget is the controller's reported MsecToConfigurationMode plus a fixed margin, and
 * progress is reported against it. Replies arrive in OnCommandCompleted, the timer handler only
 * resends, and StopService disables the timer so no resend follows a stop.
 */
namespace CALVAVO.Model.Services
{
	using System;
	using System.Timers;
	using CALVAVO.GaldeNo;
	using CALVAVO.Device;

	public class EnterConfigurationModeService : ControllerServiceWithProgress
	{

		public enum StateType
		{
			ENTERING_CONFIGURATION_MODE,
			WAITING_TO_COMPLETE,
		}

		/// <summary>
		/// Each tick adds this amount to the waited count regardless of how long the CFG round trip
		/// took, so real elapsed time exceeds the counted time.
		/// </summary>
		public static readonly uint WAIT_FOR_CONFIGURATION_MODE_POLLING_MSEC = 200;
		public static readonly uint WAIT_FOR_CONFIGURAITON_MODE_MARGIN_MSEC = 1000;

		private CommandCFG             _CFGCommand = new CommandCFG();
		/// <summary>
		/// System.Timers.Timer raises Elapsed on a thread-pool thread, so resends come from a
		/// different thread than the one that started the service.
		/// </summary>
		private Timer                  _WaitForConfigTimer = new Timer();
		private uint                   _TotalMilliSecondsToWait = 0;
		private uint                   _TotalMilliSecondsWaited = 0;

		private StateType _State = StateType.ENTERING_CONFIGURATION_MODE;

		public EnterConfigurationModeService() : base( ServiceType.CONFIGURATION_MODE_ENTER )
		{
			_WaitForConfigTimer.Enabled = false;
			// One-shot: the timer is re-armed only after a CFG reply, so only one CFG is
			// outstanding at a time.
			_WaitForConfigTimer.AutoReset = false;

			_WaitForConfigTimer.Interval = WAIT_FOR_CONFIGURATION_MODE_POLLING_MSEC;
			_WaitForConfigTimer.Elapsed += new ElapsedEventHandler( EventHandlerWaitForConfigTimerElapsed );
		}

		public override ResultCode StartService( Client clientInstance )
		{
			FireEvent_ServiceTaskinfo( ServiceType.CONFIGURATION_MODE_ENTER, ServiceSubTaskType.CONNECTING_TO_CONTROLLER );     // for GUI display
			ResultCode resultCode = base.StartService( clientInstance );

			if ( resultCode != ResultCode.Success )
			{
				return resultCode;
			}

			_State = StateType.ENTERING_CONFIGURATION_MODE;

			FireEvent_ServiceTaskinfo( ServiceType.CONFIGURATION_MODE_ENTER, ServiceSubTaskType.CONFIGURATION_MODE_ENTER );          // for GUI display
			resultCode = SendServiceCommand( _CFGCommand );

			if ( resultCode != ResultCode.Success )
			{
				StopService( ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, this.PendingCommand );
				FireEvent_ServiceFinished();
				return resultCode;
			}

			return ResultCode.Success;
		}

		public override void StopService( ServiceCompletionType completionType, ResultCode resultCode = ResultCode.Success, CommandBase command = null )
		{
			_WaitForConfigTimer.Enabled = false;
			base.StopService( completionType, resultCode, command );
		}

		/// <summary>
		/// With MsecToConfigurationMode of 3000 the budget is 4000; ticks 1 to 20 count 200 to 4000
		/// and resend, and tick 21 reaches 4200 and fails with a timeout.
		/// </summary>
		private void EventHandlerWaitForConfigTimerElapsed( object sender, EventArgs e )
		{
			_WaitForConfigTimer.Enabled = false;

			_TotalMilliSecondsWaited += WAIT_FOR_CONFIGURATION_MODE_POLLING_MSEC;

			FireEvent_ServiceProgress( Convert.ToInt32( _TotalMilliSecondsWaited ), Convert.ToInt32( _TotalMilliSecondsToWait ) ); // for GUI display

			if ( _TotalMilliSecondsWaited > _TotalMilliSecondsToWait )
			{
				StopService( ServiceCompletionType.FAILED_ENTER_CONFIGURATION_MODE_TIMEOUT, ResultCode.EnterConfigurationTimeout );
				FireEvent_ServiceFinished();
				return;
			}

			ResultCode resultCode = SendServiceCommand( _CFGCommand );

			if ( resultCode != ResultCode.Success )
			{
				StopService( ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, this.PendingCommand );
				FireEvent_ServiceFinished();
			}
		}

		protected override void OnCommandTimedOut()
		{
			StopService( ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, ResultCode.CommandTimeout );
			FireEvent_ServiceFinished();
		}

		protected override void OnCommandCompleted( ResultCode resultCode )
		{
			if ( resultCode != ResultCode.Success )
			{
				StopService( ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, this.PendingCommand );
				FireEvent_ServiceFinished();
				return;
			}

			switch ( _State )
			{
				case StateType.ENTERING_CONFIGURATION_MODE:
					// Already in configuration mode on the first reply, so no waiting is needed;
					// the 100 ms pause comes before the stop is reported.
					if ( _CFGCommand.ControlMode == ControlModeType.CONFIGURATION_MODE )
					{
						System.Threading.Thread.Sleep( 100 );
						StopService( ServiceCompletionType.FINISHED );
						FireEvent_ServiceTaskinfo( ServiceType.CONFIGURATION_MODE_ENTER, ServiceSubTaskType.FINISHED );
						FireEvent_ServiceFinished();
					}
					else
					{
						// The state changes before the timer is armed so the next CFG reply is
						// treated as a poll result; the budget is fixed from this first reply.
						_State = StateType.WAITING_TO_COMPLETE;
						_TotalMilliSecondsWaited = 0;
						_TotalMilliSecondsToWait = this._CFGCommand.MsecToConfigurationMode + WAIT_FOR_CONFIGURAITON_MODE_MARGIN_MSEC;

						FireEvent_ServiceTaskinfo( ServiceType.CONFIGURATION_MODE_ENTER, ServiceSubTaskType.CONFIGURATION_MODE_WAIT );       // for GUI display
						FireEvent_ServiceProgress( 0, Convert.ToInt32( _TotalMilliSecondsToWait ) );                                        // for GUI display

						_WaitForConfigTimer.Enabled = true;
					}
					break;

				case StateType.WAITING_TO_COMPLETE:
					if ( _CFGCommand.ControlMode == ControlModeType.CONFIGURATION_MODE )
					{
						System.Threading.Thread.Sleep( 100 );
						StopService( ServiceCompletionType.FINISHED );
						FireEvent_ServiceTaskinfo( ServiceType.CONFIGURATION_MODE_ENTER, ServiceSubTaskType.FINISHED );
						FireEvent_ServiceFinished();
					}
					else
					{
						// Still not in the mode, so re-arm for another interval; the timeout check
						// happens in the tick handler, not here.
						_WaitForConfigTimer.Enabled = true;
					}
					break;

				default:
					// Reachable only with a _State value outside the enum; it reuses the
					// configuration-write result code.
					StopService( ServiceCompletionType.FAILED_SERVICE_INTERNAL_STATE, ResultCode.ConfigWriteFailedBadSequence );
					FireEvent_ServiceFinished();
					break;
			}
		}

		/// <summary>
		/// Values from the most recent CFG reply; meaningful only after a reply has arrived.
		/// </summary>
		public Password RequiredPassword
		{
			get { return _CFGCommand.RequiredPassword; }
		}

		public uint MsecToConfigurationMode
		{
			get { return this._CFGCommand.MsecToConfigurationMode; }
		}
	}
}
