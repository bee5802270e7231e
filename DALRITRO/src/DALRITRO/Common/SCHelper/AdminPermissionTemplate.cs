/*
 * Defines named, ready-made sets of FunctionEnum flags that can be offered as administrator role
 * templates. Each static instance pairs a display name with a bitwise OR of flags, and ToString
 * returns that name, so a list or combo box showing these objects displays the role name. The sets
 * overlap: PowerUser holds every flag of the client, policy and system sets plus Print, and
 * Signature and ClientPackage appear in both the client and system sets.
 */
namespace DALRITRO.Common.SCHelper
{
    public class AdminPermissionTemplate
    {
        /// <summary>
        /// The templates are shared static objects with public setters, so assigning Name or
        /// Permission on one changes it for every place that uses that template.
        /// </summary>
        public static readonly AdminPermissionTemplate ClientAdministrator = new AdminPermissionTemplate()
        {
            Name = "Client Administrator",
            Permission = FunctionEnum.Scan | FunctionEnum.UpdateDatabase | FunctionEnum.SwitchPolicy |
                FunctionEnum.MovetoGroup | FunctionEnum.RemoveClient | FunctionEnum.ClearClientLog | FunctionEnum.AddEditRemoveClientGroup |
                FunctionEnum.CreateInstallationPackage | FunctionEnum.ScanNetwork | FunctionEnum.ClientPushInstall |
                FunctionEnum.Signature | FunctionEnum.ClientPackage | FunctionEnum.RestoreObject
        };

        public static readonly AdminPermissionTemplate PolicyAdministrator = new AdminPermissionTemplate()
        {
            Name = "Policy Administrator",
            Permission = FunctionEnum.AddEditRemovePolicy | FunctionEnum.SetDefault | FunctionEnum.CreateInstallationPackage |
            FunctionEnum.ChangePriority
        };

        public static readonly AdminPermissionTemplate SystemAdministrator = new AdminPermissionTemplate()
        {
            Name = "System Administrator",
            Permission = FunctionEnum.AddEditRemoveAdmin | FunctionEnum.ClearAdminLog | FunctionEnum.License | FunctionEnum.ServerAddress | FunctionEnum.Database |
                         FunctionEnum.Signature | FunctionEnum.ClientPackage   |              FunctionEnum.Cleanup
        };

        /// <summary>
        /// Permission is zero, so this template sets no flag bit at all.
        /// </summary>
        public static readonly AdminPermissionTemplate ReadOnlyUser = new AdminPermissionTemplate()
        {
            Name = "Read-only User",
            Permission = FunctionEnum.None
        };

        /// <summary>
        /// This set is the union of the client, policy and system administrator sets, with Print
        /// added as the only flag none of them has.
        /// </summary>
        public static readonly AdminPermissionTemplate PowerUser = new AdminPermissionTemplate()
        {
            Name = "Power User",
            Permission = FunctionEnum.Scan | FunctionEnum.UpdateDatabase | FunctionEnum.SwitchPolicy | FunctionEnum.MovetoGroup |
                FunctionEnum.RemoveClient | FunctionEnum.ClearClientLog | FunctionEnum.AddEditRemoveClientGroup | FunctionEnum.AddEditRemovePolicy | FunctionEnum.SetDefault | 
                FunctionEnum.CreateInstallationPackage | FunctionEnum.ChangePriority | FunctionEnum.Print | FunctionEnum.AddEditRemoveAdmin | FunctionEnum.ClearAdminLog |
                FunctionEnum.ScanNetwork | FunctionEnum.ClientPushInstall | FunctionEnum.License | FunctionEnum.ServerAddress | FunctionEnum.Database | FunctionEnum.Signature
                 | FunctionEnum.ClientPackage | FunctionEnum.Cleanup | FunctionEnum.RestoreObject
        };

        public string Name { get; set; }

        /// <summary>
        /// Holds the combined flag value, which can be tested bit by bit with the &amp; operator
        /// against a single FunctionEnum member.
        /// </summary>
        public FunctionEnum Permission { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
