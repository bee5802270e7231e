/*
 * Carries an old and a new name. Its setters are public, so receivers can change either value.
 */
namespace CALVAVO.ViewModel.Messages
{
    public class NameChangeMessage
    {
        public string OldName { get; set; }
        public string NewName { get; set; }

        public NameChangeMessage(string oldName, string newName)
        {
            OldName = oldName;
            NewName = newName;   
        }
    }
}
