using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Text;
using LORVATIA.Device;
using System.Collections.ObjectModel;

namespace LORVATIA.Comm
{
	/// <summary>
	/// Manages the connection to an FTDI device.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This class uses Future Technology Devices International Ltd. (FTDI) FTD2XX Direct USB Drivers
	/// to create a serial connection to an FTDI device.  For information on the FTD2XX driver, see
	/// http://www.ftdichip.com/Drivers/D2XX.htm.
	/// </para>
	/// </remarks>
	public class FtdiSerialPort : IDisposable
	{
		#region Members

		/// <summary>
		/// Location ID the port is opened by. It is fixed at construction and is the same kind of
		/// value that GetAllLocationIds returns.
		/// </summary>
		private uint locationId;
		/// <summary>
		/// Driver handle, valid only while isOpen is true; every native call after Open passes it.
		/// </summary>
		private IntPtr ftHandle;
		/// <summary>
		/// Every setter checks this flag. While it is false, settings are only stored and Open
		/// applies them later; while it is true, they are sent to the chip at once.
		/// </summary>
		private bool isOpen = false;
		/// <summary>
		/// Has no initializer, so it holds 0 until BaudRate is set, and 0 is not a member of
		/// FT_BAUD. Open passes whatever is stored.
		/// </summary>
		private FT_BAUD baudRate;
		private FT_STOP_BITS stopBits;
		private FT_PARITY parity;
		/// <summary>
		/// Defaults to 8 data bits. Stop bits and parity start at their zero values, which are one
		/// stop bit and no parity.
		/// </summary>
		private FT_BITS dataBits = FT_BITS.FT_BITS_8;
		/// <summary>
		/// Both timeouts are in milliseconds and start at 0; they always go to the driver together
		/// in one FT_SetTimeouts call.
		/// </summary>
		private uint readTimeout;
		private uint writeTimeout;

		/// <summary>
		/// The BaudRates on an FTDI device.
		/// </summary>
		private enum FT_BAUD : uint
		{
			/// <summary>
			/// Each value is the rate itself, so a plain int cast converts both ways and
			/// Enum.IsDefined can check an int rate.
			/// </summary>
			FT_BAUD_300 = 300,
			FT_BAUD_600 = 600,
			FT_BAUD_1200 = 1200,
			FT_BAUD_2400 = 2400,
			FT_BAUD_4800 = 4800,
			FT_BAUD_9600 = 9600,
			FT_BAUD_14400 = 14400,
			FT_BAUD_19200 = 19200,
			FT_BAUD_38400 = 38400,
			FT_BAUD_57600 = 57600,
			FT_BAUD_115200 = 115200,
			FT_BAUD_230400 = 230400,
			FT_BAUD_460800 = 460800,
			FT_BAUD_921600 = 921600
		}

		/// <summary>
		///  Number of Bits (must be one of the following) 
		/// </summary>
		private enum FT_BITS : byte
		{
			/// <summary>
			/// Each value is the bit count itself, so DataBits casts straight through.
			/// </summary>
			FT_BITS_5 = 5,
			FT_BITS_6 = 6,
			FT_BITS_7 = 7,
			FT_BITS_8 = 8
		}

		/// <summary>
		/// Flags to specify getting the Description of the Device pointed to by the index
		/// </summary>
		private enum FT_LIST_BY_INDEX_DESCRIPTION : uint
		{
			/// <summary>
			/// Each flag has its own enum type so that the flag argument picks the FT_ListDevices
			/// overload, and with it the marshalled shape of pvArg2.
			/// </summary>
			FT_LIST_BY_INDEX_DESCRIPTION = 0x40000002
		}

		/// <summary>
		/// Flags to specify getting the Location ID
		/// </summary>
		[Flags]
		private enum FT_LIST_BY_INDEX_LOCATION : uint
		{
			FT_LIST_BY_INDEX_LOCATION = 0x40000004
		}

		/// <summary>
		/// Flags to specify getting the Serial Number
		/// </summary>
		private enum FT_LIST_BY_INDEX_SERIAL_NUMBER : uint
		{
			FT_LIST_BY_INDEX_SERIAL_NUMBER = 0x40000001
		}

		/// <summary>
		/// Flags to specify getting the number of devices
		/// </summary>
		private enum FT_LIST_NUMBER_ONLY : uint
		{
			/// <summary>
			/// With this flag the driver fills only the count, and pvArg2 is passed as IntPtr.Zero.
			/// </summary>
			FT_LIST_NUMBER_ONLY = 0x80000000
		}

		/// <summary>
		/// Flags to specify opening connection by description
		/// </summary>
		private enum FT_OPEN_BY_DESCRIPTION : uint
		{
			/// <summary>
			/// As with listing, the flag type picks the FT_OpenEx overload and so whether the
			/// identifier marshals as a string or as a uint.
			/// </summary>
			FT_OPEN_BY_DESCRIPTION = 0x00000002
		}

		/// <summary>
		/// Flags to specify opening connection by Location ID
		/// </summary>
		private enum FT_OPEN_BY_LOCATION : uint
		{
			FT_OPEN_BY_LOCATION = 0x00000004
		}

		/// <summary>
		/// Flags to specify opening connection by serial number
		/// </summary>
		private enum FT_OPEN_BY_SERIAL_NUMBER : uint
		{
			FT_OPEN_BY_SERIAL_NUMBER = 0x00000001
		}

		/// Parity
		private enum FT_PARITY : byte
		{
			/// <summary>
			/// These are driver codes, not System.IO.Ports.Parity values; the Parity property maps
			/// between the two by name.
			/// </summary>
			FT_PARITY_NONE = 0,
			FT_PARITY_ODD = 1,
			FT_PARITY_EVEN = 2,
			FT_PARITY_MARK = 3,
			FT_PARITY_SPACE = 4
		}

		/// <summary>
		/// PURGE rx and tx buffers
		/// </summary>
		[Flags]
		private enum FT_PURGE : byte
		{
			/// <summary>
			/// Being flags, RX | TX would purge both buffers; this class passes one at a time.
			/// </summary>
			FT_PURGE_RX = 0x1,
			FT_PURGE_TX = 0x2
		}

		/// <summary>
		/// Windows-defined error codes. All codes above 19999 are FTDI driver-specific error
		/// conditions. The following enum list was taken from FTD2XX.h provided by FTDI.
		/// </summary>
		private enum FT_STATUS : uint
		{
			/// <summary>
			/// Members after FT_OK take the consecutive values 1, 2, 3 and so on, so the order must
			/// match the driver's numbering. Inserting or moving one shifts every code after it.
			/// </summary>
			FT_OK = 0,
			FT_INVALID_HANDLE,
			FT_DEVICE_NOT_FOUND,
			FT_DEVICE_NOT_OPENED,
			FT_IO_ERROR,
			FT_INSUFFICIENT_RESOURCES,
			FT_INVALID_PARAMETER,
			FT_INVALID_BAUD_RATE,
			FT_DEVICE_NOT_OPENED_FOR_ERASE,
			FT_DEVICE_NOT_OPENED_FOR_WRITE,
			FT_FAILED_TO_WRITE_DEVICE,
			FT_EEPROM_READ_FAILED,
			FT_EEPROM_WRITE_FAILED,
			FT_EEPROM_ERASE_FAILED,
			FT_EEPROM_NOT_PRESENT,
			FT_EEPROM_NOT_PROGRAMMED,
			FT_INVALID_ARGS,
			FT_OTHER_ERROR
		}

