/*
 * Builds a fixed catalogue of circuit definitions, each pairing a CircuitType with an ordered list
 * of CircuitPin kinds, for input circuits and output circuits alike. Every static instance adds
 * itself to a shared static list while the type initializer runs, so the catalogue is complete as
 * soon as the class is first used. LookupDefinition searches that list by type. Each instance
 * exposes its pins and their count, and two properties sort its type into single-channel or
 * complementary groups by fixed case lists.
 */
using System;
using System.Collections.Generic;
using CALVAVO.Model;

namespace CALVAVO.Model
{
    /// <summary>
    /// The constructors are private, so the static readonly fields below are the only instances
    /// that can exist, and each one is registered exactly once.
    /// </summary>
    public class CircuitDefinition
    {
        /// <summary>
        /// This field must stay above the static readonly fields, because C# runs static field
        /// initializers in textual order. Each constructor below calls Add on this list, so if it
        /// were declared after them it would still be null when the first constructor ran, and the
        /// type initializer would fail.
        /// </summary>
        private static List<CircuitDefinition> _Definitions = new List<CircuitDefinition>();
        /// <summary>
        /// Pins are stored in the order given, so position matters. For example,
        /// SingleChannel2Terminal holds Convertible_2X at index 0 and Input at index 1, giving
        /// Count 2.
        /// </summary>
        public static readonly CircuitDefinition SingleChannel1Terminal = new CircuitDefinition(CircuitType.SINGLE_CHANNEL_1_TERMINAL, CircuitPin.Input);
        public static readonly CircuitDefinition SingleChannelPNPSwitch = new CircuitDefinition(CircuitType.SINGLE_CHANNEL_PNP_SWITCH, CircuitPin.Input);
        public static readonly CircuitDefinition SingleChannel2Terminal = new CircuitDefinition(CircuitType.SINGLE_CHANNEL_2_TERMINAL, CircuitPin.Convertible_2X, CircuitPin.Input);
        public static readonly CircuitDefinition DualChannel2Terminal = new CircuitDefinition(CircuitType.DUAL_CHANNEL_2_TERMINAL, CircuitPin.Input, CircuitPin.Input);
        public static readonly CircuitDefinition DualChannelPNPSwitch = new CircuitDefinition(CircuitType.DUAL_CHANNEL_PNP_SWITCH, CircuitPin.Input, CircuitPin.Input);
        public static readonly CircuitDefinition DualChannel3Terminal = new CircuitDefinition(CircuitType.DUAL_CHANNEL_3_TERMINAL, CircuitPin.Convertible_2X, CircuitPin.Input, CircuitPin.Input);
        /// <summary>
        /// The four pins alternate Convertible_2X, Input, Convertible_2X, Input, so Count is 4 and
        /// each Convertible_2X is followed by its Input.
        /// </summary>
        public static readonly CircuitDefinition DualChannel4Terminal = new CircuitDefinition(CircuitType.DUAL_CHANNEL_4_TERMINAL, CircuitPin.Convertible_2X, CircuitPin.Input, CircuitPin.Convertible_2X, CircuitPin.Input);
        public static readonly CircuitDefinition Complimentary2Terminal = new CircuitDefinition(CircuitType.COMPLIMENTARY_2_TERMINAL, CircuitPin.Input, CircuitPin.Input);
        public static readonly CircuitDefinition ComplimentaryPNPSwitch = new CircuitDefinition(CircuitType.COMPLIMENTARY_PNP_SWITCH, CircuitPin.Input, CircuitPin.Input);
        public static readonly CircuitDefinition Complimentary3Terminal = new CircuitDefinition(CircuitType.COMPLIMENTARY_3_TERMINAL, CircuitPin.Convertible_2X, CircuitPin.Input, CircuitPin.Input);
        public static readonly CircuitDefinition DualComplimentary4Terminal = new CircuitDefinition(CircuitType.DUAL_COMPLIMENTARY_4_TERMINAL, CircuitPin.Input, CircuitPin.Input, CircuitPin.Input, CircuitPin.Input);
        public static readonly CircuitDefinition DualComplimentaryPNPSwitch = new CircuitDefinition(CircuitType.DUAL_COMPLIMENTARY_PNP_SWITCH, CircuitPin.Input, CircuitPin.Input, CircuitPin.Input, CircuitPin.Input);
        public static readonly CircuitDefinition DualComplimentary5Terminal = new CircuitDefinition(CircuitType.DUAL_COMPLIMENTARY_5_TERMINAL, CircuitPin.Input, CircuitPin.Input, CircuitPin.Convertible_2X, CircuitPin.Input, CircuitPin.Input);
        /// <summary>
        /// This is the only definition here that uses Convertible_1X, which sits at index 2 between
        /// the two Input pins.
        /// </summary>
        public static readonly CircuitDefinition SafetyMat4Terminal = new CircuitDefinition(CircuitType.SAFETY_MAT_4_TERMINAL, CircuitPin.Convertible_2X, CircuitPin.Input, CircuitPin.Convertible_1X, CircuitPin.Input);
        /// <summary>
        /// The analog and ISD definitions use their own pin kinds rather than Input, so they fall
        /// outside both classification properties below.
        /// </summary>
        public static readonly CircuitDefinition Analog2Terminal = new CircuitDefinition(CircuitType.ANALOG_2_TERMINAL, CircuitPin.Analog_Input, CircuitPin.Analog_Input);
        public static readonly CircuitDefinition Isd2Terminal = new CircuitDefinition(CircuitType.ISD_2_TERMINAL, CircuitPin.Isd_Input_1, CircuitPin.Isd_Input_2);
        // Output circuits   
        public static readonly CircuitDefinition StatusOutput = new CircuitDefinition(CircuitType.STATUS_OUTPUT, CircuitPin.Convertible_SSO);
        /// <summary>
        /// The press status outputs repeat Convertible_SSO, three times and two times, so their pin
        /// lists differ only in length.
        /// </summary>
        public static readonly CircuitDefinition PressStatusThreeTerminal = new CircuitDefinition(CircuitType.PRESS_STATUS_THREE_TERMINAL, CircuitPin.Convertible_SSO, CircuitPin.Convertible_SSO, CircuitPin.Convertible_SSO);
        public static readonly CircuitDefinition PressStatusTwoTerminal = new CircuitDefinition(CircuitType.PRESS_STATUS_TWO_TERMINAL, CircuitPin.Convertible_SSO, CircuitPin.Convertible_SSO);
        public static readonly CircuitDefinition SolidStateOutput1A = new CircuitDefinition(CircuitType.SOLID_STATE_OUTPUT_1A, CircuitPin.SSO_1A);
        public static readonly CircuitDefinition SolidStateOutput1B = new CircuitDefinition(CircuitType.SOLID_STATE_OUTPUT_1B, CircuitPin.SSO_1B);
        /// <summary>
        /// Each AB variant lists the A pin before the B pin, matching the single A and B
        /// definitions around it.
        /// </summary>
        public static readonly CircuitDefinition SolidStateOutput1AB = new CircuitDefinition(CircuitType.SOLID_STATE_OUTPUT_1AB, CircuitPin.SSO_1A, CircuitPin.SSO_1B);
        public static readonly CircuitDefinition SolidStateOutput2A = new CircuitDefinition(CircuitType.SOLID_STATE_OUTPUT_2A, CircuitPin.SSO_2A);
        public static readonly CircuitDefinition SolidStateOutput2B = new CircuitDefinition(CircuitType.SOLID_STATE_OUTPUT_2B, CircuitPin.SSO_2B);
        public static readonly CircuitDefinition SolidStateOutput2AB = new CircuitDefinition(CircuitType.SOLID_STATE_OUTPUT_2AB, CircuitPin.SSO_2A, CircuitPin.SSO_2B);
        public static readonly CircuitDefinition SolidStateOutput3A = new CircuitDefinition(CircuitType.SOLID_STATE_OUTPUT_3A, CircuitPin.SSO_3A);
        public static readonly CircuitDefinition SolidStateOutput3B = new CircuitDefinition(CircuitType.SOLID_STATE_OUTPUT_3B, CircuitPin.SSO_3B);
        public static readonly CircuitDefinition SolidStateOutput3AB = new CircuitDefinition(CircuitType.SOLID_STATE_OUTPUT_3AB, CircuitPin.SSO_3A, CircuitPin.SSO_3B);
        public static readonly CircuitDefinition SolidStateOutput4A = new CircuitDefinition(CircuitType.SOLID_STATE_OUTPUT_4A, CircuitPin.SSO_4A);
        public static readonly CircuitDefinition SolidStateOutput4B = new CircuitDefinition(CircuitType.SOLID_STATE_OUTPUT_4B, CircuitPin.SSO_4B);
        public static readonly CircuitDefinition SolidStateOutput4AB = new CircuitDefinition(CircuitType.SOLID_STATE_OUTPUT_4AB, CircuitPin.SSO_4A, CircuitPin.SSO_4B);
        /// <summary>
        /// The relay definitions are the only ones built with six pins. The non-SC10 pair ends with
        /// two normally-closed pins.
        /// </summary>
        public static readonly CircuitDefinition RelayOutput1 = new CircuitDefinition(CircuitType.RELAY_OUTPUT_1, CircuitPin.RSO_NO13, CircuitPin.RSO_NO14, CircuitPin.RSO_NO23, CircuitPin.RSO_NO24, CircuitPin.RSO_NC31, CircuitPin.RSO_NC32);
        public static readonly CircuitDefinition RelayOutput2 = new CircuitDefinition(CircuitType.RELAY_OUTPUT_2, CircuitPin.RSO_NO43, CircuitPin.RSO_NO44, CircuitPin.RSO_NO53, CircuitPin.RSO_NO54, CircuitPin.RSO_NC61, CircuitPin.RSO_NC62);
        /// <summary>
        /// The SC10 variants keep the first four pins of their counterparts but replace the two NC
        /// pins with a third NO pair.
        /// </summary>
        public static readonly CircuitDefinition RelayOutput1_SC10 = new CircuitDefinition(CircuitType.RELAY_OUTPUT_1_SC10, CircuitPin.RSO_NO13, CircuitPin.RSO_NO14, CircuitPin.RSO_NO23, CircuitPin.RSO_NO24, CircuitPin.RSO_NO33, CircuitPin.RSO_NO34);
        public static readonly CircuitDefinition RelayOutput2_SC10 = new CircuitDefinition(CircuitType.RELAY_OUTPUT_2_SC10, CircuitPin.RSO_NO43, CircuitPin.RSO_NO44, CircuitPin.RSO_NO53, CircuitPin.RSO_NO54, CircuitPin.RSO_NO63, CircuitPin.RSO_NO64);

