using CALVAVO.Networking2;
using Xunit;

namespace CALVAVO.Networking2.Tests
{
	public class AddressTests
	{
		[Fact]
		public void IPv4AddressParsesAndFormats()
		{
			IPv4Address a = IPv4Address.Parse("192.168.1.20");
			Assert.Equal(0xC0A80114u, a.AddressInt);
			Assert.Equal("192.168.1.20", a.ToString());
			Assert.False(IPv4Address.TryParse("192.168.1", out a));
			Assert.False(IPv4Address.TryParse("192.168.1.256", out a));
			// A failed TryParse leaves the out variable null, overwriting the address parsed
			// above.
			Assert.Null(a);
		}

		[Fact]
		public void MacAddressParsesAndFormats()
		{
			MACAddress m = MACAddress.FromString("00:1A:2b:3C:4d:5E");
			Assert.Equal("00:1a:2b:3c:4d:5e", m.ToString());
			Assert.True(m == MACAddress.FromString("00:1a:2b:3c:4d:5e"));
			// FromString returns null on bad input rather than throwing; only colon separators are
			// accepted.
			Assert.Null(MACAddress.FromString("00-1a-2b-3c-4d-5e"));
			Assert.Null(MACAddress.FromString("00:1a:2b:3c:4d:zz"));
		}

		[Theory]
		[InlineData("255.255.255.0", true)]
		[InlineData("255.255.255.255", false)]
		[InlineData("127.255.255.0", false)]
		[InlineData("0.0.0.0", false)]
		public void SubnetMaskMustBeContiguousOnesFromTheTop(string mask, bool valid)
		{
			Assert.Equal(valid, IPv4Address.IsSubNetMaskValid(IPv4Address.Parse(mask)));
		}

		[Theory]
		[InlineData("192.168.0.254", true)]
		[InlineData("224.0.0.1", false)]
		[InlineData("127.0.0.1", false)]
		[InlineData("0.0.0.0", false)]
		public void HostAndGatewayAddressRules(string address, bool valid)
		{
			// Multicast, loopback and all-zero addresses are rejected by both one-argument checks.
			Assert.Equal(valid, IPv4Address.IsIPAddressValid(IPv4Address.Parse(address)));
			Assert.Equal(valid, IPv4Address.IsGateAddressValid(IPv4Address.Parse(address)));
		}

		[Fact]
		public void NetworkSettingsRejectHostPartsOfAllZerosOrOnes()
		{
			IPv4Address mask = IPv4Address.Parse("255.255.255.0");
			Assert.True(IPv4Address.IsIPAddressValid(IPv4Address.Parse("192.168.0.10"), mask));
			// With a /24 mask, .0 is the network address and .255 the broadcast, so neither is a
			// valid host.
			Assert.False(IPv4Address.IsIPAddressValid(IPv4Address.Parse("192.168.0.0"), mask));
			Assert.False(IPv4Address.IsIPAddressValid(IPv4Address.Parse("192.168.0.255"), mask));
			// With mask and host given, an all-zero gateway passes, unlike the one-argument check
			// above.
			Assert.True(IPv4Address.IsGateAddressValid(IPv4Address.Parse("0.0.0.0"), mask, IPv4Address.Parse("192.168.0.10")));
			Assert.False(IPv4Address.IsGateAddressValid(IPv4Address.Parse("192.168.0.255"), mask, IPv4Address.Parse("192.168.0.10")));
			// A gateway outside the host's subnet is rejected.
			Assert.False(IPv4Address.IsGateAddressValid(IPv4Address.Parse("192.168.1.1"), mask, IPv4Address.Parse("192.168.0.10")));
		}

		[Fact]
		public void SubnetMatchUsesTheGivenMask()
		{
			var nic = new NetworkInterface("eth0") { IPAddress = IPv4Address.Parse("192.168.1.10"), SubnetMask = IPv4Address.Parse("255.255.255.0") };
			Assert.True(nic.IsSubnetMatch(IPv4Address.Parse("192.168.2.20"), IPv4Address.Parse("255.255.0.0")));
			Assert.False(nic.IsSubnetMatch(IPv4Address.Parse("192.168.2.20"), IPv4Address.Parse("255.255.255.0")));
		}
	}
}
