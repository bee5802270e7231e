/*
 * Functional-page block for one input element, with a single OutputNodeVM for the input's primary
 * output node. It sets its selection flag from SelectionChangedMessage and refreshes Name from the
 * element whenever the element updates. Its commands send messages on the shared messenger to
 * select or edit the input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CALVAVO.Common;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Functional;
using CALVAVO.Model.Rules;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Dialogs;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Functional
{
    public class InputVM : FunctionalElementVM
    {
        private string _name;
        private readonly OutputNodeVM _outputNode;
        private bool _showStartupTestIcon;
        private readonly LiveElementStateVM _liveElementState;
        private bool _isSelectedItem;
        private ICommand _editCommand;
        private ICommand _selectCommand;

        public InputVM(global::CALVAVO.Model.Element.Input input, FunctionalPageVM parent) : base(parent, new PageEntry(input))
        {
            _outputNode = new OutputNodeVM(input.Properties.OutputNodePrimary, parent.Project, input,parent);
            
            MessengerInstance.Register<SelectionChangedMessage>(this, msg =>
            {
                // The block is selected when the selected items include this input element itself.
                IsSelectedItem = msg.SelectedItems.Contains(Input);
            });
            // Live state is built for the element held in the base class's field.
            _liveElementState= new LiveElementStateVM(_element);
        }

        public global::CALVAVO.Model.Element.Input Input => _pageEntry.Element as global::CALVAVO.Model.Element.Input;

        /// <summary>
        /// The base handler runs first, then Name is refreshed from the input's full name. The
        /// startup test icon is cleared on every update.
        /// </summary>
        protected override void Element_Updated(object sender, EventArgs e)
        {
            base.Element_Updated(sender, e);
            this.Name = Input.FullName;
            ShowStartupTestIcon = false;
        }

        public string Name
        {
            get { return _name; }
            set { Set(() => Name, ref _name, value); }
        }

        public override int VisualRowSpan => 1;

        public OutputNodeVM OutputNode => _outputNode;

        public override IEnumerable<OutputNodeVM> OutputNodes
        {
            // Yields exactly one node, the primary output built in the constructor.
            get { yield return _outputNode; }
        }

        public ElementType ElementType => Input.Type;

        public bool ShowStartupTestIcon
        {
            get { return _showStartupTestIcon; }
            set { Set(() => ShowStartupTestIcon, ref _showStartupTestIcon, value); }
        }
        
        public LiveElementStateVM LiveElementState { get { return _liveElementState; } }

        public bool IsSelectedItem
        {
            get { return _isSelectedItem; }
            set { Set(() => IsSelectedItem, ref _isSelectedItem, value); }
        }

        public ICommand EditCommand
        {
            get { return _editCommand ?? (_editCommand = new EditModeCommand(MessengerInstance, OnEdit)); }
        }
        
        public ICommand SelectCommand
        {
            // Created on first use; it selects the input element itself, unlike linked items,
            // which select a page-specific reference.
            get { return _selectCommand ?? (_selectCommand = new StandardCommand(() => {MessengerInstance.Send(new SelectItemMessage(Input));})); }
        }
        
        protected void OnEdit()
        {
            // Passes the input with a null second argument.
            MessengerInstance.Send(new EditObjectMessage(Input,null));
          
        }
    }
}
