/*
 * Base view model for industrial Ethernet pages that tracks one selected virtual status output
 * slot in the project. Setting CurrentVSO runs OnSelect, which sends unselect messages for every
 * selected VirtualStatusOutput and then a select message for the output whose number matches the
 * slot. OnEdit uses the same slot: it opens the add dialog when the slot is empty and then sends
 * an edit message. GetFunctionString turns an output's type into display text. The printing flags
 * are read from the RootVM found through the messenger.
 */
using CALVAVO.Model.Element;
using static CALVAVO.Model.Property.Selections.ProfinetLocation;
using System.Linq;
using CALVAVO.ViewModel.Text;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Dialogs;
using CALVAVO.Model.Query;
using CALVAVO.Model;
using System;

namespace CALVAVO.ViewModel.IndustrialEthernet
{
    public abstract class IndustrialEthernetBaseVM : ViewModelBase
    {
        #region Protected fields

        /// <summary>
        /// Shared with subclasses; slot lookups search this project's VirtualStatusOutputs.
        /// </summary>
        protected Project _project;

        /// <summary>
        /// Ready-made labels for subclasses to display.
        /// </summary>
        protected readonly TextVM ClickToAddLabel = new KeyTextVM(Language.TextKey.CLICK_TO_ADD);
        protected readonly TextVM UnassignedLabel = new KeyTextVM(Language.TextKey.UNASSIGNED_VSOS);

        #endregion Protected fields

        #region Private fields

        /// <summary>
        /// -1 means no slot is selected; OnSelect and OnEdit return early for any negative value.
        /// </summary>
        private int _currentVSO = -1;

        private EditModeCommand _editCommand;

        #endregion Private fields

        #region Constructor

        public IndustrialEthernetBaseVM(Project project)
        {
            _project = project;
        }

        #endregion Constructor

        #region Public properties

        /// <summary>
        /// Each set runs OnSelect, even when the value is unchanged, so assigning the same slot
        /// re-sends the unselect and select messages.
        /// </summary>
        public int CurrentVSO
        {
            get => _currentVSO;
            set
            {
                _currentVSO = value;
                OnSelect();
            }
        }

        /// <summary>
        /// Both flags look up the RootVM through MessengerInstance on every read rather than
        /// caching it.
        /// </summary>
        public bool IsPrinting => RootVM.Find(MessengerInstance).IsPrinting;

        public bool IsNotPrinting => !RootVM.Find(MessengerInstance).IsPrinting;

        #endregion Public properties

        #region Public methods

        /// <summary>
        /// Each subclass supplies its own caption.
        /// </summary>
        public abstract KeyTextVM Name { get; }

        /// <summary>
        /// Passes the current slot, which may be -1 when nothing is selected, and null as the third
        /// argument.
        /// </summary>
        public void ShowAddInput()
		{
            MessengerInstance.Send(new ShowDialogMessage(new AddVSOVM(_project, CurrentVSO, null)));
        }

