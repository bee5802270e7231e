/*
 * Presents one virtual reset element as a grid row and derives control and feedback addresses for
 * each protocol from its reset bit index. As with the input rows, the constructor weakly
 * subscribes to the element's Updated event and reads the index at once. A changed BitIndex
 * re-raises every derived property.
 */
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model.Element;

namespace CALVAVO.ViewModel.IndustrialEthernet
{
	public class VirtualResetVM: ViewModelBase
	{
		readonly VirtualInputsVM _Parent;
		readonly VirtualNonSafetyInput _VirtualReset;

		/// <summary>
		/// Stays -1 when no element is given, because no update then runs.
		/// </summary>
		int _BitIndex = -1;

		public VirtualResetVM(VirtualInputsVM parent, VirtualNonSafetyInput virtualReset)
		{
			_Parent = parent;
			if (virtualReset != null)
			{
				_VirtualReset = virtualReset;
				Base.UpdatedEventInfo.WeakSubscribe(_VirtualReset, this, (t, s, e) => t.VirtualReset_Updated(s, e));
				VirtualReset_Updated(_VirtualReset, System.EventArgs.Empty);
			}
		}

		public VirtualNonSafetyInput Element
		{
			get
			{
				return _VirtualReset;
			}
		}

		void VirtualReset_Updated(object sender, System.EventArgs e)
		{
			BitIndex = _VirtualReset.Properties.VirtualResetBitIndex.Value;
		}

		public int BitIndex
		{
			get
			{
				return _BitIndex;
			}
			private set
			{
				// Every derived string depends only on BitIndex, so all eleven are re-raised
				// whenever Set reports a change.
				if (Set(() => BitIndex, ref _BitIndex, value))
				{
					RaisePropertyChanged(() => VirtualResetNumber);
					RaisePropertyChanged(() => Modbus_CtrlDiscrete);
					RaisePropertyChanged(() => Modbus_Ctrl3x4x);
					RaisePropertyChanged(() => Modbus_FeedbackDiscrete);
					RaisePropertyChanged(() => Modbus_Feedback3x4x);
					RaisePropertyChanged(() => EIPAss_Ctrl);
					RaisePropertyChanged(() => EIPAss_Feedback);
					RaisePropertyChanged(() => EIPExp_Ctrl);
                    RaisePropertyChanged(() => EIPExp_Feedback);
                    RaisePropertyChanged(() => PCCC_Ctrl);
                    RaisePropertyChanged(() => PCCC_Feedback);
                }
			}
		}

		public virtual string VirtualResetNumber
		{
			get
			{
				return $"VRCD{BitIndex + 1}";
			}
		}

		/// <summary>
		/// Each address adds a fixed offset to word = BitIndex / 16 and bit = BitIndex % 16. For
		/// BitIndex 5 this gives VRCD6, Modbus 4006 and "17:5" for control, 15006 and "20:5" for
		/// feedback, EIP assembly "8:5" and "32:5", and PCCC "16:5" and "19:5".
		/// </summary>
		public virtual string Modbus_CtrlDiscrete
		{
			get
			{
				return (4001 + BitIndex).ToString();
			}
		}

		public virtual string Modbus_Ctrl3x4x
		{
			get
			{
				return $"{(BitIndex / 16) + 17}:{BitIndex % 16}";
			}
		}

		public virtual string Modbus_FeedbackDiscrete
		{
			get
			{
				return (15001 + BitIndex).ToString();
			}
		}

		public virtual string Modbus_Feedback3x4x
		{
			get
			{
				return $"{(BitIndex / 16) + 20}:{BitIndex % 16}";
			}
		}

		/// <summary>
		/// VirtualInputsVM.Export splits EIPAss_Ctrl and EIPAss_Feedback at ':' and parses both
		/// parts as integers, so the "word:bit" form must stay.
		/// </summary>
		public virtual string EIPAss_Ctrl
		{
			get
			{
				return $"{(BitIndex / 16) + 8}:{BitIndex % 16}";
			}
		}
		public virtual string EIPAss_Feedback
		{
			get
			{
				return $"{(BitIndex / 16) + 32}:{BitIndex % 16}";
			}
		}

		/// <summary>
		/// Explicit-messaging control and feedback both use 32-bit words with no offset, so each
		/// gives "0:5" for BitIndex 5.
		/// </summary>
		public virtual string EIPExp_Ctrl
		{
			get
			{
				return $"{(BitIndex / 32)}:{BitIndex % 32}";
			}
		}
        public virtual string EIPExp_Feedback
        {
            get
            {
                return $"{(BitIndex / 32)}:{BitIndex % 32}";
            }
        }

        public virtual string PCCC_Ctrl
        {
            get
            {
                return $"{(BitIndex / 16) + 16}:{BitIndex % 16}";
            }
        }

        public virtual string PCCC_Feedback
        {
            get
            {
                return $"{(BitIndex / 16) + 19}:{BitIndex % 16}";
            }
        }
    }
}
