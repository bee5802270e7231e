/*
 * Summarizes a multi-item selection by keeping a count and a comma-separated description of the
 * selected items. Both are recomputed whenever the selection collection reports a bulk change. It
 * has no subject, and its delete command can never execute.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using CALVAVO.Common.Collections;
using CALVAVO.Common.WeakEvents;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Messages;

namespace CALVAVO.ViewModel.Info
{
    public class InfoMultiItemVM : ViewModelBase, IInfoView
    {
        private readonly IBulkObservableCollection<object> _selectedItems;
        private int _itemCount;
        private string _itemsDescription;

        public InfoMultiItemVM(IBulkObservableCollection<object> selectedItems)
        {
            _selectedItems = selectedItems;

            IBulkObservableCollection coll = _selectedItems;
            coll.CollectionChangedBulkWeakSubscribe(this, (t, s, e) => t.SelectedItems_CollectionChangedBulk(s, e));
        }

        private void SelectedItems_CollectionChangedBulk(object sender, NotifyCollectionChangedEventArgs e)
        {
            ItemCount = _selectedItems.Count;
            // For a selection of an element whose full name is X1 and a module in slot 3, this
            // yields "X1, M3".
            ItemsDescription = string.Join(", ", _selectedItems.Select((item) => ItemToString(item)));
        }

        /// <summary>
        /// Elements map to their full name, modules to M plus their slot number, and anything else
        /// to the fixed word Item. A null item throws ArgumentNullException.
        /// </summary>
        public static string ItemToString(object o)
        {
            if (o == null) throw new ArgumentNullException();
            if (o is Model.Element.Base)
                return (o as Model.Element.Base).FullName;
            if (o is Model.Module)
                return "M" + ((Model.Module)o).SlotNumber.ToString();
            return "Item";
        }

        public int ItemCount
        {
            get { return _itemCount; }
            private set { Set(() => ItemCount, ref _itemCount, value); }
        }

        public string ItemsDescription
        {
            get { return _itemsDescription; }
            private set { Set(() => ItemsDescription, ref _itemsDescription, value); }
        }


        public object Subject
        {
            get { return null; }
        }

        public ICommand DeleteCommand
        {
            get
            {
                // A fresh command is returned on every read, and its can-execute check always
                // returns false.
                return new StandardCommand(
                    () => { }, 
                    () => { return false; }
                    );
            }
        }

    }
}
