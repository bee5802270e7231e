/*
 * Wraps WMI access to one Windows machine, local or remote, to read its registry and to check or
 * change its services, files, folders, shares, processes and network identity. The constructor
 * opens two management scopes, root\cimv2 for the Win32 classes and root\default for the
 * StdRegProv registry provider, and throws if either is not connected, so later methods assume
 * both are usable. Queries go through GetSelectQueryCollection, which escapes one condition value
 * into a WQL template; method calls fill GetMethodParameters, call InvokeMethod and treat a
 * ReturnValue of 0 as success. The address and credentials are kept so callers can reach the same
 * machine by other means.
 */
using System;
using System.Management;
using System.Net.NetworkInformation;
using System.Diagnostics;

namespace DALRITRO.Common
{
    public class WMIManager
    {
        /// <summary>
        /// Scope for root\cimv2, used by every Win32_ and CIM_ query and method call in this class.
        /// </summary>
        private ManagementScope _win32Scope = null;
        /// <summary>
        /// Scope for root\default, where the StdRegProv registry provider is reached.
        /// </summary>
        private ManagementScope _registryScope = null;
        private string _serverIP = null;
        private string _adminName = null;
        private string _adminPassword = null;

        public WMIManager(string serverIP, string adminName, string adminPassword)
        {
            _serverIP = serverIP;
            _adminName = adminName;
            _adminPassword = adminPassword;

            ConnectionOptions co = new ConnectionOptions();

            // if local IP address, we want to do nothing (well, it actually won't work if we pass in a username or password)
            // this is to allow the Windows version to be viewed in non-admin mode, which we want to do
            if (!Utility.IsLocalIPAddress(serverIP))
            {
                co.Username = adminName;
                co.Password = adminPassword;
            }

            // These two options apply to local and remote connections alike; only the credentials
            // depend on the address.
            co.Impersonation = ImpersonationLevel.Impersonate;
            co.EnablePrivileges = true;

            // Connect contacts the machine here, so an unreachable host or rejected credentials
            // surface from the constructor rather than from a later call.
            _win32Scope = new ManagementScope(string.Format(@"\\{0}\root\cimv2", serverIP), co);
            _win32Scope.Connect();

            if (!_win32Scope.IsConnected)
            {
                throw new Exception(string.Format(GlobalStrings.FailedConnectToRemoteMachine_Message, serverIP));
            }

            // The same connection options are reused for the registry namespace.
            _registryScope = new ManagementScope(string.Format(@"\\{0}\root\default", serverIP), co);
            _registryScope.Connect();

            if (!_registryScope.IsConnected)
            {
                throw new Exception(string.Format(GlobalStrings.FailedConnectToRemoteMachine_Message, serverIP));
            }
        }

        public string ServerIP { get { return _serverIP; } }
        public string AdminName { get { return _adminName; } }
        /// <summary>
        /// Returns the password exactly as it was passed to the constructor.
        /// </summary>
        public string AdminPassword { get { return _adminPassword; } }

        /// <summary>
        /// Takes two WMI calls: GetRegistryValueType first enumerates the key to learn the value's
        /// type, then the matching StdRegProv getter is called. T must match the boxed result
        /// exactly, for example uint for REG_DWORD, byte[] for REG_BINARY and string[] for
        /// REG_MULTI_SZ, or the cast throws. A nonzero return code gives default(T), while a
        /// missing value throws from GetRegistryValueType.
        /// </summary>
        public T GetRemoteRegistryValue<T>(RegistryRootKey rootKey, string subKeyName, string valueName)
        {
            // No context, no timeout and amended qualifiers; TimeSpan.MaxValue lets the call wait
            // as long as the provider takes.
            ObjectGetOptions objetGetOptions = new ObjectGetOptions(null, TimeSpan.MaxValue, true);
            ManagementClass registry = new ManagementClass(_registryScope, new ManagementPath("StdRegProv"), objetGetOptions);

            RegistryValueType regValueType = GetRegistryValueType(registry, rootKey, subKeyName, valueName);

            string methodName = string.Empty;
            string returnParaName = "sValue";
            // Types not listed here leave methodName as an empty string.
            switch (regValueType)
            {
                case RegistryValueType.REG_SZ:
                    methodName = "GetStringValue";
                    break;
                case RegistryValueType.REG_EXPAND_SZ:
                    methodName = "GetExpandedStringValue";
                    break;
                case RegistryValueType.REG_BINARY:
                    // Binary and DWORD getters return their data in uValue rather than sValue.
                    methodName = "GetBinaryValue";
                    returnParaName = "uValue";
                    break;
                case RegistryValueType.REG_DWORD:
                    methodName = "GetDWORDValue";
                    returnParaName = "uValue";
                    break;
                case RegistryValueType.REG_MULTI_SZ:
                    methodName = "GetMultiStringValue";
                    break;
            }

            ManagementBaseObject methodParams = registry.GetMethodParameters(methodName);
            methodParams["hDefKey"] = rootKey;
            methodParams["sSubKeyName"] = subKeyName;
            methodParams["sValueName"] = valueName;

            ManagementBaseObject outParams = registry.InvokeMethod(methodName, methodParams, null);

            T returnValue = default(T);

            // ReturnValue is unboxed directly as uint.
            if ((uint)outParams.Properties["ReturnValue"].Value == 0)
            {
                returnValue = (T)outParams.Properties[returnParaName].Value;   
            }

            return returnValue;
        }

