/*
 * Gives the display values of one numbered output slot: its VO name and the status and fault
 * address strings for the Modbus, EIPAss, EIPExp and PCCC columns. Each value is computed on read
 * from the slot index. Members without the FID2 suffix return an empty string for index 64 and
 * above, while FID2 members cover every index. Fault members also return an empty string until
 * ShowFaultData is true, and changing that flag raises change notifications for them.
 */
using System;

namespace CALVAVO.ViewModel.IndustrialEthernet
{
    public class ProtocolDataOutput : ViewModelBase
    {
        #region fields

        /// <summary>
        /// Zero-based slot index; every address string is derived from it.
        /// </summary>
        private readonly int _index;
        private bool _ShowFaultData;
        #endregion

        #region constructors

        public ProtocolDataOutput(int index)
        {
            _index = index;
        }
        #endregion

        #region public

        /// <summary>
        /// Returns the zero-based index as is, while Name counts from 1.
        /// </summary>
        public int SlotNumber
        {
            get { return _index; }
        }

        public bool ShowFaultData
        {
            get
            {
                return _ShowFaultData;
            }
            set
            {
                // The fault getters depend on ShowFaultData, so bindings have to be told that they
                // changed. The Modbus, EtherNet/IP and PCCC fault members are raised here.
                if (Set(() => ShowFaultData, ref _ShowFaultData, value))
                {
                    RaisePropertyChanged(() => Modbus_FaultDiscrete);
                    RaisePropertyChanged(() => Modbus_FaultDiscreteFID2);
                    RaisePropertyChanged(() => Modbus_Fault3x4x);
                    RaisePropertyChanged(() => Modbus_Fault3x4xFID2);
                    RaisePropertyChanged(() => Modbus_FaultIndex);
                    RaisePropertyChanged(() => Modbus_FaultIndexFID2);
                    RaisePropertyChanged(() => EIPAss_FaultFlag);
                    RaisePropertyChanged(() => EIPAss_FaultIndex);
                    RaisePropertyChanged(() => EIPAss_FaultFlagFID2);
                    RaisePropertyChanged(() => EIPExp_FaultFlag);
                    RaisePropertyChanged(() => EIPExp_FaultIndex);
                    RaisePropertyChanged(() => EIPExp_FaultFlagFID2);
                    RaisePropertyChanged(() => EIPExp_FaultIndexFID2);
                    RaisePropertyChanged(() => PCCC_FaultFlag);
                    RaisePropertyChanged(() => PCCC_FaultIndex);
                    RaisePropertyChanged(() => PCCC_FaultFlagFID2);
                    RaisePropertyChanged(() => PCCC_FaultIndexFID2);
                }
            }
        }


        /// <summary>
        /// Index 0 gives "VO1".
        /// </summary>
        public string Name
        {
            get { return String.Format("VO{0}", _index + 1); }
        }

        /// <summary>
        /// Index 5 gives "10006"; index 64 and above gives an empty string.
        /// </summary>
        public string Modbus_StatDiscrete
        {
            get { return (_index < 64) ? (_index + 10001).ToString() : ""; }
        }

        public string Modbus_StatDiscreteFID2
        {
            get { return (_index + 11001).ToString(); }
        }

        /// <summary>
        /// Register:bit form with 16 bits per register starting at register 1, e.g. index 20 gives
        /// "2:4".
        /// </summary>
        public string Modbus_Stat3x4x
        {
            get { return (_index < 64) ? String.Format("{0}:{1}", _index / 16 + 1, _index % 16) : ""; }
        }

        /// <summary>
        /// Same layout starting at register 901, e.g. index 20 gives "902:4".
        /// </summary>
        public string Modbus_Stat3x4xFID2
        {
            get { return String.Format("{0}:{1}", _index / 16 + 901, _index % 16); }
        }

        /// <summary>
        /// Fault discretes follow the 64 status discretes, e.g. index 5 gives "10070".
        /// </summary>
        public string Modbus_FaultDiscrete
        {
            get { return ShowFaultData ? ((_index < 64) ? (_index + 10065).ToString() : "") : ""; }
        }

