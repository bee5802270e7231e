/*
 * Builds the PCCC tab's rows the same way as the Modbus view: one row per virtual status output
 * slot, filled from the project's outputs. The rows are rebuilt in full whenever a
 * ModelUpdatedMessage arrives. Unlike the Modbus view, it exposes its rows through a read-only
 * wrapper and leaves the current selection untouched after a reload.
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
    public class PCCCVM : IndustrialEthernetBaseVM
    {
        /// <summary>
        /// Backing store replaced in full by each LoadData; callers see it only through the
        /// read-only Data wrapper.
        /// </summary>
        private readonly BulkObservableCollection<PCCCData> _Data = new BulkObservableCollection<PCCCData>();

        public PCCCVM(Model.Project project) : base(project)
        {
            // After this registration, each model update reruns LoadData; the call below fills the
            // rows once at construction.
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

        public override KeyTextVM Name => new KeyTextVM(TextKey.PCCCTab);

        #endregion

        #region Private Methods

        // Populate the data set from the model
        public void LoadData()
        {
            using (EnterTimedSection(_log, "LoadPCCCData"))
            {
                var items = new Model.Element.VirtualStatusOutput[Model.Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUTS];
                var data = new List<PCCCData>();

                // Convert linked list to array
                foreach (var vso in Project.VirtualStatusOutputs)
                {
                    // The output number indexes the array directly, so it must be in 0 to
                    // MAXIMUM_VIRTUAL_STATUS_OUTPUTS - 1; a later output with the same number
                    // replaces an earlier one.
                    var slot = vso.Properties.VirtualStatusOutputNumber.Value;
                    items[slot] = vso;
                }

                // Create the TextVMs for the UI
                for (var slot = 0; slot < Model.Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUTS; slot++)
                {
                    // ShowFaultInfo is not set here, so empty slots and outputs of non-fault types
                    // keep PCCCData's default for it.
                    var tvm = new PCCCData(this, slot)
                              {
                                  Function = ClickToAddLabel,
                                  LabelFunction = UnassignedLabel,
                                  HasItem = false
                              };

                    if (items[slot] is Model.Element.VirtualStatusOutput vso)
                    {
                        tvm.HasItem = true;
                        var text = GetFunctionString(vso);
                        tvm.Function = text;
                        tvm.LabelFunction = text;

                        if (vso.Type == Model.ElementType.STATUS_OUTPUT_SYSTEM_LOCKOUT || vso.Type == Model.ElementType.STATUS_OUTPUT_TRACK_INPUT_FAULT ||
                            vso.Type == Model.ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT ||
                            vso.Type == Model.ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT_ALL || vso.Type == Model.ElementType.STATUS_OUTPUT_TRACK_INPUT_FAULT_ALL)
                        {
                            tvm.ShowFaultInfo = true;
                        }

                        // Comes after the type check so that it wins: fault info is hidden when
                        // the output is driven by a virtual non-safety input.
                        if (vso.Properties.InputSelector != null &&
                            vso.Properties.InputSelector.Value is Model.Element.VirtualNonSafetyInput)
                        {
                            tvm.ShowFaultInfo = false;
                        }
                    }

                    data.Add(tvm);
                }


                // The rebuilt list is handed to the collection in one call; no selection check
                // follows.
                _Data.CopyFrom(data);
            }
        }

        #endregion

        #region UI Properties

        /// <summary>
        /// A new read-only wrapper is created on each access.
        /// </summary>
        public ReadOnlyBulkObservableCollection<PCCCData> Data => _Data.AsReadOnly();

        /// <summary>
        /// Deferred filter, evaluated again on each enumeration.
        /// </summary>
        public IEnumerable<PCCCData> DataPopulated => Data.Where(d => d.HasItem);

        #endregion

        /// <summary>
        /// Logger for this type, used by the timed LoadData section.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
};
