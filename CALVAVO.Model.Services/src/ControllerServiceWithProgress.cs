/*
 * Adds progress and task-info events to controller services. Each FireEvent method copies the
 * handler to a local before the null check, so a subscriber leaving between check and call can't
 * cause a null invocation.
 */
namespace CALVAVO.Model.Services
{
	using System;
	using CALVAVO.GaldeNo;

	public abstract class ControllerServiceWithProgress : ControllerService, IServiceProgress
	{
		public event EventHandler<BaseServiceProgressEventArgs> ServiceProgress;
		public event EventHandler<BaseServiceTaskInfoEventArgs> ServiceTaskInfo;

		protected ControllerServiceWithProgress( ServiceType serviceType )
			: base( serviceType )
		{ }

		protected void FireEvent_ServiceProgress( int currentStep, int totalSteps )
		{
			EventHandler<BaseServiceProgressEventArgs> handler = ServiceProgress;

			if ( handler != null )
			{
				handler( this, new BaseServiceProgressEventArgs( currentStep, totalSteps ) );
			}
		}

		protected void FireEvent_ServiceTaskinfo( ServiceType serviceType, ServiceSubTaskType serviceSubTaskType )
		{
			EventHandler<BaseServiceTaskInfoEventArgs> handler = ServiceTaskInfo;

			if ( handler != null )
			{
				handler( this, new BaseServiceTaskInfoEventArgs( serviceType, serviceSubTaskType ) );
			}
		}
	}

}
