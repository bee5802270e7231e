/*
 * Builds the view model for a 32-row Profinet input table and exports its assigned bits as XML tag
 * entries. The constructor creates 64 input-bit and 16 reset-bit location view models and lays
 * them out in rows with byte:bit labels. It also places one shared actuation-code view model in
 * row 0. Refresh runs on changes to the project's virtual non-safety inputs or to any single
 * input; it matches each input to its location by bit index, and each location then shows that
 * input's name. ExportDataAsXML walks the rows and writes one Tag element per occupied slot, then
 * the actuation code word and its feedback word.
 */
#region

using System.Collections.Generic;
using System.Xml;
using CALVAVO.Common.Collections;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.ViewModel.Text;
using System.Reflection;
using System.Globalization;

#endregion

namespace CALVAVO.ViewModel.IndustrialEthernet
{
    public class ProfinetInputsVM : ViewModelBase
    {
        #region fields

        /// <summary>
        /// Source of the virtual non-safety inputs and of the actuation code value; both are read
        /// again on every refresh.
        /// </summary>
        private readonly Project _project;
        /// <summary>
        /// Fixed table of 32 rows built once in the constructor. Row i holds input bits i and i+32,
        /// rows 0 to 15 also hold reset bit i, and row 0 holds the actuation code.
        /// </summary>
        public readonly ProfinetInputRowVM[] _rows = new ProfinetInputRowVM[32];
        /// <summary>
        /// Input-bit locations keyed by bits 0 to 63. The key is also the index into the 64-entry
        /// lookup array that Refresh builds, so both ranges must stay in step.
        /// </summary>
        private readonly Dictionary<int, ProfinetInputLocationVM> _inputVms = new Dictionary<int, ProfinetInputLocationVM>();
        /// <summary>
        /// Reset-bit locations keyed by bits 0 to 15, matched against VirtualResetBitIndex and the
        /// 16-entry lookup array in Refresh.
        /// </summary>
        private readonly Dictionary<int, ProfinetInputLocationVM> _resetVms = new Dictionary<int, ProfinetInputLocationVM>();
        /// <summary>
        /// Subscriptions to each input's update event taken by the last Refresh. They are disposed
        /// before new ones are taken, so an input is not subscribed twice.
        /// </summary>
        private readonly List<Scope> _updatedScopes = new List<Scope>();
        #region Arrangement XML codes
        private const string BIT_DATATYPE = "Bool";
        private const string ACTUATION_DATATYPE = "Uint";       //this belongs to the %QW region, so we need to use UInt(Word)
        private const string ACTUATION_CODE_ADDRESS = "%QW";
        private const string ACTUATION_CODE_FEEDBACK_ADDRESS = "%IW";
        private const string ACTUATION_CODE_LABEL = "Actuation Code";
        private const string ACTUATION_CODE_FEEDBACK_LABEL = "Actuation Code Feedback";
        /// <summary>
        /// Prefixes for bit addresses: output bits are written as %Q&lt;byte&gt;.&lt;bit&gt; and
        /// feedback bits as %I&lt;byte&gt;.&lt;bit&gt;.
        /// </summary>
        private const string ADDRESS_PREFIX_STRING = "%Q";
        private const string FEEDBACK_ADDRESS_PREFIX_STRING = "%I";
        private const string FEEDBACK_STRING = "Feedback";
        private const string TAG_STRING = "Tag";
        private const string TYPE_STRING = "type";
        private const string HMIVISIBLE_STRING = "hmiVisible";
        private const string HMIWRITEABLE_STRING = "hmiWriteable";
        private const string HMIACCESSIBLE_STRING = "hmiAccessible";
        private const string RETAIN_STRING = "retain";
        private const string REMARK_STRING = "remark";
        private const string ADDR_STRING = "addr";
        private const string BOOL_TRUE_STRING = "True";
        private const string BOOL_FALSE_STRING = "False";
        #endregion

        //Actuation code...
        private readonly ProfinetInputActuationVM _actuationWord01 = new ProfinetInputActuationVM();
        #endregion fields

        #region constructors

