/*
 * Carries a count and seven UInt32 status values, set once through a constructor and only readable
 * afterwards.
 */
using System;


namespace CALVAVO.Device
{
    public class IsdChannelInfo
    {
        /// <summary>
        /// Every value starts at zero.
        /// </summary>
        public IsdChannelInfo()
        {
            _count = 0U;
            _OnOffStatus = 0U;
            _FaultStatus = 0U;
            _MarginalStatus = 0U;
            _AlertStatus = 0U;
            _ResetStatus = 0U;
            _ActuatorRecognized = 0U;
            _SeriesStatus = 0U;
        }

        /// <summary>
        /// Arguments are positional and all have the same type, so swapping two of them still
        /// compiles. Keep this order in step with the call in CreateCopy.
        /// </summary>
        public IsdChannelInfo(UInt32 count, UInt32 OnOffStatus, UInt32 FaultStatus, UInt32 MarginalStatus, UInt32 AlertStatus, UInt32 ResetStatus, UInt32 ActuatorRecognized, UInt32 SeriesStatus)
        {
            _count = count;
            _OnOffStatus = OnOffStatus;
            _FaultStatus = FaultStatus;
            _MarginalStatus = MarginalStatus;
            _AlertStatus = AlertStatus;
            _ResetStatus = ResetStatus;
            _ActuatorRecognized = ActuatorRecognized;
            _SeriesStatus = SeriesStatus;
        }

        /// <summary>
        /// All eight fields are value types, so the copy shares nothing with the original.
        /// </summary>
        public IsdChannelInfo CreateCopy()
        {
            return new IsdChannelInfo(_count, _OnOffStatus, _FaultStatus, _MarginalStatus, _AlertStatus, _ResetStatus, _ActuatorRecognized, _SeriesStatus);
        }

        public UInt32 Count { get { return _count; } }
        public UInt32 OnOffStatus { get { return _OnOffStatus; } }
        public UInt32 FaultStatus { get { return _FaultStatus; } }
        public UInt32 MarginalStatus { get { return _MarginalStatus; } }
        public UInt32 AlertStatus { get { return _AlertStatus; } }
        public UInt32 ResetStatus { get { return _ResetStatus; } }
        public UInt32 ActuatorRecognized { get { return _ActuatorRecognized; } }
        public UInt32 SeriesStatus { get { return _SeriesStatus; } }

        /// <summary>
        /// The readonly fields can be assigned only in a constructor, so an instance never changes
        /// after it is created.
        /// </summary>
        private readonly UInt32 _count;
        private readonly UInt32 _OnOffStatus;
        private readonly UInt32 _FaultStatus;
        private readonly UInt32 _MarginalStatus;
        private readonly UInt32 _AlertStatus;
        private readonly UInt32 _ResetStatus;
        private readonly UInt32 _ActuatorRecognized;
        private readonly UInt32 _SeriesStatus;
    }
}
