namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// User byte of the AUTH reply. Spellings the callers use for one user share its value.
    /// </summary>
    public enum AUTH_USER : byte
    {
        NO_AUTH = 0,
        noOne = NO_AUTH,
        USER1 = 1,
        user1 = USER1,
        AUTH_USER_1 = USER1,
        USER2 = 2,
        user2 = USER2,
        USER3 = 3,
        user3 = USER3,
        SUPER_USER = 4,
        Privileged = SUPER_USER
    }
}
