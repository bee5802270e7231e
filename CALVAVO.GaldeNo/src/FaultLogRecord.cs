/*
 * Decodes one fault-log entry from its raw numeric fields into readable categories and display
 * strings. The constructor stores seven raw values in readonly fields, and every derived property
 * recomputes its result from them on each read, with nothing cached. The 16-bit advanced fault
 * code is split into a general category (bits 0–3), an advanced code (bits 4–9) and an extended
 * object index (bits 10–15). GeneralErrorCode picks the category, and AdvancedErrorCode hands the
 * raw advanced value to that category's Map method to get a member of the shared
 * AdvancedErrorCodeType enum. The instance ID, module index and object text are combined with
 * these decoded parts into the InstanceID, ErrorCodeID and FullyEncodedError strings, while
 * DoesMatch compares two records field by field.
 */
using System;


namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// Instances cannot change after construction because every field is readonly and is only
    /// assigned in the constructor. Equals and GetHashCode are not overridden, so collections and
    /// == compare records by reference; use DoesMatch to compare their contents.
    /// </summary>
    public class FaultLogRecord
    {
        /// <summary>
        /// Stores the raw values as given, without range or null checks. The only conversion is
        /// turning the second count into a TimeSpan. The order of the parameters differs from the
        /// order of the fields, so check call sites when adding or reordering parameters.
        /// </summary>
        public FaultLogRecord(ushort faultNumber, UInt32 secondsSinceBoot, ushort instanceNumericID, 
            ushort objectIndex, ushort advancedFaultCode, string objectTextID, byte moduleIndex)
        {
            _FaultNumber = faultNumber;
            // TimeSpan(hours, minutes, seconds) normalises the seconds, so 3725 becomes 1 h 2 min
            // 5 s. Convert.ToInt32 throws OverflowException for any uint above 2147483647, which
            // makes construction fail for such values.
            _SecondsSinceBoot = new TimeSpan(0, 0, Convert.ToInt32(secondsSinceBoot));
            _InstanceNumericID = instanceNumericID;
            _ObjectIndex = objectIndex;
            _AdvancedFaultCode = advancedFaultCode;
            _ObjectTextID = objectTextID;
            _ModuleIndex = moduleIndex;
        }

        /// <summary>
        /// Returns true only when all seven stored fields are equal, so a record always matches
        /// itself. Derived properties are not compared, but they depend only on these fields, so
        /// matching records also decode identically.
        /// </summary>
        public bool DoesMatch(FaultLogRecord other)
        {
            // A null argument is reported as an exception rather than treated as a non-match.
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            // The time is compared as TimeSpan values, which here means equal whole seconds. The
            // text ID uses string.CompareTo, a culture-sensitive comparison under the current
            // culture, and counts as equal only when it returns 0. A difference in any one field
            // gives false.
            if (_FaultNumber != other._FaultNumber || _SecondsSinceBoot != other._SecondsSinceBoot ||
                _InstanceNumericID != other._InstanceNumericID || _ObjectIndex != other._ObjectIndex ||
                _AdvancedFaultCode != other._AdvancedFaultCode || _ObjectTextID.CompareTo(other._ObjectTextID) != 0 ||
                _ModuleIndex != other._ModuleIndex)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Members 0–7 have the same integer values as the raw low nibble they decode from.
        /// UNSUPPORTED implicitly gets 8 and stands for raw values 8–15.
        /// </summary>
        public enum GeneralErrorCodeType
        {
            NOT_USED = 0,
            SAFETY_OUTPUT = 1,
            INPUT = 2,
            EDM = 3,
            SYSTEM = 4,
            STATUS_OUTPUT = 5,
            SYSTEM_2 = 6,
            SYSTEM_3 = 7,
            UNSUPPORTED
        }

        /// <summary>
        /// Members are numbered consecutively from 0 across all categories, so their integer values
        /// are not the raw advanced codes. For example, raw 1 in the INPUT category is
        /// INPUT_ERROR_OFF_CONCURRENCY, whose integer value is 10. Convert only through the Map
        /// methods; inserting a member shifts the integer values of all later members.
        /// </summary>
        public enum AdvancedErrorCodeType
        {
            SAFETY_OUTPUT_ERROR_OFF_TEST = 0,
            SAFETY_OUTPUT_ERROR_DEGIZE_TEST_CNTROL,
            SAFETY_OUTPUT_ERROR_DEGIZE_TEST_UNDERVOLT_HOLDOFF,
            SAFETY_OUTPUT_ERROR_DEGIZE_TEST_OVERVOLT,
            SAFETY_OUTPUT_ERROR_OUTPUT_MONITOR,
            SAFETY_OUTPUT_ERROR_OUTPUT_TURN_ON_SSD_STATUS,
            SAFETY_OUTPUT_ERROR_OUTPUT_OVERCURRENT,
            SAFETY_OUTPUT_ERROR_OUTPUT_TURN_ON_COMM_ERROR,
            SAFETY_OUTPUT_ERROR_RELAY_DROP_OUT_TEST,
            SAFETY_OUTPUT_ERROR_SEQUENCE_TIMING,
            INPUT_ERROR_OFF_CONCURRENCY,
            INPUT_ERROR_ON_SIMULTANEITY,
            INPUT_ERROR_OFF_CONCURRENCY_CHAN1AB,
            INPUT_ERROR_ON_SIMULTANEITY_CHAN1AB,
            INPUT_ERROR_OFF_CONCURRENCY_CHAN2AB,
            INPUT_ERROR_ON_SIMULTANEITY_CHAN2AB,
            INPUT_ERROR_STUCK_ON_INTERNAL,
            INPUT_ERROR_STUCK_ON_EXTERNAL,
            INPUT_ERROR_SOURCE_STUCK_ON,
            INPUT_ERROR_A_TO_B_SHORT,
            INPUT_ERROR_SOURCE_STUCK_OFF,
            INPUT_ERROR_INPUT_STUCK_OFF,
            INPUT_ERROR_SM_1A_SRCSTUCK_OFF,
            INPUT_ERROR_SM_1A_SRCSTUCK_ON,
            INPUT_ERROR_SM_1B_STUCK_OFF,
            INPUT_ERROR_SM_1B_STUCK_ON,
            INPUT_ERROR_SM_2A_STUCK_ON,
            INPUT_ERROR_SM_2B_STUCK_ON,
            INPUT_ERROR_SM_2A_NO_TRACK_2B,
            INPUT_ERROR_SM_2A_STUCK_OFF,
            INPUT_ERROR_SM_2B_MON_NOPULSE,
            INPUT_ERROR_ON_CHECK_FAIL,
            INPUT_ERROR_OFF_CHECK_FAIL,
            INPUT_ERROR_THC_ON_DURING_BYPASS,
            INPUT_ERROR_AVM_TURNOFF_CHECK,
            INPUT_ERROR_AVM_TURNON_CHECK,
            INPUT_ERROR_INPUTS_ON_DURING_BYPASS,
            EDM_AVM_ERROR_EDM1_STARTUP_CHECK,
            EDM_AVM_ERROR_EDM1_TURNOFF_CHECK,
            EDM_AVM_ERROR_EDM12_STARTUP_CHECK,
            EDM_AVM_ERROR_EDM12_MISMATCH,
            EDM_AVM_ERROR_EDM12_OFF_CHECK_FAIL,
            EDM_AVM_ERROR_EDM12_INPUT_STUCK_OFF,
            EDM_AVM_ERROR_EDM12_A_TO_B_SHORT,
            EDM_AVM_ERROR_OUTPUT_TURN_OFF_AVM_ERROR,
            EDM_AVM_ERROR_OUTPUT_TURN_ON_AVM_ERROR,
            EDM_AVM_ERROR_EDMAVM_INPUT_STUCK_ON,
            SYSTEM_1_ERROR_LOW_VOLTAGE,
            SYSTEM_1_ERROR_CONFIG_CRC,
            SYSTEM_1_ERROR_MICRO_PERSONALITY,
            SYSTEM_1_ERROR_INTERMICRO_MISMATCH,
            SYSTEM_1_ERROR_INTERMICRO_TIMEOUT,
            SYSTEM_1_ERROR_STACK_UNDERFLOW,
            SYSTEM_1_ERROR_STACK_OVERFLOW,
            SYSTEM_1_ERROR_PROGRAM_FLOW,
            SYSTEM_1_ERROR_PROGRAM_CRC,
            SYSTEM_1_ERROR_REGISTER_TEST,
            SYSTEM_1_ERROR_RAM_TEST,
            SYSTEM_1_ERROR_CONFIG_MODE_TIMEOUT_OBUI,
            SYSTEM_1_ERROR_CONFIG_MODE_TIMEOUT_PC,
            SYSTEM_1_ERROR_CONFIG_NOT_CONFIRMED,
            SYSTEM_1_ERROR_NVM_NOTOK,
            SYSTEM_1_ERROR_NVM_WRITE,
            SYSTEM_1_ERROR_NVM_READ,
            SYSTEM_1_ERROR_NVM_READ_AND_VERIFY,
            SYSTEM_1_ERROR_INTERRUPT_TEST,
            SYSTEM_1_ERROR_UNCONFIG_PIN_ACTIVE_ERROR,
            SYSTEM_1_ERROR_SYS_RESET_STUCK_ON_INTERNAL,
            SYSTEM_1_ERROR_STATIC_OBJECT_MEMBER_CRC_ERROR,
            SYSTEM_1_ERROR_OTHER_MICRO_NOT_SENDING,
            SYSTEM_1_ERROR_OTHER_MICRO_LOCKED_OUT,
            SYSTEM_1_ERROR_NVM_LOAD_ERROR,
            SYSTEM_1_ERROR_CRC_HWVER_MISMATCH,
            SYSTEM_1_ERROR_UNHANDLED_CONDITION,
            SYSTEM_1_ERROR_UNEXPECTED_EXECUTION,
            SYSTEM_1_ERROR_COMM_UA_UART0_TX_FULL,
            SYSTEM_1_ERROR_COMM_UA_UART0_RX_OVERFLOW,
            SYSTEM_1_ERROR_COMM_SYNCH_ERROR,
            SYSTEM_1_ERROR_WATCHDOG_RESET,
            SYSTEM_1_ERROR_EEPROM_FORMAT_ERROR,
            SYSTEM_1_ERROR_BAD_SPI_DATA,
            SYSTEM_1_ERROR_OVERTEMP_LOCKOUT,
            SYSTEM_1_ERROR_OVERTEMP_LOCKOUT_IMMEDIATE,
            SYSTEM_1_ERROR_TEMP_SENSOR_CONFIGURE,
            SYSTEM_1_ERROR_TEMP_SENSOR_READ,
            SYSTEM_1_ERROR_TEMP_SENSOR_VERIFY,
            SYSTEM_1_ERROR_SAFETYBUS_TIMEOUT_CONFIG,
            SYSTEM_1_ERROR_SAFETYBUS_OUTPUT_GLITCH,
            SYSTEM_1_ERROR_SAFETY_BUS_MODULE_MISMATCH,
            SYSTEM_1_ERROR_SAFETY_BUS_MODULE_LOST,
            SYSTEM_1_ERROR_XM_READ_AND_VERIFY,
            SYSTEM_1_ERROR_NVM_STATE,
            SYSTEM_1_ERROR_SYSTEM_STATE_MISMATCH,
            SYSTEM_1_ERROR_DIAG_RAM_TEST,
            SYSTEM_1_ERROR_UNCONFIG_OUTPUT_PIN_ACTIVE_ERROR,
            SYSTEM_1_ERROR_INPUT_TEST_ERROR,
            SYSTEM_1_ERROR_CONFIG_PTR_INVALID,
            SYSTEM_1_ERROR_NXPLPC_FUNC_RETURN_ERROR,
            SYSTEM_1_ERROR_OUTPUT_TESTING_TOKEN_TIMEOUT,
            SYSTEM_1_ERROR_OBJECT_INDEX_CROSSCHECK,
            SYSTEM_1_ERROR_SAFETY_OUT_STATUS_OUT_OVERLAP,
            SYSTEM_1_ERROR_XM_OPERATION_TIMEOUT,
            SYSTEM_1_ERROR_MICRO_D_COMM_TIMEOUT,
            SYSTEM_1_ERROR_MICRO_AB_EDGE_FAULT,
            SYSTEM_1_ERROR_MICRO_UNEXPECTEDINTERRUPT_FAULT,
            SYSTEM_2_ERROR_CONFIG_UNUSEDDATA_ERROR,
            SYSTEM_2_ERROR_CONFIG_STATUS_ERROR,
            SYSTEM_2_ERROR_CONFIG_DATE_ERROR,
            SYSTEM_2_ERROR_CONFIG_TIME_ERROR,
            SYSTEM_2_ERROR_CONFIG_INITIALS_ERROR,
            SYSTEM_2_ERROR_CONFIG_SIZE_ERROR,
            SYSTEM_2_ERROR_CONFIG_MASTER_ID_ERROR,
            SYSTEM_2_ERROR_CONFIG_FORMAT_ID_ERROR,
            SYSTEM_2_ERROR_CONFIG_LENGTH_ERROR,
            SYSTEM_2_ERROR_CONFIG_LIMIT_ERROR,
            SYSTEM_2_ERROR_CONFIG_RESET_ERROR,
            SYSTEM_2_ERROR_CONFIG_POWERUP_ERROR,
            SYSTEM_2_ERROR_CONFIG_MUTE_ON_POWERUP_ERROR,
            SYSTEM_2_ERROR_CONFIG_DELAY_ERROR,
            SYSTEM_2_ERROR_CONFIG_NAME_ERROR,
            SYSTEM_2_ERROR_CONFIG_INPUT_MAPPING_ERROR,
            SYSTEM_2_ERROR_CONFIG_INPUT_BACKDOOR_ERROR,
            SYSTEM_2_ERROR_CONFIG_INPUT_BYPASS_ERROR,
            SYSTEM_2_ERROR_CONFIG_INPUT_DEBOUNCE_ERROR,
            SYSTEM_2_ERROR_CONFIG_INPUT_NAME_ERROR,
            SYSTEM_2_ERROR_CONFIG_INPUT_TERMINAL_ERROR,
            SYSTEM_2_ERROR_CONFIG_INPUT_GENERIC_TYPE_ERROR,
            SYSTEM_2_ERROR_CONFIG_INPUT_DEVICE_TYPE_ERROR,
            SYSTEM_2_ERROR_CONFIG_INPUT_SIMULTANEITY_ERROR,
            SYSTEM_2_ERROR_CONFIG_INPUT_RESET_LOGIC_ERROR,
            SYSTEM_2_ERROR_CONFIG_INPUT_STARTUP_ERROR,
            SYSTEM_2_ERROR_CONFIG_INPUT_RESET_TYPE_ERROR,
            SYSTEM_2_ERROR_CONFIG_INPUT_EDM_ERROR,
            SYSTEM_2_ERROR_CONFIG_INPUT_RESET_MAPPING_ERROR,
            SYSTEM_2_ERROR_CONFIG_STS_NAME_ERROR,
            SYSTEM_2_ERROR_CONFIG_STS_MAPPING_ERROR,
            SYSTEM_2_ERROR_CONFIG_STS_OUTPUT_LIMIT_ERROR,
            SYSTEM_2_ERROR_CONFIG_STS_FUNCTION_ERROR,
            SYSTEM_2_ERROR_CONFIG_STS_MONITOR_ERROR,
            SYSTEM_2_ERROR_CONFIG_STS_OUTPUT_STATE_ERROR,
            SYSTEM_2_ERROR_CONFIG_PADDING_ERROR,
            SYSTEM_2_ERROR_CONFIG_VIRT_STS_MAPPING_ERROR,
            SYSTEM_2_ERROR_CONFIG_VIRT_STS_OUTPUT_LIMIT_ERROR,
            SYSTEM_2_ERROR_CONFIG_VIRT_STS_FUNCTION_ERROR,
            SYSTEM_2_ERROR_CONFIG_INPUT_BYPASS_TYPE_ERROR,
            SYSTEM_2_ERROR_CONFIG_INPUT_CANCEL_TYPE_ERROR,
            SYSTEM_2_ERROR_CONFIG_INPUT_MONITORING_TIME_ERROR,
            SYSTEM_2_ERROR_CONFIG_NUM_EXP_MODULES_MISMATCH,
            SYSTEM_3_ERROR_TOS_BOS_ERROR,
            SYSTEM_3_ERROR_TOS_SQS_ERROR,
            SYSTEM_3_ERROR_TOS_PCMS_ERROR,
            SYSTEM_3_ERROR_BOS_SQS_SEQUENCE_ERROR,
            SYSTEM_3_ERROR_TOS_TIMEOUT_ERROR,
            SYSTEM_3_ERROR_BOS_TIMEOUT_ERROR,
            SYSTEM_3_ERROR_MODE_ERROR,
            SYSTEM_3_ERROR_INDEX_ERROR,
            SYSTEM_3_ERROR_FOOTPEDAL_ERROR,
            SYSTEM_3_ERROR_DOWN_AVM_ERROR,
            SYSTEM_3_ERROR_UP_AVM_ERROR,
            SYSTEM_3_ERROR_HIGH_AVM_ERROR,
            SYSTEM_3_ERROR_LOW_AVM_ERROR,
            SYSTEM_3_ERROR_SQS_PCMS_SIM_ERROR,
            SYSTEM_3_ERROR_SQS_STATE_ERROR,
            SYSTEM_3_ERROR_PCMS_STATE_ERROR,
            SYSTEM_3_ERROR_TOS_STATE_ERROR,
            SYSTEM_3_ERROR_BOS_STATE_ERROR,
            STATUS_OUTPUT_ERROR_MUTE_OPEN,
            STATUS_OUTPUT_ERROR_MUTE_SHORT,
            STATUS_OUTPUT_ERROR_MUTE_TEST_TIMEOUT,
            /// <summary>
            /// Returned for any category and raw value pair that has no table entry, including raw
            /// 0 in every category.
            /// </summary>
            UNSUPPORTED
        }


        private readonly ushort _FaultNumber;
        /// <summary>
        /// Although the name says seconds, this holds a TimeSpan built from the raw second count.
        /// </summary>
        private readonly TimeSpan _SecondsSinceBoot;
        /// <summary>
        /// Bit 7 selects the micro letter and bits 0–6 give the instance code. No property in this
        /// class reads bits 8–15.
        /// </summary>
        private readonly ushort _InstanceNumericID;
        private readonly ushort _ObjectIndex;
        /// <summary>
        /// Packed value: bits 0–3 hold the general category, bits 4–9 the advanced code and bits
        /// 10–15 the extended object index. For example, 0x0542 decodes to 2, 20 and 1.
        /// </summary>
        private readonly ushort _AdvancedFaultCode;
        /// <summary>
        /// Whether this text is empty decides between the "M…" form and "----" in InstanceID for
        /// the output, input and EDM categories.
        /// </summary>
        private readonly string _ObjectTextID;
        /// <summary>
        /// Printed after "M" in InstanceID and directly after the micro letter in
        /// FullyEncodedError.
        /// </summary>
        private readonly byte _ModuleIndex;


        public ushort FaultNumber
        {
            get
            {
                return this._FaultNumber;
            }
        }

        /// <summary>
        /// Returns the whole TimeSpan; use TotalSeconds to get back the raw count passed to the
        /// constructor.
        /// </summary>
        public TimeSpan SecondsSinceBoot
        {
            get
            {
                return this._SecondsSinceBoot;
            }
        }

        /// <summary>
        /// Low four bits of the advanced fault code, always 0–15, so Convert.ToByte cannot
        /// overflow. For a non-negative value, % 16 equals &amp; 0xF.
        /// </summary>
        public byte GeneralErrorCodeValue
        {
            get
            {
				return Convert.ToByte(_AdvancedFaultCode % 16);
            }
        }

        /// <summary>
        /// The raw nibble maps directly onto the enum: 0 gives NOT_USED and 8–15 give UNSUPPORTED.
        /// For example, code 0x0542 has nibble 2, which gives INPUT.
        /// </summary>
        public GeneralErrorCodeType GeneralErrorCode
        {
			get
			{
				switch (GeneralErrorCodeValue)
				{
					case 0x00:
						return GeneralErrorCodeType.NOT_USED;
					case 0x01:
						return GeneralErrorCodeType.SAFETY_OUTPUT;
					case 0x02:
						return GeneralErrorCodeType.INPUT;
					case 0x03:
						return GeneralErrorCodeType.EDM;
					case 0x04:
						return GeneralErrorCodeType.SYSTEM;
					case 0x05:
						return GeneralErrorCodeType.STATUS_OUTPUT;
					case 0x06:
						return GeneralErrorCodeType.SYSTEM_2;
					case 0x07:
						return GeneralErrorCodeType.SYSTEM_3;
					default:
						return GeneralErrorCodeType.UNSUPPORTED;
				}
			}
        }

        /// <summary>
        /// Raw per-category advanced code, always 0–63. Its meaning depends on GeneralErrorCode.
        /// </summary>
        public byte AdvancedErrorCodeValue
        {
            get
            {
				// Shifting by four drops the category nibble, and % 64 keeps six bits, dropping
				// the extended index. For 0x0542: 0x0542 >> 4 = 0x54 = 84, and 84 % 64 = 20.
				return Convert.ToByte((_AdvancedFaultCode >> 4) % 64);
            }
        }

		/// <summary>
		/// The same raw value means different things in different categories. Raw 0x14 gives
		/// INPUT_ERROR_SM_2A_STUCK_OFF under INPUT but SYSTEM_1_ERROR_UNCONFIG_PIN_ACTIVE_ERROR
		/// under SYSTEM. Code 0x0542 therefore decodes to INPUT_ERROR_SM_2A_STUCK_OFF.
		/// </summary>
		public AdvancedErrorCodeType AdvancedErrorCode
		{
			get
			{
				switch (GeneralErrorCode)
				{
					case GeneralErrorCodeType.SAFETY_OUTPUT:
						return MapAdvancedErrorCodeSafetyOutput(AdvancedErrorCodeValue);
					case GeneralErrorCodeType.INPUT:
						return MapAdvancedErrorCodeInput(AdvancedErrorCodeValue);
					case GeneralErrorCodeType.EDM:
						return MapAdvancedErrorCodeEDMAVM(AdvancedErrorCodeValue);
					case GeneralErrorCodeType.SYSTEM:
						return MapAdvancedErrorCodeSystem1(AdvancedErrorCodeValue);
					case GeneralErrorCodeType.STATUS_OUTPUT:
						return MapAdvancedErrorCodeStatusOutput(AdvancedErrorCodeValue);
					case GeneralErrorCodeType.SYSTEM_2:
						return MapAdvancedErrorCodeSystem2(AdvancedErrorCodeValue);
					case GeneralErrorCodeType.SYSTEM_3:
						return MapAdvancedErrorCodeSystem3(AdvancedErrorCodeValue);
					// NOT_USED and UNSUPPORTED categories have no table, so every raw advanced
					// value in them gives UNSUPPORTED.
					default:
						return AdvancedErrorCodeType.UNSUPPORTED;
				}
			}
		}

        /// <summary>
        /// Top six bits of the advanced fault code, always 0–63.
        /// </summary>
        public byte ExtendedObjectIndex
        {
            get
            {
				// A ushort shifted right by 10 is already at most 63, so the % 64 never changes
				// it. For 0x0542 the result is 1.
				return Convert.ToByte((_AdvancedFaultCode >> 10) % 64);
            }
        }

        /// <summary>
        /// Both parts are printed in decimal, not hex, so code 0x0542 gives "2.20". The same second
        /// number can appear under different first numbers with unrelated meanings.
        /// </summary>
        public string ErrorCodeID
        {
			get
			{
				return GeneralErrorCodeValue.ToString() + "." + AdvancedErrorCodeValue.ToString();
			}
        }

        public char FirmwareMicroID
        {
            get
            {
				// Tests bit 7 only. For example, 0x85 gives 'B', while 0x05 and 0x105 give 'A'.
				if ((_InstanceNumericID & 0x80) == 0x80)
				{
					return 'B';
				}
				return 'A';
            }
        }

        /// <summary>
        /// Bits 0–6, so the result is 0–127 and always fits a byte. For example, 0x85 gives 5.
        /// Together with FirmwareMicroID this covers the low byte of the instance ID.
        /// </summary>
        public byte FirmwareInstanceCode
        {
            get
            {
				return Convert.ToByte(_InstanceNumericID & 0x7F);
            }
        }

        /// <summary>
        /// Builds "M&lt;module&gt;:&lt;text&gt;" or a placeholder, depending on the category and,
        /// for SYSTEM, on the decoded advanced code. For example, module 2 with text "X1" gives
        /// "M2:X1".
        /// </summary>
        public string InstanceID
        {
			get
			{
				switch (GeneralErrorCode)
				{
					case GeneralErrorCodeType.SAFETY_OUTPUT:
					case GeneralErrorCodeType.INPUT:
					case GeneralErrorCodeType.EDM:
					case GeneralErrorCodeType.STATUS_OUTPUT:
						// For these four categories an empty text means no object is attached, so
						// "----" is shown instead of a bare "M2:".
						if (_ObjectTextID.Length > 0)
						{
							return "M" + _ModuleIndex.ToString() + ":" + _ObjectTextID;
						}
						else
						{
							return "----";
						}
					case GeneralErrorCodeType.SYSTEM:
						// Only these two unconfigured-pin faults carry a module and text; every
						// other SYSTEM fault shows "N/A". Here the text is not checked for
						// emptiness, so an empty text gives "M2:". For example, code 0x0144
						// (category 4, raw 0x14) takes this branch.
						if ((AdvancedErrorCode == AdvancedErrorCodeType.SYSTEM_1_ERROR_UNCONFIG_PIN_ACTIVE_ERROR) 
							|| (AdvancedErrorCode == AdvancedErrorCodeType.SYSTEM_1_ERROR_UNCONFIG_OUTPUT_PIN_ACTIVE_ERROR))
						{
							return "M" + _ModuleIndex.ToString() + ":" + _ObjectTextID;
						}
						else
						{
							return "N/A";
						}
					// SYSTEM_2 and SYSTEM_3 always get the module prefix, even when the text is
					// empty, for example "M0:".
					case GeneralErrorCodeType.SYSTEM_2:
					case GeneralErrorCodeType.SYSTEM_3:
						return "M" + _ModuleIndex.ToString() + ":" + _ObjectTextID;
					// Reached for NOT_USED and UNSUPPORTED categories.
					default:
						return "N/A";
				}
			}
        }

		/// <summary>
		/// Joins every decoded part into a single identifier. Example: advanced code 0x0542,
		/// instance ID 0x85, object index 12 and module 3 give "2.20.1.5.12.B3".
		/// </summary>
		public string FullyEncodedError
		{
			get
			{
				// All numbers are decimal and the first five are dot-separated. The micro letter
				// is joined to the module index with no separator, so the last part is a letter
				// followed by the module digits.
				return GeneralErrorCodeValue.ToString() + "." + AdvancedErrorCodeValue.ToString() + "." + ExtendedObjectIndex.ToString() + "." + FirmwareInstanceCode.ToString() + "." + _ObjectIndex.ToString() + "." + FirmwareMicroID.ToString() + _ModuleIndex.ToString();
			}
		}

		/// <summary>
		/// Raw 0x01–0x0A map in declared order onto the ten safety-output members, so here the enum
		/// value equals raw − 1. Raw 0 and 0x0B–0x3F give UNSUPPORTED.
		/// </summary>
		private AdvancedErrorCodeType MapAdvancedErrorCodeSafetyOutput(byte advancedErrorCodeValue)
		{
			switch (advancedErrorCodeValue)
			{
				case 0x01:
					return AdvancedErrorCodeType.SAFETY_OUTPUT_ERROR_OFF_TEST;
				case 0x02:
					return AdvancedErrorCodeType.SAFETY_OUTPUT_ERROR_DEGIZE_TEST_CNTROL;
				case 0x03:
					return AdvancedErrorCodeType.SAFETY_OUTPUT_ERROR_DEGIZE_TEST_UNDERVOLT_HOLDOFF;
				case 0x04:
					return AdvancedErrorCodeType.SAFETY_OUTPUT_ERROR_DEGIZE_TEST_OVERVOLT;
				case 0x05:
					return AdvancedErrorCodeType.SAFETY_OUTPUT_ERROR_OUTPUT_MONITOR;
				case 0x06:
					return AdvancedErrorCodeType.SAFETY_OUTPUT_ERROR_OUTPUT_TURN_ON_SSD_STATUS;
				case 0x07:
					return AdvancedErrorCodeType.SAFETY_OUTPUT_ERROR_OUTPUT_OVERCURRENT;
				case 0x08:
					return AdvancedErrorCodeType.SAFETY_OUTPUT_ERROR_OUTPUT_TURN_ON_COMM_ERROR;
				case 0x09:
					return AdvancedErrorCodeType.SAFETY_OUTPUT_ERROR_RELAY_DROP_OUT_TEST;
				case 0x0A:
					return AdvancedErrorCodeType.SAFETY_OUTPUT_ERROR_SEQUENCE_TIMING;
				default:
					return AdvancedErrorCodeType.UNSUPPORTED;
			}
		}

		/// <summary>
		/// Raw 0x01–0x1B map in declared order onto the 27 input members. Raw 0 and 0x1C–0x3F give
		/// UNSUPPORTED.
		/// </summary>
		private AdvancedErrorCodeType MapAdvancedErrorCodeInput(byte advancedErrorCodeValue)
		{
			switch (advancedErrorCodeValue)
			{
				case 0x01:
					return AdvancedErrorCodeType.INPUT_ERROR_OFF_CONCURRENCY;
				case 0x02:
					return AdvancedErrorCodeType.INPUT_ERROR_ON_SIMULTANEITY;
				case 0x03:
					return AdvancedErrorCodeType.INPUT_ERROR_OFF_CONCURRENCY_CHAN1AB;
				case 0x04:
					return AdvancedErrorCodeType.INPUT_ERROR_ON_SIMULTANEITY_CHAN1AB;
				case 0x05:
					return AdvancedErrorCodeType.INPUT_ERROR_OFF_CONCURRENCY_CHAN2AB;
				case 0x06:
					return AdvancedErrorCodeType.INPUT_ERROR_ON_SIMULTANEITY_CHAN2AB;
				case 0x07:
					return AdvancedErrorCodeType.INPUT_ERROR_STUCK_ON_INTERNAL;
				case 0x08:
					return AdvancedErrorCodeType.INPUT_ERROR_STUCK_ON_EXTERNAL;
				case 0x09:
					return AdvancedErrorCodeType.INPUT_ERROR_SOURCE_STUCK_ON;
				case 0x0A:
					return AdvancedErrorCodeType.INPUT_ERROR_A_TO_B_SHORT;
				case 0x0B:
					return AdvancedErrorCodeType.INPUT_ERROR_SOURCE_STUCK_OFF;
				case 0x0C:
					return AdvancedErrorCodeType.INPUT_ERROR_INPUT_STUCK_OFF;
				case 0x0D:
					return AdvancedErrorCodeType.INPUT_ERROR_SM_1A_SRCSTUCK_OFF;
				case 0x0E:
					return AdvancedErrorCodeType.INPUT_ERROR_SM_1A_SRCSTUCK_ON;
				case 0x0F:
					return AdvancedErrorCodeType.INPUT_ERROR_SM_1B_STUCK_OFF;
				case 0x10:
					return AdvancedErrorCodeType.INPUT_ERROR_SM_1B_STUCK_ON;
				case 0x11:
					return AdvancedErrorCodeType.INPUT_ERROR_SM_2A_STUCK_ON;
				case 0x12:
					return AdvancedErrorCodeType.INPUT_ERROR_SM_2B_STUCK_ON;
				case 0x13:
					return AdvancedErrorCodeType.INPUT_ERROR_SM_2A_NO_TRACK_2B;
				case 0x14:
					return AdvancedErrorCodeType.INPUT_ERROR_SM_2A_STUCK_OFF;
				case 0x15:
					return AdvancedErrorCodeType.INPUT_ERROR_SM_2B_MON_NOPULSE;
				case 0x16:
					return AdvancedErrorCodeType.INPUT_ERROR_ON_CHECK_FAIL;
				case 0x17:
					return AdvancedErrorCodeType.INPUT_ERROR_OFF_CHECK_FAIL;
				case 0x18:
					return AdvancedErrorCodeType.INPUT_ERROR_THC_ON_DURING_BYPASS;
				case 0x19:
					return AdvancedErrorCodeType.INPUT_ERROR_AVM_TURNOFF_CHECK;
				case 0x1A:
					return AdvancedErrorCodeType.INPUT_ERROR_AVM_TURNON_CHECK;
				case 0x1B:
					return AdvancedErrorCodeType.INPUT_ERROR_INPUTS_ON_DURING_BYPASS;
				default:
					return AdvancedErrorCodeType.UNSUPPORTED;
			}
		}

		/// <summary>
		/// Raw 0x01–0x0A map in declared order onto the ten EDM/AVM members. Raw 0 and anything
		/// above 0x0A give UNSUPPORTED.
		/// </summary>
		private AdvancedErrorCodeType MapAdvancedErrorCodeEDMAVM(byte advancedErrorCodeValue)
		{
			switch (advancedErrorCodeValue)
			{
				case 0x01:
					return AdvancedErrorCodeType.EDM_AVM_ERROR_EDM1_STARTUP_CHECK;
				case 0x02:
					return AdvancedErrorCodeType.EDM_AVM_ERROR_EDM1_TURNOFF_CHECK;
				case 0x03:
					return AdvancedErrorCodeType.EDM_AVM_ERROR_EDM12_STARTUP_CHECK;
				case 0x04:
					return AdvancedErrorCodeType.EDM_AVM_ERROR_EDM12_MISMATCH;
				case 0x05:
					return AdvancedErrorCodeType.EDM_AVM_ERROR_EDM12_OFF_CHECK_FAIL;
				case 0x06:
					return AdvancedErrorCodeType.EDM_AVM_ERROR_EDM12_INPUT_STUCK_OFF;
				case 0x07:
					return AdvancedErrorCodeType.EDM_AVM_ERROR_EDM12_A_TO_B_SHORT;
				case 0x08:
					return AdvancedErrorCodeType.EDM_AVM_ERROR_OUTPUT_TURN_OFF_AVM_ERROR;
				case 0x09:
					return AdvancedErrorCodeType.EDM_AVM_ERROR_OUTPUT_TURN_ON_AVM_ERROR;
				case 0x0A:
					return AdvancedErrorCodeType.EDM_AVM_ERROR_EDMAVM_INPUT_STUCK_ON;
				default:
					return AdvancedErrorCodeType.UNSUPPORTED;
			}
		}

		/// <summary>
		/// Raw 0x01–0x3A map in declared order onto the SYSTEM_1 members. Since the raw value is at
		/// most 0x3F, only 0 and 0x3B–0x3F are unsupported. InstanceID checks the results of 0x14
		/// and 0x30 here.
		/// </summary>
		private AdvancedErrorCodeType MapAdvancedErrorCodeSystem1(byte advancedErrorCodeValue)
		{
			switch (advancedErrorCodeValue)
			{
				case 0x01:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_LOW_VOLTAGE;
				case 0x02:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_CONFIG_CRC;
				case 0x03:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_MICRO_PERSONALITY;
				case 0x04:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_INTERMICRO_MISMATCH;
				case 0x05:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_INTERMICRO_TIMEOUT;
				case 0x06:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_STACK_UNDERFLOW;
				case 0x07:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_STACK_OVERFLOW;
				case 0x08:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_PROGRAM_FLOW;
				case 0x09:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_PROGRAM_CRC;
				case 0x0A:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_REGISTER_TEST;
				case 0x0B:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_RAM_TEST;
				case 0x0C:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_CONFIG_MODE_TIMEOUT_OBUI;
				case 0x0D:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_CONFIG_MODE_TIMEOUT_PC;
				case 0x0E:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_CONFIG_NOT_CONFIRMED;
				case 0x0F:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_NVM_NOTOK;
				case 0x10:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_NVM_WRITE;
				case 0x11:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_NVM_READ;
				case 0x12:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_NVM_READ_AND_VERIFY;
				case 0x13:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_INTERRUPT_TEST;
				case 0x14:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_UNCONFIG_PIN_ACTIVE_ERROR;
				case 0x15:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_SYS_RESET_STUCK_ON_INTERNAL;
				case 0x16:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_STATIC_OBJECT_MEMBER_CRC_ERROR;
				case 0x17:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_OTHER_MICRO_NOT_SENDING;
				case 0x18:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_OTHER_MICRO_LOCKED_OUT;
				case 0x19:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_NVM_LOAD_ERROR;
				case 0x1A:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_CRC_HWVER_MISMATCH;
				case 0x1B:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_UNHANDLED_CONDITION;
				case 0x1C:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_UNEXPECTED_EXECUTION;
				case 0x1D:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_COMM_UA_UART0_TX_FULL;
				case 0x1E:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_COMM_UA_UART0_RX_OVERFLOW;
				case 0x1F:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_COMM_SYNCH_ERROR;
				case 0x20:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_WATCHDOG_RESET;
				case 0x21:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_EEPROM_FORMAT_ERROR;
				case 0x22:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_BAD_SPI_DATA;
				case 0x23:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_OVERTEMP_LOCKOUT;
				case 0x24:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_OVERTEMP_LOCKOUT_IMMEDIATE;
				case 0x25:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_TEMP_SENSOR_CONFIGURE;
				case 0x26:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_TEMP_SENSOR_READ;
				case 0x27:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_TEMP_SENSOR_VERIFY;
				case 0x28:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_SAFETYBUS_TIMEOUT_CONFIG;
				case 0x29:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_SAFETYBUS_OUTPUT_GLITCH;
				case 0x2A:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_SAFETY_BUS_MODULE_MISMATCH;
				case 0x2B:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_SAFETY_BUS_MODULE_LOST;
				case 0x2C:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_XM_READ_AND_VERIFY;
				case 0x2D:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_NVM_STATE;
				case 0x2E:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_SYSTEM_STATE_MISMATCH;
				case 0x2F:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_DIAG_RAM_TEST;
				case 0x30:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_UNCONFIG_OUTPUT_PIN_ACTIVE_ERROR;
				case 0x31:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_INPUT_TEST_ERROR;
				case 0x32:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_CONFIG_PTR_INVALID;
				case 0x33:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_NXPLPC_FUNC_RETURN_ERROR;
				case 0x34:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_OUTPUT_TESTING_TOKEN_TIMEOUT;
				case 0x35:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_OBJECT_INDEX_CROSSCHECK;
				case 0x36:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_SAFETY_OUT_STATUS_OUT_OVERLAP;
				case 0x37:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_XM_OPERATION_TIMEOUT;
				case 0x38:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_MICRO_D_COMM_TIMEOUT;
				case 0x39:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_MICRO_AB_EDGE_FAULT;
				case 0x3A:
					return AdvancedErrorCodeType.SYSTEM_1_ERROR_MICRO_UNEXPECTEDINTERRUPT_FAULT;
				// Raw 0 and 0x3B–0x3F end here.
				default:
					return AdvancedErrorCodeType.UNSUPPORTED;
			}
		}

		/// <summary>
		/// Raw 0x01–0x2B map in declared order onto the SYSTEM_2 members. Raw 0 and 0x2C–0x3F give
		/// UNSUPPORTED.
		/// </summary>
		private AdvancedErrorCodeType MapAdvancedErrorCodeSystem2(byte advancedErrorCodeValue)
		{
			switch (advancedErrorCodeValue)
			{
				case 0x01:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_UNUSEDDATA_ERROR;
				case 0x02:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_STATUS_ERROR;
				case 0x03:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_DATE_ERROR;
				case 0x04:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_TIME_ERROR;
				case 0x05:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_INITIALS_ERROR;
				case 0x06:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_SIZE_ERROR;
				case 0x07:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_MASTER_ID_ERROR;
				case 0x08:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_FORMAT_ID_ERROR;
				case 0x09:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_LENGTH_ERROR;
				case 0x0A:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_LIMIT_ERROR;
				case 0x0B:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_RESET_ERROR;
				case 0x0C:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_POWERUP_ERROR;
				case 0x0D:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_MUTE_ON_POWERUP_ERROR;
				case 0x0E:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_DELAY_ERROR;
				case 0x0F:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_NAME_ERROR;
				case 0x10:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_INPUT_MAPPING_ERROR;
				case 0x11:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_INPUT_BACKDOOR_ERROR;
				case 0x12:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_INPUT_BYPASS_ERROR;
				case 0x13:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_INPUT_DEBOUNCE_ERROR;
				case 0x14:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_INPUT_NAME_ERROR;
				case 0x15:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_INPUT_TERMINAL_ERROR;
				case 0x16:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_INPUT_GENERIC_TYPE_ERROR;
				case 0x17:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_INPUT_DEVICE_TYPE_ERROR;
				case 0x18:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_INPUT_SIMULTANEITY_ERROR;
				case 0x19:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_INPUT_RESET_LOGIC_ERROR;
				case 0x1A:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_INPUT_STARTUP_ERROR;
				case 0x1B:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_INPUT_RESET_TYPE_ERROR;
				case 0x1C:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_INPUT_EDM_ERROR;
				case 0x1D:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_INPUT_RESET_MAPPING_ERROR;
				case 0x1E:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_STS_NAME_ERROR;
				case 0x1F:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_STS_MAPPING_ERROR;
				case 0x20:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_STS_OUTPUT_LIMIT_ERROR;
				case 0x21:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_STS_FUNCTION_ERROR;
				case 0x22:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_STS_MONITOR_ERROR;
				case 0x23:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_STS_OUTPUT_STATE_ERROR;
				case 0x24:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_PADDING_ERROR;
				case 0x25:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_VIRT_STS_MAPPING_ERROR;
				case 0x26:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_VIRT_STS_OUTPUT_LIMIT_ERROR;
				case 0x27:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_VIRT_STS_FUNCTION_ERROR;
				case 0x28:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_INPUT_BYPASS_TYPE_ERROR;
				case 0x29:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_INPUT_CANCEL_TYPE_ERROR;
				case 0x2A:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_INPUT_MONITORING_TIME_ERROR;
				case 0x2B:
					return AdvancedErrorCodeType.SYSTEM_2_ERROR_CONFIG_NUM_EXP_MODULES_MISMATCH;
				default:
					return AdvancedErrorCodeType.UNSUPPORTED;
			}
		}

		/// <summary>
		/// Raw 0x01–0x12 map in declared order onto the SYSTEM_3 members. Raw 0 and 0x13–0x3F give
		/// UNSUPPORTED.
		/// </summary>
		private AdvancedErrorCodeType MapAdvancedErrorCodeSystem3(byte advancedErrorCodeValue)
		{
			switch (advancedErrorCodeValue)
			{	
				case 0x01:
					return AdvancedErrorCodeType.SYSTEM_3_ERROR_TOS_BOS_ERROR;
				case 0x02:
					return AdvancedErrorCodeType.SYSTEM_3_ERROR_TOS_SQS_ERROR;
				case 0x03:
					return AdvancedErrorCodeType.SYSTEM_3_ERROR_TOS_PCMS_ERROR;
				case 0x04:
					return AdvancedErrorCodeType.SYSTEM_3_ERROR_BOS_SQS_SEQUENCE_ERROR;
				case 0x05:
					return AdvancedErrorCodeType.SYSTEM_3_ERROR_TOS_TIMEOUT_ERROR;
				case 0x06:
					return AdvancedErrorCodeType.SYSTEM_3_ERROR_BOS_TIMEOUT_ERROR;
				case 0x07:
					return AdvancedErrorCodeType.SYSTEM_3_ERROR_MODE_ERROR;
				case 0x08:
					return AdvancedErrorCodeType.SYSTEM_3_ERROR_INDEX_ERROR;
				case 0x09:
					return AdvancedErrorCodeType.SYSTEM_3_ERROR_FOOTPEDAL_ERROR;
				case 0x0A:
					return AdvancedErrorCodeType.SYSTEM_3_ERROR_DOWN_AVM_ERROR;
				case 0x0B:
					return AdvancedErrorCodeType.SYSTEM_3_ERROR_UP_AVM_ERROR;
				case 0x0C:
					return AdvancedErrorCodeType.SYSTEM_3_ERROR_HIGH_AVM_ERROR;
				case 0x0D:
					return AdvancedErrorCodeType.SYSTEM_3_ERROR_LOW_AVM_ERROR;
				case 0x0E:
					return AdvancedErrorCodeType.SYSTEM_3_ERROR_SQS_PCMS_SIM_ERROR;
				case 0x0F:
					return AdvancedErrorCodeType.SYSTEM_3_ERROR_SQS_STATE_ERROR;
				case 0x10:
					return AdvancedErrorCodeType.SYSTEM_3_ERROR_PCMS_STATE_ERROR;
				case 0x11:
					return AdvancedErrorCodeType.SYSTEM_3_ERROR_TOS_STATE_ERROR;
				case 0x12:
					return AdvancedErrorCodeType.SYSTEM_3_ERROR_BOS_STATE_ERROR;
				default:
					return AdvancedErrorCodeType.UNSUPPORTED;
			}
		}

		/// <summary>
		/// Raw 0x01–0x03 map onto the three status-output members. These members are declared last
		/// in the enum even though their category's raw nibble is 5.
		/// </summary>
		private AdvancedErrorCodeType MapAdvancedErrorCodeStatusOutput(byte advancedErrorCodeValue)
		{
			switch (advancedErrorCodeValue)
			{
				case 0x01:
					return AdvancedErrorCodeType.STATUS_OUTPUT_ERROR_MUTE_OPEN;
				case 0x02:
					return AdvancedErrorCodeType.STATUS_OUTPUT_ERROR_MUTE_SHORT;
				case 0x03:
					return AdvancedErrorCodeType.STATUS_OUTPUT_ERROR_MUTE_TEST_TIMEOUT;
				default:
					return AdvancedErrorCodeType.UNSUPPORTED;
			}
		}
    }
}
