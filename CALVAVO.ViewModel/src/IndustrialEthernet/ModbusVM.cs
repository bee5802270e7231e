/*
 * Builds the Modbus tab's rows: one row for each virtual status output slot of the project. Each
 * row shows the function text of the output in that slot, or placeholder labels when the slot is
 * empty. The constructor subscribes to model-update messages and loads at once, so every model
 * change rebuilds the whole row set through LoadData. After each rebuild, LoadData clears the
 * selection when the current one no longer resolves to an output. AutoConfigure changes the
 * project itself rather than the rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using CALVAVO.Common.Collections;
using CALVAVO.Language;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.IndustrialEthernet
{
    public class ModbusVM : IndustrialEthernetBaseVM
    {
        /// <summary>
        /// Backing store for Data; LoadData replaces its whole contents on each rebuild instead of
        /// editing rows in place.
        /// </summary>
        private readonly BulkObservableCollection<ModbusData> _ModbusData =
            new BulkObservableCollection<ModbusData>();

        public ModbusVM(Model.Project project) : base(project)
        {
            // Registering here means every later ModelUpdatedMessage reruns LoadData, in addition
            // to the first load below.
            MessengerInstance.Register<ModelUpdatedMessage>(this, project_Updated);
            LoadData();
        }

        #region Message Handlers

        private void project_Updated(ModelUpdatedMessage message)
        {
            LoadData();
        }

        #endregion

        #region Overrides of TitledViewModelBase

        public override KeyTextVM Name => new KeyTextVM(TextKey.ModbusTab);

        #endregion

        #region UI Properties

        public IBulkObservableCollection<ModbusData> Data => _ModbusData;

        /// <summary>
        /// Filtered lazily, so each enumeration reflects the rows present at that moment, not those
        /// present when the property was read.
        /// </summary>
        public IEnumerable<ModbusData> DataPopulated => Data.Where(d => d.HasItem);

        #endregion

        #region Private Methods

        // Populate the data set from the model
        public void LoadData()
        {
            using (EnterTimedSection(_log, "LoadModbusData"))
            {
                var items = new Model.Element.VirtualStatusOutput[Model.Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUTS];
                var data = new List<ModbusData>();

                // Convert linked list to array
                foreach (var vso in Project.VirtualStatusOutputs)
                {
                    // The output number is used directly as the array index, so it must lie in 0
                    // to MAXIMUM_VIRTUAL_STATUS_OUTPUTS - 1 or the next line throws; if two
                    // outputs share a number, the later one in the list occupies the slot.
                    var slot = vso.Properties.VirtualStatusOutputNumber.Value;
                    items[slot] = vso;
                }

                // Create the TextVMs for the UI
                for (var slot = 0; slot < Model.Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUTS; slot++)
                {
                    // Every slot starts as an empty placeholder row; the block below overwrites
                    // these values only when an output occupies the slot.
                    var tvm = new ModbusData(this, slot)
                              {
                                  Function = ClickToAddLabel,
                                  LabelFunction = UnassignedLabel,
                                  HasItem = false,
                                  ShowFaultInfo = false
                              };

                    if (items[slot] is Model.Element.VirtualStatusOutput vso)
                    {
                        tvm.HasItem = true;
                        var text = GetFunctionString(vso);
                        tvm.Function = text;
                        tvm.LabelFunction = text;

                        // Only the lockout and the four track input/output fault types turn fault
                        // info on; every other type keeps the false set above.
                        if (vso.Type == Model.ElementType.STATUS_OUTPUT_SYSTEM_LOCKOUT || vso.Type == Model.ElementType.STATUS_OUTPUT_TRACK_INPUT_FAULT ||
                            vso.Type == Model.ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT ||
                            vso.Type == Model.ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT_ALL || vso.Type == Model.ElementType.STATUS_OUTPUT_TRACK_INPUT_FAULT_ALL)
                        {
                            tvm.ShowFaultInfo = true;
                        }

                        // Runs after the type check so that it overrides it: a fault-type output
                        // whose input selector is a virtual non-safety input ends with
                        // ShowFaultInfo false.
                        if (vso.Properties.InputSelector != null &&
                            vso.Properties.InputSelector.Value is Model.Element.VirtualNonSafetyInput)
                        {
                            tvm.ShowFaultInfo = false;
                        }
                    }

                    data.Add(tvm);
                }


                _ModbusData.CopyFrom(data);
                // Checked after the rows are replaced; a negative CurrentVSO, or one whose slot
                // lookup returns null, sends an unselect message for the project.
                if (CurrentVSO < 0 || null == LookupVSOBySlot(CurrentVSO)) // Unselect if current selection is not valid
                {
                    MessengerInstance.Send(new UnselectItemMessage(Project));
                }
            }
        }

        #endregion

        /// <summary>
        /// Fills free virtual status output slots with one output of each kind the project can
        /// still add, each with that kind's default properties.
        /// </summary>
        public void AutoConfigure()
        {
            // ToList fixes the descriptor set before any output is added, so adding outputs does
            // not change which descriptors the loop walks.
            foreach (var descriptor in Project.QueryAddableVirtualStatusOutputs().Where(r => r.IsAvailable).Select(r => r.Value).ToList())
            {
                // Checked before each add: with 3 free slots and 5 available kinds, only the first
                // 3 kinds are added.
                if (Project.TotalRemainingVirtualStatusOutputs == 0)
                {
                    break;
                }
                Project.AddNewVirtualStatusOutput(descriptor, Project.CreateDefaultVirtualStatusOutputProperties(descriptor));
            }
        }

        /// <summary>
        /// Logger named after this type; it is passed to the timed section around LoadData.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
};
