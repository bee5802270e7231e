using System;
using System.Collections.Generic;
using System.Linq;
using CALVAVO.GaldeNo;

namespace CALVAVO.Model.Services
{
    /// <summary>
    /// Runs the project's logic on the PC: the user sets inputs, time advances one scan at a time,
    /// and the states go to a SimulationMonitor as the controller's do in live mode. The logic is
    /// evaluated by MockSimulationExecutor.
    /// </summary>
    public class SimulationService
    {
        private readonly Project _Project;
        private readonly Dictionary<Element.Base, bool> _SavedInputStates = new Dictionary<Element.Base, bool>();
        private readonly BitArrayData _BitArrayData = new BitArrayData();
        private readonly BitArray _StatusOutputs = new BitArray(CommandDSBEBase.BIT_ARRAY_SIZE);
        private ISimulationExecutor _Executor;
        private ulong _ElapsedMsec;

        public SimulationService(Project project)
        {
            _Project = project;
        }

        public SimulationMonitor Monitor { get; private set; }

        public TimeSpan ElapsedTime
        {
            get { return TimeSpan.FromMilliseconds(_ElapsedMsec); }
        }

        /// <summary>
        /// One scan of the project, in milliseconds.
        /// </summary>
        public int StepInterval()
        {
            return Math.Max(1, _Project.ScanTimeMsec);
        }

        /// <summary>
        /// Starts over at time zero with all bits off and a new monitor.
        /// </summary>
        public void InitializeSimulation()
        {
            _ElapsedMsec = 0;
            Monitor = new SimulationMonitor(_Project);
            _Executor = new MockSimulationExecutor(_Project);
            _Executor.Start(new byte[0], 0, (uint)StepInterval());
        }

        /// <summary>
        /// Applies the saved starting states of the inputs that are still in the project, runs one
        /// scan and shows the result.
        /// </summary>
        public void SetInitialStates()
        {
            foreach (Element.Input input in _Project.Inputs)
            {
                bool state;
                if (_SavedInputStates.TryGetValue(input, out state))
                {
                    _Executor.SetInput((uint)_Project.BitIndexes.GetBitIndexViaElement(input), state);
                }
            }
            _Executor.Step();
            UpdateMonitor();
        }

        public bool GetElementLiveBitState(Element.Base element)
        {
            return _BitArrayData.GetBitState(BitArrayData.BIT_ARRAY_ID_LIVE, _Project.BitIndexes.GetBitIndexViaElement(element));
        }

        public void SetInputState(Element.Base element, bool state)
        {
            _Executor.SetInput((uint)_Project.BitIndexes.GetBitIndexViaElement(element), state);
            UpdateMonitor();
        }

        /// <summary>
        /// Remembers the state an input starts with at the next SetInitialStates.
        /// </summary>
        public void SaveInputState(Element.Base element, bool state)
        {
            _SavedInputStates[element] = state;
        }

        /// <summary>
        /// Runs whole scans until the next one would pass the given time; a time already passed
        /// runs none. The monitor is updated either way.
        /// </summary>
        public void StepTimeUntil(TimeSpan until)
        {
            while (_ElapsedMsec + (ulong)StepInterval() <= until.TotalMilliseconds)
            {
                _ElapsedMsec += Math.Max(1, _Executor.Step());
            }
            UpdateMonitor();
        }

        /// <summary>
        /// An input with a monitored reset acts on a press and release, so one left on after a
        /// step is released.
        /// </summary>
        public void ToggleMonitoredInputs()
        {
            foreach (Element.Input input in _Project.Inputs.ToList())
            {
                var monitoredReset = input.Properties.MonitoredReset;
                if (monitoredReset != null && monitoredReset.Value && GetElementLiveBitState(input))
                {
                    SetInputState(input, false);
                }
            }
        }

        private void UpdateMonitor()
        {
            var bitArrays = new byte[7][];
            for (int i = 0; i < bitArrays.Length; i++)
            {
                bitArrays[i] = new byte[CommandDSBEBase.BIT_ARRAY_SIZE];
            }
            _Executor.GetBitArrays(bitArrays[0], bitArrays[1], bitArrays[2], bitArrays[3], bitArrays[4], bitArrays[5], bitArrays[6], CommandDSBEBase.BIT_ARRAY_SIZE);
            _BitArrayData.SetBitArray(BitArrayData.BIT_ARRAY_ID_CONTROL, bitArrays[0], bitArrays[0].Length);
            _BitArrayData.SetBitArray(BitArrayData.BIT_ARRAY_ID_LIVE, bitArrays[1], bitArrays[1].Length);
            _BitArrayData.SetBitArray(BitArrayData.BIT_ARRAY_ID_ALTERNATE0, bitArrays[2], bitArrays[2].Length);
            _BitArrayData.SetBitArray(BitArrayData.BIT_ARRAY_ID_ALTERNATE1, bitArrays[3], bitArrays[3].Length);
            _BitArrayData.SetBitArray(BitArrayData.BIT_ARRAY_ID_ALTERNATE2, bitArrays[4], bitArrays[4].Length);
            _BitArrayData.SetBitArray(BitArrayData.BIT_ARRAY_ID_ALTERNATE3, bitArrays[5], bitArrays[5].Length);
            _StatusOutputs.SetArrayData(bitArrays[6], bitArrays[6].Length);
            Monitor.UpdateMonitor(_ElapsedMsec, ControlModeType.NORMAL, _BitArrayData, _StatusOutputs);
        }
    }
}