        /// <summary>
        /// EnumValues returns two parallel arrays, sNames and Types; the name is matched ignoring
        /// case and its index picks the type. Example: sNames {"Path","Version"} and valueName
        /// "version" match index 1, so Types[1] is returned as RegistryValueType.
        /// </summary>
        private RegistryValueType GetRegistryValueType(ManagementClass mc, RegistryRootKey rootKey, string subKeyName, string valueName)
        {
            ManagementBaseObject methodParams = mc.GetMethodParameters("EnumValues");
            methodParams["hDefKey"] = rootKey;
            methodParams["sSubKeyName"] = subKeyName;

            ManagementBaseObject outParams = mc.InvokeMethod("EnumValues", methodParams, null);

            // no parameter check. If no OK returned, then exception is thrown
            if (Convert.ToUInt32(outParams["ReturnValue"]) == 0)
            {
                string[] namesList = outParams["sNames"] as string[] ?? new string[0];
                int[] typesList = outParams["Types"] as int[];

                // sNames is null when the key has no values; it is then treated as an empty list so
                // the not-found exception is reached.
                for (int index = 0; index < namesList.Length; index++)
                {
                    if (string.Compare(namesList[index], valueName, true) == 0)
                    {
                        return (RegistryValueType)typesList[index];
                    }
                }

                // A separate exception type lets callers tell a missing value apart from a failed
                // enumeration below.
                throw new WMIRegistryValueNotFoundException(string.Format(GlobalStrings.ValueNotFound_Message, valueName));
            }
            else
            {
                throw new Exception(GlobalStrings.EnumValuesCallFailed_Message);
            }
        }

        /// <summary>
        /// Calls EnumKey on the subkey itself; code 0 means the key could be opened and any other
        /// code is reported as not existing.
        /// </summary>
        public bool RemoteRegistryKeyExists(RegistryRootKey rootKey, string subKeyName)
        {           
            ObjectGetOptions objetGetOptions = new ObjectGetOptions(null, TimeSpan.MaxValue, true);
            ManagementClass registry = new ManagementClass(_registryScope, new ManagementPath("DEFAULT:StdRegProv"), objetGetOptions);

            ManagementBaseObject methodParams = registry.GetMethodParameters("EnumKey");
            methodParams["hDefKey"] = rootKey;
            methodParams["sSubKeyName"] = subKeyName;

            ManagementBaseObject outParams = registry.InvokeMethod("EnumKey", methodParams, null);

            return (uint)outParams.Properties["ReturnValue"].Value == 0;
        }

        /// <summary>
        /// Backslashes are doubled before quotes are escaped; in the other order the backslash
        /// added before each quote would be doubled as well. Example: C:\a'b becomes C:\\a\'b. Null
        /// passes through as null.
        /// </summary>
        private static string EscapeWqlString(string value)
        {
            if (value == null)
                return null;

            return value.Replace(@"\", @"\\").Replace("'", @"\'");
        }

        /// <summary>
        /// The escaped condition replaces {0}; templates without a placeholder ignore it, which is
        /// why some callers pass an empty string.
        /// </summary>
        private ManagementObjectCollection GetSelectQueryCollection(ManagementScope scope, string wqlSelect, string condition)
        {
            SelectQuery query = new SelectQuery(string.Format(wqlSelect, EscapeWqlString(condition)));
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);

            return searcher.Get();
        }