		/// <summary>
		/// Stop bits
		/// </summary>
		private enum FT_STOP_BITS : byte
		{
			/// <summary>
			/// Driver code 1 means 1.5 stop bits, so these values do not line up with
			/// System.IO.Ports.StopBits; conversion goes only through the StopBits property.
			/// </summary>
			FT_STOP_BITS_1 = 0,
			FT_STOP_BITS_1_5 = 1,
			FT_STOP_BITS_2 = 2,
		}

		#endregion Members

		#region DLL Imports

		/// <summary>
		/// This function is used to return the number of devices connected.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This can be called at any time, whether the devices are opened or not.
		/// The <em>pvArg2</em> parameter is not used with this value for the <em>dwFlags</em>
		/// parameter (it can be <seealso cref="System.IntPtr.Zero"/>).
		/// </para>
		/// </remarks>
		/// <param name="pvArg1">
		/// This parameter points to where the returned information will be
		/// copied to. The argument type is determined by the flags parameter.
		/// </param>
		/// <param name="pvArg2">
		/// This parameter is used to return another pointer. However, at this
		/// time it is not required and so should be <seealso cref="System.IntPtr.Zero"/>.
		/// </param>
		/// <param name="dwFlags">
		/// This DWORD parameter is made up from a combination of one or more of
		/// the following values:
		/// <list>
		/// <item>
		/// <description><see cref="FT_LIST_NUMBER_ONLY"/>: If this flag is set the value returned in the
		/// location pointed to by pvArg1 is a ULONG that gives the number of devices,
		/// i.e. a count of how many device descriptions are available.</description>
		/// </item>
		/// <item>
		/// <description><see cref="FT_LIST_BY_INDEX_SERIAL_NUMBER"/>: If this flag is set the value returned in the
		/// location pointed to by pvArg1 is a pointer to an array of pointers to strings
		/// that give the serial numbers of the devices.</description>
		/// </item>
		/// <item>
		/// <description><see cref="FT_LIST_BY_INDEX_DESCRIPTION"/>: If this flag is set the value returned in the
		/// location pointed to by pvArg1 is a pointer to an array of pointers to strings
		/// that give the descriptions of the devices.</description>
		/// </item>
		/// <item>
		/// <description><see cref="FT_LIST_BY_INDEX_LOCATION"/>: If this flag is set the value returned in the
		/// location pointed to by pvArg1 is a pointer to an array of DWORDs that give the
		/// locations of the devices based on how the devices are connected in hardware,
		/// (usually on a bus).</description>
		/// </item>
		/// </list>
		/// </para>
		/// </param>
		/// <returns>The first value is a STATUS (unsigned long) value and may be one of the following:
		/// <list>
		/// <item>
		/// <description><see cref="FT_STATUS.FT_OK"/>: FTD2XX function was successful.</description>
		/// </item>
		/// <item>
		/// <description><see cref="FT_STATUS.FT_INVALID_HANDLE"/>: The driver could not get valid device information
		/// and the flag <see cref="FT_LIST_NUMBER_ONLY"/> was not set.</description>
		/// </item>
		/// </list>
		/// </returns>
		[DllImport("FTD2XX.dll")]
		private static extern FT_STATUS FT_ListDevices([Out] out uint pvArg1, IntPtr pvArg2, FT_LIST_NUMBER_ONLY dwFlags);

		/// <summary>
		/// This function is used to return Serial Numbers for a given device.
		/// </summary>
		/// <param name="pvArg1">
		/// This parameter is the index of the device number being requested. <em>pvArg1</em>
		/// is interpreted as a pointer to a ULONG.
		/// </param>
		/// <param name="pvArg2">
		/// This parameter points to where the Serial Number will be
		/// copied when the device is found.
		/// </param>
		/// <param name="dwFlags">
		/// This DWORD parameter must be set to <see cref="FT_LIST_BY_INDEX_SERIAL_NUMBER"/>
		/// </param>
		/// <returns>The first value is a STATUS (unsigned long) value and may be one of the following:
		/// <list>
		/// <item>
		/// <description><see cref="FT_STATUS.FT_OK"/>: FTD2XX function was successful.</description>
		/// </item>
		/// <item>
		/// <description><see cref="FT_STATUS.FT_INVALID_HANDLE"/>: The driver could not get valid device information
		/// and the flag <see cref="FT_LIST_NUMBER_ONLY"/> was not set.</description>
		/// </item>
		/// <item>
		/// <description>
		/// <see cref="FT_STATUS.FT_DEVICE_NOT_FOUND"/>: The index did not point to a valid device.
		/// </description>
		/// </item>
		/// </list>
		/// </returns>
		[DllImport("FTD2XX.dll")]
		private static extern FT_STATUS FT_ListDevices(uint pvArg1, [Out] byte[] pvArg2, FT_LIST_BY_INDEX_SERIAL_NUMBER dwFlags);

		/// <summary>
		/// This function is used to return Description of the device for a given device.
		/// </summary>
		/// <param name="pvArg1">
		/// This parameter is the index of the device number being requested. <em>pvArg1</em>
		/// is interpreted as a pointer to a ULONG.
		/// </param>
		/// <param name="pvArg2">
		/// This parameter points to where the Description will be
		/// copied when the device is found.
		/// </param>
		/// <param name="dwFlags">
		/// This DWORD parameter must be set to <see cref="FT_LIST_BY_INDEX_DESCRIPTION"/>
		/// </param>
		/// <returns>The first value is a STATUS (unsigned long) value and may be one of the following:
		/// <list>
		/// <item>
		/// <description><see cref="FT_STATUS.FT_OK"/>: FTD2XX function was successful.</description>
		/// </item>
		/// <item>
		/// <description><see cref="FT_STATUS.FT_INVALID_HANDLE"/>: The driver could not get valid device information
		/// and the flag <see cref="FT_LIST_NUMBER_ONLY"/> was not set.</description>
		/// </item>
		/// <item>
		/// <description>
		/// <see cref="FT_STATUS.FT_DEVICE_NOT_FOUND"/>: The index did not point to a valid device.
		/// </description>
		/// </item>
		/// </list>
		/// </returns>
		[DllImport("FTD2XX.dll")]
		private static extern FT_STATUS FT_ListDevices(uint pvArg1, [Out] byte[] pvArg2, FT_LIST_BY_INDEX_DESCRIPTION dwFlags);

