/*
 * Defines a fixed set of pin kinds as static read-only instances, each pairing a TerminalType with
 * a flag saying whether the pin may be shared. The constructor is private, so these fields are the
 * only CircuitPin objects that can exist, and code can compare pins by reference. Of all the pins
 * declared here, only Convertible_2X is marked shareable.
 */
using System;

namespace CALVAVO.Model
{
    /** This class provides all the possible pins for a block.  Pins (Terminals) are defined as static members of this class.*/
    public class CircuitPin
    {
        public static readonly CircuitPin Power = new CircuitPin(
            CALVAVO.Model.TerminalType.POWER,
            false
        );

        public static readonly CircuitPin Ground = new CircuitPin(
            CALVAVO.Model.TerminalType.GROUND,
            false
        );

        public static readonly CircuitPin Input = new CircuitPin(
            CALVAVO.Model.TerminalType.INPUT,
            false
        );

        public static readonly CircuitPin Analog_Input = new CircuitPin(
            CALVAVO.Model.TerminalType.ANALOG_INPUT,
            false
        );

        public static readonly CircuitPin Isd_Input_1 = new CircuitPin(
            CALVAVO.Model.TerminalType.ISD_INPUT_1,
            false
        );

        public static readonly CircuitPin Isd_Input_2 = new CircuitPin(
            CALVAVO.Model.TerminalType.ISD_INPUT_2,
            false
        );

        /// <summary>
        /// Convertible_1X and Convertible_2X carry the same TerminalType, CONVERTIBLE_ONLY, and
        /// differ only in Shareable, so comparing by Type alone cannot tell them apart.
        /// </summary>
        public static readonly CircuitPin Convertible_1X = new CircuitPin(
            CALVAVO.Model.TerminalType.CONVERTIBLE_ONLY,
            false
        );

        public static readonly CircuitPin Convertible_2X = new CircuitPin(
            CALVAVO.Model.TerminalType.CONVERTIBLE_ONLY,
            true
        );

        /// <summary>
        /// Has its own TerminalType, CONVERTIBLE_SSO, so it stays distinct from the two
        /// CONVERTIBLE_ONLY pins above.
        /// </summary>
        public static readonly CircuitPin Convertible_SSO = new CircuitPin(
            CALVAVO.Model.TerminalType.CONVERTIBLE_SSO,
            false
        );

        /// <summary>
        /// Solid-state output pins come in A/B pairs for outputs 1 to 4; each pair member maps to
        /// its own TerminalType and none is shareable.
        /// </summary>
        public static readonly CircuitPin SSO_1A = new CircuitPin(
            CALVAVO.Model.TerminalType.SOLID_STATE_OUTPUT_1A,
            false
        );

        public static readonly CircuitPin SSO_1B = new CircuitPin(
            CALVAVO.Model.TerminalType.SOLID_STATE_OUTPUT_1B,
            false
        );

        public static readonly CircuitPin SSO_2A = new CircuitPin(
            CALVAVO.Model.TerminalType.SOLID_STATE_OUTPUT_2A,
            false
        );

        public static readonly CircuitPin SSO_2B = new CircuitPin(
            CALVAVO.Model.TerminalType.SOLID_STATE_OUTPUT_2B,
            false
        );

        public static readonly CircuitPin SSO_3A = new CircuitPin(
            CALVAVO.Model.TerminalType.SOLID_STATE_OUTPUT_3A,
            false
        );

        public static readonly CircuitPin SSO_3B = new CircuitPin(
            CALVAVO.Model.TerminalType.SOLID_STATE_OUTPUT_3B,
            false
        );

        public static readonly CircuitPin SSO_4A = new CircuitPin(
            CALVAVO.Model.TerminalType.SOLID_STATE_OUTPUT_4A,
            false
        );

        public static readonly CircuitPin SSO_4B = new CircuitPin(
            CALVAVO.Model.TerminalType.SOLID_STATE_OUTPUT_4B,
            false
        );

