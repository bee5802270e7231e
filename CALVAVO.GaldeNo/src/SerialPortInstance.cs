/*
 * Describes one serial port as a client by a description and an ID, both fixed at construction,
 * and reports itself as a USB client with no TCP stream type. DoesMatch treats two instances as
 * the same port when both strings are equal ignoring case, which it checks by comparing their
 * ToUpper forms.
 */
using System;
namespace CALVAVO.GaldeNo {

	public class SerialPortInstance : CALVAVO.GaldeNo.ClientInstance
	{
		#region private variables

		private readonly string _PortDescription;
		private readonly string _PortID;
		
		#endregion
		
		
		#region constructor
		
		public SerialPortInstance(string portDescription, string portID)
		{
			_PortDescription = portDescription;
			_PortID = portID;
				
		}
		
		#endregion
		
		#region functions
		
		public bool DoesMatch(CALVAVO.GaldeNo.SerialPortInstance other)
		{
			if(_PortDescription.ToUpper() == other.PortDescription.ToUpper() &&
				_PortID.ToUpper() == other.PortID.ToUpper())
			{
				return(true);
			}
			return(false);	
		}
		
		#endregion
		
		#region properties

		public string PortDescription
		{
			get
			{
				return(_PortDescription);
			}
		}
		
		public string PortID
		{
			get
			{
				return(_PortID);
			}
		}
		
		public override CALVAVO.GaldeNo.ClientType Type 
		{
			get
			{
				return(ClientType.USB);
			}
		}
		public override CALVAVO.GaldeNo.TCPStreamType StreamType 
		{
			get 
			{
				return(TCPStreamType.None);
			}
		}
		
		#endregion
	};

}
/* eof - SerialPortInstance.cs */
