/*
 * Bindable choice of one SelectedValue from PossibleValues, plus an inherited check of which
 * values can be selected.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace CALVAVO.ViewModel
{
    public interface IMultiSelection<T>:INotifyPropertyChanged,IMultiSelectionVerifier
    {
        T SelectedValue { get; set; }
        IEnumerable<T> PossibleValues { get; }
    }
}
