/*
 * Discovers sensors on the local network by broadcasting UDP requests and merging the replies into
 * a list keyed by MAC address. Chosen interfaces flow through a chain of derived collections
 * (selected, operational, IP addresses, transmit sockets), so bound sockets are created and closed
 * as interfaces come and go. Setting IsEnabled starts one broadcast listener, sends a request at
 * once and starts a timer whose ticks age out silent sensors and broadcast again. The listener
 * callback parses each datagram from a shared buffer and only then re-arms, so at most one receive
 * is outstanding.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Threading;
using System.Collections.Specialized;

using System.IO;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Text;
using System.Windows.Forms;

using CALVAVO.Common.Collections;
using CALVAVO.Networking2;

using CALVAVO.Model.Services;
using GalaSoft.MvvmLight;
using CALVAVO.Services;
using CALVAVO.Model.ScopeServer;

using CALVAVO.Model.ErrorHandling;

using NetworkInterface = CALVAVO.Networking2.NetworkInterface;

namespace CALVAVO.Model.Services
{
  public partial class SensorNeighborhoodDiscoveryService : ViewModelBase
  {
    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public static readonly int DEFAULT_UPDATE_INTERVAL_MSEC = 750;
    public static readonly int RECEIVE_BUFFER_MAX_LENGTH = 10000;
    public static readonly int MAX_DISCOVERY_PACKET_LENGTH = 1400;

    private static String UNIDENTIFIED_MODEL = "??";

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Raised when an already known sensor's update reports a changed IP address.
    /// </summary>
    public event EventHandler<EventArgs> UpdateIPAddressOnDiscoveryEntry;
    public event EventHandler LoginResponseReceived;

    private enum DiscoveryMsgType
    {
      /// <summary>
      /// Each value packs four ASCII characters with the first in the lowest byte; BinaryWriter
      /// writes the uint little-endian, so the characters appear on the wire in reading order, e.g.
      /// R, Q, S, T.
      /// </summary>
      DMT_RQST = 'R' + 'Q' * 0x100 + 'S' * 0x10000 + 'T' * 0x1000000,
      DMT_RPLY = 'R' + 'P' * 0x100 + 'L' * 0x10000 + 'Y' * 0x1000000,
      DMT_FLSH = 'F' + 'L' * 0x100 + 'S' * 0x10000 + 'H' * 0x1000000
    }
    private readonly DiscoveryMsgType _MsgType = DiscoveryMsgType.DMT_RQST;

    private static readonly char[] _ProtocolID = "XS26SC10+\0\0\0".ToCharArray();
    /// <summary>
    /// The identifier is all ASCII, so its 12 characters become 12 bytes; they open every sent
    /// packet and are handed to the parser with each received datagram.
    /// </summary>
    private static readonly byte[] _ProtocolIdBytes = Encoding.GetEncoding(@"UTF-8").GetBytes(_ProtocolID);

    /// <summary>
    /// Sums to 24, the fixed header written before the body: 12 protocol-ID bytes plus type (4),
    /// write (2), read (2) and packet ID (4). Adding body.Length gives the buffer size; for an
    /// ASCII body the character count equals the UTF-8 byte count.
    /// </summary>
    private const int _NumDiscoverySendByte = 0x04 + 0x04 + 0x02 + 0x02 + 0x04 + 0x08;
    private const ushort _PacketVersion = 0x0001;
    private bool _IsEnabled = false;

    /// <summary>
    /// Drives the periodic age-out and rebroadcast; its Tick runs on the dispatcher of the thread
    /// that constructed this service.
    /// </summary>
    private readonly DispatcherTimer _UpdateIntervalTimer = new DispatcherTimer();

    /// <summary>
    /// Requests go to the discovery broadcast address, and the listener binds any local address on
    /// the same port.
    /// </summary>
    private readonly IPEndPoint _BroadcastEndPointSend = new IPEndPoint(ServicePortAssignments.SensorDiscoveryBroadcastAddress, ServicePortAssignments.SensorDiscoveryDefaultPortNum);
    private readonly IPEndPoint _BroadcastEndPointReceive = new IPEndPoint(IPAddress.Any, ServicePortAssignments.SensorDiscoveryDefaultPortNum);

    /// <summary>
    /// Shared by every receive; _PacketStream and _PacketReader read these same bytes, so each
    /// datagram must be parsed before the next receive starts.
    /// </summary>
    private readonly byte[] _ReceiveBuffer = new byte[RECEIVE_BUFFER_MAX_LENGTH];
    private readonly MemoryStream _PacketStream;
    private readonly BinaryReader _PacketReader;

    private Socket _ReceiveSocket;

    /// <summary>
    /// Incremented before every send; written into the header and echoed as ctag in the body.
    /// </summary>
    private uint _PacketUniqueID = 0;

    private ChannelStatus _ChannelStatus;

    private readonly BulkObservableCollection<NetworkInterface> _SelectedNetworkInterfaces;

    private readonly FilteredBulkObservableCollection2<NetworkInterface> _OperationalNetworkInterfaces;
    private readonly FilteredBulkObservableCollection2<NetworkInterface> _ActiveNetworkInterfaces;

    private readonly IBulkObservableCollection<IPAddress> _ActiveIPAddresses;

    // This collection takes a bit of consideration.  If a collection is flagged readonly it
    // implies that the objects in that collection will never be replaced with a differnt
    // object.  In some instances (e.g. IPAdressCollection) this would be a lie.  To be strictly
    // correct the IPAddressCollection should not be declared readonly.  For the purposes of
    // this implementation it was decided to be alternatively acceptable to declare the collection
    // readonly so long as it follsw that collection will not have objects added / removed.
    private readonly IBulkObservableCollection<Socket> _TransmitSockets;

    /// <summary>
    /// One entry per MAC address; added by ProcessDiscoveryPacket and aged by the timer tick.
    /// </summary>
    private readonly BulkObservableCollection<DiscoveryReplyPacket> _DiscoveredSensors;

    public SensorNeighborhoodDiscoveryService()
    {
      _SelectedNetworkInterfaces = new BulkObservableCollection<NetworkInterface>();

      // Field initializers run before this body, so _Error10049List already exists when the filter
      // captures it. An interface passes only while up, addressed and not in its post-error pause,
      // and is re-evaluated when its properties change.
      _OperationalNetworkInterfaces = _SelectedNetworkInterfaces.CreateFilteredCopyOnPropertyChanged(ni => 
                                                                  (ni.OperationalStatus == OperationalStatus.Up) && 
                                                                  (ni.IPAddress != null) &&
                                                                  (!_Error10049List.Contains(ni)));
      // IsEnabled is read when the filter runs; the IsEnabled setter calls ReapplyFilter so the
      // result follows each change.
      _ActiveNetworkInterfaces = _OperationalNetworkInterfaces.CreateFilteredCopyEvalOnce(ni => IsEnabled);

      _ActiveIPAddresses = _OperationalNetworkInterfaces.CreateTransform(ni => IPAddress.Parse(ni.IPAddress.Text), (ni, ip) => IPAddress.Parse(ni.IPAddress.Text));

      // One socket per address, bound by CreateTransmitSocket; an entry is null when every port in
      // the try list was in use.
      _TransmitSockets = _ActiveIPAddresses.CreateTransform(ip => CreateTransmitSocket(ip));

      // Closes sockets removed from the chain so their ports are released.
      _TransmitSockets.CollectionChangedBulk += new NotifyCollectionChangedEventHandler(this.TransmitSockets_CollectionChangedBulk);

      _DiscoveredSensors = new BulkObservableCollection<DiscoveryReplyPacket>();

      _PacketStream = new MemoryStream(_ReceiveBuffer, 0, RECEIVE_BUFFER_MAX_LENGTH);
      _PacketReader = new BinaryReader(_PacketStream);

      _UpdateIntervalTimer.Interval = new TimeSpan(0, 0, 0, 0, DEFAULT_UPDATE_INTERVAL_MSEC);
      _UpdateIntervalTimer.Tick += this.EventHandlerUpdateIntervalTimerElapsed;

      // seed our Packet ID with a random number
      Random rand = new Random(DateTime.Now.Millisecond);
      // The seed is the current millisecond, 0 to 999. Negative results wrap through the unchecked
      // cast, e.g. -1 becomes 4294967295, so the starting ID can land almost anywhere in the uint
      // range.
      _PacketUniqueID = (UInt32)rand.Next(-2147483647, 2147483646);

      // tests
      MaxTestNumPacketChange = 10;
    }

    /// <summary>
    /// OfType skips entries that are null or not sockets, so a null from a failed socket creation
    /// is passed over here.
    /// </summary>
    private void TransmitSockets_CollectionChangedBulk(object sender, NotifyCollectionChangedEventArgs e)
    {
      if (e.OldItems != null)
      {
        foreach (Socket socket in e.OldItems.OfType<Socket>())
        {
          Log.DebugFormat("transmitsocket.remove.{0}", socket.LocalEndPoint);
          socket.Close();
        }
      }
      if (e.NewItems != null)
      {
        foreach (Socket socket in e.NewItems.OfType<Socket>())
        {
          Log.DebugFormat("transmitsocket.add.{0}", socket.LocalEndPoint);
        }
      }
    }

    public ReadOnlyBulkObservableCollection<DiscoveryReplyPacket> DiscoveredSensors
    {
      get { return _DiscoveredSensors.AsReadOnly(); }
    }

    public IEnumerable<NetworkInterface> SelectedNetworkInterfaces
    {
      get
      {
        foreach(NetworkInterface ni in _SelectedNetworkInterfaces)
        {
          yield return ni;
        }
      }
      set
      {
        // Applies only the difference: interfaces missing from value are removed, then new ones
        // added, so unchanged interfaces keep their sockets. A value listed twice that is not yet
        // present is added twice.
        NetworkInterface[] removeList = _SelectedNetworkInterfaces.Where(ni => !value.Contains(ni)).ToArray();
        NetworkInterface[] addList = value.Where(ni => !_SelectedNetworkInterfaces.Contains(ni)).ToArray();
        if(removeList.Length > 0) _SelectedNetworkInterfaces.RemoveRange(removeList);
        if(addList.Length > 0) _SelectedNetworkInterfaces.AddRange(addList);
      }
    }

    /// <summary>
    /// Tries the listed ports in order. A port in use (Winsock 10048) moves on to the next; every
    /// other outcome, other bind failures included, returns this socket. Null comes back only when
    /// each listed port was in use or the list is empty.
    /// </summary>
    private Socket CreateTransmitSocket(IPAddress ipaddr)
    {
      for(int bindingTryNum = 0, bindingTryTotal = ServicePortAssignments.SensorDiscoverySendPortTryList.Length; bindingTryNum < bindingTryTotal; bindingTryNum++)
      {
        IPEndPoint hostEndPoint = new IPEndPoint(ipaddr, ServicePortAssignments.SensorDiscoverySendPortTryList[bindingTryNum]);

        Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        socket.EnableBroadcast = true;

        try
        {
          socket.Bind(hostEndPoint);
        }
        catch(SocketException exception)
        {
          if(exception.ErrorCode == 10048)
          {
            // specified port may already be in use -- silently try to resolve by retrying with next port down
            continue;
          }
          else if(exception.ErrorCode == 10049)
          {
            // adapter may have been unplugged (do NOT really know yet if we should handle this, this is just early experimentation)
            Log.WarnFormat("Socket Binding Exception: {0}", exception.Message);

            // disable this interface for 5 seconds
            NetworkInterface faultingNetworkInterface = _SelectedNetworkInterfaces.FirstOrDefault(ni =>
                                                                                                    (ni.IPAddress != null) &&
                                                                                                    (ni.IPAddress.Text == ipaddr.ToString()));

            // After 500 ms the interface is added to the error list and re-filtered, dropping it
            // from the operational set and, down the chain, its socket. After 5 s it is removed
            // and re-filtered, so a new socket can be tried.
            if (faultingNetworkInterface != null)
            {
              Task.Delay(500).ContinueWith(t =>
                                            {
                                              _Error10049List.Add(faultingNetworkInterface);
                                              _OperationalNetworkInterfaces.ReapplyFilter();
                                            }
                                          );

              Task.Delay(5 * 1000).ContinueWith(t =>
                                                  {
                                                    _Error10049List.Remove(faultingNetworkInterface);
                                                    _OperationalNetworkInterfaces.ReapplyFilter();
                                                  }
                                                );
            }
          }
          else
          {
            Log.DebugFormat("CreateSocket failed: unabled to bind({0}), {1}", socket.LocalEndPoint, exception.Message);
          }
        }
        catch (Exception e)
        {
          Log.DebugFormat("CreateSocket failed: unabled to bind({0}), {1}", socket.LocalEndPoint, e.Message);
        }

        Log.DebugFormat("CreateSocket.{0}", socket.LocalEndPoint);
        return socket;
      }

      return null;
    }

    /// <summary>
    /// Interfaces paused after a Winsock 10049 (address not available) bind error; read by the
    /// operational filter.
    /// </summary>
    private readonly List<NetworkInterface> _Error10049List = new List<NetworkInterface>();

    /// <summary>
    /// ReuseAddress is set before Bind so the port can be shared with other listeners. The first
    /// BeginReceiveFrom starts the callback loop with the socket as its state; any failure shows a
    /// message box and leaves Running unset.
    /// </summary>
    private void StartReceiving()
    {
      using (new ScopeSentinel(Scope.SensorNeighborhoodService.Start))
      {
        EndPoint multicastEndPointSend = _BroadcastEndPointSend;         // IF sending UDP packet.

        try
        {
          _ReceiveSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
          _ReceiveSocket.EnableBroadcast = true;
          _ReceiveSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
          _ReceiveSocket.Bind(_BroadcastEndPointReceive);
          _ReceiveSocket.BeginReceiveFrom(_ReceiveBuffer, 0, RECEIVE_BUFFER_MAX_LENGTH, SocketFlags.None, ref multicastEndPointSend, OnReceiveDiscoveryData, _ReceiveSocket);

          _ChannelStatus?.SetConnected();
          Scope.SensorNeighborhoodService.Running.State = true;
        }
        catch(Exception ex)
        {
          MessageBox.Show("[Network Discovery] Unable to setup broadcast receive operation.\n\n" + ex.Message);
        }
      }
    }

    /// <summary>
    /// Closing makes the pending receive complete with an exception, which OnReceiveDiscoveryData
    /// catches and returns on without re-arming, ending the loop. A second call finds the socket
    /// null and does nothing.
    /// </summary>
    private void StopReceiving()
    {
      using(new ScopeSentinel(Scope.SensorNeighborhoodService.Stop))
      {
        if(_ReceiveSocket != null)
        {
          _ReceiveSocket.Close();
          _ReceiveSocket = null;

          if(_ChannelStatus != null)
          {
            _ChannelStatus.SetDisconnected(ChannelStateType.DISCONNECTED);
            Scope.SensorNeighborhoodService.Running.State = false;
          }
        }
      }
    }

    private void OnReceiveDiscoveryData(IAsyncResult ar)
    {
      using(new ScopeSentinel(Scope.SensorNeighborhoodService.RX_UDP_Packet_Raw))
      {
        // A state that is not a socket leaves nothing to read from or re-arm, so the loop ends.
        Socket recvSocket = ar.AsyncState as Socket;
        EndPoint multicastEndPointReceive = _BroadcastEndPointReceive;
        EndPoint multicastEndPointSend = _BroadcastEndPointSend;            // REPLY packet sent from other side to this address || PORT

        if(recvSocket == null)
        {
          return;
        }

        int recvBytes;

        try
        {
          // Throws once the socket is closed; returning here without re-arming ends the receive
          // loop.
          recvBytes = recvSocket.EndReceiveFrom(ar, ref multicastEndPointReceive);
        }
        catch(Exception exception)
        {
          Log.DebugFormat("Swallowing Exception: {0}", exception.Message);
          return;
        }

        // process discovery packet here ...
        if(recvBytes > 0x5A)
        {
          // Reached only for datagrams longer than 0x5A (90) bytes; shorter ones skip straight to
          // re-arming.
          if(_ChannelStatus != null)
          {
            _ChannelStatus.SetRXBytesReceived(recvBytes, 0);
            _ChannelStatus.SetRXCompleted();
          }

          // Process Reply Packet
          _PacketReader.BaseStream.Position = 0;    // new MemoryStream begins at position 0
          // The reader was rewound to the start of the shared buffer, where the datagram just
          // received begins; the parser is given its length.
          Scope.SensorNeighborhoodService.Packet_Parse.State = true;
          DiscoveryPacket discoveryReplyPacket = DiscoveryPacket.ParseDiscoveryPacket(_PacketReader, recvBytes, _ProtocolIdBytes);
          Scope.SensorNeighborhoodService.Packet_Parse.State = false;

          // FLSH packets are dropped here, and so are packets of any other type than REPLY.
          if(discoveryReplyPacket != null && discoveryReplyPacket.ContDiscoverInfo.cmd != "FLSH")
          {
            // Only REPLY packets reach ProcessDiscoveryPacket; a null parse result or a FLSH
            // command is skipped before this test.
            if (discoveryReplyPacket.PacketType == PacketType.REPLY)
            {
              using (new ScopeSentinel(Scope.SensorNeighborhoodService.Packet_Reply_Discovery))
              {
                Log.DebugFormat("Process:{0}:{1}", discoveryReplyPacket.PacketType, discoveryReplyPacket.PacketUniqueID);
              
                ProcessDiscoveryPacket(discoveryReplyPacket as DiscoveryReplyPacket);
              }
            }
          }
        }

        // now receive next available packet
        try
        {
          // Re-armed only after parsing, keeping one receive outstanding on the shared buffer; a
          // failure here is logged and ends the loop.
          recvSocket.BeginReceiveFrom(_ReceiveBuffer, 0, RECEIVE_BUFFER_MAX_LENGTH, SocketFlags.None, ref multicastEndPointSend, OnReceiveDiscoveryData, _ReceiveSocket);
        }
        catch (Exception exception)
        {
          Log.DebugFormat("Swallowing Exception: {0}", exception.Message);
        }
      }
    }

    /// <summary>
    /// Every tenth matched update (MaxTestNumPacketChange is set to 10 in the constructor) resets
    /// TestNumPacketChange to 0 and increments TestNumPacketChangeNum.
    /// </summary>
    private int TestNumPacketChange = 0;
    private int MaxTestNumPacketChange = 0;
    private int TestNumPacketChangeNum = 0;

    /// <summary>
    /// Searches for an entry with the same MAC address; a match is updated in place and the method
    /// returns, so each MAC appears once. Only when none matches is the reply itself appended.
    /// </summary>
    public void ProcessDiscoveryPacket(DiscoveryReplyPacket replyPacket)
    {
      foreach(DiscoveryReplyPacket d in _DiscoveredSensors)
      {
        // search list for existing SensorDescriptor with matching MAC
        if(d.ContDiscoverInfo.macAddress.DoesMatch(replyPacket.ContDiscoverInfo.macAddress))
        {
          using (new ScopeSentinel(Scope.SensorNeighborhoodService.Descriptor_Update))
          {
            TestNumPacketChange++;
            if (TestNumPacketChange >= MaxTestNumPacketChange)
            {
              TestNumPacketChange = 0;
              TestNumPacketChangeNum++;
            }

            /* returns true if the IP address reported by the device doesn't match its known IP address*/
            if (d.UpdateDiscoveryInfo(replyPacket) == true)
            {
              this.UpdateIPAddressOnDiscoveryEntry?.Invoke(this, new EventArgs());
            }

            // True if any selected interface shares a subnet with the reported address and mask;
            // false when none are selected.
            d.IsSubnetMatch = this.SelectedNetworkInterfaces.Any(ni => ni.IsSubnetMatch(replyPacket.ContDiscoverInfo.ipAddress, replyPacket.ContDiscoverInfo.subNetMask));

            return;
          }
        }
      }

      // add new descriptor when we have not processed one before
      using (new ScopeSentinel(Scope.SensorNeighborhoodService.Descriptor_Add))
      {
        lock (DiscoveredSensors)
        {
    
          // NOT in the list -- add it! (all new)
          _DiscoveredSensors.Add(replyPacket);
        }

        Log.DebugFormat("Add(newSensorDescriptor) new count: {0}", _DiscoveredSensors.Count);
    
      }
    }

    /// <summary>
    /// Increments the ID before building the body so header and ctag agree; with no transmit
    /// sockets it returns after the increment, sending nothing.
    /// </summary>
    private void SendBroadcastPackets()
    {
      _PacketUniqueID++;

      ushort write = 0x0001;
      ushort read = 0x0000;
      string body = GetReqPacketBody();                                   // Packet body
      int packetLength = _NumDiscoverySendByte + body.Length;             // get packet size  
      byte[] packetBytes = new byte[packetLength];                        // Allocate Memory
      BinaryWriter packetWriter = new BinaryWriter(new MemoryStream(packetBytes, 0, packetLength));  // Output mem stream

      if(_TransmitSockets.Count <= 0)
      {
        return;
      }

      Byte[] txPacketBodyBytes = Encoding.GetEncoding(@"UTF-8").GetBytes(body);     // Packet Body

      packetWriter.Write(_ProtocolIdBytes);           // 0x00
      packetWriter.Write((UInt32)_MsgType);           // 0x04
      packetWriter.Write(write);                      // 0x08
      packetWriter.Write(read);                       // 0x0A
      packetWriter.Write(_PacketUniqueID);            // 0x0C

      packetWriter.Write(txPacketBodyBytes);          // 0x10

      // ToArray takes a snapshot so a change to the socket set during sending does not disturb the
      // loop; a failed send is ignored and the next socket is tried.
      foreach(Socket socket in _TransmitSockets.ToArray())
      {
        try
        {
          Log.DebugFormat("Broadcast.{0}", socket.LocalEndPoint);
          _ChannelStatus?.SetTXStarted(packetBytes.Length, 0);
          Scope.SensorNeighborhoodService.TX_UDP_Packet_Discovery.State = true;
          int tramittedBytes = socket.SendTo(packetBytes, packetBytes.Length, SocketFlags.None, _BroadcastEndPointSend);
          Scope.SensorNeighborhoodService.TX_UDP_Packet_Discovery.State = false;
          _ChannelStatus?.SetTXCompleted();
        }
        catch(Exception)
        {
        }
      }
    }

    /// <summary>
    /// With _PacketUniqueID 42 the body is BODY_BEGIN=1,cmd=IDNT,ctag=42,BODY_END=1, since the
    /// ushort 1 prints as decimal.
    /// </summary>
    private string GetReqPacketBody()
    {
      string headerID = "BODY_BEGIN=";
      string tailerID = "BODY_END=";
      ushort write = 0x0001;
      string bodyStr = ",cmd=IDNT,ctag=" + _PacketUniqueID.ToString() + ",";

      string packetBody = headerID + write.ToString() + bodyStr + tailerID + write.ToString();
      return packetBody;
    }

    /// <summary>
    /// Same layout as the request body plus the MAC, e.g. ID 7 and MAC m give
    /// BODY_BEGIN=1,cmd=FLSH,ctag=7,MAC=m,BODY_END=1.
    /// </summary>
    private string GetFlashLedPacketBody(string mac)
    {
      string headerID = "BODY_BEGIN=";
      string tailerID = "BODY_END=";
      ushort write = 0x0001;
      string bodyStr = ",cmd=FLSH,ctag=" + _PacketUniqueID.ToString() + ",MAC=" + mac + ",";

      string packetBody = headerID + write.ToString() + bodyStr + tailerID + write.ToString();
      return packetBody;
    }

    /// <summary>
    /// Walks the list from last to first, passing CheckForNotFound 40 s for sensors in the USB or
    /// Network connection state and 8 s for all others. When enabled it then broadcasts and calls
    /// Start; an exception still calls Start when enabled, so one failure does not end the refresh
    /// cycle.
    /// </summary>
    private void EventHandlerUpdateIntervalTimerElapsed(object sender, EventArgs e)
    {
      using (new ScopeSentinel(Scope.Timers.SensorNeighborhoodRefreshTimer))
      {
        try
        {
          lock(DiscoveredSensors)
          {
            for(int i = _DiscoveredSensors.Count - 1; i >= 0; i--)
            {
              TimeSpan delta;

              if(_DiscoveredSensors[i].ContDiscoverInfo.pciConnectState == PciConnectionState.USB ||
                 _DiscoveredSensors[i].ContDiscoverInfo.pciConnectState == PciConnectionState.Network)
              {
                delta = TimeSpan.FromSeconds(40);
              }
              else
              {
                delta = TimeSpan.FromSeconds(8);
              }
              _DiscoveredSensors[i].CheckForNotFound(delta);
            }

            if(IsEnabled == true)
            {
              SendBroadcastPackets();
              _UpdateIntervalTimer.Start();
            }
          }
        }
        catch(Exception)
        {
          if(IsEnabled == true)
          {
            _UpdateIntervalTimer.Start();
          }
        }
      }
    }

    public bool IsEnabled
    {
      get
      {
        return _IsEnabled;
      }
      set
      {
        // Assigning the current value again does nothing.
        if(_IsEnabled != value)
        {
          _IsEnabled = value;

          // Re-filtered first so the active set reflects the new state. Enabling starts the
          // listener before the first broadcast so replies to it can be received; disabling stops
          // the timer before the socket is closed.
          _ActiveNetworkInterfaces.ReapplyFilter();

          if(_IsEnabled == true)
          {
            StartReceiving();
            SendBroadcastPackets();
            _UpdateIntervalTimer.Start();
          }
          else
          {
            _UpdateIntervalTimer.Stop();
            StopReceiving();
          }
        }
      }
    }

    /// <summary>
    /// Sends one broadcast at once without ageing entries or touching the timer; it sends even
    /// while disabled if transmit sockets exist.
    /// </summary>
    public void ForceRefresh()
    {
      SendBroadcastPackets();
    }

    public ChannelStatus ChannelStatus
    {
      set
      {
        // Write-only. A status set while enabled is marked connected at once, since StartReceiving
        // may have run before any status was assigned.
        _ChannelStatus = value;

        if(_ChannelStatus != null && IsEnabled)
        {
          _ChannelStatus.SetConnected();
        }
      }

    }
  }
}
