/*
 * Drives an I2C bus through the FTCI2C native library, using an adapter identified by its location
 * ID. A static method lists the attached adapters. Open looks up the adapter's name for the
 * location ID, opens a handle, sets the clock divisor and fast mode, and only then marks the
 * instance open. Read and Write pass control bytes and data straight to the native calls and need
 * an open handle. GetException turns each non-success status code into a typed exception, which
 * the caller throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
namespace LORVATIA.I2C
{
    public class FtdiI2CDevice : IDisposable
   {
      /// <summary>
      /// Set once in the constructor and used by each Open to find the device's name.
      /// </summary>
      private uint locationId;
      private const int MAX_READ_DATA_BYTES_BUFFER_SIZE = 0x10000;
      private const int MAX_WRITE_CONTROL_BYTES_BUFFER_SIZE = 0x100;
      private const int MAX_WRITE_DATA_BYTES_BUFFER_SIZE = 0x10000;
      [DllImport("FTCI2C.dll", ExactSpelling = true)]
      private static extern FTC_STATUS I2C_OpenEx(byte[] lpDeviceName, uint dwLocationID, out IntPtr pftHandle);
      [DllImport("FTCI2C.dll", ExactSpelling = true)]
      private static extern FTC_STATUS I2C_Open(out IntPtr pftHandle);
      [DllImport("FTCI2C.dll", ExactSpelling = true)]
      private static extern FTC_STATUS I2C_Close(IntPtr ftHandle);
      [DllImport("FTCI2C.dll", ExactSpelling = true)]
      private static extern FTC_STATUS I2C_InitDevice(IntPtr ftHandle, uint dwClockDivisor);
      [DllImport("FTCI2C.dll", ExactSpelling = true)]
      private static extern FTC_STATUS I2C_GetClock(uint dwClockDivisor, out uint lpdwClockFrequencyHz);
      [DllImport("FTCI2C.dll", ExactSpelling = true)]
      private static extern FTC_STATUS I2C_SetClock(IntPtr ftHandle, uint dwClockDivisor, out uint lpdwClockFrequencyHz);
      [DllImport("FTCI2C.dll", ExactSpelling = true)]
      private static extern FTC_STATUS I2C_SetLoopback(IntPtr ftHandle, bool bLoopbackState);
      [DllImport("FTCI2C.dll", ExactSpelling = true)]
      private static extern FTC_STATUS I2C_SetMode(IntPtr ftHandle, CommsMode dwCommsMode);
      /// <summary>
      /// The page-write descriptor is passed by reference; Write fills it from its pageCount and
      /// pageSize arguments.
      /// </summary>
      [DllImport("FTCI2C.dll", ExactSpelling = true)]
      private static extern FTC_STATUS I2C_Write(IntPtr ftHandle, byte[] pWriteControlBuffer, uint dwNumControlBytesToWrite, bool bControlAcknowledge, uint dwControlAckTimeoutmSecs, bool bStopCondition, WriteType dwDataWriteTypes, byte[] pWriteDataBuffer, uint dwNumDataBytesToWrite, bool bDataAcknowledge, uint dwDataAckTimeoutmSecs, ref FTC_PAGE_WRITE_DATA pPageWriteData);
      [DllImport("FTCI2C.dll", ExactSpelling = true)]
      private static extern FTC_STATUS I2C_Read(IntPtr ftHandle, byte[] pWriteControlBuffer, uint dwNumControlBytesToWrite, bool bControlAcknowledge, uint dwControlAckTimeoutmSecs, ReadType dwReadTypes, byte[] pReadDataBuffer, uint dwNumDataBytesToRead);
      [DllImport("FTCI2C.dll", ExactSpelling = true)]
      private static extern FTC_STATUS I2C_GetDllVersion(byte[] lpDllVersionBuffer, uint dwBufferSize);
      [DllImport("FTCI2C.dll", ExactSpelling = true)]
      private static extern FTC_STATUS I2C_GetErrorCodeString(byte[] lpLanguage, FTC_STATUS StatusCode, byte[] lpErrorMessageBuffer, uint dwBufferSize);
      [DllImport("FTCI2C.dll", ExactSpelling = true)]
      private static extern FTC_STATUS I2C_GetNumDevices(out uint lpdwNumDevices);
      [DllImport("FTCI2C.dll", ExactSpelling = true)]
      private static extern FTC_STATUS I2C_GetDeviceNameLocID(uint dwDeviceNameIndex, byte[] lpDeviceNameBuffer, uint dwBufferSize, out uint lpdwLocationID);
      /// <summary>
      /// Returns one ID per device index the library reports, in index order, or an empty array
      /// when none are attached. A failing call throws instead of returning a partial list. The
      /// 50-byte name buffer is reused for each device, and its contents are discarded.
      /// </summary>
      public static uint[] GetAllLocationIds()
      {
         List<uint> locationIds = new List<uint>();

         uint deviceCount;
         FTC_STATUS returnCode = I2C_GetNumDevices(out deviceCount);
         if (returnCode != FTC_STATUS.FTC_SUCCESS)
         {
            throw GetException(returnCode);
         }

         byte[] deviceName = new byte[50];
         uint locationId;
         for (int deviceIndex = 0; deviceIndex < deviceCount; deviceIndex++)
         {
            returnCode = I2C_GetDeviceNameLocID((uint)deviceIndex, deviceName, (uint)deviceName.Length, out locationId);
            if (returnCode != FTC_STATUS.FTC_SUCCESS)
            {
               throw GetException(returnCode);
            }

            locationIds.Add(locationId);
         }

         return locationIds.ToArray();
      }

      public FtdiI2CDevice(uint locationId)
      {
         this.locationId = locationId;
      }

      public uint LocationID
      {
         get
         {
            return this.locationId;
         }
      }

      /// <summary>
      /// True only after open, init and mode setting have all succeeded, and cleared only after a
      /// successful native close.
      /// </summary>
      bool isOpen = false;
      public bool IsOpen
      {
         get
         {
            return this.isOpen;
         }
      }

      /// <summary>
      /// The native handle from I2C_OpenEx, meaningful only while isOpen is true.
      /// </summary>
      IntPtr ftcHandle;
      public void Open()
      {
         // Calling Open on a device that is already open does nothing.
         if (!this.isOpen)
         {
            // Before attempting to open the device, we check if it has appeared
            // in the device list.
            byte[] deviceName = new byte[50];
            bool deviceInList = FindDeviceInList(this.locationId, deviceName);
            if (!deviceInList)
            {
               throw new LocationIdException();
            }

            // Opening by both name and location ID relies on the name FindDeviceInList left in the
            // buffer.
            FTC_STATUS returnCode = I2C_OpenEx(deviceName, this.locationId, out this.ftcHandle);
            if (returnCode != FTC_STATUS.FTC_SUCCESS)
            {
               throw GetException(returnCode);
            }

            // Initialize the device
            returnCode = I2C_InitDevice(this.ftcHandle, 59);
            // A failed init closes the handle before throwing, so no handle stays open while
            // isOpen is false.
            if (returnCode != FTC_STATUS.FTC_SUCCESS)
            {
               I2C_Close(this.ftcHandle);
               throw GetException(returnCode);
            }

            // The mode is set after InitDevice. An open handle that fails here is closed before
            // the exception is thrown, and isOpen stays false.
            returnCode = I2C_SetMode(this.ftcHandle, CommsMode.FAST_MODE);
            if (returnCode != FTC_STATUS.FTC_SUCCESS)
            {
               I2C_Close(this.ftcHandle);
               throw GetException(returnCode);
            }

            this.isOpen = true;
         }
      }

      /// <summary>
      /// Writes each device's name into deviceName in turn and stops at the first matching location
      /// ID, so on true the buffer holds that device's name. Any failing listing call throws rather
      /// than returning false.
      /// </summary>
      private static bool FindDeviceInList(uint locationId, byte[] deviceName)
      {
         bool deviceFound = false;

         uint deviceCount;
         FTC_STATUS returnCode = I2C_GetNumDevices(out deviceCount);
         if (returnCode != FTC_STATUS.FTC_SUCCESS)
         {
            throw GetException(returnCode);
         }

         uint deviceLocationId;
         for (int deviceIndex = 0; deviceIndex < deviceCount; deviceIndex++)
         {
            returnCode = I2C_GetDeviceNameLocID((uint)deviceIndex, deviceName, (uint)deviceName.Length, out deviceLocationId);
            if (returnCode != FTC_STATUS.FTC_SUCCESS)
            {
               throw GetException(returnCode);
            }

            if (deviceLocationId == locationId)
            {
               deviceFound = true;
               break;
            }
         }

         return deviceFound;
      }

      /// <summary>
      /// Builds the exception for a status code but does not throw it; callers throw whatever it
      /// returns. Any exception raised while building it is returned in its place.
      /// </summary>
      private static Exception GetException(FTC_STATUS returnCode)
      {
         try
         {
             byte[] lpErrorMessageBuffer = new byte[0x64];
             if (I2C_GetErrorCodeString(Encoding.ASCII.GetBytes("LocalizedStrings.Culture.TwoLetterISOLanguageName".ToUpperInvariant()), returnCode,
                                        lpErrorMessageBuffer, (uint)lpErrorMessageBuffer.Length) == FTC_STATUS.FTC_SUCCESS)
            {
               // The fixed 100-byte buffer is decoded in full, and NULs and whitespace are then
               // trimmed from both ends of the message.
               string errorString = Encoding.ASCII.GetString(lpErrorMessageBuffer).Trim("\0\t\n\r ".ToCharArray());
               switch (returnCode)
               {
                   case FTC_STATUS.FTC_CONTROL_ACKNOWLEDGE_TIMEOUT:
                   case FTC_STATUS.FTC_DATA_ACKNOWLEDGE_TIMEOUT:
                     // Both acknowledge timeouts map to the same type, with the library's message
                     // attached.
                     return new MissingAckException(errorString);
                  case FTC_STATUS.FTC_INVALID_LOCATION_ID:
                     return new LocationIdException(errorString);
                  case FTC_STATUS.FTC_DEVICE_NOT_FOUND:
                     return new LORVATIA.Device.DeviceNotFoundException(errorString);
                  case FTC_STATUS.FTC_IO_ERROR:
                     return new IOException(errorString);
                  default:
                     // Any other status with a message becomes IOException, the same as
                     // FTC_IO_ERROR.
                     return new IOException(errorString);
               }
            }
            else
            {
               switch (returnCode)
               {
                   case FTC_STATUS.FTC_CONTROL_ACKNOWLEDGE_TIMEOUT:
                   case FTC_STATUS.FTC_DATA_ACKNOWLEDGE_TIMEOUT:
                     return new MissingAckException();
                  case FTC_STATUS.FTC_INVALID_LOCATION_ID:
                     return new LocationIdException();
                  case FTC_STATUS.FTC_DEVICE_NOT_FOUND:
                     return new LORVATIA.Device.DeviceNotFoundException();
                  case FTC_STATUS.FTC_IO_ERROR:
                     return new IOException();
                  default:
                     // Without a library message, an unrecognised code keeps its enum name and
                     // number in StatusCodeException.
                     return new StatusCodeException(returnCode.ToString(), (uint)returnCode);
               }
            }
         }
         catch (Exception ex)
         {
            return ex;
         }
      }

      /// <summary>
      /// The control bytes go out first, with their length sent as the control count, so
      /// controlData must not be null. The result is a new buffer of exactly readLength bytes
      /// filled by the native read.
      /// </summary>
      public byte[] Read(byte[] controlData, bool controlAck, int controlTimeout, ReadType readType, int readLength)
      {
         if (!this.isOpen)
         {
            throw new InvalidOperationException("LORVATIA.LocalizedStrings.I2C_FtdiI2CDevice_DeviceNotOpenException");
         }

         byte[] readData = new byte[readLength];

         FTC_STATUS returnCode = I2C_Read(this.ftcHandle, controlData, (uint)controlData.Length, controlAck, (uint)controlTimeout, readType, readData, (uint)readData.Length);
         if (returnCode != FTC_STATUS.FTC_SUCCESS)
         {
            throw GetException(returnCode);
         }

         return readData;
      }

      /// <summary>
      /// The page descriptor is sent by reference on every write, not only page writes. The data
      /// length is sent as the byte count, so data must not be null.
      /// </summary>
      public void Write(byte[] controlData, bool controlDataAck, int controlDataTimeout, bool stopAfterControlData, WriteType writeType, byte[] data, bool dataAck, int dataTimeout, int pageCount, int pageSize)
      {
         if (!this.isOpen)
         {
            throw new InvalidOperationException("LORVATIA.LocalizedStrings.I2C_FtdiI2CDevice_DeviceNotOpenException");
         }

         FTC_PAGE_WRITE_DATA pageData;
         pageData.dwNumBytesPerPage = (uint)pageSize;
         pageData.dwNumPages = (uint)pageCount;

         FTC_STATUS returnCode = I2C_Write(this.ftcHandle, controlData, (uint)controlData.Length, controlDataAck, (uint)controlDataTimeout, stopAfterControlData, writeType, data, (uint)data.Length, dataAck, (uint)dataTimeout, ref pageData);
         if (returnCode != FTC_STATUS.FTC_SUCCESS)
         {
            throw GetException(returnCode);
         }
      }

      /// <summary>
      /// If the native close fails, the exception is thrown before isOpen is cleared, so the device
      /// still reports open.
      /// </summary>
      public void Close()
      {
         if (this.isOpen)
         {
            FTC_STATUS returnCode = I2C_Close(this.ftcHandle);
            if (returnCode != FTC_STATUS.FTC_SUCCESS)
            {
               throw GetException(returnCode);
            }
            this.isOpen = false;
         }
      }

      public void Dispose()
      {
         this.Close();
      }

      /// <summary>
      /// Each value is a single bit; Open passes only FAST_MODE.
      /// </summary>
      [Flags]
      private enum CommsMode : uint
      {
         STANDARD_MODE = 1,
         FAST_MODE = 2,
         STRETCH_DATA_MODE = 4
      }

      /// <summary>
      /// The numeric values must equal the native status codes. The members after
      /// FTC_FAILED_TO_COMPLETE_COMMAND count up from 20, so FTC_INVALID_LOCATION_ID is 26, and no
      /// member has a value from 6 to 19.
      /// </summary>
      public enum FTC_STATUS : uint
      {
         FTC_SUCCESS = 0,
         FTC_INVALID_HANDLE,
         FTC_DEVICE_NOT_FOUND,
         FTC_DEVICE_NOT_OPENED,
         FTC_IO_ERROR,
         FTC_INSUFFICIENT_RESOURCES,
         FTC_FAILED_TO_COMPLETE_COMMAND = 20, //0x00000014
         FTC_FAILED_TO_SYNCHRONIZE_DEVICE_MPSSE,
         FTC_INVALID_DEVICE_NAME_INDEX,
         FTC_NULL_DEVICE_NAME_BUFFER_POINTER,
         FTC_DEVICE_NAME_BUFFER_TOO_SMALL,
         FTC_INVALID_DEVICE_NAME,
         FTC_INVALID_LOCATION_ID,
         FTC_DEVICE_IN_USE,
         FTC_TOO_MANY_DEVICES,
         FTC_EXTERNAL_DEVICE_NOT_FOUND,
         FTC_INVALID_CLOCK_DIVISOR,
         FTC_NULL_CONTROL_DATA_BUFFER_POINTER,
         FTC_INVALID_NUMBER_CONTROL_BYTES,
         FTC_CONTROL_ACKNOWLEDGE_TIMEOUT,
         FTC_NULL_WRITE_DATA_BUFFER_POINTER,
         FTC_INVALID_NUMBER_DATA_BYTES_WRITE,
         FTC_DATA_ACKNOWLEDGE_TIMEOUT,
         FTC_INVALID_WRITE_TYPE,
         FTC_NUMBER_BYTES_TOO_SMALL_PAGE_WRITE,
         FTC_NULL_PAGE_WRITE_BUFFER_POINTER,
         FTC_NULL_READ_DATA_BUFFER_POINTER,
         FTC_INVALID_NUMBER_DATA_BYTES_READ,
         FTC_INVALID_READ_TYPE,
         FTC_INVALID_COMMS_MODE,
         FTC_NULL_DLL_VERSION_BUFFER_POINTER,
         FTC_DLL_VERSION_BUFFER_TOO_SMALL,
         FTC_NULL_LANGUAGE_CODE_BUFFER_POINTER,
         FTC_NULL_ERROR_MESSAGE_BUFFER_POINTER,
         FTC_ERROR_MESSAGE_BUFFER_TOO_SMALL,
         FTC_INVALID_LANGUAGE_CODE,
         FTC_INVALID_STATUS_CODE
      }

      public enum ReadType : uint
      {
         BYTE_READ_TYPE = 1,
         BLOCK_READ_TYPE = 2
      }

      /// <summary>
      /// Field order is the marshalled order, so page count must stay before bytes per page.
      /// </summary>
      [StructLayout(LayoutKind.Sequential)]
      private struct FTC_PAGE_WRITE_DATA
      {
         public uint dwNumPages;
         public uint dwNumBytesPerPage;
      }

      /// <summary>
      /// Passed unchanged to the native write as the data write type.
      /// </summary>
      public enum WriteType : uint
      {
         NO_WRITE_TYPE = 0,
         BYTE_WRITE_TYPE = 1,
         PAGE_WRITE_TYPE = 2
      }
   }

   /// <summary>
   /// Thrown by Open when the location ID is not in the device list, and built by GetException for
   /// FTC_INVALID_LOCATION_ID.
   /// </summary>
   public class LocationIdException : Exception
   {
      public LocationIdException() : this(string.Empty) { }

      public LocationIdException(string message)
         : base(string.Format("LORVATIA.LocalizedStrings.I2C_LocationIdException_Message", message)) { }
   }

   /// <summary>
   /// Built by GetException for either the control or the data acknowledge timeout.
   /// </summary>
   public class MissingAckException : Exception
   {
      public MissingAckException() : this(string.Empty) { }

      public MissingAckException(string message)
         : base(string.Format("LORVATIA.LocalizedStrings.I2C_MissingAckException_Message", message)) { }
   }

   /// <summary>
   /// Built for status codes with no dedicated type when the library supplies no message, with the
   /// enum name and numeric code as format arguments.
   /// </summary>
   public class StatusCodeException : Exception
   {
      public StatusCodeException(string enumText, uint statusCode)
         : base(string.Format("LORVATIA.LocalizedStrings.I2C_StatusCodeException_Message", enumText, statusCode)) { }
   }
}
