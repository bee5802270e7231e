namespace CALVAVO.ViewModel.Communication
{
    /// <summary>
    /// The user numbers that ReadPasswordSettingsService.GetUser returns for a password.
    /// </summary>
    public static class PasswordsBase
    {
        public const int USER_FACTORY = 0;
        public const int USER_1 = 1;
        public const int USER_2 = 2;
        public const int USER_3 = 3;
    }
}
