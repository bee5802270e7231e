/*
 * XM states: match or no match, each locked or unlocked, plus programming stages.
 */
namespace CALVAVO.Model
{
    public enum XM_STATE
    {
        No_Info = 0,
        Not_in_use = 1,
        /// <summary>
        /// In each match pair the locked value is one above the unlocked value.
        /// </summary>
        Match_Unlocked = 2,
        Match_Locked = 3,
        No_Match_Unlocked = 4,
        No_Match_Locked = 5,
        Programming = 6,
        Programming_Completed = 7
    }
}
