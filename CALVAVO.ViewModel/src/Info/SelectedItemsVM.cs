/*
 * Keeps the current selection and the info view that describes it. Select and unselect messages
 * from the messenger change the selection collection. Each bulk change event logs the change,
 * builds a new info view from the selection and broadcasts a selection-changed message. The view
 * is chosen by item count and, for a single item, by its runtime type. No items gives null,
 * several items share one multi-item view, and one item gets a view for its kind, with the root
 * model passed in as the project.
 */
namespace CALVAVO.ViewModel.Info
{
    using GalaSoft.MvvmLight.Command;
    using log4net;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using CALVAVO.Common.Collections;
    using CALVAVO.Language;
    using CALVAVO.Model;
    using CALVAVO.ViewModel.Command;
    using CALVAVO.ViewModel.Messages;

    /// <summary>View model to handle the SelectedItems list.</summary>
    public partial class SelectedItemsVM : ViewModelBase
    {
        /// <summary>
        /// One logger serves the whole class. Calls are guarded by IsInfoEnabled, so item strings
        /// are built only when they will be written.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(SelectedItemsVM));

        /// <summary>
        /// Created once over the live selection collection and returned for every multi-item
        /// selection instead of being rebuilt.
        /// </summary>
        private readonly InfoMultiItemVM _multiItem;
        private readonly BulkObservableCollection<object> _selectedItems = new BulkObservableCollection<object>();
        private IInfoView _infoView;
        private readonly RootVM _rootVM;

        /// <summary>Initializes a new instance of the <see cref="SelectedItemsVM"/> class.</summary>
        /// <param name="rootVM">The root vm.</param>
        public SelectedItemsVM(RootVM rootVM)
        {
            _rootVM = rootVM;
            _multiItem = new InfoMultiItemVM(_selectedItems);

            this.MessengerInstance.Register<SelectItemMessage>(this, this.SelectItem);
            this.MessengerInstance.Register<UnselectItemMessage>(this, this.UnselectItem);

            // Only the bulk event is handled; it drives every info-view rebuild and every
            // selection broadcast.
            _selectedItems.CollectionChangedBulk += SelectedItems_CollectionChangedBulk;
        }

        private void SelectedItems_CollectionChangedBulk(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_log.IsInfoEnabled)
            {
                // A null item list becomes an empty string, so a pure removal logs an empty Added
                // value.
                string added = e.NewItems == null ? "" : string.Join(",", e.NewItems.OfType<object>().Select(o => o.ToString()));
                string removed = e.OldItems == null ? "" : string.Join(",", e.OldItems.OfType<object>().Select(o => o.ToString()));
                _log.InfoFormat("SelectedItemsChanged Added:{0}, Removed:{1}, Count{2}", added, removed, this.SelectedItems.Count);
            }

            // Set runs before the broadcast, so receivers of the message already find the new info
            // view.
            this.InfoView = CreateInfoView(_selectedItems);

            this.MessengerInstance.Send(new SelectionChangedMessage(_selectedItems));
        }

        private void SelectItem(SelectItemMessage message)
        {
            if (_log.IsInfoEnabled)
            {
                _log.InfoFormat("Select({0})", message.ItemToSelect);
            }

            // The item replaces the whole selection in one batch; null clears it.
            _selectedItems.CopyFrom(message.ItemToSelect == null ? new object[0] : new[] { message.ItemToSelect });
        }

        private void UnselectItem(UnselectItemMessage message)
        {
            if (_log.IsInfoEnabled)
            {
                _log.InfoFormat("Unselect({0})", message.Item);
            }

            // A null item is ignored here, whereas a null selection clears everything.
            if (message.Item == null)
            {
                return;
            }

            // Unselecting an item that is not in the selection does nothing.
            if (this.SelectedItems.Contains(message.Item))
            {
                this.SelectedItems.Remove(message.Item);
            }
        }

        /// <summary>Gets the selected items.</summary>
        public BulkObservableCollection<object> SelectedItems
        {
            get => _selectedItems;
        }

        /// <summary>Gets the info view.</summary>
        public IInfoView InfoView
        {
            get => _infoView;
            private set => this.Set(() => this.InfoView, ref _infoView, value);
        }


        /// <summary>
        /// Counts the items by enumerating the sequence, then dispatches on the single item's
        /// runtime type. The first matching branch wins, so for a type that passes more than one
        /// check, the order of these branches decides the view.
        /// </summary>
        private IInfoView CreateInfoView(IEnumerable<object> selectedItems)
        {
            int selectedItemCount = selectedItems.Count();
            if (selectedItemCount == 0)
            {
                return null;
            }

            if (selectedItemCount > 1)
            {
                return _multiItem;
            }

            object first = selectedItems.First();
            if (first is Model.Element.SafetyOutput)
            {
                return new InfoSafetyOutputVM((Model.Element.SafetyOutput)first, _rootVM.Model);
            }
            else if (first is Model.Element.Input)
            {
                return new InfoInputVM((Model.Element.Input)first, _rootVM.Model);
            }
            else if (first is Model.Element.VirtualNonSafetyInput)
            {
                // Virtual non-safety inputs reuse the same view model as ordinary inputs.
                return new InfoInputVM((Model.Element.VirtualNonSafetyInput)first, _rootVM.Model);
            }
            else if (first is Model.Functional.Connection)
            {
                return new InfoConnectionVM((Model.Functional.Connection)first, _rootVM.Model);
            }
            else if (first is Model.Element.Block)
            {
                return new InfoFunctionBlockVM((Model.Element.Block)first, _rootVM.Model);
            }
            else if (first is Model.Module)
            {
                return new InfoModuleVM((Model.Module)first, _rootVM.Model);
            }
            else if (first is Model.Element.VirtualStatusOutput)
            {
                return new InfoVirtualStatusOutputVM((Model.Element.VirtualStatusOutput)first, _rootVM.Model);
            }
            else if (first is ElementReference)
            {
                return new InfoElementReferenceVM((ElementReference)first, _rootVM.Model);
            }
            else if (first is Model.Element.StatusOutput)
            {
                return new InfoStatusOutputVM((Model.Element.StatusOutput)first, _rootVM.Model);
            }
            else if (first is Model.InputTracking.GroupEntry)
            {
                var ge = (Model.InputTracking.GroupEntry)first;
                // A group entry is shown through its status output, so the method calls itself
                // with a one-item array. If that status output is null, the count is 1 but no type
                // check matches, so the result is null.
                return this.CreateInfoView(new object[] { ge.StatusOutput });
            }
            else if (first is Model.Project)
            {
                // Unlike the other views, the project view takes only the selected project and not
                // the root model.
                return new InfoProjectVM((Model.Project)first);
            }
            else
            {
                // Any other type shows no info view.
                return null;
            }
        }
    }
}
