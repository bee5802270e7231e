/*
 * Lays out Profinet input bits as a grid and exports PLC tag definitions as XML Tag elements.
 * ProfinetVM wraps every Profinet location of the project in a ProfinetLocationVM, then groups
 * them into 32 ProfinetLocationIndexVM rows, one per bit, each holding the twelve slot cells of
 * that bit. Each cell looks up the virtual status output mapped to its location, and looks again
 * whenever a ModelUpdatedMessage arrives. The grid export writes a Bool tag only for occupied
 * cells. The other export methods parse a base address from text, write nothing if it is not an
 * integer, and step it by fixed byte counts so consecutive tags get consecutive addresses.
 */
using System.Linq;
using log4net;
using GalaSoft.MvvmLight.Command;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using static CALVAVO.Model.Property.Selections.ProfinetLocation;
using CALVAVO.Common.Collections;
using ViewModelBase = GalaSoft.MvvmLight.ViewModelBase;
using CALVAVO.ViewModel.Command;
using System.Collections.Generic;
using CALVAVO.ViewModel.Messages;
using GalaSoft.MvvmLight.Messaging;
using CALVAVO.ViewModel.Dialogs;
using CALVAVO.ViewModel.Text;
using CALVAVO.Language;
using System;
using CALVAVO.ViewModel.IndustrialEthernet;
using System.IO;
using System.Xml;
using System.Globalization;
using System.Xml.Serialization;

namespace CALVAVO.ViewModel.IndustrialEthernet
{
    /// <summary>
    /// View model for the Profinet page that owns the cell and row collections and every XML
    /// export; all the exports share the same Tag attribute set, and only type, addr and the text
    /// vary.
    /// </summary>
    public class ProfinetVM : ViewModelBase
    {
        private readonly Project _project;
        /// <summary>
        /// One cell view model per Profinet location the project returns; it is filled first
        /// because the row view models search it.
        /// </summary>
        private readonly ReadOnlyLockedCollection<ProfinetLocationVM> _LocationVMs;
        /// <summary>
        /// Thirty-two rows, one per bit 0 to 31; each row reads its cells out of _LocationVMs.
        /// </summary>
        private readonly ReadOnlyLockedCollection<ProfinetLocationIndexVM> _LocationIndexVMs;

        private const string NAME_COLUMN = "Name";
        private const string PATH_COLUMN = "Path";
        private const string DATATYPE_COLUMN = "Datatype";
        private const string LOGICAL_ADDRESS_COLUMN = "Logical Address";
        private const string COMMENT_COLUMN = "Comment";
        private const string BIT_DATATYPE = "Bool";
        private const string EMPTY_STRING = "";
        private const string ADDRESS_PREFIX_STRING = "%I";
        private const string UDINT_DATATYPE = "UDInt";
        private const string UINT_DATATYPE = "Uint";
        private const string USINT_DATATYPE = "USInt";
        private const string UDINT_PREFIX = "%ID";
        private const string USINT_PREFIX = "%IB";
        private const string BANNER_CONTROL_DATATYPE = "\"Banner_SC_SiRF_Control\"";
        private const string BANNER_RESPONSE_DATATYPE = "\"Banner_SC_SiRF_Response\"";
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

        public ProfinetVM(Project project)
        {
            _project = project;
            // Must run before the next line: each ProfinetLocationIndexVM constructor calls
            // ProfinetLocations.First, which throws if the project has no location for some slot 1
            // to 12 at that bit.
            _LocationVMs = new ReadOnlyLockedCollection<ProfinetLocationVM>(_project.QueryAllProfinetLocations().Select(pl => new ProfinetLocationVM(this, pl)));
            // Row i looks up bit i, so row order matches bit order and the bit arithmetic in
            // ExportDataAsXML.
            _LocationIndexVMs = new ReadOnlyLockedCollection<ProfinetLocationIndexVM>(Enumerable.Range(0,32).Select(i => new ProfinetLocationIndexVM(this, i)));
        }

        public Project Project { get { return _project; } }

        public KeyTextVM Name { get { return new KeyTextVM(TextKey.ICD_PROFINET); } }

        public override string ToString()
        {
            return GetType().Name;
        }

        /// <summary>
        /// Fixed grid size for the view; nothing here derives it from the collections.
        /// </summary>
        public int Rows { get { return 34; } }

        /// <summary>
        /// Also bounds the grid export: Columns - 1 gives the twelve slot columns that each row's
        /// Slots array holds.
        /// </summary>
        public int Columns { get { return 13; } }

