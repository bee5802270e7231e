using System;

namespace DALRITRO.Common.SCHelper
{
	/// <summary>
	/// The administrator rights, one bit each, stored as a long (see AdminPermission).
	/// </summary>
	[Flags]
	public enum FunctionEnum : long
	{
		None = 0,
		/// <summary>
		/// One bit per right, so rights combine with |. For example, Scan | License is 0x40001.
		/// </summary>
		Scan = 1L << 0,
		UpdateDatabase = 1L << 1,
		SwitchPolicy = 1L << 2,
		MovetoGroup = 1L << 3,
		RemoveClient = 1L << 4,
		ClearClientLog = 1L << 5,
		AddEditRemoveClientGroup = 1L << 6,
		CreateInstallationPackage = 1L << 7,
		ScanNetwork = 1L << 8,
		ClientPushInstall = 1L << 9,
		Signature = 1L << 10,
		ClientPackage = 1L << 11,
		RestoreObject = 1L << 12,
		AddEditRemovePolicy = 1L << 13,
		SetDefault = 1L << 14,
		ChangePriority = 1L << 15,
		AddEditRemoveAdmin = 1L << 16,
		ClearAdminLog = 1L << 17,
		License = 1L << 18,
		ServerAddress = 1L << 19,
		Database = 1L << 20,
		Cleanup = 1L << 21,
		Print = 1L << 22,
	}
}
