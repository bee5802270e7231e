/*
 * View model for one source slot of an element's input node on a functional page; it acts as a
 * drag source and a drop target for wiring a connection. The constructor reads the slot's source
 * to record the output it is attached to and its muted state. A subscription to the element's
 * Updated event then keeps the inverted and muted flags current. Dragging is allowed only while
 * editing is enabled and the slot is unconnected, and this is checked again on each
 * EditingEnabledChangedMessage. During a drag, GetDropTargets asks the project which outputs may
 * connect and marks the matching output node view models on the same page. DragComplete then
 * clones the element's properties, attaches the chosen output at this slot and commits the change
 * through the project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using CALVAVO.Common.Collections;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Common.WPF.Drag;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Functional;
using CALVAVO.Model.Property;
using CALVAVO.Model.Query;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Functional
{
    public class InputPointVM : ViewModelBase,IDragSourceHandleOffset, IDragSource, IDropTarget,IHelpText
    {
        /// <summary>
        /// Each instance takes the next value of the static counter; ToString prints it so points
        /// of the same element and node type can be told apart.
        /// </summary>
        private readonly int _id = _idSeed++;

        private static int _idSeed = 0;
        
        /// <summary>
        /// Same broadcast pattern as the location buttons, except that a point answers only while
        /// its container still holds it.
        /// </summary>
        public static IEnumerable<InputPointVM> FindAll(IMessenger messenger)
        {
            var msg = new FindAllMessage();
            messenger.Send(msg);
            return msg.Nodes;
        }

        private readonly InputNode _functionalConnection;
        private readonly Project _project;
        private readonly global::CALVAVO.Model.Element.Base _element;
        private readonly int _slotIndex;
        private readonly OutputNode _attachingPoint;
        private readonly IBulkObservableCollection<InputPointVM> _container;

        private bool _isMuted;
        private bool _isInvertedInput;
        private bool _isPreferredDragTarget;
        private bool _canDrag;
        private TextVM _helpText;
        private readonly FunctionalPageVM _functionalPageVM;
        private bool _dragDisabled;


        public InputPointVM(InputNode functionalConnection, Project project, global::CALVAVO.Model.Element.Base element, int slotIndex,          
            IBulkObservableCollection<InputPointVM> container, FunctionalPageVM functionalPageVM)
        {
            _functionalConnection = functionalConnection;
            _project = project;
            _element = element;
            _slotIndex = slotIndex;
            _functionalPageVM = functionalPageVM;

            // The slot index is used directly here, so at construction it must be below the number
            // of enabled sources.
            InputNode.Source source = _functionalConnection.EnabledSources[_slotIndex];
            if (source.IsConnected)
                _attachingPoint = source.Node;

            IsMuted = source.Mutability == NodeMutability.Muted;
            _container = container;
            MessengerInstance.Register<FindAllMessage>(this, OnFindAllMessageBroadcast);
            // Sets the starting CanDrag from the current root view model; a null root leaves
            // dragging off.
            CanDragSet(RootVM.Find(MessengerInstance));

            MessengerInstance.Register<EditingEnabledChangedMessage>(this,m =>
            {
                CanDragSet(m.RootVM);
            });
            
            // Routes the element's Updated event to element_Updated on the target instance passed
            // in as t.
            global::CALVAVO.Common.WeakEvents.Extensions.WeakSubscribe<global::CALVAVO.Model.Element.Base, InputPointVM, EventArgs>(
                global::CALVAVO.Model.Element.Base.UpdatedEventInfo, _element, this, (t, s, e) => t.element_Updated(s, e));
            // Called once by hand so that IsInvertedInput and IsMuted are set before any update
            // arrives.
            element_Updated(null,null);
        }
        

        public FunctionalPageVM FunctionalPage => _functionalPageVM;

        private void element_Updated(object sender, EventArgs e)
        {
            //index is > than number of enable sources, during channel mapping (setMode with preview), because indexToChange update first
            
            if (_functionalConnection.EnabledSources.Count > SlotIndex){
                InputNode.Source source = _functionalConnection.EnabledSources[_slotIndex];
                IsInvertedInput = source.Polarity == NodePolarity.Inverted;
                IsMuted = source.Mutability == NodeMutability.Muted;              
            }
        }

        private void OnFindAllMessageBroadcast(FindAllMessage message)
        {
            //unless the contained is removed, it is contained, not recursive but immediate container content
            if (_container.Contains(this))
            {
                message.Nodes.Add(this);
            }
        }

        public bool IsMuted
        {
            get { return _isMuted; }
            private set { Set(() => IsMuted, ref _isMuted, value); }
        }

        public bool IsInvertedInput
        {
            get { return _isInvertedInput; }
            private set { Set(() => IsInvertedInput, ref _isInvertedInput, value); }
        }

        public bool IsInvertedOutput
        {
            get { return false; }
        }

        /// <summary>
        /// Labels are shown for function blocks, safety outputs and the two listed input element
        /// types only.
        /// </summary>
        public bool ShowLabel => _element is FunctionBlock ||
                                 _element is SafetyOutput ||
                                 _element.Type == global::CALVAVO.Model.ElementType.SAFETY_INPUT_MUTING_SENSOR_PAIR ||
                                 _element.Type == global::CALVAVO.Model.ElementType.SAFETY_INPUT_PRESS_CONTROL_MUTE_SENSOR;

        public override string ToString()
        {
            return
                $"{base.ToString()}({_element.Properties.Name.Value},{_functionalConnection.Type},{_id})";
        }

        public Node AttachingStartPoint => _attachingPoint;

        
        public global::CALVAVO.Model.Element.Base Element => _element;

        public int SlotIndex => _slotIndex;

        public InputNode FunctionalConnection => _functionalConnection;

        #region IDropTarget

        public bool IsPreferredDropTarget
        {
            get => _isPreferredDragTarget;
            set => Set(() => IsPreferredDropTarget, ref _isPreferredDragTarget, value);
        }

        #endregion
    
        public bool CanDrag
        {
            get => _canDrag;
            private set => Set(() => CanDrag, ref _canDrag, value);
        }

        public class FindAllMessage
        {
            public readonly List<InputPointVM> Nodes = new List<InputPointVM>();
        }
        
        private void CanDragSet(RootVM rootVM)
        {
            if (rootVM == null)
            {
                CanDrag = false;
                return;
            }
            if (!rootVM.EditingEnabled)
            {
                CanDrag = false;
                return;
            }
            
            // A slot that already has a source output cannot be dragged.
            CanDrag = this._attachingPoint == null;
        }

        void IDragSource.GetDropTargets(out IDropTarget[] valid, out IDropTarget[] potential)
        {
            // Each query result names a target output node, whether it is available, and flags
            // with the governing connection rule and a preference.
            var queryResults = _project.QueryValidConnectionOutputs(this._functionalConnection);
            
            // Only output nodes on this point's own page are considered as targets.
            var outputNodes = OutputNodeVM.FindAll(MessengerInstance).Where(node => (node).FunctionalPage == this.FunctionalPage).ToArray();
            
            var anyFormulaFound = false;

            // Potential targets are visible output nodes that appear as the target of any result;
            // valid ones are the subset whose result is available.
            potential=outputNodes.Where(ip => queryResults.Any(qr => qr.Value.Target == ip.FunctionalConnection)).Where(ip=>ip.Visible).ToArray();
            valid=potential.OfType<OutputNodeVM>().Where(ip => queryResults.Where(qr=>qr.IsAvailable).Any(qr=>qr.Value.Target==ip.FunctionalConnection)).ToArray();

            foreach (var node in potential.OfType<OutputNodeVM>())
            {
                // First cannot miss here, because potential was filtered to nodes that have a
                // matching result.
                var result = queryResults.First(qr => qr.Value.Target==node.FunctionalConnection);

                if (result.IsAvailable)
                {
                    node.HelpText = null;
                    anyFormulaFound = true;
                }
                else
                {
                    // A blocked target still counts as connectable unless its rule is A97 or A5.
                    // If every potential target is blocked by those two rules alone, dragging is
                    // disabled below.
                    if (result.Value.Flags.ConnectionRule != Model.Rules.ConnectionRule.A97 && result.Value.Flags.ConnectionRule != Model.Rules.ConnectionRule.A5)
                        anyFormulaFound = true;

                    // The blocked target's help text wraps the rule's specification ID in the
                    // not-permitted message.
                    var detailVM = new StringTextVM(result.Value.Flags.ConnectionRule.SpecificationID);
                    var descVM = new FormatTextVM(TextVM.FromTextKey(TextKey.CONNECTION_NOT_PERMITTED_MESSAGE), detailVM);                    
                    node.HelpText= descVM;                    
                }
                
                // Set for every potential target, whether or not it is available.
                node.IsPreferredDropTarget=result.Value.Flags.IsPreferred;
            }
               

 

            //if the any of the found compatible output nodes (potential ones) can produce a compatible connection, 
            //(i.e. is not in violation of some rule, e.g. A97), HL2 and HL2B)
            //we must allow drag&drop and thereby fail on creation
            if (!anyFormulaFound)
            {
                // With no connectable candidate, the help text explains why and DragDisabled makes
                // HandleOffset pin the drag handle.
                HelpText = new KeyTextVM(TextKey.INPUT_NODE_PAIR_BLOCK_INV);
                DragDisabled = true;
                return;
            }
            else
            {
                HelpText = null;
                DragDisabled = false;
            }
           
        }

        Vector IDragSourceHandleOffset.HandleOffset(Vector origVector)
        {
            if (DragDisabled)
            {
                // A zero offset keeps the drag handle from moving while dragging is disabled.
                return new Vector(0, 0);
            }
            
            return origVector;
        }

        void IDragSource.DragComplete(IDropTarget[] targets)
        {
            // Clears any disable left by GetDropTargets before the drop is handled.
            DragDisabled = false;
            // Only the first OutputNodeVM among the targets is connected, because the loop returns
            // after it; other target kinds are skipped, and an empty array changes nothing.
            foreach (var node in targets.OfType<OutputNodeVM>())
            {
                var newProperties = _element.Properties.CreateCopy(); // Need to clone this, since we're going to change the value
                // Finds the input node in the copy with the same type as this point's node; First
                // throws if the copy has none.
                var fc = newProperties.OfType<InputNode>().First(p => p.Type == _functionalConnection.Type);

                // The new source goes into this point's slot index of the copied node.
                fc.AddSourceNode(node.FunctionalConnection, SlotIndex);

                _project.UpdateElementProperties(_element, newProperties);
                return;
            }
        }

        DragDropContext IDragSource.DragDropContext => DragDropContext.Default;

        DragDropContext IDropTarget.DragDropContext => DragDropContext.Default;

        public TextVM HelpText
        {
            get { return _helpText; }
            set { Set(() => HelpText, ref _helpText, value); }
        }

        public bool DragDisabled
        {
            get { return _dragDisabled; }
            set { Set(() => DragDisabled, ref _dragDisabled, value); }
        }
    }
}