        /// <summary>
        /// This is assigned once in the constructor and never changes, so Type and both
        /// classification properties are fixed for the life of the instance.
        /// </summary>
        private readonly CircuitType _Type;
        /// <summary>
        /// The field initializer creates this list before any constructor body runs, so the Add
        /// calls in every overload always have a list to fill.
        /// </summary>
        private readonly List<CircuitPin> _CircuitPins = new List<CircuitPin>();

        /// <summary>
        /// All constructor overloads follow the same pattern and differ only in pin count, from one
        /// to six. Each sets the type, appends its pins in argument order and then registers the
        /// instance.
        /// </summary>
        private CircuitDefinition(CircuitType circuitType, CircuitPin pin1)
        {
            _Type = circuitType;
            _CircuitPins.Add(pin1);
            _Definitions.Add(this);
        }

        private CircuitDefinition(CircuitType circuitType, CircuitPin pin1, CircuitPin pin2)
        {
            _Type = circuitType;
            _CircuitPins.Add(pin1);
            _CircuitPins.Add(pin2);
            _Definitions.Add(this);

        }

        private CircuitDefinition(CircuitType circuitType, CircuitPin pin1, CircuitPin pin2, CircuitPin pin3)
        {
            _Type = circuitType;
            _CircuitPins.Add(pin1);
            _CircuitPins.Add(pin2);
            _CircuitPins.Add(pin3);
            _Definitions.Add(this);

        }