        public bool RemoteServiceExists(string serviceName)
        {
            ManagementObjectCollection collect = GetSelectQueryCollection(_win32Scope, @"SELECT Name FROM Win32_Service WHERE Name = '{0}'", serviceName);

            // True only for exactly one match; WMI service names are unique on a machine.
            return collect.Count == 1;
        }

        /// <summary>
        /// Win32_Directory names are full paths, so the backslashes must be escaped. Zero or
        /// several matches both give null.
        /// </summary>
        private ManagementObject GetRemoteDirectory(string dirName)
        {
            ManagementObject returnValue = null;

            ManagementObjectCollection collect = GetSelectQueryCollection(_win32Scope, @"SELECT Name FROM Win32_Directory WHERE Name = '{0}'", dirName);
            if (collect.Count == 1)
            {
                ManagementObjectCollection.ManagementObjectEnumerator enumerator = collect.GetEnumerator();

                if (enumerator.MoveNext())
                    returnValue = (ManagementObject)enumerator.Current;
            }

            return returnValue;
        }

        public bool RemoteDirectoryExists(string dirName)
        {
            return GetRemoteDirectory(dirName) != null;
        }

        /// <summary>
        /// Version is selected as well so GetRemoteFileVersion can read it from the same object.
        /// </summary>
        private ManagementObject GetRemoteFile(string fileName)
        {
            ManagementObject returnValue = null;

            ManagementObjectCollection collect = GetSelectQueryCollection(_win32Scope, @"SELECT Name,Version FROM CIM_DataFile WHERE Name = '{0}'", fileName);
            if (collect.Count == 1)
            {
                ManagementObjectCollection.ManagementObjectEnumerator enumerator = collect.GetEnumerator();

                if (enumerator.MoveNext())
                    returnValue = (ManagementObject)enumerator.Current;
            }

            return returnValue;
        }

        public bool RemoteFileExists(string fileName)
        {
            return GetRemoteFile(fileName) != null;
        }

        /// <summary>
        /// Returns an empty string when the file is not found or its Version property is null.
        /// </summary>
        public string GetRemoteFileVersion(string fileName)
        {
            string version = string.Empty;

            ManagementObject mo = GetRemoteFile(fileName);
            if ((mo != null) && (mo.Properties["Version"].Value != null))
            {
                version = mo.Properties["Version"].Value.ToString();
            }

            return version;
        }

        public string GetRemoteSystem32Path()
        {
            // Fallback returned when the query yields no row.
            string dirPath = @"C:\WINDOWS\system32";

            ManagementObjectCollection collect = GetSelectQueryCollection(_win32Scope, @"SELECT SystemDirectory FROM Win32_OperatingSystem", "");
            if (collect.Count > 0)
            {
                ManagementObjectCollection.ManagementObjectEnumerator enumerator = collect.GetEnumerator();

                if (enumerator.MoveNext())
                    dirPath = enumerator.Current["SystemDirectory"].ToString();
            }

            return dirPath;
        }

        /// <summary>
        /// Runs md through cmd.exe on the remote machine by way of ExecuteRemoteProcess. Double
        /// quotes are removed from the name so it stays inside the quoted argument. The result
        /// reflects whether cmd.exe was started, not whether the folder was made, since
        /// Win32_Process.Create returns once the process is launched.
        /// </summary>
        public bool CreateRemoteDirectory(string dirName)
        {
            return ExecuteRemoteProcess(string.Format(@"cmd.exe /c md ""{0}""", dirName == null ? null : dirName.Replace("\"", string.Empty)));
        }

        /// <summary>
        /// Returns true when no such directory is found, as there is nothing to delete; otherwise
        /// the result of the WMI Delete call.
        /// </summary>
        public bool DeleteRemoteDirectory(string dirName)
        {
            bool returnValue = true;

            ManagementObject managementObj = GetRemoteDirectory(dirName);
            if (managementObj != null)
            {
                ManagementBaseObject methodParams = managementObj.InvokeMethod("Delete", null, null);

                returnValue = (uint)methodParams.Properties["ReturnValue"].Value == 0;
            }

            return returnValue;
        }

