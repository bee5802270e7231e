/*
 * Reads the base module's descriptor block and builds a ModuleInformation from it. The reply is
 * read strictly in wire order: model code, expansion-module count, firmware part number, boot and
 * memory-layout bytes, two version triples, part numbers, boot versions and a firmware revision
 * word. The model code is resolved through ModuleDescriptorFactory only after all fields are read,
 * and an unknown code fails the reply. The MicroE versions are not part of this reply and always
 * come from CommandMDL2's defaults.
 */
using System.IO;
using CALVAVO.Device;

namespace CALVAVO.GaldeNo
{
    public class CommandMDL : CommandBase, ICommandMDL
    {
        public static readonly byte COMMAND_ID = 0x61;

        public static readonly ushort EXPECTED_DATA_SIZE = 36;

        byte _DetectedExpansionModules;

        uint _FirmwarePartNumber;
        
        /// <summary>
        /// Starts as an empty ModuleInformation, so BaseModuleInformation is not null before the
        /// first accepted reply.
        /// </summary>
        ModuleInformation _ModuleInformation = new ModuleInformation();

        SoftwareVersion _MicroCVersion = CommandMDL2.SOFTWAREVERSION_DEFAULT;       

        SoftwareVersion _MicroDVersion = CommandMDL2.SOFTWAREVERSION_DEFAULT;       
    
        public CommandMDL()
            : base(COMMAND_ID, EXPECTED_DATA_SIZE, SuccessCodeOption.INCLUDED)
        { }

        public override void CreateCommand(byte txAddress)
        {     
            SetTXFrame(txAddress);
        }

        public override string ErrorDetails()
        {
            return string.Empty;
        }

        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
        {
            byte microBootVersion, microBootPartNumber;
            ushort mappingBytes;
            byte numberRows, rowSize;
            ushort tagBytes;
            byte versionEnclosure, versionMain;
            ushort versionRevision;
            ushort microCbootVersion;
            ushort microDbootVersion;
            uint shortFwRev;
            ushort partNumberEnclosure;
            ushort partNumberMain;
            byte modelCode;
            ModuleDescriptor module = null;

            // The fields read below total 34 bytes, in exactly this order; each read advances the
            // reader past the field it consumes.
            modelCode = rxByteReader.ReadByte();
            _DetectedExpansionModules = rxByteReader.ReadByte();
            _FirmwarePartNumber = rxByteReader.ReadUInt32();

            microBootPartNumber = rxByteReader.ReadByte();
            microBootVersion = rxByteReader.ReadByte();
            mappingBytes = rxByteReader.ReadUInt16();
            rowSize = rxByteReader.ReadByte();
            numberRows = rxByteReader.ReadByte();
            tagBytes = rxByteReader.ReadUInt16();

            // On the wire, the main byte comes before the enclosure byte, while SoftwareVersion
            // takes the enclosure byte first. Swapping these reads would swap the two parts.
            versionMain = rxByteReader.ReadByte();
            versionEnclosure = rxByteReader.ReadByte();
            versionRevision = rxByteReader.ReadUInt16();
            _MicroCVersion = new SoftwareVersion(versionEnclosure, versionMain, versionRevision);

            versionMain = rxByteReader.ReadByte();
            versionEnclosure = rxByteReader.ReadByte();
            versionRevision = rxByteReader.ReadUInt16();
            _MicroDVersion = new SoftwareVersion(versionEnclosure, versionMain, versionRevision);

            partNumberEnclosure = rxByteReader.ReadUInt16();
            partNumberMain = rxByteReader.ReadUInt16();
            microCbootVersion = rxByteReader.ReadUInt16();
            microDbootVersion = rxByteReader.ReadUInt16();
            shortFwRev = rxByteReader.ReadUInt32();

            // The lookup runs only after every field has been read, so an unknown model still
            // leaves the reader at the end of the payload.
            module = ModuleDescriptorFactory.LookupDescriptor(modelCode);

            // By this point the expansion count, the firmware part number and both versions have
            // already been updated. On failure, only _ModuleInformation keeps its previous value.
            if (module == null)
            {
                return ResultCode.COMMAND_RESPONSE_MDL_UNKNOWN_MODEL_ID;
            }

            _ModuleInformation = new ModuleInformation(0, module, partNumberMain, partNumberEnclosure, microCbootVersion, microDbootVersion, shortFwRev,
                                                       microBootVersion, microBootPartNumber, mappingBytes, numberRows, rowSize, tagBytes);

            return ResultCode.OK;
        }

        public ModuleInformation BaseModuleInformation { get { return _ModuleInformation; } }       

        public byte DetectedExpansionModules { get { return _DetectedExpansionModules; } }

        public uint FirmwarePartNumber { get { return _FirmwarePartNumber; } }

        public SoftwareVersion MicroCVersion { get { return _MicroCVersion; } }
      
        public SoftwareVersion MicroDVersion { get { return _MicroDVersion; } }

        public SoftwareVersion MicroEVersion { get { return CommandMDL2.SOFTWAREVERSION_DEFAULT; } }

        public SoftwareVersion2 MicroEVersion2 { get { return CommandMDL2.SOFTWAREVERSION2_DEFAULT; } }
    }
}