        private CircuitDefinition(CircuitType circuitType, CircuitPin pin1, CircuitPin pin2, CircuitPin pin3, CircuitPin pin4)
        {
            _Type = circuitType;
            _CircuitPins.Add(pin1);
            _CircuitPins.Add(pin2);
            _CircuitPins.Add(pin3);
            _CircuitPins.Add(pin4);
            _Definitions.Add(this);

        }

        private CircuitDefinition(CircuitType circuitType, CircuitPin pin1, CircuitPin pin2, CircuitPin pin3, CircuitPin pin4, CircuitPin pin5)
        {
            _Type = circuitType;
            _CircuitPins.Add(pin1);
            _CircuitPins.Add(pin2);
            _CircuitPins.Add(pin3);
            _CircuitPins.Add(pin4);
            _CircuitPins.Add(pin5);
            _Definitions.Add(this);

        }

        /// <summary>
        /// The only callers of this overload are the four relay output definitions.
        /// </summary>
        private CircuitDefinition(CircuitType circuitType, CircuitPin pin1, CircuitPin pin2, CircuitPin pin3, CircuitPin pin4, CircuitPin pin5, CircuitPin pin6)
        {
            _Type = circuitType;
            _CircuitPins.Add(pin1);
            _CircuitPins.Add(pin2);
            _CircuitPins.Add(pin3);
            _CircuitPins.Add(pin4);
            _CircuitPins.Add(pin5);
            _CircuitPins.Add(pin6);
            _Definitions.Add(this);

        }

