namespace CALVAVO.Model.Services
{
    using System;
    using System.ComponentModel;
    using CALVAVO.GaldeNo;

    /// <summary>
    /// Base class for services. Provides common functionality such as tracking
    /// current service completion status, firing events on service
    /// completion, etc.
    /// </summary>
    public class BaseService : INotifyPropertyChanged
    {
        // Record which service this is so we know which event to fire.
        private readonly ServiceType _ServiceType;

        private ServiceCompletionInfo _CompletionInfo;

        private bool _IsServiceRunning;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<BaseServiceEventArgs> ServiceFinished;

        /// <summary>
        /// Protected, so only derived services can be created; the service type is fixed for the
        /// object's lifetime.
        /// </summary>
        protected BaseService(ServiceType serviceType)
        {
            _ServiceType = serviceType;
            // Starts as IDLE with SUCCESS and no command, so CompletionInfo is never null before
            // the first run.
            _CompletionInfo = new ServiceCompletionInfo(_ServiceType, ServiceCompletionType.IDLE, ResultCode.SUCCESS, null);
        }

        protected void FireEvent_ServiceFinished()
        {
            // Copy handler to new variable, for thread safety.
            EventHandler<BaseServiceEventArgs> handler = ServiceFinished;

            if (handler != null)
            {
                // Passes this service in the event args so one handler can serve several services.
                handler(this, new BaseServiceEventArgs(this));
            }
        }

        protected void FireEvent_PropertyChanged(string propertyName)
        {
            // Copy handler to new variable, for thread safety.
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        /// <summary>
        /// The type of this service.
        /// </summary>
        public ServiceType ServiceType
        {
            get { return _ServiceType; }
        }

        /// <summary>
        /// Completion info of the last service call. Idle prior to first
        /// service call.
        /// </summary>
        public ServiceCompletionInfo CompletionInfo
        {
            get { return _CompletionInfo; }
        }

        protected void SetCompletionInfo(ServiceCompletionType completionType, ResultCode resultCode = ResultCode.SUCCESS, CommandBase command = null)
        {
            // Replaces the whole info object rather than editing it, so a listener holding the old
            // instance keeps the previous values.
            _CompletionInfo = new ServiceCompletionInfo(_ServiceType, completionType, resultCode, command);
            // Unlike the FireEvent helpers, this reads PropertyChanged twice, so a handler removed
            // on another thread between the check and the call can leave a null delegate to
            // invoke.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("CompletionInfo"));
            }
        }


        public bool IsServiceRunning
        {
            get { return _IsServiceRunning; }
            protected set
            {
                // Raises the notification only on an actual change, so setting the same value
                // twice notifies listeners once.
                if (_IsServiceRunning != value)
                {
                    _IsServiceRunning = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("IsServiceRunning"));
                    }
                }
            }
        }
    }
}
