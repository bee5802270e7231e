/*
 * Holds a replaceable collection of child view models and an IsHorizontal orientation flag, both
 * raising change notice through Set when assigned.
 */
using CALVAVO.Common.Collections;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Services;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel
{
    public class StackedItemsVM : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Null until assigned; nothing in this class creates it.
        /// </summary>
        private IBulkObservableCollection<ViewModelBase> _items;

        public IBulkObservableCollection<ViewModelBase> Items
        {
            get => _items;
            set => Set(() => Items, ref _items, value);
        }
        
        private bool _isHorizontal;

        public bool IsHorizontal
        {
            get => _isHorizontal;
            set => Set(() => IsHorizontal, ref _isHorizontal, value);
        }
        #endregion
    }
}
