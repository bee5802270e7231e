/*
 * Gathers the icons chosen by a predicate from another category into a submenu with a single
 * category. In the original list they are replaced by one element, and selecting it opens this
 * view model as a dialog. The constructor builds the category, the open command and that element,
 * and MoveElementsToThis then moves the matching icons. The open command is enabled only while at
 * least one moved icon can be selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using log4net;
using CALVAVO.Common;
using CALVAVO.Common.Collections;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs
{
    public class SubMenuVM : IconSelectorVM
    {
        private readonly IconSelectorElement _element;
        private readonly StandardCommand _openCommand;
        private StandardCommand _infoCommand;
        /// <summary>
        /// Used only by MoveElementsToThis to decide which icons move.
        /// </summary>
        private Func<DescriptorIconVM, bool> _fnInclude;

        public override TextVM HeaderText => TextVM.FromTextKey(TextKey.InfoElementsSubmenu);

        private void onOpen()
        {
            MessengerInstance.Send(new ShowDialogMessage(this));
        }

        private bool canOpen()
        {
            // Returns false while the submenu is empty, so the element stays disabled until icons
            // are moved in.
            return _singleCategory.Elements.Any(e => e.SelectCommand.CanExecute(null));
        }

        public IconSelectorElement Element => _element;

        public void MoveElementsToThis(IconSelectorCategoryVM otherCategory)
        {
            // This query is deferred, so Count, AddRange, Min and RemoveRange each enumerate it
            // again and call the predicate again.
            var included = otherCategory.Elements.OfType<DescriptorIconVM>().Where(e => _fnInclude(e));
            if (included.Count() > 0)
            {
                _singleCategory.Elements.AddRange(included);
                // The minimum index must be taken before the removal shifts positions: with
                // matches at 3 and 5, the element is inserted at 3. Every element before that
                // index is kept, so the index is still in range afterwards.
                var min = included.Min(inc => otherCategory.Elements.IndexOf(inc));
                otherCategory.Elements.RemoveRange(included);
                otherCategory.Elements.Insert(min, Element);
                // Tells bindings to check canOpen again now that the element list has changed.
                _openCommand.RaiseCanExecuteChanged();
            }
        }


        /// <summary>
        /// Field initializers run before the constructor body, so this is not null when the
        /// constructor adds it to Categories, even though it is declared further down.
        /// </summary>
        private readonly IconSelectorCategoryVM _singleCategory = new IconSelectorCategoryVM
        {
            Header = new KeyTextVM(TextKey.ListOfSubElementsName)
        };

        public StandardCommand InfoCommand
        {
            get
            {
                if (_infoCommand == null)
                {
                    _infoCommand = new StandardCommand(OnInfo);
                    _infoCommand.Label = TextVM.FromTextKey(TextKey.Info);
                }

                return _infoCommand;
            }
        }

        private void OnInfo()
        {
            this.RootVM.ShowHelp(HelpTopic.ADDING_INPUTS_AND_STATUS_OUTPUTS);
        }

        public SubMenuVM(Func<DescriptorIconVM, bool> fnInclude, ElementType iconElementType, TextVM label)
        {
            _fnInclude = fnInclude;
            Categories = new CALVAVO.Common.Collections.BulkObservableCollection<IconSelectorCategoryVM>();
            Categories.Add(_singleCategory);
            _openCommand = new StandardCommand(onOpen, canOpen);
            _element = new IconSelectorElement
            {
                Content = new ElementTypeLabelVM(iconElementType, label),
                SelectCommand = _openCommand
            };

        }
    }
}
