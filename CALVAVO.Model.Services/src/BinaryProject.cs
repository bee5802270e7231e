using System;
using System.IO;
using CALVAVO.Device;

namespace CALVAVO.Model.Services
{
    /// <summary>
    /// A configuration in the controller's binary form, with its notes, the user passwords, the
    /// Ethernet properties and network flex block that go with it. It is made from a project or
    /// read from the controller, and stored in a confirmed-configuration (.xcc) file as a series of
    /// XCC records, each a 16-byte header followed by its data.
    /// </summary>
    public class BinaryProject
    {
        public class CrcMismatchException : Exception
        {
        }

        /// <summary>The project could not be converted to a binary configuration.</summary>
        public class ParseProjectException : Exception
        {
            public ParseProjectException(string message) : base(message) { }
        }

        /// <summary>The binary configuration did not pass the rule check.</summary>
        public class BinaryRuleCheckException : Exception
        {
            public BinaryRuleCheckException(string message) : base(message) { }
        }

        /// <summary>The binary configuration could not be parsed back into a project.</summary>
        public class Mod64BinaryParseException : Exception
        {
            public Mod64BinaryParseException(string message) : base(message) { }
        }

        private readonly byte[] _Configuration;
        private readonly uint _ConfigurationCRC;
        private readonly byte[] _Notes;
        private readonly uint _NotesCRC;
        private Property.Owner _EthernetProperties;

        /// <summary>
        /// Copies only the first configurationSize and notesSize bytes, so the buffers may be
        /// larger than the data. A size greater than the buffer length makes Array.Copy throw. The
        /// default flex block stays in place until a caller replaces it.
        /// </summary>
        public BinaryProject(byte[] configuration, uint configurationSize, uint configurationCRC, byte[] notes, uint notesSize, uint notesCRC)
        {
            _Configuration = new byte[configurationSize];
            Array.Copy(configuration, _Configuration, configurationSize);
            _ConfigurationCRC = configurationCRC;
            _Notes = new byte[notesSize];
            Array.Copy(notes, _Notes, notesSize);
            _NotesCRC = notesCRC;
            flexBlock1 = new FlexBlock1();
            flexBlock1.MakeDefaultFlexBlock1Buffer();
        }

        public static BinaryProject CreateFromProject(Project project)
        {
            // The native call fills the preallocated maximum-size buffers and returns the used
            // sizes and CRCs through its ref parameters.
            byte[] xml = new XmlProject(project, new XMLConfigurationWriter()).ToByteArray();
            byte[] configuration = new byte[ConfigWriteToControllerService.MAXIMUM_CONFIGURATION_SIZE];
            byte[] notes = new byte[ConfigWriteToControllerService.MAXIMUM_NOTES_SIZE];
            uint configurationSize = 0, configurationCRC = 0, notesSize = 0, notesCRC = 0;
            int result = XS26InteropLibrary.XMLToBinary(xml, (uint)xml.Length,
                                                        ref configuration, (uint)configuration.Length, ref configurationSize, ref configurationCRC,
                                                        ref notes, (uint)notes.Length, ref notesSize, ref notesCRC);
            // A non-zero result is an error code, and it is passed on in the exception message.
            if (result != 0)
            {
                throw new ParseProjectException(string.Format("The project could not be converted to a binary configuration ({0}).", result));
            }
            // The project's Ethernet properties are kept here, so the getter does not have to
            // parse the binary back to XML.
            return new BinaryProject(configuration, configurationSize, configurationCRC, notes, notesSize, notesCRC)
            {
                _EthernetProperties = project.EthernetProperties,
                IsSc10 = project.MasterId == 4
            };
        }

        /// <summary>
        /// Takes what the service read last; without a flex block the default one is used.
        /// </summary>
        public static BinaryProject CreateFromService(ConfigReadFromControllerService service, FlexBlock1 flexBlock)
        {
            var binaryProject = new BinaryProject(service.ConfigurationBuffer, service.ConfigurationBufferSize, service.ConfigurationCRC,
                                                  service.NotesBuffer, service.NotesBufferSize, service.NotesCRC);
            binaryProject.IsConfirmed = service.ConfigurationConfirmed;
            if (flexBlock != null)
            {
                binaryProject.flexBlock1 = flexBlock;
            }
            return binaryProject;
        }

        public uint ConfigurationCRC { get { return _ConfigurationCRC; } }

        public int ConfigurationLength { get { return _Configuration.Length; } }

        public uint NotesCRC { get { return _NotesCRC; } }

        public int NotesLength { get { return _Notes.Length; } }

        public byte[] ConfigurationToByteArray()
        {
            return (byte[])_Configuration.Clone();
        }

        public byte[] NotesToByteArray()
        {
            return (byte[])_Notes.Clone();
        }

        public bool IsConfirmed { get; private set; }

        public bool IsSc10 { get; set; }

        public bool HasPassword { get; set; }

        public MasterUserAttributes User1 { get; } = new MasterUserAttributes();

        public UserAttributes User2 { get; } = new UserAttributes();

