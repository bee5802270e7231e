/*
 * Presents a virtual non-safety input on a functional page as a one-row element with a single
 * output node built from the model's primary output node. Its name is refreshed whenever the base
 * class reports an element update. A messenger subscription mirrors the page selection into
 * IsSelectedItem, and a nested LiveElementStateVM carries live device bits. The edit and select
 * commands send messages carrying the input model itself.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Functional;
using CALVAVO.Model.Property;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Messages;

namespace CALVAVO.ViewModel.Functional
{
    public class VirtualInputVM : FunctionalElementVM
    {
        private string _name;
        private readonly OutputNodeVM _outputNode;

        private bool _showStartupTestIcon;
        private readonly LiveElementStateVM _liveElementState;
        private bool _isSelectedItem;
        private ICommand _editCommand;
        private ICommand _selectCommand;

        public VirtualInputVM(VirtualNonSafetyInput input, FunctionalPageVM parent)
            : base(parent, new PageEntry(input))
        {
            // Created once here; OutputNode and OutputNodes both hand out this same instance.
            _outputNode = new OutputNodeVM(input.Properties.OutputNodePrimary, parent.Project, input, parent);

            // Compares against the model object, so selecting the input anywhere on the page marks
            // this view model selected.
            MessengerInstance.Register<SelectionChangedMessage>(this, msg => {
                IsSelectedItem = msg.SelectedItems.Contains(Input);
            });
            _liveElementState = new LiveElementStateVM(_element);
        }

        public VirtualNonSafetyInput Input
        {
            // A direct cast, so an element of another type throws InvalidCastException instead of
            // yielding null.
            get { return (VirtualNonSafetyInput)_pageEntry.Element; }
        }

        protected override void Element_Updated(object sender, EventArgs e)
        {
            base.Element_Updated(sender, e);

            Name = Input.FullName;
            // Reset to false on every update; nothing in this class sets it true.
            ShowStartupTestIcon = false;
        }

        public string Name
        {
            get { return _name; }

            set { Set(() => Name, ref _name, value); }
        }

        public override int VisualRowSpan
        {
            get { return 1; }
        }

        public OutputNodeVM OutputNode
        {
            get { return _outputNode; }
        }

        public override IEnumerable<OutputNodeVM> OutputNodes
        {
            // Yields exactly one node, the same instance on each enumeration.
            get { yield return _outputNode; }
        }

        public ElementType ElementType
        {
            get { return Input.Type; }
        }

        public bool ShowStartupTestIcon
        {
            get { return _showStartupTestIcon; }

            set { Set(() => ShowStartupTestIcon, ref _showStartupTestIcon, value); }
        }

        public LiveElementStateVM LiveElementState
        {
            get { return _liveElementState; }
        }

        public bool IsSelectedItem
        {
            get { return _isSelectedItem; }
            set { Set(() => IsSelectedItem, ref _isSelectedItem, value); }
        }

        public ICommand EditCommand
        {
            get
            {
                // Created lazily and then reused for every later access.
                if (_editCommand is null)
                {
                    _editCommand = new EditModeCommand(MessengerInstance, OnEdit);
                }

                return _editCommand;
            }
        }

        public ICommand SelectCommand
        {
            get
            {
                if (_selectCommand is null)
                {
                    // Unlike a safety output, no replacement lookup happens; the input itself is
                    // always selected.
                    _selectCommand = new StandardCommand(() => MessengerInstance.Send(new SelectItemMessage(Input)));
                }

                return _selectCommand;
            }
        }

        protected void OnEdit()
        {
            MessengerInstance.Send(new EditObjectMessage(Input));
        }
    }
}