		/// <summary>
		/// This function is used to return Location ID for a given device.
		/// </summary>
		/// <param name="pvArg1">
		/// This parameter is the index of the device number being requested. <em>pvArg1</em>
		/// is interpreted as a pointer to a ULONG.
		/// </param>
		/// <param name="pvArg2">
		/// This parameter points to where the Location ID will be
		/// copied when the device is found.
		/// </param>
		/// <param name="dwFlags">
		/// This DWORD parameter must be set to <see cref="FT_LIST_BY_INDEX_LOCATION"/>
		/// </param>
		/// <returns>The first value is a STATUS (unsigned long) value and may be one of the following:
		/// <list>
		/// <item>
		/// <description><see cref="FT_STATUS.FT_OK"/>: FTD2XX function was successful.</description>
		/// </item>
		/// <item>
		/// <description><see cref="FT_STATUS.FT_INVALID_HANDLE"/>: The driver could not get valid device information
		/// and the flag <see cref="FT_LIST_NUMBER_ONLY"/> was not set.</description>
		/// </item>
		/// <item>
		/// <description>
		/// <see cref="FT_STATUS.FT_DEVICE_NOT_FOUND"/>: The index did not point to a valid device.
		/// </description>
		/// </item>
		/// </list>
		/// </returns>
		[DllImport("FTD2XX.dll")]
		private static extern FT_STATUS FT_ListDevices(uint pvArg1, [Out] out uint pvArg2, FT_LIST_BY_INDEX_LOCATION dwFlags);

		/// <summary>
		/// This function is used to open and initialize a device for
		/// access. It must be called before any other access function can
		/// be called.
		/// </summary>
		/// <param name="identifier">A pointer to a character string that represents the
		/// device identifier. It must be an ASCII string with maximum of 80
		/// characters including terminating NULL. This is also the serial number
		/// if indexed by serial number (<paramref name="dwFlags"/> is
		/// <see cref="FT_OPEN_BY_SERIAL_NUMBER"/>) or by description if indexed
		/// by description (<paramref name="dwFlags"/> is
		/// <see cref="FT_OPEN_BY_DESCRIPTION"/>). 
		///</param>
		///<param name="dwFlags">
		///<para>
		/// This DWORD parameter may be set to the following value:
		/// <list>
		/// <item>
		/// <description><see cref="FT_OPEN_BY_SERIAL_NUMBER"/>: If this flag is set then the <em>identifier</em>
		/// parameter points to a string that represents the devices Serial Number in
		/// ASCII.</description>
		/// </item>
		/// <item>
		/// <description><see cref="FT_OPEN_BY_DESCRIPTION"/>: If this flag is set then the <em>identifier</em>
		/// parameter points to a string that represents the devices Description in
		/// ASCII.</description>
		/// </item>
		/// </list>
		/// </para>
		/// </param>
		/// <param name="ftHandle">
		/// A pointer to the variable that will hold the device
		/// handle on return.
		/// </param>
		/// <returns>
		/// <para>
		/// The return value is <see cref="FT_STATUS.FT_OK"/>, if the open
		/// operation completed successfully, otherwise it is a code returned
		/// from <see cref="FT_STATUS"/> to indicate the error.
		/// </para>
		/// <para>
		///If this function fails for any reason, it can raise a number of
		///exceptions including:
		///<list>
		///<item>
		///<description><see cref="System.ArgumentException"/>: Invalid <paramref name="dwFlags"/>.
		///</description>
		///</item>
		///<item>
		///<description><see cref="System.IO.IOException"/>: Failed to open device.
		///</description>
		///</item>
		///</list>
		///</para>
		///</returns>
		[DllImport("FTD2XX.dll")]
		private static extern FT_STATUS FT_OpenEx(string identifier, FT_OPEN_BY_SERIAL_NUMBER dwFlags, [Out] out IntPtr ftHandle);

		/// <summary>
		/// This function is used to open and initialize a device for
		/// access. It must be called before any other access function can
		/// be called.
		/// </summary>
		/// <param name="identifier">A pointer to a character string that represents the
		/// device identifier. It must be an ASCII string with maximum of 80
		/// characters including terminating NULL. This is also the serial number
		/// if indexed by serial number (<paramref name="dwFlags"/> is
		/// <see cref="FT_OPEN_BY_SERIAL_NUMBER"/>) or by description if indexed
		/// by description (<paramref name="dwFlags"/> is
		/// <see cref="FT_OPEN_BY_DESCRIPTION"/>). 
		///</param>
		///<param name="dwFlags">
		///<para>
		/// This DWORD parameter may be set to the following value:
		/// <list>
		/// <item>
		/// <description><see cref="FT_OPEN_BY_SERIAL_NUMBER"/>: If this flag is set then the <em>identifier</em>
		/// parameter points to a string that represents the devices Serial Number in
		/// ASCII.</description>
		/// </item>
		/// <item>
		/// <description><see cref="FT_OPEN_BY_DESCRIPTION"/>: If this flag is set then the <em>identifier</em>
		/// parameter points to a string that represents the devices Description in
		/// ASCII.</description>
		/// </item>
		/// </list>
		/// </para>
		/// </param>
		/// <param name="ftHandle">
		/// A pointer to the variable that will hold the device
		/// handle on return.
		/// </param>
		/// <returns>
		/// <para>
		/// The return value is <see cref="FT_STATUS.FT_OK"/>, if the open
		/// operation completed successfully, otherwise it is a code returned
		/// from <see cref="FT_STATUS"/> to indicate the error.
		/// </para>
		/// <para>
		/// If this function fails for any reason, it can raise a number of
		/// exceptions including:
		/// <list>
		///  <item>
		///  <description>
		///  <see cref="System.ArgumentException"/>: Invalid <paramref name="dwFlags"/>.
		///  </description>
		///  </item>
		///  <item>
		///  <description><see cref="System.IO.IOException"/>: Failed to open device.
		///  </description>
		///  </item>
		///  </list>
		///  </para>
		///  </returns>
		[DllImport("FTD2XX.dll")]
		private static extern FT_STATUS FT_OpenEx(string identifier, FT_OPEN_BY_DESCRIPTION dwFlags, [Out] out IntPtr ftHandle);

		/// <summary>
		/// This function is used to open and initialize a device for
		/// access. It must be called before any other access function can
		/// be called.
		/// </summary>
		/// <param name="identifier">
		/// An unsigned DWORD identifier for the device that should be
		/// opened. The allowed type is based on a format.<br/>
		/// If <paramref name="dwFlags"/> is <see cref="FT_OPEN_BY_LOCATION"/>,
		/// then the allowed type is a UINT32.
		///</param>
		///<param name="dwFlags">
		///<para>
		///This DWORD parameter may be set to <see cref="FT_OPEN_BY_LOCATION"/>,
		///then the <em>identifier</em> parameter is a location ID (UINT32).
		/// </para>
		/// </param>
		/// <param name="ftHandle">
		/// A pointer to the variable that will hold the device
		/// handle on return.
		/// </param>
		/// <returns>
		/// <para>
		/// The return value is <see cref="FT_STATUS.FT_OK"/>, if the open
		/// operation completed successfully, otherwise it is a code returned
		/// from <see cref="FT_STATUS"/> to indicate the error.
		/// </para>
		/// <para>
		/// If this function fails for any reason, it can raise a number of
		/// exceptions including:
		/// <list>
		///  <item>
		///  <description>
		///  <see cref="System.ArgumentException"/>: Invalid <paramref name="dwFlags"/>.
		///  </description>
		///  </item>
		///  <item>
		///  <description><see cref="System.IO.IOException"/>: Failed to open device.
		///  </description>
		///  </item>
		///  </list>
		///  </para>
		///  </returns>
		[DllImport("FTD2XX.dll")]
		private static extern FT_STATUS FT_OpenEx(uint identifier, FT_OPEN_BY_LOCATION dwFlags, [Out] out IntPtr ftHandle);

