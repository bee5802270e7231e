/*
 * Event data for a finished communication step: a success flag plus completion info. A generic
 * subclass also carries the step's typed result. Every property is set once in a constructor and
 * cannot be changed from outside the class afterwards.
 */
using System;

using CALVAVO.Model.Services;

namespace CALVAVO.ViewModel.Communication
{
    public class CommProgressCompletedEventArgs : EventArgs
    {
        public bool Success { get; private set; }
        public ServiceCompletionInfo CompletionInfo { get; private set; }

        public CommProgressCompletedEventArgs(
            bool success,
            ServiceCompletionInfo completionInfo)
        {
            Success = success;
            CompletionInfo = completionInfo;
        }
    }

    public class CommProgressCompletedEventArgs<TResult> : CommProgressCompletedEventArgs
    {
        public TResult Result { get; private set; }

        public CommProgressCompletedEventArgs(
            bool success,
            ServiceCompletionInfo completionInfo,
            TResult result)
            : base(
            success,
            completionInfo)
        {
            Result = result;
        }
    }
}
