/*
 * Runs a supplied function asynchronously as a named service and publishes its result.
 * StartService starts the function through the delegate's BeginInvoke and hands it SetProgress so
 * it can report step counts. WorkflowCompletedCallback then stores the result or catches the
 * exception, records completion info and raises the finished event.
 */
using System;

using CALVAVO.GaldeNo;
using CALVAVO.Model.Services;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Communication
{
    public class ActionService<TInput, TOutput> : NamedService
    {
        private readonly Func<TInput, Action<int, int>, TOutput> _func;

        public ActionService(TextVM displayText, Func<TInput, Action<int, int>, TOutput> func)
            : base(displayText)
        {
            this._func = func;
        }

        public void StartService(TInput input)
        {
            // Set before the function starts, so the flag is already true when the completion
            // callback clears it.
            IsServiceRunning = true;

            _func.BeginInvoke(
                input,
                SetProgress,
                WorkflowCompletedCallback,
                this);
        }

        private TOutput _resultOutput;

        private void WorkflowCompletedCallback(IAsyncResult result)
        {
            try
            {
                // EndInvoke rethrows any exception from the function, which sends control to the
                // catch block; ResultOutput then keeps its previous value.
                var callbackResult = _func.EndInvoke(result);

                ResultOutput = callbackResult;

                IsServiceRunning = false;
                SetCompletionInfo(ServiceCompletionType.Completed);

                FireEvent_ServiceFinished();
            }
            catch (Exception)
            {
                IsServiceRunning = false;
                SetCompletionInfo(ServiceCompletionType.Faulted, ResultCode.Exception);

                FireEvent_ServiceFinished();
            }
        }

        public TOutput ResultOutput
        {
            get { return _resultOutput; }
            protected set
            {
                _resultOutput = value;
                FireEvent_PropertyChanged("ResultOutput");
            }
        }
    }
}
