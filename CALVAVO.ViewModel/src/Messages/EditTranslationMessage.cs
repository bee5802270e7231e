/*
 * Carries the TextKey whose translation should be edited; it is fixed at construction.
 */
using CALVAVO.Language;

namespace CALVAVO.ViewModel.Messages
{
    public class EditTranslationMessage
    {
        public TextKey TextKey { get; private set; }

        public EditTranslationMessage(TextKey textKey)
        {
            TextKey = textKey;
        }
    }
}
