using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using LORVATIA.Device;
using LORVATIA.Utilities;

namespace LORVATIA.Comm
{
	/// <summary>
	/// Transmits request packets to and receives response packets from the device.
	/// </summary>
	public class MessageCollector : IDisposable
	{
		#region Fields

		/// <summary>
		/// Milliseconds SendRequest waits for each ack byte. PACKET_TIMEOUT_PERIOD below bounds
		/// each byte once a packet has started, and also the two hex digits of a checksum or error
		/// code.
		/// </summary>
		private const int ACK_TIMEOUT_PERIOD = 1000;
		private const int PACKET_TIMEOUT_PERIOD = 500;
		/// <summary>
		/// SendRequest checks the count after every pass, so the third nack throws instead of
		/// resending; a request is written at most three times.
		/// </summary>
		private const int MAX_NACKS = 3;
		private const char ACK_CHAR = '+';
		private const char NACK_CHAR = '-';
		private const char START_OF_PACKET = '$';
		private const char END_OF_PACKET = '#';
		/// <summary>
		/// Inside packet data this character goes before a literal '$' or '#' so that they are not
		/// read as packet delimiters.
		/// </summary>
		private const char ESCAPE = '\\';

		private FtdiSerialPort port;
		private bool _isBusy;
		/// <summary>
		/// FIFO of callers waiting for the port. Only the entry at the head may talk to the device,
		/// and each HandleMessage call adds exactly one entry and removes exactly one.
		/// </summary>
		private Queue<AutoResetEvent> waitingRequests;
		/// <summary>
		/// Set when SendRequest reads '$' in place of the ack, so that ReceiveResponse does not go
		/// on hunting for a start byte that has already been consumed.
		/// </summary>
		private bool packetStarted;
		private object _isBusyLock = new object();

		#endregion Fields

		#region Properties

