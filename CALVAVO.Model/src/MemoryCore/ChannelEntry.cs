namespace CALVAVO.Model.MemoryCore
{
    using System;
    using System.IO;
    using System.Text;

    /// <summary>The channel section guideline.</summary>
    public class ChannelSectionGuideline
    {
        /// <summary>The _ start offset.</summary>
        private ushort _StartOffset;

        /// <summary>The _ total length.</summary>
        private ushort _TotalLength;

        /// <summary>The _ numeric id.</summary>
        private uint _NumericID;

        /// <summary>The description id.</summary>
        private uint _DescriptionID;

        /// <summary>The module number.</summary>
        private ushort _ModuleNumber;

        /// <summary>The slot number.</summary>
        private ushort _SlotNumber;

        /// <summary>The sub slot number.</summary>
        private ushort _SubSlotNumber;

        /// <summary>The read only.</summary>
        private ushort _ReadOnly;
      
        /// <summary>The reserved.</summary>
        private uint _Reserved;

        #region READ ONLY FIELDS

        /// <summary>Gets the start offset.</summary>
        public ushort StartOffset
        {
            get { return _StartOffset; }
        }

        /// <summary>Gets the total length.</summary>
        public ushort TotalLength
        {
            get { return _TotalLength; }
        }

        /// <summary>Gets the numeric id.</summary>
        public uint NumericID
        {
            get { return _NumericID; }
        }

        /// <summary>Gets the description id.</summary>
        public uint DescriptionID
        {
            get { return _DescriptionID; }
        }

        /// <summary>Gets the module number.</summary>
        public ushort ModuleNumber
        {
            get { return _ModuleNumber; }
        }

        /// <summary>Gets the slot number.</summary>
        public ushort SlotNumber
        {
            get { return _SlotNumber; }
        }

        /// <summary>Gets the sub slot number.</summary>
        public ushort SubSlotNumber
        {
            get { return _SubSlotNumber; }
        }

        /// <summary>Gets the read only.</summary>
        public ushort ReadOnly
        {
            get { return _ReadOnly; }
        }

        #endregion

        /// <summary>The from stream.</summary>
        /// <param name="binaryReader">The binary reader.</param>
        /// <returns>The on.</returns>
        /// <exception cref="ArgumentNullException">The exception.</exception>
        public bool FromStream(BinaryReader binaryReader)
        {
            // Reads the 24-byte guideline record: 2+2+4+4+2+2+2+2+4. The field order must match
            // ToStream exactly, because the format has no tags, only positions.
            if (binaryReader == null)
            {
                throw new ArgumentNullException("binaryReader");
            }

            // BinaryReader reads little-endian, so each ushort takes two bytes low byte first, and
            // each uint takes four.
            _StartOffset = binaryReader.ReadUInt16();
            _TotalLength = binaryReader.ReadUInt16();
            _NumericID = binaryReader.ReadUInt32();
            _DescriptionID = binaryReader.ReadUInt32();
            _ModuleNumber = binaryReader.ReadUInt16();
            _SlotNumber = binaryReader.ReadUInt16();
            _SubSlotNumber = binaryReader.ReadUInt16();
            _ReadOnly = binaryReader.ReadUInt16();
            _Reserved = binaryReader.ReadUInt32();
           
            return true;
        }

        /// <summary>The to stream.</summary>
        /// <param name="binaryWriter">The binary writer.</param>
        /// <returns>The on.</returns>
        /// <exception cref="ArgumentNullException">The exception.</exception>
        public bool ToStream(BinaryWriter binaryWriter)
        {
            if (binaryWriter == null)
            {
                throw new ArgumentNullException("binaryWriter");
            }

            // The write order mirrors FromStream field for field. _Reserved is written back as it
            // was read, so a read and write round trip keeps those four bytes unchanged.
            binaryWriter.Write(_StartOffset);
            binaryWriter.Write(_TotalLength);
            binaryWriter.Write(_NumericID);
            binaryWriter.Write(_DescriptionID);
            binaryWriter.Write(_ModuleNumber);
            binaryWriter.Write(_SlotNumber);
            binaryWriter.Write(_SubSlotNumber);
            binaryWriter.Write(_ReadOnly);
            binaryWriter.Write(_Reserved);
           
            return true;
        }
    }

    /// <summary>The channel entry.</summary>
    public class ChannelEntry
    {
        /// <summary>Max size for a tool name</summary>
        private const ushort MAX_TOOL_NAME_SIZE = 128;

        /// <summary>The Caption payload is always 76 bytes</summary>
        public const ushort CAPTION_PAYLOAD_SIZE = 76;

        /// <summary>The Caption total is always 80 bytes</summary>
        public const ushort CAPTION_TOTAL_SIZE = 80; 

        /// <summary>The current version is the latest version supported by this system.  We will assume all information currently is comprised of this version and all unknown information is that version until this system is upgraded.</summary>
        public const ushort CURRENT_VERSION = 1;
        /// <summary>
        /// Version 1 layout in bytes. The eight ushort header fields take 16 bytes, the tool name
        /// 128 (144), the two uints and two ushorts 12 (156), the data-specific block 64 (220),
        /// AnyFlag and Reserved 4 (224), and the caption 80, giving 304.
        /// </summary>
        public const ushort VERSION_1_SIZEOF = 304;
        public const ushort CURRENT_SIZEOF = VERSION_1_SIZEOF;
        
        #region Caption values
        /// <summary>The caption payload type ascii.</summary>
        public const ushort CAPTION_PAYLOAD_TYPE_ASCII = 1;

        /// <summary>The caption payload type utf 8.</summary>
        public const ushort CAPTION_PAYLOAD_TYPE_UTF8 = 2;

        /// <summary>The caption payload type binary.</summary>
        public const ushort CAPTION_PAYLOAD_TYPE_BINARY = 3;
        #endregion

        // Header used for entire data structure

        /// <summary>The _ version.</summary>
        private ushort _Version = CURRENT_VERSION;

        /// <summary>The _ size.</summary>
        private ushort _Size;

        /// <summary>The _ fixed.</summary>
        private ushort _Fixed;

        /// <summary>The _ section index.</summary>
        private ushort _SectionIndex;

        /// <summary>The _ entry scope.</summary>
        private ushort _EntryScope;

        /// <summary>The _ value meaning.</summary>
        private ushort _ValueMeaning;

        /// <summary>The _ filter inspection slot number.</summary>
        private ushort _FilterInspectionSlotNumber;

        /// <summary>The _ filter tool type.</summary>
        private ushort _FilterToolType;

        /// <summary>The _ filter tool name.</summary>
        private string _FilterToolName = "";

        // Identify object and how data is meant to be processed for data acquisition

        /// <summary>The _ object id.</summary>
        private uint _ObjectID;

        /// <summary>The _ object array index.</summary>
        private uint _ObjectArrayIndex;

        /// <summary>The _ object sub field type.</summary>
        private ushort _ObjectSubFieldType;

        /// <summary>The _ channel family.</summary>
        private ushort _ChannelFamily;

        /// <summary>The _ data specific.</summary>
        private ChannelEntrySpecificInfo _DataSpecific;

        // Extra data and user notations

        /// <summary>The _ any flag.</summary>
        private ushort _AnyFlag;

        /// <summary>The _ reserved.</summary>
        private ushort _Reserved;

        /// <summary>The _ caption.</summary>
        private byte[] _Caption = new byte[CAPTION_TOTAL_SIZE];

        /// <summary>The _ size field stream position.</summary>
        private long _SizeFieldStreamPosition;

        /// <summary>The _ start stream position.</summary>
        private long _StartStreamPosition;

        /// <summary>The _ end stream position.</summary>
        private long _EndStreamPosition;

        // The caption payload is structured like:
        // ushort type = Each Caption string should take a value from the above list CAPTION_PAYLOAD_TYPE_*. 
        // ushort count = byte count of payload (max payload size - 1 so we have room for a 0 byte end of string terminator sentinel value for string data)
        // char[] payload or byte[] payload = per the above count and type

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelEntry"/> class.
        /// </summary>
        public ChannelEntry()
        {
            // _Caption is already an 80-byte array from its initializer, so DefaultCaption only
            // fills it. The family is left unset here, so DataSpecific stays null until
            // ChannelFamily is assigned.
            DefaultCaption();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelEntry"/> class. 
        /// </summary>
        /// <param name="channelFamily">
        /// The channel family.
        /// </param>
        public ChannelEntry(ChannelFamily channelFamily)
        {
            // The ChannelFamily setter also creates the matching DataSpecific object. A family
            // other than the two handled ones throws.
            this.ChannelFamily = channelFamily;
            DefaultCaption();
        }

        #region PUBLIC PROPERTY HEADERS

        /// <summary>Gets or sets the version.</summary>
        public ushort Version
        {
            get { return _Version; }
            set { _Version = value; }
        }

        /// <summary>Gets or sets the size.</summary>
        public ushort Size
        {
            get { return _Size; }
            set { _Size = value; }
        }

        /// <summary>Gets or sets the fixed.</summary>
        public ushort Fixed
        {
            get { return _Fixed; }
            
            set { _Fixed = value; }
        }

        /// <summary>Gets or sets the section index.</summary>
        public ushort SectionIndex
        {
            get { return _SectionIndex; }
            
            set { _SectionIndex = value; }
        }

        /// <summary>Gets or sets the entry scope.</summary>
        public ChannelDataScopeType EntryScope
        {
            get { return (ChannelDataScopeType)_EntryScope; }
            
            set { _EntryScope = (ushort)value; }
        }

        /// <summary>Gets or sets the value meaning.</summary>
        public ushort ValueMeaning
        {
            get { return _ValueMeaning; }
            
            set { _ValueMeaning = value; }
        }

        #endregion
        #region FILTER
        /// <summary>Gets or sets the filter inspection slot number.</summary>
        public ushort FilterInspectionSlotNumber
        {
            get { return _FilterInspectionSlotNumber; }

            set { _FilterInspectionSlotNumber = value; }
        }

        /// <summary>Gets or sets the filter tool type.</summary>
        public ushort FilterToolType
        {
            get { return _FilterToolType; }

            set { _FilterToolType = value; }
        }

        /// <summary>Gets or sets the filter tool name.</summary>
        public string FilterToolName
        {
            get { return _FilterToolName; }

            set { _FilterToolName = value; }
        }

        #endregion FILTER
        #region OBJECT ID INFO
        
        /// <summary>Gets or sets the object id.</summary>
        public uint ObjectID
        {
            get { return _ObjectID; }
            
            set { _ObjectID = value; }
        }

        /// <summary>Gets or sets the object array index.</summary>
        public uint ObjectArrayIndex
        {
            get { return _ObjectArrayIndex; }
            
            set { _ObjectArrayIndex = value; }
        }

        /// <summary>Gets or sets the object sub field type.</summary>
        public ushort ObjectSubFieldType
        {
            get { return _ObjectSubFieldType; }
            
            set { _ObjectSubFieldType = value; }
        }

        /// <summary>Gets or sets the channel family.</summary>
        /// <exception cref="Exception">The exception.</exception>
        public ChannelFamily ChannelFamily
        {
            get
            {
                return (ChannelFamily)_ChannelFamily;
            }

            set
            {
                // The raw value is stored before the check. After an unsupported family throws,
                // _ChannelFamily keeps that value while _DataSpecific keeps the old object.
                _ChannelFamily = (ushort)value;
                
                // Every set replaces _DataSpecific with a new, zeroed object, even when the family
                // does not change. Any union data set earlier is dropped, so assign DataSpecific
                // fields only after the family.
                if(this.ChannelFamily == ChannelFamily.INDUSTRIAL_ETHERNET)
                {
                    _DataSpecific = new ChannelOutputSpecificIndustrialEthernet();
                    return;
                }
                else if (this.ChannelFamily == ChannelFamily.DATA_EXPORT_ASCII)
                {
                    _DataSpecific = new ChannelOutputSpecificDataExportASCII();
                    return;
                }
                
                throw new Exception("Wrong Channel Family");
            }
        }
        #endregion OBJECT ID INFO
        #region DATA_SPECIFIC
        
        /// <summary>Gets or sets the data specific.</summary>
        public ChannelEntrySpecificInfo DataSpecific
        {
            get
            {
                return _DataSpecific;
            }

            set
            {
                _DataSpecific = value;
            }
        }

        #endregion DATA_SPECIFIC
        #region EXTRA OPTION DATAS
        /// <summary>Gets or sets the any flag.</summary>
        public ushort AnyFlag
        {
            get { return _AnyFlag; }
            set { _AnyFlag = value; }
        }

        /// <summary>Gets or sets the reserved.</summary>
        public ushort Reserved
        {
            get { return _Reserved; }
            set { _Reserved = value; }
        }

        /// <summary>Gets or sets the caption.</summary>
        public byte[] Caption
        {
            get { return _Caption; }
            set { _Caption = value; }
        }

        #endregion EXTRA OPTION DATAS
        #region METHODS

        /// <summary>The Default Caption data will simply be a 3 string set of numbers, this represents type of caption, length of field and a 0 terminator.</summary>
        public void DefaultCaption()
        {
            // Caption header layout: bytes 0-1 hold the payload type, high byte first, and bytes
            // 2-3 hold the payload byte count, high byte first. The default is type ASCII (0x0001)
            // with count 0, followed by all-zero payload.
            Caption[0] = (byte)0;
            Caption[1] = (byte)CAPTION_PAYLOAD_TYPE_ASCII;
            Caption[2] = (byte)0;
            Caption[3] = (byte)0;
            for (ushort i = 4; i < CAPTION_TOTAL_SIZE; i++)
            {
                this._Caption[i] = (byte)0;
            }
        }

        /// <summary>The create copy.</summary>
        /// <returns>ChannelEntry object.</returns>
        public ChannelEntry CreateCopy()
        {
            // The parameterless constructor leaves DataSpecific null. Because of that, the
            // branches below always create a fresh data-specific object for the copy.
            ChannelEntry copy = new ChannelEntry();

            copy._AnyFlag = this._AnyFlag;
            // _ChannelFamily is assigned directly, not through the setter, so no data-specific
            // object is created here. The copy's type is chosen below from the runtime type of
            // this.DataSpecific.
            copy._ChannelFamily = this._ChannelFamily;
            copy._EntryScope = this._EntryScope;
            copy._FilterInspectionSlotNumber = this._FilterInspectionSlotNumber;
            copy._FilterToolName = String.Copy(this._FilterToolName);
            copy._FilterToolType = this._FilterToolType;
            copy._Fixed = this._Fixed;
            copy._ObjectArrayIndex = this._ObjectArrayIndex;
            copy._ObjectID = this._ObjectID;
            copy._ObjectSubFieldType = this._ObjectSubFieldType;
            copy._Reserved = this._Reserved;
            copy._SectionIndex = this._SectionIndex;
            copy._Size = this._Size;
            copy._ValueMeaning = this._ValueMeaning;
            copy._Version = this._Version;
            // The caption bytes are copied into the copy's own 80-byte array, so the two entries
            // do not share caption storage.
            this.Caption.CopyTo(copy.Caption, 0);

            // Any DataSpecific that is not the ASCII export type falls to the industrial Ethernet
            // branch and is cast to that type. _IEStorageDataType has no public accessor and is
            // not carried over, so the copy keeps 0 there.
            if (this.DataSpecific is ChannelOutputSpecificDataExportASCII)
            {
                if (copy.DataSpecific == null)
                {
                    copy.DataSpecific = new ChannelOutputSpecificDataExportASCII();
                }

                ((ChannelOutputSpecificDataExportASCII)copy.DataSpecific).OverrideFixedFieldSize = ((ChannelOutputSpecificDataExportASCII)this.DataSpecific).OverrideFixedFieldSize;
            }
            else if (this.DataSpecific != null)
            {
                if (copy.DataSpecific == null)
                {
                    copy.DataSpecific = new ChannelOutputSpecificIndustrialEthernet();
                }

                ((ChannelOutputSpecificIndustrialEthernet)copy.DataSpecific).IEEntryType = ((ChannelOutputSpecificIndustrialEthernet)this.DataSpecific).IEEntryType;
                ((ChannelOutputSpecificIndustrialEthernet)copy.DataSpecific).IEStorageOffset = ((ChannelOutputSpecificIndustrialEthernet)this.DataSpecific).IEStorageOffset;
                ((ChannelOutputSpecificIndustrialEthernet)copy.DataSpecific).IEStorageCount = ((ChannelOutputSpecificIndustrialEthernet)this.DataSpecific).IEStorageCount;
                ((ChannelOutputSpecificIndustrialEthernet)copy.DataSpecific).IEBitPackIndex = ((ChannelOutputSpecificIndustrialEthernet)this.DataSpecific).IEBitPackIndex;
                ((ChannelOutputSpecificIndustrialEthernet) copy.DataSpecific).IECoilRegisterId = ((ChannelOutputSpecificIndustrialEthernet) this.DataSpecific).IECoilRegisterId;
            }

            return copy;
        }

        /// <summary>The copy from.</summary>
        /// <param name="srcEntry">The src entry.</param>
        /// <returns>The on.</returns>
        public bool CopyFrom(ChannelEntry srcEntry)
        {
            // A null source leaves this entry unchanged and reports false.
            if(srcEntry == null)
            {
                return false;
            }

            // An entry with no data-specific object first takes the source's family, so the
            // union values below are copied into it rather than lost.
            if (this.DataSpecific == null && srcEntry.DataSpecific != null)
            {
                this.ChannelFamily = srcEntry.ChannelFamily;
            }

            // Union values are copied first, and only when both sides already hold the same
            // data-specific type. A type mismatch returns false before any field of this entry
            // changes.
            if (DataSpecific != null)
            {
                if (srcEntry.DataSpecific != null)
                {
                    if ((this.DataSpecific is ChannelOutputSpecificDataExportASCII && !(srcEntry.DataSpecific is ChannelOutputSpecificDataExportASCII))
                        ||
                        (this.DataSpecific is ChannelOutputSpecificIndustrialEthernet && !(srcEntry.DataSpecific is ChannelOutputSpecificIndustrialEthernet))
                        )
                    {
                        return false;
                    }

                    if (this.DataSpecific is ChannelOutputSpecificDataExportASCII)
                    {
                        ((ChannelOutputSpecificDataExportASCII)this.DataSpecific).OverrideFixedFieldSize = ((ChannelOutputSpecificDataExportASCII)srcEntry.DataSpecific).OverrideFixedFieldSize;
                    }
                    else
                    {
                        ((ChannelOutputSpecificIndustrialEthernet)this.DataSpecific).IEEntryType = ((ChannelOutputSpecificIndustrialEthernet)srcEntry.DataSpecific).IEEntryType;
                        ((ChannelOutputSpecificIndustrialEthernet)this.DataSpecific).IEStorageOffset = ((ChannelOutputSpecificIndustrialEthernet)srcEntry.DataSpecific).IEStorageOffset;
                        ((ChannelOutputSpecificIndustrialEthernet)this.DataSpecific).IEStorageCount = ((ChannelOutputSpecificIndustrialEthernet)srcEntry.DataSpecific).IEStorageCount;
                        ((ChannelOutputSpecificIndustrialEthernet)this.DataSpecific).IEBitPackIndex = ((ChannelOutputSpecificIndustrialEthernet)srcEntry.DataSpecific).IEBitPackIndex;
                        ((ChannelOutputSpecificIndustrialEthernet)this.DataSpecific).IECoilRegisterId = ((ChannelOutputSpecificIndustrialEthernet)srcEntry.DataSpecific).IECoilRegisterId;
                    }
                }
            }

            this.AnyFlag = srcEntry.AnyFlag;
            // The caption bytes are cloned, so the two entries do not share caption storage.
            this.Caption = (byte[])srcEntry.Caption.Clone();
            // The setter runs only when needed, because it replaces DataSpecific with a zeroed
            // object. When the families already match, the union values copied above are kept.
            // When they differ, the new union starts zeroed.
            if (this.DataSpecific == null || this.ChannelFamily != srcEntry.ChannelFamily)
            {
                this.ChannelFamily = srcEntry.ChannelFamily;
            }

            this.EntryScope = srcEntry.EntryScope;
            this.FilterInspectionSlotNumber = srcEntry.FilterInspectionSlotNumber;
            this.FilterToolName = srcEntry.FilterToolName;
            this.FilterToolType = srcEntry.FilterToolType;
            this.Fixed = srcEntry.Fixed;
            this.ObjectArrayIndex = srcEntry.ObjectArrayIndex;
            this.ObjectID = srcEntry.ObjectID;
            this.ObjectSubFieldType = srcEntry.ObjectSubFieldType;
            this.Reserved = srcEntry.Reserved;
            this.SectionIndex = srcEntry.SectionIndex;
            this.Size = srcEntry.Size;
            this.ValueMeaning = srcEntry.ValueMeaning;
            this.Version = srcEntry.Version;

            return true;
        }

        /// <summary>Places the type, count and data into its final destination.</summary>
        /// <param name="type">The type.</param>
        /// <param name="byteSize">The byte size.</param>
        /// <param name="data">The data.</param>
        public void SetCaptionData(ushort type, ushort byteSize, byte[] data)
        {
            // Up to 74 payload bytes are accepted. The payload fills indexes 4..77 and the
            // terminator goes at 78, which stays inside the 80-byte array. Larger sizes return
            // without changing the caption.
            if (byteSize >= CAPTION_PAYLOAD_SIZE - 1)
            {
                return;
            }

            // Only the three CAPTION_PAYLOAD_TYPE_* values are written. data must hold at least
            // byteSize bytes.
            if (type == CAPTION_PAYLOAD_TYPE_ASCII || type == CAPTION_PAYLOAD_TYPE_UTF8 || type == CAPTION_PAYLOAD_TYPE_BINARY)
            {
                // Type and count are stored high byte first. For example, type 2 with 10 bytes
                // gives 00 02 00 0A.
                Caption[0] = (byte)((type & 0xFF00) >> 8);
                Caption[1] = (byte)((type & 0x00FF));
                Caption[2] = (byte)((byteSize & 0xFF00) >> 8);
                Caption[3] = (byte)((byteSize & 0x00FF));

                int captionArrayIndex = 4;

                for (ushort i = 0; i < byteSize; i++)
                {
                    // Bytes after the terminator keep whatever an earlier, longer caption left
                    // there. Readers rely on the count field and the terminator, not on the array
                    // being zeroed.
                    this._Caption[captionArrayIndex++] = data[i];
                }

                this._Caption[captionArrayIndex++] = (byte)0;
            }
            else
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        /// <summary>The set caption data.</summary>
        /// <param name="captionString">The caption string.</param>
        public void SetCaptionData(string captionString)
        {
            // This first check counts UTF-16 characters. The byte-count check below is the one
            // that bounds the array, because one character can need several UTF-8 bytes.
            if (captionString.Length >= CAPTION_PAYLOAD_SIZE)
            {
                return;
            }

            Caption[0] = (byte)(0);
            // The type bytes are set before the size check. A string whose UTF-8 form is too long
            // still returns with the type changed to UTF8 (0x0002) but the old count and payload
            // left in place.
            Caption[1] = (byte)CAPTION_PAYLOAD_TYPE_UTF8;

            // GetBytes does not emit the byte-order mark even when the encoding is created with
            // one, so the payload holds only the encoded text.
            byte[] d = new UTF8Encoding(true).GetBytes(captionString);
            ushort dSize = (ushort)d.Length;

            // dSize is at most 74, so the payload ends at index 77 at the latest. The else branch
            // below then always places the terminator, at most at index 78.
            if (dSize >= CAPTION_PAYLOAD_SIZE - 1)
            {
                return;
            }

            Caption[2] = (byte)((dSize & 0xFF00) >> 8);
            Caption[3] = (byte)((dSize & 0x00FF));

            int captionArrayIndex = 4;

            for (ushort i = 0; i < dSize; i++)
            {
                this._Caption[captionArrayIndex++] = d[i];
            }

            if (captionArrayIndex >= CAPTION_TOTAL_SIZE)
            {
                this._Caption[CAPTION_TOTAL_SIZE - 1] = (byte)0;
            }
            else
            {
                this._Caption[captionArrayIndex++] = (byte)0;
            }
        }

        /// <summary>The from stream.</summary>
        /// <param name="binaryReader">The binary reader.</param>
        /// <returns>The on.</returns>
        /// <exception cref="ArgumentNullException">The exception.</exception>
        public bool FromStream(BinaryReader binaryReader)
        {
            if (binaryReader == null)
            {
                throw new ArgumentNullException("binaryReader");
            }

            // The read order must match ToStream byte for byte. A shorter stream makes the
            // BinaryReader calls throw EndOfStreamException partway through, leaving this entry
            // partly updated.
            this._Version = binaryReader.ReadUInt16();
            this._Size = binaryReader.ReadUInt16();
            this._Fixed = binaryReader.ReadUInt16();
            this._SectionIndex = binaryReader.ReadUInt16();
            this._EntryScope = binaryReader.ReadUInt16();
            this._ValueMeaning = binaryReader.ReadUInt16();
            this._FilterInspectionSlotNumber = binaryReader.ReadUInt16();
            this._FilterToolType = binaryReader.ReadUInt16();
            // The tool name is a fixed 128-byte UTF-8 field. Read can return fewer bytes than
            // requested, in which case the rest of tempName stays zero.
            byte[] tempName = new byte[MAX_TOOL_NAME_SIZE];
            binaryReader.Read(tempName, 0, MAX_TOOL_NAME_SIZE);
            // Trailing NUL padding is trimmed. A name that fills all 128 bytes comes back with no
            // trimming.
            this._FilterToolName = System.Text.Encoding.UTF8.GetString(tempName).TrimEnd('\0');
            this._ObjectID = binaryReader.ReadUInt32();
            this._ObjectArrayIndex = binaryReader.ReadUInt32();
            this._ObjectSubFieldType = binaryReader.ReadUInt16();
            // The family must be read before the union. The setter creates the right subclass,
            // which then parses the next 64 bytes.
            this.ChannelFamily = (ChannelFamily)binaryReader.ReadUInt16();
            // The data-specific reader always leaves the stream 64 bytes past its start, however
            // many fields it decodes. This needs a seekable stream.
            _DataSpecific.FromStream(binaryReader);
            this._AnyFlag = binaryReader.ReadUInt16();
            this._Reserved = binaryReader.ReadUInt16();
            // The stored caption is replaced by a new array. It is 80 bytes long unless the stream
            // ends early, in which case ReadBytes returns fewer bytes.
            this._Caption = binaryReader.ReadBytes(CAPTION_TOTAL_SIZE);

            return true;
        }

        /// <summary>The to stream.</summary>
        /// <param name="binaryWriter">The binary writer.</param>
        /// <returns>The on.</returns>
        /// <exception cref="ArgumentNullException">The exception.</exception>
        public bool ToStream(BinaryWriter binaryWriter)
        {
            if (binaryWriter == null)
            {
                throw new ArgumentNullException("binaryWriter");
            }

            // The size field is written with its old value first and patched after the whole
            // record is out. This needs a seekable BaseStream.
            _StartStreamPosition = binaryWriter.BaseStream.Position;
            
            // Section includes this header
            binaryWriter.Write(_Version);
            _SizeFieldStreamPosition = binaryWriter.BaseStream.Position;
            binaryWriter.Write(_Size);
            binaryWriter.Write(_Fixed);
            binaryWriter.Write(_SectionIndex);
            binaryWriter.Write(_EntryScope);
            binaryWriter.Write(_ValueMeaning);
            binaryWriter.Write(_FilterInspectionSlotNumber);
            binaryWriter.Write(_FilterToolType);

            // ensure 128 bytes
            byte[] nameString = System.Text.Encoding.UTF8.GetBytes(this._FilterToolName);
            // The encoded name must be at most 128 bytes. The padding length is 128 minus the name
            // length, so the field always ends up exactly 128 bytes.
            binaryWriter.Write(nameString, 0, nameString.Length);
            byte[] zeroes = new byte[MAX_TOOL_NAME_SIZE - nameString.Length];
            binaryWriter.Write(zeroes, 0, zeroes.Length);

            binaryWriter.Write(_ObjectID);
            binaryWriter.Write(_ObjectArrayIndex);
            binaryWriter.Write(_ObjectSubFieldType);
            // _DataSpecific must be set, normally through the ChannelFamily setter, before
            // writing.
            binaryWriter.Write(_ChannelFamily);
            
            // Ensure 64 bytes
            this._DataSpecific.ToStream(binaryWriter);

            binaryWriter.Write(_AnyFlag);
            binaryWriter.Write(_Reserved);

            // Ensure 80 bytes
            binaryWriter.Write(_Caption);

            _EndStreamPosition = binaryWriter.BaseStream.Position;
            // _Size is replaced by the measured length, normally 304 for version 1, whatever value
            // it held before.
            _Size = (ushort)(_EndStreamPosition - _StartStreamPosition);
            
            // Write the size based on the above calculation
            binaryWriter.BaseStream.Position = _SizeFieldStreamPosition;
            binaryWriter.Write(_Size);
            // The position is restored to the end of the record, so the next record is written
            // right after this one.
            binaryWriter.BaseStream.Position = _EndStreamPosition;
            
            return true;
        }

        /// <summary>The validate for data export.</summary>
        public void ValidateForDataExport()
        {
            ChannelDataScopeType scopeType = this.EntryScope;
        }

        /// <summary>The data export dummy entry.</summary>
        /// <returns>The channel entry.</returns>
        public static ChannelEntry DataExportDummyEntry()
        {
            ChannelEntry entry = new ChannelEntry()
            {
                Version = CURRENT_VERSION,
                Size = CURRENT_SIZEOF,
                Fixed = 0,
                SectionIndex = 0,
                EntryScope = ChannelDataScopeType.CHANNEL_DATA_SCOPE_GLOBALS,
                ValueMeaning = 0,
                FilterInspectionSlotNumber = 0,
                FilterToolType = 0,
                FilterToolName = "",
                ObjectID = 0,
                ChannelFamily = ChannelFamily.DATA_EXPORT_ASCII,
            };

            // DataSpecific is set after the initializer. Assigning ChannelFamily in the
            // initializer already created a zeroed union, and this replaces it with an explicit
            // one.
            ChannelOutputSpecificDataExportASCII data = new ChannelOutputSpecificDataExportASCII();

            data.OverrideFixedFieldSize = 0;
            
            entry.DataSpecific = data;
            entry.AnyFlag = 0;
            entry.Reserved = 0;

            return entry;
        }

        #endregion METHODS
    }

    /// <summary>The channel entry specific info.</summary>
    public abstract class ChannelEntrySpecificInfo
    {
        /// <summary>The union reserved size.</summary>
        protected ushort UNION_RESERVED_SIZE = 64;
        
        /// <summary>The from stream.</summary>
        /// <param name="binaryReader">The binary reader.</param>
        /// <returns>The on.</returns>
        public abstract bool FromStream(BinaryReader binaryReader);

        /// <summary>The to stream.</summary>
        /// <param name="writer">The writer.</param>
        /// <returns>The on.</returns>
        public abstract bool ToStream(BinaryWriter writer);
    }

    /// <summary>The channel output specific industrial ethernet.</summary>
    public class ChannelOutputSpecificIndustrialEthernet : ChannelEntrySpecificInfo
    {
        /// <summary>The _ ie entry type.</summary>
        private uint _IEEntryType;

        /// <summary>The _ ie storage offset.</summary>
        private uint _IEStorageOffset;

        /// <summary>The _ ie storage count.</summary>
        private uint _IEStorageCount;

        /// <summary>The _ ie bit pack index.</summary>
        private uint _IEBitPackIndex;

        /// <summary>The _ ie storage data type.</summary>
        private uint _IEStorageDataType;

        /// <summary>The _ ie coil register id.</summary>
        private uint _IECoilRegisterId; // Modbus Only

        /// <summary>Gets or sets the _ ieentry type.</summary>
        public uint IEEntryType
        {
            get
            {
                return _IEEntryType;
            }

            set
            {
                _IEEntryType = value;
            }
        }

        /// <summary>Gets or sets the _ ie storage offset.</summary>
        public uint IEStorageOffset
        {
            get
            {
                return _IEStorageOffset;
            }

            set
            {
                _IEStorageOffset = value;
            }
        }

        /// <summary>Gets or sets the _ ie storage count.</summary>
        public uint IEStorageCount
        {
            get
            {
                return _IEStorageCount;
            }
            
            set
            {
                _IEStorageCount = value;
            }
        }

        /// <summary>Gets or sets the _ ie bit pack index.</summary>
        public uint IEBitPackIndex
        {
            get
            {
                return _IEBitPackIndex;
            }

            set
            {
                _IEBitPackIndex = value;
            }
        }

        /// <summary>Gets or Sets the IE Coil Register Id (Only used by Modbus)</summary>
        public uint IECoilRegisterId
        {
            get { return _IECoilRegisterId; }
            set { _IECoilRegisterId = value; }
        }

        /// <summary>The from stream.</summary>
        /// <param name="binaryReader">The binary reader.</param>
        /// <returns>The on.</returns>
        /// <exception cref="ArgumentNullException">The exception.</exception>
        public override bool FromStream(BinaryReader binaryReader)
        {
            if (binaryReader == null)
            {
                throw new ArgumentNullException("binaryReader");
            }

            // The six uint fields take 24 bytes. Seeking to start + 64 skips the 40 reserved bytes
            // of the union.
            long start = binaryReader.BaseStream.Position;
            this._IEEntryType = binaryReader.ReadUInt32();
            this._IEStorageOffset = binaryReader.ReadUInt32();
            this._IEStorageCount = binaryReader.ReadUInt32();
            this._IEBitPackIndex = binaryReader.ReadUInt32();
            this._IEStorageDataType = binaryReader.ReadUInt32();
            this._IECoilRegisterId = binaryReader.ReadUInt32();
            // The position is set from start rather than advanced, so the union always occupies
            // exactly 64 bytes in the record.
            binaryReader.BaseStream.Position = start + this.UNION_RESERVED_SIZE;

            return true;
        }

        /// <summary>The to stream.</summary>
        /// <param name="binaryWriter">The binary writer.</param>
        /// <returns>The on.</returns>
        /// <exception cref="ArgumentNullException">The exception.</exception>
        public override bool ToStream(BinaryWriter binaryWriter)
        {
            if (binaryWriter == null)
            {
                throw new ArgumentNullException("binaryWriter");
            }

            long start = binaryWriter.BaseStream.Position;
            binaryWriter.Write(this._IEEntryType);
            binaryWriter.Write(this._IEStorageOffset);
            binaryWriter.Write(this._IEStorageCount);
            binaryWriter.Write(this._IEBitPackIndex);
            binaryWriter.Write(this._IEStorageDataType);
            binaryWriter.Write(this._IECoilRegisterId);

            // 64 - 24 = 40 zero bytes of padding. The block must stay 64 bytes because the
            // surrounding record layout depends on it.
            byte[] zeroes = new byte[this.UNION_RESERVED_SIZE - (binaryWriter.BaseStream.Position - start)];
            binaryWriter.Write(zeroes, 0, zeroes.Length);

            return true;
        }
    }

    /// <summary>The channel output specific data export ascii.</summary>
    public class ChannelOutputSpecificDataExportASCII : ChannelEntrySpecificInfo
    {
        /// <summary>The _ override fixed field size.</summary>
        private uint _OverrideFixedFieldSize;

        /// <summary>Gets or sets the override fixed field size.</summary>
        public uint OverrideFixedFieldSize
        {
            get
            {
                return _OverrideFixedFieldSize;
            }

            set
            {
                _OverrideFixedFieldSize = value;
            }
        }

        /// <summary>The from stream.</summary>
        /// <param name="binaryReader">The binary reader.</param>
        /// <returns>The on.</returns>
        /// <exception cref="ArgumentNullException">The exception.</exception>
        public override bool FromStream(BinaryReader binaryReader)
        {
            if (binaryReader == null)
            {
                throw new ArgumentNullException("binaryReader");
            }

            long start = binaryReader.BaseStream.Position;
            // Only the first 4 of the 64 union bytes carry data here. The other 60 are skipped.
            this._OverrideFixedFieldSize = binaryReader.ReadUInt32();
            binaryReader.BaseStream.Position = start + this.UNION_RESERVED_SIZE;

            return true;
        }

        /// <summary>The to stream.</summary>
        /// <param name="binaryWriter">The binary writer.</param>
        /// <returns>The on.</returns>
        /// <exception cref="ArgumentNullException">The exception.</exception>
        public override bool ToStream(BinaryWriter binaryWriter)
        {
            if (binaryWriter == null)
            {
                throw new ArgumentNullException("binaryWriter");
            }

            long start = binaryWriter.BaseStream.Position;
            binaryWriter.Write(this._OverrideFixedFieldSize);
            // 64 - 4 = 60 zero bytes of padding, so this subclass has the same 64-byte footprint
            // as the industrial Ethernet one.
            byte[] zeroes = new byte[this.UNION_RESERVED_SIZE - (binaryWriter.BaseStream.Position - start)];
            binaryWriter.Write(zeroes, 0, zeroes.Length);

            return true;
        }
    }

    /// <summary>The text stream formatter.</summary>
    public class TextStreamFormatter
    {
        /// <summary>The line to stream.</summary>
        /// <param name="f">The Stream.</param>
        /// <param name="indent">The indent.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        public static void LineToStream(Stream f, int indent, string name, string value)
        {
            string data;
            if (value.Length == 0)
            {
                data = name + "\r\n";
            }
            else
            {
                data = name + ": " + value + "\r\n";
            }

            // The indent is four spaces per level. For example, indent 2 with data "A\r\n" gives 8
            // spaces followed by "A\r\n", 11 characters in all.
            data = data.PadLeft((indent * 4) + data.Length);
            // ASCII uses one byte per character, so data.Length is also the byte count. Any
            // non-ASCII character is written as '?'.
            f.Write(Encoding.ASCII.GetBytes(data), 0, data.Length);
        }
    }
}