        public UserAttributes User3 { get; } = new UserAttributes();

        public FlexBlock1 flexBlock1 { get; set; }

        /// <summary>
        /// The file this was last read from or written to.
        /// </summary>
        public FileInfo BinaryFilePath { get; private set; }

        /// <summary>
        /// Until set, the Ethernet properties of the configuration itself.
        /// </summary>
        public Property.Owner EthernetProperties
        {
            get
            {
                // Derived on first use by converting the binary to XML and parsing it, which is
                // costly, so the result is cached.
                if (_EthernetProperties == null)
                {
                    _EthernetProperties = ToXml().ToProject(new XMLConfigurationReader()).EthernetProperties;
                }
                return _EthernetProperties;
            }
            set { _EthernetProperties = value; }
        }

        public bool ValidateCRC()
        {
            // Compares against the CRCs supplied at construction or read from the file; these
            // stored values are never recomputed.
            return XS26InteropLibrary.CalculateCRC(_Configuration, (uint)_Configuration.Length) == _ConfigurationCRC &&
                   XS26InteropLibrary.CalculateCRC(_Notes, (uint)_Notes.Length) == _NotesCRC;
        }

        public XmlProject ToXml()
        {
            // BinaryToXML returns a negative error code, or otherwise the number of bytes written
            // into this 1,000,000-byte buffer.
            byte[] xml = new byte[MAXIMUM_XML_SIZE];
            int xmlSize = XS26InteropLibrary.BinaryToXML(_Configuration, (uint)_Configuration.Length, _Notes, (uint)_Notes.Length, ref xml, (uint)xml.Length);
            if (xmlSize < 0)
            {
                throw new Mod64BinaryParseException(string.Format("The binary configuration could not be converted to XML ({0}).", xmlSize));
            }
            // Only the first xmlSize bytes hold the XML.
            return new XmlProject(new MemoryStream(xml, 0, xmlSize));
        }

        public void SetPassword(ReadPasswordSettingsService service)
        {
            // User1 carries only a password. User2 and User3 also carry their three permissions.
            User1.Password.Value = service.User1.Password.Value;
            CopyUser(service.User2, User2);
            CopyUser(service.User3, User3);
            HasPassword = true;
        }

        public void WriteToFile(FileInfo fileInfo)
        {
            // FileMode.Create replaces any existing file. The records are written in this order,
            // but TryReadFromFile accepts them in any order.
            using (var writer = new BinaryWriter(fileInfo.Open(FileMode.Create, FileAccess.Write)))
            {
                // Written with the stored CRCs, not recomputed ones. A configuration that does not
                // match its CRC therefore still does not match after it is read back, and
                // ValidateCRC reports it.
                WriteRecord(writer, RecordType_t.XCC_RECORD_CONFIGURATION, _Configuration, _ConfigurationCRC);
                WriteRecord(writer, RecordType_t.XCC_RECORD_NOTES, _Notes, _NotesCRC);
                // Three flag bytes: confirmed, SC10 and password. TryReadFromFile requires at
                // least three.
                WriteRecord(writer, RecordType_t.XCC_RECORD_FLAGS, new[] { (byte)(IsConfirmed ? 1 : 0), (byte)(IsSc10 ? 1 : 0), (byte)(HasPassword ? 1 : 0) });
                WriteRecord(writer, RecordType_t.XCC_RECORD_PASSWORDS, PasswordsImage());
                // Converts the configuration through ToXml, so this can throw
                // Mod64BinaryParseException and leave a partly written file.
                WriteRecord(writer, RecordType_t.XCC_RECORD_ETHERNET, EthernetImage());
                var flexBlockHandler = new FlexBlockHandler();
                flexBlockHandler.block1 = flexBlock1;
                // The CRCs are refreshed before the image is taken, so the flex block record
                // carries current checksums.
                flexBlockHandler.Update_CRCs();
                WriteRecord(writer, RecordType_t.XCC_RECORD_FLEX_BLOCK, flexBlockHandler.BinaryImage);
            }
            // Set only after every record has been written.
            BinaryFilePath = fileInfo;
        }

