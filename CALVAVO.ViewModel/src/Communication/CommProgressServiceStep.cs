/*
 * Wraps a BaseService as a bindable view-model step and mirrors its state as started, completed
 * and failed flags. The step subscribes to the service's PropertyChanged and recomputes all three
 * flags on each change, passing the update to Invoke. Progress is a nullable fraction, and its
 * HasProgress flag tracks whether a value is set.
 */
using System;

using GalaSoft.MvvmLight;

using CALVAVO.Model.Services;

namespace CALVAVO.ViewModel.Communication
{
    public class CommProgressServiceStep : ViewModelBase
    {
        private readonly BaseService _service;

        public CommProgressServiceStep(BaseService service)
        {
            _service = service;

            _service.PropertyChanged += service_PropertyChanged;
            // Called once with null arguments so the flags match the service's current state
            // before any change is reported; the handler never reads its arguments.
            service_PropertyChanged(null, null);
        }

        bool _hasStarted;
        bool _hasCompleted;
        bool _hasFailed;
        float? _progress;
        bool _hasProgress;

        private void serviceProgress_ServiceProgress(object sender, BaseServiceProgressEventArgs e)
        {
            Invoke(() => Progress = (float) e.CurrentStep/e.TotalSteps);
        }

        private void service_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Invoke(
                () =>
                    {
                        HasFailed = _service.CompletionInfo.IsError;

                        // A completed service also counts as started, so both flags become true. A
                        // running service is started but not completed, and otherwise both flags
                        // are false.
                        if (_service.CompletionInfo.IsCompleted)
                        {
                            HasStarted = true;
                            HasCompleted = true;
                        }
                        else if (_service.IsServiceRunning)
                        {
                            HasStarted = true;
                            HasCompleted = false;
                        }
                        else
                        {
                            HasStarted = false;
                            HasCompleted = false;
                        }
                    }
                );
        }

        public BaseService Service
        {
            get { return _service; }
        }

        public ServiceType ServiceType
        {
            get { return _service.ServiceType; }
        }

        public bool HasStarted
        {
            get { return _hasStarted; }
            set { Set(() => HasStarted, ref _hasStarted, value); }
        }

        public bool HasCompleted
        {
            get { return _hasCompleted; }
            set { Set(() => HasCompleted, ref _hasCompleted, value); }
        }

        public bool HasFailed
        {
            get { return _hasFailed; }
            set { Set(() => HasFailed, ref _hasFailed, value); }
        }

        public float? Progress
        {
            get { return _progress; }
            set
            {
                Set(() => Progress, ref _progress, value);
                // Derived from the stored value, so setting Progress to null also clears
                // HasProgress.
                HasProgress = _progress.HasValue;
            }
        }

        public bool HasProgress
        {
            get { return _hasProgress; }
            private set { Set(() => HasProgress, ref _hasProgress, value); }
        }
    }
}
