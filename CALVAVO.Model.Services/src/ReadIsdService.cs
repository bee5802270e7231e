/*
 * Sends one RISO command. Channel writes the request field on the command, and ChannelIndex and
 * IsdTypes read fields of its reply.
 */
using CALVAVO.GaldeNo;

namespace CALVAVO.Model.Services
{
    public class ReadIsdService : SingleCommandService<CommandRISO>
    {
        public ReadIsdService() : base(ServiceType.READ_ISD)
        {
        }

        public uint Channel { set { Command.Channel = value; } }
        public int ChannelIndex { get { return (Command.ChannelIndex); } }
        public int[] IsdTypes { get { return (Command.Types); } }
    }
}