		/// <summary>
		/// This function closes an open device.
		/// </summary>
		/// <param name="ftHandle">
		/// Handle of the device.
		/// </param>
		/// <returns>
		/// <see cref="FT_STATUS.FT_OK"/> if successful, otherwise it is a code
		/// returned from <see cref="FT_STATUS"/> to indicate the error.
		/// </returns>
		[DllImport("FTD2XX.dll")]
		private static extern FT_STATUS FT_Close(IntPtr ftHandle);

		/// <summary>
		/// The function sets the baud for device
		/// </summary>
		/// <param name="ftHandle">
		/// Handle of the device.
		/// </param>
		/// <param name="dwBaudRate">
		/// Baud rate
		/// </param>
		/// <returns>
		/// <see cref="FT_STATUS.FT_OK"/> if successful, otherwise it is a code
		/// returned from <see cref="FT_STATUS"/> to indicate the error.
		/// </returns>
		[DllImport("FTD2XX.dll")]
		private static extern FT_STATUS FT_SetBaudRate(IntPtr ftHandle, FT_BAUD dwBaudRate);

		/// <summary>
		/// This function purges receive and transision buffers in the device.
		/// </summary>
		/// <param name="ftHandle">
		/// Handle of the device.
		/// </param>
		/// <param name="dwMask">
		/// Purge mask
		/// </param>
		/// <returns>
		/// <see cref="FT_STATUS.FT_OK"/> if successful, otherwise it is a code
		/// returned from <see cref="FT_STATUS"/> to indicate the error.
		/// </returns>
		[DllImport("FTD2XX.dll")]
		private static extern FT_STATUS FT_Purge(IntPtr ftHandle, FT_PURGE dwMask);

		/// <summary>
		/// This function reads data from the device.
		/// </summary>
		/// <param name="ftHandle">
		/// Handle of the device.
		/// </param>
		/// <param name="lpBuffer">
		/// Pointer to the buffer that receives the data from the device.
		/// </param>
		/// <param name="dwBytesToRead">
		/// Number of bytes to be read from the device.
		/// </param>
		/// <param name="lpdwBytesReturned">
		/// Pointer to a variable of type DWORD which receives the
		/// number of bytes read from the device.
		/// </param>
		/// <returns>
		/// <see cref="FT_STATUS.FT_OK"/> if successful, otherwise it is a code
		/// returned from <see cref="FT_STATUS"/> to indicate the error.
		/// </returns>
		[DllImport("FTD2XX.dll")]
		private static extern FT_STATUS FT_Read(IntPtr ftHandle, byte[] lpBuffer, uint dwBytesToRead,
												out uint lpdwBytesReturned);

		/// <summary>
		/// This function writes data to the device.
		/// </summary>
		/// <param name="ftHandle">
		/// Handle of the device.
		/// </param>
		/// <param name="lpBuffer">
		/// Pointer to the buffer that contains the data to be written to the
		/// device.
		/// </param>
		/// <param name="dwBytesToWrite">
		/// Number of bytes to write.
		/// </param>
		/// <param name="lpdwBytesWritten">
		/// Pointer to a variable of type DWORD which receives the
		/// number of bytes written to the device.
		/// </param>
		/// <returns>
		/// <see cref="FT_STATUS.FT_OK"/> if successful, otherwise it is a code
		/// returned from <see cref="FT_STATUS"/> to indicate the error.
		/// </returns>
		[DllImport("FTD2XX.dll")]
		private static extern FT_STATUS FT_Write(IntPtr ftHandle, byte[] lpBuffer, uint dwBytesToWrite,
												 out uint lpdwBytesWritten);

		/// <summary>
		/// Sets the read and write timeouts for the device.
		/// </summary>
		/// <param name="ftHandle">
		/// Handle of the device.
		/// </param>
		/// <param name="dwReadTimeout">
		/// Read operation timeout in milliseconds.
		/// </param>
		/// <param name="dwWriteTimeout">
		/// Write operation timeout in milliseconds.
		/// </param>
		/// <returns>
		/// <see cref="FT_STATUS.FT_OK"/> if successful, otherwise it is a code
		/// returned from <see cref="FT_STATUS"/> to indicate the error.
		/// </returns>
		[DllImport("FTD2XX.dll")]
		private static extern FT_STATUS FT_SetTimeouts(IntPtr ftHandle, uint dwReadTimeout, uint dwWriteTimeout);

		/// <summary>
		/// This function sets the data characteristics for the device.
		/// </summary>
		/// <param name="ftHandle">
		/// Handle of the device.
		/// </param>
		/// <param name="uWordLength">
		/// Specifies the number of bits per byte.
		/// </param>
		/// <param name="uStopBits">
		/// Specifies the number of stop bits. 
		/// </param>
		/// <param name="uParity">
		/// Specifies the parity scheme to be used. 
		/// </param>
		/// <returns>
		/// <see cref="FT_STATUS.FT_OK"/> if successful, otherwise it is a code
		/// returned from <see cref="FT_STATUS"/> to indicate the error.
		/// </returns>
		[DllImport("FTD2XX.dll")]
		private static extern FT_STATUS FT_SetDataCharacteristics(IntPtr ftHandle, FT_BITS uWordLength,
																  FT_STOP_BITS uStopBits, FT_PARITY uParity);

		#endregion DLL Imports

		#region Constructors

		/// <summary>
		/// Overloaded class constructor to create a connection, from the specified <paramref name="locationId"/>,
		/// to an FTDI device.
		/// </summary>
		/// <param name="locationId">The unique locationId value.</param>
		public FtdiSerialPort(uint locationId)
		{
			// Only records the ID; nothing is opened or checked until Open.
			this.locationId = locationId;
		}

		/// <summary>
		/// Overloaded class constructor to create a connection, from the specified <paramref name="locationId"/>,
		/// and set the baud rate of the connection to an FTDI device.
		/// </summary>
		/// <param name="locationId">The unique locationId value.</param>
		/// <param name="baudRate">The baud rate for the device.</param>
		public FtdiSerialPort(uint locationId, int baudRate)
			: this(locationId)
		{
			// Goes through the property so that an unsupported rate throws BaudRateException here;
			// the port is not open yet, so nothing reaches the driver.
			BaudRate = baudRate;
		}

		/// <summary>
		/// Overloaded class constructor to create a connection, from the specified <paramref name="locationId"/>,
		/// and set the baud rate and parity of the connection to an FTDI device.
		/// </summary>
		/// <param name="locationId">The unique locationId value.</param>
		/// <param name="baudRate">The baud rate for the device.</param>
		/// <param name="parity">How the parity bit should be handled when writing to device.</param>
		public FtdiSerialPort(uint locationId, int baudRate, Parity parity)
			: this(locationId, baudRate)
		{
			// Set through the property, which throws ArgumentException for a value outside the
			// Parity enum.
			Parity = parity;
		}

