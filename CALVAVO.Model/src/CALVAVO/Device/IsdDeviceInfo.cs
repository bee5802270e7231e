/*
 * Holds one device's status snapshot: a channel and an offset, twenty boolean flags and fourteen
 * further numeric counters and readings. The long constructor fills everything. Afterwards only
 * Channel and DeviceOffset can change, and the rest are exposed through get-only properties.
 * CreateCopy rebuilds an instance by passing every field back to that constructor in the same
 * order, so the copy is independent of the original.
 */
using CALVAVO.Networking;
using System;

namespace CALVAVO.Device
{
    public class IsdDeviceInfo
    {
        /// <summary>
        /// Leaves every field at its default: 0 for numbers and false for flags.
        /// </summary>
        public IsdDeviceInfo()
        {
        }

        /// <summary>
        /// Arguments are positional and many share a type, so swapping two flags or two counters
        /// compiles without warning. The order here must stay in step with the argument list in
        /// CreateCopy.
        /// </summary>
        public IsdDeviceInfo(UInt32 Channel, UInt32 DeviceOffset, Boolean EF, Boolean RES, Boolean BE, Boolean CE, Boolean FB, Boolean BB, Boolean RB, Boolean QS, Boolean E2, Boolean E1, Boolean LS, Boolean UW, Boolean UF, Boolean Q2, Boolean Q1, Boolean MF, Boolean MQ, Boolean MS, Boolean RS, Boolean HC, Int32 RemTeach, Int32 DeviceID, Int32 CounterBB, Int32 CounterQ, UInt32 CounterVu, UInt32 ADC_Temp, UInt32 ADC_Dist, UInt32 ADC_Supply, Int32 CompanyExp, Int32 CompanyRec, UInt32 RFIDExp, UInt32 RFIDRec, UInt32 SRFErrorA, UInt32 SRFErrorB)
        {
            _Channel = Channel;
            _DeviceOffset = DeviceOffset;
            _EF = EF;
            _RES = RES;
            _BE = BE;
            _CE = CE;
            _FB = FB;
            _BB = BB;
            _RB = RB;
            _QS = QS;
            _E2 = E2;
            _E1 = E1;
            _LS = LS;
            _UW = UW;
            _UF = UF;
            _Q2 = Q2;
            _Q1 = Q1;
            _MF = MF;
            _MQ = MQ;
            _MS = MS;
            _RS = RS;
            _HC = HC;
            _RemTeach = RemTeach;
            _DeviceID = DeviceID;
            _CounterBB = CounterBB;
            _CounterQ = CounterQ;
            _CounterVu = CounterVu;
            _ADC_Temp = ADC_Temp;
            _ADC_Dist = ADC_Dist;
            _ADC_Supply = ADC_Supply;
            _CompanyExp = CompanyExp;
            _CompanyRec = CompanyRec;
            _RFIDExp = RFIDExp;
            _RFIDRec = RFIDRec;
            _SRFErrorA = SRFErrorA;
            _SRFErrorB = SRFErrorB;
        }

        /// <summary>
        /// Every field is a value type, so the new instance shares no state with this one. Adding a
        /// field means adding it to the constructor and to this call at the same position;
        /// otherwise copies keep its default value.
        /// </summary>
        public IsdDeviceInfo CreateCopy()
        {
            return new IsdDeviceInfo(_Channel, _DeviceOffset, _EF, _RES, _BE, _CE, _FB, _BB, _RB, _QS, _E2, _E1, _LS, _UW, _UF, _Q2, _Q1, _MF, _MQ, _MS, _RS, _HC, _RemTeach, _DeviceID, _CounterBB, _CounterQ, _CounterVu, _ADC_Temp, _ADC_Dist, _ADC_Supply, _CompanyExp, _CompanyRec, _RFIDExp, _RFIDRec, _SRFErrorA, _SRFErrorB);
        }

        /// <summary>
        /// Channel is one of only two settable properties. Setting it on a copy leaves the original
        /// unchanged.
        /// </summary>
        public UInt32 Channel
        {
            get
            {
                return _Channel;
            }
            set
            {
                _Channel = value;
            }
        }

        /// <summary>
        /// DeviceOffset is the other settable property; like Channel, it is not checked against any
        /// range here.
        /// </summary>
        public UInt32 DeviceOffset
        {
            get
            {
                return this._DeviceOffset;
            }
            set
            {
                this._DeviceOffset = value;
            }
        }

        /// <summary>
        /// From here on every property is read-only; a different value needs a new instance built
        /// through the long constructor.
        /// </summary>
        public Boolean EF
        {
            get
            {
                return this._EF;
            }
        }

        public Boolean RES
        {
            get
            {
                return this._RES;
            }
        }

        public Boolean BE
        {
            get
            {
                return this._BE;
            }
        }

