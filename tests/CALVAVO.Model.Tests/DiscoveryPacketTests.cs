using System;
using System.IO;
using System.Text;
using Xunit;

namespace CALVAVO.Model.Tests
{
	public class DiscoveryPacketTests
	{
		/// <summary>
		/// 12 bytes: nine characters plus three NULs. With 4 type bytes, 2 version, 2 length and 4
		/// ID bytes this makes the 24-byte header.
		/// </summary>
		static readonly byte[] ProtocolId = Encoding.UTF8.GetBytes("XS26SC10+\0\0\0");

		// A datagram as a controller sends it: 24-byte header, then the text body.
		static DiscoveryPacket Parse(string type, short version, uint id, string body, byte[] protocolId = null)
		{
			var stream = new MemoryStream();
			var writer = new BinaryWriter(stream);
			writer.Write(protocolId ?? ProtocolId);
			writer.Write(Encoding.ASCII.GetBytes(type));
			writer.Write(version);
			// The body is ASCII, so its character count is its byte count.
			writer.Write((short)body.Length);
			// The ID is written big-endian by hand, 0x01020304 as 01 02 03 04, while BinaryWriter
			// wrote version and length little-endian.
			writer.Write(new[] { (byte)(id >> 24), (byte)(id >> 16), (byte)(id >> 8), (byte)id });
			writer.Write(Encoding.ASCII.GetBytes(body));
			stream.Position = 0;
			// The default ID is always passed as the expected one, so a different protocolId
			// argument yields a mismatch.
			return DiscoveryPacket.ParseDiscoveryPacket(new BinaryReader(stream), (int)stream.Length, ProtocolId);
		}

		const string Reply = "BODY_BEGIN=1,cmd=IDNT,ctag=42,MAC=00:23:D9:00:50:0A,IP=192.168.0.128,NM=255.255.255.0,GW=0.0.0.0,DName=Press 4,SN=1234,"
			+ "FW_AB=2.1,CfgName=Line,CVEen=1,LVEen=0,SCrunMode=1A,PLCconn=2,PciAddr=192.168.0.7,BODY_END=1";

		[Fact]
		public void ParsesAControllerReply()
		{
			var reply = Assert.IsType<DiscoveryReplyPacket>(Parse("RPLY", 1, 0x01020304, Reply));
			Assert.Equal(PacketType.REPLY, reply.PacketType);
			Assert.Equal(0x01020304u, reply.PacketUniqueID);
			ControllerDiscoverInfo info = reply.ContDiscoverInfo;
			Assert.Equal("IDNT", info.cmd);
			Assert.Equal(42u, info.ctag);
			// The MAC comes back lower-case.
			Assert.Equal("00:23:d9:00:50:0a", info.macAddress.Text);
			Assert.Equal("192.168.0.128", info.ipAddress.Text);
			Assert.Equal("255.255.255.0", info.subNetMask.Text);
			Assert.Equal("Press 4", info.deviceName);
			Assert.Equal("1234", info.serialNum);
			Assert.Equal("Line", info.cfgName);
			Assert.True(info.cveEnable);
			Assert.False(info.lveEnable);
			// SCrunMode is read as hex: "1A" gives 0x1A.
			Assert.Equal((SafetyControllerState)0x1A, info.safetyControllerState);
			Assert.Equal(2, info.numPciConnecions);
			Assert.Equal("192.168.0.7", info.pciConnectedIP.Text);

			// A later reply from the same controller with a new address updates the entry.
			var moved = (DiscoveryReplyPacket)Parse("RPLY", 1, 7, Reply.Replace("IP=192.168.0.128", "IP=192.168.0.129"));
			// Returns true because the address changed.
			Assert.True(reply.UpdateDiscoveryInfo(moved));
			Assert.Equal("192.168.0.129", reply.ContDiscoverInfo.ipAddress.Text);
			// The stored entry gets its own address object, not the one of the newer packet.
			Assert.NotSame(moved.ContDiscoverInfo.ipAddress, reply.ContDiscoverInfo.ipAddress);
			// The same information a second time changes nothing and gives false.
			Assert.False(reply.UpdateDiscoveryInfo(moved));
			var other = (DiscoveryReplyPacket)Parse("RPLY", 1, 8, Reply.Replace("50:0A", "50:0B"));
			// A reply with a different MAC is another controller; Assert.Throws requires exactly
			// Exception, not a subclass.
			Assert.Throws<Exception>(() => reply.UpdateDiscoveryInfo(other));
		}

		[Fact]
		public void RejectsPacketsItCannotUse()
		{
			Assert.IsType<DiscoveryBroadcastPacket>(Parse("DISC", 1, 1, ""));
			// Only version 1 is accepted.
			Assert.Null(Parse("RPLY", 2, 1, Reply));
			Assert.Null(Parse("RPLY", 1, 1, Reply, Encoding.UTF8.GetBytes("OTHERPROTO\0\0")));
			// A MAC written with dashes is not accepted.
			Assert.Null(Parse("RPLY", 1, 1, Reply.Replace("MAC=00:23:D9:00:50:0A", "MAC=00-23-D9-00-50-0A")));
			Assert.Null(Parse("RQST", 1, 1, Reply));
			// Ten bytes are fewer than the 24-byte header.
			Assert.Null(DiscoveryPacket.ParseDiscoveryPacket(new BinaryReader(new MemoryStream(new byte[10])), 10, ProtocolId));
		}
	}
}