        public IBulkObservableCollection<ProfinetLocationVM> ProfinetLocations { get { return _LocationVMs; } }
        public IBulkObservableCollection<ProfinetLocationIndexVM> ProfinetLocationIndexes { get { return _LocationIndexVMs; } }

        /// <summary>
        /// Writes one Bool tag per occupied cell, column by column, and gives each slot column a
        /// 4-byte (32-bit) block starting at the parsed address. For address "100", the cell at
        /// slot 2, bit 13 lands in the block at 104 and gets addr "%I105.5".
        /// </summary>
        public void ExportDataAsXML(XmlWriter w, string controllerName, string address)
        {
            int add;
            // A non-numeric address leaves the writer untouched, with no exception and no
            // elements.
            if (!Int32.TryParse(address, out add))
            {
                return;
            }
            // The tag text is translated with the RootVM's current language, while the ISD helpers
            // below use Translations.GetCultureInfo.
            CultureInfo cur = this.RootVM.CurrentLanguage;
            // j indexes Slots, so j = 0 is slot 1 and j = 11 is slot 12.
            for (int j = 0; j < Columns - 1; j++)
            {
                foreach (ProfinetLocationIndexVM i in _LocationIndexVMs)
                {
                    ProfinetLocationVM vm = i.Slots[j];
                    // Empty cells are those with no mapped status output; they get no tag but
                    // still keep their bit position in the block.
                    if (!vm.IsEmpty)
                    {
                        string tag = string.Format("{0} {1}", controllerName, vm.ButtonContent.Translate(cur));
                        // The byte offset is bit / 8 and the bit within the byte is bit % 8, so
                        // bit 13 gives byte +1, bit 5.
                        string add_str = string.Format("{0}{1}.{2}", ADDRESS_PREFIX_STRING, add + (vm.Bit / 8), vm.Bit % 8);
                        w.WriteStartElement(TAG_STRING);
                        w.WriteAttributeString(TYPE_STRING, BIT_DATATYPE);
                        w.WriteAttributeString(HMIVISIBLE_STRING, BOOL_TRUE_STRING);
                        w.WriteAttributeString(HMIWRITEABLE_STRING, BOOL_TRUE_STRING);
                        w.WriteAttributeString(HMIACCESSIBLE_STRING, BOOL_TRUE_STRING);
                        w.WriteAttributeString(RETAIN_STRING, BOOL_FALSE_STRING);
                        w.WriteAttributeString(REMARK_STRING, string.Empty);
                        w.WriteAttributeString(ADDR_STRING, add_str);
                        w.WriteValue(tag);
                        w.WriteEndElement();
                    }
                }
                // Advances after all 32 rows of the column, so each slot keeps its own 4-byte
                // block whether or not any of its cells is occupied.
                add += 4;
            }
        }