        public string Modbus_FaultDiscreteFID2
        {
            get { return ShowFaultData ? (_index + 12001).ToString() : ""; }
        }

        /// <summary>
        /// Fault registers start at 5, after the four registers that the 64 status bits fill, e.g.
        /// index 20 gives "6:4".
        /// </summary>
        public string Modbus_Fault3x4x
        {
            get { return (ShowFaultData && (_index < 64)) ? String.Format("{0}:{1}", _index / 16 + 5, _index % 16) : ""; }
        }

        public string Modbus_Fault3x4xFID2
        {
            get { return ShowFaultData ? String.Format("{0}:{1}", _index / 16 + 917, _index % 16) : ""; }
        }

        public string Modbus_FaultIndex
        {
            // Index 5 gives "46".
            get { return ShowFaultData ? ((_index < 64) ? (_index + 41).ToString() : "") : ""; }
        }

        public string Modbus_FaultIndexFID2
        {
            get { return ShowFaultData ? (_index + 936).ToString() : ""; }
        }

        public string EIPAss_Stat
        {
            get { return (_index < 64) ? String.Format("{0}:{1}", _index / 16 + 0, _index % 16) : ""; }
        }

        public string EIPAss_FaultFlag
        {
            get { return (ShowFaultData && (_index < 64)) ? String.Format("{0}:{1}", _index / 16 + 4, _index % 16) : ""; }
        }

        public string EIPAss_FaultIndex
        {
            get { return (ShowFaultData && (_index < 64)) ? (_index + 40).ToString() : ""; }
        }

        public string EIPAss_StatFID2
        {
            get { return String.Format("{0}:{1}", _index / 16 + 0, _index % 16); }
        }

        public string EIPAss_FaultFlagFID2
        {
            get { return ShowFaultData ? String.Format("{0}:{1}", _index / 16 + 16, _index % 16) : ""; }
        }

        /// <summary>
        /// Uses 32 bits per word instead of 16, e.g. index 40 gives "1:8".
        /// </summary>
        public string EIPExp_Stat
        {
            get { return (_index < 64) ? String.Format("{0}:{1}", _index / 32 + 0, _index % 32) : ""; }
        }

        public string EIPExp_FaultFlag
        {
            // Same word:bit value as EIPExp_Stat, shown only when fault data is on.
            get { return (ShowFaultData && (_index < 64)) ? String.Format("{0}:{1}", _index / 32 + 0, _index % 32) : ""; }
        }

        public string EIPExp_FaultIndex
        {
            get { return (ShowFaultData && (_index < 64)) ? (_index + 1).ToString() : ""; }
        }

        public string EIPExp_StatFID2
        {
            get { return String.Format("{0}:{1}", _index / 32 + 0, _index % 32); }
        }

        public string EIPExp_FaultFlagFID2
        {
            get { return ShowFaultData ? String.Format("{0}:{1}", _index / 32 + 0, _index % 32) : ""; }
        }

        public string EIPExp_FaultIndexFID2
        {
            get { return ShowFaultData ? (_index + 1).ToString() : ""; }
        }

        public string PCCC_Stat
        {
            get { return (_index < 64) ? String.Format("{0}:{1}", _index / 16 + 0, _index % 16) : ""; }
        }

        public string PCCC_FaultFlag
        {
            get { return (ShowFaultData && (_index < 64)) ? String.Format("{0}:{1}", _index / 16 + 4, _index % 16) : ""; }
        }

        public string PCCC_FaultIndex
        {
            get { return (ShowFaultData && (_index < 64)) ? (_index + 40).ToString() : ""; }
        }

        /// <summary>
        /// Index 20 gives "901:4".
        /// </summary>
        public string PCCC_StatFID2
        {
            get { return String.Format("{0}:{1}", _index / 16 + 900, _index % 16); }
        }

        public string PCCC_FaultFlagFID2
        {
            get { return ShowFaultData ? String.Format("{0}:{1}", _index / 16 + 916, _index % 16) : ""; }
        }

        public string PCCC_FaultIndexFID2
        {
            get { return ShowFaultData ? (_index + 935).ToString() : ""; }
        }

        #endregion
    }
}
