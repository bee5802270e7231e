/*
 * Builds one row of the location grid for a single bit. From the parent's location list it picks
 * the entry at that bit for each of slots 1 to 12, and exposes them both as separate properties
 * and as an ordered array. It also derives the byte group and the bit within that byte. It sets
 * twelve column labels whose form depends on the parent's IsExplicit flag, and UpdateName can be
 * called again later to switch them.
 */
using GalaSoft.MvvmLight;
using System.Linq;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using static CALVAVO.Model.Property.Selections.EthercatLocation;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.IndustrialEthernet
{
    public class EthercatLocationIndexVM : ViewModelBase
    {
        /// <summary>
        /// Bit index of this row. It is fixed after construction and drives both the slot lookup
        /// and the Group and ByteBit values.
        /// </summary>
        private readonly int _Bit;
        /// <summary>
        /// Byte index, derived by integer division of the bit by 8; for example, bit 13 gives group
        /// 1.
        /// </summary>
        private int _Group;
        /// <summary>
        /// One field per slot, 1 to 12. Each holds the parent's location whose Slot equals that
        /// number and whose Bit equals this row's bit.
        /// </summary>
        private readonly EthercatLocationVM _slot1;
        private readonly EthercatLocationVM _slot2;
        private readonly EthercatLocationVM _slot3;
        private readonly EthercatLocationVM _slot4;
        private readonly EthercatLocationVM _slot5;
        private readonly EthercatLocationVM _slot6;
        private readonly EthercatLocationVM _slot7;
        private readonly EthercatLocationVM _slot8;
        private readonly EthercatLocationVM _slot9;
        private readonly EthercatLocationVM _slot10;
        private readonly EthercatLocationVM _slot11;
        private readonly EthercatLocationVM _slot12;
        /// <summary>
        /// Column labels, one per slot, filled only by UpdateName.
        /// </summary>
        private string _Name1;
        private string _Name2;
        private string _Name3;
        private string _Name4;
        private string _Name5;
        private string _Name6;
        private string _Name7;
        private string _Name8;
        private string _Name9;
        private string _Name10;
        private string _Name11;
        private string _Name12;

        /// <summary>
        /// The same twelve locations in slot order: index 0 holds slot 1 and index 11 holds slot
        /// 12.
        /// </summary>
        private readonly EthercatLocationVM[] _slots = new EthercatLocationVM[12];


        /// <summary>
        /// Requires the parent's EthercatLocations to contain an entry for every slot 1 to 12 at
        /// this bit. First throws InvalidOperationException if any is missing, and takes the
        /// earliest one if there are duplicates.
        /// </summary>
        public EthercatLocationIndexVM(EthercatVM parent, int bit)
        {
            _Bit = bit;
            // The group must be set before UpdateName, because every label is built from it.
            _Group = _Bit / 8;
            // Runs before the slot fields are assigned; this is harmless because UpdateName reads
            // only _Group.
            UpdateName(parent.IsExplicit);

            _slot1 = parent.EthercatLocations.First(l => l.Slot == 1 && l.Bit == bit);
            _slot2 = parent.EthercatLocations.First(l => l.Slot == 2 && l.Bit == bit);
            _slot3 = parent.EthercatLocations.First(l => l.Slot == 3 && l.Bit == bit);
            _slot4 = parent.EthercatLocations.First(l => l.Slot == 4 && l.Bit == bit);
            _slot5 = parent.EthercatLocations.First(l => l.Slot == 5 && l.Bit == bit);
            _slot6 = parent.EthercatLocations.First(l => l.Slot == 6 && l.Bit == bit);
            _slot7 = parent.EthercatLocations.First(l => l.Slot == 7 && l.Bit == bit);
            _slot8 = parent.EthercatLocations.First(l => l.Slot == 8 && l.Bit == bit);
            _slot9 = parent.EthercatLocations.First(l => l.Slot == 9 && l.Bit == bit);
            _slot10 = parent.EthercatLocations.First(l => l.Slot == 10 && l.Bit == bit);
            _slot11 = parent.EthercatLocations.First(l => l.Slot == 11 && l.Bit == bit);
            _slot12 = parent.EthercatLocations.First(l => l.Slot == 12 && l.Bit == bit);

            // Filled after the individual fields, so Slots[i] and Slot(i+1) return the same
            // object.
            _slots[0] = _slot1;
            _slots[1] = _slot2;
            _slots[2] = _slot3;
            _slots[3] = _slot4;
            _slots[4] = _slot5;
            _slots[5] = _slot6;
            _slots[6] = _slot7;
            _slots[7] = _slot8;
            _slots[8] = _slot9;
            _slots[9] = _slot10;
            _slots[10] = _slot11;
            _slots[11] = _slot12;

        }

        public int Bit => _Bit;
        /// <summary>
        /// Position inside the byte, as text; for example, bit 13 gives "5".
        /// </summary>
        public string ByteBit => $"{_Bit % 8}";
        public int Group => _Group;

        public EthercatLocationVM Slot1 => _slot1;
        public EthercatLocationVM Slot2 => _slot2;
        public EthercatLocationVM Slot3 => _slot3;
        public EthercatLocationVM Slot4 => _slot4;
        public EthercatLocationVM Slot5 => _slot5;
        public EthercatLocationVM Slot6 => _slot6;
        public EthercatLocationVM Slot7 => _slot7;
        public EthercatLocationVM Slot8 => _slot8;
        public EthercatLocationVM Slot9 => _slot9;
        public EthercatLocationVM Slot10 => _slot10;
        public EthercatLocationVM Slot11 => _slot11;
        public EthercatLocationVM Slot12 => _slot12;

        public EthercatLocationVM[] Slots => _slots;

        public string Name1
        {
            get { return _Name1; }
            set { Set(() => Name1, ref _Name1, value); }
        }
        public string Name2
        {
            get { return _Name2; }
            set { Set(() => Name2, ref _Name2, value); }
        }
        public string Name3
        {
            get { return _Name3; }
            set { Set(() => Name3, ref _Name3, value); }
        }
        public string Name4
        {
            get { return _Name4; }
            set { Set(() => Name4, ref _Name4, value); }
        }
        public string Name5
        {
            get { return _Name5; }
            set { Set(() => Name5, ref _Name5, value); }
        }
        public string Name6
        {
            get { return _Name6; }
            set { Set(() => Name6, ref _Name6, value); }
        }
        public string Name7
        {
            get { return _Name7; }
            set { Set(() => Name7, ref _Name7, value); }
        }
        public string Name8
        {
            get { return _Name8; }
            set { Set(() => Name8, ref _Name8, value); }
        }
        public string Name9
        {
            get { return _Name9; }
            set { Set(() => Name9, ref _Name9, value); }
        }
        public string Name10
        {
            get { return _Name10; }
            set { Set(() => Name10, ref _Name10, value); }
        }
        public string Name11
        {
            get { return _Name11; }
            set { Set(() => Name11, ref _Name11, value); }
        }
        public string Name12
        {
            get { return _Name12; }
            set { Set(() => Name12, ref _Name12, value); }
        }

        /// <summary>
        /// With b true, each label is a hex prefix, a dot and the group plus an offset, formatted
        /// as two uppercase hex digits. For group 1, Name1 is "0x3000.02", Name2 is "0x3000.06" and
        /// Name7 is "0x3002.0A". For group 0, Name9 is "0x3002.11". Each Set raises a change
        /// notification only when the text differs.
        /// </summary>
        public void UpdateName (bool b = true)
        {
            if (b)
            {
                Name1 = $"0x3000.{(_Group + 1).ToString("X2")}";
                Name2 = $"0x3000.{(_Group + 5).ToString("X2")}";
                Name3 = $"0x3001.{(_Group + 1).ToString("X2")}";
                Name4 = $"0x3001.{(_Group + 5).ToString("X2")}";
                Name5 = $"0x3002.{(_Group + 1).ToString("X2")}";
                Name6 = $"0x3002.{(_Group + 5).ToString("X2")}";
                Name7 = $"0x3002.{(_Group + 9).ToString("X2")}";
                Name8 = $"0x3002.{(_Group + 13).ToString("X2")}";
                Name9 = $"0x3002.{(_Group + 17).ToString("X2")}";
                Name10 = $"0x3003.{(_Group + 1).ToString("X2")}";
                Name11 = $"0x3003.{(_Group + 5).ToString("X2")}";
                Name12 = $"0x3003.{(_Group + 9).ToString("X2")}";
            }
            else
            {
                // In the false case every column gets the same label; for example, group 2 gives
                // "Byte 2" twelve times.
                Name1 = $"Byte {_Group}";
                Name2 = $"Byte {_Group}";
                Name3 = $"Byte {_Group}";
                Name4 = $"Byte {_Group}";
                Name5 = $"Byte {_Group}";
                Name6 = $"Byte {_Group}";
                Name7 = $"Byte {_Group}";
                Name8 = $"Byte {_Group}";
                Name9 = $"Byte {_Group}";
                Name10 = $"Byte {_Group}";
                Name11 = $"Byte {_Group}";
                Name12 = $"Byte {_Group}";
            }
        }
    }
}
