/*
 * Builds the dialog model for adding a virtual status output. It asks the project for the addable
 * virtual status outputs and drops the averaged ADC analog output type when the project has analog
 * input. When a target EtherCAT location is given, it marks unavailable any element whose legal
 * EtherCAT groups exclude that location's group. The results are then grouped by category, and
 * each category view model receives the whole array. The commands close the dialog or open the
 * virtual status output help topic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DALRITRO.Common;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Query;
using static CALVAVO.Model.Property.Selections.EthercatLocation;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs
{
    public class AddECvsoVM : DialogBase
    {
        private readonly Project _project;
        private readonly int? _vsoNum;
        private readonly EthercatLocationValue? _location;


        private ICommand _requestCloseCommand;
        private StandardCommand _infoCommand;
        

        /// <summary>
        /// Project must not be null; vsoNum and location may be null, and a null location skips the
        /// group check entirely.
        /// </summary>
        public AddECvsoVM(Project project, int? vsoNum, EthercatLocationValue? location)
        {
            _vsoNum = 0;
            if (project == null) throw new ArgumentNullException("project");
            _project = project;
            this._vsoNum = vsoNum;
            this._location = location;

            Result<VirtualElementDescriptor>[] addableVirtualElements;
            if (project.HasAnlogInput)
            {
                addableVirtualElements = project.QueryAddableVirtualStatusOutputs().Where(ve => (((ElementDescriptor)ve.Value).ElementType != ElementType.AnalogOutputAvgADCVal)).ToArray();
            }
            else
            {
                addableVirtualElements = project.QueryAddableVirtualStatusOutputs().ToArray();
            }



            if (_location != null)
            {
                // Only elements that are still available are checked, and their flag is changed on
                // the Result objects held in the array, so the category view models built below
                // see the change.
                foreach (Result<VirtualElementDescriptor> ve in addableVirtualElements)
                {
                    if (ve.IsAvailable)
                    {
                        project.QueryLegalEthercatGroups(ve.Value).ToArray();
                        if (!(project.QueryLegalEthercatGroups(ve.Value)).Contains(_location.Value.Group))
                        {
                            ve.IsAvailable = false;
                        }
                    }
                }
            }


            // Gives one entry per distinct category, in order of first appearance; for example,
            // elements in categories A, B, A give [A, B].
            List<CategoryType?> cats = addableVirtualElements.Select(ele => (CategoryType?)ele.Value.CategoryType).Distinct().ToList();
            
            // Select is deferred, so each enumeration of Categories creates new category view
            // models from the same array.
            this.Categories = cats.Select(cat => new AddECvsoCategoryVM(this, cat, addableVirtualElements));

            
            
        }

        public int? VSONumber
        {
            get { return _vsoNum; }
        }

        public EthercatLocationValue? Location
        {
            get { return _location; }
        }

        public Project Project
        {
            get { return _project; }
        }

        public IEnumerable<AddECvsoCategoryVM> Categories { get; private set; }

        #region Commands

        /// <summary>
        /// Directly close the dialog.
        /// </summary>
        public ICommand RequestCloseCommand
        {
            get
            {
                if (_requestCloseCommand == null)
                {
                    _requestCloseCommand = new StandardCommand(Close);
                }
                return _requestCloseCommand;
            }
        }

        /// <summary>
        /// Cancelling only closes the dialog through the same command and records no extra state.
        /// </summary>
        public override ICommand CancelCloseCommand
        {
            get { return RequestCloseCommand; }
        }


        public StandardCommand InfoCommand
        {
            get
            {
                if (_infoCommand == null)
                {
                    _infoCommand = new StandardCommand(OnInfo);
                    _infoCommand.Label = TextVM.FromTextKey(TextKey.CALVAVO_helpVirtual_status_outpu);
                }
                return _infoCommand;
            }
        }

        private void OnInfo()
        {
            this.RootVM.ShowHelp(HelpTopic.VIRTUAL_STATUS_OUTPUTS);
        }

        #endregion Commands
    }
}
