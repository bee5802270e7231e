using System;
using System.IO;

using CALVAVO.Device;

namespace CALVAVO.GaldeNo
{

	/// <summary>
	/// An instance of this class command requests and reads the selected module information model and several device 
	/// firmware revisions (version 2).
	/// </summary>
	public class CommandMDL2 : CommandBase, ICommandMDL
	{
		/// <summary>
		/// Identifies this request on the bus. The constructor passes it to the base class along
		/// with the expected response size.
		/// </summary>
		public static readonly byte COMMAND_ID = 98;
		/// <summary>
		/// Full response size of 48 bytes: 2 bytes of framing (bus address and success code) plus
		/// the 46 payload bytes read in ProcessResponsePayload, at offsets 0 through 45.
		/// </summary>
		public static readonly ushort EXPECTED_DATA_SIZE = 48;
		/// <summary>
		/// Not checked in this class. A caller that gates on the protocol ID reported by CommandPPI
		/// has to apply it.
		/// </summary>
		public const uint MIN_PROTOCOL_ID_SUPPORTED = 11;
		/// <summary>
		/// These defaults are what the version properties return until a response has been
		/// processed.
		/// </summary>
		public static readonly SoftwareVersion SOFTWAREVERSION_DEFAULT = new SoftwareVersion(0, 0, 0);
		public static readonly SoftwareVersion2 SOFTWAREVERSION2_DEFAULT = new SoftwareVersion2(0, 0, 0, 0);
		private ModuleInformation _ModuleInformation          = new ModuleInformation();
		private byte _DetectedExpansionModules                = 0;
		private uint _FirmwarePartNumber                      = 0;
		/// <summary>
		/// The C, D and E versions keep their defaults until an OK payload is parsed.
		/// </summary>
		private SoftwareVersion _MicroCVersion                = SOFTWAREVERSION_DEFAULT;
		private SoftwareVersion _MicroDVersion                = SOFTWAREVERSION_DEFAULT;
		private SoftwareVersion _MicroEVersion                = SOFTWAREVERSION_DEFAULT;
		private SoftwareVersion2 _MicroEVersion2              = SOFTWAREVERSION2_DEFAULT;

		/// <summary>
		/// Constructor for CommandMDL2 class.
		/// </summary>
		public CommandMDL2() : base(COMMAND_ID, EXPECTED_DATA_SIZE, CommandBase.SuccessCodeOption.INCLUDED) { }

		/// <summary>
		/// Returns a human readable definition of a cause of a specific error response returned by the remote device.
		/// </summary>
		/// <returns>Human readable definition of a cause of a specific error response returned by the remote
		/// device.</returns>
		public override string ErrorDetails()
		{
			return String.Empty;
		}

		/// <summary>
		/// Creates the transmit packet for the request and a reception filter for matching responses.
		/// </summary>
		/// <param name="txAddress">The destination device bus address for the request.</param>
		public override void CreateCommand(byte txAddress)
		{
			// The request has no payload; only the destination address is framed.
			SetTXFrame(txAddress);
		}

