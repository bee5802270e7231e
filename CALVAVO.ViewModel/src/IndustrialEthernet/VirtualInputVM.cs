/*
 * Presents one virtual input element as a grid row and turns its bit index into the address text
 * that each protocol column shows. The constructor subscribes weakly to the element's Updated
 * event and reads the index right away. Each change to BitIndex then re-raises every derived
 * address property, so bindings refresh.
 */
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model.Element;

namespace CALVAVO.ViewModel.IndustrialEthernet
{
	public class VirtualInputVM: ViewModelBase
	{
		readonly VirtualInputsVM _Parent;
		readonly VirtualNonSafetyInput _VirtualInput;

		/// <summary>
		/// Stays -1 when the constructor receives a null element, because no update then runs.
		/// </summary>
		int _BitIndex = -1;

		public VirtualInputVM(VirtualInputsVM parent, VirtualNonSafetyInput virtualInput)
		{
            _Parent = parent;
			if (virtualInput != null)
			{
				_VirtualInput = virtualInput;
				Base.UpdatedEventInfo.WeakSubscribe(_VirtualInput, this, (t, s, e) => t.VirtualInput_Updated(s, e));
				VirtualInput_Updated(_VirtualInput, System.EventArgs.Empty);
			}
		}

		public VirtualNonSafetyInput Element
		{
			get
			{
				return _VirtualInput;
			}
		}

		void VirtualInput_Updated(object sender, System.EventArgs e)
		{
			BitIndex = _VirtualInput.Properties.VirtualInputBitIndex.Value;
		}

		public int BitIndex
		{
			get
			{
				return _BitIndex;
			}
			private set
			{
				// The derived strings depend only on BitIndex, so they are re-raised here, and
				// only when Set reports a real change.
				if (Set(() => BitIndex, ref _BitIndex, value))
				{
					RaisePropertyChanged(() => VirtualInputNumber);
					RaisePropertyChanged(() => Modbus_CtrlDiscrete);
					RaisePropertyChanged(() => Modbus_Ctrl3x4x);
					RaisePropertyChanged(() => EIPAss_Ctrl);
					RaisePropertyChanged(() => EIPExp_Ctrl);
                    RaisePropertyChanged(() => PCCC_Ctrl);
                }
			}
		}

		public virtual string VirtualInputNumber
		{
			get
			{
				return $"VI{BitIndex + 1}";
			}
		}

		/// <summary>
		/// Each address adds a fixed offset to word = BitIndex / 16 and bit = BitIndex % 16. For
		/// BitIndex 20 this gives VI21, Modbus 3021, "10:4", EIP assembly "1:4", explicit "0:20"
		/// (32-bit words) and PCCC "9:4".
		/// </summary>
		public virtual string Modbus_CtrlDiscrete
		{
			get
			{
				return (3001 + BitIndex).ToString();
			}
		}

		public virtual string Modbus_Ctrl3x4x
		{
			get
			{
				return $"{(BitIndex / 16) + 9}:{BitIndex % 16}";
			}
		}

		/// <summary>
		/// VirtualInputsVM.Export splits this text at ':' and parses both parts as integers, so the
		/// "word:bit" form must stay.
		/// </summary>
		public virtual string EIPAss_Ctrl
		{
			get
			{
				return $"{(BitIndex / 16) }:{BitIndex % 16}";
			}
		}

        public virtual string EIPExp_Ctrl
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
                return $"{(BitIndex /16)+8}:{BitIndex % 16}";
            }
        }
    }
}
