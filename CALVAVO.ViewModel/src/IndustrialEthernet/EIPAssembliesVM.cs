/*
 * Builds tag descriptions for a safety controller's EIP assembly layouts in two forms:
 * comma-separated text lines and a nested XML module export. Both are built from the project's
 * virtual status outputs, virtual inputs and ISD chain data. LoadData rebuilds the Data list, one
 * entry per status output slot, when the object is constructed and again on every model update
 * message, and every exporter reads that list. A numeric id selects the layout: how many status
 * outputs are covered, which word ranges follow them, and whether two or ten ISD chain blocks are
 * described. The CSV methods return lists of lines, while ExportXML streams one document through
 * the caller's XmlWriter; its helpers emit Comment elements whose Operand addresses either a whole
 * word ".DATA[n]" or a single bit ".DATA[n].b".
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Xml;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using log4net;
using CALVAVO.Common.Collections;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.IndustrialEthernet
{
    /// <summary>
    /// Class to support exporting .L5X Rockwell file with EIP assemblies
    /// </summary>
    public class EIPAssembliesVM : IndustrialEthernetBaseVM
    {
        /// <summary>
        /// One entry per virtual status output slot, stored in slot order, so Data[i] describes
        /// slot i and its Index is i. LoadData refills it as a whole, and outside code only sees it
        /// through the read-only Data property.
        /// </summary>
        private readonly BulkObservableCollection<EIPAssData> _Data = new BulkObservableCollection<EIPAssData>();

        /// <summary>
        /// First field of every CSV line: TAG marks the single tag declaration line and COMMENT
        /// marks each description row that follows it.
        /// </summary>
        private const string TAG_STRING = "TAG";
        private const string COMMENT_STRING = "COMMENT";
        /// <summary>
        /// Appended to the controller name to form the input scope, e.g. "PLC1" becomes "PLC1:I1";
        /// O1_STRING further down plays the same role for the output scope used by
        /// ExportInputIsdData.
        /// </summary>
        private const string I1_STRING = ":I1";
        private const string BANNER_CALVAVO_STRING = "Fabrikam SafetyController";
        private const string STATUS_OF_CONNECTION_STRING = "Status of Connection";
        private const string DATA_FROM_CALVAVO_STRING = "Data from SafetyController";
        private const string CALVAVO_STATUS_DATA_STRING = "Status Data";
        /// <summary>
        /// Fills the blank CSV columns so that every COMMENT line keeps six comma-separated fields
        /// in the same positions.
        /// </summary>
        private const string EMPTY_STRING = "";
        private const string ATTRIBUTE_VALUE_STRING = "(ExternalAccess := Read/Write)";
        /// <summary>
        /// Appended to the scope name for the connection-fault and whole-array comment lines in the
        /// CSV output. DATA_STRING on its own is also the operand of the top-level XML comment and
        /// the prefix of XML bit operands.
        /// </summary>
        private const string CONNECTIONFAULTED_STRING = ".CONNECTIONFAULTED";
        private const string DATA_STRING = ".DATA";
        /// <summary>
        /// An opening prefix only: every format that uses it closes the bracket itself, e.g.
        /// "PLC1:I1" + ".DATA[" + 5 + "]" gives "PLC1:I1.DATA[5]", and a bit adds ".3" after the
        /// bracket.
        /// </summary>
        private const string I1_DATA_0_STRING = ".DATA[";
        private const string O1_STRING = ":O1";
        private const string OPERAND = "Operand";
        /// <summary>
        /// The two status output counts an assembly can cover. At 16 bits per word, 64 outputs fill
        /// 4 state words and 256 fill 16.
        /// </summary>
        private const int SIZE0 = 64;
        private const int SIZE1 = 256;

        /// <summary>
        /// Filled only by CreateEIPInstanceDefinitionList, which appends to it without clearing it
        /// first.
        /// </summary>
        private List<EIPInstanceDefinition> EIPInstanceDefinitionList = new List<EIPInstanceDefinition>();



        /// <summary>
        /// The registration comes before the first load, so any later project change triggers a
        /// rebuild of Data. The registration is keyed on this instance.
        /// </summary>
        public EIPAssembliesVM(Project project) : base(project)
        {
            MessengerInstance.Register<ModelUpdatedMessage>(this, project_Updated);
            LoadData();
        }

        /// <summary>
        /// Reloads on every ModelUpdatedMessage whatever its content, so Data always mirrors the
        /// current project rather than a snapshot.
        /// </summary>
        private void project_Updated(ModelUpdatedMessage message)
        {
            LoadData();
        }

        /// <summary>
        /// A new KeyTextVM is created on each read of the property.
        /// </summary>
        public override KeyTextVM Name { get { return new KeyTextVM(TextKey.VIEW_ASSEMBLIES); } }

        /// <summary>
        /// Method for loading data for export
        /// </summary>
        public void LoadData()
        {
            // Times the whole rebuild and logs it through _log under this label; the section
            // closes when the using block ends.
            using (EnterTimedSection(_log, "LoadEIPAssData"))
            {
                // Indexing by slot number places each output in its slot no matter in what order
                // Project.VirtualStatusOutputs enumerates them; slots with no output stay null. If
                // two outputs carry the same number, the one enumerated later overwrites the
                // earlier one.
                VirtualStatusOutput[] ioElements = new VirtualStatusOutput[Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUTS];

                var list = new List<EIPAssData>();

                foreach (var vso in Project.VirtualStatusOutputs)
                {
                    // The stored number must lie in 0..MAXIMUM_VIRTUAL_STATUS_OUTPUTS-1 to index
                    // the array.
                    int index = vso.Properties.VirtualStatusOutputNumber.Value;
                    ioElements[index] = vso;
                }
                for (int i = 0; i < Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUTS; i++)
                {
                    // Every slot starts as an empty placeholder: a prompt as the function text,
                    // the unassigned label, and HasItem false. The XML writers fall back to the
                    // entry's VSO text for such placeholders.
                    var data = new EIPAssData(this, index: i) { Function = ClickToAddLabel, LabelFunction = UnassignedLabel, HasItem = false };

                    var element = ioElements[i];
                    if (element != null)
                    {
                        // One function string serves as both the displayed function and the label
                        // that the exporters translate and write.
                        var f = GetFunctionString(element);
                        data.Function = f;
                        data.LabelFunction = f;
                        data.HasItem = true;
                        // Only these five fault-tracking and lockout types switch fault info on;
                        // for every other type ShowFaultInfo keeps whatever value the EIPAssData
                        // constructor gives it.
                        switch (element.Type)
                        {
                            case ElementType.STATUS_OUTPUT_TRACK_INPUT_FAULT:
                            case ElementType.STATUS_OUTPUT_TRACK_INPUT_FAULT_ALL:
                            case ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT:
                            case ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT_ALL:
                            case ElementType.STATUS_OUTPUT_SYSTEM_LOCKOUT:
                                data.ShowFaultInfo = true;
                                break;
                        }

                        // Overrides the switch above: an output whose input selector holds a
                        // virtual non-safety input never shows fault info, even if its type is one
                        // of the five. This check must stay after the switch for that override to
                        // hold.
                        if (element.Properties.InputSelector != null && element.Properties.InputSelector.Value is VirtualNonSafetyInput)
                        {
                            data.ShowFaultInfo = false;
                        }
                    }

                    list.Add(data);
                }
                // The list is built in full first and then handed to the collection in a single
                // CopyFrom call rather than being added slot by slot.
                _Data.CopyFrom(list);
            }
        }


        /// <summary>
        /// A read-only wrapper is made on each read. Exporters index it directly by slot number,
        /// e.g. Data[37] is slot 37.
        /// </summary>
        public ReadOnlyBulkObservableCollection<EIPAssData> Data { get { return _Data.AsReadOnly(); } }

        /// <summary>
        /// A deferred LINQ filter that is evaluated again on every enumeration, so it always
        /// reflects the most recent LoadData.
        /// </summary>
        public IEnumerable<EIPAssData> DataPopulated
        {
            get { return Data.Where(d => d.HasItem); }
        }

        /// <summary>
        /// Appends three fixed definitions with ids 100, 101 and 103. 100 and 103 differ only in
        /// their state and fault counts (64 against 256), and only 101 has nonzero limits for
        /// on/off inputs, reset/cancel/delay, feedback and fault index. A second call appends the
        /// same three again, because the list is never cleared.
        /// </summary>
        private void CreateEIPInstanceDefinitionList()
        {
            EIPInstanceDefinition rInstDef = new EIPInstanceDefinition()
            {
                Id = 100,
                MaxVOState = SIZE0,
                MaxVOFault = SIZE0,
                MaxVIOnOffInput = 0,
                MaxVRCDResetCancelDelay = 0,
                MaxVRCDFeedback = 0,
                MaxVOFaultIndex = 0
            };
            EIPInstanceDefinitionList.Add(rInstDef);

            rInstDef = new EIPInstanceDefinition()
            {
                Id = 101,
                MaxVOState = SIZE0,
                MaxVOFault = SIZE0,
                MaxVIOnOffInput = 128,
                MaxVRCDResetCancelDelay = 32,
                MaxVRCDFeedback = 32,
                MaxVOFaultIndex = SIZE0
            };

            EIPInstanceDefinitionList.Add(rInstDef);

            rInstDef = new EIPInstanceDefinition()
            {
                Id = 103,
                MaxVOState = SIZE1,
                MaxVOFault = SIZE1,
                MaxVIOnOffInput = 0,
                MaxVRCDResetCancelDelay = 0,
                MaxVRCDFeedback = 0,
                MaxVOFaultIndex = 0
            };

            EIPInstanceDefinitionList.Add(rInstDef);

            return;
        }

        /// <summary>
        /// Produces the CSV lines for the input tag. The first three lines are a TAG line declaring
        /// the scope, then two COMMENT lines for the connection-fault flag and the data array.
        /// After those come one header per data word and one line per assigned status output bit.
        /// The id only decides how many slots are scanned, through GetVoCount.
        /// </summary>
        public List<string> ExportData(string controllerName, string instanceDataType, int id)
        {
            List<string> lines = new List<string>();
            // instanceDataType is written verbatim as the tag's data type column.
            var tag = instanceDataType;
            string controllerDataName = string.Format("{0}{1}", controllerName, I1_STRING);
            string line;

            // Only the TAG line has seven fields; its extra last column carries the external
            // access attribute.
            line = string.Format("{0},{1},{2},{3},{4},{5},{6}", TAG_STRING, EMPTY_STRING, controllerDataName,
                BANNER_CALVAVO_STRING, tag,
                EMPTY_STRING, ATTRIBUTE_VALUE_STRING);
            lines.Add(line);

            line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, controllerDataName,
                STATUS_OF_CONNECTION_STRING, EMPTY_STRING, string.Format("{0}{1}", controllerDataName, CONNECTIONFAULTED_STRING));
            lines.Add(line);

            line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, controllerDataName,
                DATA_FROM_CALVAVO_STRING, EMPTY_STRING, string.Format("{0}{1}", controllerDataName, DATA_STRING));
            lines.Add(line);

            // firstLine forces a header for the first assigned output even when that output sits
            // in word 0, which equals the initial prevIndex and would otherwise suppress the
            // header.
            bool firstLine = true;
            int prevIndex = 0;
            CultureInfo culInfo = Translations.GetCultureInfo();

            // GetVoCount(id) is evaluated on every iteration. Data must hold at least that many
            // entries: 256 for ids 2, 5, 6 and 7.
            for (int iData = 0; iData < GetVoCount(id); iData++)
            {
                var dataItem = Data[iData];
                if (dataItem.HasItem)
                {
                    // Slots below 64 read EIPAss_Stat and the rest read EIPAss_StatFID2. The text
                    // must have the form "word:bit", e.g. "2:5" gives index 2 and subindex 5.
                    // Convert.ToInt32 throws FormatException on a non-numeric part, and text
                    // without a colon makes current[1] throw IndexOutOfRangeException.
                    var current = (iData < SIZE0 ? dataItem.ProtocolData.EIPAss_Stat : dataItem.ProtocolData.EIPAss_StatFID2).Split(':');

                    int index = Convert.ToInt32(current[0]);
                    int subindex = Convert.ToInt32(current[1]);

                    // A word header is written whenever the word number changes, so consecutive
                    // assigned outputs in the same word share one header. If a word reappears
                    // after a different one, it gets a second header.
                    if (firstLine || prevIndex != index)
                    {
                        line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, controllerDataName,
                            CALVAVO_STATUS_DATA_STRING, EMPTY_STRING, string.Format("{0}{1}{2}]", controllerDataName, I1_DATA_0_STRING, index));
                        lines.Add(line);
                        prevIndex = index;
                        firstLine = false;
                    }

                    // Translated with the culture from Translations, whereas the XML path
                    // translates labels with RootVM.CurrentLanguage.
                    var symbol = dataItem.LabelFunction.Translate(culInfo);

                    // Traced example: controller "PLC1", word 2, bit 5 gives the operand
                    // "PLC1:I1.DATA[2].5", with the translated label in the fourth column.
                    line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, controllerDataName,
                        symbol, EMPTY_STRING, string.Format("{0}{1}{2}].{3}", controllerDataName, I1_DATA_0_STRING, prevIndex, subindex));
                    lines.Add(line);
                }
            }

            return lines;
        }

        /// <summary>
        /// Ids 2, 5, 6 and 7 cover 256 outputs. Ids 0, 1, 3 and 4, and any other value including
        /// negatives, fall to 64.
        /// </summary>
        private int GetVoCount(int id)
        {
            switch (id)
            {
                case 0:
                case 1:
                    return SIZE0;
                case 2:
                    return SIZE1;
                case 3:
                case 4:
                    return SIZE0;
                case 5:
                case 6:
                case 7:
                    return SIZE1;
                default:
                    return SIZE0;
            }
        }

        /// <summary>
        /// ISD Data from SafetyController (Rockwell Assembly)
        /// </summary>
        /// <param name="controllerName"></param>
        /// <param name="instanceDataType"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<string> ExportIsdData(string controllerName, string instanceDataType, int id)
        {
            // 35 is the word right after the 256-output input layout that ExportData2 writes:
            // state words 0–15, fault words 16–31, feedback 32, reserved 33 and actuation feedback
            // 34.
            int offset = 35; //Offset address
            // Ids below 6 have no ISD block, so the method returns null rather than an empty list;
            // callers must check for null before using the result.
            if (id < 6)
            {
                return null;
            }
            List<string> lines = new List<string>();
            var tag = instanceDataType;
            string controllerDataName = string.Format("{0}{1}", controllerName, I1_STRING);
            string line;

            // Each Add*Lines call covers two words, hence offset += 2 after each one, and chain 0
            // and chain 1 alternate per topic. Traced: reserve words 35–38, communication status
            // 39–42, operating 43–46, reset request 47–50, safe state 51–54, field device status
            // 55–58, communication present 59–62, acknowledge 63–66.
            AddReserveLines(lines, 0, TextKey.STATUS_DATA_RESERVE, offset, controllerDataName);
            offset += 2;
            AddReserveLines(lines, 1, TextKey.STATUS_DATA_RESERVE, offset, controllerDataName);
            offset += 2;

            AddStatusLines(lines, 0, TextKey.STATUS_DATA_LOCAL_COMMUNICATION_STATUS, offset, controllerDataName);
            offset += 2;
            AddStatusLines(lines, 1, TextKey.STATUS_DATA_LOCAL_COMMUNICATION_STATUS, offset, controllerDataName);
            offset += 2;

            AddStatusLines(lines, 0, TextKey.STATUS_DATA_OPERATING, offset, controllerDataName);
            offset += 2;
            AddStatusLines(lines, 1, TextKey.STATUS_DATA_OPERATING, offset, controllerDataName);
            offset += 2;

            AddStatusLines(lines, 0, TextKey.STATUS_DATA_RESET_REQ, offset, controllerDataName);
            offset += 2;
            AddStatusLines(lines, 1, TextKey.STATUS_DATA_RESET_REQ, offset, controllerDataName);
            offset += 2;

            AddStatusLines(lines, 0, TextKey.STATUS_DATA_SAFE_STATE, offset, controllerDataName);
            offset += 2;
            AddStatusLines(lines, 1, TextKey.STATUS_DATA_SAFE_STATE, offset, controllerDataName);
            offset += 2;

            AddStatusLines(lines, 0, TextKey.STATUS_DATA_FIELD_DEVICE_STATUS, offset, controllerDataName);
            offset += 2;
            AddStatusLines(lines, 1, TextKey.STATUS_DATA_FIELD_DEVICE_STATUS, offset, controllerDataName);
            offset += 2;

            AddStatusLines(lines, 0, TextKey.STATUS_DATA_LOCAL_COMMUNICATION_PRESENT, offset, controllerDataName);
            offset += 2;
            AddStatusLines(lines, 1, TextKey.STATUS_DATA_LOCAL_COMMUNICATION_PRESENT, offset, controllerDataName);
            offset += 2;

            AddReserveLines(lines, 0, TextKey.STATUS_DATA_ACKNOWLEDGE, offset, controllerDataName);
            offset += 2;
            AddReserveLines(lines, 1, TextKey.STATUS_DATA_ACKNOWLEDGE, offset, controllerDataName);
            offset += 2;
            // The type lines take words 67–82 (16 words). offset += 33 then jumps from 67 to 100,
            // so words 83–99 get no lines in this CSV.
            AddTypeLines(lines, offset, controllerDataName);
            offset += 33;

            // Word 100 is the expected-ID error, 101 the detected error and 102 the internal
            // error; the loop below then labels words 103–111.
            string str = GetTextKeyString(TextKey.STATUS_DATA_ISD_EXPECTED_ID_ERROR);
            line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, controllerDataName,
            str, EMPTY_STRING, string.Format("{0}{1}{2}]", controllerDataName, I1_DATA_0_STRING, offset));
            lines.Add(line);

            offset++;
            str = GetTextKeyString(TextKey.STATUS_DATA_ISD_DETECTED_ERROR);
            line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, controllerDataName,
            str, EMPTY_STRING, string.Format("{0}{1}{2}]", controllerDataName, I1_DATA_0_STRING, offset));
            lines.Add(line);

            offset++;
            str = GetTextKeyString(TextKey.STATUS_DATA_ISD_INTERNAL_ERROR);
            line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, controllerDataName,
            str, EMPTY_STRING, string.Format("{0}{1}{2}]", controllerDataName, I1_DATA_0_STRING, offset));
            lines.Add(line);

            offset++;
            str = GetTextKeyString(TextKey.STATUS_DATA_ISD_MISCELLANEOUS);
            // All nine miscellaneous words share one translated label and differ only in address;
            // after the loop offset is 112.
            for (int i = 0; i < 9; i++)
            {
                line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, controllerDataName,
                str, EMPTY_STRING, string.Format("{0}{1}{2}]", controllerDataName, I1_DATA_0_STRING, offset));
                lines.Add(line);
                offset++;
            }

            // Only ids above 6 (7 in practice, given GetVoCount's cases) append the eight-chain
            // block from word 112. At 16 words per chain it spans words 112–239.
            if (id > 6)
            {
                AddEightChains(lines, offset, controllerDataName);
            }

            return lines;
        }

        /// <summary>
        /// Describes the three request words at words 11, 12 and 13, the same words
        /// ExportOutputData2 labels in the XML export. The scope is built with O1_STRING, and ids
        /// below 6 get null.
        /// </summary>
        public List<string> ExportInputIsdData(string controllerName, int id)
        {
            if (id < 6)
            {
                return null;
            }
            int address = 11;
            List<string> lines = new List<string>();
            string controllerDataName = string.Format("{0}{1}", controllerName, O1_STRING);
            string str = GetTextKeyString(TextKey.ASSEM_ISD_INPUT_READ_REQ);
            string line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, controllerDataName,
            str, EMPTY_STRING, string.Format("{0}{1}{2}]", controllerDataName, I1_DATA_0_STRING, address));
            lines.Add(line);
            address++;

            str = GetTextKeyString(TextKey.ASSEM_ISD_INPUT_CHAIN_REQ);
            line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, controllerDataName,
            str, EMPTY_STRING, string.Format("{0}{1}{2}]", controllerDataName, I1_DATA_0_STRING, address));
            lines.Add(line);
            address++;

            str = GetTextKeyString(TextKey.ASSEM_ISD_INPUT_DEVICE_REQ);
            line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, controllerDataName,
            str, EMPTY_STRING, string.Format("{0}{1}{2}]", controllerDataName, I1_DATA_0_STRING, address));
            lines.Add(line);

            return lines;

        }

        /// <summary>
        /// Covers two words. Word addr gets a "1-16" header plus one bit line for each of the
        /// channel's first 16 ISD inputs. Word addr+1 gets a "17-32" header plus bit lines for
        /// inputs from position 16 on, with bit = position − 16. Example: a channel with 20 inputs
        /// yields bits 0–15 at addr and bits 0–3 at addr+1.
        /// </summary>
        private void AddStatusLines(List<string> lines, int channel, TextKey textKey, int addr, string controllerDataName)
        {
            int addrTemp = addr;
            // With no device names the name part is empty, so the description starts with a space.
            // When names exist, ISDDeviceNames must have an entry for this channel, and
            // ISDInputsArr must always have one.
            var devname = _project.ISDDeviceNames == null ? string.Empty : _project.ISDDeviceNames[channel];
            var str = GetDescription(devname, textKey, "1-16");

            string line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, controllerDataName,
            str, EMPTY_STRING, string.Format("{0}{1}{2}]", controllerDataName, I1_DATA_0_STRING, addrTemp));
            lines.Add(line);

            // Math.Min caps the first word at 16 bit lines. A channel with fewer inputs gets fewer
            // bit lines, but its header is still written.
            var limit = Math.Min(_project.ISDInputsArr[channel].Count, 16);
            for (int i = 0; i < limit; i++)
            {
                str = GetDescription(_project.ISDInputsArr[channel].ElementAt(i).NodeName, textKey);
                line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, controllerDataName,
                str, EMPTY_STRING, string.Format("{0}{1}{2}].{3}", controllerDataName, I1_DATA_0_STRING, addrTemp, i));
                lines.Add(line);
            }

            // The second word's header is written even when the channel has 16 or fewer inputs and
            // no bit lines follow it.
            addrTemp++;
            str = GetDescription(devname, textKey, "17-32");
            line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, controllerDataName,
            str, EMPTY_STRING, string.Format("{0}{1}{2}]", controllerDataName, I1_DATA_0_STRING, addrTemp));
            lines.Add(line);

            limit = Math.Max(_project.ISDInputsArr[channel].Count - 16, 0);
            for (int i = 16; i < _project.ISDInputsArr[channel].Count; i++)
            {
                str = GetDescription(_project.ISDInputsArr[channel].ElementAt(i).NodeName, textKey);
                line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, controllerDataName,
                str, EMPTY_STRING, string.Format("{0}{1}{2}].{3}", controllerDataName, I1_DATA_0_STRING, addrTemp, i - 16));
                lines.Add(line);
            }
        }

        /// <summary>
        /// Writes a header for word addr and a translated reserve line for addr+1. When names are
        /// missing, the fallback is "Chain" plus channel+1, e.g. channel 0 gives "Chain1".
        /// </summary>
        private void AddReserveLines(List<string> lines, int channel, TextKey textKey, int addr, string controllerDataName)
        {
            int addrTemp = addr;
            var devname = _project.ISDDeviceNames == null ? "Chain" + (channel + 1).ToString() : _project.ISDDeviceNames[channel];
            var str = GetDescription(devname, textKey);

            string line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, controllerDataName,
            str, EMPTY_STRING, string.Format("{0}{1}{2}]", controllerDataName, I1_DATA_0_STRING, addrTemp));
            lines.Add(line);

            // Only the acknowledge key adds bit lines, at bits 0, 1, 2, 5, 6, 7, 8, 9 and 12 of
            // word addr; the other bits of that word get no line.
            if (textKey == TextKey.STATUS_DATA_ACKNOWLEDGE)
            {
                str = GetDescription(devname, TextKey.STATUS_DATA_DEVICES_DETECTED);
                line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, controllerDataName,
                str, EMPTY_STRING, string.Format("{0}{1}{2}].{3}", controllerDataName, I1_DATA_0_STRING, addrTemp, 0));
                lines.Add(line);

                str = GetDescription(devname, TextKey.STATUS_DATA_DEVICES_REQUESTED);
                line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, controllerDataName,
                str, EMPTY_STRING, string.Format("{0}{1}{2}].{3}", controllerDataName, I1_DATA_0_STRING, addrTemp, 1));
                lines.Add(line);

                str = GetDescription(devname, TextKey.SAF_TYPE_E4_PERMISSIVE_CIRCUIT_CLOSED);
                line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, controllerDataName,
                str, EMPTY_STRING, string.Format("{0}{1}{2}].{3}", controllerDataName, I1_DATA_0_STRING, addrTemp, 2));
                lines.Add(line);

                str = GetDescription(devname, TextKey.STATUS_DATA_MISMATCHED_IDS);
                line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, controllerDataName,
                str, EMPTY_STRING, string.Format("{0}{1}{2}].{3}", controllerDataName, I1_DATA_0_STRING, addrTemp, 5));
                lines.Add(line);

                str = GetDescription(devname, TextKey.STATUS_DATA_INTERNAL_FAULT);
                line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, controllerDataName,
                str, EMPTY_STRING, string.Format("{0}{1}{2}].{3}", controllerDataName, I1_DATA_0_STRING, addrTemp, 6));
                lines.Add(line);

                str = GetDescription(devname, TextKey.STATUS_DATA_PENDING_CONFIGURATION);
                line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, controllerDataName,
                str, EMPTY_STRING, string.Format("{0}{1}{2}].{3}", controllerDataName, I1_DATA_0_STRING, addrTemp, 7));
                lines.Add(line);

                str = GetDescription(devname, TextKey.STATUS_DATA_MORE_THAN_16_DEVICES);
                line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, controllerDataName,
                str, EMPTY_STRING, string.Format("{0}{1}{2}].{3}", controllerDataName, I1_DATA_0_STRING, addrTemp, 8));
                lines.Add(line);

                str = GetDescription(devname, TextKey.STATUS_DATA_WAITING_CONFIRM_RESET);
                line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, controllerDataName,
                str, EMPTY_STRING, string.Format("{0}{1}{2}].{3}", controllerDataName, I1_DATA_0_STRING, addrTemp, 9));
                lines.Add(line);

                str = GetDescription(devname, TextKey.STATUS_DATA_RESET_PENDING);
                line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, controllerDataName,
                str, EMPTY_STRING, string.Format("{0}{1}{2}].{3}", controllerDataName, I1_DATA_0_STRING, addrTemp, 12));
                lines.Add(line);
            }

            addrTemp++;
            // The reserve text uses the Translations culture, while descriptions from
            // GetDescription use RootVM.CurrentLanguage.
            CultureInfo culInfo = Translations.GetCultureInfo();
            line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, controllerDataName,
                TextVM.Create(TextKey.RESERVE).Translate(culInfo), EMPTY_STRING, string.Format("{0}{1}{2}]", controllerDataName, I1_DATA_0_STRING, addrTemp));
            lines.Add(line);
        }

        /// <summary>
        /// Labels 16 consecutive words, each covering a pair of devices: word address+i names
        /// devices 2i+1 and 2i+2. For example, i=0 gives "Device 1 and 2 code" and i=15 gives
        /// "Device 31 and 32 code"; these labels are not translated.
        /// </summary>
        private void AddTypeLines(List<string> lines, int address, string controllerDataName)
        {
            for (int i = 0; i < 16; i++)
            {
                var str = "Device " + (2 * i + 1).ToString() + " and " + (2 * i + 2).ToString() + " code";
                string line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, controllerDataName,
                str, EMPTY_STRING, string.Format("{0}{1}{2}]", controllerDataName, I1_DATA_0_STRING, address + i));
                lines.Add(line);
            }
        }

        /// <summary>
        /// For each chain it writes reserve, six status topics and acknowledge, two words each, so
        /// 16 words per chain. Unlike the two-chain block in ExportIsdData, chains are not
        /// interleaved: chain j occupies address+16j to address+16j+15. Device data for channels
        /// 0–7 must exist.
        /// </summary>
        private void AddEightChains(List<string> lines, int address, string controllerDataName)
        {
            for (int j = 0; j < 8; j++)
            {
                AddReserveLines(lines, j, TextKey.STATUS_DATA_RESERVE, address, controllerDataName);
                address += 2;
                AddStatusLines(lines, j, TextKey.STATUS_DATA_LOCAL_COMMUNICATION_STATUS, address, controllerDataName);
                address += 2;

                AddStatusLines(lines, j, TextKey.STATUS_DATA_OPERATING, address, controllerDataName);
                address += 2;

                AddStatusLines(lines, j, TextKey.STATUS_DATA_RESET_REQ, address, controllerDataName);
                address += 2;

                AddStatusLines(lines, j, TextKey.STATUS_DATA_SAFE_STATE, address, controllerDataName);
                address += 2;

                AddStatusLines(lines, j, TextKey.STATUS_DATA_FIELD_DEVICE_STATUS, address, controllerDataName);
                address += 2;

                AddStatusLines(lines, j, TextKey.STATUS_DATA_LOCAL_COMMUNICATION_PRESENT, address, controllerDataName);
                address += 2;

                AddReserveLines(lines, j, TextKey.STATUS_DATA_ACKNOWLEDGE, address, controllerDataName);
                address += 2;
            }
        }

        /// <summary>
        /// Joins name, translated text and suffix with single spaces. An empty suffix leaves a
        /// trailing space, e.g. "Chain1 &lt;text&gt; ".
        /// </summary>
        private string GetDescription(string name, TextKey textKey, string suffix = "")
        {
            string line = string.Format("{0} {1} {2}", name, TextVM.Create(textKey).Translate(RootVM.CurrentLanguage), suffix);
            return line;
        }

        private string GetTextKeyString(TextKey textKey)
        {
            // Uses the current UI language from RootVM, the same culture the XML helpers use.
            string line = TextVM.Create(textKey).Translate(RootVM.CurrentLanguage);
            return line;
        }

        /// <summary>
        /// Writes one complete, standalone XML document for a module. It contains a root element
        /// with export metadata, a Module element with fixed identity attributes, the project's IP
        /// address as its port, a config tag of 400 zero bytes, and one connection. That
        /// connection's input and output tags carry word and bit comments chosen by id. Each
        /// WriteStartElement must be matched by a WriteEndElement in reverse order; the trailing
        /// markers name the element each end call closes.
        /// </summary>
        public void ExportXML(XmlWriter writer, int id, InstanceInfo instanceInfo, VirtualInputsVM InputsVM, string name)
        {

            // The true argument makes the XML declaration carry standalone="yes".
            writer.WriteStartDocument(true);
            writer.WriteStartElement("RSLogix5000Content");
            writer.WriteAttributeString("SchemaRevision", "1.0");
            writer.WriteAttributeString("SoftwareRevision", "26.00");
            writer.WriteAttributeString("TargetName", name);
            writer.WriteAttributeString("TargetType", "Module");
            writer.WriteAttributeString("ContainsContext", "false");
            // The export time is the current local time, formatted with the "r" pattern.
            writer.WriteAttributeString("ExportDate", DateTime.Now.ToString("r"));
            writer.WriteAttributeString("ExportOptions", "NoRawData DecoratedData Context Dependencies ForceProtectedEncoding AllProjDocTrans");

            writer.WriteStartElement("Module");
            writer.WriteAttributeString("Use", "Target");
            writer.WriteAttributeString("Name", name);
            writer.WriteAttributeString("CatalogNumber", "ETHERNET-MODULE");
            writer.WriteAttributeString("Vendor", "1");
            writer.WriteAttributeString("ProductType", "0");
            writer.WriteAttributeString("ProductCode", "18");
            writer.WriteAttributeString("Major", "1");
            writer.WriteAttributeString("Minor", "1");
            writer.WriteAttributeString("ParentModule", "Local");
            writer.WriteAttributeString("ParentModPortId", "2");
            writer.WriteAttributeString("Inhibited", "false");
            writer.WriteAttributeString("MajorFault", "false");

            writer.WriteStartElement("EKey");
            writer.WriteAttributeString("State", "Disabled");
            writer.WriteEndElement();

            writer.WriteStartElement("Ports");
            writer.WriteStartElement("Port");
            writer.WriteAttributeString("Id", "2");
            // The port address is the text form of the project's Ethernet IP address, so
            // EthernetProperties and EthernetSettings must both be non-null.
            writer.WriteAttributeString("Address", _project.EthernetProperties.EthernetSettings.IPAddress.ToString());
            writer.WriteAttributeString("Type", "Ethernet");
            writer.WriteAttributeString("Upstream", "true");
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteStartElement("Communications");
            writer.WriteAttributeString("CommMethod", "536870915");
            // The primary connection sizes come from instanceInfo and are repeated on the
            // Connection element below.
            writer.WriteAttributeString("PrimCxnInputSize", instanceInfo.InputSize.ToString());
            writer.WriteAttributeString("PrimCxnOutputSize", instanceInfo.OutputSize.ToString());

            writer.WriteStartElement("ConfigTag");
            writer.WriteAttributeString("ConfigSize", "0");
            writer.WriteAttributeString("ExternalAccess", "Read/Write");
            writer.WriteStartElement("Data");
            writer.WriteAttributeString("Format", "Decorated");
            writer.WriteStartElement("Structure");
            writer.WriteAttributeString("DataType", "AB:ETHERNET_MODULE:C:0");
            writer.WriteStartElement("ArrayMember");
            writer.WriteAttributeString("Name", "Data");
            writer.WriteAttributeString("DataType", "SINT");
            writer.WriteAttributeString("Dimensions", "400");
            writer.WriteAttributeString("Radix", "Hex");

            // Writes 400 Element children, indices [0] to [399], each with value "16#00", matching
            // the Dimensions attribute just above.
            WriteArrayMemberElement(writer, 400, "16#00");

            writer.WriteEndElement();// ArrayMember
            writer.WriteEndElement();// Structure
            writer.WriteEndElement();// Data
            writer.WriteEndElement();// ConfigTag

            writer.WriteStartElement("Connections");
            writer.WriteStartElement("Connection");
            writer.WriteAttributeString("Name", "Standard");
            writer.WriteAttributeString("RPI", "100000");
            writer.WriteAttributeString("Type", "Output");
            // Input and output connection points are copied from instanceInfo unchanged.
            writer.WriteAttributeString("InputCxnPoint", instanceInfo.Input);
            writer.WriteAttributeString("OutputCxnPoint", instanceInfo.Output);
            writer.WriteAttributeString("InputSize", instanceInfo.InputSize.ToString());
            writer.WriteAttributeString("OutputSize", instanceInfo.OutputSize.ToString());
            writer.WriteAttributeString("EventID", "0");
            writer.WriteAttributeString("ProgrammaticallySendEventTrigger", "false");
            writer.WriteAttributeString("Unicast", "true");

            writer.WriteStartElement("InputTag");
            writer.WriteAttributeString("ExternalAccess", "Read/Write");
            writer.WriteStartElement("Description");
            writer.WriteCData(BANNER_CALVAVO_STRING);
            writer.WriteEndElement();
            // id selects the input comment layout; instanceInfo.InputSize then sizes the INT
            // array, and "I" marks it as the input type.
            WriteComments(writer, id, InputsVM);
            WriteDecorated(writer, instanceInfo.InputSize, "I");
            writer.WriteEndElement();// InputTag

            // The output tag takes its size from InstanceInfos.GetInfo(id) rather than from the
            // instanceInfo argument. Both must agree for the tag to match the connection's
            // OutputSize attribute.
            WriteOutputTag(writer, id, InputsVM);

            writer.WriteEndElement();// Connection
            writer.WriteEndElement();// Connections
            writer.WriteEndElement();// Communications
            writer.WriteEndElement(); // Module
            writer.WriteEndElement();// RSLogix5000Content
        }

        /// <summary>
        /// Writes total Element children that all carry the same value, with each index formatted
        /// as "[i]".
        /// </summary>
        private static void WriteArrayMemberElement(XmlWriter writer, int total, string symbol)
        {
            for (int i = 0; i < total; i++)
            {
                writer.WriteStartElement("Element");
                writer.WriteAttributeString("Index", string.Format("[{0}]", i));
                writer.WriteAttributeString("Value", symbol);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Opens Comments, writes one comment on the bare ".DATA" operand for the whole array, then
        /// adds the per-word and per-bit entries for the selected layout.
        /// </summary>
        public void WriteComments(XmlWriter writer, int selected, VirtualInputsVM inputsVM)
        {
            writer.WriteStartElement("Comments");

            writer.WriteStartElement("Comment");
            writer.WriteAttributeString(OPERAND, DATA_STRING);
            writer.WriteCData(DATA_FROM_CALVAVO_STRING);
            writer.WriteEndElement();

            WriteInputData(writer, selected, inputsVM);
            writer.WriteEndElement();// Comments
        }

        /// <summary>
        /// Assemblies data from SafetyController to controller 
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="selected"></param>
        /// <param name="inputsVM"></param>
        private void WriteInputData(XmlWriter writer, int selected, VirtualInputsVM inputsVM)
        {
            // Ids 0, 3 and any other value use the 64-output layout; 1 and 4 add the fault-index
            // words; 2 and 5 use the 256-output layout; 6 adds two ISD chains; 7 adds eight more.
            switch (selected)
            {
                case 0:
                    ExportData0(writer);
                    return;
                case 1:
                    ExportData1(writer);
                    return;
                case 2:
                    ExportData2(writer, inputsVM);
                    return;
                case 3:
                    ExportData0(writer);
                    return;
                case 4:
                    ExportData1(writer);
                    return;
                case 5:
                    ExportData2(writer, inputsVM);
                    return;
                case 6:
                    ExportData6(writer, inputsVM);
                    return;
                case 7:
                    ExportData7(writer, inputsVM);
                    return;
                default:
                    ExportData0(writer);
                    return;
            }
        }

        /// <summary>
        /// State bits for slots 0–63 go into words 0–3, and their fault bits into words 4–7 through
        /// delta 4.
        /// </summary>
        private void ExportData0(XmlWriter writer)
        {
            WriteVos(writer, 64);
            WriteFault(writer, 64, 4);
        }

        /// <summary>
        /// After the 64-output layout, words 8–39 are labelled reserved. Then each slot gets one
        /// fault-index word at slot + 40, so words 40–103.
        /// </summary>
        private void ExportData1(XmlWriter writer)
        {
            ExportData0(writer);
            WriteReserved(writer, "reserved", 8, 40);
            for (int i = 0; i < 64; i++)
            {
                // The output's translated label is used only when fault info is shown; otherwise
                // the text is "VO" plus the slot number, e.g. slot 0 gives "VO1Fault Index" on
                // word 40.
                if (Data[i].ShowFaultInfo)
                {
                    WriteOperand(writer, Data[i].Index + 40, Data[i].LabelFunction.Translate(RootVM.CurrentLanguage) + "Fault Index");
                }
                else
                {
                    WriteOperand(writer, Data[i].Index + 40, "VO" + (i + 1).ToString() + "Fault Index");
                }
            }
        }

        /// <summary>
        /// Covers 256 slots: state words 0–15 and fault words 16–31 through delta 16. Word 32 holds
        /// reset feedback bits with a "Feedback" suffix, 33 is reserved and 34 holds actuation code
        /// feedback.
        /// </summary>
        private void ExportData2(XmlWriter writer, VirtualInputsVM inputsVM)
        {
            WriteVos(writer, 256);
            WriteFault(writer, 256, 16);
            WriteVRCD(writer, inputsVM, 32, CALVAVO_STATUS_DATA_STRING, "Feedback");
            WriteOperand(writer, 33, "reserved");
            WriteOperand(writer, 34, "Actuation Code Feedback");
        }

        /// <summary>
        /// Extends the 256-output layout with two chains at words 35–66, detected devices at 67–82,
        /// reserved words at 83–99, acknowledges at 100–102 and device-specific data from 103. This
        /// is the same word map the CSV path builds in ExportIsdData.
        /// </summary>
        private void ExportData6(XmlWriter writer, VirtualInputsVM inputsVM)
        {
            ExportData2(writer, inputsVM);
            Write2Chains(writer);
            WriteReserved(writer, "Detected ISD Devices Array of 32 Bytes", 67, 83);
            WriteReserved(writer, "reserved", 83, 100);
            WriteISDAcknowledge(writer, 100);
        }

        /// <summary>
        /// Adds the eight-chain block from word 112 on top of the id 6 layout.
        /// </summary>
        private void ExportData7(XmlWriter writer, VirtualInputsVM inputsVM)
        {
            ExportData6(writer, inputsVM);
            Write8Chains(writer);
        }

        /// <summary>
        /// Writes nothing when ISDInputs is null. Otherwise chain i takes 16 words starting at
        /// 112+16i, so words 112–239, with names read from ISDDeviceNames[0..7].
        /// </summary>
        private void Write8Chains(XmlWriter writer)
        {
            if (_project.ISDInputs == null) { return; }
            int index = 112;
            for (int i = 0; i < 8; i++)
            {
                WriteDeviceCount(writer, index, _project.ISDDeviceNames[i], TextKey.STATUS_DATA_RESERVE);
                index += 2;
                WriteStatus(writer, index, _project.ISDDeviceNames[i], TextKey.STATUS_DATA_LOCAL_COMMUNICATION_STATUS);
                index += 2;
                WriteStatus(writer, index, _project.ISDDeviceNames[i], TextKey.STATUS_DATA_OPERATING);
                index += 2;
                WriteStatus(writer, index, _project.ISDDeviceNames[i], TextKey.STATUS_DATA_RESET_REQ);
                index += 2;
                WriteStatus(writer, index, _project.ISDDeviceNames[i], TextKey.STATUS_DATA_SAFE_STATE);
                index += 2;
                WriteStatus(writer, index, _project.ISDDeviceNames[i], TextKey.STATUS_DATA_FIELD_DEVICE_STATUS);
                index += 2;
                WriteStatus(writer, index, _project.ISDDeviceNames[i], TextKey.STATUS_DATA_LOCAL_COMMUNICATION_PRESENT);
                index += 2;
                WriteDeviceCount(writer, index, _project.ISDDeviceNames[i], TextKey.STATUS_DATA_ACKNOWLEDGE);
                index += 2;
            }
        }

        /// <summary>
        /// Writes nothing when ISDInputs is null. Otherwise it interleaves chain 1 and chain 2 per
        /// topic from word 35 through 66, in the same order as ExportIsdData. Without device names
        /// it uses "ISD1" and "ISD2".
        /// </summary>
        private void Write2Chains(XmlWriter writer)
        {
            if (_project.ISDInputs == null) { return; }
            int index = 35;
            string chain1 = _project.ISDDeviceNames == null ? "ISD1" : _project.ISDDeviceNames[0];
            string chain2 = _project.ISDDeviceNames == null ? "ISD2" : _project.ISDDeviceNames[1];

            WriteDeviceCount(writer, index, chain1, TextKey.STATUS_DATA_RESERVE);
            index += 2;
            WriteDeviceCount(writer, index, chain2, TextKey.STATUS_DATA_RESERVE);
            index += 2;
            WriteStatus(writer, index, chain1, TextKey.STATUS_DATA_LOCAL_COMMUNICATION_STATUS);
            index += 2;
            WriteStatus(writer, index, chain2, TextKey.STATUS_DATA_LOCAL_COMMUNICATION_STATUS);
            index += 2;
            WriteStatus(writer, index, chain1, TextKey.STATUS_DATA_OPERATING);
            index += 2;
            WriteStatus(writer, index, chain2, TextKey.STATUS_DATA_OPERATING);
            index += 2;
            WriteStatus(writer, index, chain1, TextKey.STATUS_DATA_RESET_REQ);
            index += 2;
            WriteStatus(writer, index, chain2, TextKey.STATUS_DATA_RESET_REQ);
            index += 2;
            WriteStatus(writer, index, chain1, TextKey.STATUS_DATA_SAFE_STATE);
            index += 2;
            WriteStatus(writer, index, chain2, TextKey.STATUS_DATA_SAFE_STATE);
            index += 2;
            WriteStatus(writer, index, chain1, TextKey.STATUS_DATA_FIELD_DEVICE_STATUS);
            index += 2;
            WriteStatus(writer, index, chain2, TextKey.STATUS_DATA_FIELD_DEVICE_STATUS);
            index += 2;
            WriteStatus(writer, index, chain1, TextKey.STATUS_DATA_LOCAL_COMMUNICATION_PRESENT);
            index += 2;
            WriteStatus(writer, index, chain2, TextKey.STATUS_DATA_LOCAL_COMMUNICATION_PRESENT);
            index += 2;
            WriteDeviceCount(writer, index, chain1, TextKey.STATUS_DATA_ACKNOWLEDGE);
            index += 2;
            WriteDeviceCount(writer, index, chain2, TextKey.STATUS_DATA_ACKNOWLEDGE);
        }

        /// <summary>
        /// Labels words index, index+1 and index+2. The device-specific block then starts at its
        /// own fixed word 103, which follows on directly only when this is called with 100.
        /// </summary>
        private void WriteISDAcknowledge(XmlWriter writer, int index)
        {
            WriteOperand(writer, index++, "ISD Read Request Acknowledge");
            WriteOperand(writer, index++, "ISD Chain Requested Acknowledge");
            WriteOperand(writer, index++, "ISD Device Requested Acknowledge");
            WriteDeviceSpecific(writer);
        }

        /// <summary>
        /// Words 103–107 each get a header and 16 bit comments. Fields wider than one bit repeat
        /// their label over consecutive bits: "Device ID" covers bits 8–12 of word 104, and "Range
        /// Warning Count" spans bits 13–15 of 104 plus bits 0–2 of 105. Words 108–111 then get
        /// whole-word labels. All of these labels are fixed English text.
        /// </summary>
        private void WriteDeviceSpecific(XmlWriter writer)
        {
            CultureInfo culInfo = RootVM.CurrentLanguage;
            int index = 103;
            int subindex = 0;
            WriteOperand(writer, index, "ISD Individual Device-Specific Data");
            WriteOperandIndividual(writer, index, subindex++, "System Input Fault", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "reserved", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Sensor Not Paired", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "ISD Data Error", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Wrong Actuator/Button Status/Input Status", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Marginal Actuator/Button Status/Input Status", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Actuator Detected", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Input 2", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Input 1", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "ISD Data Error", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Local Reset Expected", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Operating Voltage Warning", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Operating Voltage Error", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Output 2", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Output 1", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Power Cycle Required", culInfo);
            // Each new word resets subindex to 0, so bit numbering restarts at 0 under that word's
            // header.
            index++;
            subindex = 0;
            WriteOperand(writer, index, "ISD Individual Device-Specific Data");
            WriteOperandIndividual(writer, index, subindex++, "Fault Tolerant Outputs", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Local Reset Unit", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Cascadeable", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "High Coding Level", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Teach-ins Remaining", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Teach-ins Remaining", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Teach-ins Remaining", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Teach-ins Remaining", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Device ID", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Device ID", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Device ID", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Device ID", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Device ID", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Range Warning Count", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Range Warning Count", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Range Warning Count", culInfo);
            index++;
            subindex = 0;
            WriteOperand(writer, index, "ISD Individual Device-Specific Data");
            WriteOperandIndividual(writer, index, subindex++, "Range Warning Count", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Range Warning Count", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Range Warning Count", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Output Switch-off Time", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Output Switch-off Time", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Output Switch-off Time", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Output Switch-off Time", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Output Switch-off Time", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Number of Voltage Errors", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Number of Voltage Errors", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Number of Voltage Errors", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Number of Voltage Errors", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Number of Voltage Errors", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Number of Voltage Errors", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Number of Voltage Errors", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Number of Voltage Errors", culInfo);
            index++;
            subindex = 0;
            WriteOperand(writer, index, "ISD Individual Device-Specific Data");
            WriteOperandIndividual(writer, index, subindex++, "Internal Temperature", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Internal Temperature", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Internal Temperature", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Internal Temperature", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Internal Temperature", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Internal Temperature", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Internal Temperature", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Internal Temperature", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Actuator Distance", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Actuator Distance", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Actuator Distance", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Actuator Distance", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Actuator Distance", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Actuator Distance", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Actuator Distance", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Actuator Distance", culInfo);
            index++;
            subindex = 0;
            WriteOperand(writer, index, "ISD Individual Device-Specific Data");
            WriteOperandIndividual(writer, index, subindex++, "Supply Voltage", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Supply Voltage", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Supply Voltage", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Supply Voltage", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Supply Voltage", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Supply Voltage", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Supply Voltage", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Supply Voltage", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Expected Company Name", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Expected Company Name", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Expected Company Name", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Expected Company Name", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Received Company Name", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Received Company Name", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Received Company Name", culInfo);
            WriteOperandIndividual(writer, index, subindex++, "Received Company Name", culInfo);
            // The last four labels are whole-word comments, so index ends at 111 with no bit
            // entries after it.
            index++;
            WriteOperand(writer, index++, "Expected Code");
            WriteOperand(writer, index++, "Received Code");
            WriteOperand(writer, index++, "Internal Error A");
            WriteOperand(writer, index, "Internal Error B");
        }

        /// <summary>
        /// Covers the half-open range low ≤ i &lt; high, e.g. (4, 8) labels words 4–7; when low ≥
        /// high nothing is written.
        /// </summary>
        private void WriteReserved(XmlWriter writer, string str, int low, int high)
        {
            for (int i = low; i < high; i++)
            {
                WriteOperand(writer, i, str);
            }
        }

        /// <summary>
        /// Takes two words: the translated label at index and "reserved" at index+1. Callers
        /// therefore advance by 2 after each call.
        /// </summary>
        private void WriteDeviceCount(XmlWriter writer, int index, string chain, TextKey textKey)
        {
            var str = string.Format("{0} {1}", chain, TextVM.Create(textKey).Translate(RootVM.CurrentLanguage));
            WriteOperand(writer, index++, str);
            WriteOperand(writer, index++, "reserved");
        }

        /// <summary>
        /// Takes two words, index and index+1, with header suffixes "1-16" and "17-32". All 32
        /// device bits are written whatever the actual device count, unlike AddStatusLines, which
        /// follows ISDInputsArr.
        /// </summary>
        private void WriteStatus(XmlWriter writer, int index, string chain, TextKey textKey)
        {
            string str = "";
            str = string.Format("{0} {1} 1-16", chain, TextVM.Create(textKey).Translate(RootVM.CurrentLanguage));
            for (int j = 0; j < 2; j++)
            {
                str = (j == 0) ? string.Format("{0} {1} {2}", chain, TextVM.Create(textKey).Translate(RootVM.CurrentLanguage), "1-16") : string.Format("{0} {1} {2}", chain, TextVM.Create(textKey).Translate(RootVM.CurrentLanguage), "17-32");
                WriteOperand(writer, index + j, str);
                for (int i = 0; i < 16; i++)
                {
                    writer.WriteStartElement("Comment");
                    // The bit operand is spelled out here rather than built from DATA_STRING, but
                    // it produces the same ".DATA[n].b" form.
                    str = string.Format(".DATA[{0}].{1}", index + j, i);
                    writer.WriteAttributeString(OPERAND, str);
                    // The device number is i + 1 + j*16; e.g. j=1, i=3 gives operand
                    // ".DATA[index+1].3" labelled "<chain> Device 20 <text>".
                    str = string.Format("{0} {1} {2} {3}", chain, "Device", i + 1 + j * 16, TextVM.Create(textKey).Translate(RootVM.CurrentLanguage));
                    writer.WriteCData(str);
                    writer.WriteEndElement();// Comment
                }
            }
        }

        /// <summary>
        /// Writes a header on word index, then 16 bit comments, each named through GetVrcd from the
        /// reset whose bit index matches. The input layout uses word 32 with "Feedback"; the output
        /// layout uses word 8 with an empty suffix.
        /// </summary>
        private void WriteVRCD(XmlWriter writer, VirtualInputsVM inputsVM, int index, string label0, string label1)
        {
            WriteOperand(writer, index, label0);
            for (int j = 0; j < 16; j++)
            {
                writer.WriteStartElement("Comment");
                string symbol = string.Format(".DATA[{0}].{1}", index, j);
                writer.WriteAttributeString(OPERAND, symbol);
                writer.WriteCData(GetVrcd(j, inputsVM, label1));
                writer.WriteEndElement();// Comment
            }
        }

        /// <summary>
        /// The first reset whose BitIndex matches wins. With no match the name falls back to "RCD"
        /// plus index+1. A matched name always gets a space before the suffix, even when the suffix
        /// is empty.
        /// </summary>
        private string GetVrcd(int index, VirtualInputsVM InputsVM, string symbol)
        {
            string name = "";

            foreach (var vra in InputsVM.Resets)
            {
                if (vra.BitIndex == index)
                {
                    name = vra.Element.FullName + " " + symbol;
                    break;
                }
            }

            // When the suffix is empty, separator stays empty; otherwise it becomes a single space.
            // Example: "RCD 3 Feedback" with a suffix, or "RCD 3" without one.
            string separator = symbol == string.Empty ? symbol : " ";

            name = (name == string.Empty ? "RCD " + (index + 1).ToString() + separator + symbol : name);
            return name;
        }

        /// <summary>
        /// A whole-word comment: the operand ".DATA[n]" with the text written as CDATA, so it is
        /// not escaped as markup.
        /// </summary>
        private void WriteOperand(XmlWriter writer, int index, string symbol)
        {
            writer.WriteStartElement("Comment");
            writer.WriteAttributeString(OPERAND, string.Format(".DATA[{0}]", index));
            writer.WriteCData(symbol);
            writer.WriteEndElement(); // Comment
        }

        /// <summary>
        /// Writes one bit per slot 0..size-1, so Data must hold at least size entries.
        /// </summary>
        private void WriteVos(XmlWriter writer, int size)
        {
            for (int i = 0; i < size; i++)
            {
                WriteOperandIndividual2(writer, Data[i], CALVAVO_STATUS_DATA_STRING, EMPTY_STRING, 0);
            }
        }

        /// <summary>
        /// delta moves the fault bits past the state words: 4 for the 64-output layout and 16 for
        /// the 256-output layout.
        /// </summary>
        private void WriteFault(XmlWriter writer, int size, int delta)
        {
            for (int i = 0; i < size; i++)
            {
                WriteOperandIndividual2(writer, Data[i], CALVAVO_STATUS_DATA_STRING, "_Fault", delta);
            }
        }

        /// <summary>
        /// The word is Index/16 + delta and the bit is Index%16. A word header is written before
        /// each word's bit 0. Example: Index 37 with delta 4 gives operand ".DATA[6].5" and no
        /// header, because 37 % 16 = 5.
        /// </summary>
        private void WriteOperandIndividual2(XmlWriter writer, EIPAssData dataItem, string label, string symbol, int delta)
        {
            CultureInfo culInfo = RootVM.CurrentLanguage;

            if (dataItem.Index % 16 == 0)
            {
                WriteOperand(writer, dataItem.Index / 16 + delta, label);
            }

            writer.WriteStartElement("Comment");
            string str = string.Format("{0}[{1}].{2}", DATA_STRING, dataItem.Index / 16 + delta, dataItem.Index % 16);
            writer.WriteAttributeString(OPERAND, str);
            // State bits (delta 0) use the translated label when the slot has an item; fault bits
            // (delta > 0) use it only when fault info is shown. In every other case the entry's
            // VSO text is used, and the suffix ("_Fault" for faults) is appended either way.
            if (delta > 0 ? dataItem.ShowFaultInfo : dataItem.HasItem)
            {
                writer.WriteCData(dataItem.LabelFunction.Translate(culInfo) + symbol);
            }
            else
            {
                writer.WriteCData(dataItem.VSO + symbol);
            }
            writer.WriteEndElement(); // Comment
        }

        /// <summary>
        /// Writes a comment on an explicit word and bit, with the label written unchanged.
        /// </summary>
        private void WriteOperandIndividual(XmlWriter writer, int index, int subindex, string label, CultureInfo culInfo)
        {
            writer.WriteStartElement("Comment");
            string str = string.Format("{0}[{1}].{2}", DATA_STRING, index, subindex);
            writer.WriteAttributeString(OPERAND, str);
            writer.WriteCData(label);
            writer.WriteEndElement(); // Comment
        }

        /// <summary>
        /// size is a byte count, and the array holds size/2 INT elements, all zero. Example: size
        /// 40 with "I" gives DataType "AB:ETHERNET_MODULE_INT_40Bytes:I:0" and 20 elements. An odd
        /// size drops the last byte, since 41/2 = 20.
        /// </summary>
        public void WriteDecorated(XmlWriter writer, int size, string symbol)
        {

            string dataType = "AB:ETHERNET_MODULE_INT_" + size.ToString() + "Bytes:" + symbol + ":0";

            writer.WriteStartElement("Data");
            writer.WriteAttributeString("Format", "Decorated");
            writer.WriteStartElement("Structure");
            writer.WriteAttributeString("DataType", dataType);
            writer.WriteStartElement("ArrayMember");
            writer.WriteAttributeString("Name", "Data");
            writer.WriteAttributeString("DataType", "INT");
            writer.WriteAttributeString("Dimensions", (size / 2).ToString());
            writer.WriteAttributeString("Radix", "Decimal");

            for (int i = 0; i < (size / 2); i++)
            {
                writer.WriteStartElement("Element");
                writer.WriteAttributeString("Index", string.Format("[{0}]", i));
                writer.WriteAttributeString("Value", "0");
                writer.WriteEndElement();
            }
            writer.WriteEndElement();// ArrayMember
            writer.WriteEndElement();// Structure
            writer.WriteEndElement();// Data
        }

        /// <summary>
        /// Mirrors the input tag: a description, then the comments for the selected layout, then
        /// the zeroed data array sized from InstanceInfos.
        /// </summary>
        public void WriteOutputTag(XmlWriter writer, int selected, VirtualInputsVM InputsVM)
        {
            writer.WriteStartElement("OutputTag");
            writer.WriteAttributeString("ExternalAccess", "Read/Write");
            writer.WriteStartElement("Description");
            writer.WriteCData(BANNER_CALVAVO_STRING);
            writer.WriteEndElement();

            WriteOutputComments(writer, selected, InputsVM);
            WriteDecorated(writer, InstanceInfos.GetInfo(selected).OutputSize, "O");
            writer.WriteEndElement(); // OutputTag
        }

        /// <summary>
        /// Opens Comments with one top-level comment on ".DATA", then adds the per-word entries for
        /// the selected layout.
        /// </summary>
        private void WriteOutputComments(XmlWriter writer, int selected, VirtualInputsVM InputsVM)
        {
            writer.WriteStartElement("Comments");
            writer.WriteStartElement("Comment");
            writer.WriteAttributeString(OPERAND, DATA_STRING);
            writer.WriteCData("Data to SafetyController");
            writer.WriteEndElement();

            WriteOutputData(writer, selected, InputsVM);
            writer.WriteEndElement(); // Comments
        }

        private void WriteOutputData(XmlWriter writer, int id, VirtualInputsVM inputsVM)
        {
            // Ids 0, 1, 2 and any other value get two control words; 3, 4 and 5 get the extended
            // layout; 6 and 7 add the ISD request words.
            switch (id)
            {
                case 0:
                    ExportOutputData0(writer, inputsVM, 2);
                    return;
                case 1:
                    ExportOutputData0(writer, inputsVM, 2);
                    return;
                case 2:
                    ExportOutputData0(writer, inputsVM, 2);
                    return;
                case 3:
                    ExportOutputData1(writer, inputsVM);
                    return;
                case 4:
                    ExportOutputData1(writer, inputsVM);
                    return;
                case 5:
                    ExportOutputData1(writer, inputsVM);
                    return;
                case 6:
                    ExportOutputData2(writer, inputsVM);
                    return;
                case 7:
                    ExportOutputData2(writer, inputsVM);
                    return;
                default:
                    ExportOutputData0(writer, inputsVM, 2);
                    return;
            }

        }

        /// <summary>
        /// limit words each get a header and 16 bits named from virtual inputs. Word j, bit i maps
        /// to input bit index j*16 + i, e.g. word 1, bit 3 gives bit index 19.
        /// </summary>
        private void ExportOutputData0(XmlWriter writer, VirtualInputsVM inputsVM, int limit)
        {
            for (int j = 0; j < limit; j++)
            {
                WriteOperand(writer, j, "Control Data");
                for (int i = 0; i < 16; i++)
                {
                    writer.WriteStartElement("Comment");
                    string symbol = string.Format(".DATA[{0}].{1}", j, i);
                    writer.WriteAttributeString(OPERAND, symbol);
                    writer.WriteCData(GetVirtual(i + j * 16, inputsVM));
                    writer.WriteEndElement();// Comment
                }
            }

        }

        /// <summary>
        /// Four control words cover 64 input bits, words 4–7 are reserved, word 8 holds reset bits
        /// without a suffix, 9 is reserved and 10 holds the actuation code.
        /// </summary>
        private void ExportOutputData1(XmlWriter writer, VirtualInputsVM inputsVM)
        {
            ExportOutputData0(writer, inputsVM, 4);
            WriteReserved(writer, "reserved", 4, 8);
            WriteVRCD(writer, inputsVM, 8, "Control Data", string.Empty);
            WriteOperand(writer, 9, "reserved");
            WriteOperand(writer, 10, "Actuation Code");
        }

        /// <summary>
        /// Adds the three ISD request words 11–13 on top of the extended layout, matching what
        /// ExportInputIsdData writes in the CSV output.
        /// </summary>
        private void ExportOutputData2(XmlWriter writer, VirtualInputsVM inputsVM)
        {
            ExportOutputData1(writer, inputsVM);
            WriteOperand(writer, 11, "ISD Read Request");
            WriteOperand(writer, 12, "ISD Chain Requested");
            WriteOperand(writer, 13, "ISD Device Requested");
        }


        /// <summary>
        /// The first input whose BitIndex matches supplies its element's full name. With no match
        /// the fallback is "Virtual Input" + (index+1) + " On/Off", e.g. index 19 gives "Virtual
        /// Input20 On/Off".
        /// </summary>
        private string GetVirtual(int index, VirtualInputsVM inputsVM)
        {
            string name = "";
            foreach (var o in inputsVM.Inputs)
            {
                if (o.BitIndex == index)
                {
                    name = o.Element.FullName;
                    break;
                }
            }
            name = (name == string.Empty ? "Virtual Input" + (index + 1).ToString() + " On/Off" : name);
            return name;
        }

        /// <summary>
        /// One logger shared by all instances, named after this class; LoadData passes it to
        /// EnterTimedSection.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    }
}