        public bool ShareNetFolderExists(string shareName)
        {
            ManagementObjectCollection collect = GetSelectQueryCollection(_win32Scope, @"SELECT * FROM Win32_Share WHERE Name = '{0}'", shareName);

            return collect.Count == 1;
        }

        /// <summary>
        /// Returns the shared folder's local path on the server, or an empty string unless exactly
        /// one share has that name.
        /// </summary>
        public string GetLocalPathOfShareNetFolder(string shareName)
        {
            string path = string.Empty;

            ManagementObjectCollection collect = GetSelectQueryCollection(_win32Scope, @"SELECT * FROM Win32_Share WHERE Name = '{0}'", shareName);
            if (collect.Count == 1)
            {
                ManagementObjectCollection.ManagementObjectEnumerator enumerator = collect.GetEnumerator();

                if (enumerator.MoveNext())
                {
                    ManagementBaseObject managementObj = enumerator.Current;
                    path = managementObj.Properties["Path"].Value.ToString();
                }
            }

            return path;
        }

        /// <summary>
        /// Builds a security descriptor with one ACE for the account returned for WorldSid, puts it
        /// in the DACL and passes it to Win32_Share.Create on the remote scope. The trustee, ACE
        /// and descriptor objects are created without a scope; only their property values travel
        /// with the Create call.
        /// </summary>
        public bool CreateShareNetFolder(string folderPath, string shareName, string description)
        {
            ManagementClass mgmtTrustee = new ManagementClass("Win32_Trustee");
            mgmtTrustee.Properties["Name"].Value = Utility.GetLocalAccountName(System.Security.Principal.WellKnownSidType.WorldSid);
            mgmtTrustee.Properties["Domain"].Value = null;
            mgmtTrustee.Properties["SID"].Value = new byte[] { 1, 1, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0 };

            ManagementClass mgmtAce = new ManagementClass("Win32_ACE");
            mgmtAce.Properties["AccessMask"].Value = 0x1F01FF;  // full control
            mgmtAce.Properties["AceFlags"].Value = 0x3;
            mgmtAce.Properties["AceType"].Value = 0;
            mgmtAce.Properties["Trustee"].Value = mgmtTrustee;

            ManagementObject mgmtSecDesc = new ManagementClass("Win32_SecurityDescriptor");
            mgmtSecDesc["ControlFlags"] = 4;
            mgmtSecDesc["DACL"] = new ManagementObject[] { mgmtAce };

            // Only this class is bound to the remote scope, so the share is created on the server.
            ManagementClass mgmtClass = new ManagementClass(_win32Scope, new ManagementPath("Win32_Share"), null);
            ManagementBaseObject mbo = mgmtClass.GetMethodParameters("Create");
            mbo["Description"] = description;
            mbo["Name"] = shareName;
            mbo["Path"] = folderPath;
            mbo["Type"] = 0x0;
            mbo["Access"] = mgmtSecDesc;

            ManagementBaseObject methodParams = mgmtClass.InvokeMethod("Create", mbo, null);

            return (uint)methodParams.Properties["ReturnValue"].Value == 0;
        }

