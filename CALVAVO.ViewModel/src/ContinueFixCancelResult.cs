namespace CALVAVO.ViewModel
{
    /// <summary>
    /// Outcome of a prompt that reports solver errors or warnings before an operation goes ahead.
    /// </summary>
    public enum ContinueFixCancelResult
    {
        /// <summary>
        /// Continue with the current operation. Any changes made are suppressed.
        /// </summary>
        CONTINUE,

        /// <summary>
        /// Repeat the operation, letting the solver fix the errors/warnings and make changes.
        /// </summary>
        FIX,

        /// <summary>
        /// Cancel the current operation.
        /// </summary>
        CANCEL,
    }
}
