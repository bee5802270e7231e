/*
 * Exports the current EtherCAT bit-slot layout as a PLCopen XML file of data types and global
 * variables. Export resets shared static tables, then Writetypes turns each filled slot byte, each
 * virtual on/off input byte and each fixed device structure into a struct data type, and records
 * its name and a fresh GUID in parallel static lists. WriteData then reads those lists back to
 * declare one linked global variable per recorded type, adds the reset, code and chain variables,
 * and closes with a project-structure block built from the same name and ID lists. Writetypes must
 * therefore run before WriteData within one export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Data;
using System.Xml;
using CALVAVO.Common.Collections;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property.Selections;
using static CALVAVO.Model.Property.Selections.EthercatLocation;
using CALVAVO.ViewModel.Text;
using Tuple = System.Tuple;

namespace CALVAVO.ViewModel.IndustrialEthernet
{
    /// <summary>
    /// Exposes the 32 bit-index rows and the project's EtherCAT locations to the view, and writes
    /// the XML export from the slots those rows hold.
    /// </summary>
    public class EthercatVM : ViewModelBase
    {
        private readonly Model.Project _project = null;
        private readonly ReadOnlyLockedCollection<EthercatLocationVM> _LocationVMs = null;
        private readonly ReadOnlyLockedCollection<EthercatLocationIndexVM> _LocationIndexVMs = null;
        /// <summary>
        /// Stored at construction and returned by IsExplicit; UpdateNames takes its flag as an
        /// argument instead of reading this field.
        /// </summary>
        private bool _IsExplicit;
        /// <summary>
        /// Set on every Export; when false, WriteIndVaribleFixed skips fixed entries 2 through 10.
        /// </summary>
        private bool _DeviceInfoEnabled = false;
        /// <summary>
        /// Per-channel switches for the first two fixed entries, indexed by channel 0 to 7, so it
        /// needs at least eight items.
        /// </summary>
        private bool[] _ChannelEnabled;
        /// <summary>
        /// These static lists are shared by every instance. Init clears them, the type writers
        /// append to them, and each name's position matches its GUID in the matching ID list.
        /// </summary>
        private static List<string> _ObjectNames = new List<string>();
        private static List<string> _ObjectIds = new List<string>();
        private static List<string> _ObjectAddr = new List<string>();
        private static List<string> _ObjectGroup = new List<string>();
        private static List<string> _ObjectByte = new List<string>();
        private static List<string> _ObjectNamesFixed = new List<string>();
        private static List<string> _ObjectIdsFixed = new List<string>();

/// <summary>
/// Parallel to COE_Label and Group: entry n gives the object address, the label used in type names
/// and the group text used in link strings. Entries 0 to 11 belong to slot columns 1 to 12, and
/// entries 12 and 13 belong to the two on/off registers.
/// </summary>
private static string[] COE_Addr =
{ "0x1A00", "0x1A01", "0x1A02", "0x1A03", "0x1A04"
, "0x1A05", "0x1A06", "0x1A07", "0x1A08", "0x1A09"
, "0x1A0A", "0x1A0B", "0x1600", "0x1601", "0x1602", "0x1A0C"
};

        private static string[] COE_Label =
        { "1A00", "1A01", "1A02", "1A03", "1A04"
            , "1A05", "1A06", "1A07", "1A08", "1A09"
            , "1A0A", "1A0B", "1600", "1601", "1602", "1A0C"
        };

/// <summary>
/// Group text for each COE_Addr entry, placed before the address in TcLinkTo strings.
/// </summary>
private static string[] Group =
{ "User-Defined VS TxPDO [1]", "User-Defined VS TxPDO [2]", "Faults VS TxPDO [1]", "Faults VS TxPDO [2]",
"Inputs VS TxPDO [1]", "Inputs VS TxPDO [2]", "Inputs VS TxPDO [3]", "Inputs VS TxPDO [4]", "Inputs VS TxPDO [5]",
"Outputs VS TxPDO [1]", "Outputs VS TxPDO [2]", "Outputs VS TxPDO [3]", "On/Off, Mute Enable VI RxPDO [1]","On/Off, Mute Enable VI RxPDO [2]",
"RCD and Actuation Code Control", "RCD and Actuation Code Feedback"
};


        /// <summary>
        /// SlotStrs[column, bit] holds the variable name for bits 0 to 31 of slot columns 0 to 11,
        /// and HighBit[column, byte] holds the bit position within that byte to declare up to, or
        /// -1 when the byte is empty.
        /// </summary>
        private static string[,] SlotStrs = new string[12,32];
        private static int[,] HighBit = new int[12, 4];
        /// <summary>
        /// The on/off and reset tables use the layout [bit, register] for names and [byte,
        /// register] for the high bit, which is the reverse of SlotStrs.
        /// </summary>
        private static string[,] SlotStrsOnOff = new string[32, 2];
        private static string[,] SlotStrsReset = new string[32, 2];
        private static int[,] HighBitOnOff = new int[4, 2];
        private static int[,] HighBitReset = new int[4, 2];

/// <summary>
/// Each tuple holds a name suffix, an address, a type and a link-path tail. WriteVariableRCD uses
/// entries 2 and 3 once each and entries 0 and 1 once per reset byte that is in use.
/// </summary>
static Tuple<string, string, string, string>[] RCD =
        {   new Tuple<string, string, string, string>("RCD_Byte" ,"%Q*","USINT",
            "Reset, Cancel Delay Control RxPDO 0x1602^Reset, Cancel Delay Control RxPDO [1] 0x1602 Byte "),

            new Tuple<string, string, string, string>("RCD_Feedback_Byte","%I*","USINT",
                "Reset, Cancel Delay Feedback TxPDO 0x1A0C^Reset, Cancel Delay Feedback TxPDO [1] 0x1A0C Byte "),

    new Tuple<string, string, string, string>("RCD_Code" ,"%Q*","UINT",
        "Reset, Cancel Delay Control RxPDO 0x1602^RCD Actuation Code"),

        new Tuple<string, string, string, string>("RCD_Code_Feedback","%I*","UINT",
            "Reset, Cancel Delay Feedback TxPDO 0x1A0C^RCD Actuation Code Feedback")


    };

        /// <summary>
        /// Field name and type tables for the fixed struct types written by WritedataTypeFixed. An
        /// "ARRAY" type becomes a USINT array with the caller's bounds, and "BIT" or the
        /// series-state type is written as a derived type.
        /// </summary>
        static Tuple<string, string>[] Banner_ISD_Channel = new[]{
            new Tuple<string,string>("On_Off","UDINT"),
            new Tuple<string,string>("Fault","UDINT"),
            new Tuple<string,string>("Marginal","UDINT"),
            new Tuple<string,string>("Alert","UDINT"),
            new Tuple<string,string>("Reset","UDINT"),
            new Tuple<string,string>("Actuator_State","UDINT"),
            new Tuple<string,string>("Series_State","Bernstein_DCD_Series_State")

                                                                   };
        static Tuple<string, string>[] Banner_ISD_Device = new[]{
            new Tuple<string,string>("Device","ARRAY"),
                                                                };

        static Tuple<string, string>[] Banner_ISD_Series_State = new[]{
            new Tuple<string,string>("Device_Count_Mismatch","BIT"),
            new Tuple<string,string>("Device_Order_Mismatch","BIT"),
            new Tuple<string,string>("No_Diagnostic_Data","BIT"),
            new Tuple<string,string>("Reserved1","BIT"),
            new Tuple<string,string>("Incompatible_Device","BIT"),
            new Tuple<string,string>("Terminator_Missing","BIT"),
            new Tuple<string,string>("Actuator_Not_Taught","BIT"),
            new Tuple<string,string>("Wrong_Actuator","BIT"),
            new Tuple<string,string>("Internal_Error","BIT"),
            new Tuple<string,string>("Output_Fault","BIT"),
            new Tuple<string,string>("Chain_Change","BIT"),
            new Tuple<string,string>("Reserved2","BIT"),
            new Tuple<string,string>("OSSD_Status","BIT")
                                                                         };


        static Tuple<string, string>[] Banner_ISD_Device_Data = new[]{
            new Tuple<string,string>("Safety_Input_Fault","BOOL"),
            new Tuple<string,string>("Sensor_Not_Paired","BOOL"),
            new Tuple<string,string>("DCD_Data_Error","BOOL"),
            new Tuple<string,string>("Wrong_Actuator","BOOL"),
            new Tuple<string,string>("Marginal_Range","BOOL"),
            new Tuple<string,string>("Actuator_Detected","BOOL"),
            new Tuple<string,string>("Output_Error","BOOL"),
            new Tuple<string,string>("Input1","BOOL"),
            new Tuple<string,string>("Input2","BOOL"),
            new Tuple<string,string>("Local_Reset_Expected","BOOL"),
            new Tuple<string,string>("Operating_Voltage_Warning","BOOL"),
            new Tuple<string,string>("Operating_Voltage_Error","BOOL"),
            new Tuple<string,string>("Output1","BOOL"),
            new Tuple<string,string>("Output2","BOOL"),
            new Tuple<string,string>("Power_Cycle_Required","BOOL"),
            new Tuple<string,string>("Fault_Tolerant_Output","BOOL"),
            new Tuple<string,string>("Local_Reset_Unit","BOOL"),
            new Tuple<string,string>("Cascadable","BOOL"),
            new Tuple<string,string>("High_Level_Coding","BOOL"),
            new Tuple<string,string>("Teachins_Remaining","USINT"),
            new Tuple<string,string>("Device_ID","USINT"),
            new Tuple<string,string>("Range_Warning_Count","USINT"),
            new Tuple<string,string>("Output_Switchoff_Time","USINT"),
            new Tuple<string,string>("Number_Voltage_Errors","USINT"),
            new Tuple<string,string>("Internal_Temp","REAL"),
            new Tuple<string,string>("Actuator_Distance","INT"),
            new Tuple<string,string>("Supply_Voltage","REAL"),
            new Tuple<string,string>("Expected_Company","USINT"),
            new Tuple<string,string>("Received_Company","USINT"),
            new Tuple<string,string>("Expected_Code","UINT"),
            new Tuple<string,string>("Received_Code","UINT"),
            new Tuple<string,string>("Internal_Error_A","UINT"),
            new Tuple<string,string>("Internal_Error_B","UINT")
                                                                           };




        /// <summary>
        /// Each tuple holds a name, an address, a type, a link-path tail and the array lower and
        /// upper bounds (used only for ARRAY). Entries 0 and 1 are repeated for eight channels, and
        /// entries 2 to 10 depend on the device-information flag.
        /// </summary>
        static Tuple<string, string, string, string, int, int>[] FixedAttrValues = new[]
{ 
    new Tuple<string,string,string,string, int, int>("DCD_Number","%I*","UDINT","^Number of Inputs in DCD Chain ", 0, 0),
        new Tuple<string,string,string,string, int, int>("DCD_Chain","%I*","Bernstein_DCD_Chain",
        "^Status of DCD Chain ", 0, 0),

        new Tuple<string,string,string,string, int, int>("DCD_Request","%Q*","UINT",
        "DCD Device Information Request RxPDO 0x1610^DCD Read Request", 0, 0),
        
        new Tuple<string,string,string,string, int, int>("DCD_Chain","%Q*","UINT",
        "DCD Device Information Request RxPDO 0x1610^DCD Chain Requested", 0, 0),
        
        new Tuple<string,string,string,string, int, int>("DCD_Device","%Q*","UINT",
        "DCD Device Information Request RxPDO 0x1610^DCD Device Requested", 0, 0),

        new Tuple<string,string,string,string, int, int>("DCD_Request_Ack","%I*","UINT",
        "DCD Device Information Response 0x1A10^DCD Request Acknowledgement", 0, 0),
        
        new Tuple<string,string,string,string, int, int>("DCD_Chain_Ack","%I*","UINT",
        "DCD Device Information Response 0x1A10^DCD Chain Acknowledgement", 0, 0),

        new Tuple<string,string,string,string, int, int>("DCD_Device_Ack","%I*","UINT",
        "DCD Device Information Response 0x1A10^DCD Device Acknowledgement", 0, 0),
        
        new Tuple<string,string,string,string, int, int>("DCD_Device_Info","%I*","ARRAY",
        "DCD Device Information Response 0x1A10^DCD Device Information", 0, 17),
        
        new Tuple<string,string,string,string, int, int>("DCD_Detected_Device1","%I*","Bernstein_DCD_Device_1_16",
        "DCD Device Information Response 0x1A10^Detected Device [0-15] in One Chain", 0, 15),
        
        new Tuple<string,string,string,string, int, int>("DCD_Detected_Device2","%I*","Bernstein_DCD_Device_17_32",
        "DCD Device Information Response 0x1A10^Detected Device [16-31] in One Chain", 16, 31),
        
        new Tuple<string,string,string,string, int, int>("ECAT_Module_Status","%I*","UDINT",
        "ECAT Module Status TxPDO 0x1A3A^ECAT Module Status", 0, 0),

        new Tuple<string,string,string,string, int, int>("ECAT_Operating_Mode","%I*","UDINT",
        "ECAT Module Status TxPDO 0x1A3A^Operating Mode", 0, 0),
       
};


    /// <summary>
    /// Prefix and address stem for the per-channel link path of fixed entries 0 and 1. The channel
    /// index is appended to the address stem.
    /// </summary>
    private static Tuple<string,string> FixedAttrValuesIsd = new Tuple<string, string>("System Status of DCD Chain", "TxPDO 0x1A2");


        /// <summary>
        /// Collects the declaration text of the fixed variables. WriteVaribleFixed fills it before
        /// WriteData appends it to the global plain-text interface.
        /// </summary>
        private static StringBuilder QualifiedFixed = new StringBuilder();
        /// <summary>
        /// Gives every slot bit a placeholder name such as NA_3_10, so that bits below a byte's
        /// high bit that no slot fills still get a declarable member.
        /// </summary>
        static void Init_str()
        {
            for (int i = 0; i < 32; i++)
            {
                 for (int j = 0; j < 12; j++)
                 {
                     SlotStrs[j, i] = string.Format("NA_{0}_{1}", j, i);
                 }
            }
        }

        /// <summary>
        /// Sets every slot byte to -1, meaning "no struct for this byte", until a filled slot
        /// raises it.
        /// </summary>
        static void Init_Bit()
        {
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 12; j++)
                {
                    HighBit[j, i] = -1;
                }
            }
        }

        /// <summary>
        /// Sets placeholder names such as NA_ON_15 (register 1, bit 5) and marks all on/off and
        /// reset bytes as empty. The high-bit row i &gt;&gt; 3 is written eight times with the same
        /// -1.
        /// </summary>
        static void Init_Inputs()
        {
            for (int i = 0; i < 32; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    SlotStrsOnOff[i, j] = string.Format("NA_ON_{0}{1}", j, i);
                    SlotStrsReset[i, j] = string.Format("NA_Reset_{0}{1}", j, i);
                    HighBitOnOff[i >> 3, j] = HighBitReset[i >> 3, j] = -1; ;
                }
            }
        }

        /// <summary>
        /// Resets all shared static tables so an export does not carry names or IDs from an earlier
        /// one. QualifiedFixed is cleared later, in WriteVaribleFixed.
        /// </summary>
        static void Init()
        {
            Init_str();
            Init_Bit();
            Init_Inputs();

            _ObjectAddr.Clear();
            _ObjectNames.Clear();
            _ObjectIds.Clear();
            _ObjectGroup.Clear();
            _ObjectByte.Clear();

            _ObjectNamesFixed.Clear();
            _ObjectIdsFixed.Clear();

        }

        /// <summary>
        /// Builds one location VM per project location and 32 row VMs for bit indexes 0 to 31.
        /// MyCollection is a view over the rows, grouped by each row's Group property.
        /// </summary>
        public EthercatVM(Model.Project project, bool exp)
        {
            _project = project;
            _IsExplicit = exp;
            _LocationVMs = new ReadOnlyLockedCollection<EthercatLocationVM>(from l in _project.QueryAllEthercatLocations()
                                                                            select new EthercatLocationVM(this, l));
            _LocationIndexVMs =
                new ReadOnlyLockedCollection<EthercatLocationIndexVM>(from i in Enumerable.Range(0, 32)
                                                                      select new EthercatLocationIndexVM(this, i));
            var ct = new ListCollectionView(_LocationIndexVMs);
            ct.GroupDescriptions.Add(new PropertyGroupDescription("Group"));
            MyCollection = ct;

        }

        public Model.Project Project
        {
            get { return _project; }
        }

        public ListCollectionView MyCollection { get; set; }

        public KeyTextVM Name
        {
            get { return new KeyTextVM(TextKey.CrbOpEthercat); }
        }

        public override string ToString()
        {
            return GetType().Name;
        }

        public int Rows
        {
            get { return 34; }
        }

        public int Columns
        {
            get { return 13; }
        }

        public IBulkObservableCollection<EthercatLocationVM> EthercatLocations
        {
            get { return _LocationVMs; }
        }
        public IBulkObservableCollection<EthercatLocationIndexVM> EthercatLocationIndexes
        {
            get { return _LocationIndexVMs; }
        }

        public bool IsExplicit
        {
            get { return _IsExplicit; }
        }

        /// <summary>
        /// Refreshes the names of rows 0, 8, 16 and 24, which are the first bit of each of the four
        /// bytes.
        /// </summary>
        public void UpdateNames(bool exp)
        {
            EthercatLocationIndexes[0].UpdateName(exp);
            EthercatLocationIndexes[8].UpdateName(exp);
            EthercatLocationIndexes[16].UpdateName(exp);
            EthercatLocationIndexes[24].UpdateName(exp);
        }

        /// <summary>
        /// 替换特殊字符为_; "-"直接去掉
        /// </summary>
        private static string ReplaceSpecial(string str)
        {
            // Replaces path-unsafe characters and whitespace with "_", then removes "-". Example:
            // "Door-1 A" becomes "Door_1_A", and then "Door1_A". The "__" replacement makes one
            // pass, so "a___b" becomes "a__b".
            Regex rgx = new Regex("[/?:&*\\<>|#%.\\s]");
            string result = rgx.Replace(str, "_");
            result = result.Replace("-", "");
            result = result.Replace("__", "_");

            //处理CON等特殊保留字段
            if (result == "CON" || result == "AUX" || result == "PRN" || result == "COM1" || result == "LPT2")
                result += "_";

            return result;
        }

        /// <summary>
        /// 导出数据
        /// </summary>
        /// <param name="projectname"></param>
        /// <param name="controller"></param>
        public void Export(string projectname, string controller, bool deviceInfoEnabled, bool[] channelsEnabled)
        {
            _DeviceInfoEnabled = deviceInfoEnabled;
            _ChannelEnabled = channelsEnabled;
            // Cancelling the save dialog gives a null file and writes nothing.
            var file = RootVM.DialogProvider.GetSaveFile(null, "EthercatGVL", "XML File (*.xml)|*.xml|All files (*.*)|*.*)");
            if (file == null)
                return;
            string fn = file.FullName;
            XmlWriterSettings set = new XmlWriterSettings();
            set.Indent = true; set.CloseOutput = true;
            // Runs before the writer opens, so the lists that WriteData reads are filled only by
            // this export's type writers.
            Init();
            using (XmlWriter w = XmlWriter.Create(fn, set))
            {
                w.WriteStartDocument(true);
                // The section order matters: Writetypes fills _ObjectNames, _ObjectAddr,
                // _ObjectGroup, _ObjectByte and the ID lists, and WriteData then turns them into
                // variables and the project structure.
                w.WriteStartElement("project", "http://www.plcopen.org/xml/tc6_0200");

                WritefileHeader(w);
                WritecontentHeader(w, projectname);
                Writetypes(w, controller);
                w.WriteStartElement("instances"); w.WriteStartElement("configurations"); w.WriteEndElement(); w.WriteEndElement();
                WriteData(w, controller);
                w.WriteEndElement();
                w.Flush();
            }
        }
        private void WritefileHeader(XmlWriter w)
        {
            w.WriteStartElement("fileHeader");
            w.WriteAttributeString("companyName", "Beckhoff Automation GmbH");
            w.WriteAttributeString("productName", "TwinCAT PLC Control");
            w.WriteAttributeString("productVersion", "3.5.13.21");
            // Local time with seven fractional digits and no time-zone offset.
            w.WriteAttributeString("creationDateTime", DateTime.Now.ToString(@"yyyy'-'MM'-'dd'T'HH':'mm':'ss.fffffff"));
            w.WriteEndElement();
        }
        private void WritecontentHeader(XmlWriter w, string s)
        {
            w.WriteStartElement("contentHeader");
            w.WriteAttributeString("name", s);
            w.WriteAttributeString("modificationDateTime", DateTime.Now.ToString(@"yyyy'-'MM'-'dd'T'HH':'mm':'ss.fffffff"));
            w.WriteStartElement("coordinateInfo");
            Writescaling(w, "fbd");
            Writescaling(w, "ld");
            Writescaling(w, "sfc");
            w.WriteEndElement();

            w.WriteStartElement("addData");
            w.WriteStartElement("data");
            w.WriteAttributeString("name", @"http://www.3s-software.com/plcopenxml/projectinformation");
            w.WriteAttributeString("handleUnknown", "implementation");
            w.WriteStartElement("ProjectInformation");
            w.WriteEndElement();
            w.WriteEndElement();
            w.WriteEndElement();

            w.WriteEndElement();
        }
        private void Writescaling(XmlWriter w, string s)
        {
            w.WriteStartElement(s);
            w.WriteStartElement("scaling");
            w.WriteAttributeString("x", "1");
            w.WriteAttributeString("y", "1");
            w.WriteEndElement();
            w.WriteEndElement();
        }
        /// <summary>
        /// Writes the fixed struct types only when the project has an ISD input. It then tries each
        /// of the 12 slot columns and the on/off inputs; columns and bytes with nothing filled
        /// produce no type.
        /// </summary>
        private void Writetypes(XmlWriter w, string controller)
        {
            string controller_s = ReplaceSpecial(controller);
            w.WriteStartElement("types");
            w.WriteStartElement("dataTypes");
            if (_project.HasISDInput())
            {
                WritedataTypeFixed(w, Banner_ISD_Channel, "Bernstein_DCD_Chain", 0, 0);
                WritedataTypeFixed(w, Banner_ISD_Device, "Bernstein_DCD_Device_1_16", 1, 16);
                WritedataTypeFixed(w, Banner_ISD_Device, "Bernstein_DCD_Device_17_32", 17, 32);
                WritedataTypeFixed(w, Banner_ISD_Series_State, "Bernstein_DCD_Series_State", 0, 0);
                WritedataTypeFixed(w, Banner_ISD_Device_Data, "Bernstein_DCD_Device_Data", 0, 0);
            }

            for (int i = 0; i < 12; i++)
                WritedataTypeOutputs2(w, i, controller_s);

            WritedataTypeInputs2(w, controller_s);

            w.WriteEndElement();
            w.WriteStartElement("pous");
            w.WriteEndElement();
            w.WriteEndElement();
        }

        /// <summary>
        /// Writes one struct data type from a field table and builds the same struct as ST text.
        /// The name is added to _ObjectNamesFixed, and WriteaddData(false) adds the matching ID to
        /// _ObjectIdsFixed. Example: the 1..16 device type gets "Device : ARRAY [1..16] OF USINT;".
        /// </summary>
        private void WritedataTypeFixed(XmlWriter w, Tuple<string, string>[] arr, string name, int lower = 0, int upper = 0)
        {
            _ObjectNamesFixed.Add(name);
            StringBuilder sb = new StringBuilder($"TYPE {name} :\nSTRUCT\n", 200);
            w.WriteStartElement("dataType");
            w.WriteAttributeString("name", name);
            w.WriteStartElement("baseType");
            w.WriteStartElement("struct");
            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i].Item2 == "ARRAY")
                {
                    string type_t = "USINT";
                    WriteVariableArray(w, arr[i].Item1, type_t, lower, upper);
                    sb.AppendFormat("\t{0} : ARRAY [{1}..{2}] OF {3};\n", arr[i].Item1, lower, upper, type_t);
                }

                else if (arr[i].Item2 == "Bernstein_DCD_Series_State" || arr[i].Item2 == "BIT")
                {
                    // Both "BIT" fields and the series-state field are written as derived types,
                    // not as elementary type elements.
                    WriteVariableDerived(w, arr[i].Item1, arr[i].Item2);
                    sb.AppendFormat("\t{0} : {1};\n", arr[i].Item1, arr[i].Item2);
                }

                else
                {
                    WriteVariableFixed(w, arr[i].Item1, arr[i].Item2);
                    sb.AppendFormat("\t{0} : {1};\n", arr[i].Item1, arr[i].Item2);
                }

            }
            sb.Append("END_STRUCT\n");
            sb.Append("END_TYPE\n");

            w.WriteEndElement();
            w.WriteEndElement();

            WriteaddData(w, sb.ToString(), false);

            w.WriteEndElement();
        }

        private void WriteVariableArray(XmlWriter w, string name, string vtype, int lower, int upper)
        {
            w.WriteStartElement("variable");
            w.WriteAttributeString("name", name);
            w.WriteStartElement("type");
            WriteVariableArrayType(w, vtype, lower, upper);
            w.WriteEndElement();
            w.WriteEndElement();
        }

        /// <summary>
        /// Writes an array type with one dimension whose bounds are inclusive and whose element is
        /// an empty element named after vtype.
        /// </summary>
        private void WriteVariableArrayType(XmlWriter w, string vtype, int lower, int upper)
        {
            w.WriteStartElement("array");
            w.WriteStartElement("dimension");
            w.WriteAttributeString("lower", lower.ToString());
            w.WriteAttributeString("upper", upper.ToString());
            w.WriteEndElement();
            w.WriteStartElement("baseType");
            w.WriteStartElement(vtype);
            w.WriteEndElement();
            w.WriteEndElement();
            w.WriteEndElement();
        }

        private void WriteVariableDerived(XmlWriter w, string name, string vtype)
        {
            w.WriteStartElement("variable");
            w.WriteAttributeString("name", name);
            w.WriteStartElement("type");
            w.WriteStartElement("derived");
            w.WriteAttributeString("name", vtype);
            w.WriteEndElement();
            w.WriteEndElement();
            w.WriteEndElement();
        }

        private void WriteVariableFixed(XmlWriter w, string name, string vtype)
        {
            w.WriteStartElement("variable");
            w.WriteAttributeString("name", name);
            w.WriteStartElement("type");
            w.WriteStartElement(vtype);
            w.WriteEndElement();
            w.WriteEndElement();
            w.WriteEndElement();
        }

        /// <summary>
        /// Builds the bit structs for slot column index (0 to 11). Every row's slot in this column
        /// that is not empty names its bit, and each byte with a recorded high bit becomes a struct
        /// named controller_label_Bn.
        /// </summary>
        private void WritedataTypeOutputs2(XmlWriter w, int index, string controller)
        {
            bool isvalid = false;

            foreach (var widget in _LocationIndexVMs)
            {
                EthercatLocationVM widget_slot = null;

                // index + 1 picks the matching SlotN property. Any other value leaves widget_slot
                // null, so that row is skipped.
                switch (index + 1)
                {
                    case 1:
                        widget_slot = widget.Slot1;
                        break;
                    case 2:
                        widget_slot = widget.Slot2;
                        break;
                    case 3:
                        widget_slot = widget.Slot3;
                        break;
                    case 4:
                        widget_slot = widget.Slot4;
                        break;
                    case 5:
                        widget_slot = widget.Slot5;
                        break;
                    case 6:
                        widget_slot = widget.Slot6;
                        break;
                    case 7:
                        widget_slot = widget.Slot7;
                        break;
                    case 8:
                        widget_slot = widget.Slot8;
                        break;
                    case 9:
                        widget_slot = widget.Slot9;
                        break;
                    case 10:
                        widget_slot = widget.Slot10;
                        break;
                    case 11:
                        widget_slot = widget.Slot11;
                        break;
                    case 12:
                        widget_slot = widget.Slot12;
                        break;
                    default:
                        break;
                }

                if (!(widget_slot == null || widget_slot.IsEmpty))
                {
                    isvalid = true;

                    System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en");
                    // The slot's button text is translated with an English culture and sanitized,
                    // then stored at its bit position. This overwrites the NA_ placeholder.
                    SlotStrs[index, widget_slot.Bit] = ReplaceSpecial(widget_slot.ButtonContent.Translate(ci));
                    // Bit 13 gives byte 1 and high bit 5. Each filled slot overwrites this value,
                    // so the last slot visited in a byte decides how far the struct reaches.
                    HighBit[index, widget_slot.Bit / 8] = widget_slot.Bit % 8;
                }

            }

            // A column with no filled slot adds no type and no list entries, so WriteData declares
            // no variable for it.
            if (!isvalid)
                return;

            List<string> strL = new List<string>();
            string varName;
            for (int i = 0; i < 4; i++)
            {
                if (HighBit[index, i] != -1)
                {
                    // Column 0, byte 1 with controller "C" gives "C_1A00_B1". The four parallel
                    // lists get one entry here, which WriteVarible reads back by the same
                    // position.
                    string name = string.Format("{0}_{1}_B{2}", controller, COE_Label[index], i);
                    _ObjectNames.Add(name);
                    _ObjectAddr.Add(COE_Addr[index]);
                    _ObjectGroup.Add(Group[index]);
                    _ObjectByte.Add(i.ToString());

                    w.WriteStartElement("dataType");
                    w.WriteAttributeString("name", name);
                    w.WriteStartElement("baseType");
                    w.WriteStartElement("struct");
                    strL.Clear();

                    // Declares bits 0 through the high bit, inclusive. With high bit 5 in byte 1,
                    // the members are SlotStrs[index, 8..13], and any unfilled bit keeps its NA_
                    // placeholder name.
                    for (int j = 0; j <= HighBit[index, i]; j++)
                    {
                        w.WriteStartElement("variable");
                        varName = SlotStrs[index, j + i * 8];
                        strL.Add(varName);
                        w.WriteAttributeString("name", varName);
                        WriteBit(w);
                        w.WriteEndElement();
                    }
                    w.WriteEndElement();
                    w.WriteEndElement();

                    string strBx = BuildStructString(strL, name);

                    WriteaddData(w, strBx, true);
                    w.WriteEndElement();
                }
            }

        }

        /// <summary>
        /// Produces the ST text of a struct in which every member is a BIT, in list order.
        /// </summary>
        private static string BuildStructString(List<string> strs, string slotname)
        {
            string res = string.Format("TYPE {0} :\nSTRUCT\n", slotname);
            foreach (var item in strs)
            {
                res += string.Format("\t{0} : BIT;\n", item);
            }
            res += "END_STRUCT\nEND_TYPE\n";
            return res;
        }

        /// <summary>
        /// Fills the on/off and reset tables from the project's virtual non-safety inputs, then
        /// writes structs only for the two on/off registers. The reset tables are read later by
        /// WriteVariableRCD.
        /// </summary>
        private void WritedataTypeInputs2(XmlWriter w, string controller)
        {
            List<string> strL = new List<string>();
            //遍历所有的inputs

            foreach (VirtualNonSafetyInput input in _project.VirtualNonSafetyInputs)
            {
                if (input.Type == ElementType.VIRTUAL_NON_SAFETY_INPUT_MUTE_ENABLE ||
                    input.Type == ElementType.VIRTUAL_NON_SAFETY_INPUT_MUTE_ENABLE)
                {
                    int bitIndex = input.Properties.VirtualInputBitIndex.Value;
                    // bitIndex % 32 is the bit within a register and bitIndex / 32 is the
                    // register. Example: 37 gives bit 5 of register 1, and byte (5 >> 3) = 0 gets
                    // a high bit of at least 37 % 8 = 5.
                    SlotStrsOnOff[bitIndex % 32, bitIndex / 32] = ReplaceSpecial(input.FullName);
                    HighBitOnOff[(bitIndex % 32) >> 3, bitIndex / 32] = Math.Max(HighBitOnOff[(bitIndex % 32) >> 3, bitIndex / 32], bitIndex % 8);
                }
                else if (input.Type == ElementType.VIRTUAL_NON_SAFETY_INPUT_MANUAL_RESET ||
                    input.Type == ElementType.VIRTUAL_NON_SAFETY_INPUT_MANUAL_RESET)
                {
                    int bitIndex = input.Properties.VirtualResetBitIndex.Value;
                    // Reset bits map modulo 16 into register column 0 and a "_Feedback" twin in
                    // column 1. Both columns share the same byte high bit, which is overwritten
                    // rather than maximised.
                    SlotStrsReset[bitIndex % 16, 0] = ReplaceSpecial(input.FullName);
                    SlotStrsReset[bitIndex % 16, 1] = ReplaceSpecial(input.FullName) + "_Feedback";
                    HighBitReset[(bitIndex % 16) >> 3, 0] = HighBitReset[(bitIndex % 16) >> 3, 1] = bitIndex % 8; ;
                }
            }

            // Offset 12 selects labels 1600 and 1601, so register 0 becomes C_1600_Bn and register
            // 1 becomes C_1601_Bn.
            WriteTypeIndividual(w, controller, 2, 4, 12, HighBitOnOff, SlotStrsOnOff);
        }
        /// <summary>
        /// Generic form of the per-byte struct writer for tables laid out as [bit, column] and
        /// [byte, column]. COE_Label, COE_Addr and Group are indexed at offset + column.
        /// </summary>
        private void WriteTypeIndividual(XmlWriter w, string controller, int col_max, int row_max, int offset, int[,] highBit, string[,] slotStrs)
        {
            string name;
            string varName;
            List<string> strL = new List<string>();

            for (int i = 0; i < col_max; i++)
            {
                for (int j = 0; j < row_max; j++)
                {
                    if (highBit[j, i] >= 0)
                    {
                        name = string.Format("{0}_{1}_B{2}", controller, COE_Label[offset + i], j);
                        _ObjectNames.Add(name);
                        _ObjectAddr.Add(COE_Addr[offset + i]);
                        _ObjectGroup.Add(Group[offset + i]);
                        _ObjectByte.Add(j.ToString());

                        w.WriteStartElement("dataType");
                        w.WriteAttributeString("name", name);
                        w.WriteStartElement("baseType");
                        w.WriteStartElement("struct");
                        strL.Clear();

                        for (int k = 0; k <= highBit[j, i]; k++)
                        {
                            w.WriteStartElement("variable");
                            // Bit k of byte j in column i is stored at row k + j * 8. Example:
                            // byte 1, k = 2 reads row 10.
                            varName = slotStrs[k + j * 8, i];
                            strL.Add(varName);
                            w.WriteAttributeString("name", varName);
                            WriteBit(w);
                            w.WriteEndElement();
                        }
                        w.WriteEndElement();
                        w.WriteEndElement();

                        string strBx = BuildStructString(strL, name);
                        WriteaddData(w, strBx, true);

                        w.WriteEndElement();
                    }
                }
            }
        }

        private void WriteBit(XmlWriter w)
        {
            w.WriteStartElement("type");
            w.WriteStartElement("derived");
            w.WriteAttributeString("name", "BIT");
            w.WriteEndElement();
            w.WriteEndElement();
        }

        /// <summary>
        /// Writes the plain-text interface and a new GUID object ID. The ID goes to the fixed or
        /// the non-fixed ID list, so the caller must already have added the matching name to the
        /// corresponding name list.
        /// </summary>
        private void WriteaddData(XmlWriter w, string str, bool nonfixed = true)
        {
            w.WriteStartElement("addData");

            w.WriteStartElement("data");
            w.WriteAttributeString("name", @"http://www.3s-software.com/plcopenxml/interfaceasplaintext");
            w.WriteAttributeString("handleUnknown", "implementation");
            w.WriteStartElement("InterfaceAsPlainText");
            w.WriteStartElement("xhtml", "http://www.w3.org/1999/xhtml");
            w.WriteString(str);
            w.WriteEndElement();
            w.WriteEndElement();
            w.WriteEndElement();

            w.WriteStartElement("data");
            w.WriteAttributeString("name", @"http://www.3s-software.com/plcopenxml/objectid");
            w.WriteAttributeString("handleUnknown", "discard");


            string id = System.Guid.NewGuid().ToString();

            if (nonfixed)
            {
                _ObjectIds.Add(id);
            }
            else
            {
                _ObjectIdsFixed.Add(id);
            }

            w.WriteElementString("ObjectId", id);
            w.WriteEndElement();
            w.WriteEndElement();
        }

        /// <summary>
        /// Declares the global variable list controller_GVL. It holds one variable per recorded
        /// struct, then the reset and code variables, then the fixed variables, followed by the
        /// qualified_only attribute, the combined ST text and the list's own object ID.
        /// </summary>
        private void WriteData(XmlWriter w, string controller)
        {
            string controller_s = ReplaceSpecial(controller);
            List<string> strL = new List<string>();
            w.WriteStartElement("addData");
            w.WriteStartElement("data");
            w.WriteAttributeString("name", @"http://www.3s-software.com/plcopenxml/globalvars");
            w.WriteAttributeString("handleUnknown", "implementation");

            w.WriteStartElement("globalVars");
            w.WriteAttributeString("name", $"{controller_s}_GVL");

            // _ObjectNames holds only struct type names at this point, so variable i links to the
            // type, address, group and byte recorded at position i.
            for (int i = 0; i < _ObjectNames.Count; i++)
            {
                WriteVarible(w, controller, controller_s, strL, i, true);
            }

            WriteVariableRCD(w, controller, controller_s, strL);
            // Fills QualifiedFixed, which is why it runs before that builder is appended below.
            WriteVaribleFixed(w, controller, controller_s);

            w.WriteStartElement("addData");
            w.WriteStartElement("data");
            w.WriteAttributeString("name", @"http://www.3s-software.com/plcopenxml/attributes");
            w.WriteAttributeString("handleUnknown", "implementation");
            w.WriteStartElement("Attributes");

            w.WriteStartElement("Attribute");
            w.WriteAttributeString("name", "qualified_only");
            w.WriteAttributeString("Value", "");
            w.WriteEndElement();

            w.WriteEndElement();
            w.WriteEndElement();
            w.WriteEndElement();

            w.WriteStartElement("data");
            w.WriteAttributeString("name", @"http://www.3s-software.com/plcopenxml/interfaceasplaintext");
            w.WriteAttributeString("handleUnknown", "implementation");

            w.WriteStartElement("InterfaceAsPlainText");
            w.WriteStartElement("xhtml", "http://www.w3.org/1999/xhtml");

            // Global ST text: the struct and reset lines collected in strL first, then the fixed
            // declarations.
            var sb = new StringBuilder("{attribute 'qualified_only'}\nVAR_GLOBAL\n");
            foreach (var item in strL)
            {
                sb.Append(item);
            }
            sb.Append(QualifiedFixed);
            sb.Append("END_VAR");

            w.WriteString(sb.ToString());

            w.WriteEndElement();
            w.WriteEndElement();
            w.WriteEndElement();
            w.WriteStartElement("data");
            w.WriteAttributeString("name", @"http://www.3s-software.com/plcopenxml/objectid");
            w.WriteAttributeString("handleUnknown", "discard");

            string id = System.Guid.NewGuid().ToString();
            // Inserted at position 0 in both lists together, so the GVL leads the project
            // structure and names stay aligned with their IDs.
            _ObjectIds.Insert(0, id);
            _ObjectNames.Insert(0, $"{controller}_GVL");
            w.WriteElementString("ObjectId", id);
            w.WriteEndElement();
            w.WriteEndElement();
            w.WriteEndElement();

            w.WriteEndElement();

            WriteProjectStructure(w);

            w.WriteEndElement();
        }

        /// <summary>
        /// Variables are named by position, such as C_0, C_1. Addresses 0x1600 and 0x1601 are
        /// outputs (%Q*), and every other address is an input (%I*). The same link string goes into
        /// the attribute element and the ST text line.
        /// </summary>
        private void WriteVarible(XmlWriter w, string controller, string str_controller, List<string> strL, int i, bool isDerived)
        {
            string str;
            string qualifiedOnly;
            string name;
            string address = "NA";
            if (_ObjectAddr[i] == "0x1600" || _ObjectAddr[i] == "0x1601")
            {
                address = "%Q*";
            }
            else address = "%I*";

            name = string.Format("{0}_{1}", str_controller, i);

            // Example for "User-Defined VS TxPDO [1]", 0x1A00, byte 1: "TIIB[C]^User-Defined VS
            // TxPDO [1] 0x1A00^User-Defined VS TxPDO [1] 0x1A00 Byte 1".
            str = $"TIIB[{controller}]^{_ObjectGroup[i]} {_ObjectAddr[i]}^{_ObjectGroup[i]} {_ObjectAddr[i]} Byte {_ObjectByte[i]}";
            qualifiedOnly = $"{{attribute 'TcLinkTo' := '{str}'}}\n{name} AT {address} : {_ObjectNames[i]};\n";

            w.WriteStartElement("variable");
            w.WriteAttributeString("name", name);
            w.WriteAttributeString("address", address);
            w.WriteStartElement("type");
            if (isDerived)
            {
                w.WriteStartElement("derived");
                w.WriteAttributeString("name", _ObjectNames[i]);
                w.WriteEndElement();
            }
            else
            {
                w.WriteStartElement("UINT");
                w.WriteEndElement();
            }
            w.WriteEndElement();

            w.WriteStartElement("addData");
            w.WriteStartElement("data");
            w.WriteAttributeString("name", @"http://www.3s-software.com/plcopenxml/attributes");
            w.WriteAttributeString("handleUnknown", "implementation");
            w.WriteStartElement("Attributes");

            w.WriteStartElement("Attribute");
            w.WriteAttributeString("name", "TcLinkTo");
            w.WriteAttributeString("Value", str);
            strL.Add(qualifiedOnly);
            w.WriteEndElement();

            w.WriteEndElement();
            w.WriteEndElement();


            w.WriteEndElement();



            w.WriteEndElement();
        }

        /// <summary>
        /// Resulting order: code control (entry 2), then byte and feedback byte 0 if reset byte 0
        /// is used, then code feedback (entry 3), then byte and feedback byte 1 if reset byte 1 is
        /// used.
        /// </summary>
        private void WriteVariableRCD(XmlWriter w, string controller, string str_controller, List<string> strL)
        {
            for (int i = 0; i < 2; i++)
            {
                // i = -1 writes the entry without a numeric suffix, and i + 2 selects code entry 2
                // or 3.
                WriteVariableRCDInd(w, controller, str_controller, strL, -1, i + 2);

                if (HighBitReset[i, 0] >= 0)
                {
                    for (int j = 0; j < 2; j++)// i j 是00 01 10 11 四种组合
                    {
                        WriteVariableRCDInd(w, controller, str_controller, strL, i, j);
                    }
                }

            }//end for i

        }

        /// <summary>
        /// A non-negative i is appended both to the name and to the link path. Example: i = 1, j =
        /// 0 gives C_RCD_Byte1, linked to "...RxPDO [1] 0x1602 Byte 1".
        /// </summary>
        private void WriteVariableRCDInd(XmlWriter w, string controller, string str_controller, List<string> strL, int i, int j)
        {
            w.WriteStartElement("variable");
            string name = $"{str_controller}_{RCD[j].Item1}{(i < 0 ? "" : i.ToString())}";
            w.WriteAttributeString("name", name);
            w.WriteAttributeString("address", RCD[j].Item2);
            w.WriteStartElement("type");
            w.WriteStartElement(RCD[j].Item3);
            w.WriteEndElement();
            w.WriteEndElement();


            w.WriteStartElement("addData");
            w.WriteStartElement("data");
            w.WriteAttributeString("name", @"http://www.3s-software.com/plcopenxml/attributes");
            w.WriteAttributeString("handleUnknown", "implementation");
            w.WriteStartElement("Attributes");

            w.WriteStartElement("Attribute");
            w.WriteAttributeString("name", "TcLinkTo");
            string str = $"TIIB[{controller}]^{RCD[j].Item4}{(i < 0 ? "" : i.ToString())}";
            w.WriteAttributeString("Value", str);
            w.WriteEndElement();

            w.WriteEndElement();
            w.WriteEndElement();



            w.WriteEndElement();
            w.WriteEndElement();

            strL.Add($"{{attribute 'TcLinkTo' := '{str}'}}\n");
            strL.Add($"{name} AT {RCD[j].Item2} : {RCD[j].Item3};\n");
        }

        /// <summary>
        /// Clears and rebuilds the fixed declaration text. Entries 0 and 1 are written once for
        /// each of eight channels, and every other entry once.
        /// </summary>
        private void WriteVaribleFixed(XmlWriter w, string controller, string str_controller)
        {
            QualifiedFixed.Clear();
            for (int i = 0; i < FixedAttrValues.Length; i++)
            {
                if (i == 0 || i == 1)
                {
                    WriteIndVaribleFixed(w, controller, str_controller, i, 8);
                }
                else
                {
                    WriteIndVaribleFixed(w, controller, str_controller, i);
                }
            }
        }

        /// <summary>
        /// Writes the variable, the TcLinkTo attribute and the ST line of one fixed entry for each
        /// of up to total repeats. When total &gt; 1, the name and link path get suffix i + 1.
        /// </summary>
        private void WriteIndVaribleFixed(XmlWriter w, string controller, string str_controller, int index, int total = 1)
        {
            string name;
            string str;
            string array_oft = "";
            string dstr = "";

            for (int i = 0; i < total; i++)
            {
                // Entries 2 to 10 exist only when device information is enabled. Entries 11 and 12
                // are always written.
                if (index > 1 && index < 11 && !_DeviceInfoEnabled)
                    continue;
                // Reads _ChannelEnabled only for entries 0 and 1, with i from 0 to 7.
                if (index < 2 && !_ChannelEnabled[i])
                    continue;

                w.WriteStartElement("variable");
                name = $"{str_controller}_{FixedAttrValues[index].Item1}{(total > 1 ? (i + 1).ToString() : "")}";
                w.WriteAttributeString("name", name);
                w.WriteAttributeString("address", FixedAttrValues[index].Item2);
                w.WriteStartElement("type");
                // ARRAY entries become BYTE arrays with the tuple's bounds, and the three names
                // that IsDerived checks become derived types. Every other type name becomes an
                // elementary type element.
                if (FixedAttrValues[index].Item3 == "ARRAY")
                {
                    WriteVariableArrayType(w, "BYTE", FixedAttrValues[index].Item5, FixedAttrValues[index].Item6);
                }
                else if (IsDerived(FixedAttrValues[index].Item3))
                {
                    w.WriteStartElement("derived");
                    w.WriteAttributeString("name", FixedAttrValues[index].Item3);
                    w.WriteEndElement();
                }
                else
                {
                    w.WriteStartElement(FixedAttrValues[index].Item3);
                    w.WriteEndElement();
                }
                w.WriteEndElement();

                //adddata
                w.WriteStartElement("addData");
                w.WriteStartElement("data");
                w.WriteAttributeString("name", @"http://www.3s-software.com/plcopenxml/attributes");
                w.WriteAttributeString("handleUnknown", "implementation");
                w.WriteStartElement("Attributes");

                w.WriteStartElement("Attribute");
                w.WriteAttributeString("name", "TcLinkTo");
                if(index == 0 || index == 1)
                {
                    // Channel i = 0 gives "System Status of DCD Chain 1 TxPDO 0x1A20". Combined
                    // with entry 0's tail, the link ends "...0x1A20^Number of Inputs in DCD Chain
                    // 1".
                    dstr = $"{FixedAttrValuesIsd.Item1} {i+1} {FixedAttrValuesIsd.Item2}{i}";
                }

                str = $"TIIB[{controller}]^{dstr}{FixedAttrValues[index].Item4}{(total > 1 ? (i + 1).ToString() : "")}";
                w.WriteAttributeString("Value", str);
                w.WriteEndElement();

                w.WriteEndElement();
                w.WriteEndElement();
                w.WriteEndElement();

                w.WriteEndElement();

                QualifiedFixed.Append($"{{attribute 'TcLinkTo' := '{str}'}}\n");

                // Only ARRAY entries get bounds, which gives for example "DCD_Device_Info AT %I* :
                // ARRAY[0..17] OF BYTE;".
                array_oft = FixedAttrValues[index].Item3 == "ARRAY" ? $"[{FixedAttrValues[index].Item5}..{FixedAttrValues[index].Item6}] OF BYTE" : "";
                QualifiedFixed.Append($"{name} AT {FixedAttrValues[index].Item2} : {FixedAttrValues[index].Item3}{array_oft};\n");


            }
        }

        /// <summary>
        /// These three struct names are written as derived types. Any other non-array type name in
        /// the fixed table is written as an elementary type element.
        /// </summary>
        private bool IsDerived(string str)
        {
            return (str == "Bernstein_DCD_Device_1_16" || str == "Bernstein_DCD_Device_17_32" || str == "Bernstein_DCD_Chain");
        }

        /// <summary>
        /// Lists every written object: the fixed struct types first, then the GVL and the per-byte
        /// structs, each with the GUID generated when it was written.
        /// </summary>
        private void WriteProjectStructure(XmlWriter w)
        {
            w.WriteStartElement("data");
            w.WriteAttributeString("name", @"http://www.3s-software.com/plcopenxml/projectstructure");
            w.WriteAttributeString("handleUnknown", "discard");

            w.WriteStartElement("ProjectStructure");
            WriteObjectNameId(w, _ObjectNamesFixed, _ObjectIdsFixed);
            WriteObjectNameId(w, _ObjectNames, _ObjectIds);

            w.WriteEndElement();//endof ProjectStructure
            w.WriteEndElement();//endof data
        }

        /// <summary>
        /// Pairs names[i] with ids[i], so the two lists must stay equal in length and in the same
        /// order.
        /// </summary>
        private void WriteObjectNameId(XmlWriter w, List<string> names, List<string> ids)
        {
            for (int i = 0; i < names.Count; i++)
            {
                w.WriteStartElement("Object");
                w.WriteAttributeString("Name", names[i]);
                w.WriteAttributeString("ObjectId", ids[i]);
                w.WriteEndElement();
            }
        }
    }
}
