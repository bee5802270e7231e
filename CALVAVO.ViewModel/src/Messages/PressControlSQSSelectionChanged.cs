/*
 * Carries a selected flag and a name. Both have public setters, so any receiver can change them
 * after sending.
 */
using CALVAVO.Model;

namespace CALVAVO.ViewModel.Messages
{
    public class PressControlSQSSelectionChanged
    {
        public bool Selected { get; set; }
        public string Name { get; set; }

        public PressControlSQSSelectionChanged(bool selected, string name)
        {
            Selected = selected;
            Name = name;
        }        
    }
}