        /// <summary>
        /// Relay output pins are keyed by their numeric suffix, and each maps to the TerminalType
        /// of the same name.
        /// </summary>
        public static readonly CircuitPin RSO_NO13 = new CircuitPin(
            CALVAVO.Model.TerminalType.RELAY_OUTPUT_NO_13,
            false
        );

        public static readonly CircuitPin RSO_NO14 = new CircuitPin(
            CALVAVO.Model.TerminalType.RELAY_OUTPUT_NO_14,
            false
        );

        public static readonly CircuitPin RSO_NO23 = new CircuitPin(
            CALVAVO.Model.TerminalType.RELAY_OUTPUT_NO_23,
            false
        );

        public static readonly CircuitPin RSO_NO24 = new CircuitPin(
            CALVAVO.Model.TerminalType.RELAY_OUTPUT_NO_24,
            false
        );

        public static readonly CircuitPin RSO_NO43 = new CircuitPin(
            CALVAVO.Model.TerminalType.RELAY_OUTPUT_NO_43,
            false
        );

        public static readonly CircuitPin RSO_NO44 = new CircuitPin(
            CALVAVO.Model.TerminalType.RELAY_OUTPUT_NO_44,
            false
        );

        public static readonly CircuitPin RSO_NO53 = new CircuitPin(
            CALVAVO.Model.TerminalType.RELAY_OUTPUT_NO_53,
            false
        );

        public static readonly CircuitPin RSO_NO54 = new CircuitPin(
            CALVAVO.Model.TerminalType.RELAY_OUTPUT_NO_54,
            false
        );


        /// <summary>
        /// The NC group sits between the two NO groups; order among these fields has no effect
        /// because each is a separate static field.
        /// </summary>
        public static readonly CircuitPin RSO_NC31 = new CircuitPin(
            CALVAVO.Model.TerminalType.RELAY_OUTPUT_NC_31,
            false
        );

        public static readonly CircuitPin RSO_NC32 = new CircuitPin(
            CALVAVO.Model.TerminalType.RELAY_OUTPUT_NC_32,
            false
        );

        public static readonly CircuitPin RSO_NC61 = new CircuitPin(
            CALVAVO.Model.TerminalType.RELAY_OUTPUT_NC_61,
            false
        );

        public static readonly CircuitPin RSO_NC62 = new CircuitPin(
            CALVAVO.Model.TerminalType.RELAY_OUTPUT_NC_62,
            false
        );

        /// <summary>
        /// NO33, NO34, NO63 and NO64 are declared after the NC group rather than with the other NO
        /// pins.
        /// </summary>
        public static readonly CircuitPin RSO_NO33 = new CircuitPin(
            CALVAVO.Model.TerminalType.RELAY_OUTPUT_NO_33,
            false
        );

        public static readonly CircuitPin RSO_NO34 = new CircuitPin(
            CALVAVO.Model.TerminalType.RELAY_OUTPUT_NO_34,
            false
        );

        public static readonly CircuitPin RSO_NO63 = new CircuitPin(
            CALVAVO.Model.TerminalType.RELAY_OUTPUT_NO_63,
            false
        );

        public static readonly CircuitPin RSO_NO64 = new CircuitPin(
            CALVAVO.Model.TerminalType.RELAY_OUTPUT_NO_64,
            false
        );
        
        /// <summary>
        /// Both fields are set once in the constructor and never change, so a pin's type and
        /// sharing flag are fixed for the life of the process.
        /// </summary>
        private readonly CALVAVO.Model.TerminalType _Type;
        private readonly bool _Shareable;

        /// <summary>
        /// Private, so no other code can create pins; a new pin kind has to be added as a static
        /// field in this class.
        /// </summary>
        private CircuitPin
        (
            CALVAVO.Model.TerminalType type,
            bool shareable
        )
        {
            _Type = type;
            _Shareable = shareable;
        }

        public TerminalType Type
        {
            get
            {
                return _Type;
            }
        }

        /// <summary>
        /// Returns true only for Convertible_2X; every other pin is built with false.
        /// </summary>
        public bool Shareable
        {
            get
            {
                return _Shareable;
            }
        }
        
    }

}