		/// <summary>
		/// Gets a value indicating if the port is current open.
		/// </summary>
		public bool IsPortOpen
		{
			get
			{
				// Locks the port object itself, the same lock that OpenPort and ClosePort take, so
				// the open state is not read halfway through an open or close.
				lock (port)
				{
					return port.IsOpen;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating if the collector is busy waiting for a response to a request.
		/// </summary>
		public bool IsBusy
		{
			get
			{
				lock (_isBusyLock)
				{
					return _isBusy;
				}
			}
			private set
			{
				lock (_isBusyLock)
				{
					_isBusy = value;
				}
			}
		}

		#endregion Properties

		#region Events

		/// <summary>
		/// Fired when a response packet is successfully received to a request.
		/// </summary>
		/// <remarks>
		/// Note: The event is fired in a background thread on a write.  You must use
		/// Invoke to execute any UI methods in the event handler.
		/// </remarks>
		public event EventHandler<FlexibleEventArgs<Response>> ResponseReceived;

		/// <summary>
		/// Fired when the port is opened.
		/// </summary>
		public event EventHandler PortOpened;

		/// <summary>
		/// Fired when the port is closed.
		/// </summary>
		public event EventHandler PortClosed;

		#endregion Events

		#region Methods

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="port">The port that will be used to all device communication.</param>
		public MessageCollector(FtdiSerialPort port)
		{
			waitingRequests = new Queue<AutoResetEvent>();
			this.port = port;
		}

		/// <summary>
		/// Opens the port.
		/// </summary>
		public void OpenPort()
		{
			lock (port)
			{
				if (!port.IsOpen)
				{
					port.Open();

					if (PortOpened != null)
					{
						PortOpened(this, EventArgs.Empty);
					}
				}
			}
		}

		/// <summary>
		/// Closes the port.
		/// </summary>
		public void ClosePort()
		{
			lock (port)
			{
				if (this.IsPortOpen)
				{
					try
					{
						port.Close();
					}
					catch (Exception)
					{ }

					if (PortClosed != null)
					{
						PortClosed(this, null);
					}
				}
			}
		}

		/// <summary>
		/// Transmits the request, and returns the response.
		/// </summary>
		/// <param name="request">The request to be made to the device,</param>
		/// <returns>The response packet from the device.</returns>
		public T HandleMessage<T>(Request<T> request)
			where T : Response
		{
			try
			{
				// The new event is queued, and then the head entry, not the new one, is signalled.
				// Only the front caller proceeds; a later caller stays blocked until the finally
				// block of the caller ahead of it signals it.
				AutoResetEvent wait = new AutoResetEvent(false);
				lock (waitingRequests)
				{
					waitingRequests.Enqueue(wait);
					waitingRequests.Peek().Set();
				}

				WaitHandle.WaitAny(new WaitHandle[] { wait });

				// The port may have closed while this caller was waiting in the queue.
				if (!this.IsPortOpen)
				{
					throw new DisconnectedException();
				}
				this.IsBusy = true;
				string responsePacket;
				try
				{
					// Stale input is dropped so that leftover bytes are not taken as this
					// request's ack or response.
					port.DiscardInBuffer();

					SendRequest(PackageRequest(request));

					responsePacket = ReceiveResponse(request.Timeout);
				}
				catch (System.IO.IOException)
				{
					// close the port.
					ClosePort();
					// Only an IOException closes the port and is turned into
					// DisconnectedException; other exceptions reach the caller with the port left
					// open.
					throw new DisconnectedException();
				}

				return UnpackageResponse(request, responsePacket);
			}
			finally
			{
				// Runs on every path, including throws, so this caller's entry, which is the head,
				// is always removed and the next waiter is woken.
				this.IsBusy = false;
				lock (waitingRequests)
				{
					waitingRequests.Dequeue();
					if (waitingRequests.Count > 0)
					{
						waitingRequests.Peek().Set();
					}
				}
			}
		}

		/// <summary>
		/// Transmits the request packet to the device.
		/// </summary>
		/// <param name="request">The request to be sent.</param>
		private void SendRequest(string request)
		{
			bool sendRequest = false;
			int nacks = 0;
			do
			{
				port.Write(request);
				DateTime sent = DateTime.Now;
				byte ackOrNack;
				// Wait for an ack, nack, or for the ack timeout period.
				while (DateTime.Now.Subtract(sent).TotalMilliseconds < ACK_TIMEOUT_PERIOD)
				{
					if (!this.IsPortOpen)
					{
						throw new DisconnectedException();
					}

					ackOrNack = 0;

					try
					{
						// Set before each byte because ReceiveResponse and ReadHexByte change the
						// same port timeout.
						port.ReadTimeout = ACK_TIMEOUT_PERIOD;
						ackOrNack = port.ReadByte();
					}
					catch (System.TimeoutException)
					{
						// A timeout ends the send as MissingAckException; only a nack leads to a
						// resend.
						throw new MissingAckException();
					}

					if (ACK_CHAR == ackOrNack)
					{
						sendRequest = false;
						break;
					}
					if (START_OF_PACKET == ackOrNack)
					{
						// This is OK to get when the initial Ack is missed.
						packetStarted = true;
						sendRequest = false;
						break;
					}
					if (NACK_CHAR == ackOrNack)
					{
						try
						{
							// A nack carries a two-hex-digit error code. It is read and discarded,
							// and a timeout or bad digits there still count as a nack.
							ReadHexByte();
						}
						catch (System.TimeoutException)
						{ }
						catch (FormatException)
						{ }
						nacks++;
						sendRequest = true;
						break;
					}
				}
				if (nacks >= MAX_NACKS)
				{
					throw new TooManyNacksException();
				}
			} while (sendRequest);
		}

		/// <summary>
		/// Converts a request object into a packet that can be sent to the device.
		/// </summary>
		/// <param name="message">The request to convert into a packet.</param>
		/// <returns>A string that is the packet that will be sent to the device.</returns>
		private static string PackageRequest(Request message)
		{
			// Escape special characters in the request string.
			string messageData = message.ToString().Replace(START_OF_PACKET.ToString(), ESCAPE.ToString() + START_OF_PACKET.ToString()).Replace(END_OF_PACKET.ToString(), ESCAPE.ToString() + END_OF_PACKET.ToString());
			// The checksum covers the escaped payload, e.g. "AB" gives 0x41 + 0x42 = 131 = 0x83,
			// so the packet is "$AB#83".
			int checksum = Checksum(messageData);
			// The checksum is written as two lowercase hex digits, zero-padded, e.g. 5 becomes
			// "05".
			return string.Format("{0}{1}{2}{3:x2}", START_OF_PACKET, messageData, END_OF_PACKET, checksum);
		}

		/// <summary>
		/// Waits for a packet to be received from the device.
		/// </summary>
		/// <param name="timeout">The timeout to use for reading in response chars.</param>
		/// <returns>A string containing the response packet received.</returns>
		private string ReceiveResponse(int timeout)
		{
			StringBuilder response = new StringBuilder();
			bool done = false;
			while (!done)
			{
				if (!this.IsPortOpen)
				{
					throw new DisconnectedException();
				}
				// The wait for the first byte uses the request's timeout; each later byte in the
				// packet uses PACKET_TIMEOUT_PERIOD.
				port.ReadTimeout = timeout;

				try
				{
					// Skipped when SendRequest already consumed the '$'; otherwise any bytes
					// before '$' are thrown away.
					while (!packetStarted)
					{
						char packetStart = (char)port.ReadByte();
						if (START_OF_PACKET == packetStart)
						{
							packetStarted = true;
						}
					}
					// Cleared so that the next response starts by hunting for '$' again.
					packetStarted = false;
				}
				catch (System.TimeoutException)
				{
					throw new MissingResponseException();
				}

				try
				{
					bool packetComplete = false;
					bool escapeNextChar = false;
					response = new StringBuilder();
					while (!packetComplete)
					{
						if (!this.IsPortOpen)
						{
							throw new DisconnectedException();
						}

						port.ReadTimeout = PACKET_TIMEOUT_PERIOD;
						char c = (char)port.ReadByte();
						if (escapeNextChar)
						{
							// Previous char was an escape char, so no more conditional checks.
							escapeNextChar = false;
							response.Append(c);
						}
						else
						{
							switch (c)
							{
								case END_OF_PACKET:
									packetComplete = true;
									break;
								case START_OF_PACKET:
									// New packet, so drop any chars recieved so far.
									response = new StringBuilder();
									break;
								case ESCAPE:
									escapeNextChar = true;
									// The escape is kept in the text because the checksum is
									// computed over the escaped form, as in PackageRequest;
									// UnpackageResponse removes it afterwards.
									response.Append(c);
									break;
								default:
									response.Append(c);
									break;
							}
						}
					}

					if (!this.IsPortOpen)
					{
						throw new DisconnectedException();
					}

					try
					{
						int expectedResponseChecksum = ReadHexByte();
						int checksum = Checksum(response.ToString());
						if (checksum == expectedResponseChecksum)
						{
							// The ack is sent only after the checksum matches. Nack codes are 01
							// for a timeout, 02 for a mismatch and 03 for unparsable checksum
							// digits; after a nack the loop waits for the device to send the
							// packet again.
							port.Write(ACK_CHAR.ToString());
							done = true;
						}
						else
						{
							// Send error code 0x02
							port.Write(string.Format("{0}{1:x2}", NACK_CHAR, (int)NackErrors.IncorrectChecksum));
						}
					}
					catch (FormatException)
					{
						// Send error code 0x03
						port.Write(string.Format("{0}{1:x2}", NACK_CHAR, (int)NackErrors.IllegalChecksum));
					}
				}
				catch (System.TimeoutException)
				{
					// Send error code 0x01
					port.Write(string.Format("{0}{1:x2}", NACK_CHAR, (int)NackErrors.PacketTimeout));
				}

			}
			return response.ToString();
		}

		/// <summary>
		/// Reads a single byte of data from the port.
		/// </summary>
		/// <returns>The read byte.</returns>
		private byte ReadHexByte()
		{
			byte[] data = new byte[2];

			port.ReadTimeout = PACKET_TIMEOUT_PERIOD;
			// Reads two ASCII hex digits, e.g. "3f" parses to 63.
			int count = port.Read(data, 0, 2);
			if (count == 1)
			{
				count += port.Read(data, 1, 1);
			}
			if (2 <= count)
			{
				return byte.Parse(new System.Text.ASCIIEncoding().GetString(data), System.Globalization.NumberStyles.HexNumber);
			}
			else
			{
				throw new System.TimeoutException();
			}
		}

		/// <summary>
		/// Converts a received packet into a response object.
		/// </summary>
		/// <param name="request">The corresponding request used to map the response as.</param>
		/// <param name="response">The packet received from the device.</param>
		/// <returns>A new response object.</returns>
		private static T UnpackageResponse<T>(Request<T> request, string response)
			where T : Response
		{
			// Strip escaped chars
			// NOTE: There don't appear to be any responses that need this, but keeping it a request-type specific
			// thing may cause issues in the future if certain characters need to be in a response value.
			return request.GetResponse(response.Replace(ESCAPE.ToString() + START_OF_PACKET.ToString(), START_OF_PACKET.ToString()).Replace(ESCAPE.ToString() + END_OF_PACKET.ToString(), END_OF_PACKET.ToString()));
		}

		/// <summary>
		/// Fires the ResponseReceived event with the received response value.
		/// </summary>
		/// <param name="state">The obejct containing the response as its state parameter.</param>
		private void FireResponseReceived(object state)
		{
			if (ResponseReceived != null)
			{
				ResponseReceived(this, new FlexibleEventArgs<Response>((Response)state));
			}
		}

		/// <summary>
		/// Calculates the checksum value over the specified data.
		/// </summary>
		/// <param name="packetData">The data to calculate the checksum of.</param>
		/// <returns>The checksum value.</returns>
		private static int Checksum(string packetData)
		{
			int checksum = 0;
			foreach (char c in packetData.ToCharArray())
			{
				// The sum is kept modulo 256, e.g. chars totalling 300 give 44.
				checksum = (checksum + c) % 256;
			}
			return checksum;
		}
		
		#endregion Methods

		#region IDisposable Members

		/// <summary>
		/// Releases the MessageCollector resources.
		/// </summary>
		/// <remarks>
		/// Closes the connection to the device if it is open.
		/// </remarks>
		public void Dispose()
		{
			this.ClosePort();
		}

		#endregion IDisposable Members
	}
}
