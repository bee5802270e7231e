/*
 * Wraps the outcome of a service call for view models. Success is the inverse of the completion
 * info's IsError flag, and FailureCode copies its ResultCode. The generic subclass adds a typed
 * return value.
 */
using CALVAVO.GaldeNo;
using CALVAVO.Model.Services;

namespace CALVAVO.ViewModel.Communication
{
    public class ServiceResult
    {
        #region Public Properties

        public ResultCode FailureCode { get; protected set; }
        public bool Success { get; protected set; }
        public ServiceCompletionInfo CompletionInfo { get; protected set; }

        #endregion

        #region Constructor

        /// <summary>
        /// A null completionInfo throws on the first member access. FailureCode is copied whether
        /// or not the call succeeded, so read Success first.
        /// </summary>
        public ServiceResult(ServiceCompletionInfo completionInfo)
        {
            this.CompletionInfo = completionInfo;
            this.Success = !completionInfo.IsError;
            this.FailureCode = completionInfo.ResultCode;
        }

        #endregion
    }

    public class ServiceResult<T> : ServiceResult
    {
        #region Public Properties

        public T ReturnValue { get; protected set; }

        #endregion

        #region Constructors

        public ServiceResult(ServiceCompletionInfo completionInfo, T returnValue)
            : base(completionInfo)
        {
            ReturnValue = returnValue;
        }

        /// <summary>
        /// Rebuilds from another result's CompletionInfo, so Success and FailureCode are derived
        /// again from the same info and match the source. Only the return value is new.
        /// </summary>
        public ServiceResult(ServiceResult result, T returnValue)
        : base(result.CompletionInfo)
        {
            ReturnValue = returnValue;
        }

        #endregion
    }
}
