/*
 * Holds a serial port's description and ID, fixed at construction, and compares two such pairs
 * while ignoring letter case.
 */
using System;

namespace CALVAVO.Model.Services
{
    public class SerialPortInstance
    {
        private readonly string _PortDescription;
        private readonly string _PortID;

        public SerialPortInstance(string portDescription, string portID)
        {
            _PortDescription = portDescription;
            _PortID = portID;
        }

        public bool DoesMatch(SerialPortInstance other)
        {
            // Both fields must be equal after upper-casing, so "com3" matches "COM3"; a null field
            // or a null other throws instead of returning false.
            if (_PortDescription.ToUpper() == other._PortDescription.ToUpper() &&
                _PortID.ToUpper() == other._PortID.ToUpper())
            {
                return true;
            }

            return false;
        }

        public string PortDescription
        {
            get { return _PortDescription; }
        }

        public string PortID
        {
            get { return _PortID; }
        }

    }

}
