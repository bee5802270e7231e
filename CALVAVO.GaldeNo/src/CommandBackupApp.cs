/*
 * Requests one step of an application backup with an empty payload and parses a reply of three
 * 16-bit values: a completion code, the current sector number and the total sector count.
 * IsBackupCompleted compares the last two so a caller can tell when the reported sector is the
 * final one.
 */
using System;
using System.IO;

namespace CALVAVO.GaldeNo
{
    public class CommandBackupApp : CommandBase
    {
        #region Namespace Constants
        // Public constants are not accessible through interfaces, so this module used namespace constants outside of the class scope
        public static readonly byte COMMAND_ID = Convert.ToByte('\xB8');
        /// <summary>
        /// Three 2-byte values; no success code is counted because the constructor passes EXCLUDED.
        /// </summary>
        public static readonly ushort EXPECTED_DATA_SIZE = 6;
        #endregion

        #region Response Properties

        public ushort SectorNum { get; private set; }
        public ushort SectorTotal { get; private set; }
        public ushort CompletionCode { get; private set; }
        #endregion

        /// <summary>
        /// Leaves CompletionCode untouched; zeroing SectorTotal keeps IsBackupCompleted false until
        /// a reply arrives.
        /// </summary>
        public void ResetOutputData()
        {
            SectorNum = 0;
            SectorTotal = 0;
        }

        #region Constructor
        public CommandBackupApp() :
            base(COMMAND_ID, EXPECTED_DATA_SIZE,
                 SuccessCodeOption.EXCLUDED)
        {
            ResetOutputData();
        }
        #endregion

        #region Method Overrides
        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
        {
            CompletionCode = rxByteReader.ReadUInt16();
            SectorNum = rxByteReader.ReadUInt16();
            SectorTotal = rxByteReader.ReadUInt16();

            return ResultCode.OK;
        }

        public override void CreateCommand(byte txAddress)
        {

            SetTXFrame(txAddress, null, 0);
        }

        public override string ErrorDetails()
        {
            return string.Empty;
        }

        // Indicates that the current sector is the final sector of the backup.
        public bool IsBackupCompleted()
        {
            // A SectorTotal of 0 (no reply yet, or after ResetOutputData) means 0 of 0 is not
            // complete, while 5 of 5 returns true.
            return SectorTotal != 0 && SectorTotal == SectorNum;
        }
        #endregion
    }
}