		/// <summary>
		/// Overloaded class constructor to create a connection, from the specified <paramref name="locationId"/>, 
		/// and set the baud rate, parity, and number of data bits of the connection to an FTDI device.
		/// </summary>
		/// <param name="locationId">The unique locationId value.</param>
		/// <param name="baudRate">The baud rate for the device.</param>
		/// <param name="parity">How the parity bit should be handled when writing to device.  Should be
		/// one of the following values:
		///	<list type="bullet">
		///		<item>
		///			<term>NONE</term>
		///			<description>Indicates no parity bit should be included when writing to device.</description>
		///		</item>
		///		<item>
		///			<term>ODD</term>
		///			<description>Indicates that the bits should be written to device with an odd parity bit.</description>
		///		</item>
		///		<item>
		///			<term>EVEN</term>
		///			<description>Indicates that the bits should be written to device with an even parity bit.</description>
		///		</item>
		///		<item>
		///			<term>MARK</term>
		///			<description>Indicates that the bits should be written to device with a mark parity bit.</description>
		///		</item>
		///		<item>
		///			<term>SPACE</term>
		///			<description>Indicates that the bits should be written to device with a space parity bit.</description>
		///		</item>
		///	</list>
		/// </param>
		/// <param name="dataBits">
		/// The number of data bits per byte that should be sent to the device.
		/// </param>
		/// <remarks>
		/// <para>Since the FTDI chip only allows for 5 - 8 data bits, you will need to mask or
		/// otherwise remove the most significant bits of the data.</para>
		/// </remarks>
		public FtdiSerialPort(uint locationId, int baudRate, Parity parity, int dataBits)
			: this(locationId, baudRate, parity)
		{
			// Set through the property, which rejects any count other than 5 to 8.
			DataBits = dataBits;
		}