        /// <summary>
        /// Writes the ISD input image for one or two channel pairs, each pair taking 64 bytes: two
        /// count tags, twelve 4-byte flag blocks and two series status tags. Nothing is written
        /// when the address does not parse or the project has no ISD inputs or names.
        /// </summary>
        public void ExportDataIsdAsXml(XmlWriter w, string controllerName, string address)
        {
            int add;
            if (!Int32.TryParse(address, out add))
            {
                return;
            }
            // ISDDeviceNames is indexed up to 1, or up to 3 for a second pair, and
            // WriteIsdBoolAsXml reads ISDInputsArr over the same range.
            if (_project.ISDInputs != null && _project.ISDDeviceNames != null)
            {
                //iterate through the amount of channels
                String CH1 = (_project.ISDDeviceNames[0] == string.Empty) ? "DCD1" : _project.ISDDeviceNames[0];
                String CH2 = (_project.ISDDeviceNames[1] == string.Empty) ? "DCD2" : _project.ISDDeviceNames[1];
                // SC10 gets one pair (channels 1 and 2); otherwise a second pair (channels 3 and
                // 4) follows.
                int ch = this.RootVM.IsSC10 ? 1 : 2;
                // Holds the address just past the previous pair, so the second pair starts right
                // where the first ended.
                int address_store = 0;
                for (int i = 0; i < ch; i++)
                {
                    // The second pass switches to names 3 and 4, with DCD3 and DCD4 when they are
                    // empty, and resumes at address_store. With address "0" the first pair spans
                    // bytes 0 to 63 and the second starts at 64.
                    if (i ==  1)
                    {
                        CH1 = (_project.ISDDeviceNames[2] == string.Empty) ? "DCD3" : _project.ISDDeviceNames[2];
                        CH2 = (_project.ISDDeviceNames[3] == string.Empty) ? "DCD4" : _project.ISDDeviceNames[3];
                        add = address_store;
                    }
                    // Each count tag advances the address by 4 bytes.
                    WriteUDSintAsXml(w, add, CH1, "Number of DCD Devices", USINT_DATATYPE, USINT_PREFIX);
                    add += 4;
                    WriteUDSintAsXml(w, add, CH2, "Number of DCD Devices", USINT_DATATYPE, USINT_PREFIX);
                    add += 4;
                    // chain is i * 2, so the first pair reads ISDInputsArr[0] and [1] and the
                    // second reads [2] and [3]. The call returns add + 48, the first byte past its
                    // twelve blocks.
                    address_store = WriteIsdBoolAsXml(w, add, controllerName, CH1, CH2, i * 2);
                    // Series status tags follow the flag blocks as UDInt at %ID addresses 4 bytes
                    // apart.
                    WriteUDSintAsXml(w, address_store, CH1, "Series Status", UDINT_DATATYPE, UDINT_PREFIX);
                    address_store += 4;
                    WriteUDSintAsXml(w, address_store, CH2, "Series Status", UDINT_DATATYPE, UDINT_PREFIX);
                    address_store += 4;
                }
            }
        }
        /// <summary>
        /// Writes the acknowledgement input words and the device data bytes: three Uint tags at %IW
        /// add, add+2 and add+4, then eighteen Byte tags at %IB add+6 through add+23, numbered 1 to
        /// 18 in their text.
        /// </summary>
        public void ExportDataIsd21IAsXml(XmlWriter w, string controllerName, string address)
        {
            int add;
            if (!Int32.TryParse(address, out add))
            {
                return;
            }
            // Each word takes 2 bytes, so add advances by 2 between them.
            WriteXMLElement2(w, add, "%IW", controllerName, "DCD Read Request Ack", UINT_DATATYPE);
            add += 2;
            WriteXMLElement2(w, add, "%IW", controllerName, "DCD Chain Requested Ack", UINT_DATATYPE);
            add += 2;
            WriteXMLElement2(w, add, "%IW", controllerName, "DCD Device Requested Ack", UINT_DATATYPE);
            add += 2;
            // After the three words add is already base + 6, so byte i sits at add + i with no
            // further increment.
            for (int i = 0; i < 18; i++){
                WriteXMLElement2(w, add+i, USINT_PREFIX, controllerName, "DCD Individual Device-Specific Data Byte"+(i+1).ToString(), "Byte");
            }
        }

        /// <summary>
        /// Writes one Tag with a plain address made of the symbol followed by the number and no bit
        /// part, so "%IW" and 10 give "%IW10". The text is the controller name, a space, and the
        /// untranslated tag string.
        /// </summary>
        private void WriteXMLElement2(XmlWriter w, int address, string symbol ,string controller, string tag, string datatype)
        {
            string tag_str_complete = string.Format("{0} {1}", controller, tag);
            string add_str = string.Format("{0}{1}", symbol, address);
            w.WriteStartElement(TAG_STRING);
            w.WriteAttributeString(TYPE_STRING, datatype);
            w.WriteAttributeString(HMIVISIBLE_STRING, BOOL_TRUE_STRING);
            w.WriteAttributeString(HMIWRITEABLE_STRING, BOOL_TRUE_STRING);
            w.WriteAttributeString(HMIACCESSIBLE_STRING, BOOL_TRUE_STRING);
            w.WriteAttributeString(RETAIN_STRING, BOOL_FALSE_STRING);
            w.WriteAttributeString(REMARK_STRING, string.Empty);
            w.WriteAttributeString(ADDR_STRING, add_str);
            w.WriteValue(tag_str_complete);
            w.WriteEndElement();
        }

        /// <summary>
        /// Output counterpart of ExportDataIsd21IAsXml: the three request words at %QW add, add+2
        /// and add+4.
        /// </summary>
        public void ExportDataIsd21AsXml(XmlWriter w, string controllerName, string address)
        {
            int add;
            if (!Int32.TryParse(address, out add))
            {
                return;
            }
            WriteXMLElement2(w, add, "%QW", controllerName, "DCD Read Request", UINT_DATATYPE);
            add += 2;
            WriteXMLElement2(w, add, "%QW", controllerName, "DCD Chain Requested", UINT_DATATYPE);
            add += 2;
            WriteXMLElement2(w, add, "%QW", controllerName, "DCD Device Requested", UINT_DATATYPE);
        }

