// Stand-in for the native simulator behind SimulationInterop, which can't be had here. It is
// compiled into CALVAVO.Model.Services (see its csproj). It runs no controller logic: it keeps the
// control bits that SetInput sets, reports them as the live bits too, and has no faults, status
// outputs, terminals or timers. The simulation job itself runs on MockSimulationExecutor, the
// project's own evaluation of the logic; only the timer reads of SimulationMonitor come here.
using System;

namespace CALVAVO.Model.Services
{
    public static class SimulationInterop
    {
        private const int BIT_ARRAY_BYTES = 32;

        private static readonly byte[] _ControlBits = new byte[BIT_ARRAY_BYTES];
        private static uint _ScanTimeMsec;

        public static bool Start(byte[] configurationBuffer, int bufferLength, ref uint scanTimeMsec)
        {
            Array.Clear(_ControlBits, 0, BIT_ARRAY_BYTES);
            _ScanTimeMsec = scanTimeMsec;
            return configurationBuffer != null && bufferLength > 0;
        }

        public static uint Step()
        {
            return _ScanTimeMsec;
        }

        public static void SetInput(uint bitArrayIndex, bool onOffState)
        {
            byte mask = (byte)(1 << (int)(bitArrayIndex % 8));
            if (onOffState)
            {
                _ControlBits[bitArrayIndex / 8] |= mask;
            }
            else
            {
                _ControlBits[bitArrayIndex / 8] &= (byte)~mask;
            }
        }

        public static void GetBitArrays(byte[] control, byte[] live, byte[] fault, byte[] alternate1, byte[] alternate2, byte[] alternate3, uint maxBitArrayLength)
        {
            int length = (int)Math.Min(maxBitArrayLength, BIT_ARRAY_BYTES);
            Array.Copy(_ControlBits, control, length);
            Array.Copy(_ControlBits, live, length);
            Array.Clear(fault, 0, length);
            Array.Clear(alternate1, 0, length);
            Array.Clear(alternate2, 0, length);
            Array.Clear(alternate3, 0, length);
        }

        public static void GetStatusOutputs(byte[] statusOutputs, uint maxBitArrayLength)
        {
            Array.Clear(statusOutputs, 0, (int)Math.Min(maxBitArrayLength, (uint)statusOutputs.Length));
        }

        public static void GetTerminalStates(uint moduleIndex, byte[] terminalStates, uint maxArrayLength)
        {
            Array.Clear(terminalStates, 0, (int)Math.Min(maxArrayLength, (uint)terminalStates.Length));
        }

        public static uint GetOutputDelayTimerValue(uint outputIndex)
        {
            return 0;
        }

        public static uint GetFBTimerValue(uint functionBlockIndex, ElementTimerType timerType)
        {
            return 0;
        }
    }
}
