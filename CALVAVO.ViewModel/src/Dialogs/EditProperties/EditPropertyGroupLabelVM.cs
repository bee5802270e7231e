/*
 * Non-editing row that only displays a group heading text in the properties dialog and reports an
 * empty set of handled properties.
 */
using System.Collections.Generic;
using System.Linq;
using CALVAVO.Model.Property;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
  public class EditPropertyGroupLabelVM : EditPropertyVM
  {
    private readonly TextVM _text;

    public EditPropertyGroupLabelVM(EditPropertiesVM parent, TextVM text)
      : base(parent)
    {
      _text = text;
    }

    public TextVM Text { get { return _text; } }

    public override IEnumerable<Base> PropertiesHandled()
    {
      return Enumerable.Empty<Base>();
    }
  }
}
