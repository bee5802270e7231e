/*
 * Asks the device whether its firmware satisfies a compatibility rule. SetRule must be called
 * before CreateCommand. CreateCommand writes the rule's part number, major and minor version and
 * operator into a 7-byte payload. The reply's match byte is written back into that same rule
 * object as ResultMatch.
 */
using System;
using System.IO;
using CALVAVO.Model;


namespace CALVAVO.GaldeNo
{

    public class CommandFWCompatibilityCheck : CommandBase
    {
        #region Namespace Constants
        // Public constants are not accessible through interfaces, so this module used namespace constants outside of the class scope
        public static readonly byte COMMAND_ID = Convert.ToByte('\'');
        /// <summary>
        /// 2-byte success code + 1 match byte = 3.
        /// </summary>
        public static readonly ushort EXPECTED_DATA_SIZE = 3;
        public static readonly ushort TX_DATA_SIZE = 7;
        #endregion

        #region Response Properties
        private ushort _successCode;
        private byte _match;

        private FirmwareCompatibilityRule _rule;
        #endregion

        public void SetRule(FirmwareCompatibilityRule rule)
        {
            _rule = rule;
        }
        
        #region Constants and Configuration
        private readonly byte[] _TXData = new byte[TX_DATA_SIZE];  // See CreateCommand
        #endregion

        #region Constructor
        public CommandFWCompatibilityCheck() : base(COMMAND_ID, EXPECTED_DATA_SIZE, SuccessCodeOption.INCLUDED)
        {
        }
        #endregion

        private CommandFWCompatibilityCheck(byte commandID, ushort rxExpectedDataSize, SuccessCodeOption successCodeOption, System.Collections.Generic.List<SuccessCodeType> successCodeExemptions = null) :
             base(commandID, rxExpectedDataSize, successCodeOption, successCodeExemptions)
        {
        }


        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
        {
            _match = rxByteReader.ReadByte();

            // Only a byte of 1 counts as a match; any other value sets ResultMatch false. Because
            // the caller's own rule object is stored, the caller sees the result there.
            _rule.ResultMatch = _match == 1;

            return ResultCode.OK;
        }

        #region Method Overrides
        public override void CreateCommand(byte txAddress)
        {

            if (_rule == null)
                throw new ApplicationException("Firmware rule not set");

            // The stream wraps the fixed 7-byte array, so the four values as BinaryWriter writes
            // them must total at most 7 bytes; a larger total makes the write throw
            // NotSupportedException.
            BinaryWriter txByteWriter = new BinaryWriter(new MemoryStream(_TXData, 0, TX_DATA_SIZE));

            txByteWriter.Write(_rule.PartNumberValue);

            txByteWriter.Write(_rule.VersionMajor);
            txByteWriter.Write(_rule.VersionMinor);
            txByteWriter.Write(_rule.RuleOperatorEnum);

            SetTXFrame(txAddress, _TXData, TX_DATA_SIZE);   // prepares TX frame to go out when Client.SendCommand is called
        }

        public override string ErrorDetails()
        {
            return string.Empty;
        }
        #endregion
    }
}
