/*
 * Keeps a fixed ring of 1000 preallocated entries that record port events and the bytes sent and
 * received on a port. Every logging call picks slot TotalEntries modulo 1000, resets that slot,
 * fills it and only then advances the count. Once more than 1000 events have been logged, each new
 * event overwrites the oldest one. Each entry owns two Data objects whose 256-byte arrays are
 * reused rather than reallocated. Reset clears every slot and the count, and AvailableEntries
 * tells how many slots hold logged events.
 */
using System;

namespace CALVAVO.GaldeNo 
{

	public class Log
	{
		public static readonly uint MAXIMUM_LOG_ENTRIES = 1000;
		public static readonly uint MAXIMUM_LOG_ENTRY_BUFFER_SIZE = 256;

		public enum EntryType
		{
			INVALID = 0,
			PORT_ERROR,
			PORT_OPENED,
			PORT_CLOSED,
			PORT_DATA,
			DATA
		};

		public class Data
		{
			private uint _BufferSize;
			/// <summary>
			/// The array is allocated once at full capacity; BufferSize, not the array length,
			/// marks how many leading bytes are valid.
			/// </summary>
			private byte[] _Buffer = new byte[MAXIMUM_LOG_ENTRY_BUFFER_SIZE];

			public Data()
			{
				/* nothing to do */
			}
			public void Reset()
			{
				_BufferSize = 0;
				for (uint byteIndex = 0; byteIndex < MAXIMUM_LOG_ENTRY_BUFFER_SIZE; byteIndex++)
				{
					_Buffer[byteIndex] = 0;
				}
			}
			/// <summary>
			/// Copies dataSize bytes, starting at dataOffset, into the front of the buffer. Bytes
			/// beyond dataSize keep their old contents, so LogPortData resets the entry before
			/// calling this. A size over 256 throws before anything is copied, and a size of zero
			/// only sets BufferSize to 0.
			/// </summary>
			public void SetData(byte[] dataBuffer, uint dataOffset, uint dataSize)
			{
				if (dataBuffer == null)
				{
					throw (new ArgumentNullException("dataBuffer"));
				}
				if (dataSize > CALVAVO.GaldeNo.Log.MAXIMUM_LOG_ENTRY_BUFFER_SIZE)
				{
					throw (new ArgumentOutOfRangeException("dataSize"));
				}
				for (uint byteIndex = 0; byteIndex < dataSize; byteIndex++)
				{
					_Buffer[byteIndex] = dataBuffer[dataOffset + byteIndex];
				}
				_BufferSize = dataSize;
			}
			/// <summary>
			/// Returns the internal array itself, which is always 256 bytes long; read only the
			/// first BufferSize bytes.
			/// </summary>
			public byte[] Buffer
			{
				get
				{
					return(_Buffer);
				}
			}
			public uint BufferSize
			{
				get
				{
					return(_BufferSize);
				}
			}
		};

		public class Entry
		{
			private ResultCode _ResultCode;
			private EntryType _EntryType;
			private readonly Data _TXData = new Data();
			private readonly Data _RXData = new Data();

			public Entry()
			{
				/* nothing to do */
			}
			public void Reset()
			{
				_EntryType = EntryType.INVALID;
				_ResultCode = ResultCode.OK;
				_TXData.Reset();
				_RXData.Reset();
			}
			public Data TXData
			{
				get
				{
					return (_TXData);
				}
			}
			public Data RXData
			{
				get
				{
					return (_RXData);
				}
			}
			public ResultCode ResultCode
			{
				get
				{
					return (_ResultCode);
				}
				set
				{
					_ResultCode = value;
				}
			}
			public EntryType Type
			{
				get
				{
					return (_EntryType);
				}
				set
				{
					_EntryType = value;
				}
			}
		};


		private ulong _TotalEntries = 0;
		private readonly Entry[] _Entries = new Entry[MAXIMUM_LOG_ENTRIES];


		/// <summary>
		/// Every slot is created here once, so the logging calls only reset and refill existing
		/// objects.
		/// </summary>
		public Log()
		{
			for (uint index = 0; index < MAXIMUM_LOG_ENTRIES; index++)
			{
				_Entries[index] = new Entry();
			}
		}
		public void Reset()
		{
			_TotalEntries = 0;
			for (uint index = 0; index < MAXIMUM_LOG_ENTRIES; index++)
			{
				_Entries[index].Reset();
			}
		}
		public void LogPortOpened()
		{
			// Example: after 1005 logged events the next slot is 1005 % 1000 = 5, which replaces
			// the event logged when the count was 5.
			uint index = Convert.ToUInt32((_TotalEntries % Convert.ToUInt64(MAXIMUM_LOG_ENTRIES)));
			CALVAVO.GaldeNo.Log.Entry entry = _Entries[index];
			
			entry.Reset();
			entry.ResultCode = ResultCode.OK;
			entry.Type = EntryType.PORT_OPENED;
			_TotalEntries++;
		}
		public void LogPortClosed()
		{
			uint index = Convert.ToUInt32((_TotalEntries % Convert.ToUInt64(MAXIMUM_LOG_ENTRIES)));
			CALVAVO.GaldeNo.Log.Entry entry = _Entries[index];
			
			entry.Reset();
			entry.ResultCode = ResultCode.OK;
			entry.Type = EntryType.PORT_CLOSED;
			_TotalEntries++;
		}
		public void LogPortError(ResultCode resultCode)
		{
			uint index = Convert.ToUInt32((_TotalEntries % Convert.ToUInt64(MAXIMUM_LOG_ENTRIES)));
			CALVAVO.GaldeNo.Log.Entry entry = _Entries[index];
			
			entry.Reset();
			entry.ResultCode = resultCode;
			entry.Type = EntryType.PORT_ERROR;
			_TotalEntries++;
		}
		public void LogPortData(byte[] txData,
								uint txDataLength,
								byte[] rxData, 
								uint rxDataLength,
								ResultCode resultCode)
		{
			uint index = Convert.ToUInt32((_TotalEntries % Convert.ToUInt64(MAXIMUM_LOG_ENTRIES)));
			CALVAVO.GaldeNo.Log.Entry entry = _Entries[index];
			
			entry.Reset();
			// Only the first 256 bytes of a longer frame are kept. A null buffer throws here; the
			// slot is then left reset but the count is not advanced.
			entry.TXData.SetData(txData, 0, Math.Min(txDataLength, MAXIMUM_LOG_ENTRY_BUFFER_SIZE));
			entry.RXData.SetData(rxData, 0, Math.Min(rxDataLength, MAXIMUM_LOG_ENTRY_BUFFER_SIZE));
			entry.ResultCode = resultCode;
			entry.Type = EntryType.PORT_DATA;
			_TotalEntries++;
		}
		/// <summary>
		/// Counts every event logged since the last Reset, including events whose slots have since
		/// been overwritten.
		/// </summary>
		public ulong TotalEntries
		{
			get
			{
				return (_TotalEntries);
			}
		}
		/// <summary>
		/// Gives the number of slots that hold an event: the count itself until it reaches 1000,
		/// then 1000. For example, this is 12 after 12 events and 1000 after 1005.
		/// </summary>
		public Int32 AvailableEntries
		{
			get
			{
				if (_TotalEntries >= Convert.ToUInt64(MAXIMUM_LOG_ENTRIES))
				{
					return (Convert.ToInt32(MAXIMUM_LOG_ENTRIES));
				}
				else
				{
					return (Convert.ToInt32(_TotalEntries));
				}
			}
		}
	};


}
