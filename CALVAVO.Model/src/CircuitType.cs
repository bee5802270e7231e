using System;

namespace CALVAVO.Model
{
    /// <summary>
    /// Enum of the different circuit types
    /// </summary>
    public enum CircuitType
    {
        /// <summary>
        /// Values are implicit, so INVALID is 0 and the default of an uninitialised field;
        /// inserting or reordering members renumbers every later one.
        /// </summary>
        INVALID,
        SINGLE_CHANNEL_1_TERMINAL,
        SINGLE_CHANNEL_PNP_SWITCH,
        SINGLE_CHANNEL_2_TERMINAL,
        DUAL_CHANNEL_2_TERMINAL,
        DUAL_CHANNEL_2_TERMINAL_CATEGORY_4,
        DUAL_CHANNEL_PNP_SWITCH,
        DUAL_CHANNEL_3_TERMINAL,
        DUAL_CHANNEL_3_TERMINAL_CATEGORY_4,
        DUAL_CHANNEL_4_TERMINAL,
        COMPLIMENTARY_2_TERMINAL,
        COMPLIMENTARY_PNP_SWITCH,
        COMPLIMENTARY_3_TERMINAL,
        DUAL_COMPLIMENTARY_4_TERMINAL,
        DUAL_COMPLIMENTARY_PNP_SWITCH,
        DUAL_COMPLIMENTARY_5_TERMINAL,
        SAFETY_MAT_4_TERMINAL,
        ANALOG_2_TERMINAL,
        STATUS_OUTPUT,
        /// <summary>
        /// The solid state members run in groups of A, B and AB for outputs 1 to 4, so keep each
        /// group of three together and in this order.
        /// </summary>
        SOLID_STATE_OUTPUT_1A,
        SOLID_STATE_OUTPUT_1B,
        SOLID_STATE_OUTPUT_1AB,
        SOLID_STATE_OUTPUT_2A,
        SOLID_STATE_OUTPUT_2B,
        SOLID_STATE_OUTPUT_2AB,
        SOLID_STATE_OUTPUT_3A,
        SOLID_STATE_OUTPUT_3B,
        SOLID_STATE_OUTPUT_3AB,
        SOLID_STATE_OUTPUT_4A,
        SOLID_STATE_OUTPUT_4B,
        SOLID_STATE_OUTPUT_4AB,
        /// <summary>
        /// Relay members come in a plain pair and an SC10 pair; a new variant belongs beside its
        /// own pair.
        /// </summary>
        RELAY_OUTPUT_1,
        RELAY_OUTPUT_2,
        RELAY_OUTPUT_1_SC10,
        RELAY_OUTPUT_2_SC10,
        ISD_2_TERMINAL,
        PRESS_STATUS_THREE_TERMINAL,
        PRESS_STATUS_TWO_TERMINAL,
        /// <summary>
        /// Circuits the view models test for (terminal choice, circuit info, debounce rules, texts) that no
        /// module here offers; appended so the values above keep their numbers.
        /// </summary>
        DualConvening,
        OSSDTwoChannel,
        OSSDFourChannel,
        OSSDSixChannel,
        OutputGroup,
        SICL,
        SICH,
        XC9120_DCA_EX_50MS,
        XC9120_DCA_IN_50MS,
        XC9120_DCA_IN_ONLY_50MS,
        _2XN_INPUT_MUTE_SUPERVISOR,
        _2XN_INPUT_MASTER_PAIR_MUTE_SUPERVISOR__2_BRIDGES
    }
}