        /// <summary>
        /// Writes the input image for eight channels of 32 bytes each: a count tag, six 4-byte flag
        /// blocks and a series status tag. Channel i starts at the parsed address plus 32 * i.
        /// Nothing is written if ISD data is missing or the address does not parse.
        /// </summary>
        public void ExportDataIsd22AsXml(XmlWriter w, string controllerName, string addressStr)
        {
            // The null checks come before parsing, so missing ISD data means no output whatever
            // the address.
            if (_project.ISDInputs != null && _project.ISDDeviceNames != null)
            {
                int address;
                if (!Int32.TryParse(addressStr, out address))
                {
                    return;
                }
                //8 channels
                for (int i = 0; i < 8; i++)
                {
                    //name of channel
                    string CH_NAME = (_project.ISDDeviceNames[i] == string.Empty) ? "DCD" + (i + 1).ToString() : _project.ISDDeviceNames[i];
                    // The count tag is stepped by 4 bytes like every other entry in the channel.
                    WriteUDSintAsXml(w, address, CH_NAME, "Number of DCD Devices", USINT_DATATYPE, USINT_PREFIX);
                    address += 4;

                    //device name for each device
                    string[] deviceNames = new string[32];
                    // Each channel gets a fresh array, so names from one channel never carry into
                    // the next, and positions without an input keep DeviceN.
                    PopulateDeviceNames(deviceNames);
                    // Each channel may hold at most 32 inputs, the size of the name array.
                    for (int j = 0; j < _project.ISDInputsArr[i].Count; j++)
                    {
                        deviceNames[j] = _project.ISDInputsArr[i].ElementAt(j).NodeName;
                    }

                    WriteIsdBoolIndividualAsXml(w, address, CH_NAME, deviceNames, 32, TextKey.ISD_ChainH12Channel_DevicePresent);
                    address += 4;
                    WriteIsdBoolIndividualAsXml(w, address, CH_NAME, deviceNames, 32, TextKey.ISD_ChainH12Channel_DeviceUnreliable);
                    address += 4;
                    WriteIsdBoolIndividualAsXml(w, address, CH_NAME, deviceNames, 32, TextKey.ISD_ChainH12Channel_DeviceFault);
                    address += 4;
                    WriteIsdBoolIndividualAsXml(w, address, CH_NAME, deviceNames, 32, TextKey.ISD_ChainH12Channel_DeviceDataValid);
                    address += 4;
                    WriteIsdBoolIndividualAsXml(w, address, CH_NAME, deviceNames, 32, TextKey.ISD_ChainH12Channel_DeviceWarning);
                    address += 4;
                    WriteIsdBoolIndividualAsXml(w, address, CH_NAME, deviceNames, 32, TextKey.ISD_ChainH12Channel_DeviceClearRequested);
                    address += 4;
                    // Closes the channel; after this, address is 32 bytes beyond where the channel
                    // started.
                    WriteUDSintAsXml(w, address, CH_NAME, "Series Status", UDINT_DATATYPE, UDINT_PREFIX);
                    address += 4;
                }
            }
        }

        /// <summary>
        /// Writes 32 Byte tags at consecutive %IB addresses from the parsed base, numbered 1 to 32
        /// in their text.
        /// </summary>
        public void ExportDataIsd23AsXml(XmlWriter w, string controllerName, string address)
        {
            int add;
            if (!Int32.TryParse(address, out add))
            {
                return;
            }
            for (int j = 0; j < 32; j++)
            {
                WriteXMLElement2(w, add+j, USINT_PREFIX, controllerName, "List of Detected DCD Devices on a Chain Byte"+(j+1).ToString(), "Byte");
            }
        }

