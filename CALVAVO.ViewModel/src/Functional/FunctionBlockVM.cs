/*
 * View model for a function block on a functional page, wrapping the model block in a PageEntry
 * for the base element view model. It creates an output node view model for each output node the
 * block's properties define, up to six, and merges the points built for each input node into one
 * InputPoints collection. Messenger registrations keep IsSelectedItem in step with the current
 * selection. For press-control blocks they also show or hide the high and low outputs. The edit
 * and select commands only send messages carrying the model block.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using CALVAVO.Common;
using CALVAVO.Common.Collections;
using CALVAVO.Common.Geometry;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.FunctionBlock;
using CALVAVO.Model.Functional;
using CALVAVO.Model.Property;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Dialogs;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Functional
{
    public class FunctionBlockVM : FunctionalElementVM
    {
        /// <summary>
        /// Each output node field stays null when the model has no such node; OutputNodes skips the
        /// null ones.
        /// </summary>
        private readonly OutputNodeVM _outputNodePri;
        private readonly OutputNodeVM _outputNodeAux;
        private readonly OutputNodeVM _outputNodeHigh;
        private readonly OutputNodeVM _outputNodeLow;
        private readonly OutputNodeVM _outputNodeUp;
        private readonly OutputNodeVM _outputNodeDown;
        /// <summary>
        /// Union of the per-input-node point collections, so adding or removing points in any child
        /// shows up here.
        /// </summary>
        private readonly IBulkObservableCollection<InputPointVM> _inputPoints;
        private readonly LiveElementStateVM _liveElementState;
        private bool _isSelectedItem;
        private bool _hasReferences;
        private string _name;
        private ICommand _editCommand;
        private ICommand _selectCommand;
        private DelayType _delayType;
        private OneShotType _oneShotType;
        private TextVM _delayLabel;

        /// <summary>
        /// True only when the wrapped model block is a OneShot.
        /// </summary>
        public bool IsOneShotFunctionBlock { get { return FunctionBlock is OneShot; } }

        /// <summary>
        /// Set raises a change notification only when the value differs from the stored one.
        /// </summary>
        public DelayType DelayType
        {
            get { return _delayType; }
            set { Set(() => DelayType, ref _delayType, value); }
        }

        public OneShotType OneShotType
        {
            get { return _oneShotType; }
            set { Set(() => OneShotType, ref _oneShotType, value); }
        }

        public TextVM DelayLabel
        {
            get { return _delayLabel; }
            set { Set(() => DelayLabel, ref _delayLabel, value); }
        }

        /// <summary>
        /// FunctionBlock reads the element back out of the PageEntry handed to the base, so it is
        /// usable in the constructor body.
        /// </summary>
        public FunctionBlockVM(Block functionBlock, FunctionalPageVM parent)
            : base(parent, new PageEntry(functionBlock))
        {
            // An output view model is built only for nodes the block's properties actually define;
            // all six receive the same project, model block and page.
            if (functionBlock.Properties.OutputNodePrimary != null)
                _outputNodePri = new OutputNodeVM(functionBlock.Properties.OutputNodePrimary, this.Parent.Project, functionBlock, parent);
            if (functionBlock.Properties.OutputNodeSecondary != null)
                _outputNodeAux = new OutputNodeVM(functionBlock.Properties.OutputNodeSecondary, this.Parent.Project, functionBlock, parent);
            if (functionBlock.Properties.OutputNodeUp != null)
                _outputNodeUp = new OutputNodeVM(functionBlock.Properties.OutputNodeUp, this.Parent.Project, functionBlock, parent);
            if (functionBlock.Properties.OutputNodeDown != null)
                _outputNodeDown = new OutputNodeVM(functionBlock.Properties.OutputNodeDown, this.Parent.Project, functionBlock, parent);
            if (functionBlock.Properties.OutputNodeHigh != null)
                _outputNodeHigh = new OutputNodeVM(functionBlock.Properties.OutputNodeHigh, this.Parent.Project, functionBlock, parent);
            if (functionBlock.Properties.OutputNodeLow != null)
                _outputNodeLow = new OutputNodeVM(functionBlock.Properties.OutputNodeLow, this.Parent.Project, functionBlock, parent);
            // One NodeToPoints per model input node, each given the project, block and page; the
            // union below exposes all of their points as one collection.
            var inputChildren = FunctionBlock.Properties.InputNodes.Select(np => new NodeToPoints(np, Parent.Project, functionBlock, parent));
            _inputPoints = new UnionBulkObservableCollection<InputPointVM>(new BulkObservableCollection<IBulkObservableCollection<InputPointVM>>(inputChildren));

            _liveElementState = new LiveElementStateVM(functionBlock);

            // Only press-control blocks subscribe to SQS selection messages, so no other block
            // reacts to them.
            if (functionBlock is PressControl)
            {
                MessengerInstance.Register<PressControlSQSSelectionChanged>(this, OnPressControlSQSSelectionChanged);
            }

            // Every block receives every selection change and checks membership itself.
            MessengerInstance.Register<SelectionChangedMessage>(this, OnSelectionChanged);

        }
        /// <summary>
        /// Sets the flag false whenever a selection arrives that does not contain this block's
        /// model, so deselection needs no separate message.
        /// </summary>
        private void OnSelectionChanged(SelectionChangedMessage msg)
        {
            this.IsSelectedItem = msg.SelectedItems.Contains(FunctionBlock);
        }

        /// <summary>
        /// Press-control blocks all receive the same message, so the name comparison picks out the
        /// one it is meant for.
        /// </summary>
        private void OnPressControlSQSSelectionChanged(PressControlSQSSelectionChanged message)
        {
            if ((_element is PressControl) && (_element.Properties.Name.Value.Equals(message.Name)))
            {
                var pc = _element as PressControl;
                // Both high and low outputs are shown together only when the message marks the
                // block selected and the press-control input node is visible; any other case hides
                // both.
                if ((message.Selected) &&
                    (pc.Properties.InputNodePressControlInputs.Visibility == NodeVisibility.Visible))
                {
                    _outputNodeHigh.Visible = true;
                    _outputNodeLow.Visible = true;
                }
                else
                {
                    _outputNodeHigh.Visible = false;
                    _outputNodeLow.Visible = false;
                }
            }
        }

        /// <summary>
        /// Null if the page entry's element is not a Block.
        /// </summary>
        public Block FunctionBlock { get { return _pageEntry.Element as Block; } }

        /// <summary>
        /// A function block spans three grid rows, so BlockedCoordinates reports three cells in its
        /// single column.
        /// </summary>
        public override int VisualRowSpan
        {
            get { return 3; }
        }

        public Thickness Margin
        {
            get { return new Thickness(0, 0, 0, 0); }
        }

        public string Name
        {
            get { return _name; }
            set { Set(() => Name, ref _name, value); }
        }

        public bool HasReferences
        {
            get { return _hasReferences; }
            private set { Set(() => HasReferences, ref _hasReferences, value); }
        }

        public bool IsSelectedItem
        {
            get { return _isSelectedItem; }
            set { Set(() => IsSelectedItem, ref _isSelectedItem, value); }
        }

        public OutputNodeVM OutputNodePri
        {
            get { return _outputNodePri; }
        }

        public OutputNodeVM OutputNodeAux
        {
            get { return _outputNodeAux; }
        }

        /// <summary>
        /// Fixed order: primary, auxiliary, up, down, high, low, skipping absent nodes; a block
        /// with only primary and high outputs yields those two.
        /// </summary>
        public override IEnumerable<OutputNodeVM> OutputNodes
        {
            get
            {
                if (OutputNodePri != null)
                    yield return OutputNodePri;
                if (OutputNodeAux != null)
                    yield return OutputNodeAux;
                if (_outputNodeUp != null)
                    yield return _outputNodeUp;
                if (_outputNodeDown != null)
                    yield return _outputNodeDown;
                if (_outputNodeHigh != null)
                    yield return _outputNodeHigh;
                if (_outputNodeLow != null)
                    yield return _outputNodeLow;
            }
        }

        public IBulkObservableCollection<InputPointVM> InputPoints
        {
            get { return _inputPoints; }
        }

        public LiveElementStateVM LiveElementState
        {
            get { return _liveElementState; }
        }

        /// <summary>
        /// Built on first access and cached, so bindings share one command instance.
        /// </summary>
        public ICommand EditCommand
        {
            get
            {
                if (_editCommand == null)
                    _editCommand = new EditModeCommand(MessengerInstance, () => OnEdit());
                return _editCommand;
            }
        }

      

        /// <summary>
        /// Sends the model block, not this view model, in the selection request.
        /// </summary>
        public ICommand SelectCommand
        {
            get
            {
                if (_selectCommand == null)
                    _selectCommand = new StandardCommand(() => MessengerInstance.Send(new SelectItemMessage(this.FunctionBlock)));
                return _selectCommand;
            }
        }

        /// <summary>
        /// Asks whichever receiver handles EditObjectMessage to edit the model block.
        /// </summary>
        protected void OnEdit()
        {
            MessengerInstance.Send(new EditObjectMessage(FunctionBlock));
        }

    }


}
