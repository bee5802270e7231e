/*
 * Lets a dialog pick the block a function-block selection property points to, from the project's
 * blocks available for a status output. The list is queried once at construction and exposed
 * through an iterator, and SelectedValue writes straight to the model property.
 */
using GalaSoft.MvvmLight.Command;
using System.Collections.Generic;
using System.Linq;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Selections;
using CALVAVO.Model.Query;
using CALVAVO.Model.Terminals;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;
using XV = CALVAVO.Model.Element;
using XT = CALVAVO.Model.Property.Selections;
using XTS = CALVAVO.Model.Property.TextStrings;
using Block = CALVAVO.Model.Element.Block;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
    public class EditPropertyFunctionBlockVM : EditPropertyVM<CALVAVO.Model.Property.Selections.FunctionBlock>
    {
        /// <summary>
        /// Filled once in the constructor; later project changes are not reflected in
        /// PossibleValues.
        /// </summary>
        private readonly List<Block> _possibleValues;

        public EditPropertyFunctionBlockVM(EditPropertiesVM parent, CALVAVO.Model.Property.Selections.FunctionBlock property) : base(parent, property)
        {
            _possibleValues = _parent.Project.QueryAvailableFunctionBlocksForStatusOutput().ToList();
        }

        public Block SelectedValue
        {
            get { return _property.Value; }
            set
            {
                // Reference comparison; notifies only when a different block is chosen.
                if (value != SelectedValue)
                {
                    _property.Value = value;
                    RaisePropertyChanged(() => SelectedValue);
                }
            }
        }

        public IEnumerable<Block> PossibleValues
        {
            get
            {
                foreach (var v in _possibleValues)
                {
                    yield return v;
                }
            }
        } 
    }
}