        public ProfinetInputsVM(Project project)
        {
            _project = project;

            // Bits 0 to 63 fill slots A and B; the false flag marks them as input bits rather than
            // reset bits.
            for (int bit = 0; bit < 64; bit++)
            {
                _inputVms.Add(bit, new ProfinetInputLocationVM(this, project, bit, false));
            }

            for (int bit = 0; bit < 16; bit++)
            {
                _resetVms.Add(bit, new ProfinetInputLocationVM(this, project, bit, true));
            }

            // Turns a bit number into a byte:bit label, e.g. bit 37 gives "4:5".
            System.Func<int, string> GetLabelText = bit => string.Format("{0}:{1}", bit / 8, bit % 8);

            for (int i = 0; i < 32; i++)
            {
                _rows[i] = new ProfinetInputRowVM(i);

                ProfinetInputRowVM row = _rows[i];

                row.ByteBitA = new StringTextVM(GetLabelText(i));
                row.ByteBitB = new StringTextVM(GetLabelText(i + 32));

                // Only the first 16 rows have reset bits. C and D show the same reset bit, once as
                // output and once as feedback.
                if (i < 16)
                {
                    row.ByteBitC = new StringTextVM(GetLabelText(i));
                    row.ByteBitD = new StringTextVM(GetLabelText(i));
                }
                // Only row 0 carries the actuation code, labelled with byte 0 in both E and F.
                if (i < 1)      //actuation code
                {
                    row.ByteE = new StringTextVM(i.ToString());
                    row.ByteF = new StringTextVM(i.ToString());
                }

                row.SlotA = _inputVms[i];
                row.SlotB = _inputVms[i + 32];
                if (i < 16)
                {
                    row.SlotC = _resetVms[i];
                    // SlotC and SlotD hold the same location instance, so one refresh updates both
                    // cells.
                    row.SlotD = _resetVms[i];
                }
                //_rows[0] has actuation code
            }
            // E and F share one actuation view model, so updating its label changes both cells.
            _rows[0].SlotE = _actuationWord01;
            _rows[0].SlotF = _actuationWord01;

            // Keeps the actuation label in step with project updates, and rebinds every slot
            // whenever the input collection changes in bulk.
            _project.ProjectUpdated += RefreshActuationCode;
            _project.VirtualNonSafetyInputs.CollectionChangedBulkWeakSubscribe(this, (t, s, e) => t.Refresh(s, e));
            // Initial binding of inputs to slots and initial actuation label. Without the second
            // call the label stays null and export writes no actuation tags until the project
            // first updates.
            Refresh(null, null);

            RefreshActuationCode(null, null);
        }

        /// <summary>
        /// Shows the project's actuation code as a decimal number, e.g. a value of 258 is shown as
        /// "258".
        /// </summary>
        private void RefreshActuationCode(object sender, System.EventArgs e)
        {
            ushort w = _project.EthernetProperties.ActuationCode.Value;
            _actuationWord01.Label = new StringTextVM((w & 0xFFFF).ToString());
        }
        #endregion constructors

        #region public

        /// <summary>
        /// Rebuilds the input-to-slot binding from scratch. Each input goes into one lookup array
        /// at its input bit index and into another at its reset bit index, so one input can appear
        /// in both tables. If two inputs claim the same index, the one later in the collection
        /// wins. Every location is then assigned its entry or null, and a location given null shows
        /// no label and has HasEntry false.
        /// </summary>
        public void Refresh(object sender, System.EventArgs args)
        {
            foreach (Scope scope in _updatedScopes) scope.Dispose();
            _updatedScopes.Clear();

            VirtualNonSafetyInput[] inputsForInput = new VirtualNonSafetyInput[64];
            VirtualNonSafetyInput[] inputsForReset = new VirtualNonSafetyInput[16];

            foreach (VirtualNonSafetyInput input in _project.VirtualNonSafetyInputs)
            {
                // Re-runs the whole Refresh when any single input reports an update, since its bit
                // indices may have moved.
                Scope scope = Base.UpdatedEventInfo.WeakSubscribe(input, this, (t, s, e) => t.Refresh(s, e));
                _updatedScopes.Add(scope);

                if (input.Properties.VirtualInputBitIndex != null)
                {
                    inputsForInput[input.Properties.VirtualInputBitIndex.Value] = input;
                }
                if (input.Properties.VirtualResetBitIndex != null)
                {
                    inputsForReset[input.Properties.VirtualResetBitIndex.Value] = input;
                }
            }

            // Assigns every location, including empty ones, so a bit that lost its input is
            // cleared.
            foreach (KeyValuePair<int, ProfinetInputLocationVM> kvp in _inputVms)
            {
                kvp.Value.VirtualInput = inputsForInput[kvp.Key];
            }

            foreach (KeyValuePair<int, ProfinetInputLocationVM> kvp in _resetVms)
            {
                kvp.Value.VirtualInput = inputsForReset[kvp.Key];
            }
        }
        #endregion

