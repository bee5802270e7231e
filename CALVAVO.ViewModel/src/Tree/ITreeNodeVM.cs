/*
 * Node of a bindable tree: display text, icon data, child nodes in a bulk observable collection,
 * and expansion, selection and focus state.
 */
using CALVAVO.Common.Collections;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Tree
{
    public interface ITreeNodeVM
    {
        TextVM DisplayName { get; }
        object IconData { get; }
        IBulkObservableCollection<ITreeNodeVM> Children { get; }
        bool IsExpanded { get; set; }
        bool IsSelected { get; set; }
        bool Focusable { get; }
    }
}
