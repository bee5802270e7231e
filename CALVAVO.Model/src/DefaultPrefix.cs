/*
 * Holds the short text prefixes that mark each kind of element, grouped as logic gates, function
 * blocks, plain and virtual non-safety inputs, safety inputs, outputs and the project. Each value
 * is a const, so it is copied into every assembly that reads it when that assembly is compiled; a
 * change takes effect there only after a rebuild.
 */
using System;

namespace CALVAVO.Model
{
    /// <summary>
    /// Static class of default prefix strings
    /// </summary>
    public static class DefaultPrefix
    {
        //Logic
        public const String NOTGate = "NOT";
        public const String ANDGate = "A";
        public const String NANDGate = "NA";
        /// <summary>
        /// Some prefixes begin with others: NO starts NOT, O starts ON, OS and OneShot, E starts
        /// ED, EDM and ES, and M starts MO, MR, ME and MSP. Text matched with a starts-with test
        /// must therefore try the longer prefix first.
        /// </summary>
        public const String ORGate = "O";
        public const String NORGate = "NO";
        public const String XORGate = "XO";
        public const String SRFlipFlop = "SR";
        public const String RSFlipFlop = "RS";

        //Function
        public const String BypassBlock = "B";
        public const String Delay = "D";
        public const String OneShot = "OneShot";
        public const String EnablingDeviceBlock = "E";
        public const String MutingBlock = "M";
        public const String MutingTHCBlock = "T";
        public const String LatchResetBlock = "LR";
        public const String PressControlBlock = "PC";
        public const String ModeBlock = "MO";
        public const String PressControlInputs = "PI";

        public const String CancelOffDelay = "CD";
        public const String ManualReset = "MR";
        public const String MuteEnable = "ME";
        public const String OnOff = "ON";

        /// <summary>
        /// Each virtual prefix is its plain counterpart above with V in front, for example CD
        /// becomes VCD and MR becomes VMR.
        /// </summary>
        public const String VirtualCancelOffDelay = "VCD";
        public const String VirtualManualReset = "VMR";
        public const String VirtualMuteEnable = "VME";
        public const String VirtualOnOff = "VON";

        //Input
        public const String AdjustableValveMonitor = "AVM";
        public const String BypassSwitch = "BP";
        public const String EmergencyStop = "ES";
        public const String BusMonitor = "BM";
        public const String EnablingDevice = "ED";
        public const String ExternalDeviceMonitoring = "EDM";
        public const String GateSwitch = "GS";
        public const String MutingSensorPair = "MSP";
        public const String OpticalSensor = "OS";
        public const String ProtectiveStop = "PS";
        public const String RopePull = "RP";
        public const String SafetyMat = "SM";
        public const String TwoHandControl = "TC";
        public const String ISDDevice = "DCD";
        public const String PressControlMuteSensor = "PCMS";
        public const String PressControlSQS = "SQS";
        public const String FootPedal = "FS";
        public const String CycleStart = "CS";


        //Output
        public const String RelaySafetyOutput = "RO";
        public const String SolidStateSafetyOutput = "SO";
        public const String StatusOutput = "STAT";
        /// <summary>
        /// VirtualStatusOutput uses VSO rather than V plus STAT, so the V rule from the virtual
        /// inputs does not carry over to status outputs.
        /// </summary>
        public const String VirtualStatusOutput = "VSO";

        public const String Project = "PROJ";
    }
}
