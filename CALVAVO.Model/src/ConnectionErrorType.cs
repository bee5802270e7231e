/*
 * Lists the results of checking a proposed connection between two nodes. OK means the connection
 * is allowed, and each other member names one reason to reject it. The early reasons are general
 * ones: same direction, same block, full or collapsed nodes, unsupported kinds, loops, short
 * circuits and reference limits. The later ones are rules that tie particular input, reset,
 * muting, THC, enabling device and bypass kinds to the blocks or nodes they may feed.
 */
using System;

namespace CALVAVO.Model
{
    /// <summary>
    /// Enum of the different error states when attempting to connect two nodes
    /// </summary>
    public enum ConnectionErrorType
    {
        /// <summary>
        /// OK is the first member, so its value is 0 and it is also default(ConnectionErrorType); a
        /// field of this type left unset reads as OK, not as an error.
        /// </summary>
        OK,
        SAME_DIRECTION,
        SAME_BLOCK,
        NODE_FULL_INPUT,
        NODE_FULL_OUTPUT,
        NODE_COLLAPSED_INPUT,
        NODE_COLLAPSED_OUTPUT,
        UNSUPPORTED_CONNECTION,
        INFINITE_LOOP,
        SHORT_CIRCUIT,
        REFERENCE_LIMITED,
        SAFETY_OUTPUT_EDM_AVM_RE_FULL,
        BYPASS_INPUT_NODE_MUST_BE_BYPASS_SWITCH_WHEN_INPUT_ACTIVE_LOCKOUT,
        BYPASS_INPUT_NODE_MUST_COME_FROM_THC_INPUT_WHEN_OUTPUT_CONNECTED_TO_THC_BLOCK,
        EDM_INPUT_WITH_DUAL_CHANNEL_2_TERMINAL_CAN_ONLY_GO_TO_EDM_INPUT_NODE,
        THC_INPUT_MUST_GO_TO_THC_BLOCK_THC_INPUT_OR_BYPASS_BLOCK_INPUT,
        MUTING_PAIR_INPUT_NODE_MUST_COME_FROM_VALID_SAFETY_INPUT,
        MUTING_PAIR_INPUT_NODE_MUST_COME_FROM_INPUT_WITH_VALID_CIRCUIT,
        MUTING_SENSOR_MUST_GO_TO_MUTING_PAIR_INPUT_NODES,
        MUTING_THC_MUST_GO_TO_ENABLING_DEVICE_BLOCK_OR_SAFETY_OUTPUT_BLOCK,
        MUTING_THC_MUST_GO_TO_ENABLING_DEVICE_BLOCK_OR_SAFETY_OUTPUT_BLOCK_INPUT_NODE,
        MUTING_THC_INPUT_NODE_FROM_A_BYPASS_BLOCK_REQUIRES_THC_INTO_BYPASS_BLOCK_INPUT_NODE,
        MUTING_THC_INPUT_NODE_MUST_COME_FROM_THC_INPUT_OR_BYPASS_BLOCK,
        ENABLING_DEVICE_MUST_GO_TO_SAFETY_OUTPUT_BLOCK,
        ENABLING_DEVICE_MUST_GO_TO_SAFETY_OUTPUT_INPUT_NODE,
        ESTOP_ROPE_PULL_NOT_MUTABLE,
        ESTOP_ROPE_PULL_NOT_RESET_MUTABLE,
        FAULT_RESET_INPUT_NODE_MUST_COME_FROM_MANUAL_RESET,
        LATCH_RESET_INPUT_NODE_MUST_COME_FROM_MANUAL_RESET,
        RESET_INPUT_NODE_MUST_COME_FROM_MANUAL_RESET,
        CANCEL_DELAY_INPUT_NODE_MUST_COME_FROM_CANCEL_DELAY_INPUT,
        RESET_IN_USE_BY_NON_MUTING_BLOCK,
        MANUAL_RESET_MAXIMUM_OUTPUT_CONNECTIONS_REACHED,
        /// <summary>
        /// No member has an explicit value, so the numbers follow declaration order, from OK = 0 up
        /// to SAFETY_OUTPUT_DISABLED = 33; new members go after this one so existing numbers stay
        /// put.
        /// </summary>
        SAFETY_OUTPUT_DISABLED
    }
}
