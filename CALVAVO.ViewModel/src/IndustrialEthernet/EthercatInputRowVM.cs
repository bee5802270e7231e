/*
 * Holds one display row of the EtherCAT input table: six text cells for byte and bit captions, and
 * four slots for arbitrary child view models. Only the text cells raise change notifications
 * through Set.
 */
using GalaSoft.MvvmLight;

namespace CALVAVO.ViewModel.IndustrialEthernet
{
    public class EthercatInputRowVM : ViewModelBase
    {
        private string _ByteBitA;
        public string ByteBitA { get => _ByteBitA; set => Set(() => this.ByteBitA, ref _ByteBitA, value); }

        private string _ByteBitB;
        public string ByteBitB { get => _ByteBitB; set => Set(() => this.ByteBitB, ref _ByteBitB, value); }

        private string _ByteBitC;
        public string ByteBitC { get => _ByteBitC; set => Set(() => this.ByteBitC, ref _ByteBitC, value); }
        
        private string _ByteBitD;
        public string ByteBitD { get => _ByteBitD; set => Set(() => this.ByteBitD, ref _ByteBitD, value); }

        private string _ByteE;
        public string ByteE { get => _ByteE; set => Set(() => this.ByteE, ref _ByteE, value); }
        
        private string _ByteF;
        public string ByteF { get => _ByteF; set => Set(() => this.ByteF, ref _ByteF, value); }

        /// <summary>
        /// The slots are plain auto-properties, so the view is not told about reassignments after
        /// it has read them.
        /// </summary>
        public ViewModelBase SlotA { get; set; }
        public ViewModelBase SlotB { get; set; }
        public ViewModelBase SlotC { get; set; }
        public ViewModelBase SlotD { get; set; }

        public EthercatInputRowVM()
        {

        }
    }
}