        /// <summary>
        /// False for a file that is no confirmed-configuration file, such as an XML project, or one
        /// whose records are damaged. The configuration and notes CRCs are checked by ValidateCRC.
        /// </summary>
        public static bool TryReadFromFile(FileInfo fileInfo, out BinaryProject binaryProject)
        {
            binaryProject = null;
            byte[] configuration = null, notes = null, flags = null, passwords = null, ethernet = null, flexBlock = null;
            uint configurationCRC = 0, notesCRC = 0;
            using (var reader = new BinaryReader(fileInfo.OpenRead()))
            {
                while (reader.BaseStream.Position < reader.BaseStream.Length)
                {
                    // The header image read next overwrites this placeholder's type, size and CRC.
                    var record = new XCC_records(RecordType_t.XCC_RECORD_ZERO, 0, 0);
                    byte[] header = reader.ReadBytes(XCC_records.RECORD_SIZE);
                    if (header.Length < XCC_records.RECORD_SIZE)
                    {
                        // A header cut short at the end of the file means the file is not an XCC
                        // file.
                        return false;
                    }
                    record.BinaryImage = header;
                    byte[] data = reader.ReadBytes(record.Size);
                    // A zero record type, or data shorter than the header's size, rejects the
                    // file. An XML project usually fails here.
                    if (record.Type == RecordType_t.XCC_RECORD_ZERO || data.Length != record.Size)
                    {
                        return false;
                    }
                    switch (record.Type)
                    {
                        // Configuration and notes skip the CRC check below; ValidateCRC checks
                        // them later.
                        case RecordType_t.XCC_RECORD_CONFIGURATION:
                            configuration = data;
                            configurationCRC = record.CRC;
                            continue;
                        case RecordType_t.XCC_RECORD_NOTES:
                            notes = data;
                            notesCRC = record.CRC;
                            continue;
                    }
                    // Every other record must match its CRC, including unknown types, which are
                    // then ignored.
                    if (record.CRC != CrcOp.Whole_crc(data))
                    {
                        return false;
                    }
                    switch (record.Type)
                    {
                        case RecordType_t.XCC_RECORD_FLAGS: flags = data; break;
                        case RecordType_t.XCC_RECORD_PASSWORDS: passwords = data; break;
                        case RecordType_t.XCC_RECORD_ETHERNET: ethernet = data; break;
                        case RecordType_t.XCC_RECORD_FLEX_BLOCK: flexBlock = data; break;
                    }
                }
            }
            // All six records are required. A repeated record replaces the earlier one.
            if (configuration == null || notes == null || flags == null || flags.Length < 3 || passwords == null || ethernet == null || flexBlock == null)
            {
                return false;
            }

            binaryProject = new BinaryProject(configuration, (uint)configuration.Length, configurationCRC, notes, (uint)notes.Length, notesCRC)
            {
                IsConfirmed = flags[0] != 0,
                IsSc10 = flags[1] != 0,
                HasPassword = flags[2] != 0,
                BinaryFilePath = fileInfo
            };
            // Reads the layout PasswordsImage writes. The strings are length-prefixed, so a short
            // image throws EndOfStreamException.
            binaryProject.ReadPasswordsImage(passwords);
            binaryProject._EthernetProperties = new XmlProject(new MemoryStream(ethernet)).ToProject(new XMLConfigurationReader()).EthernetProperties;
            // The CRC is computed from the data itself. If the handler finds the block invalid,
            // the constructor's default flex block is kept and the file is still accepted.
            var flexBlockHandler = new FlexBlockHandler(flexBlock, CrcOp.Whole_crc(flexBlock));
            if (flexBlockHandler.valid)
            {
                binaryProject.flexBlock1 = flexBlockHandler.block1;
            }
            return true;
        }

        private const int MAXIMUM_XML_SIZE = 1000000;

        private static void WriteRecord(BinaryWriter writer, RecordType_t type, byte[] data, uint? crc = null)
        {
            // Each record is its 16-byte header, giving type, data length and CRC, followed by the
            // data. Without a crc argument, the CRC is computed from the data.
            writer.Write(new XCC_records(type, data.Length, crc ?? CrcOp.Whole_crc(data)).BinaryImage);
            writer.Write(data);
        }

        private static void CopyUser(UserAttributes from, UserAttributes to)
        {
            to.Password.Value = from.Password.Value;
            to.AllowChangeNetworkSettings = from.AllowChangeNetworkSettings;
            to.AllowChangeConfiguration = from.AllowChangeConfiguration;
            to.AllowViewConfiguration = from.AllowViewConfiguration;
        }

        private byte[] PasswordsImage()
        {
            // Layout: User1 password, then for User2 and User3 the password and three booleans.
            // ReadPasswordsImage must read the same order.
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(User1.Password.Value);
            foreach (UserAttributes user in new[] { User2, User3 })
            {
                writer.Write(user.Password.Value);
                writer.Write(user.AllowChangeNetworkSettings);
                writer.Write(user.AllowChangeConfiguration);
                writer.Write(user.AllowViewConfiguration);
            }
            return stream.ToArray();
        }

        private void ReadPasswordsImage(byte[] image)
        {
            var reader = new BinaryReader(new MemoryStream(image));
            User1.Password.Value = reader.ReadString();
            foreach (UserAttributes user in new[] { User2, User3 })
            {
                user.Password.Value = reader.ReadString();
                user.AllowChangeNetworkSettings = reader.ReadBoolean();
                user.AllowChangeConfiguration = reader.ReadBoolean();
                user.AllowViewConfiguration = reader.ReadBoolean();
            }
        }

        /// <summary>
        /// The configuration's project with these Ethernet properties, as XML.
        /// </summary>
        private byte[] EthernetImage()
        {
            // Round-trips the configuration through XML so that only its Ethernet properties are
            // replaced.
            Project project = ToXml().ToProject(new XMLConfigurationReader());
            project.UpdateEthernetProperties(EthernetProperties);
            return new XmlProject(project, new XMLConfigurationWriter()).ToByteArray();
        }
    }
}
