/*
 * Lets a dialog choose the function block a bypass-block selection property points to, from the
 * project's available bypass blocks. The list is queried once in the constructor and cached, so
 * later project changes do not refresh PossibleValues.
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

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
    public class EditPropertyBypassBlockVM : EditPropertyVM<CALVAVO.Model.Property.Selections.BypassBlock>
    {
        /// <summary>
        /// Snapshot taken with ToList, so PossibleValues yields the same items on every read
        /// without querying again.
        /// </summary>
        private List<XV.FunctionBlock> _resultSet;

        public EditPropertyBypassBlockVM(EditPropertiesVM parent, CALVAVO.Model.Property.Selections.BypassBlock property) : base(parent, property)
        {
            _resultSet = _parent.Project.QueryAvailableBypassBlocks().ToList();
        }

        public XV.FunctionBlock SelectedValue
        {
            get { return _property.Value; }
            set
            {
                // Writes to the model and raises change notification only when the reference
                // differs from the current value.
                if (value != SelectedValue)
                {
                    _property.Value = value;
                    RaisePropertyChanged(() => SelectedValue);
                }
            }
        }

        public IEnumerable<XV.FunctionBlock> PossibleValues
        {
            get
            {
                foreach (var v in _resultSet)

                {
                    yield return v;
                }
            }
        }
    }
}
