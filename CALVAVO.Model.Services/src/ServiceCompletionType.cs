namespace CALVAVO.Model.Services
{
    /// <summary>
    /// How a service run ended. Spellings the callers use for one outcome share its value.
    /// </summary>
    public enum ServiceCompletionType
    {
        INVALID,
        IDLE,
        RUNNING,
        FINISHED,
        Success = FINISHED,
        Completed = FINISHED,
        FAILED_CONTROLLER_COMMUNCATION_ERROR,
        FAILURE = FAILED_CONTROLLER_COMMUNCATION_ERROR,
        FAILED_CONTROLLER_COMMUNCATION_CONNECTION,
        FAILED_CONTROLLER_COMMUNCATION_TERMINATED,
        FAILED_ENTER_CONFIGURATION_MODE_TIMEOUT,
        FAILED_INTERNAL_ERROR,
        Faulted = FAILED_INTERNAL_ERROR,
        FAILED_PASSWORD_INVALID,
        FAILED_RULE_CHECK_VIOLATION,
        FAILED_SERVICE_INTERNAL_STATE,
        UnableToExecute = FAILED_SERVICE_INTERNAL_STATE,
        ABORTED_BY_USER,
        UserQuit = ABORTED_BY_USER,
        TIMEOUT,
        REQUEST
    }
}
