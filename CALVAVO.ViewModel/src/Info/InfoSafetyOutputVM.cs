/*
 * Shows one safety output in the info view and offers edit, split and join commands, while delete
 * is always unavailable. On construction and on each update of the output, safetyOutput_Updated
 * re-reads the quick-view properties, type, name, the node wired to the latch-reset input, and the
 * output delay. It then re-evaluates edit and split. Split and join hand the work to the project,
 * whose checks decide when they are allowed, and then ask for the output to be unselected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;
using Base = CALVAVO.Model.Element.Base;

namespace CALVAVO.ViewModel.Info
{
    public class InfoSafetyOutputVM : InfoviewBase<SafetyOutput>
    {
        private IEnumerable<KVPInfo> _properties;
        private ElementType _elementType;
        private string _name;
        private OutputNode _latchResetNode;
        private string _latchResetName;
        private DelayType _outputDelayType;
        private TimeSpan? _outputDelayTime;

        public InfoSafetyOutputVM(SafetyOutput safetyOutput, Project project) : base(safetyOutput, project)
        {
            Base.UpdatedEventInfo.WeakSubscribe(safetyOutput, this, (t, s, e) => t.safetyOutput_Updated(s, e));
            // Run once directly so every bound value is filled before the first update event.
            safetyOutput_Updated(null, null);
        }

        private void safetyOutput_Updated(object sender, EventArgs e)
        {
            this.Properties = KVPInfo.FromProperties(_model.Properties, KVPInfo.KVPLocation.QuickView).ToArray();
            ElementType = _model.Type;
            Name = _model.FullName;
            // Takes the node of the first connected source only. With no source the result is
            // null, and the shown name becomes empty.
            LatchResetNode = _model.Properties.InputNodeLatchReset.ConnectedSources
                .Select(p => p.Node).FirstOrDefault();
            OutputDelayType = _model.Properties.OutputDelay.DelayType;
            // The delay time is only exposed when a delay type is set. For NONE it is null, so
            // bindings show no time even if the model holds a value.
            OutputDelayTime = OutputDelayType != DelayType.NONE ? _model.Properties.OutputDelay.DelayValue : default(TimeSpan?);
            // Reading EditCommand and SplitCommand here also creates them during the first update.
            EditCommand.RaiseCanExecuteChanged();
            SplitCommand.RaiseCanExecuteChanged();
        }

        public override ICommand DeleteCommand
        {
            get
            {
                // A new command that can never execute is returned on each read, so the output
                // cannot be deleted from this view.
                return new StandardCommand(
                    () => { },
                    () => { return false; }
                    );
            }
        }

        public Model.Element.SafetyOutput SafetyOutput
        {
            get { return _model; }
        }

        public IEnumerable<KVPInfo> Properties
        {
            get { return _properties; }
            private set { Set(() => this.Properties, ref _properties, value); }
        }

        public ElementType ElementType
        {
            get { return _elementType; }
            private set { Set(() => ElementType, ref _elementType, value); }
        }

        public string Name
        {
            get { return _name; }
            private set { Set(() => Name, ref _name, value); }
        }

        private OutputNode LatchResetNode
        {
            get { return _latchResetNode; }
            set
            {
                // Setting the same node again is skipped, which leaves LatchResetName untouched.
                if (value != _latchResetNode)
                {
                    // The name comes from the parent element of the node's owner. If the node, its
                    // owner or that parent is missing, an empty string is shown instead.
                    if (value != null && value.Owner != null && value.Owner.Parent != null)
                    {
                        LatchResetName = value.Owner.Parent.Properties.Name.Value;
                    }
                    else
                    {
                        LatchResetName = "";
                    }
                    // The node field is stored after the name, so LatchResetName already matches
                    // when the node change is raised.
                    Set(() => LatchResetNode, ref _latchResetNode, value);
                }
            }
        }

        public string LatchResetName
        {
            get { return _latchResetName; }
            private set { Set(() => LatchResetName, ref _latchResetName, value); }
        }

        public DelayType OutputDelayType
        {
            get { return _outputDelayType; }
            private set { Set(() => OutputDelayType, ref _outputDelayType, value); }
        }

        public TimeSpan? OutputDelayTime
        {
            get { return _outputDelayTime; }
            private set { Set(() => OutputDelayTime, ref _outputDelayTime, value); }
        }

        public EditModeCommand SplitCommand
        {
            get
            {
                if (_splitCommand == null)
                {
                    _splitCommand = new EditModeCommand(MessengerInstance, OnSplit, CanSplit);
                    _splitCommand.Label = TextVM.FromTextKey(TextKey.Split);
                }
                return _splitCommand;
            }
        }
        private EditModeCommand _splitCommand;

        public void OnSplit()
        {
            // The unselect message is sent only after the project has split the output.
            _project.SplitSafetyOutput(_model);
            MessengerInstance.Send(new Messages.UnselectItemMessage(_model));
        }

        public bool CanSplit()
        {
            // This method adds no check beyond the one the project makes.
            return _project.IsSafetyOutputSplitable(_model);
        }

        public EditModeCommand JoinCommand
        {
            get
            {
                if (_joinCommand == null)
                {
                    _joinCommand = new EditModeCommand(MessengerInstance, OnJoin, CanJoin);
                    _joinCommand.Label = TextVM.FromTextKey(TextKey.Join);
                }
                return _joinCommand;
            }
        }
        private EditModeCommand _joinCommand;

        public void OnJoin()
        {
            _project.JoinSafetyOutput(_model);
            MessengerInstance.Send(new Messages.UnselectItemMessage(_model));
        }

        public bool CanJoin()
        {
            return _project.IsSafetyOutputJoinable(_model);
        }

        public bool IsSplit
        {
            // An output counts as split when its circuit has exactly one terminal. With two
            // terminals this returns false.
            get { return _model.Properties.Circuit.TerminalsValue.Count == 1; }
        }

        public EditModeCommand EditCommand
        {
            get
            {
                if (_editCommand == null)
                {
                    _editCommand = new EditModeCommand(MessengerInstance, OnEdit, CanEdit);
                    _editCommand.Label = TextVM.FromTextKey(TextKey.Edit_Edit);
                }
                return _editCommand;
            }
        }
        private EditModeCommand _editCommand;

        public void OnEdit()
        {
            MessengerInstance.Send(new EditObjectMessage(_model));
        }

        public bool CanEdit()
        {
            return true;
        }

    }
}