        #region properties

        /// <summary>
        /// Yields the fixed rows in order 0 to 31 for binding.
        /// </summary>
        public IEnumerable<ProfinetInputRowVM> Rows
        {
            get
            {
                foreach (ProfinetInputRowVM row in _rows) yield return row;
            }
        }
        #endregion properties

        #region Exporting the data as XML

        #region public methods

        public void ExportDataAsXML(XmlWriter w, string controllerName, string inputAddress, int outputAddr)
        {
            int address;
            if (!int.TryParse(inputAddress, out address))
            {
                return;
            }

            try
            {
                int bitIndex = 0;

                CultureInfo culture = RootVM.CurrentLanguage;

                //what we need here is to traverse the UI rows to write XML elements accordingly
                //for each row, there are 6 possible slots to consider
                foreach (ProfinetInputRowVM row in this._rows)
                {
                    // The byte comes from the parsed base, and the bit position comes from the
                    // input's own bit index, with 0 used when it has none.
                    int effectiveOutputByteAddr = address;
                    ProfinetInputLocationVM slotA = row.SlotA as ProfinetInputLocationVM;
                    // Empty slots write nothing; only slots bound to an input produce a tag.
                    if (slotA.HasEntry)
                    {
                        string name = string.Format("{0} {1}", controllerName, slotA.Label.Translate(culture));

                        bitIndex = (slotA.VirtualInput.Properties.VirtualInputBitIndex == null)
                            ? 0
                            : slotA.VirtualInput.Properties.VirtualInputBitIndex.Value;

                        string addrA = string.Format("{0}{1}.{2}",
                                                        ADDRESS_PREFIX_STRING,
                                                        effectiveOutputByteAddr + bitIndex / 8,
                                                        bitIndex % 8);
                        
                        //construct the XML item
                        this.WriteXMLElement(w, addrA, name);
                    }

                    // Slot B uses the same address rule as slot A, so its bits 32 to 63 land at
                    // bytes base+4 to base+7.
                    ProfinetInputLocationVM slotB = row.SlotB as ProfinetInputLocationVM;
                    if (slotB.HasEntry)
                    {
                        string name = string.Format("{0} {1}", controllerName, slotB.Label.Translate(culture));

                        bitIndex = (slotB.VirtualInput.Properties.VirtualInputBitIndex == null)
                            ? 0
                            : slotB.VirtualInput.Properties.VirtualInputBitIndex.Value;

                        string addrB = string.Format("{0}{1}.{2}",
                                                        ADDRESS_PREFIX_STRING,
                                                        effectiveOutputByteAddr + bitIndex / 8,
                                                        bitIndex % 8);

                        //construct the XML item
                        this.WriteXMLElement(w, addrB, name);
                    }

                    // Slots C and D are set only on rows 0 to 15; on the other rows they stay
                    // null.
                    if (row.SlotC != null)
                    {
                        ProfinetInputLocationVM slotC = row.SlotC as ProfinetInputLocationVM;
                        if (slotC.HasEntry)
                        {
                            bitIndex = (slotC.VirtualInput.Properties.VirtualResetBitIndex == null)
                            ? 0
                            : slotC.VirtualInput.Properties.VirtualResetBitIndex.Value;

                            string name = string.Format("{0} {1}", controllerName, slotC.Label.Translate(culture));

                            // Reset bits sit 8 bytes (64 bits) past the input base. With base 100 and reset
                            // bit 9 this gives "%Q109.1".
                            string addrC = string.Format("{0}{1}.{2}",
                                                            ADDRESS_PREFIX_STRING,
                                                            effectiveOutputByteAddr + 8 + bitIndex / 8,
                                                            bitIndex % 8);
                            
                            this.WriteXMLElement(w, addrC, name);
                        }
                    }

                    if (row.SlotD != null)
                    {
                        ProfinetInputLocationVM slotD = row.SlotD as ProfinetInputLocationVM;
                        if (slotD.HasEntry)
                        {
                            bitIndex = (slotD.VirtualInput.Properties.VirtualResetBitIndex == null)
                            ? 0
                            : slotD.VirtualInput.Properties.VirtualResetBitIndex.Value;

                        // Feedback tags add the feedback word to the name and take their byte from
                        // outputAddr, so outputAddr 200 and reset bit 9 give "%I201.1".
                        string name = string.Format("{0} {1} {2}", controllerName,
                                                                    slotD.Label.Translate(culture),
                                                                    FEEDBACK_STRING);

                        //construct the XML item by the use of FEEDBACK_ADDRESS_PREFIX_STRING!
                        string addrD = string.Format("{0}{1}.{2}",
                                                        FEEDBACK_ADDRESS_PREFIX_STRING,
                                                        outputAddr + bitIndex / 8,
                                                        bitIndex % 8);

                        
                            this.WriteXMLElement(w, addrD, name);
                        }
                    }
                    //ignore E and F, they have actuation code read/write
                }

            }
            catch (System.Exception)
            {
                //not log for now
            }

            // Runs after the row loop even when a row threw, since the catch above only ends the
            // loop. The actuation word sits at base + 10, e.g. base 100 gives "%QW110", and its
            // feedback at outputAddr + 2, e.g. 200 gives "%IW202". Both use the word datatype
            // instead of Bool.
            if (_actuationWord01.Label != null)
            {
                string name = string.Format("{0} {1}", controllerName, ACTUATION_CODE_LABEL);
                string addrAc = string.Format("{0}{1}", ACTUATION_CODE_ADDRESS, address + 8 + 2);
                //we need to use a constant value UInt because this element is of Word (16 bits), not Bit
                //full write value is as below
                this.WriteXMLElement(w, addrAc, name, ACTUATION_DATATYPE);

                name = string.Format("{0} {1}", controllerName, ACTUATION_CODE_FEEDBACK_LABEL);
                string addrAcF = string.Format("{0}{1}", ACTUATION_CODE_FEEDBACK_ADDRESS, outputAddr + 2);
                this.WriteXMLElement(w, addrAcF, name, ACTUATION_DATATYPE);
            }
        }

