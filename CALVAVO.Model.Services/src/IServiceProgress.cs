using System;

namespace CALVAVO.Model.Services
{
    /// <summary>
    /// A service that reports its progress and its current step while it runs.
    /// </summary>
    public interface IServiceProgress
    {
        event EventHandler<BaseServiceProgressEventArgs> ServiceProgress;
        event EventHandler<BaseServiceTaskInfoEventArgs> ServiceTaskInfo;
    }
}