		/// <summary>
		/// Overloaded class constructor to create a connection, from the specified <paramref name="locationId"/>, 
		/// and set the baud rate, parity, number of data bits, and number of stop bits of the connection to an
		/// FTDI device.
		/// </summary>
		/// <param name="locationId">The unique locationId value.</param>
		/// <param name="baudRate">The baud rate for the device.</param>
		/// <param name="parity">How the parity bit should be handled when writing to device.  Should be
		/// one of the following values:
		///	<list type="bullet">
		///		<item>
		///			<term>NONE</term>
		///			<description>Indicates no parity bit should be included when writing to device.</description>
		///		</item>
		///		<item>
		///			<term>ODD</term>
		///			<description>Indicates that the bits should be written to device with an odd parity bit.</description>
		///		</item>
		///		<item>
		///			<term>EVEN</term>
		///			<description>Indicates that the bits should be written to device with an even parity bit.</description>
		///		</item>
		///		<item>
		///			<term>MARK</term>
		///			<description>Indicates that the bits should be written to device with a mark parity bit.</description>
		///		</item>
		///		<item>
		///			<term>SPACE</term>
		///			<description>Indicates that the bits should be written to device with a space parity bit.</description>
		///		</item>
		///	</list>
		/// </param>
		/// <param name="dataBits">
		/// The number of data bits per byte that should be sent to the device.
		/// </param>
		/// <param name="stopBits">
		/// The number of terminating bits that should be appended to all bits written to the device.  Should
		/// be one of the following values:
		/// <list type="bullet">
		///		<item>
		///			<term>1</term>
		///			<description>A single terminating bit should be appended.</description>
		///		</item>
		///		<item>
		///			<term>1.5</term>
		///			<description>One and a half terminating bits should be appended.</description>
		///		</item>
		///		<item>
		///			<term>2</term>
		///			<description>Two terminating bits should be appended.</description>
		///		</item>
		///	</list>
		/// </param>
		public FtdiSerialPort(uint locationId, int baudRate, Parity parity, int dataBits, StopBits stopBits)
			: this(locationId, baudRate, parity, dataBits)
		{
			// Set through the property, which rejects StopBits.None.
			StopBits = stopBits;
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets the locationId value.
		/// </summary>
		public uint LocationId
		{
			get
			{
				return locationId;
			}
		}

		/// <summary>
		/// Gets a value indicating if the connection to the device is open or closed.
		/// </summary>
		public bool IsOpen
		{
			get
			{
				return isOpen;
			}
		}

		/// <summary>
		/// Gets or sets the baud rate for the connection to an FTDI device.  Value cannot be empty,
		/// and must be one of the values in the <see cref="BaudRateOptions"/> array.
		/// </summary>
		/// <exception cref="BaudRateException">
		/// Thrown if the specified value is not one of the supported baud rates for the chip.
		/// </exception>
		/// <exception cref="DeviceNotFoundException">
		/// Thrown if the locationId value is invalid when setting baud rate.
		/// </exception>
		public int BaudRate
		{
			get
			{
				return (int)baudRate;
			}

			set
			{
				// Casting an int to the enum never fails, so IsDefined is what rejects a rate
				// outside FT_BAUD, e.g. 9601.
				if (!Enum.IsDefined(typeof(FT_BAUD), (FT_BAUD)value))
				{
					throw new BaudRateException();
				}

				// Stored before the driver call, so if FT_SetBaudRate fails, the property already
				// reports the new rate while the chip may still run at the old one.
				baudRate = (FT_BAUD)value;
				if (isOpen)
				{
					FT_STATUS status = FT_SetBaudRate(ftHandle, baudRate);
					if (status != FT_STATUS.FT_OK)
					{
						throw GetException(status);
					}
				}
			}
		}

		/// <summary>
		/// Gets a <see cref="ReadOnlyCollection{T}"/> containing the various baud rate options that
		/// are available for the connection to an FTDI device.
		/// </summary>
		public static ReadOnlyCollection<int> BaudRateOptions
		{
			get
			{
				// Built fresh on every get, so the list always follows FT_BAUD in declaration
				// order, from 300 to 921600.
				List<int> temporaryList = new List<int>();
				foreach (int d in Enum.GetValues(typeof(FT_BAUD)))
				{
					temporaryList.Add(d);
				}

				return new ReadOnlyCollection<int>(temporaryList);
			}
		}

		/// <summary>
		/// Gets or sets the number of terminating bits to append to all of the communication with an FTDI device.
		/// Value cannot be empty, and must be one of the System.IO.Ports.StopBits enumeration values.
		/// </summary>
		/// <exception cref="DeviceNotFoundException">
		/// Thrown if the locationId value is invalid when setting stop bits.
		/// </exception>
		public StopBits StopBits
		{
			get
			{
				// None is reported only for a stored value outside the three driver codes.
				switch (stopBits)
				{
					case FT_STOP_BITS.FT_STOP_BITS_1:
						return System.IO.Ports.StopBits.One;
					case FT_STOP_BITS.FT_STOP_BITS_1_5:
						return System.IO.Ports.StopBits.OnePointFive;
					case FT_STOP_BITS.FT_STOP_BITS_2:
						return System.IO.Ports.StopBits.Two;
					default:
						return System.IO.Ports.StopBits.None;

				}
			}

			set
			{
				// StopBits.None and any undefined value throw, since the driver has no code for
				// them.
				switch (value)
				{
					case System.IO.Ports.StopBits.One:
						stopBits = FT_STOP_BITS.FT_STOP_BITS_1;
						break;
					case System.IO.Ports.StopBits.OnePointFive:
						stopBits = FT_STOP_BITS.FT_STOP_BITS_1_5;
						break;
					case System.IO.Ports.StopBits.Two:
						stopBits = FT_STOP_BITS.FT_STOP_BITS_2;
						break;
					default:
						throw new System.ArgumentException(
							String.Format("LocalizedStrings.Comm_FtdiSerialPort_StopBitsError",
											String.Join("LocalizedStrings.ListSeparator",
							new string[] {System.IO.Ports.StopBits.One.ToString(), System.IO.Ports.StopBits.OnePointFive.ToString(), System.IO.Ports.StopBits.Two.ToString()})), "StopBits");
				}

				if (isOpen)
				{
					// Data bits, stop bits and parity go to the chip in one call, so changing any
					// one resends all three stored values.
					FT_STATUS status = FT_SetDataCharacteristics(ftHandle, dataBits, stopBits, parity);
					if (status != FT_STATUS.FT_OK)
					{
						throw GetException(status);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the number of data bits for each byte of data that is sent to an FTDI device.  If all the bytes
		/// that will be used in your project have a bit value of 255 (which is the default maximum value)
		/// or less, it is not necessary to set this value.
		/// </summary>
		/// <exception cref="DeviceNotFoundException">
		/// Thrown if the locationId value is invalid when setting data bits.
		/// </exception>
		public int DataBits
		{
			get
			{
				// Casting back from the byte enum gives the bit count, 5 to 8.
				return (byte)dataBits;
			}

			set
			{
				// Rejects counts outside 5 to 8, e.g. 9, and lists the allowed values in the
				// message.
				if (!(Enum.IsDefined(dataBits.GetType(), (FT_BITS)value)))
				{
					List<string> valueStrings = new List<string>();

					// Convert the int values to strings
					foreach (int d in Enum.GetValues(typeof(FT_BITS)))
					{
						valueStrings.Add(d.ToString());
					}

					throw new ArgumentException(String.Format("LocalizedStrings.Comm_FtdiSerialPort_DataBitsError",
									String.Join("LocalizedStrings.ListSeparator", valueStrings.ToArray())), "DataBits");
				}

				dataBits = (FT_BITS)((byte)value);
				if (isOpen)
				{
					// Same single call as in StopBits: all three line settings are resent
					// together.
					FT_STATUS status = FT_SetDataCharacteristics(ftHandle, dataBits, stopBits, parity);
					if (status != FT_STATUS.FT_OK)
					{
						throw GetException(status);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the type of parity bit to use when sending bytes to an FTDI device.
		/// It must be one of the System.IO.Ports.Parity enum values.
		/// </summary>
		/// <exception cref="DeviceNotFoundException">
		/// Thrown if the locationId value is invalid when setting parity.
		/// </exception>
		public Parity Parity
		{
			get
			{
				switch (parity)
				{
					case FT_PARITY.FT_PARITY_EVEN:
						return Parity.Even;
					case FT_PARITY.FT_PARITY_MARK:
						return Parity.Mark;
					case FT_PARITY.FT_PARITY_ODD:
						return Parity.Odd;
					case FT_PARITY.FT_PARITY_SPACE:
						return Parity.Space;
					default:
						return Parity.None;
				}
			}

			set
			{
				// Every Parity member has a case, so the default branch catches only undefined
				// values cast to Parity.
				switch (value)
				{
					case Parity.Even:
						parity = FT_PARITY.FT_PARITY_EVEN;
						break;
					case Parity.Mark:
						parity = FT_PARITY.FT_PARITY_MARK;
						break;
					case Parity.None:
						parity = FT_PARITY.FT_PARITY_NONE;
						break;
					case Parity.Odd:
						parity = FT_PARITY.FT_PARITY_ODD;
						break;
					case Parity.Space:
						parity = FT_PARITY.FT_PARITY_SPACE;
						break;
					default:
						throw new ArgumentException(String.Format("LocalizedStrings.Comm_FtdiSerialPort_ParityError",
											String.Join("LocalizedStrings.ListSeparator", Enum.GetNames(typeof(Parity)))), "Parity");
				}

				if (isOpen)
				{
					// Same single call as in StopBits: all three line settings are resent
					// together.
					FT_STATUS status = FT_SetDataCharacteristics(ftHandle, dataBits, stopBits, parity);
					if (status != FT_STATUS.FT_OK)
					{
						throw GetException(status);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the number of milliseconds before a timeout occurs when a read operation does not finish.
		/// </summary>
		/// <exception cref="DeviceNotFoundException">
		/// Thrown if the locationId value is invalid when setting read timeout.
		/// </exception>
		public int ReadTimeout
		{
			get
			{
				return (int)readTimeout;
			}

			set
			{
				// The cast to uint wraps negative values, e.g. -1 becomes 4294967295. The read and
				// write timeouts are then sent as a pair.
				readTimeout = (uint)value;
				if (isOpen)
				{
					FT_STATUS status = FT_SetTimeouts(ftHandle, readTimeout, writeTimeout);
					if (status != FT_STATUS.FT_OK)
					{
						throw GetException(status);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the number of milliseconds before a time-out occurs when a write operation does not finish.
		/// </summary>
		/// <exception cref="DeviceNotFoundException">
		/// Thrown if the locationId value is invalid when setting write timeout.
		/// </exception>
		public int WriteTimeout
		{
			get
			{
				return (int)writeTimeout;
			}

			set
			{
				// Same wrap as ReadTimeout; the stored read timeout is resent with this one.
				writeTimeout = (uint)value;
				if (isOpen)
				{
					FT_STATUS status = FT_SetTimeouts(ftHandle, readTimeout, writeTimeout);
					if (status != FT_STATUS.FT_OK)
					{
						throw GetException(status);
					}
				}
			}
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Converts an FT_STATUS enum value to a .NET Exception.
		/// </summary>
		/// <param name="ftStatus">
		/// The FT_STATUS enum value that was returned by a failed function or method call.
		/// </param>
		/// <returns>
		/// <para>The associated Exception that resulted from the specified FT_STATUS value.</para>
		/// </returns>
		/// <remarks>
		/// <para>FT_STATUS enumeration values that indicate success (that is, FT_STATUS.FT_OK)
		/// will return null.</para>
		/// <para>Results that are unknown will make a specific StatusCodeException that
		/// will hold the status value that was returned.  That way you can still access the
		/// value for more details.</para>
		/// </remarks>
		private static Exception GetException(FT_STATUS ftStatus)
		{
			// FT_OK maps to null, so callers pass only failed statuses; throwing the null result
			// would raise NullReferenceException.
			switch (ftStatus)
			{
				case FT_STATUS.FT_OK:
					return null;
				case FT_STATUS.FT_DEVICE_NOT_OPENED:
				case FT_STATUS.FT_DEVICE_NOT_OPENED_FOR_ERASE:
				case FT_STATUS.FT_DEVICE_NOT_OPENED_FOR_WRITE:
					return new ConnectionClosedException();
				case FT_STATUS.FT_IO_ERROR:
					return new System.IO.IOException();
				case FT_STATUS.FT_INVALID_HANDLE:
					return new HandleException();
				case FT_STATUS.FT_INVALID_BAUD_RATE:
					return new BaudRateException();
				case FT_STATUS.FT_INVALID_PARAMETER:
				case FT_STATUS.FT_INVALID_ARGS:
					return new ArgumentException();
				case FT_STATUS.FT_DEVICE_NOT_FOUND:
					return new DeviceNotFoundException();
				default:
					// Codes with no specific exception, such as the EEPROM errors, keep both their
					// name and their numeric value.
					return new StatusCodeException(ftStatus.ToString(), (int)ftStatus);
			}
		}

		/// <summary>
		/// This function gets a <see cref="System.Collections.Generic.List{uint}"/> of all of the locationId values for
		/// all FTDI devices that are connected to the machine.
		/// </summary>
		/// <returns>
		/// A <see cref="System.Collections.Generic.List{uint}"/> containing the locationId values for all the
		/// FTDI devices that are connected to the machine.
		/// </returns>
		/// <exception cref="System.IO.IOException">
		/// Thrown if the number of FTDI devices connected could not be determined.  Indicates that the
		/// locationId values could not be determined for the existing devices.
		/// </exception>
		public static uint[] GetAllLocationIds()
		{
			List<uint> locationIdValues = new List<uint>();
			uint numberOfDevices;
			FT_STATUS attemptStatus;

			// The first call asks only for the device count.
			attemptStatus = FT_ListDevices(out numberOfDevices, IntPtr.Zero, FT_LIST_NUMBER_ONLY.FT_LIST_NUMBER_ONLY);
			if (attemptStatus != FT_STATUS.FT_OK)
			{
				throw GetException(attemptStatus);
			}

			// Indexes run from 0 to count - 1; each index is queried separately after the count is
			// taken.
			for (uint d = 0; d < numberOfDevices; d++)
			{
				uint value;
				attemptStatus = FT_ListDevices(d, out value, FT_LIST_BY_INDEX_LOCATION.FT_LIST_BY_INDEX_LOCATION);
				switch (attemptStatus)
				{
					// FT_INVALID_HANDLE for an index skips that device, so the array can be
					// shorter than the count. Any other failure aborts the whole listing.
					case FT_STATUS.FT_INVALID_HANDLE:
						break;
					case FT_STATUS.FT_OK:
						locationIdValues.Add(value);
						break;
					default:
						throw GetException(attemptStatus);
				}
			}

			return locationIdValues.ToArray();
		}

		/// <summary>
		/// This function gets a <see cref="System.Collections.Generic.List{uint}"/> of all of the serial numbers for
		/// all FTDI devices that are connected to the machine.
		/// </summary>
		/// <returns>
		/// A <see cref="System.Collections.Generic.List{string}"/> containing the serial number values for all the
		/// FTDI devices that are connected to the machine.
		/// </returns>
		/// <exception cref="System.IO.IOException">
		/// Thrown if the number of FTDI devices connected could not be determined.  Indicates that the
		/// serial number values could not be determined for the existing devices.
		/// </exception>
		public static string[] GetAllSerialNumbers()
		{
			List<string> serialNumberValues = new List<string>();
			uint numberOfDevices;
			FT_STATUS attemptStatus;

			attemptStatus = FT_ListDevices(out numberOfDevices, IntPtr.Zero, FT_LIST_NUMBER_ONLY.FT_LIST_NUMBER_ONLY);
			if (attemptStatus != FT_STATUS.FT_OK)
			{
				throw GetException(attemptStatus);
			}

			for (uint d = 0; d < numberOfDevices; d++)
			{
				// The whole 16-byte buffer is decoded, so each returned string is 16 characters
				// long, including any trailing zero bytes.
				byte[] byteReturnArray = new byte[16];
				attemptStatus = FT_ListDevices(d, byteReturnArray, FT_LIST_BY_INDEX_SERIAL_NUMBER.FT_LIST_BY_INDEX_SERIAL_NUMBER);
				switch (attemptStatus)
				{
					// As in GetAllLocationIds, FT_INVALID_HANDLE skips the device and any other
					// failure aborts.
					case FT_STATUS.FT_INVALID_HANDLE:
						break;
					case FT_STATUS.FT_OK:
						serialNumberValues.Add(new System.Text.ASCIIEncoding().GetString(byteReturnArray));
						break;
					default:
						throw GetException(attemptStatus);
				}
			}

			return serialNumberValues.ToArray();
		}

		/// <summary>
		/// Opens a connection to the FTDI device with the locationId value of this port.
		/// </summary>
		/// <exception cref="System.ArgumentException">
		/// Thrown if the handle and dwFlags values are invalid.
		/// </exception>
		/// <exception cref="System.IO.IOException">
		/// Thrown if the device could not be opened.
		/// </exception>
		public void Open()
		{
			// Calling Open on an open port does nothing and does not reapply the settings.
			if (!isOpen)
			{
				FT_STATUS status;

				// Opens by location ID, so the device is chosen by where it is attached and not by
				// serial number or description.
				status = FT_OpenEx(locationId, FT_OPEN_BY_LOCATION.FT_OPEN_BY_LOCATION, out ftHandle);

				// Set baud rate
				if (status == FT_STATUS.FT_OK)
				{
					status = FT_SetBaudRate(ftHandle, baudRate);
				}
				// Every failure closes the handle before throwing, and isOpen stays false, so a
				// later Open starts again from the beginning.
				if (status != FT_STATUS.FT_OK)
				{
					FT_Close(ftHandle);
					throw GetException(status);
				}

				// Set timeouts
				if (status == FT_STATUS.FT_OK)
				{
					status = FT_SetTimeouts(ftHandle, readTimeout, writeTimeout);
				}
				if (status != FT_STATUS.FT_OK)
				{
					FT_Close(ftHandle);
					throw GetException(status);
				}

				// Set characteristics
				if (status == FT_STATUS.FT_OK)
				{
					// Settings are applied in the order baud rate, timeouts, then data
					// characteristics, all from the values stored by the setters.
					status = FT_SetDataCharacteristics(ftHandle, dataBits, stopBits, parity);
				}
				if (status != FT_STATUS.FT_OK)
				{
					FT_Close(ftHandle);
					throw GetException(status);
				}

				// Set only after all three settings succeed.
				isOpen = true;
			}
		}

		/// <summary>
		/// Closes an open connection to an FTDI device.
		/// </summary>
		/// <exception cref="System.IO.IOException">
		/// Thrown if the function fails to close the FTDI device.
		/// </exception>
		public void Close()
		{
			if (isOpen)
			{
				// If the close fails, isOpen stays true and the exception reaches the caller.
				FT_STATUS status = FT_Close(ftHandle);
				if (status != FT_STATUS.FT_OK)
				{
					throw GetException(status);
				}

				isOpen = false;
			}
		}

		/// <summary>
		/// Discards the existing data in an input buffer for an FTDI device.
		/// </summary>
		/// <exception cref="ConnectionClosedException">
		/// Thrown if a method was called, such as DiscardInBuffer or DiscardOutBuffer, while
		/// the connection is closed.
		/// </exception>
		/// <exception cref="System.ArgumentException">
		/// Thrown if the handle is invalid.
		/// </exception>
		/// <exception cref="System.IO.IOException">
		/// Thrown if the input buffer of the FTDI device was not able to be purged.
		/// </exception>
		public void DiscardInBuffer()
		{
			if (!isOpen)
			{
				throw new ConnectionClosedException();
			}

			// Purges only the receive buffer; pending output is kept.
			FT_STATUS status = FT_Purge(ftHandle, FT_PURGE.FT_PURGE_RX);
			if (status != FT_STATUS.FT_OK)
			{
				throw GetException(status);
			}
		}

		/// <summary>
		/// Discards the existing data in the output buffer for an FTDI device.
		/// </summary>
		/// <exception cref="ConnectionClosedException">
		/// Thrown if a method was called, such as DiscardInBuffer or DiscardOutBuffer, while
		/// the connection is closed.
		/// </exception>
		/// <exception cref="System.ArgumentException">
		/// Thrown if the handle is invalid.
		/// </exception>
		/// <exception cref="System.IO.IOException">
		/// Thrown if the output buffer of the FTDI device was not able to be purged.
		/// </exception>
		public void DiscardOutBuffer()
		{
			if (!isOpen)
			{
				throw new ConnectionClosedException();
			}

			// Purges only the transmit buffer; received data is kept.
			FT_STATUS status = FT_Purge(ftHandle, FT_PURGE.FT_PURGE_TX);
			if (status != FT_STATUS.FT_OK)
			{
				throw GetException(status);
			}
		}


		/// <summary>
		/// Writes a specified string to an FTDI device.
		/// </summary>
		/// <param name="text">The string to write to the output stream of an FTDI device.</param>
		/// <exception cref="ConnectionClosedException">
		/// Thrown if a method was called, such as Write, while
		/// the connection is closed.
		/// </exception>
		/// <exception cref="TimeoutException">
		/// Thrown if a time out occurred when attempting to write the data to the device.
		/// </exception>
		/// <exception cref="System.ArgumentException">
		/// Thrown if something was wrong with the values.
		/// </exception>
		/// <exception cref="System.IO.IOException">
		/// Thrown if the specified string was not able to be written to the device.
		/// </exception>
		public void Write(string text)
		{
			// ASCII encoding turns each character above 0x7F into '?', so one byte is written per
			// character.
			this.Write(new System.Text.ASCIIEncoding().GetBytes(text));
		}

		/// <summary>
		/// Writes a specified array of characters to an FTDI device.
		/// </summary>
		/// <param name="data">The array of characters to write to the output stream of an FTDI device.</param>
		/// <exception cref="ConnectionClosedException">
		/// Thrown if a method was called, such as Write, while
		/// the connection is closed.
		/// </exception>
		/// <exception cref="TimeoutException">
		/// Thrown if a time out occurred when attempting to write the data to the device.
		/// </exception>
		/// <exception cref="System.ArgumentException">
		/// Thrown if something was wrong with the values.
		/// </exception>
		/// <exception cref="System.IO.IOException">
		/// Thrown if the specified value was not able to be written to the device.
		/// </exception>
		public void Write(char[] data)
		{
			// Same ASCII conversion as Write(string): one byte per character.
			this.Write(new System.Text.ASCIIEncoding().GetBytes(new string(data)));
		}

		/// <summary>
		/// Writes a specified array of bytes to an FTDI device.
		/// </summary>
		/// <param name="data">The array of data to write to the output stream of an FTDI device.</param>
		/// <exception cref="ConnectionClosedException">
		/// Thrown if a method was called, such as Write, while
		/// the connection is closed.
		/// </exception>
		/// <exception cref="TimeoutException">
		/// Thrown if a time out occurred when attempting to write the data to the device.
		/// </exception>
		/// <exception cref="System.ArgumentException">
		/// Thrown if something was wrong with the values.
		/// </exception>
		/// <exception cref="System.IO.IOException">
		/// Thrown if the specified value was not able to be written to the device.
		/// </exception>
		public void Write(byte[] data)
		{
			if (!isOpen)
			{
				throw new ConnectionClosedException();
			}

			// A null or empty array is accepted and writes nothing.
			if (data != null && data.Length > 0)
			{
				uint bytesWrittenToDevice;
				FT_STATUS status = FT_Write(ftHandle, data, (uint)data.Length, out bytesWrittenToDevice);
				if (status != FT_STATUS.FT_OK)
				{
					throw GetException(status);
				}

				// A short count returned with FT_OK means the write timeout ran out partway, so it
				// is reported as TimeoutException.
				if (bytesWrittenToDevice < data.Length)
				{
					throw new TimeoutException();
				}
			}
		}


		/// <summary>
		/// Reads a byte from an FTDI device.
		/// </summary>
		/// <returns>
		/// The byte that was read from the FTDI device.
		/// </returns>
		/// <exception cref="ConnectionClosedException">
		/// Thrown if a method was called, such as ReadByte, while
		/// the connection is closed.
		/// </exception>
		/// <exception cref="TimeoutException">
		/// Thrown if a time out occurred when attempting to read the data from the device.
		/// </exception>
		public byte ReadByte()
		{
			if (!isOpen)
			{
				throw new ConnectionClosedException();
			}

			byte[] dataReceived = new byte[1];
			uint bytesRead;
			// Blocks for up to ReadTimeout; FT_OK with zero bytes read means the timeout elapsed.
			FT_STATUS status = FT_Read(ftHandle, dataReceived, 1, out bytesRead);
			if (status != FT_STATUS.FT_OK)
			{
				throw GetException(status);
			}
			if (bytesRead < 1)
			{
				throw new TimeoutException();
			}

			return dataReceived[0];
		}

		/// <summary>
		/// Reads a specified number of bytes from an FTDI device, starting at the specified offset.
		/// </summary>
		/// <param name="buffer">The ByteArray to store the values read from the FTDI device.</param>
		/// <param name="offset">What byte offset to start storing the information at.</param>
		/// <param name="count">How many bytes to attempt to read from the device.</param>
		/// <returns>The number of bytes actually read from the device.</returns>
		/// <exception cref="ConnectionClosedException">
		/// Thrown if a method was called, such as Read, while
		/// the connection is closed.
		/// </exception>
		/// <exception cref="TimeoutException">
		/// Thrown if a time out occurred when attempting to read the data from the device.
		/// </exception>
		public int Read(byte[] buffer, int offset, int count)
		{
			if (!isOpen)
			{
				throw new ConnectionClosedException();
			}

			// Reads into a temporary buffer of count bytes. The caller's buffer must hold offset +
			// count, or Array.Copy throws ArgumentException.
			byte[] dataReceived = new byte[count];
			uint bytesRead;
			FT_STATUS status = FT_Read(ftHandle, dataReceived, (uint)count, out bytesRead);
			if (status != FT_STATUS.FT_OK)
			{
				throw GetException(status);
			}
			// Zero bytes is a timeout; a read of fewer than count bytes returns the short count.
			if (bytesRead == 0)
			{
				throw new TimeoutException();
			}

			Array.Copy(dataReceived, 0, buffer, offset, count);
			return (int)bytesRead;
		}

		#endregion Methods

		#region IDisposable Members

		/// <summary>
		/// Release FtdiSerialPort resources.
		/// </summary>
		/// <remarks>
		/// If the FTDI device is open, will close the device.
		/// </remarks>
		public void Dispose()
		{
			// Errors from the close are swallowed so that Dispose does not throw.
			if (isOpen)
			{
				try
				{
					FT_Close(ftHandle);
				}
				catch (Exception)
				{ }
			}
		}

		#endregion IDisposable Members
	}
}
