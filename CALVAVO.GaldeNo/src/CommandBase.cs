/*
 * Shared framing for every device command. A derived type passes its command ID, expected reply
 * data size and success-code handling to the constructor. It builds its payload in CreateCommand
 * and passes it to SetTXFrame, which writes header, payload and checksum into TXBuffer. SetRXFrame
 * copies a reply and checks, in order, size, checksum, start byte, address, command ID, length
 * field and optionally the success code. Only then does it let the derived ProcessResponsePayload
 * read the data. A new SetTXFrame discards the previous reply state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CALVAVO.Common;

namespace CALVAVO.GaldeNo
{
    public abstract class CommandBase
    {
        #region Namespace Constants
        // These constants are available to all inheritors and the outside world
        public static readonly uint MAXIMUM_TX_BUFFER_SIZE = 1500; //was 128, Maximum bus frame size is 64. The backup flash data is 574.
        public static readonly uint MAXIMUM_RX_BUFFER_SIZE = 1500; //was 128, Maximum bus frame size is 64. The backup flash data is 574.

        public static readonly byte GALDENO_FRAME_SOH = Convert.ToByte('\xF4');
        public static readonly byte GALDENO_FRAME_ACK = Convert.ToByte('\x06');
        #endregion

        // Provided by derived type context
        #region Constants and Configuration
        private readonly byte _CommandID;

        /// <summary>
        /// The constructor replaces this initial list with its argument, which may be null; null
        /// means no failing success code is exempted.
        /// </summary>
        private readonly List<SuccessCodeType> _SuccessCodeExemptions = new List<SuccessCodeType>();

        public enum SuccessCodeOption
        {
            INCLUDED,
            EXCLUDED
        }

        /// <summary>
        /// Counts every byte between the length field and the checksum, including the 2-byte
        /// success code when INCLUDED. For example, a success code plus a 4-byte and a 1-byte value
        /// expects 7.
        /// </summary>
        private readonly ushort _RXExpectedDataSize;
        private readonly SuccessCodeOption _SuccessCodeOption;
        #endregion

        #region Variables

        // TX specific
        private uint _TXBufferSize;
        private byte[] _TXBuffer = new byte[MAXIMUM_TX_BUFFER_SIZE];  // set in CreateTXFrame()
        // RX specific
        private uint _RXBufferSize;
        private byte[] _RXBuffer = new byte[MAXIMUM_RX_BUFFER_SIZE];
        private SuccessCode _SuccessCode = new SuccessCode();

        ushort _TXDataSize;
        ushort _RXDataSize;
        byte _TXAddress;
        #endregion

        #region Constructor
        protected CommandBase(byte commandID, ushort rxExpectedDataSize,
                     SuccessCodeOption successCodeOption, List<SuccessCodeType> successCodeExemptions = null)
        {
            _CommandID = commandID;
            _RXExpectedDataSize = rxExpectedDataSize;
            _SuccessCodeOption = successCodeOption;
            _SuccessCodeExemptions = successCodeExemptions;
        }

        /// <summary>
        /// The reply starts with a success code that must be SUCCESS.
        /// </summary>
        protected CommandBase(byte commandID, ushort rxExpectedDataSize)
            : this(commandID, rxExpectedDataSize, SuccessCodeOption.INCLUDED)
        {
        }
        #endregion
        /// <summary>
        /// Adds the first byteCount bytes into a 16-bit sum that wraps on overflow, then inverts
        /// every bit. For example, five bytes summing to 0x0100 give 0xFEFF, which SetTXFrame
        /// stores as 0xFF then 0xFE.
        /// </summary>
        protected ushort ComputeChecksum(byte[] buffer, uint byteCount)
        {
            if (buffer == null)
            {
                throw new System.ArgumentNullException("buffer");
            }
            if (byteCount < 5) // SOH, ADDRESS, COMMAND, LEN LSB, LEN MSB are minimum size
            {
                throw new ArgumentOutOfRangeException("byteCount");
            }

            ushort checkSum = 0;

            for (uint index = 0; index < byteCount; index++)
            {
                checkSum += buffer[index];
            }

            checkSum = (ushort)~(checkSum);
            return checkSum;
        }

        /// <summary>
        /// Builds a request that carries no data.
        /// </summary>
        protected void SetTXFrame(byte txAddress)
        {
            SetTXFrame(txAddress, null, 0);
        }

        protected void SetTXFrame(byte txAddress, byte[] txDataBytes, ushort txDataSize)
        {
            // Frame overhead is 7 bytes (SOH, address, ID, two length bytes, two checksum bytes),
            // so the payload may be at most 1493 bytes.
            if ((txDataSize + 7) > MAXIMUM_TX_BUFFER_SIZE)
            {
                throw new System.ArgumentOutOfRangeException("txDataSize");
            }

            if (txDataSize > 0 && txDataBytes == null)
            {
                throw new System.ArgumentNullException("txDataBytes");
            }

            // <SOH><ADDR><CMDID><LEN><LEN><DATA[]><CHKSUM><CHKSUM>
            //   1    1     1     1     1    DSIZE    2

            _RXBufferSize = 0;

            // Clearing the reply sizes here makes IsResponseLoaded false, so a reply to an earlier
            // send is not mistaken for the answer to this one.
            _RXDataSize = 0;

            _TXDataSize = txDataSize;

            _TXAddress = txAddress;

            _TXBufferSize = Convert.ToUInt16(7 + txDataSize);


            _TXBuffer[0] = CommandBase.GALDENO_FRAME_SOH;
            _TXBuffer[1] = _TXAddress;
            _TXBuffer[2] = _CommandID;
            // The length goes out low byte first: a 38-byte payload gives 38 then 0, and 300 gives
            // 44 then 1.
            _TXBuffer[3] = Convert.ToByte(_TXDataSize % 256);
            _TXBuffer[4] = Convert.ToByte(_TXDataSize / 256);

            for (ushort index = 0; index < _TXDataSize; index++)
            {
                _TXBuffer[5 + index] = txDataBytes[index];
            }

            ushort checkSum;

            checkSum = ComputeChecksum(_TXBuffer, _TXBufferSize - 2);

            _TXBuffer[_TXBufferSize - 2] = Convert.ToByte(checkSum % 256);
            _TXBuffer[_TXBufferSize - 1] = Convert.ToByte(checkSum / 256);
        }


        /// <summary>
        /// Returns the first failed check as a ResultCode, or the payload parser's result when
        /// every check passes. A null buffer or more than 1500 bytes throws instead. A frame of the
        /// wrong total length reports a size error before its checksum is examined.
        /// </summary>
        public ResultCode SetRXFrame(byte[] rxBuffer, ushort rxBufferSize)
        {
            // Take a copy of the input RX buffer
            if (rxBuffer == null)
            {
                throw new System.ArgumentNullException("rxBufferSize");
            }

            if (rxBufferSize > MAXIMUM_RX_BUFFER_SIZE)
            {
                throw new Exception("RX buffer overflow");
            }

            // Set before any check, so RXBufferSize, RXBuffer and IsResponseLoaded reflect the
            // received bytes even when this method returns an error code.
            _RXBufferSize = rxBufferSize;

            for (ushort index = 0; index < _RXBufferSize; index++)
            {
                _RXBuffer[index] = rxBuffer[index];
            }

            // The whole frame must be exactly 7 bytes longer than the expected data size; with an
            // expected size of 2, only a 9-byte frame passes both checks.
            if (_RXBufferSize < 7 + _RXExpectedDataSize)
            {
                return ResultCode.COMMAND_RESPONSE_UNDERSIZE;
            }

            if (_RXBufferSize > 7 + _RXExpectedDataSize)
            {
                return ResultCode.COMMAND_RESPONSE_OVERSIZE;
            }

            // Compute and match LRC.
            ushort cs = ComputeChecksum(_RXBuffer, Convert.ToUInt32(RXBufferSize - 2));

            if (_RXBuffer[_RXBufferSize - 2] != Convert.ToByte(cs % 256))
            {
                return ResultCode.COMMAND_RESPONSE_CHECKSUM_INVALID_LOW_BYTE;
            }

            if (_RXBuffer[_RXBufferSize - 1] != Convert.ToByte(cs / 256))
            {
                return ResultCode.COMMAND_RESPONSE_CHECKSUM_INVALID_HIGH_BYTE;
            }

            // RX Buffer Layout:
            // <SOH><ADDR><CMDID><LEN><LEN><SC><DATA[]><CHKSUM><CHKSUM>
            //   1    1     1     1     1    2 DSIZE    2
            BinaryReader rxByteReader = new BinaryReader(new MemoryStream(_RXBuffer, 0, Convert.ToInt32(_RXBufferSize)));
            // SOH
            if (rxByteReader.ReadByte() != CommandBase.GALDENO_FRAME_SOH)
            {
                return ResultCode.COMMAND_RESPONSE_SOH_INVALID;
            }
            // 
            byte rxAddressTX = rxByteReader.ReadByte();
            // Replies to the CommandPNG command skip the address check, so any responding address
            // is accepted for it; every other command must echo the address it was sent to.
            if (_CommandID != CommandPNG.COMMAND_ID)
            {
                if (rxAddressTX != _TXAddress)
                {
                    return ResultCode.COMMAND_RESPONSE_DEVICE_ADDRESS_MISMATCH;
                }
            }
            if (rxByteReader.ReadByte() != _CommandID)
            {
                return ResultCode.COMMAND_RESPONSE_COMMAND_ID_MISMATCH;
            }
            // The length field must also equal the expected size, so a frame of the right total
            // length with a wrong length field still fails.
            _RXDataSize = rxByteReader.ReadUInt16();
            if (_RXDataSize < _RXExpectedDataSize)
            {
                return ResultCode.COMMAND_RESPONSE_DATA_UNDERSIZE;
            }
            if (_RXDataSize > _RXExpectedDataSize)
            {
                return ResultCode.COMMAND_RESPONSE_DATA_OVERSIZE;
            }
            if (_SuccessCodeOption == SuccessCodeOption.INCLUDED)
            {
                _SuccessCode = new SuccessCode(rxByteReader.ReadUInt16());
                if (_SuccessCode.Type != SuccessCodeType.SUCCESS)
                {
                    // An exempted failure code is still parsed as a normal reply, and the code
                    // stays available through SuccessCode. A non-exempted failure stops before
                    // ProcessResponsePayload, leaving the derived response fields as they were.
                    if (_SuccessCodeExemptions != null)
                    {
                        foreach (var item in _SuccessCodeExemptions)
                        {
                            if (_SuccessCode.Type == item)
                            {
                                return ProcessResponsePayload(rxByteReader);

                            }
                        }
                    }
                    return ResultCode.COMMAND_RESPONSE_SUCCESS_CODE_ERROR;
                }
            }
            return ProcessResponsePayload(rxByteReader);
        }
        #region Namespace Methods
        /// <summary>
        /// Called with the reader just past the success code, or past the length field when
        /// EXCLUDED. The trailing checksum bytes are still in the stream, so the parser should read
        /// only the expected data.
        /// </summary>
        protected abstract ResultCode ProcessResponsePayload(BinaryReader rxByteReader);
        #endregion

        public abstract void CreateCommand(byte txAddress);
        public abstract string ErrorDetails();

        #region Properties

        public byte CommandID
        {
            get
            {
                return _CommandID;
            }
        }

        public uint TXBufferSize
        {
            get
            {
                return _TXBufferSize;
            }
        }

        public uint RXBufferSize
        {
            get
            {
                return _RXBufferSize;
            }
        }

        /// <summary>
        /// Returns the internal 1500-byte array itself; only the first TXBufferSize bytes form the
        /// frame.
        /// </summary>
        public byte[] TXBuffer
        {
            get
            {
                return _TXBuffer;
            }
        }

        public byte[] RXBuffer
        {
            get
            {
                return _RXBuffer;
            }
        }

        public ushort TXDataSize
        {
            get
            {
                return _TXDataSize;
            }
        }

        public ushort RXDataSize
        {
            get
            {
                return _RXDataSize;
            }
        }

        public ushort RXExpectedDataSize
        {
            get
            {
                return _RXExpectedDataSize;
            }
        }

        public SuccessCode SuccessCode
        {
            get
            {
                return _SuccessCode;
            }
        }

        /// <summary>
        /// 7 bytes is the smallest possible frame. This becomes true once SetRXFrame has stored a
        /// buffer of at least that length, whether or not it passed validation.
        /// </summary>
        public bool IsResponseLoaded
        {
            get
            {
                return (_RXBufferSize >= 7);
            }
        }
        #endregion


    }
}
