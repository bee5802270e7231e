/*
 * Abstract base for dropdown-style property editors, exposing the option list, the current choice
 * as an untyped object, and a label.
 */
using System.Collections.Generic;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
  public abstract class EditPropertyEnumBase : EditPropertyVM
  {
    public EditPropertyEnumBase(EditPropertiesVM parent)
      : base(parent)
    {
    }

    public abstract IEnumerable<object> Options { get; }
    public abstract object Selected { get; set; }
    public abstract TextVM Label { get; }
  }
}
