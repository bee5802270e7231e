/*
 * Base view model for one block on a functional page grid, keeping its position, drag-and-drop,
 * live monitoring state, timer progress and lockout log text in sync with the model and the
 * messenger. The constructor resolves the model element, subscribes to its changes and registers
 * messenger handlers. Element_Updated reads the grid position back from the page. DragComplete
 * writes a new location into a copy of the element's properties and applies it through the root
 * model. DeviceStateChanged, TimerChanged and LockoutLogChanged each filter incoming messages down
 * to this element before updating the bound properties.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using CALVAVO.Common.WPF.Drag;
using CALVAVO.Model.Services;
using CALVAVO.Common.WeakEvents;
using CALVAVO.ViewModel.Text;
using System.Text;
using CALVAVO.GaldeNo;
using System.Timers;
using CALVAVO.ViewModel.Functional.Routing;

namespace CALVAVO.ViewModel.Functional 
{
	public abstract class FunctionalElementVM : BlockVM, IDragSource, INotifyPropertyChanged
    {
        /// <summary>
        /// The page entry this block represents; it is also the key used with Page.HasEntry to look
        /// up the grid position.
        /// </summary>
        protected readonly Model.Functional.PageEntry _pageEntry;
        /// <summary>
        ///     Model's Element or OutputNode owner's parent
        /// </summary>
        protected readonly Model.Element.Base _element;
        /// <summary>
        /// Grid row and column of the entry, refreshed only from Page.HasEntry in Element_Updated.
        /// </summary>
        private int _row;
        private int _column;
        private string _deviceState;
        private bool _canDrag;
        private bool _displayTimer;
        /// <summary>
        /// Starts at 30 through the field, not the setter, so DisplayTimer stays false until
        /// TimerValue is assigned.
        /// </summary>
        private int _timerValue = 30;
        private string _timerTypeLabel = string.Empty;
        private List<GaldeNo.FaultLogRecord> _lockoutLogRecords;
        private TextVM _popupText;

        public FunctionalElementVM(FunctionalPageVM parent, Model.Functional.PageEntry pageEntry)
            : base(parent)
        {
            _pageEntry = pageEntry;
            // The entry is expected to carry either an Element or an OutputNode; for an output
            // node, the owning block's parent is used as the element.
            _element = _pageEntry.Element ?? _pageEntry.OutputNode.Owner.Parent;
            // Both the Updated event and property changes go to Element_Updated, so any change to
            // the element re-reads its grid position.
            Model.Element.Base.UpdatedEventInfo.WeakSubscribe(_element, this, (t, s, e) => t.Element_Updated(s, e));
            _element.PropertyChangedWeakSubscribe(this, (t, s, e) => t.Element_Updated(s, e));
            // Populates Row and Column at once instead of waiting for the first change event.
            Element_Updated(_element, null);
            // Takes the drag state from the current root, since the editing message below only
            // arrives when editing is toggled later.
            CanDragSet(RootVM.Find(MessengerInstance));
            MessengerInstance.Register<Messages.EditingEnabledChangedMessage>(this, (m) => CanDragSet(m.RootVM));
            MessengerInstance.Register<Messages.DeviceStateChangedMessage>(this, DeviceStateChanged);
            MessengerInstance.Register<Messages.UpdateTimerProgressMessage>(this, TimerChanged);
            MessengerInstance.Register<StateChangedLockoutLogRecordsEventArgs>(this, LockoutLogChanged);
            
        }

        /// <summary>
        /// Get all output nodes associated with this element.
        /// </summary>
        public abstract IEnumerable<OutputNodeVM> OutputNodes { get; }

        /// <summary>
        ///     View model's page entry.row  The physical grid row position
        /// </summary>
        public int Row
        {
            get { return _row; }
            protected set { Set(() => Row, ref _row, value); }
        }

        /// <summary>
        ///     View Model's page entry.column The physical grid column position
        /// </summary>
        public int Column
        {
            get { return _column; }
            protected set { Set(() => Column, ref _column, value); }
        }

        public string DeviceState
        {
            get { return _deviceState; }
            protected set { Set(() => DeviceState, ref _deviceState, value); }
        }

        public override int VisualColumn
        {
            // Each logical column takes two visual columns; for example, column 2 maps to visual
            // column 4.
            get { return (Column*2); }
        }

        public override int VisualRow
        {
            // Blocks in column 0 keep their row, while all other columns are shifted down one; row
            // 3 gives visual row 3 in column 0 and 4 in column 1.
            get { return ((Column == 0) ? Row : Row + 1); }
        }

        protected virtual void Element_Updated(object sender, EventArgs e)
        {
            int row, column;
            // If the entry is not on the page, Row and Column keep their previous values.
            if(Page.HasEntry(_pageEntry,out row, out column))
            {
                Row = row;
                Column = column;
                // VisualColumn and VisualRow are computed from Row and Column, so their change
                // notifications are raised by hand.
                RaisePropertyChanged(() => VisualColumn);
                RaisePropertyChanged(() => VisualRow);
            }
        }

        private void DeviceStateChanged(Messages.DeviceStateChangedMessage message)
        {
            // With monitoring off, every live display value is cleared; with it on, only a message
            // for this exact element instance changes the state.
            if (message.MonitoringOn)
            {
                // Reference equality is used, so a different element object with the same name
                // does not match.
                if (ReferenceEquals(message.Element,_element))
                {
                    switch (message.State)
                    {
                        case OperatingStateType.Off:
                            DisplayTimer = false;
                            DeviceState = "OFF";
                            break;
                        case OperatingStateType.On:
                            DisplayTimer = false;
                            // Linked items delegate to SetStateAccordingToBits; the base version
                            // does nothing, so DeviceState is left unchanged unless a subclass
                            // sets it.
                            if (this is LinkedItemVM)
                                SetStateAccordingToBits(message);
                            else DeviceState = "ON";
                            break;
                        case OperatingStateType.Fault:
                            DisplayTimer = false;
                            DeviceState = "FAULT";
                            break;
                        case OperatingStateType.Live:
                            DisplayTimer = false;
                            DeviceState = "LIVE";
                            break;
                        case OperatingStateType.Startup:
                            DisplayTimer = false;
                            DeviceState = "STARTUP";
                            break;
                    }
                }
                // Any monitoring message, even one for another element, gives a block with no
                // state yet the default "OFF".
                if (DeviceState == null)
                {
                    DeviceState = "OFF";
                }
            }
            else
            {
                // A null state, with the timer, lockout records and popup cleared, marks the block
                // as not monitored.
                DeviceState = null;
                DisplayTimer = false;
                LockoutLogRecords = null;
                PopupText = null;
            }
        }

        /// <summary>
        /// For floating blocks that are linked to a block (with the dashed rectangle around it) we display the state 
        /// of the block it is linked to but the state depends on whether the floating block represents an input or output node.
        /// Inputs nodes are represented as ON in red when the block is FAULT and are OFF when the linked block is ON.
        /// On the other hand output nodes are OFF when the linked block is in FAULT but are ON when the link block is ON.
        /// </summary>
        protected virtual void SetStateAccordingToBits(Messages.DeviceStateChangedMessage message)
        {
            
        }

        public bool CanDrag
        {
            get { return _canDrag; }
            private set { Set(() => CanDrag, ref _canDrag, value); }
        }

        /// <summary>
        /// Whether the block can be moved on the functional page.
        /// </summary>
        private void CanDragSet(RootVM rootVM)
        {
            // Dragging needs both a root view model and editing enabled; either missing disables
            // it.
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

            CanDrag = true;
        }

        DragDropContext IDragSource.DragDropContext { get { return DragDropContext.Default; } }

        void IDragSource.GetDropTargets(out IDropTarget[] valid, out IDropTarget[] potential)
        {
            IEnumerable<FunctionalLocationButtonVM> buttons = FunctionalLocationButtonVM.FindAll(MessengerInstance);

            // A location button is a target only if it is on the same page, visible, and at least
            // as large as this block in both visual spans.
            IDropTarget[] list = buttons.Where(b => ((b.Page == Page) && (b.Visible) && (b.VisualRowSpan >= VisualRowSpan) && ((b.VisualColumnSpan >= VisualColumnSpan)))).ToArray();

            potential = list;
            // Valid and potential targets are the same array.
            valid = potential;
        }

        void IDragSource.DragComplete(IDropTarget[] target)
        {
            // The first location button among the targets is used; if there is none, the drop is
            // ignored.
            FunctionalLocationButtonVM vm = target.OfType<FunctionalLocationButtonVM>().FirstOrDefault();
            if (vm == null)
                return; // No drop

            Model.Element.Base elem = _pageEntry.Element ?? _pageEntry.OutputNode.Owner.Parent;

            // Changes are made on a copy of the properties and then applied as a whole through
            // UpdateElementProperties.
            Model.Property.Owner properties = elem.Properties.CreateCopy();
            RootVM root = RootVM.Find(MessengerInstance);

            // Perform the change on the model...
            if (this is LinkedItemVM)
            {
                Model.Functional.GridPlacement existingLocation = new Model.Functional.GridPlacement { Page = Page, Row = Row, Column = Column };
                Model.Functional.GridPlacement newLocation = new Model.Functional.GridPlacement { Page = Page, Row = vm.Row, Column = vm.Column };
                // Takes the reference location at the block's current row and column on this page,
                // else the first one on the page; First throws if this page has none.
                Model.Functional.GridPlacement existingRef = properties.ReferenceLocations.Value.Where(rl => existingLocation.DoesMatch(rl)).FirstOrDefault() ?? // Use existing reference, or a new one on the page
                                                             properties.ReferenceLocations.Value.Where(rl => rl.Page == Page).First();
                // Removing before adding keeps the number of reference locations the same, so the
                // block moves instead of gaining a copy.
                properties.ReferenceLocations.Value.Remove(existingRef);
                properties.ReferenceLocations.Value.Add(newLocation);
                root.Model.UpdateElementProperties(elem, properties);
            }
            else
            {
                Model.Functional.GridPlacement newLocation = new Model.Functional.GridPlacement { Column = vm.Column, Row = vm.Row, Page = Page };
                // Non-linked blocks are moved by replacing their master location.
                properties.MasterLocation.Value = newLocation;
                root.Model.UpdateElementProperties(elem, properties);
            }
        }

        /// <summary>
        /// Matches on FullName rather than object identity.
        /// </summary>
        private void TimerChanged(Messages.UpdateTimerProgressMessage message)
        {
            //Not a perfect matching but it is functional
            if (_element.FullName == message.ElementTimer.Element.FullName)
            {
                if (_element is Model.SolidStateSafetyOutput || _element is Model.RelaySafetyOutput)
                {
                    double maxTimeInMs = _element.Properties.OutputDelay.DelayValue.TotalMilliseconds;
                    // Elapsed time as a truncated percent of the configured delay; for example,
                    // 1500 ms of 3000 ms gives 50. This branch leaves TimerTypeLabel as it was.
                    TimerValue = (int)(100d * message.ElementTimer.Time.TotalMilliseconds / maxTimeInMs);
                }
                else if (_element is Model.FunctionBlock.EnablingDevice)
                {
                    if (_element.Properties.MaximumEnablingTime != null)
                    {
                        double maxTimeInMs = _element.Properties.MaximumEnablingTime.Value.TotalMilliseconds;
                        TimerValue = (int)(100d * message.ElementTimer.Time.TotalMilliseconds / maxTimeInMs);
                        TimerTypeLabel = "E";
                    }      
                }
                else if (_element is Model.FunctionBlock.Delay)
                {
                    if (_element.Properties.OutputDelay != null)
                    {
                        double maxTimeInMs = _element.Properties.OutputDelay.DelayValue.TotalMilliseconds;
                        TimerValue = (int)(100d * message.ElementTimer.Time.TotalMilliseconds / maxTimeInMs);
                        TimerTypeLabel = "D";
                    }
                }
                else if (_element is Model.FunctionBlock.OneShot)
                {
                    if (_element.Properties.OneShotMode != null)
                    {
                        double maxTimeInMs = _element.Properties.OneShotMode.DelayValue.TotalMilliseconds;
                        TimerValue = (int)(100d * message.ElementTimer.Time.TotalMilliseconds / maxTimeInMs);
                        TimerTypeLabel = "OS";
                    }
                }
                else if (message.ElementTimer.TimerType == Model.ElementTimerType.MUTING_TIMER)
                {
                    if (_element.Properties.Muting != null)
                    {
                        double maxTimeInMs = _element.Properties.Muting.Value.TotalMilliseconds;
                        TimerValue = (int)(100d * message.ElementTimer.Time.TotalMilliseconds / maxTimeInMs);
                        TimerTypeLabel = "M";
                    }
                }
                else
                {
                    // Any other timer falls back to the bypass time limit.
                    if(_element.Properties.BypassTimeLimit !=null)
                    {
                        double maxTimeInMs = _element.Properties.BypassTimeLimit.Value.TotalMilliseconds;
                        TimerValue = (int)(100d * message.ElementTimer.Time.TotalMilliseconds / maxTimeInMs);
                        TimerTypeLabel = "BP";
                    }
                }
            }
        }

        public bool DisplayTimer
        {
            get { return _displayTimer; }
            set { Set(() => DisplayTimer, ref _displayTimer, value); }
        }

        public int TimerValue
        {
            get { return _timerValue; }
            set
            {
                Set(() => TimerValue, ref _timerValue, value);
                // Showing the timer follows the value, so any positive percent turns it on;
                // DeviceStateChanged turns it off again on each state change.
                DisplayTimer = (_timerValue > 0);
            }
        }


        public string TimerTypeLabel
        {
            get { return _timerTypeLabel; }
            set { Set(() => TimerTypeLabel, ref _timerTypeLabel, value); }
        }

        private void LockoutLogChanged(StateChangedLockoutLogRecordsEventArgs args)
        {
            // Keeps only the records whose InstanceID equals this element's FullName; ToList
            // yields an empty list, not null, when none match.
            LockoutLogRecords = args.LockoutLogRecords.Where(l => l.InstanceID == _element.FullName).ToList();
            // The popup is cleared first, so it stays null when no records match.
            PopupText = null;
            if (_lockoutLogRecords.Count > 0)
            {
                StringBuilder sb = new StringBuilder();

                foreach (FaultLogRecord lock_out in _lockoutLogRecords)
                {
                    // Each record adds "GeneralErrorCode:ErrorCodeID - InstanceID", and the
                    // records are concatenated one after another.
                    sb.Append(lock_out.GeneralErrorCode.ToString() + ":" + lock_out.ErrorCodeID.ToString() + " - " + lock_out.InstanceID);
                }

                PopupText = new StringTextVM(sb.ToString());
            }
        }

        public List<GaldeNo.FaultLogRecord> LockoutLogRecords
        {
            get { return _lockoutLogRecords; }
            set { Set(() => LockoutLogRecords, ref _lockoutLogRecords, value); }
        }

        public TextVM PopupText
        {
            get { return _popupText; }
            set { Set(() => PopupText, ref _popupText, value); }
        }
    }
}
