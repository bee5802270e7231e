using System.Collections.Generic;
using System.ComponentModel;

namespace CALVAVO.ViewModel.Communication
{
    public interface ICommProgress : INotifyPropertyChanged
    {
        /// <summary>
        /// List of services which were used in this operation 
        /// </summary>
        IEnumerable<CommProgressServiceStep> ServiceSteps { get; }

        bool IsCompleted { get; }

        Model.Services.ServiceCompletionInfo CompletionInfo { get; }

        /// <summary>
        /// Nullable so that a batch with no outcome yet can be told apart from a failed one.
        /// </summary>
        bool? BatchSuccess { get; }

        float PercentDone { get; }
    }
}
