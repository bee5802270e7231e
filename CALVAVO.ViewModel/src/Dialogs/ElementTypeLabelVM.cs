/*
 * Pairs an element type with its display label and a tooltip; the tooltip is the label itself
 * unless the type is an ISD device and the current model has no ISD.
 */
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs
{
    /// <summary>
    /// A VM that represents the ElementType and its label.
    /// </summary>
    public class ElementTypeLabelVM : ViewModelBase
    {
        #region Private Variables
        private readonly ElementType _elementType;
        private readonly TextVM _label;
        private readonly TextVM _tip;
        #endregion //Private Variables

        #region Constructors
        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="elementType"></param>
        /// <param name="label"></param>
        public ElementTypeLabelVM(ElementType elementType, TextVM label)
        {
            _elementType = elementType;
            _label = label;
            // The tooltip defaults to the label; only a SAFETY_INPUT_ISD_DEVICE entry on a model
            // without ISD gets the dedicated explanation text instead.
            _tip = label;
            if ((_elementType == ElementType.SAFETY_INPUT_ISD_DEVICE) && (!RootVM.Model.HasIsd))
                _tip = TextVM.Create(TextKey.ToolTip_MODEL_HAS_NO_ISD);
        }
        #endregion //Constructors

        #region Public Properties
        /// <summary>
        /// The element type.
        /// </summary>
        public ElementType ElementType
        {
            get { return _elementType; }
        }

        /// <summary>
        /// The Label.
        /// </summary>
        public TextVM Label
        {
            get { return _label; }
        }

        /// <summary>
        /// Differs from Label only in the single case set up by the constructor.
        /// </summary>
        public TextVM Tip
        {
            get { return _tip; }
        }
        #endregion //Public Properties    
    }
}
