/*
 * Sends one RISC command under the same service type as ReadIsdService. Channel sets the request,
 * and ChannelIndex and IsdTypes come from the reply.
 */
using CALVAVO.GaldeNo;

namespace CALVAVO.Model.Services
{
    public class ReadIsdService2 : SingleCommandService<CommandRISC>
    {
        public ReadIsdService2() : base(ServiceType.READ_ISD)
        {
        }

        public uint Channel { set { Command.Channel = value; } }
        public int ChannelIndex { get { return (Command.ChannelIndex); } }
        public int[] IsdTypes { get { return (Command.Types); } }
    }
}