        /// <summary>
        /// The method scans the registry in declaration order and returns the first definition
        /// whose Type matches. If two definitions shared a type, the later one could never be
        /// returned.
        /// </summary>
        public static CircuitDefinition LookupDefinition(CircuitType circuitType)
        {
            foreach (CircuitDefinition cDef in _Definitions)
            {
                if (cDef.Type == circuitType)
                {
                    return cDef;
                }
            }

            // Callers get null for a CircuitType that no static field above was built with, so
            // they must check the result before using it.
            return null;
        }

        /// <summary>
        /// This is the number of pins in the definition, from 1 to 6 for the instances declared
        /// here. For example, RelayOutput1 gives 6 and StatusOutput gives 1.
        /// </summary>
        public int Count
        {
            get
            {
                return _CircuitPins.Count;
            }
        }

        public CircuitType Type
        {
            get
            {
                return _Type;
            }
        }

        /// <summary>
        /// This returns the definition's own list instance rather than a copy. Because every
        /// definition is a shared static, any change a caller makes to it is seen by every later
        /// user of that definition.
        /// </summary>
        public List<CircuitPin> CircuitPins
        {
            get
            {
                return _CircuitPins;
            }
        }

        // indicates that the type of circuit
        // is a singe channel circuit
        public bool IsSingleChannel
        {
            get
            {
                // The stacked case labels fall through to one return. Any type not listed,
                // including all dual-channel, safety mat, analog, ISD and output types, reaches
                // the false return below.
                switch (_Type)
                {
                    case CircuitType.SINGLE_CHANNEL_1_TERMINAL:
                    case CircuitType.SINGLE_CHANNEL_2_TERMINAL:
                    case CircuitType.SINGLE_CHANNEL_PNP_SWITCH:
                        {
                            return true;
                        }
                }

                return false;
            }
        }

        // indicates that the type of circuit
        // is a compoentary channel circuit
        public bool IsComplimentary
        {
            get
            {
                // This list covers both the single complementary types and the dual complementary
                // types. It has no type in common with IsSingleChannel, so no definition reports
                // true for both properties.
                switch (_Type)
                {
                    case CircuitType.COMPLIMENTARY_2_TERMINAL:
                    case CircuitType.COMPLIMENTARY_3_TERMINAL:
                    case CircuitType.COMPLIMENTARY_PNP_SWITCH:
                    case CircuitType.DUAL_COMPLIMENTARY_4_TERMINAL:
                    case CircuitType.DUAL_COMPLIMENTARY_5_TERMINAL:
                    case CircuitType.DUAL_COMPLIMENTARY_PNP_SWITCH:
                        {
                            return true;
                        }
                }

                // Dual-channel types such as DUAL_CHANNEL_3_TERMINAL, and every output type, land
                // here and return false.
                return false;
            }
        }
    }
}