		/// <summary>
		/// Processes the data payload of a DEVICE_RESPONSE_OK frame created in response to this command.
		/// </summary>
		/// <param name="rxByteReader">The stream reader containing the OK response payload from the DEVICE_RESPONSE_OK
		/// frame. The reader's stream is expect to be configured to the start of the payload.<para />
		/// Stream contents:<para />
		/// <code>
		/// Range              | Data Item
		/// -------------------+-------------------------
		/// ModuleInfo.ID      | Controller Id
		/// -------------------+-------------------------
		/// DetectedExpansion- |
		/// Modules            | Expansion Modules Count
		/// -------------------+-------------------------
		/// FirmwarePartNumber | Microprocessor D, E Firmware Part Number (24 bits)
		/// -------------------+-------------------------
		/// ModuleInfo.Minor   | Microprocessor D Custom Minor Rev
		/// -------------------+-------------------------
		/// ModuleInfo.Major   | Microprocessor D Custom Major Rev
		/// -------------------+-------------------------
		/// ModuleInfo.Family  | Microprocessor D Family
		/// -------------------+-------------------------
		/// ModuleInfo.Revision| Microprocessor D Fixed Rev
		/// -------------------+-------------------------
		/// MicroCVersion.Revision| Microprocessor C Fixed Rev
		/// -------------------+-------------------------
		/// MicroCVersion.Family| Microprocessor C Family
		/// -------------------+-------------------------
		/// MicroCVersion.Minor| Microprocessor C Custom Minor Rev
		/// -------------------+-------------------------
		/// MicroCVersion.Major| Microprocessor C Custom Major Rev
		/// -------------------+-------------------------
		/// ModuleInfo.LabelMajor| Microprocessor D/E Model Label, Major
		/// -------------------+-------------------------
		/// ModuleInfo.LabelMinor| Microprocessor D/E Model Label, Minor
		/// -------------------+-------------------------
		/// ModuleInfo.RuleCount| Microprocessor D/E Max Rules
		/// -------------------+-------------------------
		/// ModuleInfo.ConfigSize| Microprocessor D/E Max Config Size
		/// -------------------+-------------------------
		/// MicroDVersion.Revision| Microprocessor D Fixed Rev
		/// -------------------+-------------------------
		/// MicroDVersion.Family| Microprocessor D Family
		/// -------------------+-------------------------
		/// MicroDVersion.Minor| Microprocessor D Custom Minor Rev
		/// -------------------+-------------------------
		/// MicroDVersion.Major| Microprocessor D Custom Major Rev
		/// -------------------+-------------------------
		/// MicroEVersion2.Revision| Microprocessor E Fixed Rev
		/// -------------------+-------------------------
		/// MicroEVersion2.Family| Microprocessor E Family
		/// -------------------+-------------------------
		/// MicroEVersion2.Minor| Microprocessor E Custom Minor Rev
		/// -------------------+-------------------------
		/// MicroEVersion2.Major| Microprocessor E Custom Major Rev
		/// </code>
		/// </param>
		/// <returns>
		/// Returns a result code indicating pass (ResultCode.OK) or a specific failure condition from the ResultCode
		/// enumeration.
		/// </returns>
		protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
		{
			// These locals hold wire fields until all 46 bytes are consumed, because some fields
			// are only used after later fields are read.
			byte minor, revision, microDRevision, microCRevision;
			ushort labelMajor, configSize;
			byte maxRules, major, family, microCFamily, microERevision, microEFamily;
			ushort microEMajor, microEMinor, microECustomMajor;
			uint configCRC;
			ushort microDFixedRev, microDMajor, microDMinor, microDBuild, microDPatch;
			ModuleDescriptor mDescriptor = null;

			// Every field must be read in wire order. BinaryReader reads multi-byte values
			// little-endian, so reordering or resizing any read shifts all later offsets.
			byte controllerId = rxByteReader.ReadByte();                      // byte   0
			this._DetectedExpansionModules = rxByteReader.ReadByte();         // byte   1

			// The part number is 24 bits but is carried in 4 bytes, so the reader must consume a
			// full uint32 to stay aligned.
			this._FirmwarePartNumber  = rxByteReader.ReadUInt32();            // uint32 2

			revision                  = rxByteReader.ReadByte();              // byte   6
			minor                     = rxByteReader.ReadByte();              // byte   7
			labelMajor                = rxByteReader.ReadUInt16();            // uint16 8
			major                     = rxByteReader.ReadByte();              // byte  10
			maxRules                  = rxByteReader.ReadByte();              // byte  11
			configSize                = rxByteReader.ReadUInt16();            // uint16 12

			microCRevision            = rxByteReader.ReadByte();              // byte  14
			microCFamily              = rxByteReader.ReadByte();              // byte  15
			microDMinor               = rxByteReader.ReadUInt16();            // uint16 16
			// SoftwareVersion takes family first, then revision, then the 16-bit field, which is
			// not the order the bytes arrive in.
			this._MicroCVersion       = new SoftwareVersion(microCFamily, 
			                                                microCRevision, 
			                                                microDMinor);

			microDRevision            = rxByteReader.ReadByte();              // byte  18
			family                    = rxByteReader.ReadByte();              // byte  19
			microDMinor               = rxByteReader.ReadUInt16();            // uint16 20
			this._MicroDVersion       = new SoftwareVersion(family, 
			                                                microDRevision, 
			                                                microDMinor);

			// Bytes 22 to 33 feed only the ModuleInformation built after the model lookup.
			microDFixedRev            = rxByteReader.ReadUInt16();            // uint16 22
			microDMajor               = rxByteReader.ReadUInt16();            // uint16 24
			microDBuild               = rxByteReader.ReadUInt16();            // uint16 26
			microDPatch               = rxByteReader.ReadUInt16();            // uint16 28
			configCRC                 = rxByteReader.ReadUInt32();            // uint32 30

			microERevision            = rxByteReader.ReadByte();              // byte  34
			microEFamily              = rxByteReader.ReadByte();              // byte  35
			microDMinor               = rxByteReader.ReadUInt16();            // uint16 36
			this._MicroEVersion       = new SoftwareVersion(microEFamily, 
			                                                microERevision, 
			                                                microDMinor);

			microEMajor               = rxByteReader.ReadUInt16();	          // uint16 38
			microEMinor               = rxByteReader.ReadUInt16();	          // uint16 40
			microDMinor               = rxByteReader.ReadUInt16();	          // uint16 42
			microECustomMajor         = rxByteReader.ReadUInt16();	          // uint16 44
			this._MicroEVersion2      = new SoftwareVersion2(microEMajor,
			                                                 microEMinor,
			                                                 microDMinor,
			                                                 microECustomMajor);

			// The lookup runs only after the whole payload has been read. On an unknown ID the
			// version fields above are already updated, but BaseModuleInformation keeps its
			// previous value.
			mDescriptor               = ModuleDescriptorFactory.LookupDescriptor(controllerId);
			if (mDescriptor == null)
				return ResultCode.COMMAND_RESPONSE_MDL_UNKNOWN_MODEL_ID;

			// The argument order here differs from the wire order. Each value must land in its
			// matching constructor parameter.
			this._ModuleInformation   = new ModuleInformation(0,
			                                                  mDescriptor,
			                                                  microDMajor,
			                                                  microDFixedRev,
			                                                  microDBuild,
			                                                  microDPatch,
			                                                  configCRC,
			                                                  minor,
			                                                  revision,
			                                                  labelMajor,
			                                                  maxRules,
			                                                  major,
			                                                  configSize);

			return ResultCode.OK;
		}

