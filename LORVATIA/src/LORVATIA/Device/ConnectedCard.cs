/*
 * Serialises every operation on an external NVM chip by locking on the chip object. Before
 * opening, it checks for a card by closing the I2C link, opening a bit-bang connection at the
 * chip's location ID and testing one pin bit. Connect then opens the chip and either formats it or
 * requires it to be formatted already, closing it again if any step fails. Reads, writes and
 * locking are each attempted up to three times, and the third failure is passed to the caller.
 */
using System;
using LORVATIA.I2C;
namespace LORVATIA.Device
{
    public class ConnectedCard : IDisposable
    {
        /// <summary>
        /// This object is also the lock for every member. It is assigned only in the constructor,
        /// so all callers lock the same instance.
        /// </summary>
        private ExternalNvmChip device;

        /// <summary>
        /// Reports whether the chip's link is open, not whether a card is present. Connect uses it
        /// to skip all setup when the link is already open.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                lock (this.device)
                {
                    return this.device.IsOpen;
                }
            }
        }

        public bool IsLocked
        {
            get
            {
                lock (this.device)
                {
                    return this.device.IsLocked;
                }
            }
        }

        public ConnectedCard(uint locationId)
        {
            this.device = new ExternalNvmChip(locationId);
        }
        /// <summary>
        /// Makes up to three detection attempts. An exception counts as a miss, so the method
        /// returns false rather than throwing when every attempt fails or throws.
        /// </summary>
        public bool VerifyXmCard()
        {
            for (int count = 0; count < 3; count++)
            {
                try
                {
                    if (this.CheckForXmCard())
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                    /* The exception was a result of an attempt to communicate with an improper device */
                    /* Just need to try again */
                }
            }


            return false;
        }

        /// <summary>
        /// The I2C link is closed while the bit-bang device is open on the same location ID, and
        /// the finally block reopens it even when detection throws. Only a link that was open on
        /// entry is reopened.
        /// </summary>
        private bool CheckForXmCard()
        {
            lock (this.device)
            {
                bool isDeviceOpen = this.device.IsOpen;

                try
                {
                    if (isDeviceOpen)
                    {
                        this.device.Close();
                    }

                    // The using block disposes the bit-bang device before the finally block
                    // reopens the chip.
                    using(FtdiBitBangDevice ftdiBitBang = new FtdiBitBangDevice(this.device.EepromChip.Connection.LocationID))
                    {
                        ftdiBitBang.Open();
                        byte pinState = ftdiBitBang.GetPinState();
                        // The card counts as present only when bit 4 is set. For example, a pin
                        // state of 0x1F gives 0x1F & 0x10 = 0x10, a match, while 0x0F gives 0, a
                        // miss.
                        return ((pinState & XmProgrammerXmDetectMask) == XmProgrammerXmDetectMask);
                    }               
                }
                finally
                {
                    if (isDeviceOpen)
                    {
                        this.device.Open();
                    }
                }
            }
        }

        /// <summary>
        /// Bit 4 (0x10) of the bit-bang pin state signals that a card is inserted.
        /// </summary>
        public const byte XmProgrammerXmDetectMask = (1 << 4);
        public const byte XmProgrammerCbus = 0xF;

        /// <summary>
        /// Up to three attempts are made. The first two failures are swallowed, and an exception
        /// from the third propagates.
        /// </summary>
        public void Lock()
        {
            lock (this.device)
            {
                try
                {
                    this.device.Lock();
                }
                catch (Exception)
                {
                    try
                    {
                        this.device.Lock();
                    }
                    catch (Exception)
                    {
                        this.device.Lock();
                    }
                }
            }
        }
        /// <summary>
        /// Each retry resends the whole buffer, and a third failure propagates to the caller.
        /// </summary>
        public void WriteConfiguration(byte[] configuration)
        {
            lock (this.device)
            {
                try
                {
                    this.device.WriteConfiguration(configuration);
                }
                catch (Exception)
                {
                    try
                    {
                        this.device.WriteConfiguration(configuration);
                    }
                    catch (Exception)
                    {
                        this.device.WriteConfiguration(configuration);
                    }
                }
            }
        }

        /// <summary>
        /// Each retry reads the configuration afresh, and a third failure propagates to the caller.
        /// </summary>
        public byte[] ReadConfiguration()
        {
            lock (this.device)
            {
                try
                {
                    return this.device.ReadConfiguration();
                }
                catch (Exception)
                {
                    try
                    {
                        return this.device.ReadConfiguration();
                    }
                    catch (Exception)
                    {
                        return this.device.ReadConfiguration();
                    }
                }
            }
        }

        /// <summary>
        /// Closes the link through Disconnect, which does nothing if the link is already closed.
        /// </summary>
        public void Dispose()
        {
            this.Disconnect();
        }

        public void Connect()
        {
            this.Connect(false);
        }

        /// <summary>
        /// If the link is already open, nothing runs, so neither detection nor the format check is
        /// repeated. Otherwise a missing card throws NoCardException before the chip is opened.
        /// With performFormat, any formatting error is wrapped in FormatFailedException; without
        /// it, an unformatted chip throws InvalidPersonalityException.
        /// </summary>
        public void Connect(bool performFormat)
        {
            lock (this.device)
            {
                bool success = false;

                try
                {
                    if (!this.IsConnected)
                    {
                        if (!this.VerifyXmCard())
                        {
                            throw new NoCardException();
                        }
                        this.device.Open();
                        if (performFormat)
                        {
                            try
                            {
                                this.device.Format();
                            }
                            catch (Exception ex)
                            {
                                throw new FormatFailedException(ex);
                            }
                        }
                        else
                        {
                            if (!this.device.CheckIfFormatted())
                            {
                                throw new InvalidPersonalityException();
                            }
                        }
                    }

                    // Reached on both the already-connected path and the newly-opened path. Only
                    // this line keeps the finally block from closing the chip.
                    success = true;
                }
                finally
                {
                    // Any exception above leaves success false, so the chip is closed rather than
                    // left half set up.
                    if (!success)
                    {
                        this.device.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Closes only an open chip, so a second call, or a call before Connect, has no effect.
        /// </summary>
        public void Disconnect()
        {
            lock (this.device)
            {
                if (this.device.IsOpen)
                {
                    this.device.Close();
                }
            }
        }
    }
}
