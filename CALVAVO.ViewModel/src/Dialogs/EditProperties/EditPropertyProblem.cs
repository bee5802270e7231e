/*
 * Wraps one TextVM description, set only by the constructor and readable by anyone.
 */
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
    public class EditPropertyProblem
    {
        public TextVM Description { get; private set; }

        public EditPropertyProblem(TextVM description)
        {
            this.Description = description;
        }
    }
}
