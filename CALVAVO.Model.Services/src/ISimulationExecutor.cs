namespace CALVAVO.Model.Services
{
    /// <summary>
    /// Runs a configuration in simulation: inputs are set, the logic is stepped one scan at a
    /// time, and the bit arrays, terminals and timers are read back.
    /// </summary>
    public interface ISimulationExecutor
    {
        bool Start(byte[] configurationBuffer, int bufferLength, uint scanTimeMsec);
        uint Step();
        void SetInput(uint bitArrayIndex, bool onOffState);
        void GetBitArrays(byte[] controlBitArrayPtr, byte[] liveBitArrayPtr, byte[] faultBitArrayPtr, byte[] alternate1BitArrayPtr, byte[] alternate2BitArrayPtr, byte[] alternate3BitArrayPtr, byte[] statusOutputBitArrayPtr, uint maxBitArrayLength);
        void GetTerminalStates(uint moduleIndex, byte[] terminalStatesArrayPtr, uint maxArrayLength);
        uint GetOutputDelayTimerValue(uint outputIndex);
        uint GetFunctionBlockTimerValue(uint outputIndex, ElementTimerType timertype);
    }
}
