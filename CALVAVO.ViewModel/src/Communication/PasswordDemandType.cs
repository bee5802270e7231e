using System;

namespace CALVAVO.ViewModel.Communication
{
    /// <summary>
    /// Flags enum: each member but RESET_FACTORY_DEFAULT is its own bit, so demands can be combined
    /// with |, e.g. VIEW_CONFIG | CHANGE_CONFIG = 6.
    /// </summary>
    [Flags()]
    public enum PasswordDemandType
    {
        /// <summary>
        /// This password is for factory account
        /// </summary>
        RESET_FACTORY_DEFAULT = 0,

        /// <summary>
        /// This password is for user1 account
        /// </summary>
        DEMAND_USER1 = 1 << 0,

        /// <summary>
        /// This password is for any user. Can be used for read configuration
        /// </summary>
        VIEW_CONFIG = 1 << 1,

        /// <summary>
        /// This passowrd is for any user. Service need to do write configuration.
        /// Device should grant the permission to change configuration. This is used when writing configuration
        /// </summary>
        CHANGE_CONFIG = 1 << 2,

        /// <summary>
        /// This password is for any user. Service need to do some network configuration. This is used 
        /// during network change process
        /// </summary>
        CHANGE_NETWORK_SETTINGS = 1 << 3,

        /// <summary>
        /// This passowrd is for any user. Service need to do some special firmware update. this is used for firmware update 
        /// in non-trivial cases. This is used during firmware update process
        /// </summary>
        FIRMWARE_UPDATE = 1 << 4,

        /// <summary>
        /// This passowrd is for any user. Device should grant the permission to any user. 
        /// This used for process which need any password.
        /// </summary>
        ANY_USER = 1 << 5
    }
}
