/*
 * Two contracts: one owns a terminal set, the other uses terminals through a User.
 */
namespace CALVAVO.Model.Terminals
{
    public interface IOwner
    {
        Owner Terminals { get; }
    }

    public interface IUser
    {
        User TerminalUser { get; }
    }
}
