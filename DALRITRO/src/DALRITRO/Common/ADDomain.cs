namespace DALRITRO.Common
{
    /// <summary>
    ///   Domain object from AD
    /// </summary>
    [System.Serializable]
    public class ADDomain
    {
        /// <summary>
        ///   Directory Object Guid
        /// </summary>
        public System.Guid Guid { get; set; }

        /// <summary>
        ///   Active Directory domain name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///   Netbios or flat domain name
        /// </summary>
        public string FlatName { get; set; }
    }
}
