using System;
using System.Collections.Generic;
using CALVAVO.Model.NonSafetyInput;

namespace CALVAVO.Model.Resets
{
    /// <summary>
    /// Tracks which manual reset owns each reset type. Each type has at most one owner, and null
    /// means unowned.
    /// </summary>
    public class ResetManager
    {
        public static readonly int TOTAL_RESET_TYPES = 5;
        /// <summary>
        /// Parallel arrays: index i of _ManualResets owns the type at index i of _ResetTypes.
        /// </summary>
        ManualResetOptionType[] _ResetTypes = new ManualResetOptionType[TOTAL_RESET_TYPES];
        IManualReset[] _ManualResets = new IManualReset[TOTAL_RESET_TYPES];

        public ResetManager()
        {
            // Setup the lookup table
            _ResetTypes[0] = ManualResetOptionType.MANUAL_POWER_UP;
            _ResetTypes[1] = ManualResetOptionType.SYSTEM;
            _ResetTypes[2] = ManualResetOptionType.TRACK_INPUT_GROUP_1;
            _ResetTypes[3] = ManualResetOptionType.TRACK_INPUT_GROUP_2;
            _ResetTypes[4] = ManualResetOptionType.TRACK_INPUT_GROUP_3;

            // Mark all resets as available
            for (int index = 0; index < ResetManager.TOTAL_RESET_TYPES; ++index)
            {
                _ManualResets[index] = null;
            }
        }

        /// <summary>
        /// Maps a reset type to its slot; a type not in the table throws.
        /// </summary>
        private int LookupIndex(ManualResetOptionType resetType)
        {
            for (int index = 0; index < TOTAL_RESET_TYPES; index++)
            {
                if (_ResetTypes[index] == resetType)
                {
                    return index;
                }
            }

            throw new Exception("resetType not found");
        }

        // Called by manual resets when they get created or destroyed
        public void ApplyResets(IManualReset manualReset, List<ManualResetOptionType> resetTypes)
        {
            if (manualReset == null)
            {
                throw new ArgumentNullException("manualReset");
            }

            if (resetTypes == null)
            {
                throw new ArgumentNullException("resetTypes");
            }

            // Assign the requested reset types
            for (int index = 0; index < TOTAL_RESET_TYPES; index++)
            {
                // no One is currently using this reset
                if (_ManualResets[index] == null)
                {
                    // This manual reset wants this reset
                    if (resetTypes.Contains(_ResetTypes[index]))
                    {
                        // It gets it
                        _ManualResets[index] = manualReset;
                    }
                }
                // this manual reset is currently using this reset
                else if (_ManualResets[index] == manualReset)
                {
                    // no longer wants this reset
                    if (!resetTypes.Contains(_ResetTypes[index]))
                    {
                        // Give up assignment
                        _ManualResets[index] = null;
                    }
                }
                // Another manual reset is using this reset
                else if (resetTypes.Contains(_ResetTypes[index]))
                {
                    // Both want it.. This is an error
                    throw new Exception("Attempt to overwrite a reset assignment");
                }

            }
        }

        // Called by manual resets to discover what reset types are available.
        public List<ManualResetOptionType> AvailableResetTypes
        {
            // Builds a new list on each call, in table order, holding only the unowned types.
            get
            {
                List<ManualResetOptionType> available = new List<ManualResetOptionType>();
                for (int index = 0; index < TOTAL_RESET_TYPES; ++index)
                {
                    // No One is currently using this one
                    if (_ManualResets[index] == null)
                    {
                        available.Add(_ResetTypes[index]);
                    }
                }
                return available;
            }
        }
    }
}
