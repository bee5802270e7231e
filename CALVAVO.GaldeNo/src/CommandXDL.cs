/*
 * Queries one expansion module by index and parses its reply into a ModuleInformation.
 * CreateCommand sends the single index byte. ProcessResponsePayload checks that the reply echoes
 * that index, reads the module fields, and resolves the model ID through ModuleDescriptorFactory,
 * replacing the stored information only when every step succeeds. ExpansionModuleIndex should be
 * set before CreateCommand, and ExpansionModuleInformation should be read after a successful
 * response.
 */
using System;
using System.Linq;
using System.IO;

using CALVAVO.Device;
using CALVAVO.Networking;

namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// A command to read the device information from an XS node
    /// </summary>
	public class CommandXDL : CommandBase
	{
		public static readonly byte COMMAND_ID = 0x70;
        public static readonly ushort TX_DATA_SIZE = 1;
        public static readonly ushort EXPECTED_DATA_SIZE = 14;

        readonly byte[] _TXData = new byte[TX_DATA_SIZE];
        byte _ExpansionModuleIndex;
        /// <summary>
        /// Starts as a default instance and is replaced only when a reply parses completely.
        /// </summary>
        ModuleInformation _ModuleInformation = new ModuleInformation();

		public CommandXDL() :
            base(COMMAND_ID, EXPECTED_DATA_SIZE)
        { }

		public override void CreateCommand(byte txAddress)
		{
            var txDataWriter = new BinaryWriter(new MemoryStream(_TXData, 0, TX_DATA_SIZE));
			txDataWriter.Write(_ExpansionModuleIndex);
			SetTXFrame(txAddress, _TXData, TX_DATA_SIZE);
		}

		public override string ErrorDetails() =>
            string.Empty;

        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
        {
            // The echoed index must match the one sent. On a mismatch, and also on an unknown
            // model ID below, the method returns early and _ModuleInformation keeps its previous
            // value.
            if (rxByteReader.ReadByte() != _ExpansionModuleIndex)
                return ResultCode.COMMAND_RESPONSE_EXPANSION_MODULE_INDEX_MISMATCH;

            // The fields are read in wire order and take 12 bytes in total, after the index byte;
            // channel 4's port ID is read before channel 3's.
            var modelID = rxByteReader.ReadByte();
            var channel4PortID = rxByteReader.ReadByte();
            var channel3PortID = rxByteReader.ReadByte();
            var backgroundTaskCallRate = rxByteReader.ReadUInt16();
            var dxNodeAddress = rxByteReader.ReadByte();
            var dxNodeType = rxByteReader.ReadByte();
            var channelsUsedMask = rxByteReader.ReadUInt16();
            var serialNumberLow = rxByteReader.ReadUInt16();

            var moduleDescriptor = ModuleDescriptorFactory.LookupDescriptor(modelID);

            if (moduleDescriptor is null)
                return ResultCode.COMMAND_RESPONSE_XDL_UNKNOWN_MODEL_ID;

            // The arguments pass channel3PortID before channel4PortID, the reverse of the order in
            // which they were read.
            _ModuleInformation = new ModuleInformation(
                _ExpansionModuleIndex,
                moduleDescriptor,
                serialNumberLow,
                channel3PortID,
                channel4PortID,
                backgroundTaskCallRate,
                dxNodeType,
                dxNodeAddress,
                channelsUsedMask);

            return ResultCode.OK;
		}

        #region Public Properties

        public byte ExpansionModuleIndex
        {
            get => _ExpansionModuleIndex;
            set
            {
                // Accepts 0 to 9; a value of 10 or more throws before the field is changed.
                if (value > 9)
                    throw new ArgumentOutOfRangeException(nameof(value));

                _ExpansionModuleIndex = value;
            }
        }

        /// <summary>
        /// Get the status of a module
        /// </summary>
        public ModuleInformation ExpansionModuleInformation => _ModuleInformation;

        #endregion Public Properties
	}
}