        public Boolean CE
        {
            get
            {
                return this._CE;
            }
        }

        public Boolean FB
        {
            get
            {
                return this._FB;
            }
        }

        public Boolean BB
        {
            get
            {
                return this._BB;
            }
        }

        public Boolean RB
        {
            get
            {
                return this._RB;
            }
        }

        public Boolean QS
        {
            get
            {
                return this._QS;
            }
        }

        public Boolean E2
        {
            get
            {
                return this._E2;
            }
        }

        public Boolean E1
        {
            get
            {
                return this._E1;
            }
        }

        public Boolean LS
        {
            get
            {
                return this._LS;
            }
        }

        public Boolean UW
        {
            get
            {
                return this._UW;
            }
        }

        public Boolean UF
        {
            get
            {
                return this._UF;
            }
        }

        public Boolean Q2
        {
            get
            {
                return this._Q2;
            }
        }

        public Boolean Q1
        {
            get
            {
                return this._Q1;
            }
        }

        public Boolean MF
        {
            get
            {
                return this._MF;
            }
        }

        public Boolean MQ
        {
            get
            {
                return this._MQ;
            }
        }

        public Boolean MS
        {
            get
            {
                return this._MS;
            }
        }

        public Boolean RS
        {
            get
            {
                return this._RS;
            }
        }

        public Boolean HC
        {
            get
            {
                return this._HC;
            }
        }

        /// <summary>
        /// RemTeach, DeviceId, CounterBB, CounterQ, CompanyExp and CompanyRec are signed Int32,
        /// while the other numbers are UInt32. Keep this split when copying values in or out,
        /// because a negative value does not fit a UInt32.
        /// </summary>
        public Int32 RemTeach
        {
            get
            {
                return this._RemTeach;
            }
        }

        /// <summary>
        /// Reads _DeviceID; the property name is spelled DeviceId, while the constructor parameter
        /// and field use DeviceID.
        /// </summary>
        public Int32 DeviceId
        {
            get
            {
                return this._DeviceID;
            }
        }

        public Int32 CounterBB
        {
            get
            {
                return this._CounterBB;
            }
        }

        public Int32 CounterQ
        {
            get
            {
                return this._CounterQ;
            }
        }

        public UInt32 CounterVu
        {
            get
            {
                return this._CounterVu;
            }
        }

        /// <summary>
        /// The three ADC values are kept exactly as passed in; no scaling or conversion is applied
        /// here.
        /// </summary>
        public UInt32 ADC_Temp
        {
            get
            {
                return this._ADC_Temp;
            }
        }

        public UInt32 ADC_Dist
        {
            get
            {
                return this._ADC_Dist;
            }
        }

        public UInt32 ADC_Supply
        {
            get
            {
                return this._ADC_Supply;
            }
        }

        public Int32 CompanyExp
        {
            get
            {
                return this._CompanyExp;
            }
        }

        public Int32 CompanyRec
        {
            get
            {
                return this._CompanyRec;
            }
        }

        /// <summary>
        /// RFIDExp and RFIDRec are stored as given; nothing in this type compares them.
        /// </summary>
        public UInt32 RFIDExp
        {
            get
            {
                return this._RFIDExp;
            }
        }

        public UInt32 RFIDRec
        {
            get
            {
                return this._RFIDRec;
            }
        }

        public UInt32 SRFErrorA
        {
            get
            {
                return this._SRFErrorA;
            }
        }

        public UInt32 SRFErrorB
        {
            get
            {
                return this._SRFErrorB;
            }
        }

        /// <summary>
        /// These fields are not readonly, but only the constructor and the Channel and DeviceOffset
        /// setters assign them.
        /// </summary>
        UInt32 _Channel;
        UInt32 _DeviceOffset;
        Boolean _EF;
        Boolean _RES;
        Boolean _BE;
        Boolean _CE;
        Boolean _FB;
        Boolean _BB;
        Boolean _RB;
        Boolean _QS;
        Boolean _E2;
        Boolean _E1;
        Boolean _LS;
        Boolean _UW;
        Boolean _UF;
        Boolean _Q2;
        Boolean _Q1;
        Boolean _MF;
        Boolean _MQ;
        Boolean _MS;
        Boolean _RS;
        Boolean _HC;
        Int32 _RemTeach;
        Int32 _DeviceID;
        Int32 _CounterBB;
        Int32 _CounterQ;
        UInt32 _CounterVu;
        UInt32 _ADC_Temp;
        UInt32 _ADC_Dist;
        UInt32 _ADC_Supply;
        Int32 _CompanyExp;
        Int32 _CompanyRec;
        UInt32 _RFIDExp;
        UInt32 _RFIDRec;
        UInt32 _SRFErrorA;
        UInt32 _SRFErrorB;
    };
}