        /// <summary>
        /// Writes one Tag element with the given datatype (Bool unless passed), the three HMI flags
        /// set to True, retain set to False, an empty remark, the address, and the tag name as
        /// element text. Attributes appear in the order they are written here.
        /// </summary>
        private void WriteXMLElement(XmlWriter w, string profinetAddress, string name, string datatype = BIT_DATATYPE)
        {
            w.WriteStartElement(TAG_STRING);
            
            w.WriteAttributeString(TYPE_STRING, datatype);
            w.WriteAttributeString(HMIVISIBLE_STRING, BOOL_TRUE_STRING);
            w.WriteAttributeString(HMIWRITEABLE_STRING, BOOL_TRUE_STRING);
            w.WriteAttributeString(HMIACCESSIBLE_STRING, BOOL_TRUE_STRING);
            w.WriteAttributeString(RETAIN_STRING, BOOL_FALSE_STRING);
            w.WriteAttributeString(REMARK_STRING, string.Empty);
            w.WriteAttributeString(ADDR_STRING, profinetAddress);
            w.WriteValue(name);

            w.WriteEndElement();
        }

        #endregion public methods
        #endregion Exporting the data as XML
    }

    /// <summary>
    /// One table row with six label cells and six slot cells; cells that the constructor of
    /// ProfinetInputsVM does not fill stay null.
    /// </summary>
    public class ProfinetInputRowVM : ViewModelBase
    {
        public ProfinetInputRowVM(int index)
        {
        }

