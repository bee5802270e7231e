/*
 * Adds a display text and a progress event to BaseService; the constructor always passes
 * ServiceType.SERVICE_UNKNOWN.
 */
using System;
using System.Diagnostics;

using CALVAVO.Model.Services;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Communication
{
    [DebuggerDisplay("{DisplayText}")]
    public class NamedService : BaseService, IServiceProgress
    {
        protected readonly TextVM _displayText;
        public NamedService(TextVM displayText)
            : base(ServiceType.SERVICE_UNKNOWN)
        {
            this._displayText = displayText;
        }

        public TextVM DisplayText
        {
            get { return _displayText; }
        }

        public event EventHandler<BaseServiceProgressEventArgs> ServiceProgress;

        public void SetProgress(int currentStep, int totalSteps)
        {
            // Copied to a local so a handler removed on another thread between the null check and
            // the call cannot cause a null reference; the step counts are passed through
            // unchanged, for example 3 and 10.
            var handler = ServiceProgress;
            if (handler != null)
                handler(this, new BaseServiceProgressEventArgs(currentStep, totalSteps));
        }

        public event EventHandler<BaseServiceTaskInfoEventArgs> ServiceTaskInfo;
    }
}