        /// <summary>
        /// Writes one Uint tag at a %QW address with translated text, and returns the next word
        /// address, address + 2, so calls can chain.
        /// </summary>
        private int WriteQWordAsXml(XmlWriter w, int address, string controllerName, string channelname, TextKey textKey)
        {
            CultureInfo curCulture = Translations.GetCultureInfo();
            string tag_str_complete = string.Format("{0} {1}", controllerName, TextVM.Create(textKey).Translate(curCulture));
            string add_str = string.Format("{0}{1}", "%QW", address);
            w.WriteStartElement(TAG_STRING);
            w.WriteAttributeString(TYPE_STRING, UINT_DATATYPE);
            w.WriteAttributeString(HMIVISIBLE_STRING, BOOL_TRUE_STRING);
            w.WriteAttributeString(HMIWRITEABLE_STRING, BOOL_TRUE_STRING);
            w.WriteAttributeString(HMIACCESSIBLE_STRING, BOOL_TRUE_STRING);
            w.WriteAttributeString(RETAIN_STRING, BOOL_FALSE_STRING);
            w.WriteAttributeString(REMARK_STRING, string.Empty);
            w.WriteAttributeString(ADDR_STRING, add_str);
            w.WriteValue(tag_str_complete);
            w.WriteEndElement();
            return address + 2;
        }

        /// <summary>
        /// Writes one tag whose text is inputName followed by contents through
        /// StringTextVM.ToString, at prefix plus address with no bit part. Type and prefix come
        /// from the caller, such as USInt with %IB or UDInt with %ID.
        /// </summary>
        private void WriteUDSintAsXml(XmlWriter w, int address, string inputName, string contents, string type, string prefix)
        {
            string tag_str_complete = string.Format("{0} {1}", inputName, (new StringTextVM(contents)).ToString());
            string add_str = string.Format("{0}{1}", prefix, address);
            w.WriteStartElement(TAG_STRING);
            w.WriteAttributeString(TYPE_STRING, type);
            w.WriteAttributeString(HMIVISIBLE_STRING, BOOL_TRUE_STRING);
            w.WriteAttributeString(HMIWRITEABLE_STRING, BOOL_TRUE_STRING);
            w.WriteAttributeString(HMIACCESSIBLE_STRING, BOOL_TRUE_STRING);
            w.WriteAttributeString(RETAIN_STRING, BOOL_FALSE_STRING);
            w.WriteAttributeString(REMARK_STRING, string.Empty);
            w.WriteAttributeString(ADDR_STRING, add_str);
            w.WriteValue(tag_str_complete);
            w.WriteEndElement();
        }

        /// <summary>
        /// Writes one tag at bit 0 of the given byte, so address 20 with the default prefix gives
        /// "%I20.0"; the text is the controller name followed by the translated key.
        /// </summary>
        public void WriteBannerAsXml(XmlWriter w, int address, string controllerName, TextKey textKey, string type, string prefix = ADDRESS_PREFIX_STRING)
        {
            CultureInfo curCulture = Translations.GetCultureInfo();
            string tag_str_complete = string.Format("{0} {1}", controllerName, TextVM.Create(textKey).Translate(curCulture));
            string add_str = string.Format("{0}{1}.0", prefix, address);
            w.WriteStartElement(TAG_STRING);
            w.WriteAttributeString(TYPE_STRING, type);
            w.WriteAttributeString(HMIVISIBLE_STRING, BOOL_TRUE_STRING);
            w.WriteAttributeString(HMIWRITEABLE_STRING, BOOL_TRUE_STRING);
            w.WriteAttributeString(HMIACCESSIBLE_STRING, BOOL_TRUE_STRING);
            w.WriteAttributeString(RETAIN_STRING, BOOL_FALSE_STRING);
            w.WriteAttributeString(REMARK_STRING, string.Empty);
            w.WriteAttributeString(ADDR_STRING, add_str);
            w.WriteValue(tag_str_complete);
            w.WriteEndElement();
        }

        /// <summary>
        /// Fills the first 32 entries with Device1 to Device32, so the array must hold at least 32
        /// entries.
        /// </summary>
        private void PopulateDeviceNames(string[] names)
        {
            for (int i = 0; i < 32; i++)
            {
                names[i] = "Device" + (i + 1).ToString();
            }
        }

