/*
 * Rule checks for add-on modules return a RulingType verdict instead of throwing, and throw only
 * when an argument is null. The first method checks only that the project is expandable, and the
 * second also checks the project's module capacity.
 */
using System;

using CALVAVO.Device;
using CALVAVO.Model.SafetyInput;

namespace CALVAVO.Model.Rules
{
    public class AddOnModules
    {
        public static RulingType Case_NNNN_CanAddOnModulesBeUsed (Project project)
        {
            if (project == null) throw new ArgumentNullException("project");

            if (!project.IsExpandable) return RulingType.INVALID_ADD_ON_MODULES_NOT_ALLOWED;

            return RulingType.VALID;
        }

        public static RulingType Case_NNNN_CanAddOnModuleBeAdded (Project project, ModuleDescriptor addOnModuleDescriptor)
        {
            if (project == null) throw new ArgumentNullException("project");
            if (addOnModuleDescriptor == null) throw new ArgumentNullException("addOnModuleDescriptor");

            if (!project.IsExpandable) return RulingType.INVALID_ADD_ON_MODULES_NOT_ALLOWED;

            // At the module limit with no EtherCAT module added yet, only an EtherCAT module may
            // go on to the IsFull check, and any other type is refused. For example, if
            // Modules.Count equals MAXIMUM_MODULES and IsEthercatAdded is false, adding a
            // non-EtherCAT module returns FULL here.
            if ((project.Modules.Count == Constants.MAXIMUM_MODULES) && (!project.IsEthercatAdded) && (addOnModuleDescriptor.ModuleType != ModuleType.ETHERCAT)) return RulingType.INVALID_ADD_ON_MODULES_FULL;

            // This check applies in every case, including the EtherCAT module that passed the
            // previous check.
            if (project.IsFull) return RulingType.INVALID_ADD_ON_MODULES_FULL;
            
            return RulingType.VALID;
        }

    }
}
