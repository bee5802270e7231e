/*
 * Base for services that drive a controller through an already-open client. StartService records
 * the client and hooks its abort, timeout and completion events; StopService unhooks them and
 * records how the run ended. Subclasses send through SendServiceCommand and get outcomes in
 * OnCommandTimedOut and OnCommandCompleted, while a connection abort is handled here and ends the
 * service directly.
 */
namespace CALVAVO.Model.Services
{
	using System;
	using CALVAVO.GaldeNo;

	public abstract class ControllerService : BaseService
	{
		/// <summary>
		/// Null until StartService; StopService, SendServiceCommand and the properties all
		/// dereference it, so StartService must run first.
		/// </summary>
		private Client _GaldeNoClient = null;

		protected ControllerService( ServiceType serviceType )
			: base( serviceType )
		{ }

		public virtual ResultCode StartService( Client clientInstance )   // the caller must have open the client instance
		{
			SetCompletionInfo( ServiceCompletionType.RUNNING, ResultCode.Success, null );
			_GaldeNoClient = clientInstance;

			ClientEventsSubscribe();

			IsServiceRunning = true;
			return ResultCode.Success;
		}

		/// <summary>
		/// Events are unhooked only while the client is still open; completion info and
		/// IsServiceRunning are updated either way.
		/// </summary>
		public virtual void StopService( ServiceCompletionType completionType, ResultCode resultCode = ResultCode.Success, CommandBase command = null )
		{
			if ( _GaldeNoClient.IsOpen )
			{
				ClientEventsUnsubscribe();
			}

			SetCompletionInfo( completionType, resultCode, command );
			IsServiceRunning = false;
		}

		private void ClientEventsSubscribe()
		{
			_GaldeNoClient.ConnectionAborted += new EventHandler<ResultEventArgs>( this.EventHandler_ConnectionAborted );
			_GaldeNoClient.CommandTimedOut += new EventHandler<EventArgs>( this.EventHandler_CommandTimedOut );
			_GaldeNoClient.CommandCompleted += new EventHandler<ResultEventArgs>( this.EventHandler_CommandCompleted );
		}

		private void ClientEventsUnsubscribe()
		{
			// Removal with fresh delegate instances works because delegates for the same method on
			// the same object compare equal.
			_GaldeNoClient.ConnectionAborted -= new EventHandler<ResultEventArgs>( this.EventHandler_ConnectionAborted );
			_GaldeNoClient.CommandTimedOut -= new EventHandler<EventArgs>( this.EventHandler_CommandTimedOut );
			_GaldeNoClient.CommandCompleted -= new EventHandler<ResultEventArgs>( this.EventHandler_CommandCompleted );
		}

		private void EventHandler_ConnectionAborted( object sender, ResultEventArgs e )
		{
			ClientEventsUnsubscribe();
			StopService( ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_TERMINATED, e.ResultCode, null );
			FireEvent_ServiceFinished();
		}

		private void EventHandler_CommandTimedOut( object sender, EventArgs e )
		{
			OnCommandTimedOut();
		}

		private void EventHandler_CommandCompleted( object sender, ResultEventArgs e )
		{
			OnCommandCompleted( e.ResultCode );
		}

		protected ResultCode SendServiceCommand( CommandBase command )
		{
			return _GaldeNoClient.SendCommand( command );
		}

		protected abstract void OnCommandTimedOut();
		protected abstract void OnCommandCompleted( ResultCode resultCode );

		public byte ControllerAddress
		{
			get
			{
				return _GaldeNoClient.DeviceAddress;
			}
		}

		protected CommandBase PendingCommand
		{
			get { return _GaldeNoClient.PendingCommand; }
		}

		public Log DeviceLog
		{
			get
			{
				return _GaldeNoClient.DeviceLog;
			}
			set
			{
				_GaldeNoClient.DeviceLog = value;
			}
		}
	}

}