        /// <summary>
        /// Writes six flag kinds, and for each one the first channel's block comes before the
        /// second channel's. Each block is 32 bits in 4 bytes. Device names come from
        /// ISDInputsArr[chain] and the one after it, and each of those may hold at most 32 entries or
        /// the name array overflows. Positions with no input keep the DeviceN default.
        /// </summary>
        private int WriteIsdBoolAsXml(XmlWriter w, int init_address, string controllerName, string channel1, string channel2, int chain)
        {  
            //consistant ammount of block writing
            int add = init_address;
            string[] device_names1 = new string[32];
            string[] device_names2 = new string[32];
            //default names
            PopulateDeviceNames(device_names1);
            PopulateDeviceNames(device_names2);
            for (int j = 0; j < _project.ISDInputsArr[chain].Count; j++)
            {
                device_names1[j] = _project.ISDInputsArr[chain].ElementAt(j).NodeName;
            }
            for (int j = 0; j < _project.ISDInputsArr[chain + 1].Count; j++)
            {
                device_names2[j] = _project.ISDInputsArr[chain + 1].ElementAt(j).NodeName;
            }

            WriteIsdBoolIndividualAsXml(w, add, channel1, device_names1, 32, TextKey.ISD_ChainH12Channel_DevicePresent);
            add += 4;
            WriteIsdBoolIndividualAsXml(w, add, channel2, device_names2, 32, TextKey.ISD_ChainH12Channel_DevicePresent);
            add += 4;
            WriteIsdBoolIndividualAsXml(w, add, channel1, device_names1, 32, TextKey.ISD_ChainH12Channel_DeviceUnreliable);
            add += 4;
            WriteIsdBoolIndividualAsXml(w, add, channel2, device_names2, 32, TextKey.ISD_ChainH12Channel_DeviceUnreliable);
            add += 4;
            WriteIsdBoolIndividualAsXml(w, add, channel1, device_names1, 32, TextKey.ISD_ChainH12Channel_DeviceFault);
            add += 4;
            WriteIsdBoolIndividualAsXml(w, add, channel2, device_names2, 32, TextKey.ISD_ChainH12Channel_DeviceFault);
            add += 4;
            WriteIsdBoolIndividualAsXml(w, add, channel1, device_names1, 32, TextKey.ISD_ChainH12Channel_DeviceDataValid);
            add += 4;
            WriteIsdBoolIndividualAsXml(w, add, channel2, device_names2, 32, TextKey.ISD_ChainH12Channel_DeviceDataValid);
            add += 4;
            WriteIsdBoolIndividualAsXml(w, add, channel1, device_names1, 32, TextKey.ISD_ChainH12Channel_DeviceWarning);
            add += 4;
            WriteIsdBoolIndividualAsXml(w, add, channel2, device_names2, 32, TextKey.ISD_ChainH12Channel_DeviceWarning);
            add += 4;
            WriteIsdBoolIndividualAsXml(w, add, channel1, device_names1, 32, TextKey.ISD_ChainH12Channel_DeviceClearRequested);
            add += 4;
            WriteIsdBoolIndividualAsXml(w, add, channel2, device_names2, 32, TextKey.ISD_ChainH12Channel_DeviceClearRequested);
            add += 4;
            // Twelve blocks of 4 bytes, so the result is init_address + 48.
            return add;
        }

        /// <summary>
        /// Writes count Bool tags, one per bit, starting at bit 0 of address. Its callers pass a
        /// channel name as controllerName, and channelNames supplies each device's name. With count
        /// 32 the tags span address to address + 3.
        /// </summary>
        private void WriteIsdBoolIndividualAsXml(XmlWriter w, int address, string controllerName, string[] channelNames, int count, TextKey textKey)
        {
            CultureInfo curCulture = Translations.GetCultureInfo();
            // channelNames must have at least count entries. With address 40, i = 13 falls after
            // one byte increment and gives "%I41.5".
            for (int i = 0; i < count; i++)
            {
                //custom name of each device
                string join = channelNames[i] + " " + TextVM.Create(textKey).Translate(curCulture);
                string tag_str_complete = string.Format("{0} {1}", controllerName, join);
                string add_str = string.Format("{0}{1}.{2}", ADDRESS_PREFIX_STRING, address, i % 8);
                w.WriteStartElement(TAG_STRING);
                w.WriteAttributeString(TYPE_STRING, BIT_DATATYPE);
                w.WriteAttributeString(HMIVISIBLE_STRING, BOOL_TRUE_STRING);
                w.WriteAttributeString(HMIWRITEABLE_STRING, BOOL_TRUE_STRING);
                w.WriteAttributeString(HMIACCESSIBLE_STRING, BOOL_TRUE_STRING);
                w.WriteAttributeString(RETAIN_STRING, BOOL_FALSE_STRING);
                w.WriteAttributeString(REMARK_STRING, string.Empty);
                w.WriteAttributeString(ADDR_STRING, add_str);
                w.WriteValue(tag_str_complete);
                w.WriteEndElement();
                //increment the start address every byte
                if (i % 8 == 7)
                {
                    address += 1;
                }

            }
        }
    }

