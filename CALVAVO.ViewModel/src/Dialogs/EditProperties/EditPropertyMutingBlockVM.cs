/*
 * Lets the user pick a muting function block for a MutingBlock selection property. The candidates
 * are queried from the project once, at construction, so blocks added later appear only in a newly
 * built editor. Setting SelectedValue writes the property only when the value differs, then raises
 * the change.
 */
using System.Collections.Generic;
using System.Linq;

using CALVAVO.Model.Element;
using CALVAVO.Model.Property.Selections;
using FunctionBlock = CALVAVO.Model.Element.FunctionBlock;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
  public class EditPropertyMutingBlockVM : EditPropertyVM<MutingBlock>
  {
    private List<FunctionBlock> _resultSet;

    public EditPropertyMutingBlockVM(EditPropertiesVM parent, MutingBlock property)
      : base(parent, property)
    {
      _resultSet = _parent.Project.QueryAvailableMutingBlocks().ToList();
    }

    public FunctionBlock SelectedValue
    {
      get { return _property.Value; }
      set 
      {
        if (value != SelectedValue)
        {
          _property.Value = value;
          RaisePropertyChanged(() => SelectedValue);
        }
      }
    }

    public IEnumerable<FunctionBlock> PossibleValues 
    { 
      get
      {
        foreach(FunctionBlock t in _resultSet)
        {
          yield return t;
        }
      } 
    }
  }
}
