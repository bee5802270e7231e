/*
 * Enumerates the outcomes of a communication operation, including one still running.
 */
namespace CALVAVO.ViewModel.Communication
{
    public enum CommResultState
    {
        Success,
        Failure,
        Aborted,
        InProgress
    }
}