    /// <summary>
    /// One grid row: the twelve cells of one bit, one per slot, plus a byte:bit label for the row
    /// header.
    /// </summary>
    public class ProfinetLocationIndexVM : ViewModelBase
    {
        private readonly int _Bit;
        private readonly ProfinetLocationVM _slot1;
        private readonly ProfinetLocationVM _slot2;
        private readonly ProfinetLocationVM _slot3;
        private readonly ProfinetLocationVM _slot4;
        private readonly ProfinetLocationVM _slot5;
        private readonly ProfinetLocationVM _slot6;
        private readonly ProfinetLocationVM _slot7;
        private readonly ProfinetLocationVM _slot8;
        private readonly ProfinetLocationVM _slot9;
        private readonly ProfinetLocationVM _slot10;
        private readonly ProfinetLocationVM _slot11;
        private readonly ProfinetLocationVM _slot12;
        /// <summary>
        /// Holds the same cells as _slot1 to _slot12 in slot order for index access;
        /// ExportDataAsXML reads it by column.
        /// </summary>
        private readonly ProfinetLocationVM[] _slots = new ProfinetLocationVM[12];

        /// <summary>
        /// Each lookup uses First, so the parent's ProfinetLocations must already hold a cell for
        /// every slot 1 to 12 at this bit or the constructor throws. If several cells match, the
        /// first wins.
        /// </summary>
        public ProfinetLocationIndexVM(ProfinetVM parent, int bit)
        {
            _Bit = bit;
            _slot1 = parent.ProfinetLocations.First(pl => pl.Slot == 1 && pl.Bit == bit);
            _slot2 = parent.ProfinetLocations.First(pl => pl.Slot == 2 && pl.Bit == bit);
            _slot3 = parent.ProfinetLocations.First(pl => pl.Slot == 3 && pl.Bit == bit);
            _slot4 = parent.ProfinetLocations.First(pl => pl.Slot == 4 && pl.Bit == bit);
            _slot5 = parent.ProfinetLocations.First(pl => pl.Slot == 5 && pl.Bit == bit);
            _slot6 = parent.ProfinetLocations.First(pl => pl.Slot == 6 && pl.Bit == bit);
            _slot7 = parent.ProfinetLocations.First(pl => pl.Slot == 7 && pl.Bit == bit);
            _slot8 = parent.ProfinetLocations.First(pl => pl.Slot == 8 && pl.Bit == bit);
            _slot9 = parent.ProfinetLocations.First(pl => pl.Slot == 9 && pl.Bit == bit);
            _slot10 = parent.ProfinetLocations.First(pl => pl.Slot == 10 && pl.Bit == bit);
            _slot11 = parent.ProfinetLocations.First(pl => pl.Slot == 11 && pl.Bit == bit);
            _slot12 = parent.ProfinetLocations.First(pl => pl.Slot == 12 && pl.Bit == bit);
            LoadSlots();
        }

        /// <summary>
        /// Copies the twelve fields into _slots; calling it again gives the same result because the
        /// fields are readonly.
        /// </summary>
        public void LoadSlots()
        {
            _slots[0] = _slot1;
            _slots[1] = _slot2;
            _slots[2] = _slot3;
            _slots[3] = _slot4;
            _slots[4] = _slot5;
            _slots[5] = _slot6;
            _slots[6] = _slot7;
            _slots[7] = _slot8;
            _slots[8] = _slot9;
            _slots[9] = _slot10;
            _slots[10] = _slot11;
            _slots[11] = _slot12;
        }

        public int Bit { get { return _Bit; } }
        /// <summary>
        /// Byte and bit label, so bit 13 gives "1:5".
        /// </summary>
        public string ByteBit { get { return String.Format("{0}:{1}", _Bit / 8, _Bit % 8); } }
        public ProfinetLocationVM Slot1 { get { return _slot1; } }
        public ProfinetLocationVM Slot2 { get { return _slot2; } }
        public ProfinetLocationVM Slot3 { get { return _slot3; } }
        public ProfinetLocationVM Slot4 { get { return _slot4; } }
        public ProfinetLocationVM Slot5 { get { return _slot5; } }
        public ProfinetLocationVM Slot6 { get { return _slot6; } }
        public ProfinetLocationVM Slot7 { get { return _slot7; } }
        public ProfinetLocationVM Slot8 { get { return _slot8; } }
        public ProfinetLocationVM Slot9 { get { return _slot9; } }
        public ProfinetLocationVM Slot10 { get { return _slot10; } }
        public ProfinetLocationVM Slot11 { get { return _slot11; } }
        public ProfinetLocationVM Slot12 { get { return _slot12; } }
        public ProfinetLocationVM[] Slots {get{return _slots;}}
    }

