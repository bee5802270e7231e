/*
 * Stores an Ethernet link setting as a duplex code and a speed code, built either from a
 * LinkOptionType or from raw codes, and maps the codes back to the enum. SerializeToByteArray and
 * DeserializeFromByteArray carry the two codes as two bytes, duplex first.
 */
using System;


namespace CALVAVO.Networking
{
    public class LinkOption
    {
        public LinkOption(LinkOptionType linkOptionType)
        {
            SetControlDuplexAndSpeed(linkOptionType);
        }

        public LinkOption(UInt16 controlDuplex, UInt16 controlSpeed)
        {
            _controlDuplex = controlDuplex;
            _controlSpeed = controlSpeed;
        }

        public LinkOptionType LinkOptionType
        {
            get { return GetLinkOptionType(); }
        }

        public UInt16 ControlDuplex
        {
            get { return _controlDuplex; }
        }

        public UInt16 ControlSpeed
        {
            get { return _controlSpeed; }
        }

        public byte[] SerializeToByteArray()
        {
            // Each code is cast to a byte, so only its low 8 bits are kept.
            return new byte[] { (byte)_controlDuplex, (byte)_controlSpeed };
        }

        public void DeserializeFromByteArray(byte[] bytes)
        {
            // An array with fewer than 2 bytes leaves both codes at 0, not at the 1 and 0 used for
            // auto-negotiation, and bytes after the second are ignored. Either way,
            // GetLinkOptionType then reports AUTO_NEGOTIATE.
            _controlDuplex = 0;
            _controlSpeed = 0;
            if (bytes.Length >= 2)
            {
                _controlDuplex = bytes[0];
                _controlSpeed = bytes[1];
            }
        }

        private LinkOptionType GetLinkOptionType()
        {
            LinkOptionType linkOptionType = LinkOptionType.AUTO_NEGOTIATE;

            // The two codes are combined into one number. Example: duplex 2 and speed 1 give 21,
            // which maps to FULL_DUPLEX_100_MBPS. Any unlisted combination, including the auto
            // pair 1 and 0 (giving 10), falls back to AUTO_NEGOTIATE.
            switch (_controlDuplex * 10 + _controlSpeed)
            {
                case 21:    // Full duplex, 100MBps
                    linkOptionType = LinkOptionType.FULL_DUPLEX_100_MBPS;
                    break;
                case 22:    // Full duplex, 10MBps
                    linkOptionType = LinkOptionType.FULL_DUPLEX_10_MBPS;
                    break;
                case 31:    // 100 MBps, half duplex
                    linkOptionType = LinkOptionType.HALF_DUPLEX_100_MBPS;
                    break;
                case 32:    // 10 MBps, half duplex
                    linkOptionType = LinkOptionType.HALF_DUPLEX_10_MBPS;
                    break;
            }

            return linkOptionType;
        }

        private void SetControlDuplexAndSpeed(LinkOptionType linkOptionType)
        {
            // These defaults stay in place for AUTO_NEGOTIATE and for any value not matched below.
            _controlDuplex = 1;     // Auto negotiate
            _controlSpeed = 0;      // Auto negotiate

            switch (linkOptionType)
            {
                case LinkOptionType.FULL_DUPLEX_100_MBPS:   // 100
                    _controlDuplex = 2;     // Full Duplex
                    _controlSpeed = 1;      // 100MBps
                    break;
                case LinkOptionType.FULL_DUPLEX_10_MBPS:    // 10
                    _controlDuplex = 2;     // Full Duplex
                    _controlSpeed = 2;      // 10MBps
                    break;
                case LinkOptionType.HALF_DUPLEX_100_MBPS:    // 100
                    _controlDuplex = 3;     // Half Duplex
                    _controlSpeed = 1;      // 100MBps
                    break;
                case LinkOptionType.HALF_DUPLEX_10_MBPS:     // 10
                    _controlDuplex = 3;     // Half Duplex
                    _controlSpeed = 2;      // 10MBps
                    break;
            }
        }

        private UInt16 _controlSpeed;
        /// <summary>
        /// Starts at 1, the duplex code written for auto-negotiation.
        /// </summary>
        private UInt16 _controlDuplex = 1;
    }
}
