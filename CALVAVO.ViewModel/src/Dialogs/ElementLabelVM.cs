using CALVAVO.Model.Element;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs
{
    /// <summary>
    /// A VM that represents an element and its label.
    /// </summary>
    public class ElementLabelVM : ViewModelBase
    {
        #region Private Variables
        private readonly Base _element;
        private readonly TextVM _label;
        #endregion //Private Variables

        #region Constructors
        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="element"></param>
        /// <param name="label"></param>
        public ElementLabelVM(Base element, TextVM label)
        {
            // Stores the element and its display label unchanged for binding.
            _element = element;
            _label = label;
        }
        #endregion //Constructors

        #region Public Properties
        /// <summary>
        /// The element
        /// </summary>
        public Base Element
        {
            get { return _element; }
        }

        /// <summary>
        /// The Label.
        /// </summary>
        public TextVM Label
        {
            get { return _label; }
        }
        #endregion //Public Properties    
    }
}