    /// <summary>
    /// One grid cell that tracks which virtual status output, if any, is mapped to its Profinet
    /// location, and offers a command to add one or edit the current one.
    /// </summary>
    public class ProfinetLocationVM : ViewModelBase
    {
        private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private readonly ProfinetLocationValue _location;
        /// <summary>
        /// Static, so all cells share one tooltip text object.
        /// </summary>
        private static TextVM _ClickToAddText = TextVM.Create(TextKey.E_ClickToAdd);
        private readonly ProfinetVM _parent;

        private bool _IsEmpty;
        private TextVM _ButtonContent;
        private TextVM _ButtonToolTip;
        private VirtualStatusOutput _StatusOutput;
        private EditModeCommand _EditCommand;

        public ProfinetLocationVM(ProfinetVM parent, ProfinetLocationValue location)
        {
            _parent = parent;
            _location = location;
            // Every model update triggers a new lookup, so the cell follows mappings changed
            // elsewhere.
            MessengerInstance.Register<ModelUpdatedMessage>(this, project_Updated);
            Refresh();
        }

        public Project Project { get { return _parent.Project; } }

        public ProfinetLocationValue Location { get { return _location; } }

        private void project_Updated(ModelUpdatedMessage message)
        {
            Refresh();
        }

        public int Bit { get { return _location.UserBit; } }
        public int Slot { get { return _location.UserSlot; } }

        public void Refresh()
        {
            // Takes the first output whose ProfinetLocation value compares equal with == to this
            // cell's location; if several match, only the first shows.
            StatusOutput = Project.VirtualStatusOutputs.FirstOrDefault(vso => vso.Properties.ProfinetLocation.Value == _location);
            // An empty cell has no button text, a click-to-add tooltip and IsEmpty set to true,
            // which also makes ExportDataAsXML skip it.
            if (StatusOutput == null)
            {
                ButtonContent = null;
                ButtonToolTip = _ClickToAddText;
                IsEmpty = true;
            }
            else
            {
                // The function string serves as both button text and tooltip, and ExportDataAsXML
                // translates it into the tag text.
                ButtonContent = IndustrialEthernetBaseVM.GetFunctionString(StatusOutput);
                ButtonToolTip = ButtonContent;
                IsEmpty = false;
            }
        }

        public bool IsEmpty { get { return _IsEmpty; } set { Set(() => IsEmpty, ref _IsEmpty, value); } }
        public TextVM ButtonContent { get { return _ButtonContent; } set { Set(() => ButtonContent, ref _ButtonContent, value); } }
        public TextVM ButtonToolTip { get { return _ButtonToolTip; } set { Set(() => ButtonToolTip, ref _ButtonToolTip, value); } }
        public VirtualStatusOutput StatusOutput
        {
            get { return _StatusOutput; }
            set
            {
                // Logs the group, index, old and new output only on a real change, then Set stores
                // the value and raises the property change.
                if (StatusOutput != value)
                {
                    _log.DebugFormat("pl:{0}/{1} vso:{2} => vso:{3}", _location.Group, _location.Index, _StatusOutput, value);
                    Set(() => StatusOutput, ref _StatusOutput, value);
                }
            }
        }

        /// <summary>
        /// Created on first read and reused afterwards.
        /// </summary>
        public EditModeCommand EditCommand
        {
            get
            {
                if (_EditCommand == null)
                {
                    // On execute, an empty cell asks for a dialog to add a status output at this
                    // location, and a filled cell asks for its output to be edited. Both go out as
                    // messages, so the outcome depends on their receivers.
                    _EditCommand = new EditModeCommand(MessengerInstance, () =>
                    {
                        if (StatusOutput == null)
                        {
                            ShowDialogMessage message = new ShowDialogMessage(new AddVSOVM(_parent.Project, null, _location));
                            MessengerInstance.Send(message);
                        }
                        else
                        {
                            MessengerInstance.Send(new EditObjectMessage(StatusOutput));
                        }
                    });
                }
                return _EditCommand;
            }
        }
    }
}