        public ViewModelBase ByteBitA { get; set; }
        public ViewModelBase ByteBitB { get; set; }
        public ViewModelBase ByteBitC { get; set; }
        public ViewModelBase ByteBitD { get; set; }
        public ViewModelBase ByteE { get; set; }
        public ViewModelBase ByteF { get; set; }

        public ViewModelBase SlotA { get; set; }
        public ViewModelBase SlotB { get; set; }
        public ViewModelBase SlotC { get; set; }
        public ViewModelBase SlotD { get; set; }
        public ViewModelBase SlotE { get; set; }
        public ViewModelBase SlotF { get; set; }
    }

    /// <summary>
    /// One bit location in the input or reset table. Its VirtualInput is set by the parent's
    /// Refresh. Setting a different input refreshes Label and HasEntry, and the location then
    /// follows that input's updates, so a changed name shows at once.
    /// </summary>
    public class ProfinetInputLocationVM : ViewModelBase
    {
        #region fields

        private readonly ProfinetInputsVM _parent;
        private readonly Project _project;
        /// <summary>
        /// Bit number and table kind are used only in the debug log line.
        /// </summary>
        private readonly int _inputBitIndex;
        private readonly bool _isReset;

        private bool _HasEntry;
        private TextVM _Label;
        /// <summary>
        /// Subscription to the current input's update event, replaced on each Refresh.
        /// </summary>
        private Scope _VirtualInputScope;
        private VirtualNonSafetyInput _VirtualInput;
        #endregion fields

        #region constructors

        public ProfinetInputLocationVM(ProfinetInputsVM parent, Project project, int inputBitIndex, bool isReset)
        {
            _parent = parent;
            _project = project;
            _inputBitIndex = inputBitIndex;
            _isReset = isReset;
        }
        #endregion constructors

        #region properties

        public bool HasEntry
        {
            get { return _HasEntry; }
            set { Set(() => HasEntry, ref _HasEntry, value); }
        }

        public TextVM Label
        {
            get { return _Label; }
            set { Set(() => Label, ref _Label, value); }
        }

        public VirtualNonSafetyInput VirtualInput
        {
            get
            {
                return _VirtualInput;
            }
            set
            {
                VirtualNonSafetyInput BAK = _VirtualInput;

                // Refresh and the log line run only when Set returns true, i.e. when the stored
                // input changed; assigning the same input again does nothing.
                if (Set(() => VirtualInput, ref _VirtualInput, value))
                {
                    Refresh(null, null);
                    _log.DebugFormat("{0}.{1}  {2}->{3}",
                                     _isReset ? "Reset" : "Input",
                                     _inputBitIndex,
                                     BAK,
                                     VirtualInput);
                }
            }
        }
        #endregion properties
        #region public

        /// <summary>
        /// Drops the previous subscription first, so a location follows only its current input.
        /// With no input, Label and HasEntry are cleared. Otherwise the label shows the input's
        /// FullName, and a new subscription re-runs this method whenever that input updates.
        /// </summary>
        public void Refresh(object sender, System.EventArgs args)
        {
            if (_VirtualInputScope != null) _VirtualInputScope.Dispose();

            if (VirtualInput == null)
            {
                Label = null;
                HasEntry = false;
            }
            else
            {
                HasEntry = true;
                Label = new StringTextVM(VirtualInput.FullName);
                _VirtualInputScope = Base.UpdatedEventInfo.WeakSubscribe(VirtualInput, this, (t, s, e) => t.Refresh(s, e));
            }
        }
        #endregion
        /// <summary>
        /// Logger shared by every location for the debug line written on each input change.
        /// </summary>
        private static readonly log4net.ILog _log =
            log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }

    /// <summary>
    /// Holds the actuation code label shown in both E and F of row 0. ProfinetInputsVM sets the
    /// label and checks it for null before exporting the actuation tags.
    /// </summary>
    public class ProfinetInputActuationVM : ViewModelBase
    {
        private bool _HasEntry;
        private TextVM _Label;

        public bool HasEntry
        {
            get { return _HasEntry; }
            set { Set(() => HasEntry, ref _HasEntry, value); }
        }

        public TextVM Label
        {
            get { return _Label; }
            set { Set(() => Label, ref _Label, value); }
        }
    }
}
