/*
 * Lists the outcomes of a password check, including a check that was not done.
 */
namespace CALVAVO.ViewModel.Communication
{
    public enum PasswordResults
    {
        SUCCESS,
        INCORRECT_PASSWORD,
        INSUFFICIENT_PRIVILEDGE,
        CHECK_NOT_DONE
    }
}
