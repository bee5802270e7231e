/*
 * Builds the EtherNet/IP explicit data table, with one row per virtual status output number from 0
 * up to Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUTS, filled from the project's virtual status
 * outputs. LoadData runs in the constructor and again on each ModelUpdatedMessage, rebuilding
 * every row and replacing the collection contents. Data gives the rows read-only, and
 * DataPopulated narrows them to rows that have an output assigned.
 */
using log4net;
using System.Reflection;
using DALRITRO.Common;
using CALVAVO.Common.Collections;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;
using System.Collections.Generic;
using System.Linq;

namespace CALVAVO.ViewModel.IndustrialEthernet
{
    public class EIPExplicitVM : IndustrialEthernetBaseVM
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Holds the rows. It is refilled by LoadData and handed out only through the read-only
        /// view in Data.
        /// </summary>
        private readonly BulkObservableCollection<EIPExpData> _Data = new BulkObservableCollection<EIPExpData>();

        public EIPExplicitVM(Model.Project project)
            : base(project)
        {
            // Any model update rebuilds the whole table, so rows never have to be patched one at a
            // time.
            MessengerInstance.Register<ModelUpdatedMessage>(this, project_Updated);
            LoadData();
        }

        private void project_Updated(ModelUpdatedMessage message)
        {
            LoadData();
        }


        public override KeyTextVM Name
        {
            get { return new KeyTextVM(TextKey.ETHERNET_IP_EXPLICIT_DATA); }
        }

        public void LoadData()
        {
            using (EnterTimedSection(_log, "LoadEIPExpData"))
            {

                // Indexed by output number, so slot i holds the output numbered i. Each number
                // must lie in 0..MAXIMUM-1 to fit, and a later output with the same number
                // replaces an earlier one.
                VirtualStatusOutput[] processList = new VirtualStatusOutput[Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUTS];
                List<EIPExpData> procData = new List<EIPExpData>();
                foreach (VirtualStatusOutput vsOutput in Project.VirtualStatusOutputs)
                {
                    int outputNumber = vsOutput.Properties.VirtualStatusOutputNumber.Value;
                    processList[outputNumber] = vsOutput;
                }


                for (int i = 0; i < Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUTS; i++)
                {
                    // Each row starts as an empty placeholder with the add and unassigned labels,
                    // so every number gets a row even when no output uses it.
                    EIPExpData data = new EIPExpData(this, i)
                    {
                        Function = ClickToAddLabel,
                        LabelFunction = UnassignedLabel,
                        HasItem = false
                    };
                    var vout = processList[i];
                    if (vout != null)
                    {
                        data.HasItem = true;
                        TextVM functionDesc = GetFunctionString(vout);
                        data.Function = functionDesc;
                        data.LabelFunction = functionDesc;

                        // Only these five fault and lockout types turn on fault info; every other
                        // type leaves it false.
                        switch (vout.Type)
                        {
                            case ElementType.STATUS_OUTPUT_TRACK_INPUT_FAULT:
                            case ElementType.STATUS_OUTPUT_TRACK_INPUT_FAULT_ALL:
                            case ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT:
                            case ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT_ALL:
                            case ElementType.STATUS_OUTPUT_SYSTEM_LOCKOUT:
                                data.ShowFaultInfo = true;
                                break;
                            default:
                                break;
                        }
                        // Runs after the switch so that a non-safety virtual input selector turns
                        // fault info off again, even for the fault types.
                        if (vout.Properties.InputSelector != null && vout.Properties.InputSelector.Value is VirtualNonSafetyInput)
                        {
                            data.ShowFaultInfo = false;
                        }
                    }



                    procData.Add(data);
                }

                // The finished list goes into the collection in one step rather than row by row.
                _Data.CopyFrom(procData);
            }
        }

        public ReadOnlyBulkObservableCollection<EIPExpData> Data
        {
            get { return _Data.AsReadOnly(); }
        }
        public IEnumerable<EIPExpData> DataPopulated
        {
            // The filter is lazy, so it is evaluated again on each enumeration against the current
            // rows.
            get { return this.Data.Where(d => d.HasItem); }
        }
    }
}