		/// <summary>
		/// Read only access to the base module information model.
		/// </summary>
		public ModuleInformation BaseModuleInformation
		{
			get
			{
				return _ModuleInformation;
			}
		}

		/// <summary>
		/// Read only access to the count of installed and detected expansion modules report from the base module.
		/// </summary>
		public byte DetectedExpansionModules
		{
			get
			{
				return _DetectedExpansionModules;
			}
		}

		/// <summary>
		/// Read only access to the 24-bit Microprocessor D, E Firmware Part Number property.
		/// </summary>
		public uint FirmwarePartNumber
		{
			get
			{
				return _FirmwarePartNumber;
			}
		}

		/// <summary>
		/// Read only access to the Microprocessor C software version related properties structured as a
		/// SoftwareVersion object.
		/// </summary>
		public SoftwareVersion MicroCVersion
		{
			get
			{
				return _MicroCVersion;
			}
		}

		/// <summary>
		/// Read only access to the Microprocessor D software version related properties structured as a
		/// SoftwareVersion object.
		/// </summary>
		public SoftwareVersion MicroDVersion
		{
			get
			{
				return _MicroDVersion;
			}
		}

		/// <summary>
		/// Read only access to the Microprocessor E software version related properties structured as a
		/// SoftwareVersion object.
		/// Note: Usage of this property obtains the value that came from the MicroEVersion firmware version.
		/// </summary>
		public SoftwareVersion MicroEVersion
		{
			get
			{
				return _MicroEVersion;
			}
		}

		/// <summary>
		/// Read only access to the Microprocessor E software version related properties structured as a
		/// SoftwareVersion2 object.
		/// Note: Usage of this property obtains the value that came from the MicroEVersion2 firmware version.
		/// </summary>
		public SoftwareVersion2 MicroEVersion2
		{
			get
			{
				return _MicroEVersion2;
			}
		}
		
	} // end CommandMDL2 class
} // end GaldeNo namespace
