/*
 * Keeps one input-tracking group as a list of entries, each pairing a status output with the input
 * it tracks. AddEntry and RemoveEntry keep at most one entry per status output and use LookupEntry
 * to find an entry by its status output alone. The two Find methods work the other way, from a
 * tracked input to the status outputs that follow it. They split the results between the
 * StatusOutputs and VirtualStatusOutputs TrackInputGroup1 to 3 types. Entries exposes the list
 * only through a read-only collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALVAVO.Model.Element;
using CALVAVO.Model.StatusOutputs;
using CALVAVO.Model.VirtualStatusOutputs;
using CALVAVO.Model.FunctionBlock;

using CALVAVO.Common.Collections;
namespace CALVAVO.Model.InputTracking
{
    public class Group
    {
        /// <summary>
        /// Fixed at construction and returned by Type.
        /// </summary>
        private readonly InputTrackingGroupType _GroupType;
        private BulkObservableCollection<GroupEntry> _Entries = new BulkObservableCollection<GroupEntry>();
        public Group(InputTrackingGroupType groupType)
        {
            _GroupType = groupType;
        }
        /// <summary>
        /// Scans the entries in order, comparing each entry's status output with ==. Returns the
        /// first match or null, so an empty group always yields null.
        /// </summary>
        public GroupEntry LookupEntry(Base statusOutput)
        {
            if (statusOutput == null) throw new ArgumentNullException("statusOutput");
            foreach (GroupEntry entry in _Entries)
            {
                if (entry.StatusOutput == statusOutput)
                {
                    return entry;
                }
            }
            return null;
        }
        public List<StatusOutput> FindStatusOutputsTrackingInput(Input trackedInput)
        {
            List<StatusOutput> list = new List<StatusOutput>();
            if (trackedInput == null) throw new ArgumentNullException("trackedInput");
            foreach (GroupEntry entry in _Entries)
            {
                if (entry.TrackedInput == trackedInput)
                {
                    // Keeps only the three StatusOutputs track-input types. Entries whose status
                    // output is a virtual type or any other kind are skipped even when their
                    // tracked input matches.
                    if ((entry.StatusOutput is StatusOutputs.TrackInputGroup1) ||
                        (entry.StatusOutput is StatusOutputs.TrackInputGroup2) ||
                        (entry.StatusOutput is StatusOutputs.TrackInputGroup3))
                    {
                        list.Add(entry.StatusOutput as StatusOutput);
                    }
                }
            }
            return list;
        }
        public List<VirtualStatusOutput> FindVirtualStatusOutputsTrackingInput(Input trackedInput)
        {
            List<VirtualStatusOutput> list = new List<VirtualStatusOutput>();
            if (trackedInput == null) throw new ArgumentNullException("trackedInput");
            foreach (GroupEntry entry in _Entries)
            {
                if (entry.TrackedInput == trackedInput)
                {
                    if ((entry.StatusOutput is VirtualStatusOutputs.TrackInputGroup1) ||
                        (entry.StatusOutput is VirtualStatusOutputs.TrackInputGroup2) ||
                        (entry.StatusOutput is VirtualStatusOutputs.TrackInputGroup3))
                    {
                        list.Add(entry.StatusOutput as VirtualStatusOutput);
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Several entries may track the same input, but if the status output is already in the
        /// group this throws instead of adding a second entry.
        /// </summary>
        public void AddEntry(Base statusOutput, Input trackedInput)
        {
            if (statusOutput == null) throw new ArgumentNullException("statusOutput");
            if (trackedInput == null) throw new ArgumentNullException("trackedInput");
            if (LookupEntry(statusOutput) != null)
            {
                throw new Exception("Attempt to add duplicate item to the input group");
            }
            _Entries.Add(new GroupEntry(statusOutput, trackedInput));
        }
        public void RemoveEntry(Base statusOutput)
        {
            if (statusOutput == null) throw new ArgumentNullException("statusOutput");
            GroupEntry entry = LookupEntry(statusOutput);
            if (entry == null)
            {
                throw new Exception("Remove input group entry - entry not found");
            }
            // Reached only after LookupEntry found the entry, so a false result here means the
            // collection did not remove an item it held.
            if (!_Entries.Remove(entry))
            {
                throw new Exception("Internal error removing input from group");
            }
        }
        public ReadOnlyBulkObservableCollection<GroupEntry> Entries
        {
            get { return _Entries.AsReadOnly(); }
        }
        public InputTrackingGroupType Type
        {
            get { return _GroupType; }
        }
    }
}
