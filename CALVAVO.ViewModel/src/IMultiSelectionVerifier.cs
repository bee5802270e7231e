/*
 * Non-generic check of whether a given value may be selected.
 */
namespace CALVAVO.ViewModel
{
    public interface IMultiSelectionVerifier
    {
        bool ValueIsSelectable(object value);
    }
}
