/*
 * Builds a Project from an XML configuration held in a MemoryStream, in two passes over the same
 * stream. The first pass reads the header attributes and the project, controller and Ethernet
 * property sets, and then creates the project. It then adds modules, inputs, virtual inputs,
 * function blocks and safety outputs, registering each under the BitIndex given in the file, and
 * places functional-page references. The second pass rewinds the stream and, now that every
 * element can be found by bit index, wires input-node connections and safety-output links, then
 * adds status outputs, virtual status outputs, their columns and ISD inputs. All section readers
 * share the parser cursor, the project under construction and a location stack that prefixes every
 * read error with the path being read, so the calls in ReadFromStream must stay in document order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CALVAVO.Common;
using CALVAVO.Device;
using CALVAVO.Model.Element;
using CALVAVO.Model.Functional;
using CALVAVO.Model.FunctionBlock;
using CALVAVO.Model.Interfaces;
using CALVAVO.Model.NonSafetyInput;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Enumerations;
using CALVAVO.Model.Property.Selections;
using CALVAVO.Model.Resets;
using CALVAVO.Model.Terminals;
using CALVAVO.Model.VirtualNonSafetyInput;
using CALVAVO.Networking;
using Owner = CALVAVO.Model.Property.Owner;

namespace CALVAVO.Model.Services {
	/// <summary>
	/// Reads one configuration per ReadFromStream call. The parser, stream and project fields only
	/// carry meaning during that call and are set back to null on a normal return, so the same
	/// instance can be used for another read.
	/// </summary>
	public class XMLConfigurationReader : XMLConfiguration, IXMLConfigurationReader {
		/// <summary>
		/// The stream being read, held for the length of one ReadFromStream call and cleared when
		/// it returns.
		/// </summary>
		private MemoryStream _SourceStream = null;
		private XMLParser _XMLParser = null;
		/// <summary>
		/// The project under construction. It stays null until the header, project, controller and
		/// Ethernet sections are read, which is why module selection and master location properties
		/// check it and throw NULL_PROJECT_DETECTED when reached from those early sections.
		/// </summary>
		private Project _Project = null;

		/// <summary>
		/// Codes carried by XMLReadException, each naming the check that failed. The element and
		/// attribute the check failed on are not part of the code; they travel in the message built
		/// from the location stack by ThrowReadException.
		/// </summary>
		public enum ErrorCodeType {
			ATTRIBUTE_NOT_FOUND_IN_ELEMENT,
			ATTRIBUTE_VALUE_NOT_FOUND_BOOLEAN,
			ATTRIBUTE_VALUE_NOT_FOUND_NODE_VISIBILITY,
			ATTRIBUTE_VALUE_NOT_FOUND_NODE_POLARITY,
			ATTRIBUTE_VALUE_NOT_FOUND_NODE_MUTABILITY,
			ATTRIBUTE_VALUE_NOT_FOUND_CIRCUIT_TYPE,
			ATTRIBUTE_VALUE_NOT_FOUND_INPUT_TRACKING_GROUP,
			ATTRIBUTE_VALUE_NOT_FOUND_MANUAL_RESET_OPTION_TYPE,
			ATTRIBUTE_VALUE_NOT_FOUND_MUTING_MODE_TYPE,
			ATTRIBUTE_VALUE_NOT_FOUND_ONESHOT_MODE_TYPE,
			ATTRIBUTE_VALUE_NOT_FOUND_BYPASS_OVERRIDE_MODE_TYPE,
			ATTRIBUTE_VALUE_NOT_FOUND_POWER_UP_TYPE,
			ATTRIBUTE_VALUE_NOT_FOUND_STATUS_OUTPUT_RUN_TYPE,
			ATTRIBUTE_VALUE_NOT_FOUND_SYSTEM_LOCKOUT_TYPE,
			ATTRIBUTE_VALUE_NOT_FOUND_STATUS_OUTPUT_TYPE,
			ATTRIBUTE_VALUE_NOT_FOUND_SIGNAL_CONVENTION_TYPE,
			ATTRIBUTE_VALUE_NOT_FOUND_INPUT_CLASS_TYPE,
			ATTRIBUTE_VALUE_NOT_FOUND_SIMULTENEITY_TYPE,
			ATTRIBUTE_VALUE_NOT_FOUND_SAFETY_OUTPUT_TYPE,
			ATTRIBUTE_VALUE_NOT_FOUND_PROPERTY_TYPE,
			ATTRIBUTE_VALUE_NOT_FOUND_OUTPUT_OFF_DELAY_END_LOGIC_TYPE,
			ATTRIBUTE_VALUE_NOT_FOUND_OUTPUT_OFF_DELAY_CANCEL_TYPE,
			ATTRIBUTE_VALUE_NOT_FOUND_OUTPUT_CONTROL_TYPE,
			ATTRIBUTE_VALUE_NOT_FOUND_OUTPUT_DELAY_TYPE,
			ATTRIBUTE_VALUE_NOT_FOUND_ONESHOT_DELAY_TYPE,
			ATTRIBUTE_VALUE_NOT_FOUND_MODULE_TYPE,
			ATTRIBUTE_VALUE_NOT_FOUND_INPUT_TYPE,
			ATTRIBUTE_VALUE_NOT_FOUND_FUNCTION_BLOCK_TYPE,
			ATTRIBUTE_VALUE_NOT_FOUND_LINK_OPTION_TYPE,
			ATTRIBUTE_VALUE_NOT_FOUND_NUMERICAL_FORMAT_32BIT_TYPE,
			ATTRIBUTE_VALUE_NOT_FOUND_STRING_LENGTH_TYPE,
			CIRCUIT_DEFINITION_NOT_FOUND,
			CIRCUIT_TERMINAL_COUNT_MISMATCH,
			DESCRIPTOR_NOT_FOUND_MODULE,
			DESCRIPTOR_NOT_FOUND_INPUT,
			DESCRIPTOR_NOT_FOUND_SAFETY_OUTPUT,
			DESCRIPTOR_NOT_FOUND_FUNCTION_BLOCK,
			DESCRIPTOR_NOT_FOUND_STATUS_OUTPUT,
			DESCRIPTOR_NOT_FOUND_VIRTUAL_STATUS_OUTPUT,
			ELEMENT_VIA_BIT_INDEX_FAILED,
			EXPECTING_INPUT,
			EXPECTING_SAFETY_OUTPUT,
			EXPECTING_MANUAL_RESET,
			EXPECTING_BLOCK_ELEMENT,
			EXPECTING_BLOCK_MANUAL_RESET,
			EXPECTING_INPUT_NODE,
			FUNCTIONAL_REFERENCE_ENTRY_TYPE_INVALID,
			INPUT_NODE_DUPLICATE_CONNECTION,
			ISD_SENSOR_ID_NOT_FOUND,
			NULL_PROJECT_DETECTED,
			NULL_PROPERTIES_DETECTED,
			OUTPUT_NODE_PRIMARY_NOT_FOUND,
			OUTPUT_NODE_SECONDARY_NOT_FOUND,
			OUTPUT_NODE_UP_NOT_FOUND,
			OUTPUT_NODE_DOWN_NOT_FOUND,
			OUTPUT_NODE_HIGH_NOT_FOUND,
			OUTPUT_NODE_LOW_NOT_FOUND,
			OUTPUT_NODE_INVALID,
			PROPERTY_NOT_FOUND,
			PROPERTY_COUNT_MISMATCH,
			PROPERTY_TYPE_INVALID,
			STREAM_OPEN_FAILED,
			TERMINAL_ID_INVALID,
			READ_TO_FOLLOWING_ELEMENT_FAILED,
			READ_TO_SUB_ELEMENT_FAILED,
			READ_TO_NEXT_SIBLING_FAILED,
			SAFETY_OUTPUT_TYPE_INVALID,
			VALUE_TO_LOW_INT32,
			VALUE_TO_HIGH_INT32,
			VALUE_TO_LOW_TIMESPAN,
			VALUE_TO_HIGH_TIMESPAN,
			FEATURE_NOT_SUPPORTED,
		}

		/// <summary>
		/// Path of the element and attribute currently being read, one entry per push: element
		/// entries start with "/", attribute entries with ":". ThrowReadException joins the entries
		/// in order, so every push needs a matching pop on the success path or later error messages
		/// carry stale segments.
		/// </summary>
		List<string> _ReaderLocationStack = new List<string>();


		public XMLConfigurationReader() {
		}

		/// <summary>
		/// Reads the whole configuration and returns the finished project. The optional
		/// fnCreateProject takes the place of the Project constructor with the same five arguments,
		/// so a caller can supply its own project instance; the fourth argument is passed as false
		/// either way. It throws ArgumentNullException for a null stream, XMLReadException for
		/// structural and value errors, and XmlProjectDocumentVersionOutOfRangeException when
		/// FormatID or DocumentVersion is above the supported maximum. Position is reset to 0
		/// between the passes, so the configuration is expected to begin at the start of the
		/// stream.
		/// </summary>
		public Project ReadFromStream(MemoryStream projectStream, Func<Owner, Owner, Owner, bool, int, Project> fnCreateProject = null) {
			if (projectStream == null) {
				throw new ArgumentNullException("projectStream");
			}

			Owner masterProperties = null;
			Owner controllerProperties = null;
			Owner ethernetProperties = null;

			// Each call starts with a fresh parser and no project, so nothing from an earlier read
			// leaks into this one.
			_XMLParser = new XMLParser();
			_Project = null;
			_SourceStream = projectStream;

			// Opening is pushed onto the location stack as a pseudo-element, so an open failure
			// reports "/Parser.Open()" as its location.
			ParseLocationPushElement("Parser.Open()");
			if (!_XMLParser.Open(projectStream)) {
				ThrowReadException(ErrorCodeType.STREAM_OPEN_FAILED);
			}
			ParseLocationPop("Parser.Open()");

			ParseLocationPushElement(ELEMENT_ID_BSCX);
			if (!_XMLParser.ReadToSubElement(ELEMENT_ID_BSCX)) {
				ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
			}

			// The version checks are split. A value below the minimum is caught by
			// ReadAttributeAsInt32 and reported as VALUE_TO_LOW_INT32, while a value above the
			// supported maximum throws the dedicated version exception. For example, if the
			// supported maximum were 3, a file with FormatID 4 would be rejected as too new rather
			// than as a plain range error.
			int formatId = ReadAttributeAsInt32("FormatID", XMLConfiguration.CONFIGURATION_FORMAT_ID_MINIMUM, int.MaxValue);
			if (formatId > XMLConfiguration.CONFIGURATION_FORMAT_ID_MAXIMUM) {
				throw new XmlProject.XmlProjectDocumentVersionOutOfRangeException();
			}

			int docVersion = ReadAttributeAsInt32("DocumentVersion", XMLConfiguration.CONFIGURATION_DOCUMENT_VERSION_MINIMUM, int.MaxValue);
			if (docVersion > XMLConfiguration.CONFIGURATION_DOCUMENT_VERSION_MAXIMUM) {
				throw new XmlProject.XmlProjectDocumentVersionOutOfRangeException();
			}

			// MasterID is optional. When the attribute text is empty, the configured default
			// master id is kept; when present, the value must lie in the master id range. The
			// result chooses the controller property defaults, and the value 4 also forces the
			// virtual-input section to be read.
			int masterId = XMLConfiguration.CONFIGURATION_MASTER_ID;
			if (_XMLParser.GetAttributeValue("MasterID").Length > 0) {
				masterId = ReadAttributeAsInt32("MasterID", XMLConfiguration.CONFIGURATION_MASTER_ID_MINIMUM, XMLConfiguration.CONFIGURATION_MASTER_ID_MAXIMUM);
			}

			ParseLocationPop(ELEMENT_ID_BSCX);

			ParseLocationPushElement(ELEMENT_ID_PROJECT);
			if (!_XMLParser.ReadToSubElement(ELEMENT_ID_PROJECT)) {
				ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
			}
			// Project-level properties are overlaid on the project defaults before the project
			// object exists, so they are read with no module and with _Project still null.
			masterProperties = ReadSectionProject();
			ParseLocationPop(ELEMENT_ID_PROJECT);

			ParseLocationPushElement(ELEMENT_ID_CONTROLLER);
			// The controller section is reached with ReadToFollowing, which searches forward in
			// document order, whereas the project section was entered as a child of the root with
			// ReadToSubElement.
			if (!_XMLParser.ReadToFollowing(ELEMENT_ID_CONTROLLER)) {
				ThrowReadException(ErrorCodeType.READ_TO_FOLLOWING_ELEMENT_FAILED);
			}
			controllerProperties = ReadSectionController(masterId);
			ParseLocationPop(ELEMENT_ID_CONTROLLER);

			ParseLocationPushElement(ELEMENT_ID_ETHERNET);
			if (!_XMLParser.ReadToSubElement(ELEMENT_ID_ETHERNET)) {
				ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
			}
			ethernetProperties = ReadSectionEthernet();
			ParseLocationPop(ELEMENT_ID_ETHERNET);

			// The project can only be created once these three property sets are read; every later
			// section adds elements to _Project.
			if (fnCreateProject == null) {
				_Project = new Project(masterProperties, controllerProperties, ethernetProperties, false, masterId);
			}
			else {
				_Project = fnCreateProject(masterProperties, controllerProperties, ethernetProperties, false, masterId);
			}
			// Regeneration is switched off while elements are added one at a time. It is switched
			// back on after the second pass, followed by a single RegenerateBackgroundData call.
			_Project.Regenerate = false;

			// Only positions the parser past the bit indexer element. Bit indexes are instead
			// built up entry by entry through DefineEntry as each element is created below.
			ParseLocationPushElement(ELEMENT_ID_BIT_INDEXER);
			if (!_XMLParser.ReadToFollowing(ELEMENT_ID_BIT_INDEXER)) {
				ThrowReadException(ErrorCodeType.READ_TO_FOLLOWING_ELEMENT_FAILED);
			}
			ParseLocationPop(ELEMENT_ID_BIT_INDEXER);

			ParseLocationPushElement(ELEMENT_ID_ADD_ON_MODULES);
			if (!_XMLParser.ReadToFollowing(ELEMENT_ID_ADD_ON_MODULES)) {
				ThrowReadException(ErrorCodeType.READ_TO_FOLLOWING_ELEMENT_FAILED);
			}
			// EthercatEnabled may be null here, and a null counts as false. When true, the add-on
			// section accepts one module more than the usual maximum.
			bool ethercatAdded = masterProperties.EthercatEnabled != null && masterProperties.EthercatEnabled.Value;
			ReadSectionAddOnModules(ethercatAdded);
			ParseLocationPop(ELEMENT_ID_ADD_ON_MODULES);

			ParseLocationPushElement(ELEMENT_ID_INPUTS);
			if (!_XMLParser.ReadToFollowing(ELEMENT_ID_INPUTS)) {
				ThrowReadException(ErrorCodeType.READ_TO_FOLLOWING_ELEMENT_FAILED);
			}
			ReadSectionInputDefinitions();
			ParseLocationPop(ELEMENT_ID_INPUTS);

			// Virtual non-safety inputs are searched for only in files of format 2 or later, or in
			// any file whose master id is 4; for other files this section is not looked for at
			// all.
			if (formatId >= 2 || masterId == 4) {
				ParseLocationPushElement(ELEMENT_ID_VIRTUAL_NON_SAFETY_INPUTS);
				if (!_XMLParser.ReadToFollowing(ELEMENT_ID_VIRTUAL_NON_SAFETY_INPUTS)) {
					ThrowReadException(ErrorCodeType.READ_TO_FOLLOWING_ELEMENT_FAILED);
				}
				ReadSectionVirtualInputDefinitions();
				ParseLocationPop(ELEMENT_ID_VIRTUAL_NON_SAFETY_INPUTS);
			}

			// Function blocks are defined before safety outputs. In this pass their selection
			// properties can therefore only refer to elements that are already registered: inputs,
			// virtual inputs and blocks earlier in the list. Input-node and safety-output-link
			// properties are filtered out here and read in the second pass.
			ParseLocationPushElement(ELEMENT_ID_FUNCTION_BLOCKS);
			if (!_XMLParser.ReadToFollowing(ELEMENT_ID_FUNCTION_BLOCKS)) {
				ThrowReadException(ErrorCodeType.READ_TO_FOLLOWING_ELEMENT_FAILED);
			}
			ReadSectionFunctionBlockDefinitions();
			ParseLocationPop(ELEMENT_ID_FUNCTION_BLOCKS);

			ParseLocationPushElement(ELEMENT_ID_SAFETY_OUTPUTS);
			if (!_XMLParser.ReadToFollowing(ELEMENT_ID_SAFETY_OUTPUTS)) {
				ThrowReadException(ErrorCodeType.READ_TO_FOLLOWING_ELEMENT_FAILED);
			}
			ReadSectionSafetyOutputDefinitions();
			ParseLocationPop(ELEMENT_ID_SAFETY_OUTPUTS);

			// Reference locations need every element registered, which holds once the safety
			// outputs are read. ThrowReadException never returns, so the else only keeps the
			// reading apart from the failure path.
			ParseLocationPushElement(ELEMENT_ID_FUNCTIONAL_PAGES);
			if (!_XMLParser.ReadToFollowing(ELEMENT_ID_FUNCTIONAL_PAGES)) {
				ThrowReadException(ErrorCodeType.READ_TO_FOLLOWING_ELEMENT_FAILED);
			}
			else {
				ReadSectionReferenceLocations();
			}
			ParseLocationPop(ELEMENT_ID_FUNCTIONAL_PAGES);
			// End of pass one. The parser is reopened on the same stream from position 0 because
			// this class only ever moves the parser forward, and the connection data sits inside
			// the function block and safety output sections already passed.
			_XMLParser.Close();

			projectStream.Position = 0;
			ParseLocationPushElement("Parser.Open()");
			if (!_XMLParser.Open(projectStream)) {
				ThrowReadException(ErrorCodeType.STREAM_OPEN_FAILED);
			}
			ParseLocationPop("Parser.Open()");


			// The root and the function-blocks element are passed to ReadToSubElement as one
			// slash-joined path; the location stack records the same path.
			ParseLocationPushElement(ELEMENT_ID_BSCX + "/" +ELEMENT_ID_FUNCTION_BLOCKS);
			if (!_XMLParser.ReadToSubElement(ELEMENT_ID_BSCX+ "/" +ELEMENT_ID_FUNCTION_BLOCKS)) {
				ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
			}

			// Late bindings for function blocks: each Entry is matched by its BitIndex to the
			// block created in pass one. Its input-node and link properties are applied now that
			// all elements exist.
			ReadSectionLateBindings(ELEMENT_ID_ENTRY);
			ParseLocationPop(ELEMENT_ID_BSCX + "/" + ELEMENT_ID_FUNCTION_BLOCKS);

			ParseLocationPushElement(ELEMENT_ID_BSCX + "/" + ELEMENT_ID_SAFETY_OUTPUTS);
			// The safety outputs section is found by a forward search from the end of the function
			// blocks, following the same order as the first pass.
			if (!_XMLParser.ReadToFollowing(ELEMENT_ID_SAFETY_OUTPUTS)) {
				ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
			}
			ReadSectionLateBindings(ELEMENT_ID_ENTRY);
			ParseLocationPop(ELEMENT_ID_BSCX + "/" + ELEMENT_ID_SAFETY_OUTPUTS);

			ParseLocationPushElement(ELEMENT_ID_BSCX + "/" + ELEMENT_ID_STATUS_OUTPUTS);
			if (!_XMLParser.ReadToFollowing(ELEMENT_ID_STATUS_OUTPUTS)) {
				ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
			}
			// Status outputs, virtual status outputs and the column table are read only in this
			// pass. The columns refer to safety outputs by bit index, and all of those are
			// registered by now.
			ReadSectionStatusOutputs();
			ParseLocationPop(ELEMENT_ID_BSCX + "/" + ELEMENT_ID_STATUS_OUTPUTS);

			ParseLocationPushElement(ELEMENT_ID_BSCX + "/" + ELEMENT_ID_VIRTUAL_STATUS_OUTPUTS);
			if (!_XMLParser.ReadToFollowing(ELEMENT_ID_VIRTUAL_STATUS_OUTPUTS)) {
				ThrowReadException(ErrorCodeType.READ_TO_FOLLOWING_ELEMENT_FAILED);
			}
			ReadSectionVirtualStatusOutputs();
			ParseLocationPop(ELEMENT_ID_BSCX + "/" + ELEMENT_ID_VIRTUAL_STATUS_OUTPUTS);

			// From document version 3 the column list has its own element name. Earlier documents
			// keep the same structure under "VirtualStatusSafetyOutputs", so both branches share
			// ReadSectionVirtualStatusOutputColumns.
			if (docVersion >= 3) {
				ParseLocationPushElement(ELEMENT_ID_BSCX + "/" + ELEMENT_ID_VIRTUAL_STATUS_OUTPUT_COLUMNS);
				if (!_XMLParser.ReadToFollowing(ELEMENT_ID_VIRTUAL_STATUS_OUTPUT_COLUMNS)) {
					ThrowReadException(ErrorCodeType.READ_TO_FOLLOWING_ELEMENT_FAILED);
				}
				ReadSectionVirtualStatusOutputColumns();
				ParseLocationPop(ELEMENT_ID_BSCX + "/" + ELEMENT_ID_VIRTUAL_STATUS_OUTPUT_COLUMNS);
			}
			else {
				ParseLocationPushElement(ELEMENT_ID_BSCX + "/" + "VirtualStatusSafetyOutputs");
				if (!_XMLParser.ReadToFollowing("VirtualStatusSafetyOutputs")) {
					ThrowReadException(ErrorCodeType.READ_TO_FOLLOWING_ELEMENT_FAILED);
				}
				ReadSectionVirtualStatusOutputColumns();
				ParseLocationPop(ELEMENT_ID_BSCX + "/" + "VirtualStatusSafetyOutputs");
			}

			// ISD inputs are read only when the project has an ISD input. Even then the section is
			// optional: if the element is not found, nothing is read and no error is raised.
			if (_Project.HasISDInput()) {
				ParseLocationPushElement(ELEMENT_ID_BSCX + "/" + ELEMENT_ID_ISD_INPUTS);
				if (_XMLParser.ReadToFollowing(ELEMENT_ID_ISD_INPUTS)) {
					ReadSectionIsdInputs();
				}
				ParseLocationPop(ELEMENT_ID_BSCX + "/" + ELEMENT_ID_ISD_INPUTS);
			}

			// With all elements and connections in place, regeneration is re-enabled and the
			// derived background data is rebuilt once.
			_Project.Regenerate = true;
			_Project.RegenerateBackgroundData();

			// The result is taken before the fields are cleared, so after a normal return the
			// reader keeps no reference to the project, parser or stream.
			Project rProject = _Project;
			_XMLParser.Close();
			_XMLParser = null;
			_SourceStream = null;
			_Project = null;

			return rProject;
		}

		#region Reading low level : String and Number Reading
		/// <summary>
		/// Central attribute fetch: a null value from the parser becomes
		/// ATTRIBUTE_NOT_FOUND_IN_ELEMENT. An empty string is returned as it is, and some callers
		/// compare it with "" to treat the attribute as optional.
		/// </summary>
		private string ReadAttributeValue(string attributeID) {
			string rAttributeValue = _XMLParser.GetAttributeValue(attributeID);
			if (rAttributeValue == null) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_NOT_FOUND_IN_ELEMENT);
			}
			return rAttributeValue;
		}

		/// <summary>
		/// Reads plain text with the attribute name on the location stack, so a missing attribute
		/// is reported with ":" and the attribute name at the end of the path.
		/// </summary>
		private string ReadAttributeAsText(string attributeID) {
			ParseLocationPushAttribute(attributeID);
			string rAttributeValue = ReadAttributeValue(attributeID);
			ParseLocationPop(attributeID);
			return rAttributeValue;
		}

		/// <summary>
		/// Only spellings known to BooleanTypes are accepted; any other text is reported as
		/// ATTRIBUTE_VALUE_NOT_FOUND_BOOLEAN before FromText is reached.
		/// </summary>
		private bool ReadAttributeAsBoolean(string attributeID) {
			ParseLocationPushAttribute(attributeID);
			string rAttributeValue = ReadAttributeValue(attributeID);

			if (!BooleanTypes.HasEntry(rAttributeValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_BOOLEAN);
			}
			bool rValue = BooleanTypes.FromText(rAttributeValue);
			ParseLocationPop(attributeID);

			return rValue;
		}

		/// <summary>
		/// The name is trimmed first, so a caller passing "LowerValue " finds the attribute
		/// "LowerValue". Convert.ToInt32 throws FormatException for non-numeric text and
		/// OverflowException beyond the int range, and these escape as their own types rather than
		/// as XMLReadException. Bounds are inclusive: with minimum 1 and maximum 8, the value 0
		/// gives VALUE_TO_LOW_INT32, 9 gives VALUE_TO_HIGH_INT32, and 1 and 8 both pass.
		/// </summary>
		private int ReadAttributeAsInt32(string attributeID, int minimumValue, int maximumValue) {
			attributeID = attributeID.Trim();
			ParseLocationPushAttribute(attributeID);
			int rValue = Convert.ToInt32(ReadAttributeValue(attributeID.Trim()));
			if (rValue < minimumValue) {
				ThrowReadException(ErrorCodeType.VALUE_TO_LOW_INT32);
			}
			if (rValue > maximumValue) {
				ThrowReadException(ErrorCodeType.VALUE_TO_HIGH_INT32);
			}
			ParseLocationPop(attributeID);
			return rValue;
		}

		/// <summary>
		/// The text is turned into a TimeSpan by TextMsecToTime and then checked against inclusive
		/// limits. When throwIfOutOfRange is false the value is clamped instead: with limits of 0
		/// to 5 seconds, 7 seconds becomes 5 seconds and no error is raised.
		/// </summary>
		private TimeSpan ReadAttributeAsTimeSpan(string attributeID, TimeSpan minimumValue, TimeSpan maximumValue, bool throwIfOutOfRange = true) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			TimeSpan rValue = new TimeSpan().TextMsecToTime(attributeValue);
			if (rValue < minimumValue) {
				if (throwIfOutOfRange) {
					ThrowReadException(ErrorCodeType.VALUE_TO_LOW_TIMESPAN);
				}
				rValue = minimumValue;
			}
			if (rValue > maximumValue) {
				if (throwIfOutOfRange) {
					ThrowReadException(ErrorCodeType.VALUE_TO_HIGH_TIMESPAN);
				}
				rValue = maximumValue;
			}
			ParseLocationPop(attributeID);
			return rValue;
		}

		/// <summary>
		/// The typed enum readers below share one pattern: push the attribute, fetch it, reject
		/// text that the matching lookup table lacks with that reader's own error code, convert it
		/// with FromText, then pop. Only the table and the code differ, and some readers rewrite
		/// legacy spellings before the lookup.
		/// </summary>
		private NodeVisibility ReadAttributeAsNodeVisibility(string attributeID) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			if (!NodeVisibilityTypes.HasEntry(attributeValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_NODE_VISIBILITY);
			}
			NodeVisibility rValue = NodeVisibilityTypes.FromText(attributeValue);
			ParseLocationPop(attributeID);
			return rValue;
		}

		private NodePolarity ReadAttributeAsNodePolarity(string attributeID) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			if (!NodePolarityTypes.HasEntry(attributeValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_NODE_POLARITY);
			}
			NodePolarity rValue = NodePolarityTypes.FromText(attributeValue);
			ParseLocationPop(attributeID);
			return rValue;
		}

		private NodeMutability ReadAttributeAsNodeMutability(string attributeID) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			if (!NodeMutabilityTypes.HasEntry(attributeValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_NODE_MUTABILITY);
			}
			NodeMutability rValue = NodeMutabilityTypes.FromText(attributeValue);
			ParseLocationPop(attributeID);
			return rValue;
		}

		/// <summary>
		/// The rewriting happens before the table lookup, so the legacy names need no entry in
		/// PropertyTypes and the caller always receives the current type.
		/// </summary>
		private PropertyType ReadAttributeAsPropertyType(string attributeID) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);

			// lets the old configuration file read correctly
			if (attributeValue == "InputNode:NonTHC" || attributeValue == "InputNode:Normal") {
				attributeValue = "InputNode:Primary";
			}
			if (attributeValue == "Delay") {
				attributeValue = "SafetyOutputDelay";
			}

			if (!PropertyTypes.HasEntry(attributeValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_PROPERTY_TYPE);
			}
			PropertyType rValue = PropertyTypes.FromText(attributeValue);
			ParseLocationPop(attributeID);
			return rValue;
		}

		private InputTrackingGroupType ReadAttributeAsInputTrackingGroupType(string attributeID) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			if (!InputTrackingGroupTypes.HasEntry(attributeValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_INPUT_TRACKING_GROUP);
			}
			InputTrackingGroupType rValue = InputTrackingGroupTypes.FromText(attributeValue);
			ParseLocationPop(attributeID);
			return rValue;
		}

		private ManualResetOptionType ReadAttributeAsManualResetOptionType(string attributeID) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			if (!ManualResetOptionTypes.HasEntry(attributeValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_MANUAL_RESET_OPTION_TYPE);
			}
			ManualResetOptionType rValue = ManualResetOptionTypes.FromText(attributeValue);
			ParseLocationPop(attributeID);
			return rValue;
		}

		private MutingModeType ReadAttributeAsMutingModeType(string attributeID) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			if (!MutingModeTypes.HasEntry(attributeValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_MUTING_MODE_TYPE);
			}
			MutingModeType rValue = MutingModeTypes.FromText(attributeValue);
			ParseLocationPop(attributeID);
			return rValue;
		}

		private OneShotType ReadAttributeAsOneShotModeType(string attributeID) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			if (!OneShotTypes.HasEntry(attributeValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_ONESHOT_MODE_TYPE);
			}
			OneShotType rValue = OneShotTypes.FromText(attributeValue);
			ParseLocationPop(attributeID);
			return rValue;
		}

		private BypassOverrideModeType ReadAttributeAsBypassOverrideModeType(string attributeID) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			if (!BypassOverrideModeTypes.HasEntry(attributeValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_BYPASS_OVERRIDE_MODE_TYPE);
			}
			BypassOverrideModeType rValue = BypassOverrideModeTypes.FromText(attributeValue);
			ParseLocationPop(attributeID);
			return rValue;
		}

		private PowerUpType ReadAttributeAsPowerUpType(string attributeID) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			if (!PowerUpTypes.HasEntry(attributeValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_POWER_UP_TYPE);
			}
			PowerUpType rValue = PowerUpTypes.FromText(attributeValue);
			ParseLocationPop(attributeID);
			return rValue;
		}

		private SignalConventionType ReadAttributeAsSignalConventionType(string attributeID) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			if (!SignalConventionTypes.HasEntry(attributeValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_SIGNAL_CONVENTION_TYPE);
			}
			SignalConventionType rValue = SignalConventionTypes.FromText(attributeValue);
			ParseLocationPop(attributeID);
			return rValue;
		}

		private FlashingRateType ReadAttributeAsFlashingRateType(string attributeID) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			if (!FlashingRateTypes.HasEntry(attributeValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_SIGNAL_CONVENTION_TYPE);
			}
			FlashingRateType rValue = FlashingRateTypes.FromText(attributeValue);
			ParseLocationPop(attributeID);
			return rValue;
		}

		private InputClassType ReadAttributeAsInputClassType(string attributeID) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			if (!InputClassTypes.HasEntry(attributeValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_INPUT_CLASS_TYPE);
			}
			InputClassType rValue = InputClassTypes.FromText(attributeValue);
			ParseLocationPop(attributeID);
			return rValue;
		}

		private SimultaneityType ReadAttributeAsSimulteneityType(string attributeID) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			if (!SimulteneityTypes.HasEntry(attributeValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_SIMULTENEITY_TYPE);
			}
			SimultaneityType rValue = SimulteneityTypes.FromText(attributeValue);
			ParseLocationPop(attributeID);
			return rValue;
		}

		private OutputControlType ReadAttributeAsOutputControlType(string attributeID) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			if (!OutputControlTypes.HasEntry(attributeValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_OUTPUT_CONTROL_TYPE);
			}
			OutputControlType rValue = OutputControlTypes.FromText(attributeValue);
			ParseLocationPop(attributeID);
			return rValue;
		}

		private DelayType ReadAttributeAsOutputDelayType(string attributeID) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			if (!OutputDelayTypes.HasEntry(attributeValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_OUTPUT_DELAY_TYPE);
			}
			DelayType rValue = OutputDelayTypes.FromText(attributeValue);
			ParseLocationPop(attributeID);
			return rValue;
		}

		/// <summary>
		/// Strict form: it delegates to the Try variant and throws when the text is not a known
		/// off-delay cancel type.
		/// </summary>
		private OffDelayCancelType ReadAttributeAsOffDelayCancelType(string attributeID) {
			OffDelayCancelType rValue;
			if (!TryReadAttributeAsOffDelayCancelType(attributeID, out rValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_OUTPUT_OFF_DELAY_CANCEL_TYPE);
			}
			return rValue;
		}

		/// <summary>
		/// Only an unknown value is tolerated: it yields false with DO_NOT_CANCEL as the output. A
		/// missing attribute still fails inside ReadAttributeValue. The SAFETY_OUTPUT_DELAY case
		/// assigns the result only when true is returned.
		/// </summary>
		private bool TryReadAttributeAsOffDelayCancelType(string attributeID, out OffDelayCancelType offDelayCancelType) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			bool foundValue = false;
			if (!OffDelayCancelTypes.HasEntry(attributeValue)) {
				offDelayCancelType = OffDelayCancelType.DO_NOT_CANCEL;
				foundValue = false;
			}
			else {
				offDelayCancelType = OffDelayCancelTypes.FromText(attributeValue);
				foundValue = true;
			}
			ParseLocationPop(attributeID);
			return foundValue;
		}

		/// <summary>
		/// Unknown cancel text yields false with the enum's default value. The one-shot case
		/// assigns the result only on true, so otherwise the property keeps its current value.
		/// </summary>
		private bool TryReadAttributeAsOneShotCancelType(string attributeID, out OneShotCancelType oneShotCancelType) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			bool foundValue = false;
			if (!OneShotCancelTypes.HasEntry(attributeValue)) {
				oneShotCancelType = default(OneShotCancelType);
				foundValue = false;
			}
			else {
				oneShotCancelType = OneShotCancelTypes.FromText(attributeValue);
				foundValue = true;
			}
			ParseLocationPop(attributeID);
			return foundValue;
		}

		/// <summary>
		/// Strict counterpart of TryReadAttributeAsOffDelayEndLogicType: it throws on an unknown
		/// value instead of falling back.
		/// </summary>
		private OffDelayEndLogicType ReadAttributeAsOffDelayEndLogicType(string attributeID) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			if (!OffDelayEndLogicTypes.HasEntry(attributeValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_OUTPUT_OFF_DELAY_END_LOGIC_TYPE);
			}
			OffDelayEndLogicType rValue = OffDelayEndLogicTypes.FromText(attributeValue);
			ParseLocationPop(attributeID);
			return rValue;
		}

		/// <summary>
		/// An unknown value returns false with KEEP_OUTPUT_ON as the fallback, without throwing.
		/// </summary>
		private bool TryReadAttributeAsOffDelayEndLogicType(string attributeID, out OffDelayEndLogicType offDelayEndLogicType) {
			bool foundValue = false;

			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			if (OffDelayEndLogicTypes.HasEntry(attributeValue)) {
				offDelayEndLogicType = OffDelayEndLogicTypes.FromText(attributeValue);
				foundValue = true;
			}
			else {
				offDelayEndLogicType = OffDelayEndLogicType.KEEP_OUTPUT_ON;
				foundValue = false;
			}
			ParseLocationPop(attributeID);
			return foundValue;
		}

		/// <summary>
		/// Reads through the same OneShotTypes table as ReadAttributeAsOneShotModeType; the two
		/// differ only in the error code they report.
		/// </summary>
		private OneShotType ReadAttributeAsOneShotType(string attributeID) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			if (!OneShotTypes.HasEntry(attributeValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_ONESHOT_DELAY_TYPE);
			}
			OneShotType rValue = OneShotTypes.FromText(attributeValue);
			ParseLocationPop(attributeID);
			return rValue;
		}

		/// <summary>
		/// Strict form over the CancelTypes table. The result is still an OffDelayCancelType, as
		/// with the off-delay reader.
		/// </summary>
		private OffDelayCancelType ReadAttributeAsCancelType(string attributeID) {
			OffDelayCancelType resetValue;
			if (!TryReadAttributeAsCancelTypes(attributeID, out resetValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_OUTPUT_OFF_DELAY_CANCEL_TYPE);
			}
			return resetValue;

		}

		/// <summary>
		/// Same contract as TryReadAttributeAsOffDelayCancelType, but the text is looked up in
		/// CancelTypes rather than OffDelayCancelTypes. Unknown text gives false and DO_NOT_CANCEL.
		/// </summary>
		private bool TryReadAttributeAsCancelTypes(string attributeID, out OffDelayCancelType CancelType) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			bool foundValue = false;
			if (!CancelTypes.HasEntry(attributeValue)) {
				CancelType = OffDelayCancelType.DO_NOT_CANCEL;
				foundValue = false;
			}
			else {
				CancelType = CancelTypes.FromText(attributeValue);
				foundValue = true;
			}
			ParseLocationPop(attributeID);
			return foundValue;
		}

		/// <summary>
		/// The caller matches the circuit type to a CircuitDefinition, so the name read here
		/// decides how many terminals must follow.
		/// </summary>
		private CircuitType ReadAttributeAsCircuitType(string attributeID) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);

			// The two legacy names are compared without regard to case and mapped to their current
			// names before the lookup; for example "dualchannel2terminalcategory3" becomes
			// "DualChannel2Terminal". All other names reach the lookup unchanged.
			if (attributeValue.ToUpper() == "DualChannel2TerminalCategory3".ToUpper()) {
				attributeValue = "DualChannel2Terminal";
			}
			if (attributeValue.ToUpper() == "DualChannel3TerminalCategory3".ToUpper()) {
				attributeValue = "DualChannel3Terminal";
			}

			if (!CircuitTypes.HasEntry(attributeValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_CIRCUIT_TYPE);
			}
			CircuitType rValue = CircuitTypes.FromText(attributeValue);
			ParseLocationPop(attributeID);
			return rValue;
		}

		private ModuleType ReadAttributeAsModuleType(string attributeID) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			if (!ModuleTypes.HasEntry(attributeValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_MODULE_TYPE);
			}
			ModuleType rValue = ModuleTypes.FromText(attributeValue);
			ParseLocationPop(attributeID);
			return rValue;
		}

		/// <summary>
		/// Input, safety output, status output and function block types all yield an ElementType,
		/// but each uses its own table, so a valid name from one family is rejected when read
		/// through another.
		/// </summary>
		private ElementType ReadAttributeAsInputType(string attributeID) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			if (!InputTypes.HasEntry(attributeValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_INPUT_TYPE);
			}
			ElementType rValue = InputTypes.FromText(attributeValue);
			ParseLocationPop(attributeID);
			return rValue;
		}

		private ElementType ReadAttributeAsSafetyOutputType(string attributeID) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			if (!SafetyOutputTypes.HasEntry(attributeValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_SAFETY_OUTPUT_TYPE);
			}
			ElementType rValue = SafetyOutputTypes.FromText(attributeValue);
			ParseLocationPop(attributeID);
			return rValue;
		}

		private ElementType ReadAttributeAsStatusOutputType(string attributeID) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			if (!StatusOutputTypes.HasEntry(attributeValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_STATUS_OUTPUT_TYPE);
			}
			ElementType rValue = StatusOutputTypes.FromText(attributeValue);
			ParseLocationPop(attributeID);
			return rValue;
		}

		private ElementType ReadAttributeAsFunctionBlockType(string attributeID) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			if (!FunctionBlockTypes.HasEntry(attributeValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_FUNCTION_BLOCK_TYPE);
			}
			ElementType rValue = FunctionBlockTypes.FromText(attributeValue);
			ParseLocationPop(attributeID);
			return rValue;
		}

		private LinkOptionType ReadAttributeAsLinkOptionType(string attributeID) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			if (!LinkOptionTypes.HasEntry(attributeValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_LINK_OPTION_TYPE);
			}
			LinkOptionType rValue = LinkOptionTypes.FromText(attributeValue);
			ParseLocationPop(attributeID);
			return rValue;
		}

		private NumericalFormat32Bit ReadAttributeAsNumericalFormat32BitType(string attributeID) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			if (!NumericalFormat32BitTypes.HasEntry(attributeValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_NUMERICAL_FORMAT_32BIT_TYPE);
			}
			NumericalFormat32Bit rValue = NumericalFormat32BitTypes.FromText(attributeValue);
			ParseLocationPop(attributeID);
			return rValue;
		}

		private StringLengthType ReadAttributeAsStringLengthType(string attributeID) {
			ParseLocationPushAttribute(attributeID);
			string attributeValue = ReadAttributeValue(attributeID);
			if (!StringLengthTypes.HasEntry(attributeValue)) {
				ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_STRING_LENGTH_TYPE);
			}
			StringLengthType rValue = StringLengthTypes.FromText(attributeValue);
			ParseLocationPop(attributeID);
			return rValue;
		}

		/// <summary>
		/// Reads one Property element into newProperties, which must already hold a property of the
		/// named type (for example from descriptor defaults); the file only overwrites values. It
		/// returns false without reading further for a deprecated type, or for a
		/// SafetyOutputStatusRecordNumber property the owner lacks, and true in every other case
		/// that does not throw. newModule is used only by circuit properties, to resolve terminal
		/// ids on that module. Some cases also step into child elements before the caller looks for
		/// the next Property.
		/// </summary>
		private bool ReadElementBasicProperty(Module newModule, Owner newProperties) {
			int index;
			bool rRet = true;

			if (newProperties == null) {
				ThrowReadException(ErrorCodeType.NULL_PROPERTIES_DETECTED);
			}

			// The raw text is checked against DeprecatedProperties before it is parsed. A
			// deprecated name that PropertyTypes no longer knows is therefore skipped instead of
			// raising ATTRIBUTE_VALUE_NOT_FOUND_PROPERTY_TYPE.
			string propertyTypeID = ReadAttributeAsText("Type");
			if (DeprecatedProperties.Contains(propertyTypeID)) {
				return false;
			}

			PropertyType propertyType = ReadAttributeAsPropertyType("Type");
			Property.Base property = newProperties.LookupProperty(propertyType);
			// A type the owner lacks is an error, except SafetyOutputStatusRecordNumber. That one
			// returns false, which also keeps it out of the controller's applied-property count.
			if (property == null) {
				if (propertyType == PropertyType.SafetyOutputStatusRecordNumber) {
					return false;
				}

				ThrowReadException(ErrorCodeType.PROPERTY_NOT_FOUND, propertyType.ToString());
			}

			// The switch uses the type of the property actually found in the owner, so each case
			// reads the attributes that property needs.
			PropertyType xmlPropertyType = property.Type;
			switch (xmlPropertyType) {
				case PropertyType.TEXT_STRING_AUTHOR:
				case PropertyType.TEXT_STRING_CONFIGURATION_NAME:
				case PropertyType.TEXT_STRING_NAME:
				case PropertyType.TEXT_STRING_NOTE:
				case PropertyType.TEXT_STRING_PROJECT_NAME:
					(property as TextString).Value = ReadAttributeAsText("Value");
					break;

				// Value is a module position in the file. It is first bounded by the module count,
				// then shifted past the EtherCAT slot when one is added, and then checked again.
				// Example: with four modules and EtherCAT added, file value 2 selects Modules[3],
				// while file value 3 becomes 4 and throws VALUE_TO_HIGH_INT32. Value 0 is never
				// shifted.
				case PropertyType.SELECTION_MODULE:
					if (_Project == null) {
						ThrowReadException(ErrorCodeType.NULL_PROJECT_DETECTED);
					}
					index = ReadAttributeAsInt32("Value", 0, _Project.Modules.Count - 1);
					if (index > 0 && _Project.IsEthercatAdded) {
						index++;
					}
					if( index >= _Project.Modules.Count) {
						ThrowReadException(ErrorCodeType.VALUE_TO_HIGH_INT32);
					}
					newProperties.Module.Value = _Project.Modules[index];
					break;

				// A circuit needs the owning module to look up its terminals; a null module is
				// reported as NULL_PROJECT_DETECTED. The circuit type must be among the property's
				// AllowableCircuits, and TerminalCount must equal that definition's Count, so a
				// two-terminal definition requires TerminalCount 2 and two Terminal children.
				case PropertyType.CIRCUIT:
					List<Terminal> terminals = new List<Terminal>();

					if (newModule == null) {
						ThrowReadException(ErrorCodeType.NULL_PROJECT_DETECTED);
					}

					CircuitType xmlCircuitType = ReadAttributeAsCircuitType("CircuitType");
					CircuitDefinition xmlCircuitDefinition = CircuitDefinition.LookupDefinition(xmlCircuitType);
					if (!newProperties.Circuit.AllowableCircuits.Contains(xmlCircuitDefinition)) {
						ThrowReadException(ErrorCodeType.CIRCUIT_DEFINITION_NOT_FOUND);
					}

					int xmlTerminalCount = ReadAttributeAsInt32("TerminalCount", 1, Constants.MAXIMUM_TERMINAL_ASSIGNMENTS);
					if (xmlTerminalCount != xmlCircuitDefinition.Count) {
						ThrowReadException(ErrorCodeType.CIRCUIT_TERMINAL_COUNT_MISMATCH);
					}

					ParseLocationPushElement(ELEMENT_ID_TERMINAL);
					if (!_XMLParser.ReadToSubElement(ELEMENT_ID_TERMINAL)) {
						ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
					}
					// ReadToNextSibling is called only between terminals, so after the last one
					// the cursor stays on it; with a count of 3 the cursor moves twice. A terminal
					// id the module does not know throws TERMINAL_ID_INVALID.
					for (int i = 0; i < xmlTerminalCount; i++) {
						string xmlTerminal = ReadAttributeAsText("Value");

						//patch for loading old version cfg files into newer project file
						if (xmlCircuitType == CircuitType.RELAY_OUTPUT_2) {
							// For second relay output circuits, terminal IDs in older files are renumbered
							// position by position. For example, "33" in slot 0 becomes "43". The
							// rename depends on the slot, so "43" is rewritten only when it
							// appears in slot 2.
							if (i == 0 && xmlTerminal == "33") {
								xmlTerminal = "43";
							}
							if (i == 1 && xmlTerminal == "34") {
								xmlTerminal = "44";
							}
							if (i == 2 && xmlTerminal == "43") {
								xmlTerminal = "53";
							}
							if (i == 3 && xmlTerminal == "44") {
								xmlTerminal = "54";
							}
							if (i == 4 && xmlTerminal == "41") {
								xmlTerminal = "61";
							}
							if (i == 5 && xmlTerminal == "42") {
								xmlTerminal = "62";
							}
						}

						Terminal terminal = newModule.Terminals.LookupTerminalByID(xmlTerminal);
						if (terminal == null) {
							ThrowReadException(ErrorCodeType.TERMINAL_ID_INVALID);
						}
						terminals.Add(terminal);
						if (i + 1 < xmlTerminalCount && !_XMLParser.ReadToNextSibling(ELEMENT_ID_TERMINAL)) {
							ThrowReadException(ErrorCodeType.READ_TO_NEXT_SIBLING_FAILED);
						}
					}
					ParseLocationPop(ELEMENT_ID_TERMINAL);
					// Advances the parser one node past the terminals before the circuit is
					// stored; the ISD, reset option and reference readers take the same step after
					// consuming their children.
					_XMLParser.ReadToNextNode();

					newProperties.Circuit.SetValue(xmlCircuitDefinition, terminals);
					break;

				// Index is bounded 1 to 8 and Count 0 to 32. Count is also the number of ISDSensor
				// children read below.
				case PropertyType.ISD_CHANNEL:
					List<ISDSensor> sensors = new List<ISDSensor>();
					int iIndex = ReadAttributeAsInt32("Index", 1, 8);
					int iCount = ReadAttributeAsInt32("Count", 0, 32);
					bool bAuto = false;
					bool bRevOrder = false;
					bool bPowerUpAck = false;

					//for backwards compatibility the new fields are lifted from the older configs.
					//if an old config is loaded these settings will be unchecked
					if (ReadAttributeValue("Auto") != "") {
						bAuto = (ReadAttributeAsInt32("Auto", 0, 1) == 1 ? true : false);
					}
					bAuto = iCount == 0 ? true : false;

					if (ReadAttributeValue("Reversed") != "") {
						bRevOrder = (ReadAttributeAsInt32("Reversed", 0, 1) == 1 ? true : false);
					}
					bRevOrder = bAuto;
					if (ReadAttributeValue("PowerupAck") != "") {
						bPowerUpAck = (ReadAttributeAsInt32("PowerupAck", 0, 1) == 1 ? true : false);
					}
					bPowerUpAck = bAuto ? bPowerUpAck : false;

					// Sensors are read only when Count is above zero, and each one needs Name and
					// Type. A missing next sibling before Count is reached throws
					// ISD_SENSOR_ID_NOT_FOUND; with Count 0 no children are looked for.
					if (iCount > 0) {
						ParseLocationPushElement(ELEMENT_ID_ISD_SENSOR);
						if (!_XMLParser.ReadToSubElement(ELEMENT_ID_ISD_SENSOR)) {
							ThrowReadException(ErrorCodeType.ISD_SENSOR_ID_NOT_FOUND);
						}
						String name, type;

						for (int i = 0; i < iCount; i++) {
							name = ReadAttributeAsText("Name");
							type = ReadAttributeAsText("Type");
							ISDSensor newSensor = new ISDSensor(name, type);
							sensors.Add(newSensor);
							if (i + 1 < iCount && !_XMLParser.ReadToNextSibling(ELEMENT_ID_ISD_SENSOR)) {
								ThrowReadException(ErrorCodeType.ISD_SENSOR_ID_NOT_FOUND);
							}
						}
						ParseLocationPop(ELEMENT_ID_ISD_SENSOR);
					}
					_XMLParser.ReadToNextNode();
					newProperties.ISDChannel.SetValue(iIndex, iCount, sensors, bAuto, bRevOrder, bPowerUpAck);
					break;

				// Every one of these holds a plain Boolean property, so a single read of Value
				// covers them all.
				case PropertyType.BOOLEAN_HAS_DISPLAY:
				case PropertyType.BOOLEAN_HAS_ETHERNET:
				case PropertyType.BOOLEAN_HAS_ANALOG_INPUT:
				case PropertyType.BOOLEAN_INPUT_ACTIVE_LOCKOUT:
				case PropertyType.BOOLEAN_IS_EXPANDABLE:
				case PropertyType.BOOLEAN_MONITORED_RESET:
				case PropertyType.BOOLEAN_MUTE_ON_POWER_UP:
				case PropertyType.BOOLEAN_PROFINET_ENABLED:
				case PropertyType.BOOLEAN_MANUAL_UPSTROKE_SETTING:
				case PropertyType.BOOLEAN_HAS_CLOSED_LOOP_OUTPUT_CONTROL:
				case PropertyType.BOOLEAN_IS_SINGLE_SIGNAL_INITIATION:
				case PropertyType.BOOLEAN_IS_PRESS_DUAL_PRESSURE:
				case PropertyType.BOOLEAN_IS24VOLTAGEMODEL:
				case PropertyType.BOOLEAN_HAS_ISD:
				case PropertyType.BOOLEAN_DISABLETESTPULSE:
				case PropertyType.BOOLEAN_ETHERCAT_ENABLED:
					(property as Property.Boolean).Value = ReadAttributeAsBoolean("Value");
					break;

				// Each part is range-checked on its own. DateTime then rejects dates that do not
				// exist, such as 31 April, with ArgumentOutOfRangeException rather than
				// XMLReadException.
				case PropertyType.CREATION_DATE:
					Property.CreationDate creationDateProperty = property as Property.CreationDate;
					int year = 0;
					int month = 0;
					int day = 0;
					int hour = 0;
					int minutes = 0;
					int seconds = 0;

					year = ReadAttributeAsInt32("Year", 2012, 2100);
					month = ReadAttributeAsInt32("Month", 1, 12);
					day = ReadAttributeAsInt32("Day", 1, 32);
					hour = ReadAttributeAsInt32("Hour", 0, 23);
					minutes = ReadAttributeAsInt32("Minute", 0, 59);
					seconds = ReadAttributeAsInt32("Second", 0, 59);

					creationDateProperty.Value = new DateTime(year, month, day, hour, minutes, seconds);
					break;

				case PropertyType.PROJECT_DATE:
					Property.ProjectDate projectDateProperty = property as Property.ProjectDate;
					int year2 = 0;
					int month2 = 0;
					int day2 = 0;
					int hour2 = 0;
					int minutes2 = 0;
					int seconds2 = 0;

					year2 = ReadAttributeAsInt32("Year", 2012, 2100);
					month2 = ReadAttributeAsInt32("Month", 1, 12);
					day2 = ReadAttributeAsInt32("Day", 1, 32);
					hour2 = ReadAttributeAsInt32("Hour", 0, 23);
					minutes2 = ReadAttributeAsInt32("Minute", 0, 59);
					seconds2 = ReadAttributeAsInt32("Second", 0, 59);

					projectDateProperty.Value = new DateTime(year2, month2, day2, hour2, minutes2, seconds2);
					break;

				// Time limits carry their own LowerLimit and UpperLimit. An out-of-range Value
				// throws rather than being clamped, because the default throwIfOutOfRange is used.
				case PropertyType.TIME_LIMIT_BYPASS:
				case PropertyType.TIME_LIMIT_DEBOUNCE_CLOSED_OPEN:
				case PropertyType.TIME_LIMIT_DEBOUNCE_OPEN_CLOSED:
				case PropertyType.TIME_LIMIT_MAXIMUM_ENABLING:
					Property.TimeLimit timeLimit = property as Property.TimeLimit;
					timeLimit.Value = ReadAttributeAsTimeSpan("Value", timeLimit.LowerLimit, timeLimit.UpperLimit);
					break;

				case PropertyType.TIME_LIMIT_MUTING_END_DELAY:
					Property.TimeLimit timeLimit2 = property as Property.TimeLimit;
					timeLimit2.Value = ReadAttributeAsTimeSpan("Value", timeLimit2.LowerLimit, timeLimit2.UpperLimit);
					break;

				case PropertyType.TIME_LIMIT_INCH_PERIOD:
					Property.TimeLimit timeLimit3 = property as Property.TimeLimit;
					timeLimit3.Value = ReadAttributeAsTimeSpan("Value", timeLimit3.LowerLimit, timeLimit3.UpperLimit);
					break;

				case PropertyType.TIME_LIMIT_INCH_DUTY_CYCLE:
					Property.TimeLimit timeLimit4 = property as Property.TimeLimit;
					timeLimit4.Value = ReadAttributeAsTimeSpan("Value", timeLimit4.LowerLimit, timeLimit4.UpperLimit);
					break;

				// Besides the time value, a network timeout stores whether it is enabled, and both
				// attributes are required.
				case PropertyType.NETWORK_TIMEOUT:
					Property.NetworkTimeout networkTimeout = property as Property.NetworkTimeout;
					networkTimeout.Value = ReadAttributeAsTimeSpan("Value", networkTimeout.LowerLimit, networkTimeout.UpperLimit);
					networkTimeout.Enabled = ReadAttributeAsBoolean("Enabled");
					break;

				// Muting limits store an Infinite flag alongside the time, and the time is still
				// range-checked when Infinite is true.
				case PropertyType.TIME_LIMIT_MUTING:
					Property.TimeLimits.Muting mutingTimeLimit = property as Property.TimeLimits.Muting;
					mutingTimeLimit.Value = ReadAttributeAsTimeSpan(attributeID: "Value",
						minimumValue: mutingTimeLimit.LowerLimit,
						maximumValue: mutingTimeLimit.UpperLimit);
					mutingTimeLimit.IsInfinite = ReadAttributeAsBoolean("Infinite");
					break;

				// Unlike the plain time limits, the delay time is clamped to the output delay's
				// limits instead of throwing, so a delay above UpperLimit is stored as UpperLimit.
				// The cancel and end-logic attributes must be present, but an unrecognised value
				// leaves the current setting in place.
				case PropertyType.SAFETY_OUTPUT_DELAY:
					newProperties.OutputDelay.DelayType = ReadAttributeAsOutputDelayType("DelayType");
					newProperties.OutputDelay.DelayValue = ReadAttributeAsTimeSpan("DelayTime", newProperties.OutputDelay.LowerLimit, newProperties.OutputDelay.UpperLimit, false);

					OffDelayCancelType offDelayCancelType;
					if (TryReadAttributeAsOffDelayCancelType("OffDelayCancelType", out offDelayCancelType)) {
						newProperties.OutputDelay.OffDelayCancelType = offDelayCancelType;
					}
					OffDelayEndLogicType offDelayEndLogicType;
					if (TryReadAttributeAsOffDelayEndLogicType("OffDelayEndLogicType", out offDelayEndLogicType)) {
						newProperties.OutputDelay.OffDelayEndLogicType = offDelayEndLogicType;
					}
					break;

				// One-shot mode follows the same approach: the mode must be known, the delay is
				// clamped, and the cancel type is applied only when it is recognised.
				case PropertyType.ENUMERATION_ONESHOT_MODE:
					Property.Enumerations.OneShotMode oneShotModeTimeLimit = newProperties.OneShotMode;
					oneShotModeTimeLimit.OneShotModeType = ReadAttributeAsOneShotModeType("OneShotType");
					oneShotModeTimeLimit.DelayValue = ReadAttributeAsTimeSpan("DelayTime", oneShotModeTimeLimit.LowerLimit, oneShotModeTimeLimit.UpperLimit, false);

					OneShotCancelType oneShotCancelType;
					if (TryReadAttributeAsOneShotCancelType("OneShotCancelType", out oneShotCancelType)) {
						oneShotModeTimeLimit.OneShotCancelTypeValue = oneShotCancelType;
					}
					break;

				// Entries are appended to the reset option list already in the owner, one per
				// Entry child, and Count 0 reads no children. The count is bounded by
				// ResetManager.TOTAL_RESET_TYPES.
				case PropertyType.SELECTION_RESET_OPTIONS:
					ManualResetOptionType resetOption;
					int resetOptionCount = 0;
					resetOptionCount = ReadAttributeAsInt32("Count", 0, ResetManager.TOTAL_RESET_TYPES);
					if (resetOptionCount > 0) {
						ParseLocationPushElement(ELEMENT_ID_ENTRY);
						if (!_XMLParser.ReadToSubElement(ELEMENT_ID_ENTRY)) {
							ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
						}
						for (int i = 0; i < resetOptionCount; i++) {
							resetOption = ReadAttributeAsManualResetOptionType("Value");
							newProperties.ResetOptions.Value.Add(resetOption);
							if (i + 1 < resetOptionCount && !_XMLParser.ReadToNextSibling(ELEMENT_ID_ENTRY)) {
								ThrowReadException(ErrorCodeType.READ_TO_NEXT_SIBLING_FAILED);
							}
						}
						ParseLocationPop(ELEMENT_ID_ENTRY);
						_XMLParser.ReadToNextNode();
					}
					break;

				// Selection properties refer to another element by BitIndex, so the target must
				// already be registered in BitIndexes when this property is read; otherwise
				// ELEMENT_VIA_BIT_INDEX_FAILED is thrown. A registered element of the wrong kind
				// gives the case's EXPECTING_ code.
				case PropertyType.SELECTION_SAFETY_OUTPUT:
					Element.Base mutingElement = null;
					index = ReadAttributeAsInt32("BitIndex", 1, _Project.BitIndexes.MaximumBitIndex);
					mutingElement = _Project.BitIndexes.GetElementViaBitIndex(index);
					if (mutingElement == null) {
						ThrowReadException(ErrorCodeType.ELEMENT_VIA_BIT_INDEX_FAILED);
					}
					else if (!(mutingElement is Element.SafetyOutput)) {
						ThrowReadException(ErrorCodeType.EXPECTING_SAFETY_OUTPUT);
					}
					newProperties.SafetyOutputSelector.Value = (mutingElement as Element.SafetyOutput);
					break;

				// A Value of NOTUSED, in any letter case, clears the link and BitIndex is then not
				// read. Any other Value requires a BitIndex that names a registered safety output.
				case PropertyType.SELECTION_LINK_TO_SAFETY_OUTPUT:
					Element.Base linkToSafetyOutputElement = null;
					index = 0;

					if (ReadAttributeAsText("Value").ToUpper() != "NOTUSED") {
						index = ReadAttributeAsInt32("BitIndex", 1, _Project.BitIndexes.MaximumBitIndex);
						linkToSafetyOutputElement = _Project.BitIndexes.GetElementViaBitIndex(index);
						if (linkToSafetyOutputElement == null) {
							ThrowReadException(ErrorCodeType.ELEMENT_VIA_BIT_INDEX_FAILED);
						}
						else if (!(linkToSafetyOutputElement is Element.SafetyOutput)) {
							ThrowReadException(ErrorCodeType.EXPECTING_SAFETY_OUTPUT);
						}

						newProperties.LinkToSafetyOutputSelector.Value = (linkToSafetyOutputElement as Element.SafetyOutput);
					}
					else {
						newProperties.LinkToSafetyOutputSelector.Value = null;
					}

					break;

				case PropertyType.SELECTION_INPUT:
					Element.Base inputElement = null;
					index = ReadAttributeAsInt32("BitIndex", 1, _Project.BitIndexes.MaximumBitIndex);
					inputElement = _Project.BitIndexes.GetElementViaBitIndex(index);
					if (inputElement == null) {
						ThrowReadException(ErrorCodeType.ELEMENT_VIA_BIT_INDEX_FAILED);
					}
					else if (!(inputElement is Element.Input)) {
						ThrowReadException(ErrorCodeType.EXPECTING_INPUT);
					}
					newProperties.InputSelector.Value = (inputElement as Element.Input);
					break;

				// Generic block selections accept any Element.Block.
				case PropertyType.SELECTION_FUNCTION_BLOCK:
					Element.Base fblockElement = null;
					index = ReadAttributeAsInt32("BitIndex", 1, _Project.BitIndexes.MaximumBitIndex);
					fblockElement = _Project.BitIndexes.GetElementViaBitIndex(index);
					if (fblockElement == null) {
						ThrowReadException(ErrorCodeType.ELEMENT_VIA_BIT_INDEX_FAILED);
					}
					else if (!(fblockElement is Element.Block)) {
						ThrowReadException(ErrorCodeType.EXPECTING_BLOCK_ELEMENT);
					}
					newProperties.FunctionBlockSelector.Value = (fblockElement as Element.Block);
					break;

				// Press function block selections must resolve to a PressControl, which is
				// narrower than the generic block selection above.
				case PropertyType.SELECTION_PRESS_FUNCTION_BLOCK:
					Element.Base fblockpressElement = null;
					index = ReadAttributeAsInt32("BitIndex", 1, _Project.BitIndexes.MaximumBitIndex);
					fblockpressElement = _Project.BitIndexes.GetElementViaBitIndex(index);
					if (fblockpressElement == null) {
						ThrowReadException(ErrorCodeType.ELEMENT_VIA_BIT_INDEX_FAILED);
					}
					else if (!(fblockpressElement is PressControl)) {
						ThrowReadException(ErrorCodeType.EXPECTING_BLOCK_ELEMENT);
					}
					newProperties.PressFunctionBlockSelector.Value = (fblockpressElement as PressControl);
					break;

				// Group 0 to 3 is cast directly to the location's group enum, and Index is bounded
				// 0 to 255; the PROFINET location below uses the same layout.
				case PropertyType.SELECTION_ETHERCAT_LOCATION:
					newProperties.EthercatLocation.Group = (EthercatLocation.EthercatGroup)ReadAttributeAsInt32("Group", 0, 3);
					newProperties.EthercatLocation.Index = ReadAttributeAsInt32("Index", 0, 255);
					break;

				case PropertyType.SELECTION_PROFINET_LOCATION:
					newProperties.ProfinetLocation.Group = (ProfinetLocation.ProfinetGroup)ReadAttributeAsInt32("Group", 0, 3);
					newProperties.ProfinetLocation.Index = ReadAttributeAsInt32("Index", 0, 255);
					break;

				// Any element implementing IManualReset is accepted, whatever its element kind.
				case PropertyType.SELECTION_MANUAL_RESET_INPUT:
					Element.Base manualResetSelector = null;
					index = ReadAttributeAsInt32("BitIndex", 1, _Project.BitIndexes.MaximumBitIndex);
					manualResetSelector = _Project.BitIndexes.GetElementViaBitIndex(index);
					if (manualResetSelector == null) {
						ThrowReadException(ErrorCodeType.ELEMENT_VIA_BIT_INDEX_FAILED);
					}
					else if (!(manualResetSelector is IManualReset)) {
						ThrowReadException(ErrorCodeType.EXPECTING_MANUAL_RESET);
					}

					newProperties.ManualResetInputSelector.Value = (manualResetSelector as IManualReset);
					break;

				// Muting and bypass block selections accept any Element.FunctionBlock.
				case PropertyType.SELECTION_MUTING_BLOCK:
					Element.Base mutingElementSelector = null;
					index = ReadAttributeAsInt32("BitIndex", 1, _Project.BitIndexes.MaximumBitIndex);
					mutingElementSelector = _Project.BitIndexes.GetElementViaBitIndex(index);
					if (mutingElementSelector == null) {
						ThrowReadException(ErrorCodeType.ELEMENT_VIA_BIT_INDEX_FAILED);
					}
					else if (!(mutingElementSelector is Element.FunctionBlock)) {
						ThrowReadException(ErrorCodeType.EXPECTING_BLOCK_ELEMENT);
					}
					newProperties.MutingBlockSelector.Value = (mutingElementSelector as Element.FunctionBlock);
					break;

				case PropertyType.SELECTION_BYPASS_BLOCK:
					Element.Base bypassElementSelector = null;
					index = ReadAttributeAsInt32("BitIndex", 1, _Project.BitIndexes.MaximumBitIndex);
					bypassElementSelector = _Project.BitIndexes.GetElementViaBitIndex(index);
					if (bypassElementSelector == null) {
						ThrowReadException(ErrorCodeType.ELEMENT_VIA_BIT_INDEX_FAILED);
					}
					else if (!(bypassElementSelector is Element.FunctionBlock)) {
						ThrowReadException(ErrorCodeType.EXPECTING_BLOCK_ELEMENT);
					}
					newProperties.BypassBlockSelector.Value = (bypassElementSelector as Element.FunctionBlock);
					break;

				// These indexes are bounded only here: virtual status output numbers up to the
				// maximum count minus one, virtual input bits 0 to 63, and virtual reset bits 0 to
				// 15.
				case PropertyType.SELECTION_VIRTUAL_STATUS_OUTPUT_NUMBER:
					newProperties.VirtualStatusOutputNumber.Value = ReadAttributeAsInt32("Value", 0, Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUTS - 1);
					break;
				case PropertyType.SELECTION_VIRTUAL_INPUT_BITINDEX:
					newProperties.VirtualInputBitIndex.Value = ReadAttributeAsInt32("Value", 0, 63);
					break;
				case PropertyType.SELECTION_VIRTUAL_RESET_BITINDEX:
					newProperties.VirtualResetBitIndex.Value = ReadAttributeAsInt32("Value", 0, 15);
					break;

				case PropertyType.ENUMERATION_BYPASS_OVERRIDE_MODE:
					newProperties.BypassOverrideMode.Value = this.ReadAttributeAsBypassOverrideModeType("Value");
					break;
				case PropertyType.ENUMERATION_MUTING_MODE:
					newProperties.MutingMode.Value = this.ReadAttributeAsMutingModeType("Value");
					break;
				case PropertyType.ENUMERATION_OUTPUT_CONTROL:
					newProperties.OutputControl.Value = this.ReadAttributeAsOutputControlType("Value");
					break;
				case PropertyType.ENUMERATION_POWER_UP_MODE:
					newProperties.PowerUpMode.Value = this.ReadAttributeAsPowerUpType("Value");
					break;
				case PropertyType.ENUMERATION_SIMULTANEITY:
					newProperties.Simultaneity.Value = this.ReadAttributeAsSimulteneityType("Value");
					break;
				case PropertyType.ENUMERATION_SIGNAL_CONVENTION:
					newProperties.SignalConvention.Value = this.ReadAttributeAsSignalConventionType("Value");
					break;

				case PropertyType.ENUMERATION_FLASHING_RATE:
					newProperties.FlashingRate.Value = this.ReadAttributeAsFlashingRateType("Value");
					break;

				case PropertyType.ENUMERATION_INPUT_CLASS:
					newProperties.InputClass.Value = this.ReadAttributeAsInputClassType("Value");
					break;

				// The address texts, link option and controller name are required. The four flags
				// are read only when their attribute has text; otherwise the owner's values stay.
				case PropertyType.ETHERNET_SETTINGS:

					newProperties.EthernetSettings.IPAddress.Text = ReadAttributeAsText("IPAddress");
					newProperties.EthernetSettings.SubnetMask.Text = ReadAttributeAsText("SubnetMask");
					newProperties.EthernetSettings.GatewayAddress.Text = ReadAttributeAsText("GatewayAddress");
					newProperties.EthernetSettings.LinkOption = ReadAttributeAsLinkOptionType("LinkOption");

					if (_XMLParser.GetAttributeValue("EthernetEnabled").Length > 0) {
						newProperties.EthernetSettings.EthernetEnabled = ReadAttributeAsBoolean("EthernetEnabled");
					}
					if (_XMLParser.GetAttributeValue("IsQuickSetIPSet").Length > 0) {
						newProperties.EthernetSettings.QuickSetIPFlag = ReadAttributeAsBoolean("IsQuickSetIPSet");
					}
					if (_XMLParser.GetAttributeValue("CveEnabled").Length > 0) {
						newProperties.EthernetSettings.CveEnabled = ReadAttributeAsBoolean("CveEnabled");
					}
					if (_XMLParser.GetAttributeValue("LveEnabled").Length > 0) {
						newProperties.EthernetSettings.LveEnabled = ReadAttributeAsBoolean("LveEnabled");
					}

					newProperties.EthernetSettings.ControllerName = ReadAttributeAsText("ControllerName");
					break;

				case PropertyType.MODBUS_SETTINGS:
					newProperties.ModbusSettings.SwapCharacterBytes = ReadAttributeAsBoolean("SwapCharacterBytes");
					newProperties.ModbusSettings.NumericalFormat32Bit = ReadAttributeAsNumericalFormat32BitType("NumericalFormat32Bit");
					break;

				case PropertyType.EIP_PCCC_SETTINGS:
					newProperties.EIPPCCCSettings.SwapCharacterBytes = ReadAttributeAsBoolean("SwapCharacterBytes");
					newProperties.EIPPCCCSettings.NumericalFormat32Bit = ReadAttributeAsNumericalFormat32BitType("NumericalFormat32Bit");
					newProperties.EIPPCCCSettings.StringLengthType = ReadAttributeAsStringLengthType("StringLengthType");
					break;

				// Output nodes store only what they allow: Visibility is read when the node is
				// collapsible and Polarity when it is invertible. Any other attributes on the
				// element are ignored.
				case PropertyType.NODE_OUTPUT_PRIMARY:
				case PropertyType.NODE_OUTPUT_SECONDARY:
				case PropertyType.NODE_OUTPUT_UP:
				case PropertyType.NODE_OUTPUT_DOWN:
				case PropertyType.NODE_OUTPUT_HIGH:
				case PropertyType.NODE_OUTPUT_LOW:
					Property.OutputNode node = property as Property.OutputNode;

					if (node.IsCollapsible) {
						node.Visibility = ReadAttributeAsNodeVisibility("Visibility");
					}
					if (node.IsInvertible) {
						node.Polarity = ReadAttributeAsNodePolarity("Polarity");
					}
					break;

				// Page, Row and Column are bounded by the diagram constants. Pages are created
				// until pageIndex exists, so Page 2 on a project with one page adds two pages
				// first; the location then refers to that project Page object.
				case PropertyType.LOCATION_MASTER:
					if (_Project == null) {
						ThrowReadException(ErrorCodeType.NULL_PROJECT_DETECTED);
					}
					int pageIndex = 0;
					int pageRow = 0;
					int pageColumn = 0;
					pageIndex = ReadAttributeAsInt32("Page", 0, Constants.MAXIMUM_FUNCTIONAL_DIAGRAM_PAGES - 1);
					pageRow = ReadAttributeAsInt32("Row", 0, Constants.FUNCTIONAL_DIAGRAM_ROWS - 1);
					pageColumn = ReadAttributeAsInt32("Column", 0, Constants.FUNCTIONAL_DIAGRAM_COLUMNS - 1);

					while (_Project.FunctionalPages.Count <= pageIndex) {
						_Project.AddNewFunctionalPage();
					}
					Page page = _Project.FunctionalPages[pageIndex];

					newProperties.MasterLocation.Value.Page = page;
					newProperties.MasterLocation.Value.Row = pageRow;
					newProperties.MasterLocation.Value.Column = pageColumn;
					break;

				case PropertyType.BOOLEAN_ENABLE_STARTUP_TEST:
					(property as Property.Boolean).Value = ReadAttributeAsBoolean("Value");
					break;
				// ReadAttributeAsInt32 trims the trailing space from these attribute names. If
				// either bound is under 2000, both are read as hundredths and Is24VoltageModel is
				// set, so 1800 and 2640 become 18.00 and 26.40. Otherwise both are divided by
				// BUS_MONITOR_VOLTAGE_CONVERTER_VER_2.
				case PropertyType.VOLTAGE_RANGE:
					int lowerVoltageLimit = ReadAttributeAsInt32("LowerValue ", Constants.BUS_MONITOR_LOWER_VOLTAGE_LIMIT, Constants.BUS_MONITOR_UPPER_VOLTAGE_LIMIT);
					int upperVoltageLimit = ReadAttributeAsInt32("UpperValue ", Constants.BUS_MONITOR_LOWER_VOLTAGE_LIMIT, Constants.BUS_MONITOR_UPPER_VOLTAGE_LIMIT);
					if (lowerVoltageLimit < 2000 || upperVoltageLimit < 2000) {
						newProperties.VoltageRange.Value.LowerValue = (decimal)lowerVoltageLimit / 100.0M;
						newProperties.VoltageRange.Value.UpperValue = (decimal)upperVoltageLimit / 100.0M;
						newProperties.Is24VoltageModel.Value = true;
					}
					else {
						newProperties.VoltageRange.Value.LowerValue = (decimal)lowerVoltageLimit / Constants.BUS_MONITOR_VOLTAGE_CONVERTER_VER_2;
						newProperties.VoltageRange.Value.UpperValue = (decimal)upperVoltageLimit / Constants.BUS_MONITOR_VOLTAGE_CONVERTER_VER_2;
					}
					break;
				// Bounded to 0 through 65535, so the cast to ushort keeps the value unchanged.
				case PropertyType.ACTUATION_CODE:
					int iActuationCode = ReadAttributeAsInt32("Value", 0, 65535);
					newProperties.ActuationCode.Value = (ushort)iActuationCode;
					break;

				// Reads the Event children into a new list that replaces the whole configured
				// list. EventCount is range-checked but does not drive the loop: the first Event
				// and then every following Event sibling is read.
				case PropertyType.PRESS_CONTROL_COLOR_CONFIG:
					List<PressControl3ColorEvent> events = new List<PressControl3ColorEvent>();
					this.ReadAttributeAsInt32("EventCount", 0, ushort.MaxValue);

					#region ReadEvents
					this.ParseLocationPushElement(ELEMENT_ID_EVENT);
					this._XMLParser.ReadToSubElement(ELEMENT_ID_EVENT);
					do {
						PressControl3ColorEvent newEvent = new PressControl3ColorEvent();
						newEvent.Parent = newProperties.PressControlColorConfig;

						newEvent.Id = this.ReadAttributeAsInt32("Id", 0, 100);
						newEvent.Name = this.ReadAttributeAsText("Name");

						string c1Value = this.ReadAttributeAsText("C1Value");
						// C1Value is required and must parse as a PressControlEventOPValue, or
						// Enum.Parse throws ArgumentException. C2Value and C3Value may be empty,
						// which leaves those fields at their defaults.
						newEvent.C1Value = (PressControlEventOPValue)Enum.Parse(typeof(PressControlEventOPValue), c1Value);

						string c2Value = this.ReadAttributeAsText("C2Value");
						if (!string.IsNullOrEmpty(c2Value))
							newEvent.C2Value = (PressControlEventOPValue)Enum.Parse(typeof(PressControlEventOPValue), c2Value);

						string c3Value = this.ReadAttributeAsText("C3Value");
						if (!string.IsNullOrEmpty(c3Value))
							newEvent.C3Value = (PressControlEventOPValue)Enum.Parse(typeof(PressControlEventOPValue), c3Value);

						events.Add(newEvent);

					} while (this._XMLParser.ReadToNextSibling(ELEMENT_ID_EVENT));

					this.ParseLocationPop(ELEMENT_ID_EVENT);
					newProperties.PressControlColorConfig.Value = events;

					#endregion ReadEvents

					break;
				// Same shape as the colour events. Count is only range-checked, and each Node
				// sibling becomes a ClosedLoopOutputNode, initialised before its Name, Id (1 to
				// 6), Type and SelectedAVM are set. The resulting list replaces the property's
				// value.
				case PropertyType.CLOSED_LOOP_OUTPUTS:
					List<ClosedLoopOutputNode> nodes = new List<ClosedLoopOutputNode>();

					this.ReadAttributeAsInt32("Count", 0, ushort.MaxValue);

					#region ReadEvents
					this.ParseLocationPushElement(ELEMENT_ID_NODE);
					this._XMLParser.ReadToSubElement(ELEMENT_ID_NODE);
					do {
						ClosedLoopOutputNode newNode = new ClosedLoopOutputNode();
						newNode.Intialize();
						newNode.OutputNodeName = this.ReadAttributeAsText("Name");
						newNode.OutputNodeIndex = this.ReadAttributeAsInt32("Id", 1, 6);
						newNode.OutputNodeType = this.ReadAttributeAsPropertyType("Type");
						newNode.SelectedAVM = this.ReadAttributeAsText("SelectedAVM");
						nodes.Add(newNode);

					} while (this._XMLParser.ReadToNextSibling(ELEMENT_ID_NODE));

					this.ParseLocationPop(ELEMENT_ID_EVENT);
					newProperties.ClosedLoopOutputs.Value = nodes;

					#endregion ReadEvents
					break;
				// Any property type found in the owner but without a case here is a read error, so
				// adding a property type to the owners also needs a case in this switch.
				default:
					ThrowReadException(ErrorCodeType.PROPERTY_TYPE_INVALID);
					break;
			}

			return rRet;
		}

		/// <summary>
		/// Reads one input-node Property element during the second pass. The header attributes
		/// configure the node, then each Node child connects one enabled source to an output node
		/// of an element found by bit index. newProperties is the copy that the caller applies
		/// afterwards.
		/// </summary>
		private void ReadElementInputNodeProperty(Owner newProperties) {
			PropertyType xmlNodeType;
			int length = 0;
			int count;

			if (newProperties == null) {
				ThrowReadException(ErrorCodeType.NULL_PROJECT_DETECTED);
			}

			xmlNodeType = ReadAttributeAsPropertyType("Type");
			Property.Base property = newProperties.LookupProperty(xmlNodeType);

			if (property == null) {
				ThrowReadException(ErrorCodeType.PROPERTY_NOT_FOUND);
			}

			if (!(property is InputNode)) {
				ThrowReadException(ErrorCodeType.EXPECTING_INPUT_NODE);
			}

			InputNode inputNode = property as InputNode;
			// A collapsible node without a Visibility attribute is set to Visible; a node that is
			// not collapsible keeps its visibility untouched.
			if (inputNode.IsCollapsible == true) {
				if (_XMLParser.GetAttributeValue("Visibility").Length > 0) {
					inputNode.Visibility = ReadAttributeAsNodeVisibility("Visibility");
					if (xmlNodeType == PropertyType.NODE_INPUT_THC && inputNode.Visibility == NodeVisibility.Collapsed) {
						foreach (InputNode.Source src in newProperties.InputNodeTHC.Sources) {
							if (src.Mutability == NodeMutability.Static) {
								//THC node cannot be collapsed if it contains static source id
								inputNode.Visibility = NodeVisibility.Visible;
								break;
							}
						}
					}
				}
				else {
					inputNode.Visibility = NodeVisibility.Visible;
				}
			}

			// Both counts are bounded by MaximumConnections. EnabledSourcesCount is set before the
			// source loop, which indexes EnabledSources and bounds each SourceIndex by this count.
			count = ReadAttributeAsInt32("Count", 0, inputNode.MaximumConnections);
			length = ReadAttributeAsInt32("EnabledSources", 0, inputNode.MaximumConnections);

			inputNode.EnabledSourcesCount = length;

			// For AVM nodes, a node-level MonitoringTimeLimit that is present and non-empty is
			// read once here and later given to every source.
			Nullable<TimeSpan> sourceTimeLimit = null;
			if (inputNode.Type == PropertyType.NODE_INPUT_AVM && !String.IsNullOrEmpty(_XMLParser.GetAttributeValue("MonitoringTimeLimit"))) {
				sourceTimeLimit = ReadAttributeAsTimeSpan("MonitoringTimeLimit", InputNodeAVM.AVMSource._MonitoringTimeLimitLower,
						InputNodeAVM.AVMSource._MonitoringTimeLimitUpper);
			}

			// A node with zero connections written as an empty element needs nothing more. A zero
			// count on a non-empty element still walks its Node children.
			if (count == 0 && _XMLParser.Reader.IsEmptyElement) {
				return;
			}

			ParseLocationPushElement(ELEMENT_ID_NODE);
			if (!_XMLParser.ReadToSubElement(ELEMENT_ID_NODE)) {
				ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
			}
			// SourceIndex values must be unique within the node, and a repeat throws
			// INPUT_NODE_DUPLICATE_CONNECTION.
			HashSet<int> sourceIndexValues = new HashSet<int>();
			do {
				xmlNodeType = ReadAttributeAsPropertyType("Type");

				int sourceIndex = ReadAttributeAsInt32("SourceIndex", 0, inputNode.EnabledSourcesCount);
				if (sourceIndexValues.Contains(sourceIndex)) {
					ThrowReadException(ErrorCodeType.INPUT_NODE_DUPLICATE_CONNECTION);
				}
				else {
					sourceIndexValues.Add(sourceIndex);
				}

				NodePolarity polarity = ReadAttributeAsNodePolarity("Polarity");
				// A polarity of None leaves the source's current polarity, and Mutability follows
				// the same rule.
				if (polarity != NodePolarity.None) {
					inputNode.EnabledSources[sourceIndex].Polarity = polarity;
				}

				NodeMutability nodeMutability = ReadAttributeAsNodeMutability("Mutability");
				if (nodeMutability != NodeMutability.None) {
					inputNode.EnabledSources[sourceIndex].Mutability = nodeMutability;
				}

				if (inputNode is InputNodeAVM) {
					InputNodeAVM.AVMSource src = (inputNode.EnabledSources[sourceIndex] as InputNodeAVM.AVMSource);
					TimeSpan attributeValue = 
							ReadAttributeAsTimeSpan("MonitoringTimeLimit",
							src.MonitoringTimeLimitLower, 
							src.MonitoringTimeLimitUpper);
					// A MonitoringTimeLimit on the node itself, read for AVM nodes, overrides
					// each source's own value. Each source's attribute is still required and
					// range-checked either way.
					src.MonitoringTimeLimit = sourceTimeLimit.HasValue ? sourceTimeLimit.Value : attributeValue;
				}

				// An empty Type (NODE_EMPTY) marks an unconnected slot, which has no output node to resolve
				if (xmlNodeType != PropertyType.NODE_EMPTY) {
					// The output node is chosen by the entry's Type among the six output-node
					// kinds. The element must have that node or the matching _NOT_FOUND code is
					// thrown, and any other Type gives OUTPUT_NODE_INVALID.
					int xmlBitIndex = ReadAttributeAsInt32("BitIndex", 1, _Project.BitIndexes.MaximumBitIndex);
					Element.Base element = _Project.BitIndexes.GetElementViaBitIndex(xmlBitIndex);
					if (element == null) {
						ThrowReadException(ErrorCodeType.ELEMENT_VIA_BIT_INDEX_FAILED);
					}
					Property.OutputNode node = null;
					if (xmlNodeType == PropertyType.NODE_OUTPUT_PRIMARY) {
						if (element.Properties.OutputNodePrimary == null) {
							ThrowReadException(ErrorCodeType.OUTPUT_NODE_PRIMARY_NOT_FOUND);
						}
						node = element.Properties.OutputNodePrimary;
					}
					else if (xmlNodeType == PropertyType.NODE_OUTPUT_SECONDARY) {
						if (element.Properties.OutputNodeSecondary == null) {
							ThrowReadException(ErrorCodeType.OUTPUT_NODE_SECONDARY_NOT_FOUND);
						}
						node = element.Properties.OutputNodeSecondary;
					}
					else if (xmlNodeType == PropertyType.NODE_OUTPUT_UP) {
						if (element.Properties.OutputNodeUp == null) {
							ThrowReadException(ErrorCodeType.OUTPUT_NODE_UP_NOT_FOUND);
						}
						node = element.Properties.OutputNodeUp;
					}
					else if (xmlNodeType == PropertyType.NODE_OUTPUT_DOWN) {
						if (element.Properties.OutputNodeDown == null) {
							ThrowReadException(ErrorCodeType.OUTPUT_NODE_DOWN_NOT_FOUND);
						}
						node = element.Properties.OutputNodeDown;
					}
					else if (xmlNodeType == PropertyType.NODE_OUTPUT_HIGH) {
						if (element.Properties.OutputNodeHigh == null) {
							ThrowReadException(ErrorCodeType.OUTPUT_NODE_HIGH_NOT_FOUND);
						}
						node = element.Properties.OutputNodeHigh;
					}
					else if (xmlNodeType == PropertyType.NODE_OUTPUT_LOW) {
						if (element.Properties.OutputNodeLow == null) {
							ThrowReadException(ErrorCodeType.OUTPUT_NODE_LOW_NOT_FOUND);
						}
						node = element.Properties.OutputNodeLow;
					}
					else {
						ThrowReadException(ErrorCodeType.OUTPUT_NODE_INVALID);
					}
					// Connecting the same output node to two sources of one input node is
					// rejected.
					if (inputNode.IsConnectedTo(node)) {
						ThrowReadException(ErrorCodeType.INPUT_NODE_DUPLICATE_CONNECTION);
					}
					inputNode.EnabledSources[sourceIndex].Node = node;
				}
			} while (_XMLParser.ReadToNextSibling(ELEMENT_ID_NODE));
			ParseLocationPop(ELEMENT_ID_NODE);
		}

		/// <summary>
		/// Basic properties are all types except safety-output links, input nodes and reference
		/// locations. The first-pass section readers read only basic ones, and the late-binding
		/// pass reads the first two.
		/// </summary>
		private bool IsPropertyTypeBasic(string propertyTypeID) {
			if (IsPropertyTypeSafetyOutputLink(propertyTypeID) ||
				IsPropertyTypeInputNode(propertyTypeID) ||
				IsPropertyTypeReferenceLocations(propertyTypeID)) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Each of these prefix tests compares upper-cased text, so letter case in the file does
		/// not matter.
		/// </summary>
		private bool IsPropertyTypeSafetyOutputLink(string propertyTypeID) {
			return propertyTypeID.ToUpper().StartsWith("LINKTOSAFETYOUTPUTSELECTION");
		}

		/// <summary>
		/// For example "InputNode:Primary" becomes "INPUTNODE:PRIMARY", which starts with
		/// "INPUTNODE:".
		/// </summary>
		private bool IsPropertyTypeInputNode(string propertyTypeID) {
			return propertyTypeID.ToUpper().StartsWith("INPUTNODE:");
		}

		private bool IsPropertyTypeReferenceLocations(string propertyTypeID) {
			return propertyTypeID.ToUpper().StartsWith("REFERENCELOCATIONS");
		}

		/// <summary>
		/// Used by the input section to skip EnableStartupTest properties on
		/// InputFailSafe1StartupTest inputs.
		/// </summary>
		private bool IsPropertyTypeEnableStartupTest(string propertyTypeID) {
			return propertyTypeID.ToUpper().StartsWith("ENABLESTARTUPTEST");
		}
		#endregion

		#region Project reading

		/// <summary>
		/// Overlays each Property child on the project defaults. The do-while reads the element
		/// under the cursor before asking for a sibling, so one Property is read before any sibling
		/// is searched for.
		/// </summary>
		private Owner ReadSectionProject() {
			Owner rProjectProperties = Project.DefaultProjectProperties;

			ParseLocationPushElement(ELEMENT_ID_PROPERTY);
			_XMLParser.ReadToSubElement(ELEMENT_ID_PROPERTY);
			do {
				ReadElementBasicProperty(null, rProjectProperties);
			}
			while (_XMLParser.ReadToNextSibling(ELEMENT_ID_PROPERTY));
			ParseLocationPop(ELEMENT_ID_PROPERTY);

			return rProjectProperties;
		}

		private Owner ReadSectionEthernet() {
			Owner rEthernetProperties = Project.DefaultEthernetProperties;

			ParseLocationPushElement(ELEMENT_ID_PROPERTY);
			_XMLParser.ReadToSubElement(ELEMENT_ID_PROPERTY);
			do {
				ReadElementBasicProperty(null, rEthernetProperties);
			}
			while (_XMLParser.ReadToNextSibling(ELEMENT_ID_PROPERTY));
			ParseLocationPop(ELEMENT_ID_PROPERTY);

			return rEthernetProperties;
		}

		/// <summary>
		/// The controller defaults depend on masterId: 3 and 4 each select their own family
		/// descriptor, and any other id selects the base family. Applied properties are counted for
		/// the masterId 2 rule below.
		/// </summary>
		private Owner ReadSectionController(int masterId) {
			Owner rControllerProperties = ModuleXS26Base.FamilyDescriptor.CreateDefaultProperties();
			if (masterId == 3) {
				rControllerProperties = ModuleXS26Evm.FamilyDescriptor.CreateDefaultProperties();
			}
			else if (masterId == 4) {
				rControllerProperties = ModuleSC10.FamilyDescriptor.CreateDefaultProperties();
			}

			int propertyCount = 0;

			ParseLocationPushElement(ELEMENT_ID_PROPERTY);
			_XMLParser.ReadToSubElement(ELEMENT_ID_PROPERTY);
			do {
				propertyCount += ReadElementBasicProperty(null, rControllerProperties) ? 1 : 0;
			}
			while (_XMLParser.ReadToNextSibling(ELEMENT_ID_PROPERTY));
			ParseLocationPop(ELEMENT_ID_PROPERTY);

			// For masterId 2, fewer applied properties than the defaults hold turns HasIsd off.
			// For example, if the defaults hold ten properties and nine are applied from the file,
			// HasIsd becomes false even if the file set it.
			if (masterId == 2) {
				if (propertyCount < rControllerProperties.Count) {
					rControllerProperties.HasIsd.Value = false;
				}
			}

			return rControllerProperties;
		}

		/// <summary>
		/// The allowed add-on count is the maximum, one more when EtherCAT is enabled, and zero on
		/// a project that is not expandable; in that last case any Count above 0 throws
		/// VALUE_TO_HIGH_INT32. Modules are appended in file order, which fixes the positions that
		/// later Module attributes refer to.
		/// </summary>
		private void ReadSectionAddOnModules(bool ethercat = false) {
			int maxAddOnCount = ethercat ? Constants.MAXIMUM_ADD_ON_MODULES + 1 : Constants.MAXIMUM_ADD_ON_MODULES;
			if (!_Project.IsExpandable) {
				maxAddOnCount = 0;
			}

			int addOnCount = ReadAttributeAsInt32("Count", 0, maxAddOnCount);
			if (addOnCount == 0) {
				return;
			}
			ParseLocationPushElement(ELEMENT_ID_ENTRY);
			if (!_XMLParser.ReadToSubElement(ELEMENT_ID_ENTRY)) {
				ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
			}
			for (int i = 0; i < addOnCount; i++) {
				ModuleType xmlModuleType = ReadAttributeAsModuleType("Type");
				bool moduleDescriptorFound = false;
				// The first descriptor whose ModuleType matches creates the module with its
				// default properties; if none matches, DESCRIPTOR_NOT_FOUND_MODULE is thrown.
				foreach (var moduleDescriptor in _Project.ModuleDescriptors) {
					if (moduleDescriptor.ModuleType == xmlModuleType) {
						_Project.AddNewEquipmentModule(moduleDescriptor, moduleDescriptor.CreateDefaultProperties(), false);
						moduleDescriptorFound = true;
						break;
					}
				}
				if (!moduleDescriptorFound) {
					ThrowReadException(ErrorCodeType.DESCRIPTOR_NOT_FOUND_MODULE);
				}
				if (i + 1 < addOnCount && !_XMLParser.ReadToNextSibling(ELEMENT_ID_ENTRY)) {
					ThrowReadException(ErrorCodeType.READ_TO_NEXT_SIBLING_FAILED);
				}
			}
			ParseLocationPop(ELEMENT_ID_ENTRY);
		}

		/// <summary>
		/// Creates each physical input from its module's element descriptor, applies its basic
		/// properties, and registers it under its BitIndex so that later sections can find it.
		/// </summary>
		private void ReadSectionInputDefinitions() {
			int inputCount = ReadAttributeAsInt32("Count", 0, Constants.MAXIMUM_INPUTS);
			if (inputCount == 0) {
				return;
			}

			ParseLocationPushElement(ELEMENT_ID_ENTRY);
			if (!_XMLParser.ReadToSubElement(ELEMENT_ID_ENTRY)) {
				ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
			}

			for (int i = 0; i < inputCount; i++) {
				ElementType xmlInputType = ReadAttributeAsInputType("Type");
				int xmlModuleIndex = ReadAttributeAsInt32("Module", 0, _Project.Modules.Count - 1);

				// Module positions in the file skip the EtherCAT slot: with EtherCAT added, file
				// module 1 is Modules[2], while module 0 stays Modules[0].
				int index = xmlModuleIndex;
				if (index > 0 && _Project.IsEthercatAdded) {
					index++;
				}

				Module module = _Project.Modules[index];
				int xmlBitIndex = ReadAttributeAsInt32("BitIndex", 1, _Project.BitIndexes.MaximumBitIndex);

				PhysicalElementDescriptor elementDescriptor = module.Descriptor.LookupElementDescriptor(xmlInputType) as PhysicalElementDescriptor;
				if (elementDescriptor == null) {
					ThrowReadException(ErrorCodeType.DESCRIPTOR_NOT_FOUND_INPUT);
				}
				Owner properties = elementDescriptor.CreateDefaultProperties();

				ParseLocationPushElement(ELEMENT_ID_PROPERTY);
				if (!_XMLParser.ReadToSubElement(ELEMENT_ID_PROPERTY)) {
					ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
				}
				do {
					// Only basic properties are read now. On InputFailSafe1StartupTest inputs the
					// EnableStartupTest property is skipped, so it keeps the descriptor default.
					if (IsPropertyTypeBasic(_XMLParser.GetAttributeValue("Type"))) {
						bool bAdd = true;
						if (xmlInputType == ElementType.InputFailSafe1StartupTest) {
							if (IsPropertyTypeEnableStartupTest(_XMLParser.GetAttributeValue("Type"))) {
								bAdd = false;
							}
						}

						if (bAdd) {
							ReadElementBasicProperty(module, properties);
						}
					}
				}
				while (_XMLParser.ReadToNextSibling(ELEMENT_ID_PROPERTY));
				ParseLocationPop(ELEMENT_ID_PROPERTY);

				// Registering the bit index is what makes the input reachable by selection and
				// input-node properties read afterwards.
				IPhysicalElement element = _Project.AddNewEquipmentElement(elementDescriptor, properties, false);
				_Project.BitIndexes.DefineEntry(element.AsElementBase, xmlBitIndex);

				// Entries contain Property children and the cursor ends on the last of them, so
				// the next Entry is reached with ReadToFollowing rather than ReadToNextSibling.
				if (i + 1 < inputCount && !_XMLParser.ReadToFollowing(ELEMENT_ID_ENTRY)) {
					ThrowReadException(ErrorCodeType.READ_TO_FOLLOWING_ELEMENT_FAILED);
				}
			}
			ParseLocationPop(ELEMENT_ID_ENTRY);
		}

		/// <summary>
		/// Safety outputs follow the input pattern, but the creation call depends on the type:
		/// solid-state and relay outputs each have their own project method, and any other type
		/// throws SAFETY_OUTPUT_TYPE_INVALID.
		/// </summary>
		private void ReadSectionSafetyOutputDefinitions() {
			int outputCount = ReadAttributeAsInt32("Count", 0, Constants.MAXIMUM_SAFETY_OUTPUTS);
			if (outputCount == 0) {
				return;
			}

			ParseLocationPushElement(ELEMENT_ID_ENTRY);
			if (!_XMLParser.ReadToSubElement(ELEMENT_ID_ENTRY)) {
				ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
			}

			for (int i = 0; i < outputCount; i++) {
				ElementType xmlOutputType = ReadAttributeAsSafetyOutputType("Type");
				int xmlModuleIndex = Convert.ToInt32(_XMLParser.GetAttributeValue("Module"));
				xmlModuleIndex = ReadAttributeAsInt32("Module", 0, _Project.Modules.Count - 1);
				int index = xmlModuleIndex;
				if (index > 0 && _Project.IsEthercatAdded) {
					index++;
				}
				Module module = _Project.Modules[index];
				int xmlBitIndex = ReadAttributeAsInt32("BitIndex", 1, _Project.BitIndexes.MaximumBitIndex);

				PhysicalElementDescriptor elementDescriptor = module.Descriptor.LookupElementDescriptor(xmlOutputType) as PhysicalElementDescriptor;
				if (elementDescriptor == null) {
					ThrowReadException(ErrorCodeType.DESCRIPTOR_NOT_FOUND_SAFETY_OUTPUT);
				}
				Owner properties = elementDescriptor.CreateDefaultProperties();

				ParseLocationPushElement(ELEMENT_ID_PROPERTY);
				if (!_XMLParser.ReadToSubElement(ELEMENT_ID_PROPERTY)) {
					ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
				}
				do {
					if (IsPropertyTypeBasic(_XMLParser.GetAttributeValue("Type"))) {
						ReadElementBasicProperty(module, properties);
					}
				}
				while (_XMLParser.ReadToNextSibling(ELEMENT_ID_PROPERTY));
				ParseLocationPop(ELEMENT_ID_PROPERTY);

				Element.SafetyOutput newOutput = null;
				if (xmlOutputType == ElementType.SAFETY_OUTPUT_SOLID_STATE) {
					newOutput = _Project.AddNewEquipmentSolidStateSafetyOutput(elementDescriptor, properties);
					_Project.BitIndexes.DefineEntry(newOutput, xmlBitIndex);
				}
				else if (xmlOutputType == ElementType.SAFETY_OUTPUT_RELAY) {
					newOutput = _Project.AddNewEquipmentRelaySafetyOutput(elementDescriptor, properties);
					_Project.BitIndexes.DefineEntry(newOutput, xmlBitIndex);
				}
				else {
					ThrowReadException(ErrorCodeType.SAFETY_OUTPUT_TYPE_INVALID);
				}

				if (i + 1 < outputCount && !_XMLParser.ReadToFollowing(ELEMENT_ID_ENTRY)) {
					ThrowReadException(ErrorCodeType.READ_TO_FOLLOWING_ELEMENT_FAILED);
				}
			}
			ParseLocationPop(ELEMENT_ID_ENTRY);
		}

		/// <summary>
		/// Virtual inputs belong to no module. The descriptor is one of four family descriptors
		/// chosen by type, any other type throws DESCRIPTOR_NOT_FOUND_INPUT, and properties are
		/// read with a null module.
		/// </summary>
		private void ReadSectionVirtualInputDefinitions() {
			int inputCount = ReadAttributeAsInt32("Count", 0, int.MaxValue);
			if (inputCount == 0) {
				return;
			}

			ParseLocationPushElement(ELEMENT_ID_ENTRY);
			if (!_XMLParser.ReadToSubElement(ELEMENT_ID_ENTRY)) {
				ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
			}
			for (int i = 0; i < inputCount; i++) {
				ElementType xmlInputType = ReadAttributeAsInputType("Type");
				int xmlBitIndex = ReadAttributeAsInt32("BitIndex", 1, _Project.BitIndexes.MaximumBitIndex);

				VirtualNonSafetyInputDescriptor inputDescriptor = null;
				if (xmlInputType == ElementType.VIRTUAL_NON_SAFETY_INPUT_MANUAL_RESET) {
					inputDescriptor = VirtualManualReset.FamilyDescriptor;
				}
				else if (xmlInputType == ElementType.VIRTUAL_NON_SAFETY_INPUT_ON_OFF) {
					inputDescriptor = VirtualOnOff.FamilyDescriptor;
				}
				else if (xmlInputType == ElementType.VIRTUAL_NON_SAFETY_INPUT_MUTE_ENABLE) {
					inputDescriptor = VirtualMuteEnable.FamilyDescriptor;
				}
				else if (xmlInputType == ElementType.VIRTUAL_NON_SAFETY_INPUT_CANCEL_OFF_DELAY) {
					inputDescriptor = VirtualCancelOffDelay.FamilyDescriptor;
				}
				else {
					ThrowReadException(ErrorCodeType.DESCRIPTOR_NOT_FOUND_INPUT);
				}
				Owner properties = inputDescriptor.CreateDefaultProperties();

				ParseLocationPushElement(ELEMENT_ID_PROPERTY);
				if (!_XMLParser.ReadToSubElement(ELEMENT_ID_PROPERTY)) {
					ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
				}
				do {
					string attributeValue = _XMLParser.GetAttributeValue("Type");
					if (IsPropertyTypeBasic(attributeValue)) {
						ReadElementBasicProperty(null, properties);
					}
				}
				while (_XMLParser.ReadToNextSibling(ELEMENT_ID_PROPERTY));
				ParseLocationPop(ELEMENT_ID_PROPERTY);

				Element.VirtualNonSafetyInput newInput = _Project.AddNewVirtualNonSafetyInput(inputDescriptor, properties);
				_Project.BitIndexes.DefineEntry(newInput, xmlBitIndex);

				if (i + 1 < inputCount && !_XMLParser.ReadToFollowing(ELEMENT_ID_ENTRY)) {
					ThrowReadException(ErrorCodeType.READ_TO_FOLLOWING_ELEMENT_FAILED);
				}
			}
			ParseLocationPop(ELEMENT_ID_ENTRY);
		}

		/// <summary>
		/// For each entry, the first matching descriptor in FunctionBlockDescriptors creates the
		/// block. Mode and press control inputs blocks are additionally read through
		/// ReadFunctionBlock with a fixed descriptor, using PressControlInputsWithSQS on expandable
		/// projects. Any other type without a matching descriptor throws.
		/// </summary>
		private void ReadSectionFunctionBlockDefinitions() {
			int blockCount = ReadAttributeAsInt32("Count", 0, Constants.MAXIMUM_FUNCTION_BLOCKS);
			if (blockCount == 0) {
				return;
			}

			ParseLocationPushElement(ELEMENT_ID_ENTRY);
			if (!_XMLParser.ReadToSubElement(ELEMENT_ID_ENTRY)) {
				ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
			}
			for (int i = 0; i < blockCount; i++) {
				ElementType xmlBlockType = ReadAttributeAsFunctionBlockType("Type");
				int xmlBitIndex = ReadAttributeAsInt32("BitIndex", 1, _Project.BitIndexes.MaximumBitIndex);

				bool blockDescriptorFound = false;
				foreach (var blockDescriptor in _Project.FunctionBlockDescriptors) {
					if (blockDescriptor.ElementType == xmlBlockType) {
						Owner properties = blockDescriptor.CreateDefaultProperties();

						ParseLocationPushElement(ELEMENT_ID_PROPERTY);
						if (!_XMLParser.ReadToSubElement(ELEMENT_ID_PROPERTY)) {
							ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
						}
						do {
							string attributeValue = _XMLParser.GetAttributeValue("Type");
							if (IsPropertyTypeBasic(attributeValue)) {
								ReadElementBasicProperty(null, properties);
							}
						}
						while (_XMLParser.ReadToNextSibling(ELEMENT_ID_PROPERTY));
						ParseLocationPop(ELEMENT_ID_PROPERTY);

						//add block and capure the result
						var newBlock = _Project.AddNewFunctionalBlock(blockDescriptor, properties);
						// The owner's Parent is set after creation, because the block does not
						// exist yet while its properties are read.
						properties.Parent = newBlock;

						SetBlockSpecificInformation(newBlock);

						_Project.BitIndexes.DefineEntry(newBlock, xmlBitIndex);
						blockDescriptorFound = true;
						break;
					}
				}

				if (xmlBlockType == ElementType.FUNCTION_BLOCK_MODE) {
					ReadFunctionBlock(Mode.FamilyDescriptor, xmlBitIndex);
					blockDescriptorFound = true;
				}
				else if (xmlBlockType == ElementType.FUNCTION_BLOCK_PRESS_CONTROL_INPUTS) {
					if (_Project.IsExpandable) {
						ReadFunctionBlock(PressControlInputsWithSQS.FamilyDescriptor, xmlBitIndex);
					}
					else {
						ReadFunctionBlock(PressControlInputs.FamilyDescriptor, xmlBitIndex);
					}
					blockDescriptorFound = true;
				}
				else if (!blockDescriptorFound) {
					ThrowReadException(ErrorCodeType.DESCRIPTOR_NOT_FOUND_FUNCTION_BLOCK);
				}

				if (i + 1 < blockCount && !_XMLParser.ReadToFollowing(ELEMENT_ID_ENTRY)) {
					ThrowReadException(ErrorCodeType.READ_TO_FOLLOWING_ELEMENT_FAILED);
				}
			}
			ParseLocationPop(ELEMENT_ID_ENTRY);
		}

		/// <summary>
		/// Press control blocks also keep their master location in Location, copied from the
		/// MasterLocation property when the block has one.
		/// </summary>
		private void SetBlockSpecificInformation(Element.Block block) {
			if (block is PressControl) {
				var pressBlock = block as PressControl;
				if (block.Properties.MasterLocation != null) {
					pressBlock.Location = block.Properties.MasterLocation.Value;
				}
			}
		}


		/// <summary>
		/// Follows the same steps as the descriptor loop in ReadSectionFunctionBlockDefinitions,
		/// for blocks whose descriptor is chosen by type rather than found in the project list.
		/// </summary>
		private void ReadFunctionBlock(BlockElementDescriptor descriptor, int bitIndex) {
			Owner properties = descriptor.CreateDefaultProperties();

			ParseLocationPushElement(ELEMENT_ID_PROPERTY);
			if (!_XMLParser.ReadToSubElement(ELEMENT_ID_PROPERTY)) {
				ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
			}
			do {
				string attributeValue = _XMLParser.GetAttributeValue("Type");
				if (IsPropertyTypeBasic(attributeValue)) {
					ReadElementBasicProperty(null, properties);
				}
			}
			while (_XMLParser.ReadToNextSibling(ELEMENT_ID_PROPERTY));
			ParseLocationPop(ELEMENT_ID_PROPERTY);

			//add block and capure the result
			var newBlock = _Project.AddNewFunctionalBlock(descriptor, properties);
			properties.Parent = newBlock;
			SetBlockSpecificInformation(newBlock);
			_Project.BitIndexes.DefineEntry(newBlock, bitIndex);
		}

		/// <summary>
		/// Status outputs are created like inputs but get no bit index, so no other part of the
		/// file can refer to them. Properties of type SystemLockout are skipped.
		/// </summary>
		private void ReadSectionStatusOutputs() {
			int outputCount = ReadAttributeAsInt32("Count", 0, Constants.MAXIMUM_STATUS_OUTPUTS);
			if (outputCount == 0) {
				return;
			}

			ParseLocationPushElement(ELEMENT_ID_ENTRY);
			if (!_XMLParser.ReadToSubElement(ELEMENT_ID_ENTRY)) {
				ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
			}

			for (int i = 0; i < outputCount; i++) {
				ElementType xmlOutputType = ReadAttributeAsStatusOutputType("Type");
				int xmlModuleIndex = ReadAttributeAsInt32("Module", 0, _Project.Modules.Count - 1);

				int index = xmlModuleIndex;
				if (index > 0 && _Project.IsEthercatAdded) {
					index++;
				}

				Module module = _Project.Modules[index];

				PhysicalElementDescriptor elementDescriptor = module.Descriptor.LookupElementDescriptor(xmlOutputType) as PhysicalElementDescriptor;
				if (elementDescriptor == null) {
					ThrowReadException(ErrorCodeType.DESCRIPTOR_NOT_FOUND_STATUS_OUTPUT);
				}
				Owner properties = elementDescriptor.CreateDefaultProperties();

				ParseLocationPushElement(ELEMENT_ID_PROPERTY);
				if (!_XMLParser.ReadToSubElement(ELEMENT_ID_PROPERTY)) {
					ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
				}
				do {
					if (IsPropertyTypeBasic(_XMLParser.GetAttributeValue("Type")) && _XMLParser.GetAttributeValue("Type") != "SystemLockout") {
						ReadElementBasicProperty(module, properties);
					}
				}
				while (_XMLParser.ReadToNextSibling(ELEMENT_ID_PROPERTY));
				ParseLocationPop(ELEMENT_ID_PROPERTY);

				_Project.AddNewEquipmentElement(elementDescriptor, properties, false);

				if (i + 1 < outputCount && !_XMLParser.ReadToFollowing(ELEMENT_ID_ENTRY)) {
					ThrowReadException(ErrorCodeType.READ_TO_FOLLOWING_ELEMENT_FAILED);
				}
			}
			ParseLocationPop(ELEMENT_ID_ENTRY);
		}

		/// <summary>
		/// Descriptors come from the project's virtual status output list, and defaults come from
		/// the project. The Name property is skipped, so names stay as
		/// CreateDefaultVirtualStatusOutputProperties set them.
		/// </summary>
		private void ReadSectionVirtualStatusOutputs() {
			int outputCount = ReadAttributeAsInt32("Count", 0, Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUTS);
			if (outputCount == 0) {
				return;
			}

			ParseLocationPushElement(ELEMENT_ID_ENTRY);
			if (!_XMLParser.ReadToSubElement(ELEMENT_ID_ENTRY)) {
				ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
			}
			for (int i = 0; i < outputCount; i++) {
				ElementType xmlOutputType = ReadAttributeAsStatusOutputType("Type");

				VirtualElementDescriptor elementDescriptor = null;
				foreach (VirtualElementDescriptor vsoDescriptor in _Project.VirtualStatusOutputDescriptors) {
					if (vsoDescriptor.ElementType == xmlOutputType) {
						elementDescriptor = vsoDescriptor;
						break;
					}
				}
				if (elementDescriptor == null) {
					ThrowReadException(ErrorCodeType.DESCRIPTOR_NOT_FOUND_VIRTUAL_STATUS_OUTPUT);
				}
				Owner properties = _Project.CreateDefaultVirtualStatusOutputProperties(elementDescriptor);

				ParseLocationPushElement(ELEMENT_ID_PROPERTY);
				if (!_XMLParser.ReadToSubElement(ELEMENT_ID_PROPERTY)) {
					ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
				}
				do {
					if (IsPropertyTypeBasic(_XMLParser.GetAttributeValue("Type")) && _XMLParser.GetAttributeValue("Type") != "Name") {
						ReadElementBasicProperty(null, properties);
					}
				}
				while (_XMLParser.ReadToNextSibling(ELEMENT_ID_PROPERTY));
				ParseLocationPop(ELEMENT_ID_PROPERTY);

				_Project.AddNewVirtualStatusOutput(elementDescriptor, properties);

				if (i + 1 < outputCount && !_XMLParser.ReadToFollowing(ELEMENT_ID_ENTRY)) {
					ThrowReadException(ErrorCodeType.READ_TO_FOLLOWING_ELEMENT_FAILED);
				}
			}
			ParseLocationPop(ELEMENT_ID_ENTRY);
		}

		/// <summary>
		/// Each entry places the safety output found by BitIndex into the column at Index; an
		/// element of any other kind throws EXPECTING_SAFETY_OUTPUT.
		/// </summary>
		private void ReadSectionVirtualStatusOutputColumns() {
			int columnCount = ReadAttributeAsInt32("Count", 0, Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUT_COLUMNS);
			if (columnCount == 0) {
				return;
			}

			ParseLocationPushElement(ELEMENT_ID_ENTRY);
			if (!_XMLParser.ReadToSubElement(ELEMENT_ID_ENTRY)) {
				ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
			}
			for (int i = 0; i < columnCount; i++) {
				int xmlIndex = ReadAttributeAsInt32("Index", 0, Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUT_COLUMNS - 1);
				int xmlBitIndex = ReadAttributeAsInt32("BitIndex", 1, _Project.BitIndexes.MaximumBitIndex);

				var element = _Project.BitIndexes.GetElementViaBitIndex(xmlBitIndex);
				if (element == null) {
					ThrowReadException(ErrorCodeType.ELEMENT_VIA_BIT_INDEX_FAILED);
				}
				else if (!(element is Element.SafetyOutput)) {
					ThrowReadException(ErrorCodeType.EXPECTING_SAFETY_OUTPUT);
				}

				_Project.AddVirtualStatusOutputColumn(xmlIndex, element as Element.SafetyOutput);

				if (i + 1 < columnCount && !_XMLParser.ReadToFollowing(ELEMENT_ID_ENTRY)) {
					ThrowReadException(ErrorCodeType.READ_TO_FOLLOWING_ELEMENT_FAILED);
				}
			}
			ParseLocationPop(ELEMENT_ID_ENTRY);
		}
		/// <summary>
		/// Auto, Reversed and PowerupAck are project-wide flags: empty text counts as 0, otherwise
		/// the value must be 0 or 1, and 1 sets the flag.
		/// </summary>
		private void ReadSectionIsdInputs() {

			int iSetting = ReadAttributeValue("Auto") != "" ? ReadAttributeAsInt32("Auto", 0, 1) : 0;
			_Project.AutoConfig = iSetting == 1 ? true : false;

			iSetting = ReadAttributeValue("Reversed") != "" ? ReadAttributeAsInt32("Reversed", 0, 1) : 0;
			_Project.ReversedOrder = iSetting == 1 ? true : false;

			iSetting = ReadAttributeValue("PowerupAck") != "" ? ReadAttributeAsInt32("PowerupAck", 0, 1) : 0;
			_Project.PowerupAck = iSetting == 1 ? true : false;

			int inputCount = ReadAttributeAsInt32("Count", 0, 256);
			if (inputCount == 0) {
				return;
			}

			ParseLocationPushElement(ELEMENT_ID_ENTRY);
			if (!_XMLParser.ReadToSubElement(ELEMENT_ID_ENTRY)) {
				ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
			}

			for (int i = 0; i < inputCount; i++) {
				int xmlInputIndex = ReadAttributeAsInt32("Index", 0, 8);
				string sIsdNodeType = ReadAttributeAsText("Type");
				if (!IsdNodeTypes.HasEntry(sIsdNodeType)) {
					ThrowReadException(ErrorCodeType.ATTRIBUTE_VALUE_NOT_FOUND_INPUT_TYPE);
				}
				IsdNodeType xmlIsdType = IsdNodeTypes.FromText(sIsdNodeType);
				string inputName = ReadAttributeAsText("Name");

				ISDInput xmlIsdInput = new ISDInput(xmlInputIndex, xmlIsdType, inputName);
				// Index is one-based into ISDInputsArr, so Index 3 adds to ISDInputsArr[2].
				// Entries with the same index are appended to the same list in file order.
				_Project.ISDInputsArr[xmlInputIndex - 1].Add(xmlIsdInput);

				if (i + 1 < inputCount && !_XMLParser.ReadToFollowing(ELEMENT_ID_ENTRY)) {
					ThrowReadException(ErrorCodeType.READ_TO_FOLLOWING_ELEMENT_FAILED);
				}
			}
			ParseLocationPop(ELEMENT_ID_ENTRY);
		}

		/// <summary>
		/// Places references on functional pages. Each Page has a Number and an Entries count, and
		/// pages are created on demand, so a file listing page 2 first causes pages up to index 2
		/// to exist. Every entry names an element by BitIndex together with a Row and Column in the
		/// diagram grid.
		/// </summary>
		private void ReadSectionReferenceLocations() {
			int pageCount = ReadAttributeAsInt32("Count", 1, Constants.MAXIMUM_FUNCTIONAL_DIAGRAM_PAGES);

			ParseLocationPushElement(ELEMENT_ID_PAGE);
			if (!_XMLParser.ReadToSubElement(ELEMENT_ID_PAGE)) {
				ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
			}
			for (int i = 0; i < pageCount; i++) {
				int xmlPageNumber = ReadAttributeAsInt32("Number", 0, Constants.MAXIMUM_FUNCTIONAL_DIAGRAM_PAGES - 1);
				while (_Project.FunctionalPages.Count < xmlPageNumber + 1) {
					_Project.AddNewFunctionalPage();
				}
				Page page = _Project.FunctionalPages[xmlPageNumber];

				int xmlEntries = ReadAttributeAsInt32("Entries", 0, Constants.MAXIMUM_FUNCTIONAL_DIAGRAM_PAGE_ENTRIES);
				if (xmlEntries > 0) {
					ParseLocationPushElement(ELEMENT_ID_ENTRY);
					if (!_XMLParser.ReadToSubElement(ELEMENT_ID_ENTRY)) {
						ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
					}
					for (int ii = 0; ii < xmlEntries; ii++) {
						string entryType = ReadAttributeAsText("Type");
						int xmlBitIndex = ReadAttributeAsInt32("BitIndex", 1, _Project.BitIndexes.MaximumBitIndex);
						int xmlRow = ReadAttributeAsInt32("Row", 0, Constants.FUNCTIONAL_DIAGRAM_ROWS - 1);
						int xmlColumn = ReadAttributeAsInt32("Column", 0, Constants.FUNCTIONAL_DIAGRAM_COLUMNS - 1);

						var element = _Project.BitIndexes.GetElementViaBitIndex(xmlBitIndex);
						if (element == null) {
							ThrowReadException(ErrorCodeType.ELEMENT_VIA_BIT_INDEX_FAILED);
						}

						// Master entries are still validated for type, bit index and grid
						// position, but need no placement here; element positions come from their
						// LOCATION_MASTER property.
						if (entryType.ToUpper() == "MASTER") {
						}
						else if (entryType.ToUpper() == "REFERENCE") {
							string xmlNodeType = ReadAttributeAsText("NodeType");
							// A reference entry places the element's output node of type NodeType
							// at the given cell. If the element has no such output node,
							// FirstOrDefault gives null and that null is what AddReferenceToPage
							// receives.
							PropertyType nodePropertyType = OutputNodeTypes.FromText(xmlNodeType);

							var node = element.Properties.OfType<OutputNode>().FirstOrDefault(p => p.Type == nodePropertyType);

							var location = new GridPlacement();
							location.Page = page;
							location.Row = xmlRow;
							location.Column = xmlColumn;

							_Project.AddReferenceToPage(node, location);
						}
						else {
							ThrowReadException(ErrorCodeType.FUNCTIONAL_REFERENCE_ENTRY_TYPE_INVALID);
						}
						if (ii + 1 < xmlEntries && !_XMLParser.ReadToFollowing(ELEMENT_ID_ENTRY)) {
							ThrowReadException(ErrorCodeType.READ_TO_FOLLOWING_ELEMENT_FAILED);
						}
					}
					ParseLocationPop(ELEMENT_ID_ENTRY);
					// Steps past the last entry of the page, the same move the circuit reader
					// makes after its terminals.
					_XMLParser.ReadToNextNode();
				}
				if (i + 1 < pageCount && !_XMLParser.ReadToFollowing(ELEMENT_ID_PAGE)) {
					ThrowReadException(ErrorCodeType.READ_TO_FOLLOWING_ELEMENT_FAILED);
				}
			}
			ParseLocationPop(ELEMENT_ID_PAGE);
		}

		/// <summary>
		/// Second-pass reader for a section of Entry elements. Each entry names an element from
		/// pass one by BitIndex; its properties are copied, the input-node and safety-output-link
		/// Property elements are read into the copy, and UpdateElementProperties applies the
		/// result. Other property types were read in pass one and are skipped here.
		/// </summary>
		private void ReadSectionLateBindings(string sectionElementID) {
			int bindingCount = ReadAttributeAsInt32("Count", 0, Constants.MAXIMUM_INPUTS);
			if (bindingCount == 0) {
				return;
			}

			ParseLocationPushElement(sectionElementID);
			if (!_XMLParser.ReadToSubElement(sectionElementID)) {
				ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
			}

			for (int i = 0; i < bindingCount; i++) {
				int xmlBitIndex = ReadAttributeAsInt32("BitIndex", 1, _Project.BitIndexes.MaximumBitIndex);

				Element.Base element = _Project.BitIndexes.GetElementViaBitIndex(xmlBitIndex);
				if (element == null) {
					ThrowReadException(ErrorCodeType.ELEMENT_VIA_BIT_INDEX_FAILED);
				}
				// The entry's properties are read into the result of CreateCopy and handed to
				// UpdateElementProperties only after the whole entry has been read.
				Owner theProperties = element.Properties.CreateCopy();

				ParseLocationPushElement(ELEMENT_ID_PROPERTY);
				if (!_XMLParser.ReadToSubElement(ELEMENT_ID_PROPERTY)) {
					ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
				}
				do {
					string attributeValue = _XMLParser.GetAttributeValue("Type");
					if (IsPropertyTypeInputNode(attributeValue)) {
						ReadElementInputNodeProperty(theProperties);
					}
					else if (IsPropertyTypeSafetyOutputLink(attributeValue)) {
						// Link properties are read with the element's own module, taken from its
						// Module property.
						ReadElementBasicProperty(theProperties.Module.Value, theProperties);
					}
				}
				while (_XMLParser.ReadToNextSibling(ELEMENT_ID_PROPERTY));
				ParseLocationPop(ELEMENT_ID_PROPERTY);

				_Project.UpdateElementProperties(element, theProperties);

				if (i + 1 < bindingCount && !_XMLParser.ReadToFollowing(sectionElementID)) {
					ThrowReadException(ErrorCodeType.READ_TO_FOLLOWING_ELEMENT_FAILED);
				}
			}
			ParseLocationPop(sectionElementID);
		}

		/// <summary>
		/// Works like ReadSectionLateBindings, but only input-node properties are read from each
		/// entry.
		/// </summary>
		private void ReadSectionSafetyOutputLink(string sectionElementID) {
			int bindingCount = ReadAttributeAsInt32("Count", 0, Constants.MAXIMUM_INPUTS);
			if (bindingCount == 0) {
				return;
			}

			ParseLocationPushElement(sectionElementID);
			if (!_XMLParser.ReadToSubElement(sectionElementID)) {
				ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
			}

			for (int i = 0; i < bindingCount; i++) {
				int xmlBitIndex = ReadAttributeAsInt32("BitIndex", 1, _Project.BitIndexes.MaximumBitIndex);

				Element.Base element = _Project.BitIndexes.GetElementViaBitIndex(xmlBitIndex);
				if (element == null) {
					ThrowReadException(ErrorCodeType.ELEMENT_VIA_BIT_INDEX_FAILED);
				}
				Owner theProperties = element.Properties.CreateCopy();

				ParseLocationPushElement(ELEMENT_ID_PROPERTY);
				if (!_XMLParser.ReadToSubElement(ELEMENT_ID_PROPERTY)) {
					ThrowReadException(ErrorCodeType.READ_TO_SUB_ELEMENT_FAILED);
				}
				do {
					if (IsPropertyTypeInputNode(_XMLParser.GetAttributeValue("Type"))) {
						ReadElementInputNodeProperty(theProperties);
					}
				}
				while (_XMLParser.ReadToNextSibling(ELEMENT_ID_PROPERTY));
				ParseLocationPop(ELEMENT_ID_PROPERTY);

				_Project.UpdateElementProperties(element, theProperties);

				if (i + 1 < bindingCount && !_XMLParser.ReadToFollowing(sectionElementID)) {
					ThrowReadException(ErrorCodeType.READ_TO_FOLLOWING_ELEMENT_FAILED);
				}
			}
			ParseLocationPop(sectionElementID);
		}
		#endregion

		#region Reader Location Stack
		/// <summary>
		/// Element entries get a "/" prefix and attribute entries a ":" prefix, so a stack holding
		/// element A, element B and attribute C reads as "/A/B:C".
		/// </summary>
		private void ParseLocationPushElement(string elementID) {
			_ReaderLocationStack.Add("/" + elementID);
		}

		private void ParseLocationPushAttribute(string attributeID) {
			_ReaderLocationStack.Add(":" + attributeID);
		}

		/// <summary>
		/// Always removes the last entry without comparing locationID, so the path stays right only
		/// while pushes and pops are properly nested.
		/// </summary>
		private void ParseLocationPop(string locationID) {
			_ReaderLocationStack.RemoveAt(_ReaderLocationStack.Count - 1);
		}

		/// <summary>
		/// Builds the message as the optional text followed by every stack entry from outermost to
		/// innermost: the message "X" with entries "/A", "/B" and ":C" gives "X/A/B:C". It then
		/// throws XMLReadException with the code and never returns, which callers rely on when code
		/// follows the call.
		/// </summary>
		private void ThrowReadException(ErrorCodeType errorCode, string message = "") {
			string outerMessage = (string)message.Clone();
			foreach (string location in _ReaderLocationStack) {
				outerMessage += location;
			}
			throw (new XMLReadException(outerMessage, errorCode));
		}
		#endregion
	}
}
