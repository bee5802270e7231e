/*
 * Represents one cell of the location grid, tying a single EthercatLocationValue to the project's
 * virtual status output assigned to it, if any. On construction and on every ModelUpdatedMessage,
 * Refresh looks that output up again and updates the button content, the tooltip and the empty
 * flag. The edit command then either requests a dialog to add an output at this location or sends
 * a message to edit the assigned one.
 */
using System.Linq;
using GalaSoft.MvvmLight;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using static CALVAVO.Model.Property.Selections.EthercatLocation;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.IndustrialEthernet
{
    public class EthercatLocationVM : ViewModelBase
    {
        private readonly EthercatLocationValue _location;
        private readonly EthercatVM _parent;

        public EthercatLocationVM(EthercatVM parent, EthercatLocationValue location)
        {
            _parent = parent;
            _location = location;
            // Registration comes before the first Refresh, so each later model update re-runs the
            // lookup for this cell.
            MessengerInstance.Register<ModelUpdatedMessage>(this, projectUpdated);
            Refresh();
        }
        private void projectUpdated(ModelUpdatedMessage m)
        {
            Refresh();
        }

        private void Refresh()
        {
            // Takes the first output whose EthercatLocation value compares equal with == to this
            // cell's location, or null if none does.
            StatusOutput = Project.VirtualStatusOutputs.FirstOrDefault(vso => vso.Properties.EthercatLocation.Value == _location);
            if (_StatusOutput == null)
            {
                // An empty cell shows no content, and its tooltip invites the user to add an
                // output.
                ButtonContent = null;
                ButtonToolTip = _ClickToAddText;
                IsEmpty = true;
            }
            else
            {
                ButtonContent = IndustrialEthernetBaseVM.GetFunctionString(_StatusOutput);
                // When an output is assigned, the tooltip repeats the button's function text.
                ButtonToolTip = _ButtonContent;
                IsEmpty = false;
            }
        }

        public Model.Project Project => _parent.Project;
        public EthercatLocationValue Location => _location;
        /// <summary>
        /// Exposes the user-facing bit and slot numbers, which EthercatLocationIndexVM matches on
        /// when it builds its rows.
        /// </summary>
        public int Bit => _location.UserBit;
        public int Slot => _location.UserSlot;

        private bool _IsEmpty;
        public bool IsEmpty
        {
            get { return _IsEmpty; }
            set
            {
                Set(() => IsEmpty, ref _IsEmpty, value);
            }
        }

        private TextVM _ButtonContent;
        public TextVM ButtonContent
        {
            get { return _ButtonContent; }
            set
            {
                Set(() => ButtonContent, ref _ButtonContent, value);
            }
        }

        private TextVM _ButtonToolTip;
        public TextVM ButtonToolTip
        {
            get { return _ButtonToolTip; }
            set
            {
                Set(() => ButtonToolTip, ref _ButtonToolTip, value);
            }
        }

        private VirtualStatusOutput _StatusOutput;
        public VirtualStatusOutput StatusOutput
        {
            get { return _StatusOutput; }
            set
            {
                Set(() => StatusOutput, ref _StatusOutput, value);
            }
        }


        private EditModeCommand _EditCommand;
        public EditModeCommand EditCommand
        {
            get
            {
                // The command is created on first read and reused afterwards.
                if (_EditCommand == null)
                {
                    _EditCommand = new EditModeCommand(MessengerInstance, () =>
                    {
                        // The null check runs each time the command executes, so it follows the
                        // latest Refresh.
                        if (_StatusOutput == null)
                        {
                            // Asks for an add dialog for this project, preset to this cell's
                            // location.
                            ShowDialogMessage m = new ShowDialogMessage(new Dialogs.AddECvsoVM(_parent.Project, null, _location));
                            MessengerInstance.Send(m);

                        }
                        else
                        {
                            MessengerInstance.Send(new EditObjectMessage(_StatusOutput));
                        }
                    });
                }
                return _EditCommand;
            }
        }

        /// <summary>
        /// Created once and shared by all cells as the empty-cell tooltip.
        /// </summary>
        private static TextVM _ClickToAddText = TextVM.Create(Language.TextKey._CLICK_TO_ADD_);
    }
}
