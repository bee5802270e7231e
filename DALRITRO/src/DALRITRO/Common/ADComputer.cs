namespace DALRITRO.Common
{
    /// <summary>
    ///   Computer object from AD
    /// </summary>
    [System.Serializable]
    public class ADComputer
    {
        /// <summary>
        ///   Directory Object Guid
        /// </summary>
        public System.Guid Guid { get; set; }

        /// <summary>
        ///   Computer Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///   Operating System
        /// </summary>
        public string OperatingSystem { get; set; }

        /// <summary>
        ///   Operating System Service Pack Level
        /// </summary>
        public string OperatingSystemServicePack { get; set; }

        /// <summary>
        ///   Is computer object enabled
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        ///   Distinguished Name of the Computer Object for black magic
        /// </summary>
        public string DistinguishedName { get; set; }
    }
}
