/*
 * Functional-page block that shows, on this page, an output node owned by another element. Its
 * OutputNodeVM is built for that node and the node owner's parent element. The displayed name and
 * the ON/OFF device state both depend on the output node's kind: primary, secondary, high or low.
 * Selection matches an ElementReference for this node and page. The select command sends such a
 * reference, and the edit command opens the element that owns the node.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CALVAVO.Common;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.FunctionBlock;
using CALVAVO.Model.Functional;
using CALVAVO.Model.Property;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Messages;

namespace CALVAVO.ViewModel.Functional
{
    public class LinkedItemVM : FunctionalElementVM
    {
        private readonly OutputNodeVM _outputNodeVM;
        private bool _isSelectedItem;
        private string _name;
        private ICommand _editCommand;
        private ICommand _selectCommand;

        public LinkedItemVM(FunctionalPageVM parent, OutputNode outputNode) : base(parent, new PageEntry(outputNode))
        {
            _outputNodeVM = new OutputNodeVM(outputNode, parent.Project, outputNode.Owner.Parent, parent);
      
            MessengerInstance.Register<SelectionChangedMessage>(this, msg =>
            {
                // An item counts only when it is an ElementReference for the same output node on
                // this page, so the same node linked on another page stays unselected.
                IsSelectedItem = msg.SelectedItems.Any(item =>
                    item is ElementReference && ((ElementReference)item).OutputNode == _outputNodeVM.FunctionalConnection&&
                    ((ElementReference)item).Page == _parent.Page);
            });
        }

        public override int VisualRowSpan => 1;

        public OutputNode OutputNode2 => _pageEntry.OutputNode;

        /// <summary>
        /// The suffix follows the node kind. A primary node shows the bare full name, a secondary
        /// node appends ":SEC", high appends ":H" and low appends ":L". When the owner's parent is
        /// a PressControl, primary becomes ":U" and secondary ":D".
        /// </summary>
        protected override void Element_Updated(object sender, System.EventArgs e)
        {
            base.Element_Updated(sender, e);
            if (OutputNode2 is OutputNodePrimary)
            {
                Name = OutputNode2.Owner.Parent.FullName;
                if (OutputNode2.Owner.Parent is PressControl)
                {
                    Name = OutputNode2.Owner.Parent.FullName + ":U";
                }
            } 
            else if (OutputNode2 is OutputNodeSecondary)
            {
                Name = OutputNode2.Owner.Parent.FullName + ":SEC";
                if (OutputNode2.Owner.Parent is PressControl)
                {
                    Name = OutputNode2.Owner.Parent.FullName + ":D";
                }
            } 
            else if (OutputNode2 is OutputNodeHigh)
            {
                Name = OutputNode2.Owner.Parent.FullName + ":H";
            } 
            else if (OutputNode2 is OutputNodeLow)
            {
                Name = OutputNode2.Owner.Parent.FullName + ":L";
            }  
            else 
            {
                // Any other output node kind throws, so a new node subclass needs its own branch
                // here and in SetStateAccordingToBits.
                throw new System.Exception("Unsupported type of output node");
            }
        }

        /// <summary>
        /// Defaults to OFF and turns ON only when the bit matching this node kind is set: control
        /// for primary, and alternate 1, 2 or 3 for secondary, high or low.
        /// </summary>
        protected override void SetStateAccordingToBits(DeviceStateChangedMessage message)
        {
            DeviceState = "OFF";
            if (OutputNode2 is OutputNodePrimary)
            {
                if (message.BitStateControl) { DeviceState = "ON"; }
            }
            else if (OutputNode2 is OutputNodeSecondary)
            {
                if (message.BitStateAlternate1) { DeviceState = "ON"; }
            }
            else if (OutputNode2 is OutputNodeHigh)
            {
                if (message.BitStateAlternate2) { DeviceState = "ON"; }
            }
            else if (OutputNode2 is OutputNodeLow)
            {
                if (message.BitStateAlternate3) { DeviceState = "ON"; }
            }
        }

        public string Name
        {
            get { return _name; }
            set { Set(() => Name, ref _name, value); }
        }

        public OutputNodeVM OutputNode => _outputNodeVM;

        public override IEnumerable<OutputNodeVM> OutputNodes
        {
            get { yield return _outputNodeVM; }
        }

        /// <summary>
        /// Uses the page entry's element when it has one, otherwise the element owning the output
        /// node; Element below resolves the same way.
        /// </summary>
        public ElementType ElementType =>(_pageEntry.Element??_pageEntry.OutputNode.Owner.Parent).Type;

        public global::CALVAVO.Model.Element.Base Element => _pageEntry.Element ?? _pageEntry.OutputNode.Owner.Parent;

        public ICommand EditCommand
        {
            get { return _editCommand ?? (_editCommand = new EditModeCommand(MessengerInstance, OnEdit)); }
        }
        
        public ICommand SelectCommand
        {
            get { return _selectCommand ?? (_selectCommand = new StandardCommand(() => {OnSelect();})); }
        }
        
        protected void OnSelect()
        {
            // The reference pairs the output node with this page, matching the check in the
            // selection handler.
            var er = new ElementReference(OutputNode2, Parent.Page);
            MessengerInstance.Send(new SelectItemMessage(er));
        }
        
        protected void OnEdit()
        {
            // Editing opens the element that owns the output node, not a page-specific reference.
            var element = OutputNode2.Owner.Parent;
            MessengerInstance.Send(new EditObjectMessage(element, null));
        }

        public bool IsSelectedItem
        {
            get { return _isSelectedItem; }
            set { Set(() => IsSelectedItem, ref _isSelectedItem, value); }
        }
    }
}
