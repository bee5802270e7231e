/*
 * Polls device status with an empty request and decodes a nine-byte payload: a mode byte, then a
 * 32-bit seconds counter and a 32-bit configuration time, both little-endian. The mode byte is
 * translated into OperatingModeType through an explicit switch, and the results are exposed
 * through read-only properties.
 */
using System.IO;

namespace CALVAVO.GaldeNo
{
	public class CommandSTS : CommandBase
	{
		public static readonly byte COMMAND_ID = 0x62;
	
		public static readonly ushort EXPECTED_DATA_SIZE = 11;

		/// <summary>
		/// The order of the enum members does not match the device byte values. For example, byte 1
		/// maps to NORMAL_POWER_UP_AUTOMATIC, whose enum value is 2, so never cast the byte
		/// straight to this type.
		/// </summary>
		public enum OperatingModeType {INITIALIZING,NORMAL,NORMAL_POWER_UP_AUTOMATIC,NORMAL_POWER_UP_MANUAL,CONFIGURATION_MODE_PC,CONFIGURATION_MODE_OBGUI,CONFIGURAITON_WRITING_TO_NVRAM,WAITING_FOR_RESET,SYSTEM_LOCKOUT,UNKNOWN} ;

		private OperatingModeType _OperatingMode;
		private uint _SecondsSinceBoot;
		private uint _LastConfigurationTime;

		public CommandSTS()
			: base(COMMAND_ID,
					EXPECTED_DATA_SIZE,
					CommandBase.SuccessCodeOption.INCLUDED)
		{
		}

		#region Command management

		public override void CreateCommand(byte txAddress)
		{
			SetTXFrame(txAddress, null, 0);

		}

		public override string ErrorDetails()
		{
			return string.Empty;
		}

		protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
		{
			// Reply layout: mode byte, 4-byte seconds, 4-byte configuration time.
			byte modeByte = rxByteReader.ReadByte();
			_SecondsSinceBoot = rxByteReader.ReadUInt32();
			_LastConfigurationTime = rxByteReader.ReadUInt32();

			// Each byte from 0 to 8 has its own case. Any byte from 9 to 255 becomes UNKNOWN
			// rather than failing the reply, and the two counters are still kept.
			switch (modeByte)
			{
				case 0x0:
					_OperatingMode = OperatingModeType.INITIALIZING;
					break;
				case 0x1:
					_OperatingMode = OperatingModeType.NORMAL_POWER_UP_AUTOMATIC;
					break;
				case 0x2:
					_OperatingMode = OperatingModeType.NORMAL_POWER_UP_MANUAL;
					break;

				case 0x3:
					_OperatingMode = OperatingModeType.NORMAL;
					break;

				case 0x4:
					_OperatingMode = OperatingModeType.CONFIGURATION_MODE_OBGUI;
					break;

				case 0x5:
					_OperatingMode = OperatingModeType.WAITING_FOR_RESET;
					break;

				case 0x6:
					_OperatingMode = OperatingModeType.SYSTEM_LOCKOUT;
					break;

				case 0x7:
					_OperatingMode = OperatingModeType.CONFIGURATION_MODE_PC;
					break;

				case 0x8:
					_OperatingMode = OperatingModeType.CONFIGURAITON_WRITING_TO_NVRAM;
					break;
				default:
					_OperatingMode = OperatingModeType.UNKNOWN;
					break;
			}
			return ResultCode.OK;

		}
#region Properties
		/// <summary>
		/// device byte: initializing-0, power up automatic-1, power up manual-2,
		/// normal-3, configuration mode obgui-4, waiting for reset-5,
		/// system lockout-6, configuration mode pc-7, writing to nvram-8
		/// </summary>
		public OperatingModeType OperatingMode
		{
			get
			{
				return _OperatingMode;
			}
		}

		public uint SecondsSinceBoot
		{
			get
			{
				return _SecondsSinceBoot;
			}
		}
		/// <summary>
		/// Holds the raw 32-bit value from the reply, with no conversion to a date done here.
		/// </summary>
		public uint LastConfigurationTime
		{
			get
			{
				return _LastConfigurationTime;
			}
		}

#endregion
		#endregion
	}
}
