/*
 * View model for one output node of an element on a functional page, used as the drag source when
 * the user draws a connection. Visible and IsInvertedOutput mirror the model node's visibility and
 * polarity, while CanDrag follows the root view model's editing flag. When a drag starts,
 * GetDropTargets asks the project which inputs this node may feed, keeps the input points on the
 * same page, and marks each with help text and a preferred flag. DragComplete then writes the
 * connection into a copy of the target's owner and passes that copy to the project. FindAll
 * collects every registered node through a broadcast message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using GalaSoft.MvvmLight.Messaging;
using CALVAVO.Common;
using CALVAVO.Common.Collections;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Common.WPF.Drag;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.FunctionBlock;
using CALVAVO.Model.Functional;
using CALVAVO.Model.Property;
using CALVAVO.Model.SafetyInput;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Dialogs;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;
using Base = CALVAVO.Model.Element.Base;

namespace CALVAVO.ViewModel.Functional
{
    public class OutputNodeVM : ViewModelBase, IDragSource, IDropTarget, IDragSourceHandleOffset
    {
        /// <summary>
        /// Each registered node appends itself in its FindAllMessage handler during the synchronous
        /// Send, so the list holds every node that is still registered.
        /// </summary>
        public static IEnumerable<OutputNodeVM> FindAll(IMessenger messenger)
        {
            var msg = new FindAllMessage();
            messenger.Send(msg);
            return msg.Nodes;
        }


        /// <summary>
        /// Carries the list that receivers fill; the sender reads it after Send returns.
        /// </summary>
        public class FindAllMessage
        {
            public readonly List<OutputNodeVM> Nodes = new List<OutputNodeVM>();

        }
        private readonly OutputNode _functionalConnection;
        private readonly Project _project;
        private readonly Base _element;
        private readonly FunctionalPageVM _functionalPageVM;
        private bool _isInvertedOutput;
        /// <summary>
        /// Starts true but is overwritten from the model in the constructor.
        /// </summary>
        private bool _visible = true;
        private bool _canDrag;
        private Text.TextVM _helpText;
        private bool _dragDisabled;
        private bool _isPreferredDragTarget;

        public OutputNodeVM(OutputNode functionalConnection, Project project, Base element, FunctionalPageVM functionalPageVM)
        {
            this._functionalConnection = functionalConnection;
            this._project = project;
            this._element = element;
            this._functionalPageVM = functionalPageVM;


            MessengerInstance.Register<FindAllMessage>(this, msg => msg.Nodes.Add(this));


            // Seeds CanDrag from the current root view model, then tracks later editing toggles
            // through the message below.
            CanDragSet(RootVM.Find(MessengerInstance));
            MessengerInstance.Register<EditingEnabledChangedMessage>(this, m => CanDragSet(m.RootVM));

            // The weak subscription keeps the model node's event from holding this view model
            // alive.
            functionalConnection.PropertyChangedWeakSubscribe(this, (t, s, e) => t.functionalConnection_PropertyChanged(s, e));
            // Called once with nulls to sync initial state; the handler ignores its arguments and
            // re-reads both properties on any change.
            functionalConnection_PropertyChanged(null, null);
        }

        private void functionalConnection_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Visible = _functionalConnection.Visibility == NodeVisibility.Visible;
            IsInvertedOutput = _functionalConnection.Polarity == NodePolarity.Inverted;
        }

        public bool IsInvertedOutput
        {
            get { return _isInvertedOutput; }
            private set { Set(() => IsInvertedOutput, ref _isInvertedOutput, value); }
        }

        /// <summary>
        /// Output nodes never show an inverted input.
        /// </summary>
        public bool IsInvertedInput
        {
            get { return false; }
        }

        /// <summary>
        /// Labels appear only on nodes of press-control function blocks and homing cell blocks.
        /// </summary>
        public bool ShowLabel
        {
            get { return _element.Type == ElementType.FUNCTION_BLOCK_PRESS_CONTROL || _element.Type == ElementType.HOMING_CELL_BLOCK; }
        }

        public FunctionalPageVM FunctionalPage
        {
            get { return _functionalPageVM; }
        }

        public bool Visible
        {
            get { return _visible; }
            set { Set(() => Visible, ref _visible, value); }
        }

        public OutputNode FunctionalConnection { get { return _functionalConnection; } }
        public Base Element { get { return _element; } }

        public override string ToString()
        {
            return string.Format("{0}({1})", base.ToString(), _element.Properties.Name.Value);
        }

        public bool CanDrag
        {
            get { return _canDrag; }
            private set { Set(() => CanDrag, ref _canDrag, value); }
        }

        /// <summary>
        /// Dragging is allowed only when a root view model exists and has editing enabled.
        /// </summary>
        void CanDragSet(RootVM rootVM)
        {
            if (rootVM == null)
                this.CanDrag = false;
            else if (!rootVM.EditingEnabled)
                this.CanDrag = false;
            else
                this.CanDrag = true;
        }


        /// <summary>
        /// Potential targets are same-page input points the project returned for this output; valid
        /// ones are the subset whose result is available. The flag anyAllowed decides whether this
        /// drag stays enabled.
        /// </summary>
        public void GetDropTargets(out IDropTarget[] valid, out IDropTarget[] potential)
        {
            var queryResults = _project.QueryValidConnectionInputs(this.FunctionalConnection);

            // Only input points on this node's page count, and points still being attached are
            // left out.
            var candidates = InputPointVM.FindAll(MessengerInstance)
                .Where(inputPoint => inputPoint.AttachingStartPoint == null) // ignore nodes that are new and don't have real nodes yet
                .Where(inputPoint => inputPoint.FunctionalPage == this.FunctionalPage);

            potential = candidates.Where(inputPoint => queryResults.Any(qr => qr.Value.Target == inputPoint.FunctionalConnection)).ToArray();
            valid = potential.OfType<InputPointVM>().Where(ip => queryResults.Where(qr => qr.IsAvailable).Any(qr => qr.Value.Target == ip.FunctionalConnection)).ToArray();

            // With no potential targets the flag stays false and the drag is disabled below.
            bool anyAllowed = false;
            foreach (InputPointVM node in potential.OfType<InputPointVM>())
            {
                // First always finds a match, because potential was filtered by the same target
                // comparison.
                var queryResult = queryResults.First(qr => qr.Value.Target == node.FunctionalConnection);
                if (queryResult.IsAvailable)
                {
                    node.HelpText = null;
                    anyAllowed = true;
                }
                else
                {

                    // Unavailable targets broken only by rules other than A97 or A5 still keep the
                    // drag enabled, while still getting the violation help text.
                    if (queryResult.Value.Flags.ConnectionRule != Model.Rules.ConnectionRule.A97 &&
                        queryResult.Value.Flags.ConnectionRule != Model.Rules.ConnectionRule.A5
                    )
                        anyAllowed = true;

                    // The help text is a rule-violation message formatted with the rule's
                    // specification ID.
                    var genericID = queryResult.Value.Flags.ConnectionRule.SpecificationID;
                    var par0 = new StringTextVM(genericID);
                        var label = new FormatTextVM(TextVM.FromTextKey(TextKey.STR_WP_RULEVIOLATION), new TextVM[] { par0 });
                    node.HelpText = label;
                    
                }
                node.IsPreferredDropTarget = queryResult.Value.Flags.IsPreferred;
            }

            // When no target is allowed, this node shows a not-applicable message and DragDisabled
            // makes HandleOffset pin the drag handle at zero offset.
            if (!anyAllowed)
            {
                HelpText = new KeyTextVM(TextKey.STR_ERROR_MESSAGE_USER_ACTION_NA);
                this.DragDisabled = true;
            }
            else
            {
                HelpText = null;
                this.DragDisabled = false;
            }

        }


        /// <summary>
        /// Only the first input point among the targets is connected; the loop breaks after it.
        /// </summary>
        public void DragComplete(IDropTarget[] targets)
        {
            this.DragDisabled = false;
            foreach (InputPointVM targetNode in targets.OfType<InputPointVM>())
            {
                // The connection is added to a copy of the target's owner, and the copy replaces
                // the element's properties through the project, instead of mutating the live
                // model.
                var newOwner = targetNode.FunctionalConnection.Owner.CreateCopy();
                var targetCopy = newOwner.OfType<InputNode>().First(p => p.Type == targetNode.FunctionalConnection.Type);
                targetCopy.AddSourceNode(this.FunctionalConnection, targetNode.SlotIndex);
                // The foot-pedal check only warns; the connection is still applied on the next
                // line.
                if (this.FunctionalConnection.Owner.Parent is FootPedal)
                    HandlePressGOConnection(targetCopy);
                _project.UpdateElementProperties(targetNode.Element, newOwner);
                break;
            }
        }

        /// <summary>
        /// Warns when a foot-pedal output is wired into a press control's THC input while the press
        /// control's inputs block already shows its foot-pedal input node.
        /// </summary>
        private void HandlePressGOConnection(InputNode goNode)
        {
            var master = goNode.Owner.Parent as PressControl;
            if ((master != null) && (goNode is InputNodeTHC))
            {
                var functionBlock = master.PressInputsFunctionBlock;
                if ((functionBlock != null) && (functionBlock.Properties.InputNodePressControlFootPedal.Visibility == NodeVisibility.Visible))
                {
                    ViewModelBase.Invoke(() => new AlertVM(new KeyTextVM(Language.TextKey.STR_EROOR_MESSAGE_INVALID_SOURCE))
                    {
                        HeaderText = new KeyTextVM(Language.TextKey.STR_WARNING),
                        ShowWarningIcon = true
                    }.Show());
                }
            }
        }
        /// <summary>
        /// A zero vector keeps the drag handle in place while the drag is disabled.
        /// </summary>
        Vector IDragSourceHandleOffset.HandleOffset(Vector origVector)
        {
            return this.DragDisabled ? new Vector(0, 0) : origVector;
            
        }

        /// <summary>
        /// Both the drag-source and drop-target roles use the default context.
        /// </summary>
        public DragDropContext DragDropContext
        {
            get { return DragDropContext.Default; }
        }

        DragDropContext IDropTarget.DragDropContext
        {
            get { return DragDropContext.Default; }
        }



        public Text.TextVM HelpText
        {
            get { return _helpText; }
            set { Set(() => HelpText, ref _helpText, value); }
        }

        public bool DragDisabled
        {
            get { return _dragDisabled; }
            set { Set(() => DragDisabled, ref _dragDisabled, value); }
        }

        public bool IsPreferredDropTarget
        {
            get { return _isPreferredDragTarget; }
            set { Set(() => IsPreferredDropTarget, ref _isPreferredDragTarget, value); }
        }

        
    }
}
