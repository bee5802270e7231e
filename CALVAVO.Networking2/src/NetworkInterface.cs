using log4net;
using System.ComponentModel;
using System.Net.NetworkInformation;
using System.Reflection;

namespace CALVAVO.Networking2
{
   public class NetworkInterface : INotifyPropertyChanged
   {
      public event PropertyChangedEventHandler PropertyChanged;
      private readonly log4net.ILog _log;

      // passed in from ctor

      private readonly string _Id;

      // private
      private string _Name; // null;
      private string _Description; // null;
      private NetworkInterfaceType _Type; // default
      private OperationalStatus _OperationalStatus = OperationalStatus.Unknown;
      private MACAddress _MACAddress; // null
      private IPv4Address _IPAddress = new IPv4Address(0, 0, 0, 0); // uninitialized
      private IPv4Address _SubnetMask = new IPv4Address(0, 0, 0, 0); // uninitialized
      private IPv4Address _Gateway = new IPv4Address(0, 0, 0, 0); // uninitialized
      private string _Dns; // null

      public NetworkInterface(string id)
      {
         this._Id = id;
         // One logger per instance, named after the type plus the id, e.g.
         // "CALVAVO.Networking2.NetworkInterface.A" for id "A".
         this._log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType.FullName + "." + id);
         _log.DebugFormat("Create {0}", id);
      }

      protected void FirePropertyChange(string prop)
      {
         // When no handler is subscribed, nothing is raised; listeners receive the same name
         // string that each setter passes in.
         if (this.PropertyChanged != null)
            this.PropertyChanged(this, new PropertyChangedEventArgs(prop));
      }

      public string Id
      {
         get { return this._Id; }
      }

      public string Name
      {
         get { return this._Name; }
         set
         {
            if (value != this._Name)
            {
               _log.DebugFormat("Name=>{0}", value);
               this._Name = value;
               FirePropertyChange("Name");
            }
         }
      }

      public string Description
      {
         get { return _Description; }
         set
         {
            if (value != this._Description)
            {
               _log.DebugFormat("Description=>{0}", value);
               this._Description = value;
               FirePropertyChange("Description");
            }
         }
      }

      public NetworkInterfaceType Type
      {
         get { return this._Type; }
         set
         {
            if (value != this._Type)
            {
               _log.DebugFormat("Type=>{0}", value);
               this._Type = value;
               FirePropertyChange("Type");
            }
         }
      }

      public OperationalStatus OperationalStatus
      {
         get { return this._OperationalStatus; }
         set
         {
            if (value != this._OperationalStatus)
            {
               this._log.DebugFormat("OperationalStatus=>{0}", value);
               this._OperationalStatus = value;
               this.FirePropertyChange("OperationalStatus");
            }
         }
      }

      public MACAddress MACAddress
      {
         get
         {
            return this._MACAddress;
         }
         set
         {
            // MACAddress's == compares all six bytes, so assigning an equal but separate instance
            // neither logs nor fires. Going from null to a value, or back, counts as a change.
            if (value != this._MACAddress)
            {
               _log.DebugFormat("MACAddress=>{0}", value);
               this._MACAddress = value;
               FirePropertyChange("MACAddress");
            }
         }
      }

      public IPv4Address IPAddress
      {
         get
         {
            return this._IPAddress;
         }
         set
         {
            if (value == null)
            {
               value = new IPv4Address(0, 0, 0, 0);
            }
            if (value != this._IPAddress)
            {
               _log.DebugFormat("IPAddress=>{0}", value);
               this._IPAddress = value;
               FirePropertyChange("IPAddress");
            }
         }
      }

      public IPv4Address SubnetMask
      {
         get
         {
            return this._SubnetMask;
         }
         set
         {
            if (value == null)
            {
               value = new IPv4Address(0, 0, 0, 0);
            }
            if (value != this._SubnetMask)
            {
               _log.DebugFormat("SubnetMask=>{0}", value);
               this._SubnetMask = value;
               FirePropertyChange("SubnetMask");
            }
         }
      }

      public IPv4Address Gateway
      {
         get
         {
            return this._Gateway;
         }
         set
         {
            if (value == null)
            {
               value = new IPv4Address(0, 0, 0, 0);
            }
            if (value != this._Gateway)
            {
               _log.DebugFormat("Gateway=>{0}", value);
               this._Gateway = value;
               FirePropertyChange("Gateway");
            }
         }
      }

      public string Dns
      {
         get
         {
            return this._Dns;
         }
         set
         {
            // String != compares text, so assigning identical DNS text in a new string object is
            // not treated as a change.
            if (value != this._Dns)
            {
               _log.DebugFormat("Dns=>{0}", value);
               this._Dns = value;
               FirePropertyChange("Dns");
            }
         }
      }

      public bool IsSubnetMatch(IPv4Address address, IPv4Address subnetMask)
      {
         return (subnetMask.AddressInt & this.IPAddress.AddressInt) ==
                (subnetMask.AddressInt & address.AddressInt)
                ? true
                : false;
      }
   }
}