        /// <summary>
        /// Most types pair a language key with the FullName of the selector relevant to that type,
        /// such as an input, safety output, manual reset input, muting block, bypass block or
        /// function block. Three types use a key alone. Any unlisted type falls back to its enum
        /// name.
        /// </summary>
        public static TextVM GetFunctionString(VirtualStatusOutput vso)
		{
			TextVM text = null;

            switch (vso.Type)
            {
                case ElementType.STATUS_OUTPUT_TRACK_INPUT:
                    text = new FormatTextVM(new KeyTextVM(Language.TextKey.ISD_CHAIN), new StringTextVM(vso.Properties.InputSelector.Value.FullName));
                    break;

                case ElementType.STATUS_OUTPUT_OUTPUT_DELAY_IN_PROGRESS:
                    text = new FormatTextVM(new KeyTextVM(Language.TextKey.ISD_CHAIN), new StringTextVM(vso.Properties.SafetyOutputSelector.Value.FullName));
                    break;

                case ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT_ALL:
                    text = new KeyTextVM(Language.TextKey.EDM_MONITOR);
                    break;

                case ElementType.STATUS_OUTPUT_WAITING_FOR_MANUAL_RESET:
                    text = new FormatTextVM(new KeyTextVM(Language.TextKey.MANUAL_RESET_INPUT), new StringTextVM(vso.Properties.ManualResetInputSelector.Value.FullName));
                    break;

                case ElementType.STATUS_OUTPUT_MUTE:
                    text = new FormatTextVM(new KeyTextVM(Language.TextKey.MUTE_ENABLE_INPUT), new StringTextVM(vso.Properties.MutingBlockSelector.Value.FullName));
                    break;

                case ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT:
                    text = new FormatTextVM(new KeyTextVM(Language.TextKey.MUSP_OUTPUT_VALID), new StringTextVM(vso.Properties.SafetyOutputSelector.Value.FullName));
                    break;

                case ElementType.STATUS_OUTPUT_BYPASS:
                    text = new FormatTextVM(new KeyTextVM(Language.TextKey.OVERRIDE_ENABLE_INPUT), new StringTextVM(vso.Properties.BypassBlockSelector.Value.FullName));
                    break;

                case ElementType.STATUS_OUTPUT_TRACK_INPUT_FAULT:
                    text = new FormatTextVM(new KeyTextVM(Language.TextKey.SENSOR_INPUT), new StringTextVM(vso.Properties.InputSelector.Value.FullName));
                    break;

                case ElementType.STATUS_OUTPUT_TRACK_INPUT_FAULT_ALL:
                    text = new KeyTextVM(Language.TextKey.ISD_FB);
                    break;

                case ElementType.STATUS_OUTPUT_TRACK_OUTPUT:
                    text = new FormatTextVM(new KeyTextVM(Language.TextKey.SAFETY_OUTPUT), new StringTextVM(vso.Properties.SafetyOutputSelector.Value.FullName));
                    break;

                case ElementType.STATUS_OUTPUT_TRACK_OUTPUT_LOGICAL_STATE:
                    text = new FormatTextVM(new KeyTextVM(Language.TextKey.DUAL_CHANNEL_MONITORING), new StringTextVM(vso.Properties.SafetyOutputSelector.Value.FullName));
                    break;

                case ElementType.STATUS_OUTPUT_SYSTEM_LOCKOUT:
                    text = new KeyTextVM(Language.TextKey.MUSP);
                    break;

                case ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP1:
                    text = new FormatTextVM(new KeyTextVM(Language.TextKey.MUTING_INPUT), new StringTextVM(vso.Properties.InputSelector.Value.FullName));
                    break;

                case ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP2:
                    text = new FormatTextVM(new KeyTextVM(Language.TextKey.EDM_VALID_INPUT), new StringTextVM(vso.Properties.InputSelector.Value.FullName));
                    break;

                case ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP3:
                    text = new FormatTextVM(new KeyTextVM(Language.TextKey.RESTART_FEEDBACK_INPUT), new StringTextVM(vso.Properties.InputSelector.Value.FullName));
                    break;

                case ElementType.STATUS_OUTPUT_TRACK_FUNCTION_BLOCK:
                    text = new FormatTextVM(new KeyTextVM(Language.TextKey.ISD_CHAIN), new StringTextVM(vso.Properties.FunctionBlockSelector.Value.FullName));
                    break;
                
                // For example, a type with no case here is shown as the text of its enum member.
                default:
                    text = new StringTextVM(vso.Type.ToString());
                    break;
            }

            return text;
        }

        public Project Project => _project;

        /// <summary>
        /// Skips outputs with no number, checking for null before reading Value, and returns the
        /// first match in collection order, or null when no output uses the slot.
        /// </summary>
        public VirtualStatusOutput LookupVSOBySlot(int slot)
        {
            return _project.VirtualStatusOutputs.FirstOrDefault(vso => vso.Properties.VirtualStatusOutputNumber != null && vso.Properties.VirtualStatusOutputNumber.Value == slot);
        }

        public void OnSelect()
        {
            // Copying to an array first means the loop does not enumerate the live selection while
            // the unselect messages are sent.
            foreach (VirtualStatusOutput vso in RootVM.SelectedItems.SelectedItems.OfType<VirtualStatusOutput>().ToArray())
            {
                MessengerInstance.Send(new UnselectItemMessage(vso));
            }

            // This check comes after the unselect loop, so a negative slot still clears any
            // selected outputs.
            if (CurrentVSO < 0)
            {
                return;
            }

            // An empty slot leaves nothing selected.
            VirtualStatusOutput ins = LookupVSOBySlot(CurrentVSO);
            if (ins != null)
            {
                MessengerInstance.Send(new SelectItemMessage(ins));
            }
        }

		/// <summary>
		/// Returns the stored command when one is set; otherwise it builds a new command bound to
		/// OnEdit on every read.
		/// </summary>
		public EditModeCommand EditCommand
		{
			get
			{
                if (_editCommand != null)
                    return _editCommand;
                else
                    return new EditModeCommand(MessengerInstance, OnEdit);
			}
		}

        protected void OnEdit()
		{
            if (CurrentVSO < 0)
            {
                // none selected
                return;
            }

            VirtualStatusOutput ins = LookupVSOBySlot(CurrentVSO);
            // When the slot is empty the add dialog is requested first. The edit message below is
            // sent in both cases, using a second lookup made after that request.
            if (ins == null)
            {
                ShowAddInput();
            }

            MessengerInstance.Send(new EditObjectMessage(LookupVSOBySlot(CurrentVSO)));
        }

		/// <summary>
		/// Yields the runtime type's name, so each subclass reports its own class name.
		/// </summary>
		public override string ToString()
		{
			return GetType().Name;
		}

        #endregion Public methods
    }
}
