/*
 * Reasons an entered password fails validation; Success is the only value that is not a fault.
 */
namespace CALVAVO.ViewModel.Dialogs
{
    public enum InputPasswordFaultCode
    {
        Success,
        Empty,
        LengthTooShort,
        MustHaveSpecialChar,
        MustHaveNumber,
        MustHaveUpperAndLowerCase,
        Mismatch,
        DuplicatedPasswordDetected
    }
}
