namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// Mode byte of the AUTH (network login) command.
    /// </summary>
    public enum NetworkLoginMode : byte
    {
        qLogin = 0,
        qLogin_enterPassword = 1,
        ProtectedGroupAllowChanges = 2
    }
}
