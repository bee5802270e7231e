/*
 * Serializes a Project into an indented XML configuration document held in a MemoryStream.
 * WriteToStream stores the project and an XmlWriter in two fields and writes the root element with
 * its identifying attributes. It then calls the section writers in a fixed order. Each section
 * walks one part of the project and passes single properties to WriteElementProperty, which picks
 * attributes and child elements by property type through the small WriteAttributeAs helpers.
 * ConfigDocumentVersion comes from the project's MasterId and FeatureID and gates which sections
 * and property types are written, and elements in one section refer to others by name and by bit
 * index from the project's BitIndexes.
 */
using CALVAVO.Common;
using CALVAVO.Model.Element;
using CALVAVO.Model.Functional;
using CALVAVO.Model.Interfaces;
using CALVAVO.Model.Property;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace CALVAVO.Model.Services
{
    /// <summary>
    /// All per-call state lives in the two fields below, so two overlapping calls on one instance
    /// would share the same writer and project; each WriteToStream has to finish before the next
    /// starts.
    /// </summary>
    public class XMLConfigurationWriter : XMLConfiguration,
            IXMLConfigurationWriter
    {
        /// <summary>
        /// Writer for the current call. It is created at the start of WriteToStream and reset to
        /// null after a successful write, and WriteAttributeAsText refuses to run while it is null.
        /// </summary>
        private XmlWriter _XMLWriter = null;
        /// <summary>
        /// Project being written. ConfigDocumentVersion, PropertyIsSupportedForDocVersion and every
        /// section writer read this field, so they only work while WriteToStream is running.
        /// </summary>
        private Project _Project = null;

        /// <summary>
        /// Nothing is set up here; the writer and project are assigned per call in WriteToStream.
        /// </summary>
        public XMLConfigurationWriter()
        {
        }

        /// <summary>
        /// Returns a new stream holding the whole document. XmlWriterSettings leaves CloseOutput
        /// false by default, so closing the writer flushes into the stream without closing it. The
        /// stream's position is left at the end of the written data, so a caller has to rewind it
        /// before reading.
        /// </summary>
        public MemoryStream WriteToStream(Project project)
        {
            try
            {
                // Checked inside the try, so even a null project reaches the caller wrapped in
                // XmlWriteException rather than as ArgumentNullException.
                if (project == null)
                    throw new ArgumentNullException("project");

                var memoryStream = new MemoryStream();

                // Must be assigned before anything below, because the section writers and
                // ConfigDocumentVersion read the field and not the parameter.
                _Project = project;

                var settings = new XmlWriterSettings();

                // Four-space indentation and the platform's newline sequence only change layout,
                // not the content a reader parses.
                settings.Indent = true;

                settings.IndentChars = @"    ";

                settings.NewLineChars = Environment.NewLine;

                _XMLWriter = XmlWriter.Create(memoryStream, settings);

                String masterID = project.MasterId.ToString();

                // Root element. Every section below becomes one of its children, and its three
                // attributes must be written before the first child, because XmlWriter only
                // accepts attributes while an element has no content yet.
                _XMLWriter.WriteStartElement(ELEMENT_ID_BSCX);

                _XMLWriter.WriteAttributeString("MasterID", masterID);

                // FormatID carries the FeatureID, and DocumentVersion is derived from MasterId and
                // FeatureID; for example MasterId 2 with FeatureID 5 writes DocumentVersion 16.
                _XMLWriter.WriteAttributeString("FormatID", project.FeatureID.ToString());

                _XMLWriter.WriteAttributeString("DocumentVersion", ConfigDocumentVersion.ToString());

                // Sections are written in this fixed order. The page index written by
                // LOCATION_MASTER properties in the element sections is the same list index that
                // the functional pages section later writes as each page's Number.
                WriteSectionProject();

                WriteSectionController();

                WriteSectionEthernet();

                WriteSectionBitIndexer();

                WriteSectionAddOnModules();

                WriteSectionInputs();

                WriteSectionVirtualNonSafetyInputs();

                WriteSectionFunctionBlocks();

                WriteSectionSafetyOutputs();

                WriteSectionStatusOutputs();

                WriteSectionVirtualStatusOutputs();

                WriteSectionVirtualStatusOutputColumns();

                // ISD inputs are attempted when the project has one, or for MasterId 4 with
                // FeatureID 2 or higher, which is exactly the case giving version 16 for that
                // model. WriteSectionIsdInputs still writes nothing below version 16, so MasterId
                // 2 with FeatureID 3 and an ISD input (version 15) gets no ISD section.
                if (project.HasISDInput() || (project.MasterId == 4 && project.FeatureID >= 2))
                {
                    WriteSectionIsdInputs();
                }

                WriteSectionExecutionOrder();

                WriteSectionFunctionalPages();

                WriteSectionDiagnostics();

                // Closes the root element opened at the start.
                _XMLWriter.WriteEndElement();

                // Flushes the buffered XML into memoryStream; returning before this could hand
                // back a stream missing the end of the document.
                _XMLWriter.Close();

                // The fields are cleared only on success; after an exception they keep the last
                // project and writer until the next call replaces them.
                _Project = null;

                _XMLWriter = null;

                return memoryStream;
            }
            catch (Exception exception)
            {
                // Every failure is wrapped here, whether from the argument check, the XmlWriter, a
                // null lookup or an unsupported property type, with the original exception passed
                // in.
                throw new XmlWriteException(exception);
            }
        }

        /// <summary>
        /// All attribute output goes through here. A null or empty name or a null value throws
        /// instead of writing, so callers that may hold missing text substitute an empty string, as
        /// the TextString case does. The null-writer check makes any call outside WriteToStream
        /// fail with a plain Exception.
        /// </summary>
        private void WriteAttributeAsText(String attributeID, String attributeValue)
        {
            if (attributeID == null)
                throw new ArgumentNullException("attributeID");

            if (attributeID.Length <= 0)
                throw new ArgumentException("empty attributeID");

            if (attributeValue == null)
                throw new ArgumentNullException("attributeValue");

            if (_XMLWriter == null)
                throw new Exception("XMLWriter was null");

            _XMLWriter.WriteAttributeString(attributeID, attributeValue);
        }

        private void WriteAttributeAsBoolean(String attributeID, bool attributeValue)
        {
            // The text form comes from BooleanTypes.ToText, so a reader has to use the same
            // mapping to get the flag back.
            WriteAttributeAsText(attributeID, BooleanTypes.ToText(attributeValue));
        }

        private void WriteAttributeAsInt32(String attributeID, Int32 attributeValue)
        {
            WriteAttributeAsText(attributeID, attributeValue.ToString());
        }

        private void WriteAttributeAsTimeSpan(String attributeID, TimeSpan attributeValue)
        {
            // The text layout is decided by the TimeToTextMsec extension; every TimeSpan attribute
            // in the document goes through this helper.
            WriteAttributeAsText(attributeID, attributeValue.TimeToTextMsec());
        }

        /// <summary>
        /// Decides whether a property may appear in the document for the current version and
        /// project. It reads _Project and ConfigDocumentVersion, so it only gives an answer during
        /// WriteToStream. Types not listed here are allowed for every version.
        /// </summary>
        public bool PropertyIsSupportedForDocVersion(Property.Base property)
        {
            switch (property.Type)
            {
                // These types appear only from version 15. For example MasterId 2 with FeatureID 1
                // gives version 14, so a Profinet enable or a network timeout on such a project is
                // left out without any error.
                case PropertyType.BOOLEAN_PROFINET_ENABLED:
                case PropertyType.SELECTION_VIRTUAL_INPUT_BITINDEX:
                case PropertyType.SELECTION_VIRTUAL_RESET_BITINDEX:
                case PropertyType.SELECTION_PROFINET_LOCATION:
                case PropertyType.ACTUATION_CODE:
                case PropertyType.NETWORK_TIMEOUT:
                    return ConfigDocumentVersion >= 15;

                case PropertyType.BOOLEAN_ETHERCAT_ENABLED:
                    // EtherCAT enable is never written for MasterId 4, even though it counts as
                    // a version 17 property for other models.
                    return (_Project.MasterId != 4 && ConfigDocumentVersion >= 17);

                // The EtherCAT location is gated only by whether EtherCAT was added to the
                // project, not by the document version.
                case PropertyType.SELECTION_ETHERCAT_LOCATION:
                    return _Project.IsEthercatAdded;

                default:
                    return true;
            }
        }

        /// <summary>
        /// Writes one Property element for a property, with its attributes and any child elements.
        /// Is24VoltageModel only affects the VOLTAGE_RANGE case. The switch must cover every type that
        /// can reach this point. Any other type throws after the Property element has already been
        /// opened.
        /// </summary>
        private void WriteElementProperty(Property.Base property, bool Is24VoltageModel = false)
        {
            // Null is rejected before any element is opened, so this failure leaves no
            // half-written Property element.
            if (property == null)
                throw new ArgumentNullException("property");

            // Filtered properties return before the start element, so nothing at all is written
            // for them.
            if (!PropertyIsSupportedForDocVersion(property))
                return;


            // A missing flashing-rate property therefore means NONE to a reader. The cast relies
            // on a property of this type being a FlashingRate object.
            if (property.Type == PropertyType.ENUMERATION_FLASHING_RATE && ((Property.Enumerations.FlashingRate)property).Value == FlashingRateType.NONE)    // Dont include if value is off
                return;

            // Only the reset class is written. A missing INPUT_CLASS property therefore stands for
            // the regular class.
            if (property.Type == PropertyType.ENUMERATION_INPUT_CLASS && ((Property.Enumerations.InputClass)property).Value != InputClassType.RESET)    // Only include if value is reset
                return;

            // Opened here and closed at the end of the method. Every case writes its attributes
            // before any child element, since XmlWriter rejects attributes once content has begun.
            _XMLWriter.WriteStartElement(ELEMENT_ID_PROPERTY);

            WriteAttributeAsText("Type", PropertyTypes.ToText(property.Type));

            switch (property.Type)
            {
                // A null string is written as an empty Value because WriteAttributeAsText throws
                // on null, so a reader cannot tell null from empty.
                case PropertyType.TEXT_STRING_AUTHOR:
                case PropertyType.TEXT_STRING_CONFIGURATION_NAME:
                case PropertyType.TEXT_STRING_NAME:
                case PropertyType.TEXT_STRING_NOTE:
                case PropertyType.TEXT_STRING_PROJECT_NAME:
                    {
                        var value = property as Property.TextString;

                        if (value.Value != null)
                        {
                            WriteAttributeAsText("Value", value.Value);
                        }
                        else
                        {
                            WriteAttributeAsText("Value", "");
                        }
                    }
                    break;

                // Writes the circuit type and the terminal count, then one Terminal child per
                // terminal with its PinID, in list order; two terminals give TerminalCount 2 and
                // two Terminal children.
                case PropertyType.CIRCUIT:
                    {
                        var value = property as Circuit;

                        WriteAttributeAsText("CircuitType", XMLConfiguration.CircuitTypes.ToText(value.CircuitValue.Type));

                        WriteAttributeAsInt32("TerminalCount", value.TerminalsValue.Count);

                        for (int i = 0; i < value.TerminalsValue.Count; i++)
                        {
                            _XMLWriter.WriteStartElement(ELEMENT_ID_TERMINAL);

                            WriteAttributeAsText("Value", value.TerminalsValue[i].PinID);

                            _XMLWriter.WriteEndElement();
                        }
                    }
                    break;

                // Count drives the loop, so Sensors must hold at least Count entries or indexing
                // throws. Each sensor becomes a child with its name and its node type text.
                case PropertyType.ISD_CHANNEL:
                    {
                        var value = property as Property.ISDChannel;

                        WriteAttributeAsInt32("Index", value.Index);

                        WriteAttributeAsInt32("Count", value.Count);

                        for (int i = 0; i < value.Count; i++)
                        {
                            _XMLWriter.WriteStartElement(ELEMENT_ID_ISD_SENSOR);

                            WriteAttributeAsText("Name", value.Sensors[i].Name);

                            WriteAttributeAsText("Type", XMLConfiguration.IsdNodeTypes.ToText(value.Sensors[i].Type));

                            _XMLWriter.WriteEndElement();
                        }
                    }
                    break;

                // Listed apart from the boolean group below but written the same way, as a single
                // Value.
                case PropertyType.BOOLEAN_ENABLE_STARTUP_TEST:
                    WriteAttributeAsBoolean("Value", (property as Property.Boolean).Value);
                    break;

                // All plain boolean flags share one Value attribute. Some of them, such as the
                // Profinet and EtherCAT enables, are first filtered by
                // PropertyIsSupportedForDocVersion.
                case PropertyType.BOOLEAN_HAS_DISPLAY:
                case PropertyType.BOOLEAN_HAS_ETHERNET:
                case PropertyType.BOOLEAN_HAS_ANALOG_INPUT:
                case PropertyType.BOOLEAN_INPUT_ACTIVE_LOCKOUT:
                case PropertyType.BOOLEAN_IS_EXPANDABLE:
                case PropertyType.BOOLEAN_MONITORED_RESET:
                case PropertyType.BOOLEAN_PROFINET_ENABLED:
                case PropertyType.BOOLEAN_MANUAL_UPSTROKE_SETTING:
                case PropertyType.BOOLEAN_HAS_CLOSED_LOOP_OUTPUT_CONTROL:
                case PropertyType.BOOLEAN_IS_SINGLE_SIGNAL_INITIATION:
                case PropertyType.BOOLEAN_IS_PRESS_DUAL_PRESSURE:
                case PropertyType.BOOLEAN_IS24VOLTAGEMODEL:
                case PropertyType.BOOLEAN_HAS_ISD:
                case PropertyType.BOOLEAN_DISABLETESTPULSE:
                case PropertyType.BOOLEAN_ETHERCAT_ENABLED:
                    {
                        var value = property as Property.Boolean;

                        WriteAttributeAsBoolean("Value", value.Value);
                    }
                    break;

                // Date and time are split into six integer attributes. Fractions of a second are
                // not written, so reading the document back keeps only whole seconds.
                case PropertyType.CREATION_DATE:
                    {
                        var value = property as Property.CreationDate;

                        WriteAttributeAsInt32("Year", value.Value.Year);

                        WriteAttributeAsInt32("Month", value.Value.Month);

                        WriteAttributeAsInt32("Day", value.Value.Day);

                        WriteAttributeAsInt32("Hour", value.Value.Hour);

                        WriteAttributeAsInt32("Minute", value.Value.Minute);

                        WriteAttributeAsInt32("Second", value.Value.Second);
                    }
                    break;

                // Same six-attribute layout as CREATION_DATE.
                case PropertyType.PROJECT_DATE:
                    {
                        var value = property as ProjectDate;

                        WriteAttributeAsInt32("Year", value.Value.Year);

                        WriteAttributeAsInt32("Month", value.Value.Month);

                        WriteAttributeAsInt32("Day", value.Value.Day);

                        WriteAttributeAsInt32("Hour", value.Value.Hour);

                        WriteAttributeAsInt32("Minute", value.Value.Minute);

                        WriteAttributeAsInt32("Second", value.Value.Second);
                    }
                    break;

                // Each of these limits is a single duration in Value.
                case PropertyType.TIME_LIMIT_BYPASS:
                case PropertyType.TIME_LIMIT_DEBOUNCE_CLOSED_OPEN:
                case PropertyType.TIME_LIMIT_DEBOUNCE_OPEN_CLOSED:
                case PropertyType.TIME_LIMIT_MAXIMUM_ENABLING:
                    {
                        var value = property as Property.TimeLimit;

                        WriteAttributeAsTimeSpan("Value", value.Value);
                    }
                    break;

                case PropertyType.TIME_LIMIT_MUTING_END_DELAY:
                    {
                        var value = property as TimeLimit;

                        WriteAttributeAsTimeSpan("Value", value.Value);
                    }
                    break;

                // The muting limit carries both a duration and the Infinite flag; Value is written
                // even when Infinite is true.
                case PropertyType.TIME_LIMIT_MUTING:
                    {
                        var value = property as Property.TimeLimits.Muting;

                        WriteAttributeAsTimeSpan("Value", value.Value);

                        WriteAttributeAsBoolean("Infinite", value.IsInfinite);
                    }
                    break;

                case PropertyType.TIME_LIMIT_INCH_PERIOD:
                    {
                        var value = property as Property.TimeLimits.InchPeriod;

                        WriteAttributeAsTimeSpan("Value", value.Value);
                    }
                    break;

                case PropertyType.TIME_LIMIT_INCH_DUTY_CYCLE:
                    {
                        var value = property as Property.TimeLimits.InchDutyCycle;

                        WriteAttributeAsTimeSpan("Value", value.Value);
                    }
                    break;

                // Both the Enabled flag and the duration are written, so a disabled timeout still
                // keeps its configured time in the document.
                case PropertyType.NETWORK_TIMEOUT:
                    {
                        var value = property as Property.NetworkTimeout;

                        WriteAttributeAsBoolean("Enabled", value.Enabled);

                        WriteAttributeAsTimeSpan("Value", value.Value);
                    }
                    break;

                // Enumerations are written as text through the matching XMLConfiguration mapping
                // table for each type, not as numbers.
                case PropertyType.ENUMERATION_BYPASS_OVERRIDE_MODE:
                    {
                        var value = property as Property.ChoiceList<BypassOverrideModeType>;

                        WriteAttributeAsText("Value", XMLConfiguration.BypassOverrideModeTypes.ToText(value.Value));
                    }
                    break;

                case PropertyType.ENUMERATION_MUTING_MODE:
                    {
                        var value = property as Property.ChoiceList<MutingModeType>;

                        WriteAttributeAsText("Value", XMLConfiguration.MutingModeTypes.ToText(value.Value));
                    }
                    break;

                case PropertyType.ENUMERATION_OUTPUT_CONTROL:
                    {
                        var value = property as Property.ChoiceList<OutputControlType>;

                        WriteAttributeAsText("Value", XMLConfiguration.OutputControlTypes.ToText(value.Value));
                    }
                    break;

                case PropertyType.ENUMERATION_POWER_UP_MODE:
                    {
                        var value = property as Property.ChoiceList<PowerUpType>;

                        WriteAttributeAsText("Value", XMLConfiguration.PowerUpTypes.ToText(value.Value));
                    }
                    break;

                case PropertyType.ENUMERATION_SIMULTANEITY:
                    {
                        var value = property as Property.ChoiceList<SimultaneityType>;

                        WriteAttributeAsText("Value", XMLConfiguration.SimulteneityTypes.ToText(value.Value));
                    }
                    break;

                case PropertyType.ENUMERATION_SIGNAL_CONVENTION:
                    {
                        var value = property as Property.Enumerations.SignalConvention;

                        WriteAttributeAsText("Value", XMLConfiguration.SignalConventionTypes.ToText(value.Value));
                    }
                    break;

                case PropertyType.ENUMERATION_FLASHING_RATE:
                    {
                        var value = property as Property.Enumerations.FlashingRate;

                        WriteAttributeAsText("Value", XMLConfiguration.FlashingRateTypes.ToText(value.Value));
                    }
                    break;

                case PropertyType.ENUMERATION_INPUT_CLASS:
                    {
                        var value = property as Property.Enumerations.InputClass;

                        WriteAttributeAsText("Value", XMLConfiguration.InputClassTypes.ToText(value.Value));
                    }
                    break;

                // Addresses are written from their Text forms. ControllerName must not be null,
                // because WriteAttributeAsText throws on a null value.
                case PropertyType.ETHERNET_SETTINGS:
                    {
                        var value = property as Property.EthernetSettings;

                        WriteAttributeAsBoolean("EthernetEnabled", value.EthernetEnabled);

                        WriteAttributeAsText("IPAddress", value.IPAddress.Text);

                        WriteAttributeAsText("SubnetMask", value.SubnetMask.Text);

                        WriteAttributeAsText("GatewayAddress", value.GatewayAddress.Text);

                        WriteAttributeAsText("LinkOption", LinkOptionTypes.ToText(value.LinkOption));

                        WriteAttributeAsBoolean("IsQuickSetIPSet", value.QuickSetIPFlag);

                        WriteAttributeAsText("ControllerName", value.ControllerName);

                        WriteAttributeAsBoolean("CveEnabled", value.CveEnabled);

                        WriteAttributeAsBoolean("LveEnabled", value.LveEnabled);
                    }
                    break;

                case PropertyType.MODBUS_SETTINGS:
                    {
                        var value = property as Property.ModbusSettings;

                        WriteAttributeAsBoolean("SwapCharacterBytes", value.SwapCharacterBytes);

                        WriteAttributeAsText("NumericalFormat32Bit", NumericalFormat32BitTypes.ToText(value.NumericalFormat32Bit));
                    }
                    break;

                // Same two attributes as MODBUS_SETTINGS plus the string length type.
                case PropertyType.EIP_PCCC_SETTINGS:
                    {
                        var value = property as Property.EIPPCCCSettings;

                        WriteAttributeAsBoolean("SwapCharacterBytes", value.SwapCharacterBytes);

                        WriteAttributeAsText("NumericalFormat32Bit", NumericalFormat32BitTypes.ToText(value.NumericalFormat32Bit));

                        WriteAttributeAsText("StringLengthType", StringLengthTypes.ToText(value.StringLengthType));
                    }
                    break;

                // The delay type, delay time and both off-delay options are written together,
                // whatever the delay type is.
                case PropertyType.SAFETY_OUTPUT_DELAY:
                    {
                        var value = property as Property.Enumerations.SafetyOutputDelay;

                        WriteAttributeAsText("DelayType", OutputDelayTypes.ToText(value.DelayType));

                        WriteAttributeAsTimeSpan("DelayTime", value.DelayValue);

                        WriteAttributeAsText("OffDelayCancelType", OffDelayCancelTypes.ToText(value.OffDelayCancelType));

                        WriteAttributeAsText("OffDelayEndLogicType", OffDelayEndLogicTypes.ToText(value.OffDelayEndLogicType));
                    }
                    break;

                // Mode, delay time and cancel type of the one-shot are always written together.
                case PropertyType.ENUMERATION_ONESHOT_MODE:
                    {
                        var value = property as Property.Enumerations.OneShotMode;

                        WriteAttributeAsText("OneShotType", OneShotTypes.ToText(value.OneShotModeType));

                        WriteAttributeAsTimeSpan("DelayTime", value.DelayValue);

                        WriteAttributeAsText("OneShotCancelType", OneShotCancelTypes.ToText(value.OneShotCancelTypeValue));
                    }
                    break;

                // The module is identified by its slot number, the same value the element sections
                // write as Module and the add-on list writes as Slot.
                case PropertyType.SELECTION_MODULE:
                    {
                        var value = property as Property.Selections.Module;

                        WriteAttributeAsInt32("Value", value.Value.SlotNumber);
                    }
                    break;

                // Count, then one Entry child per selected reset option in list order, each mapped
                // to text.
                case PropertyType.SELECTION_RESET_OPTIONS:
                    {
                        var value = property as Property.Selections.ResetOptions;

                        WriteAttributeAsInt32("Count", value.Value.Count);

                        for (int i = 0; i < value.Value.Count; i++)
                        {
                            _XMLWriter.WriteStartElement(ELEMENT_ID_ENTRY);

                            WriteAttributeAsText("Value", XMLConfiguration.ManualResetOptionTypes.ToText(value.Value[i]));

                            _XMLWriter.WriteEndElement();
                        }
                    }
                    break;

                // References to other elements are written as the target's name plus its bit
                // index, so a reader can resolve them either way. The selected element must be
                // non-null, since its name is read directly.
                case PropertyType.SELECTION_SAFETY_OUTPUT:
                    {
                        var value = property as Property.Selections.SafetyOutput;

                        WriteAttributeAsText("Value", value.Value.Properties.Name.Value);

                        WriteAttributeAsInt32("BitIndex", _Project.BitIndexes.GetBitIndexViaElement(value.Value));
                    }
                    break;

                case PropertyType.SELECTION_FUNCTION_BLOCK:
                    {
                        var value = property as Property.Selections.FunctionBlock;

                        WriteAttributeAsText("Value", value.Value.Properties.Name.Value);

                        WriteAttributeAsInt32("BitIndex", _Project.BitIndexes.GetBitIndexViaElement(value.Value));
                    }
                    break;

                case PropertyType.SELECTION_PRESS_FUNCTION_BLOCK:
                    {
                        var value = property as Property.Selections.PressFunctionBlock;

                        WriteAttributeAsText("Value", value.Value.Properties.Name.Value);

                        WriteAttributeAsInt32("BitIndex", _Project.BitIndexes.GetBitIndexViaElement(value.Value));
                    }
                    break;

                // Group is the enumeration's integer value, not its text, followed by the index
                // within that group.
                case PropertyType.SELECTION_ETHERCAT_LOCATION:
                    {
                        var value = property as Property.Selections.EthercatLocation;

                        WriteAttributeAsInt32("Group", (int)value.Group);
                        WriteAttributeAsInt32("Index", value.Index);
                    }
                    break;

                case PropertyType.SELECTION_PROFINET_LOCATION:
                    {
                        var value = property as Property.Selections.ProfinetLocation;

                        WriteAttributeAsInt32("Group", (int)value.Group);
                        WriteAttributeAsInt32("Index", value.Index);
                    }
                    break;

                // This link is optional: when no safety output is selected, the placeholder
                // NotUsed and bit index 0 are written.
                case PropertyType.SELECTION_LINK_TO_SAFETY_OUTPUT:
                    {
                        var value = property as Property.Selections.LinkToSafetyOutput;

                        if (value.Value != null)
                        {
                            WriteAttributeAsText("Value", value.Value.Properties.Name.Value);

                            WriteAttributeAsInt32("BitIndex", _Project.BitIndexes.GetBitIndexViaElement(value.Value));
                        }
                        else
                        {
                            WriteAttributeAsText("Value", "NotUsed");

                            WriteAttributeAsInt32("BitIndex", 0);
                        }
                    }
                    break;

                case PropertyType.SELECTION_INPUT:
                    {
                        var value = property as Property.Selections.Input;

                        WriteAttributeAsText("Value", value.Value.Properties.Name.Value);

                        WriteAttributeAsInt32("BitIndex", _Project.BitIndexes.GetBitIndexViaElement(value.Value));
                    }
                    break;

                // The bit index lookup passes the selected input as AsElementBase, unlike the
                // other selections, which pass the value directly.
                case PropertyType.SELECTION_MANUAL_RESET_INPUT:
                    {
                        var value = property as Property.Selections.ManualResetInput;

                        WriteAttributeAsText("Value", value.Value.Properties.Name.Value);

                        WriteAttributeAsInt32("BitIndex", _Project.BitIndexes.GetBitIndexViaElement(value.Value.AsElementBase));
                    }
                    break;

                case PropertyType.SELECTION_MUTING_BLOCK:
                    {
                        var value = property as Property.Selections.MutingBlock;

                        WriteAttributeAsText("Value", value.Value.Properties.Name.Value);

                        WriteAttributeAsInt32("BitIndex", _Project.BitIndexes.GetBitIndexViaElement(value.Value));
                    }
                    break;

                case PropertyType.SELECTION_BYPASS_BLOCK:
                    {
                        var value = property as Property.Selections.BypassBlock;

                        WriteAttributeAsText("Value", value.Value.Properties.Name.Value);

                        WriteAttributeAsInt32("BitIndex", _Project.BitIndexes.GetBitIndexViaElement(value.Value));
                    }
                    break;
                // The virtual status output number and the virtual input and reset bit indexes are
                // stored integers and are written without any lookup.
                case PropertyType.SELECTION_VIRTUAL_STATUS_OUTPUT_NUMBER:
                    {
                        var vso = property as Property.Selections.VirtualStatusOutputNumber;

                        WriteAttributeAsInt32("Value", vso.Value);
                    }
                    break;
                case PropertyType.SELECTION_VIRTUAL_INPUT_BITINDEX:
                    {
                        var vi = property as Property.Selections.VirtualInputBitIndex;

                        WriteAttributeAsInt32("Value", vi.Value);
                    }
                    break;
                case PropertyType.SELECTION_VIRTUAL_RESET_BITINDEX:
                    {
                        var vr = property as Property.Selections.VirtualResetBitIndex;

                        WriteAttributeAsInt32("Value", vr.Value);
                    }
                    break;

                // All input node types share one layout: Count holds only connected sources,
                // EnabledSources all enabled ones, and one Node child follows per enabled source.
                // Example: three enabled sources with the middle one unconnected give Count 2,
                // EnabledSources 3, and children with SourceIndex 0, 1 and 2.
                case PropertyType.NODE_INPUT_PRIMARY:
                case PropertyType.NODE_INPUT_THC:
                case PropertyType.NODE_INPUT_MUTE_PAIR_1:
                case PropertyType.NODE_INPUT_MUTE_PAIR_2:
                case PropertyType.NODE_INPUT_MUTE_ENABLE:
                case PropertyType.NODE_INPUT_BYPASS:
                case PropertyType.NODE_INPUT_ESRP:
                case PropertyType.NODE_INPUT_ENABLING_DEVICE:
                case PropertyType.NODE_INPUT_SET:
                case PropertyType.NODE_INPUT_RESET:
                case PropertyType.NODE_INPUT_RESET_ENABLE:
                case PropertyType.NODE_INPUT_JOG:
                case PropertyType.NODE_INPUT_AVM:
                case PropertyType.NODE_INPUT_EDM:
                case PropertyType.NODE_INPUT_CANCEL_DELAY:
                case PropertyType.NODE_INPUT_LATCH_RESET:
                case PropertyType.NODE_INPUT_FAULT_RESET:
                case PropertyType.NODE_INPUT_PRESS_CONTROL_TOS:
                case PropertyType.NODE_INPUT_PRESS_CONTROL_BOS:
                case PropertyType.NODE_INPUT_PRESS_CONTROL_MODE:
                case PropertyType.NODE_INPUT_MODE_RUN:
                case PropertyType.NODE_INPUT_MODE_INCH_UP:
                case PropertyType.NODE_INPUT_MODE_INCH_DOWN:
                case PropertyType.NODE_INPUT_PRESS_CONTROL_INPUTS:
                case PropertyType.NODE_INPUT_PRESS_CONTROL_PIP:
                case PropertyType.NODE_INPUT_PRESS_CONTROL_SQS:
                case PropertyType.NODE_INPUT_PRESS_CONTROL_MUTSAFETY:
                case PropertyType.NODE_INPUT_PRESS_CONTROL_FOOTPEDAL:
                case PropertyType.NODE_INPUT_PRESS_CONTROL_PRESSURE:
                case PropertyType.NODE_INPUT_PRESS_CONTROL_MUTE_SENSOR:
                    {
                        var inputNode = property as Property.InputNode;

                        WriteAttributeAsInt32("Count", inputNode.ConnectedSourcesCount);

                        WriteAttributeAsInt32("EnabledSources", inputNode.EnabledSourcesCount);

                        // Visibility, Polarity and Mutability are written only when the node can
                        // collapse, invert or mute, so a reader treats their absence as the
                        // capability being off.
                        if (inputNode.IsCollapsible)
                        {
                            WriteAttributeAsText("Visibility", XMLConfiguration.NodeVisibilityTypes.ToText(inputNode.Visibility));
                        }

                        // Counts every enabled source, connected or not, so SourceIndex is a
                        // slot's position among the enabled sources.
                        int sourceIndex = 0;

                        foreach (var source in inputNode.EnabledSources)
                        {
                            if (source.IsConnected)
                            {
                                // An ownerless source node throws, which ends the whole write
                                // through the wrapper in WriteToStream.
                                if (source.Node.Owner is null)
                                {
                                    throw new Exception("Null node owner detected");
                                }

                                _XMLWriter.WriteStartElement(ELEMENT_ID_NODE);

                                WriteAttributeAsText("Value", source.Node.Owner.Name.Value);

                                WriteAttributeAsText("Type", PropertyTypes.ToText(source.Node.Type));

                                // Value holds the owner's name, while the bit index is looked up
                                // for the owner's Parent element.
                                WriteAttributeAsInt32("BitIndex", _Project.BitIndexes.GetBitIndexViaElement(source.Node.Owner.Parent));

                                WriteAttributeAsInt32("SourceIndex", sourceIndex);

                                if (inputNode.IsInvertible)
                                {
                                    WriteAttributeAsText("Polarity", XMLConfiguration.NodePolarityTypes.ToText(source.Polarity));
                                }

                                if (inputNode.IsMutable)
                                {
                                    WriteAttributeAsText("Mutability", XMLConfiguration.NodeMutabilityTypes.ToText(source.Mutability));
                                }

                                // AVM sources also carry their monitoring time limit, in both the
                                // connected and the unconnected branch.
                                if (source is InputNodeAVM.AVMSource avmsrc)
                                {
                                    WriteAttributeAsTimeSpan("MonitoringTimeLimit", avmsrc.MonitoringTimeLimit);
                                }

                                _XMLWriter.WriteEndElement();
                            }
                            else
                            {
                                // Unconnected slot: empty Value and Type and bit index 1 mark it
                                // as unused while it keeps its SourceIndex, polarity, mutability
                                // and AVM time.
                                _XMLWriter.WriteStartElement(ELEMENT_ID_NODE);

                                WriteAttributeAsText("Value", String.Empty);

                                WriteAttributeAsText("Type", "");

                                WriteAttributeAsInt32("BitIndex", 1);

                                WriteAttributeAsInt32("SourceIndex", sourceIndex);

                                if (inputNode.IsInvertible)
                                {
                                    WriteAttributeAsText("Polarity", XMLConfiguration.NodePolarityTypes.ToText(source.Polarity));
                                }

                                if (inputNode.IsMutable)
                                {
                                    WriteAttributeAsText("Mutability", XMLConfiguration.NodeMutabilityTypes.ToText(source.Mutability));
                                }

                                if (source is InputNodeAVM.AVMSource avmsrc)
                                {
                                    WriteAttributeAsTimeSpan("MonitoringTimeLimit", avmsrc.MonitoringTimeLimit);
                                }

                                _XMLWriter.WriteEndElement();
                            }

                            // Increments in both branches, so indexes stay contiguous across
                            // connected and unconnected slots.
                            sourceIndex++;
                        }
                    }
                    break;

                // Output nodes write only how many destinations they have plus optional visibility
                // and polarity. The links themselves appear as Node children of the receiving
                // input nodes.
                case PropertyType.NODE_OUTPUT_PRIMARY:
                case PropertyType.NODE_OUTPUT_SECONDARY:
                case PropertyType.NODE_OUTPUT_UP:
                case PropertyType.NODE_OUTPUT_DOWN:
                case PropertyType.NODE_OUTPUT_HIGH:
                case PropertyType.NODE_OUTPUT_LOW:
                    {
                        var outputNode = property as Property.OutputNode;

                        WriteAttributeAsInt32("Count", outputNode.Destinations.Count);

                        if (outputNode.IsCollapsible)
                        {
                            WriteAttributeAsText("Visibility", XMLConfiguration.NodeVisibilityTypes.ToText(outputNode.Visibility));
                        }

                        if (outputNode.IsInvertible)
                        {
                            WriteAttributeAsText("Polarity", XMLConfiguration.NodePolarityTypes.ToText(outputNode.Polarity));
                        }
                    }
                    break;

                // Page is the page's index in FunctionalPages, the same number
                // WriteSectionFunctionalPages writes as Number, followed by the grid row and
                // column.
                case PropertyType.LOCATION_MASTER:
                    {
                        var value = property as Property.Locations.Master;

                        int pageIndex = 0;

                        pageIndex = _Project.FunctionalPages.IndexOf(value.Value.Page);

                        WriteAttributeAsInt32("Page", pageIndex);

                        WriteAttributeAsInt32("Row", value.Value.Row);

                        WriteAttributeAsInt32("Column", value.Value.Column);
                    }
                    break;

                case PropertyType.BOOLEAN_MUTE_ON_POWER_UP:
                    {
                        var value = property as Property.Boolean;

                        WriteAttributeAsBoolean("Value", value.Value);
                    }
                    break;

                // The range is read from the owner's VoltageRange, not from this property object.
                // For a 24 V model the values are scaled by 100 and truncated, so 24.5 becomes
                // 2450; otherwise the BUS_MONITOR_VOLTAGE_CONVERTER_VER_2 factor is used. Only
                // WriteSectionInputs passes the flag; other sections pass the default false.
                case PropertyType.VOLTAGE_RANGE:
                    if (Is24VoltageModel)
                    {
                        WriteAttributeAsInt32("LowerValue", (int)(property.Owner.VoltageRange.Value.LowerValue * 100));

                        WriteAttributeAsInt32("UpperValue", (int)(property.Owner.VoltageRange.Value.UpperValue * 100));
                    }
                    else
                    {
                        WriteAttributeAsInt32("LowerValue", (int)(property.Owner.VoltageRange.Value.LowerValue * Constants.BUS_MONITOR_VOLTAGE_CONVERTER_VER_2));

                        WriteAttributeAsInt32("UpperValue", (int)(property.Owner.VoltageRange.Value.UpperValue * Constants.BUS_MONITOR_VOLTAGE_CONVERTER_VER_2));
                    }
                    break;

                case PropertyType.ACTUATION_CODE:
                    WriteAttributeAsInt32("Value", ((ActuationCode)property).Value);
                    break;

                // EventCount, then one Event child per entry with its id, name and the three C
                // values converted to integers by Convert.ToInt32.
                case PropertyType.PRESS_CONTROL_COLOR_CONFIG:
                    {
                        List<PressControl3ColorEvent> pressControlColorConfig = (property as PressControlColorConfig).Value;

                        WriteAttributeAsInt32("EventCount", pressControlColorConfig.Count);

                        foreach (PressControl3ColorEvent item in pressControlColorConfig)
                        {
                            _XMLWriter.WriteStartElement(ELEMENT_ID_EVENT);

                            WriteAttributeAsInt32("Id", item.Id);

                            WriteAttributeAsText("Name", item.Name);

                            WriteAttributeAsInt32("C1Value", Convert.ToInt32(item.C1Value));

                            WriteAttributeAsInt32("C2Value", Convert.ToInt32(item.C2Value));

                            WriteAttributeAsInt32("C3Value", Convert.ToInt32(item.C3Value));

                            _XMLWriter.WriteEndElement();
                        }
                    }
                    break;

                // Each closed-loop output becomes a Node child; its BitIndex is the stored
                // SelectedAVMBit, not a lookup in BitIndexes.
                case PropertyType.CLOSED_LOOP_OUTPUTS:
                    {
                        var closedLoopOutputList = (property as ClosedLoopOutputs).Value;

                        WriteAttributeAsInt32("Count", closedLoopOutputList.Count);

                        foreach (var item in closedLoopOutputList)
                        {
                            _XMLWriter.WriteStartElement(ELEMENT_ID_NODE);

                            WriteAttributeAsText("Name", item.OutputNodeName);

                            WriteAttributeAsInt32("Id", item.OutputNodeIndex);

                            WriteAttributeAsText("Type", PropertyTypes.ToText(item.OutputNodeType));

                            WriteAttributeAsText("SelectedAVM", item.SelectedAVM);

                            WriteAttributeAsInt32("BitIndex", item.SelectedAVMBit);

                            _XMLWriter.WriteEndElement();
                        }
                    }
                    break;

                // Reference locations produce an empty Property element that only has Type; the
                // references themselves are written with the functional pages. The element
                // sections skip them before calling this method.
                case PropertyType.LOCATION_REFERENCES:
                    break;

                default:
                    // Reached with the Property element still open; the exception ends the write
                    // and WriteToStream wraps it.
                    throw new Exception("Unsupported property type detected in XMLHandler");
            }

            // Closes the Property element for every case that did not throw.
            _XMLWriter.WriteEndElement();
        }

        /// <summary>
        /// Project-wide settings, each passed through the same filter and writer as element
        /// properties.
        /// </summary>
        private void WriteSectionProject()
        {
            _XMLWriter.WriteStartElement(ELEMENT_ID_PROJECT);

            foreach (var project_property in _Project.ProjectProperties)
            {
                WriteElementProperty(project_property);
            }

            _XMLWriter.WriteEndElement();
        }

        /// <summary>
        /// Ethernet-level settings, written the same way as the project section.
        /// </summary>
        private void WriteSectionEthernet()
        {
            _XMLWriter.WriteStartElement(ELEMENT_ID_ETHERNET);

            foreach (var ethernet_property in _Project.EthernetProperties)
            {
                WriteElementProperty(ethernet_property);
            }

            _XMLWriter.WriteEndElement();
        }

        /// <summary>
        /// The controller section lists the properties of Modules[0]. The add-on list starts at
        /// index 1, so the project needs at least one module here.
        /// </summary>
        private void WriteSectionController()
        {
            var orderedInputs = _Project.InputsInModuleOrder;

            var orderedSafetyOutputs = _Project.SafetyOutputsInModuleOrder;

            var orderedStatusOutputs = _Project.StatusOutputsInModuleOrder;

            _XMLWriter.WriteStartElement(ELEMENT_ID_CONTROLLER);

            foreach (Property.Base controller_property in _Project.Modules[0].Properties)
            {
                WriteElementProperty(controller_property);
            }

            _XMLWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes the bit index layout: total size in bytes, where inputs, function blocks and
        /// safety outputs start, and the highest index. The diagnostics section walks indexes up to
        /// this same MaximumBitIndex.
        /// </summary>
        private void WriteSectionBitIndexer()
        {
            var orderedInputs = _Project.InputsInModuleOrder;

            var orderedSafetyOutputs = _Project.SafetyOutputsInModuleOrder;

            var orderedStatusOutputs = _Project.StatusOutputsInModuleOrder;

            _XMLWriter.WriteStartElement(ELEMENT_ID_BIT_INDEXER);

            WriteAttributeAsInt32("RequiredSizeBytes", _Project.BitIndexes.RequiredSizeBytes);

            WriteAttributeAsInt32("OffsetToInputs", _Project.BitIndexes.OffsetToInputs);

            WriteAttributeAsInt32("OffsetToFunctionBlocks", _Project.BitIndexes.OffsetToFunctionBlocks);

            WriteAttributeAsInt32("OffsetToSafetyOutputs", _Project.BitIndexes.OffsetToSafetyOutputs);

            WriteAttributeAsInt32("MaximumBitIndex", _Project.BitIndexes.MaximumBitIndex);

            _XMLWriter.WriteEndElement();
        }

        /// <summary>
        /// Lists every module after Modules[0]: three modules give Count 2 and entries for
        /// Modules[1] and Modules[2], each with its type text and slot.
        /// </summary>
        private void WriteSectionAddOnModules()
        {
            _XMLWriter.WriteStartElement(ELEMENT_ID_ADD_ON_MODULES);

            WriteAttributeAsInt32("Count", _Project.Modules.Count - 1);

            for (Int32 i = 1; i < _Project.Modules.Count; i++)
            {

                _XMLWriter.WriteStartElement(ELEMENT_ID_ENTRY);

                WriteAttributeAsText("Type", XMLConfiguration.ModuleTypes.ToText(_Project.Modules[i].ModuleType));

                WriteAttributeAsInt32("Slot", _Project.Modules[i].SlotNumber);

                _XMLWriter.WriteEndElement();
            }

            _XMLWriter.WriteEndElement();
        }

        private void WriteSectionInputs()
        {
            // The two OfType filters keep only items that are both physical elements and Input,
            // dropping anything else the ordered list holds.
            var inputs = _Project.InputsInModuleOrder.OfType<Element.IPhysicalElement>().OfType<Element.Input>().ToList();

            _XMLWriter.WriteStartElement(ELEMENT_ID_INPUTS);

            WriteAttributeAsInt32("Count", inputs.Count);

            // Declared outside the loop, so it changes only at a bus monitor input and keeps its
            // value for the inputs that follow it.
            var hasParentIs24VoltageModel = false;

            foreach (var input in inputs)
            {
                _XMLWriter.WriteStartElement(ELEMENT_ID_ENTRY);

                WriteAttributeAsText("Type", InputTypes.ToText(input.Type));

                // Module is the slot number of the input's parent module.
                WriteAttributeAsInt32("Module", (input as IPhysicalElement).ParentModule.SlotNumber);

                WriteAttributeAsInt32("BitIndex", _Project.BitIndexes.GetBitIndexViaElement(input));

                // Only a bus monitor input updates the flag, from its own Is24VoltageModel
                // property.
                if (input.Type == ElementType.SAFETY_INPUT_BUS_MONITOR)
                {
                    hasParentIs24VoltageModel = input.Properties.Is24VoltageModel.Value;
                }

                foreach (var input_property in input.Properties)
                {
                    // The same skip is made in the virtual input, safety output, function block
                    // and status output sections.
                    if (input_property.Type == PropertyType.LOCATION_REFERENCES)
                        continue;

                    // The flag is passed on so that the VOLTAGE_RANGE property picks its scaling.
                    WriteElementProperty(input_property, hasParentIs24VoltageModel);
                }

                _XMLWriter.WriteEndElement();
            }

            _XMLWriter.WriteEndElement();
        }

        /// <summary>
        /// Virtual non-safety inputs exist only from version 15. For MasterId 2 with FeatureID 1
        /// (version 14) nothing is written, not even an empty section element.
        /// </summary>
        private void WriteSectionVirtualNonSafetyInputs()
        {
            // sort by bit index to ease analysis of the XML file

            var inputs = _Project.VirtualNonSafetyInputs.OrderBy(input => _Project.BitIndexes.GetBitIndexViaElement(input.AsElementBase)).ToList();

            if (ConfigDocumentVersion <= 14)
                return;

            _XMLWriter.WriteStartElement(ELEMENT_ID_VIRTUAL_NON_SAFETY_INPUTS);

            WriteAttributeAsInt32("Count", inputs.Count);

            foreach (var input in inputs)
            {
                _XMLWriter.WriteStartElement(ELEMENT_ID_ENTRY);

                WriteAttributeAsText("Type", InputTypes.ToText(input.Type));

                WriteAttributeAsInt32("BitIndex", _Project.BitIndexes.GetBitIndexViaElement(input));

                foreach (var input_property in input.Properties)
                {
                    if (input_property.Type == PropertyType.LOCATION_REFERENCES)
                        continue;

                    WriteElementProperty(input_property);
                }

                _XMLWriter.WriteEndElement();
            }

            _XMLWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes the ISD settings as 0 or 1 integers. With AutoConfig on, Count is 0 and no
        /// entries follow even when ISDInputs is not empty; otherwise each input gives its channel
        /// index, node type and node name.
        /// </summary>
        private void WriteSectionIsdInputs()
        {
            var isdInputs = _Project.ISDInputs;

            // Version 16 is needed: MasterId 2 reaches it with FeatureID 5 or higher, MasterId 4
            // with FeatureID 2 or higher.
            if (ConfigDocumentVersion <= 15)
                return;

            _XMLWriter.WriteStartElement(ELEMENT_ID_ISD_INPUTS);

            // Example: AutoConfig on with four ISD inputs writes Count 0 and Auto 1 and no Entry
            // children.
            WriteAttributeAsInt32("Count", _Project.AutoConfig ? 0: isdInputs.Count);

            WriteAttributeAsInt32("Auto", _Project.AutoConfig ? 1 : 0);

            WriteAttributeAsInt32("Reversed", _Project.ReversedOrder ? 1 : 0);

            WriteAttributeAsInt32("PowerupAck", _Project.PowerupAck ? 1 : 0);

            if (!_Project.AutoConfig)
            {
                foreach (var isdInput in isdInputs)
                {
                    _XMLWriter.WriteStartElement(ELEMENT_ID_ENTRY);

                    WriteAttributeAsInt32("Index", isdInput.ChannelIndex);

                    // Type uses NodeType.ToString() rather than an XMLConfiguration mapping table
                    // like the other sections.
                    WriteAttributeAsText("Type", isdInput.NodeType.ToString());

                    WriteAttributeAsText("Name", isdInput.NodeName);

                    _XMLWriter.WriteEndElement();
                }
            }

            _XMLWriter.WriteEndElement();
        }

        /// <summary>
        /// Safety outputs in module order, each with type, slot, bit index, a derived Enabled flag
        /// and its properties.
        /// </summary>
        private void WriteSectionSafetyOutputs()
        {
            var orderedSafetyOutputs = _Project.SafetyOutputsInModuleOrder;

            _XMLWriter.WriteStartElement(ELEMENT_ID_SAFETY_OUTPUTS);

            WriteAttributeAsInt32("Count", orderedSafetyOutputs.Count);

            foreach (var safetyOutput in orderedSafetyOutputs)
            {
                _XMLWriter.WriteStartElement(ELEMENT_ID_ENTRY);

                WriteAttributeAsText("Type", SafetyOutputTypes.ToText(safetyOutput.Type));

                WriteAttributeAsInt32("Module", safetyOutput.ParentModule.SlotNumber);

                WriteAttributeAsInt32("BitIndex", _Project.BitIndexes.GetBitIndexViaElement(safetyOutput));

                // Enabled is derived, not stored: it is true when the primary input node has at
                // least one connected source.
                WriteAttributeAsBoolean("Enabled", safetyOutput.Properties.InputNodePrimary.ConnectedSources.Count > 0);

                foreach (var safetyOutput_property in safetyOutput.Properties)
                {
                    if (safetyOutput_property.Type == PropertyType.LOCATION_REFERENCES)
                        continue;

                    WriteElementProperty(safetyOutput_property);
                }

                _XMLWriter.WriteEndElement();
            }

            _XMLWriter.WriteEndElement();
        }

        /// <summary>
        /// Function blocks in FunctionBlocksOrder, each with type text, bit index and its
        /// properties.
        /// </summary>
        private void WriteSectionFunctionBlocks()
        {
            _XMLWriter.WriteStartElement(ELEMENT_ID_FUNCTION_BLOCKS);

            WriteAttributeAsInt32("Count", _Project.FunctionBlocksOrder.Count);

            foreach (var functionBlock in _Project.FunctionBlocksOrder)
            {
                _XMLWriter.WriteStartElement(ELEMENT_ID_ENTRY);

                WriteAttributeAsText("Type", XMLConfiguration.FunctionBlockTypes.ToText(functionBlock.Type));

                WriteAttributeAsInt32("BitIndex", _Project.BitIndexes.GetBitIndexViaElement(functionBlock));

                // A latch reset gets MutingBitIndex only when the first destination of its primary
                // output belongs to a muting block whose primary input's first connected source
                // comes from this same latch reset. Only index 0 is checked on both sides, so a
                // link through a later destination or source writes no attribute.
                if (functionBlock is FunctionBlock.LatchReset)
                {
                    var latchReset = functionBlock as FunctionBlock.LatchReset;

                    if (latchReset.Properties.OutputNodePrimary.Destinations.Count > 0)
                    {
                        var ownerX = latchReset.Properties.OutputNodePrimary.Destinations[0].Owner;

                        if (ownerX.Parent is FunctionBlock.Muting)
                        {
                            if (ownerX.InputNodePrimary.ConnectedSources.Count > 0)
                            {
                                if (ownerX.InputNodePrimary.ConnectedSources[0].Node.Owner.Parent == functionBlock)
                                {
                                    WriteAttributeAsInt32("MutingBitIndex", _Project.BitIndexes.GetBitIndexViaElement(ownerX.Parent));
                                }
                            }
                        }
                    }
                }

                foreach (var functionBlock_property in functionBlock.Properties)
                {
                    if (functionBlock_property.Type == PropertyType.LOCATION_REFERENCES)
                        continue;

                    WriteElementProperty(functionBlock_property);
                }

                _XMLWriter.WriteEndElement();
            }

            _XMLWriter.WriteEndElement();
        }

        /// <summary>
        /// Status outputs carry type and slot but no BitIndex attribute.
        /// </summary>
        private void WriteSectionStatusOutputs()
        {
            var orderedStatusOutputs = _Project.StatusOutputsInModuleOrder;

            _XMLWriter.WriteStartElement(ELEMENT_ID_STATUS_OUTPUTS);

            WriteAttributeAsInt32("Count", orderedStatusOutputs.Count);


            foreach (var statusOutput in orderedStatusOutputs)
            {
                _XMLWriter.WriteStartElement(ELEMENT_ID_ENTRY);

                WriteAttributeAsText("Type", XMLConfiguration.StatusOutputTypes.ToText(statusOutput.Type));

                WriteAttributeAsInt32("Module", statusOutput.ParentModule.SlotNumber);

                foreach (var statusOutput_property in statusOutput.Properties)
                {
                    if (statusOutput_property.Type == PropertyType.LOCATION_REFERENCES)
                        continue;

                    WriteElementProperty(statusOutput_property);
                }

                _XMLWriter.WriteEndElement();
            }

            _XMLWriter.WriteEndElement();
        }

        /// <summary>
        /// Count is taken from VirtualStatusOutputs while the entries come from the non-null slots
        /// of VirtualStatusAssignments, so the two match only when both hold the same outputs. Slot
        /// positions are not written.
        /// </summary>
        private void WriteSectionVirtualStatusOutputs()
        {
            _XMLWriter.WriteStartElement(ELEMENT_ID_VIRTUAL_STATUS_OUTPUTS);

            WriteAttributeAsInt32("Count", _Project.VirtualStatusOutputs.Count);

            for (int i = 0; i < Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUTS; i++)
            {
                // The loop reads every slot up to MAXIMUM_VIRTUAL_STATUS_OUTPUTS, so the
                // assignment list must have at least that many slots.
                var virt = _Project.VirtualStatusAssignments[i];

                if (virt != null)
                {
                    _XMLWriter.WriteStartElement(ELEMENT_ID_ENTRY);

                    WriteAttributeAsText("Type", XMLConfiguration.StatusOutputTypes.ToText(virt.Type));

                    foreach (var virt_property in virt.Properties)
                    {
                        WriteElementProperty(virt_property);
                    }

                    _XMLWriter.WriteEndElement();
                }
            }

            _XMLWriter.WriteEndElement();
        }

        /// <summary>
        /// Counts first because Count must be written before the first Entry child. Example: only
        /// slots 0 and 3 filled gives Count 2 and entries with Index 0 and 3.
        /// </summary>
        private void WriteSectionVirtualStatusOutputColumns()
        {
            int nActive = 0;

            for (int i = 0; i < Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUT_COLUMNS; i++)
            {
                if (_Project.VirtualStatusOutputColumns[i] != null)
                {
                    nActive++;
                }
            }

            _XMLWriter.WriteStartElement(ELEMENT_ID_VIRTUAL_STATUS_OUTPUT_COLUMNS);

            WriteAttributeAsInt32("Count", nActive);

            for (int i = 0; i < Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUT_COLUMNS; i++)
            {
                var column = _Project.VirtualStatusOutputColumns[i];

                if (column != null)
                {
                    _XMLWriter.WriteStartElement(ELEMENT_ID_ENTRY);

                    WriteAttributeAsInt32("Index", i);

                    WriteAttributeAsInt32("BitIndex", _Project.BitIndexes.GetBitIndexViaElement(column));

                    _XMLWriter.WriteEndElement();
                }
            }

            _XMLWriter.WriteEndElement();
        }

        /// <summary>
        /// Each execution group becomes a Group with its size and one Entry per element in group
        /// order, naming the element by bit index and FullName.
        /// </summary>
        private void WriteSectionExecutionOrder()
        {
            _XMLWriter.WriteStartElement(ELEMENT_ID_EXECUTION_GROUPS);

            WriteAttributeAsInt32("Count", _Project.ExecutionOrderGroups.Count);

            foreach (var executionOrderGroup in _Project.ExecutionOrderGroups)
            {
                _XMLWriter.WriteStartElement(ELEMENT_ID_GROUP);

                WriteAttributeAsInt32("Count", executionOrderGroup.Count);

                foreach (var executionOrderGroupEntry in executionOrderGroup)
                {
                    _XMLWriter.WriteStartElement(ELEMENT_ID_ENTRY);

                    WriteAttributeAsInt32("BitIndex", _Project.BitIndexes.GetBitIndexViaElement(executionOrderGroupEntry.Element));

                    WriteAttributeAsText("Name", executionOrderGroupEntry.Element.FullName);

                    _XMLWriter.WriteEndElement();
                }

                _XMLWriter.WriteEndElement();
            }

            _XMLWriter.WriteEndElement();
        }

        /// <summary>
        /// Each page is written with its list index as Number and its entry collection's size as
        /// Entries, followed by its occupied grid cells.
        /// </summary>
        private void WriteSectionFunctionalPages()
        {
            _XMLWriter.WriteStartElement(ELEMENT_ID_FUNCTIONAL_PAGES);

            WriteAttributeAsInt32("Count", _Project.FunctionalPages.Count);

            for (Int32 chkPageNum = 0; chkPageNum < _Project.FunctionalPages.Count; chkPageNum++)
            {
                Page functionalPage = _Project.FunctionalPages[chkPageNum];

                _XMLWriter.WriteStartElement(ELEMENT_ID_PAGE);

                WriteAttributeAsInt32("Number", chkPageNum);

                WriteAttributeAsInt32("Entries", functionalPage.Entries.Count);

                // Scans the whole grid row by row, so entries come out in row-major order; empty
                // cells are skipped.
                for (Int32 chkRow = 0; chkRow < Constants.FUNCTIONAL_DIAGRAM_ROWS; ++chkRow)
                {
                    for (Int32 chkColumn = 0; chkColumn < Constants.FUNCTIONAL_DIAGRAM_COLUMNS; ++chkColumn)
                    {
                        PageEntry pageEntry = functionalPage.GetEntry(chkRow, chkColumn);

                        if (pageEntry != null)
                        {
                            // A cell with an element is that element's master placement. A cell
                            // with only an output node is a reference to the element owning that
                            // node, written with the node type so a reader knows which output it
                            // shows.
                            if (pageEntry.Element != null)
                            {
                                var element = pageEntry.Element;

                                _XMLWriter.WriteStartElement(ELEMENT_ID_ENTRY);

                                WriteAttributeAsText("Type", "Master");

                                WriteAttributeAsInt32("Row", chkRow);

                                WriteAttributeAsInt32("Column", chkColumn);

                                WriteAttributeAsInt32("BitIndex", _Project.BitIndexes.GetBitIndexViaElement(pageEntry.Element));

                                WriteAttributeAsText("Value", element.Properties.Name.Value);

                                _XMLWriter.WriteEndElement();
                            }
                            else if (pageEntry.OutputNode != null)
                            {
                                var outputNode = pageEntry.OutputNode;

                                // Owner.Parent is the element behind the output node; its bit
                                // index and name identify the referenced element.
                                var owner = outputNode.Owner.Parent;

                                _XMLWriter.WriteStartElement(ELEMENT_ID_ENTRY);

                                WriteAttributeAsText("Type", "Reference");

                                WriteAttributeAsInt32("Row", chkRow);

                                WriteAttributeAsInt32("Column", chkColumn);

                                WriteAttributeAsInt32("BitIndex", _Project.BitIndexes.GetBitIndexViaElement(owner));

                                WriteAttributeAsText("Value", owner.Properties.Name.Value);

                                WriteAttributeAsText("NodeType", XMLConfiguration.OutputNodeTypes.ToText(outputNode.Type));

                                _XMLWriter.WriteEndElement();
                            }
                        }
                    }
                }

                _XMLWriter.WriteEndElement();
            }

            _XMLWriter.WriteEndElement();
        }

        /// <summary>
        /// Diagnostics holds a nested BitIndexer listing every occupied bit index from 0 through
        /// MaximumBitIndex inclusive with the element's name; indexes with no element produce
        /// nothing.
        /// </summary>
        private void WriteSectionDiagnostics()
        {
            _XMLWriter.WriteStartElement(ELEMENT_ID_DIAGNOSTIC);

            _XMLWriter.WriteStartElement(ELEMENT_ID_BIT_INDEXER);

            for (int chkBitIndex = 0; chkBitIndex <= _Project.BitIndexes.MaximumBitIndex; chkBitIndex++)
            {
                Element.Base element = _Project.BitIndexes.GetElementViaBitIndex(chkBitIndex);

                if (element != null)
                {
                    _XMLWriter.WriteStartElement(ELEMENT_ID_ENTRY);

                    WriteAttributeAsInt32("BitIndex", chkBitIndex);

                    WriteAttributeAsText("Name", element.Properties.Name.Value);

                    _XMLWriter.WriteEndElement();
                }
            }

            _XMLWriter.WriteEndElement();

            _XMLWriter.WriteEndElement();
        }

        /// <summary>
        /// Derived from the project: MasterId 2 gives 17 from FeatureID 6, 16 at 5, 15 at 2 to 4
        /// and 14 below; MasterId 4 gives 16 from FeatureID 2 and 15 below; any other MasterId
        /// gives 14. It reads _Project, so it only works during WriteToStream.
        /// </summary>
        public int ConfigDocumentVersion
        {
            get
            {
                if (_Project.MasterId == 2)
                {
                    if (_Project.FeatureID >= 6)
                    {
                        return 17;
                    }
                    else
                    {
                        if (_Project.FeatureID >= 5)
                        {
                            return 16;
                        }
                        else
                        {
                            if (_Project.FeatureID >= 2)
                            {
                                return 15;
                            }
                            else
                            {
                                return 14;
                            }
                        }
                    }
                }
                else if (_Project.MasterId == 4)
                {
                    if (_Project.FeatureID >= 2)
                    {
                        return 16;
                    }

                    return 15;
                }


                return 14;
            }
        }
    }
}
