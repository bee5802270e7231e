/*
 * Holds two fixed 32-slot arrays of IsdItem for a view, with every slot created in the constructor
 * so the bound objects stay the same. The read command asks the device reached through RootVM for
 * chain info on segment 0 and updates only Channel0, hiding slots whose reported type is zero and
 * showing the rest with a converted node type. Channel1 slots are only created here.
 */
using CALVAVO.ViewModel.Communication;
using GalaSoft.MvvmLight;
using CALVAVO.Model;
using CALVAVO.Model.Services;
using CALVAVO.ViewModel.Command;

namespace CALVAVO.ViewModel
{
    public class IsdPage2VM : ViewModelBase
    {
        private Project _project;


        public IsdPage2VM(Project project)
        {
            _project = project;
            // Field initializers have already allocated both arrays, so filling them here is safe.
            InitCollection();
        }

        private void InitCollection()
        {
            for (int i = 0; i < 32; i++)
            {
                _Channel0[i] = new IsdItem();
                _Channel1[i] = new IsdItem();
            }
        }



        private IsdItem[] _Channel0 = new IsdItem[32];

        public IsdItem[] Channel0
        {
            get { return _Channel0; }
        }

        private IsdItem[] _Channel1 = new IsdItem[32];

        public IsdItem[] Channel1
        {
            get { return _Channel1; }
        }

        private int _channelindex0;

        private int _channelindex1;

        public StandardCommand ReadIsdChainCommand
        {
            // Each get builds a new command that wraps ReadIsdChain.
            get { return new StandardCommand(ReadIsdChain); }
        }

        private void ReadIsdChain()
        {
            uint segment = 0;
            ServiceResult<ReadIsdService> result = RootVM.DeviceVM.Device.ReadIsdChainInfo(segment);
            if (result.Success)
            {
                // Assumes IsdTypes holds at least 32 entries, one per slot.
                for (int i = 0; i < 32; i++)
                {
                    if (result.ReturnValue.IsdTypes[i] == 0)
                    {
                        // A hidden slot keeps its previous Type.
                        _Channel0[i].Visible = false;
                    }
                    else
                    {
                        _Channel0[i].Type = ConvertType(result.ReturnValue.IsdTypes[i]);
                        _Channel0[i].Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Raw value 0x05 falls to the default, so it becomes ReadyButNotReported, just as 0x09
        /// does.
        /// </summary>
        private static IsdNodeType ConvertType(int i)
        {
            switch (i)
            {
                case 0x01:
                    return IsdNodeType.Loading;
                case 0x07:
                    return IsdNodeType.Ready;
                case 0x09:
                    return IsdNodeType.ReadyButNotReported;
                default:
                    return IsdNodeType.ReadyButNotReported;
            }
        }
    }
}
