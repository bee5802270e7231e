/*
 * Turns a 16-bit numeric status code into a SuccessCodeType value once, at construction, and
 * exposes both; instances never change afterwards. Codes 0 to 23 each map to their own type, with
 * 0 meaning success and 1 a pending state. Any other number maps to the unknown-value type.
 */
using System;
namespace CALVAVO.GaldeNo {

	public class SuccessCode
	{

		#region private variables
		
		private readonly ushort _NumericID;
		private readonly SuccessCodeType _Type;
		
		#endregion
		
		#region constructor
		
		/// <summary>
		/// Gives the same result as passing 0 to the other constructor.
		/// </summary>
		public SuccessCode()
		{
			_NumericID = 0;
			_Type = SuccessCodeType.SUCCESS;
		}
		
		/// <summary>
		/// The raw number is stored as passed even when it is not recognized, so NumericID still
		/// shows the original value.
		/// </summary>
		public SuccessCode(ushort numericID)
		{
			_NumericID = numericID;
			
			switch(_NumericID)
			{
			case 0:
				_Type = SuccessCodeType.SUCCESS;
				break;
				
			case 1:
				_Type = SuccessCodeType.PENDING_ENTER_CONFIGURATION_MODE;
				break;
			
			case 2:
				_Type = SuccessCodeType.ERROR_ENTER_CONFIGURATION_MODE_FAILED;
				break;
			
			case 3:
				_Type = SuccessCodeType.ERROR_GENERAL_PURPOSE;
				break;
			
			case 4:
				_Type = SuccessCodeType.ERROR_ILLEGAL_DATA_VALUE;
				break;
			
			case 5:
				_Type = SuccessCodeType.ERROR_ILLEGAL_PARAMETER;
				break;
			
			case 6:
				_Type = SuccessCodeType.ERROR_PASSWORD_INCORRECT;
				break;
			
			case 7:
				_Type = SuccessCodeType.ERROR_CONFIGURATION_MODE_ALREADY_ACTIVE;
				break;
			
			case 8:
				_Type = SuccessCodeType.ERROR_CONFIGURATION_MODE_EXPECTED;
				break;
			
			case 9:
				_Type = SuccessCodeType.ERROR_CONFIGURATION_PAGE_OUT_OF_BOUNDS;
				break;
			
			case 10:
				_Type = SuccessCodeType.ERROR_CONFIGURATION_SIZE_MISMATCH;
				break;
			
			case 11:
				_Type = SuccessCodeType.ERROR_CONFIGURAITON_CRC_MISMATCH;
				break;
			case 12:
				_Type = SuccessCodeType.ERROR_NVM_WRITE_FAILED;
				break;
			case 13:
				_Type = SuccessCodeType.ERROR_BIT_ARRAY_ID_INVALID;
				break;
			case 14:
				_Type = SuccessCodeType.ERROR_FAULT_LOG_ENTRY_INDEX_INVALID;
				break;
			case 15:
				_Type = SuccessCodeType.ERROR_MODULE_INDEX_INVALID;
				break;
			case 16:
				_Type = SuccessCodeType.ERROR_CONFIGURATION_LOG_WRITE_ERROR;
				break;
			case 17:
				_Type = SuccessCodeType.ERROR_NVRAM_READ_ERROR;
				break;
			case 18:
				_Type = SuccessCodeType.ERROR_CONFIGURATION_BAD_FORMAT_ID;
				break;
			case 19:
				_Type = SuccessCodeType.ERROR_INVALID_CONFIGURATION_SEQUENCE;
				break;
			case 20:
				_Type = SuccessCodeType.ERROR_INVALID_INVERSE_FIELD;
				break;
			case 21:
				_Type = SuccessCodeType.ERROR_CONFIGURATION_TOO_LARGE;
				break;
			case 22:
				_Type = SuccessCodeType.ERROR_NOTES_TOO_LARGE;
				break;
			case 23:
				_Type = SuccessCodeType.ERROR_NVRAM_CONTENT_INVALID;
				break;
			// Example: 24 or 65535 land here, giving the unknown-value type while NumericID keeps
			// 24 or 65535.
			default:
				_Type = SuccessCodeType.ERROR_UNKNOWN_SUCCESS_CODE_VALUE;
				break;
			}
		}
		
		#endregion
		
		#region properties
		
		public ushort NumericID
		{
			get
			{
				return(_NumericID);
			}
		}

		/// <summary>
		/// Set by the constructor's switch and never changed. Every unrecognized number yields the
		/// same unknown-value type, so this property alone cannot tell two unrecognized numbers
		/// apart.
		/// </summary>
		public SuccessCodeType Type
		{
			get
			{
				return(_Type);
			}
		}
		
		#endregion

	};
}

/* eof - SuccessCode.cs */
