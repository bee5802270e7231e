/*
 * Lists the virtual status outputs a project can still add, grouped into category view models. The
 * project query is first narrowed by the analog-input setting. When a Profinet location is given,
 * entries whose legal Profinet groups exclude that location's group are marked unavailable.
 * Closing and cancelling both run the same command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALVAVO.Model;
using CALVAVO.ViewModel.Command;
using System.Windows.Input;
using CALVAVO.Language;
using CALVAVO.ViewModel.Text;
using CALVAVO.ViewModel.Dialogs.EditProperties;
using CALVAVO.Model.Query;
using CALVAVO.Model.Property;
using CALVAVO.ViewModel.Messages;
using CALVAVO.Model.Element;
using CALVAVO.Model.FunctionBlock;
using CALVAVO.ViewModel.Communication;
using CALVAVO.Model.Property.Selections;

namespace CALVAVO.ViewModel.Dialogs
{
    public class AddVSOVM : DialogBase
    {
        private readonly Project _project;
        private readonly int? _vsoNum;
        private readonly ProfinetLocation.ProfinetLocationValue? _profinetLocation;
        
        public int? VSONumber
        {
            get { return _vsoNum; }
        }

        public ProfinetLocation.ProfinetLocationValue? ProfinetLocation
        {
            get { return _profinetLocation; }
        }

        public Project Project
        {
            get { return _project; }
        }

        public IEnumerable<AddVSOCategoryVM> Categories
        {
            get;
            private set;
        }
       
        /// <summary>
        /// Requires a non-null project, but the VSO number and Profinet location may be null.
        /// </summary>
        public AddVSOVM(Project project, int? vsoNum, ProfinetLocation.ProfinetLocationValue? profinetLocation)
        {
            _vsoNum = 0;

            if (project == null) throw new ArgumentNullException("project");
            _project = project;
            _vsoNum = vsoNum;
            _profinetLocation = profinetLocation;

            Result<VirtualElementDescriptor>[] addableVirtualElements;

            // When the project has an analog input, the PWM analog virtual sensor type is removed
            // from the list entirely, rather than being shown as unavailable.
            if (project.HasAnlogInput == true)
            {
                 addableVirtualElements = project.QueryAddableVirtualStatusOutputs().Where
                    (
                        ve => (ve.Value.ElementType != ElementType.VIRTUAL_SENSOR_PWM_ANALOG_INPUT)
                    ).ToArray();
            }
            else
            {
                addableVirtualElements = project.QueryAddableVirtualStatusOutputs().ToArray();
            }

            // Only entries that are still available are checked. A failing check flips IsAvailable
            // to false in the shared result objects, which the category view models later receive.
            if (_profinetLocation != null)
            {
                foreach (var ve in addableVirtualElements)
                {
                    if (ve.IsAvailable == true)
                    {
                        // Example: if the location's group is not among the groups returned for
                        // this element, the element stays listed but is marked unavailable.
                        ProfinetLocation.ProfinetGroup[] groups = project.QueryLegalProfinetGroups(ve.Value).ToArray();
                        if (groups.Contains(_profinetLocation.Value.Group) == false)
                        {
                            ve.IsAvailable = false;
                        }
                    }
                }
            }

            // One nullable CategoryType per distinct category, in first-seen order.
            List<CategoryType?> addableCategories = addableVirtualElements.Select
            (
                ele => (CategoryType?)ele.Value.CategoryType
            ).Distinct().ToList();

            // Each category view model receives the full array and this dialog, so it can pick out
            // its own entries and reach the project and location.
            Categories = addableCategories.Select
                (
                    cat => new AddVSOCategoryVM(this, cat, addableVirtualElements)
                );
            

        }

        private ICommand _requestCloseCommand;
        /// <summary>
        /// Created lazily on first access and reused afterwards, so every caller gets the same
        /// command instance.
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
        /// Cancelling the dialog takes the same close path as the explicit close request.
        /// </summary>
        public override ICommand CancelCloseCommand
        {
            get { return RequestCloseCommand; }
        }

        private StandardCommand _infoCommand;
        public StandardCommand InfoCommand
        {
            get
            {
                if (_infoCommand == null)
                {
                    _infoCommand = new StandardCommand(OnInfo);
                    _infoCommand.Label = TextVM.FromTextKey(TextKey.CMD_INFO);
                }
                return _infoCommand;
            }
        }

        private void OnInfo()
        {
            RootVM.ShowHelp(HelpTopic.VIRTUAL_STATUS_OUTPUTS);
        }
    }
}
