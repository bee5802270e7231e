using System;
using CALVAVO.Common.Collections;
using CALVAVO.Model.Element;

namespace CALVAVO.Model.InputTracking
{
    /// <summary>
    /// Input Tracking Group Manager
    /// </summary>
    public class GroupManager
    {
        private BulkObservableCollection<Group> _Groups = new BulkObservableCollection<Group>();
       
        /// <summary>
        /// Constructor
        /// </summary>
        public GroupManager()
        {
            // LookupGroup reads these by position 0, 1 and 2, so this order must match GROUP1,
            // GROUP2 and GROUP3.
            _Groups.Add(new Group(InputTrackingGroupType.INPUT_GROUP_1));
            _Groups.Add(new Group(InputTrackingGroupType.INPUT_GROUP_2));
            _Groups.Add(new Group(InputTrackingGroupType.INPUT_GROUP_3));
        }

   
        /// <summary>
        /// Lookup's up a group from a element type
        /// </summary>
        /// <param name="elementType">Element Type</param>
        /// <returns>Group object</returns>
        public Group LookupGroup(ElementType elementType)
        {
            switch (elementType)
            {
                case CALVAVO.Model.ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP1:
                    return _Groups[0];

                case CALVAVO.Model.ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP2:
                    return _Groups[1];

                case CALVAVO.Model.ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP3:
                    return _Groups[2];

                // Any element type other than the three status outputs throws, so AddEntry rejects
                // them too.
                default:
                    throw new System.Exception("Invalid Tracking Item Specified");
            }
        }


        /// <summary>
        /// Adds a group entry
        /// </summary>
        /// <param name="statusOutput">Status output</param>
        /// <param name="trackedInput">Tracked input</param>
        public void AddEntry(Base statusOutput, CALVAVO.Model.Element.Input trackedInput)
        {
            if (statusOutput == null)
            {
                throw new ArgumentNullException("statusOutput");
            }
            if (trackedInput == null)
            {
                throw new ArgumentNullException("trackedInput");
            }

            LookupGroup(statusOutput.Type).AddEntry(statusOutput, trackedInput);
        }

        /// <summary>
        /// Removes a group entry
        /// </summary>
        /// <param name="statusOutput">Element status output to remove</param>
        public void RemoveEntry(Base statusOutput)
        {
            if (statusOutput == null)
            {
                throw new ArgumentNullException("parent");
            }

            foreach (Group group in _Groups)
            {
                // Only the first group holding the output loses the entry; the remaining groups
                // are not searched.
                if (group.LookupEntry(statusOutput) != null)
                {
                    group.RemoveEntry(statusOutput);
                    return;
                }
            }

            // Removing an output that is in no group throws instead of being ignored.
            throw new System.Exception("item specified for removal does not exist");
        }

        /// <summary>
        /// Returns the groups for the manager
        /// </summary>
        public ReadOnlyBulkObservableCollection<Group> Groups
        {
            get
            {
                // The list of groups itself cannot be changed through this property.
                return _Groups.AsReadOnly();
            }
        }

    }
}