        /// <summary>
        /// Returns true when no share with that name is found; otherwise the result of Delete on
        /// the single match.
        /// </summary>
        public bool RemoveShareNetFolder(string shareName)
        {
            bool returnValue = true;

            ManagementObjectCollection collect = GetSelectQueryCollection(_win32Scope, @"SELECT * FROM Win32_Share WHERE Name = '{0}'", shareName);
            if (collect.Count == 1)
            {
                ManagementObjectCollection.ManagementObjectEnumerator enumerator = collect.GetEnumerator();

                if (enumerator.MoveNext())
                {
                    ManagementObject managementObj = (ManagementObject)enumerator.Current;
                    ManagementBaseObject methodParams = managementObj.InvokeMethod("Delete", null, null);

                    returnValue = (uint)methodParams.Properties["ReturnValue"].Value == 0;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Runs net.exe on the local machine, not through WMI, to drop this machine's connection to
        /// the share on the server. It waits for net.exe to exit, but neither its exit code nor its
        /// output is read, so failure is not reported.
        /// </summary>
        public void RemoveShareNetConnect(string shareName)
        {
            Process removeShareNetCon = new Process();
            removeShareNetCon.StartInfo.FileName = "net.exe";
            removeShareNetCon.StartInfo.Arguments = @"use \\" + _serverIP + @"\" + shareName + @" /delete";
            removeShareNetCon.StartInfo.CreateNoWindow = true;
            removeShareNetCon.StartInfo.UseShellExecute = false;
            removeShareNetCon.Start();
            removeShareNetCon.WaitForExit();
            removeShareNetCon.Close();
            removeShareNetCon.Dispose();
        }

        /// <summary>
        /// Win32_Product.Install runs on the remote machine, so PackageLocation must be a path that
        /// machine can open; AllUsers installs for every user there.
        /// </summary>
        public bool InstallMSIFile(string fileName)
        {
            ObjectGetOptions getOptions = new ObjectGetOptions(null, TimeSpan.MaxValue, true);
            ManagementPath path = new ManagementPath("Win32_Product");
            ManagementClass installClass = new ManagementClass(this._win32Scope, path, getOptions);

            ManagementBaseObject methodParams = installClass.GetMethodParameters("Install");
            methodParams["PackageLocation"] = fileName;     // fully qualified!
            methodParams["AllUsers"] = true;

            ManagementBaseObject outParams = installClass.InvokeMethod("Install", methodParams, null);

            return (uint)outParams.Properties["ReturnValue"].Value == 0;
        }

        public bool RemoteProcessIsRunning(string processName)
        {
            ManagementObjectCollection collect = GetSelectQueryCollection(_win32Scope, @"SELECT Name FROM Win32_Process WHERE Name='{0}'", processName);

            // True when at least one process with that image name is running.
            return collect.Count > 0;
        }

        /// <summary>
        /// Starts a command line on the remote machine through Win32_Process.Create. Only
        /// ReturnValue 0 reaches the return statement; every other code throws, codes 2 and 3 as
        /// SecurityException, so the method either returns true or throws and never returns false.
        /// </summary>
        public bool ExecuteRemoteProcess(string fileName)
        {
            ObjectGetOptions getOptions = new ObjectGetOptions(null, TimeSpan.MaxValue, true);
            ManagementPath path = new ManagementPath("Win32_Process");
            ManagementClass installClass = new ManagementClass(this._win32Scope, path, getOptions);

            ManagementBaseObject methodParams = installClass.GetMethodParameters("Create");
            methodParams["CommandLine"] = fileName; // full path not required in Generic fileName part.

            ManagementBaseObject outParams = installClass.InvokeMethod("Create", methodParams, null);

            if (outParams == null)
            {
                //no errors - but wmi call failed
                throw new Exception(string.Format(GlobalStrings.FailedStart_Message, fileName, _serverIP));
            }

            bool returnValue = false;

            // ReturnValue is parsed through its string form, so the boxed numeric type does not
            // matter.
            switch (int.Parse(outParams["ReturnValue"].ToString()))
            {
                case 0:
                    returnValue = true;
                    break;
                case 2:
                    throw new System.Security.SecurityException(GlobalStrings.AccessDenied_Message);
                case 3:
                    throw new System.Security.SecurityException(GlobalStrings.InsufficientPrivilege_Message);
                case 8:
                    throw new Exception(GlobalStrings.UnknownFailure_Message);
                case 9:
                    throw new Exception(string.Format(GlobalStrings.PathNotFound_Message, fileName));
                case 21:
                    throw new Exception(GlobalStrings.InvalidParameters_Message);
                default:
                    throw new Exception(GlobalStrings.UnknownFailure_Message);
            }

            return returnValue;
        }

        /// <summary>
        /// Searches IP-enabled adapters for one whose IPAddress list contains _serverIP as an exact
        /// string, so a host name instead of an IP address finds nothing and returns an empty
        /// string. Colon separators in the MAC address become dashes.
        /// </summary>
        public string GetMacAddress()
        {
            string macAddr = "";
            ManagementObject mo = null;

            ManagementObjectCollection collect = GetSelectQueryCollection(_win32Scope, "SELECT IPAddress,MacAddress FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled  = true", "");
            if (collect.Count > 0)
            {
                ManagementObjectCollection.ManagementObjectEnumerator enumerator = collect.GetEnumerator();

                while (enumerator.MoveNext())
                {
                    mo = (ManagementObject)enumerator.Current;
                    string[] addressArry = (string[])mo["IPAddress"];

                    // GetSelectQueryCollection returns all network adapters, NIC,VPN, we need to the right one that
                    // has our IPAddress
                    foreach (string address in addressArry)
                    {
                        if (address == _serverIP)
                        {
                            macAddr = mo["MacAddress"].ToString().Replace(@":", @"-");
                            // This break leaves only the inner loop; the outer loop keeps going
                            // over the remaining adapters.
                            break;
                        }
                    }
                }
            }

            return macAddr;
        }

        /// <summary>
        /// Returns an empty string unless the query yields exactly one operating system row.
        /// </summary>
        public string GetHostName()
        {
            string hostName = "";

            ManagementObjectCollection collect = GetSelectQueryCollection(_win32Scope, "SELECT csname FROM Win32_OperatingSystem", "");
            if (collect.Count == 1)
            {
                ManagementObjectCollection.ManagementObjectEnumerator enumerator = collect.GetEnumerator();

                if (enumerator.MoveNext())
                {
                    ManagementObject mo = (ManagementObject)enumerator.Current;
                    hostName = mo["csname"].ToString();    // will return FQDN, if it is a fully qualified domain
                }
            }

            return hostName;
        }

        // will return "" if no dns domain
        public string GetDnsDomain()
        {
            string dnsDomain = "";

            // Domain is read from Win32_ComputerSystem and returned as text when exactly one row
            // comes back.
            ManagementObjectCollection collect = GetSelectQueryCollection(_win32Scope, "SELECT Domain FROM Win32_ComputerSystem", "");
            if (collect.Count == 1)
            {
                ManagementObjectCollection.ManagementObjectEnumerator enumerator = collect.GetEnumerator();

                if (enumerator.MoveNext())
                {
                    ManagementObject mo = (ManagementObject)enumerator.Current;
                    dnsDomain = mo["Domain"].ToString();
                }
            }

            return dnsDomain;
        }

        // will return "" if no NT domain
        public string GetNetboisDomain()
        {
            string ntDomain = "";
            ManagementObject dmnMgmtObj = null;

            // Several Win32_NTDomain rows can come back, so the loop keeps looking until one has a
            // DomainName.
            ManagementObjectCollection collect = GetSelectQueryCollection(_win32Scope, "SELECT DomainName FROM Win32_NTDomain", "");
            if (collect.Count > 0)
            {
                ManagementObjectCollection.ManagementObjectEnumerator enumerator = collect.GetEnumerator();

                while (enumerator.MoveNext())
                {
                    dmnMgmtObj = (ManagementObject)enumerator.Current;

                    // the first domain entry that has a name is taken
                    if (dmnMgmtObj["DomainName"] != null)
                    {
                        ntDomain = dmnMgmtObj["DomainName"].ToString();
                        break;
                    }
                }
            }

            return ntDomain;
        }

        /// <summary>
        /// For a machine in a domain, returns the NetBIOS domain name from a second query;
        /// otherwise returns the workgroup name held in Domain. Example: PartOfDomain false with
        /// Domain "WORKGROUP" returns "WORKGROUP".
        /// </summary>
        public string GetDomain()
        {
            string domain = "";
            bool PartOfDomain = false;
            ManagementObject mo = null;

            ManagementObjectCollection collect = GetSelectQueryCollection(_win32Scope, "SELECT PartOfDomain,Domain FROM Win32_ComputerSystem", "");
            if (collect.Count == 1)
            {
                ManagementObjectCollection.ManagementObjectEnumerator enumerator = collect.GetEnumerator();

                if (enumerator.MoveNext())
                {
                    mo = (ManagementObject)enumerator.Current;

                    // don't need to check for null, non DomainNames, just '1' for Win32_ComputerSystem
                    PartOfDomain = Convert.ToBoolean(mo["PartOfDomain"]);
                    if (!PartOfDomain)
                    {
                        // not in a domain, so Domain holds the WorkGroup name
                        domain = mo["Domain"].ToString();
                    }
                }
            }

            // Runs after the first query has been read, so a domain member pays for a second WMI
            // query.
            if (PartOfDomain)
            {
                domain = GetNetboisDomain();
            }

            return domain;
        }
    }
}
