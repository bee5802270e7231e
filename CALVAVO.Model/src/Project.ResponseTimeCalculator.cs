using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Enumerations;
using CALVAVO.Model.Rules;

namespace CALVAVO.Model
{
    public partial class Project
    {
        public partial class ResponseTimeCalculator
        {
            #region Constants
            /// <summary>
            /// All timing constants are in microseconds and feed the formula properties below.
            /// </summary>
            public const double SIST = 666;
            public const double SOST = 720;
            public const double MMTC = 720;
            public const double FBOLHT = 1000;
            public const double OMPT = 1000;
            public const double SVT = 600;
            public const double WDPAD = 200;
            public const double IMMT = 30;
            public const double MMTOTA = 60;
            /// <summary>
            /// A special "reset" time - assumes every single delay at once.  This is used for the reset circuit response time along with the 2000ms
            /// for the base time (after everything has returned, the power will need to cycle (2000ms), and then the device will start up and the
            /// reset circuit will respond - for some reason, in our fault tree, we include the IHD (1000ms) wait before an additional 1000ms startup
            /// time (which seems to not occur to return).
            /// </summary>
            public const double IHD = 1000;
            #endregion

            #region Fields
            /// <summary>
            /// FB and OB are the function block and safety output counts, IM and OM the input and
            /// output module counts, and DFB the number of off-delay elements on the path.
            /// </summary>
            public readonly int FB, OB, IM, OM, DFB;
            /// <summary>
            /// Create passes these as TotalMilliseconds * 1000, so they are in microseconds, like the
            /// constants.
            /// </summary>
            public readonly double Debounce, OFFDelay;
            /// <summary>
            /// These are 1-based positions within the input and output module lists, and 0 when the
            /// element's module is not in the list.
            /// </summary>
            public readonly int InputModuleIndex, OutputModuleIndex;
            public readonly ElementType InputElementType;
            public readonly ElementType OutputElementType;
            public readonly int MasterId;
            #endregion

            #region Methods
            #region Private

            /// <summary>
            /// Finds all elements that are immediately downstream from the given element
            /// </summary>
            /// <param name="element"></param>
            /// <returns></returns>
            private static IEnumerable<Element.Base> FindImmediatelyDownstream(Element.Base element)
            {
                // An element fed by several output nodes, or by several inputs from one node, is
                // still yielded only once.
                var alreadyReturned = new HashSet<Element.Base>();

                foreach (OutputNode outputNode in element.Properties.OutputNodes)
                {
                    foreach (InputNode inputNode in outputNode.Destinations)
                    {
                        // Destinations with no owning element are skipped.
                        Element.Base ele = inputNode.Owner.Parent;

                        if (ele != null && !alreadyReturned.Contains(ele))
                        {
                            alreadyReturned.Add(ele);
                            yield return ele;
                        }
                    }
                }
            }

            /// <summary>
            /// Determines how many elements have an off delay between (from input) and (to downstreamElement)
            /// </summary>
            /// <param name="input"></param>
            /// <param name="downstreamElement"></param>
            /// <returns></returns>
            private static Tuple<int, TimeSpan> OffDelayBetween(Element.Base input, Element.Base downstreamElement)
            {
                // Order list of paths into the sort for faster performance (exponentially)
                HashSet<Element.Base> inputFullDownstreamList = new HashSet<Element.Base>(input.OutputDestinationsRecursive.Distinct());

                // The downstream set is built once here and shared through the recursion so
                // membership tests stay constant time.
                return OffDelayBetween(input, downstreamElement, inputFullDownstreamList);
            }
            /// <summary>
            /// Returns the largest off-delay count and the largest total delay over all paths from
            /// input to downstreamElement, each including downstreamElement itself. The two maxima
            /// may come from different paths.
            /// </summary>
            private static Tuple<int, TimeSpan> OffDelayBetween(Element.Base input, Element.Base downstreamElement, HashSet<Element.Base> inputFullDownstreamList)
            {
                // Throw an exception since one is expected
                if (input != downstreamElement && !inputFullDownstreamList.Contains(downstreamElement))
                    throw new ArgumentException("");

                int previous = 0;
                TimeSpan previousTimeSpan = TimeSpan.Zero;

                if (input != downstreamElement)
                {
                    foreach (Element.Base inputSource in downstreamElement.InputSources)
                    {
                        // Only sources on a path from input are followed, which keeps the
                        // recursion inside the input's downstream set.
                        if (input == inputSource || inputFullDownstreamList.Contains(inputSource))
                        {
                            Tuple<int, TimeSpan> result = OffDelayBetween(input, inputSource, inputFullDownstreamList);
                            // Paths are not memoised, so a heavily branched graph revisits shared
                            // elements once per path.
                            if (result.Item1 > previous)
                                previous = result.Item1;
                            if (result.Item2 > previousTimeSpan)
                                previousTimeSpan = result.Item2;
                        }
                    }
                }

                int cur = 0;
                TimeSpan curTimeSpan = TimeSpan.Zero;
                SafetyOutputDelay sod = downstreamElement.Properties.OutputDelay;
                // Only OFF_DELAY counts; other delay types and a missing delay add nothing.
                if (sod != null && sod.DelayType == DelayType.OFF_DELAY)
                {
                    cur = 1;
                    curTimeSpan = sod.DelayValue;
                }

                return new Tuple<int, TimeSpan>(previous + cur, previousTimeSpan + curTimeSpan);
            }
            #endregion
            #region Constructors
            /// <summary>
            /// masterId defaults to 2 when not supplied.
            /// </summary>
            public ResponseTimeCalculator(int fb, int ob, int im, int om, int dfb, double debounce, double offDelay, int inputModuleIndex, int outputModuleIndex, ElementType inputElementType, ElementType outputElementType, int masterId = 2)
            {
                FB = fb;
                OB = ob;
                IM = im;
                OM = om;
                DFB = dfb;
                Debounce = debounce;
                OFFDelay = offDelay;
                InputModuleIndex = inputModuleIndex;
                OutputModuleIndex = outputModuleIndex;
                InputElementType = inputElementType;
                OutputElementType = outputElementType;
                MasterId = masterId;
            }
            #endregion
            #region Public
            public static ResponseTimeCalculator Create(Project project, SafetyOutput output, Element.Base contributingElement)
            {
                List<Module> inputModuleList = project.Modules.OfType<InputModule>().Cast<Module>().ToList();
                List<Module> outputModuleList = project.Modules.OfType<OutputModule>().Cast<Module>().ToList();
                // Throws an ArgumentException if output is not downstream of contributingElement.
                Tuple<int, TimeSpan> offDelay = OffDelayBetween(contributingElement, output);

                ResponseTimeCalculator responseTimeCalculator = new ResponseTimeCalculator(
                    project.FunctionBlocks.Count,
                    project.SafetyOutputs.Count,
                    inputModuleList.Count,
                    outputModuleList.Count,
                    offDelay.Item1,
                    EffectiveDebounce(contributingElement).TotalMilliseconds * 1000,
                    offDelay.Item2.TotalMilliseconds * 1000,
                    inputModuleList.IndexOf(contributingElement.Properties.Module.Value) + 1,
                    outputModuleList.IndexOf(output.Properties.Module.Value) + 1,
                    contributingElement.Type,
                    output.Type,
                    project._masterId
                );

                // ResponseTime is read here only for logging, so building a calculator always
                // evaluates it once.
                _log.DebugFormat("OffDelayBetween {0} => {1} = {2} items {3} ms total response time: {4} ms", contributingElement.FullName, output.FullName, offDelay.Item1, offDelay.Item2.TotalMilliseconds, responseTimeCalculator.ResponseTime.TotalMilliseconds);

                return responseTimeCalculator;
            }

            /// <summary>
            /// This overload takes the off-delay count and total from the caller, so no check is
            /// made that output is downstream of contributingElement.
            /// </summary>
            public static ResponseTimeCalculator Create(Project project, SafetyOutput output, Element.Base contributingElement, int offDelayCount, TimeSpan offDelayTotalAmount)
            {
                List<Module> inputModuleList = project.Modules.OfType<InputModule>().Cast<Module>().ToList();
                List<Module> outputModuleList = project.Modules.OfType<OutputModule>().Cast<Module>().ToList();

                ResponseTimeCalculator responseTimeCalculator = new ResponseTimeCalculator(
                    project.FunctionBlocks.Count,
                    project.SafetyOutputs.Count,
                    inputModuleList.Count,
                    outputModuleList.Count,
                    offDelayCount,     // OFF DELAY between the "output" and "contributing element"
                    EffectiveDebounce(contributingElement).TotalMilliseconds * 1000,
                    offDelayTotalAmount.TotalMilliseconds * 1000,
                    inputModuleList.IndexOf(contributingElement.Properties.Module.Value) + 1,
                    outputModuleList.IndexOf(output.Properties.Module.Value) + 1,
                    contributingElement.Type,
                    output.Type,
                    project._masterId
                );

                _log.DebugFormat("OffDelayBetween {0} => {1} = {2} items {3} ms total response time: {4} ms", contributingElement.FullName, output.FullName, offDelayCount, offDelayTotalAmount.TotalMilliseconds, responseTimeCalculator.ResponseTime.TotalMilliseconds);

                return responseTimeCalculator;
            }

            /// <summary>
            /// Determines the effective debounce duration for the provided contributor
            /// </summary>
            /// <param name="contributor"></param>
            /// <returns></returns>
            private static TimeSpan EffectiveDebounce(Element.Base contributor)
            {
                // An element with no circuit has no debounce.
                if (contributor.Properties.Circuit == null)
                    return TimeSpan.FromMilliseconds(0);

                // Two-channel circuits use the larger of the two debounce times; every other
                // circuit type uses only the closed-to-open debounce.
                switch (contributor.Properties.Circuit.CircuitValue.Type)
                {
                    case CircuitType.DUAL_CHANNEL_2_TERMINAL:
                    case CircuitType.DUAL_CHANNEL_2_TERMINAL_CATEGORY_4:
                    case CircuitType.DUAL_CHANNEL_PNP_SWITCH:
                    case CircuitType.DUAL_CHANNEL_3_TERMINAL:
                    case CircuitType.DUAL_CHANNEL_3_TERMINAL_CATEGORY_4:
                    case CircuitType.DUAL_CHANNEL_4_TERMINAL:
                    case CircuitType.COMPLIMENTARY_2_TERMINAL:
                    case CircuitType.COMPLIMENTARY_PNP_SWITCH:
                    case CircuitType.COMPLIMENTARY_3_TERMINAL:
                    case CircuitType.DUAL_COMPLIMENTARY_4_TERMINAL:
                    case CircuitType.DUAL_COMPLIMENTARY_PNP_SWITCH:
                    case CircuitType.DUAL_COMPLIMENTARY_5_TERMINAL:
                    case CircuitType.SAFETY_MAT_4_TERMINAL:
                        return TimeSpan.FromMilliseconds(
                            Math.Max(contributor.Properties.DebounceTimeClosedOpen != null ? contributor.Properties.DebounceTimeClosedOpen.Value.TotalMilliseconds : 0,
                            contributor.Properties.DebounceTimeOpenClosed != null ? contributor.Properties.DebounceTimeOpenClosed.Value.TotalMilliseconds : 0)
                        );

                    default:
                        return TimeSpan.FromMilliseconds(
                            contributor.Properties.DebounceTimeClosedOpen != null ? contributor.Properties.DebounceTimeClosedOpen.Value.TotalMilliseconds : 0
                        );
                }
            }
            /// <summary>
            /// Determines the effective off delay for the provided safety output
            /// </summary>
            /// <param name="safetyOutput"></param>
            /// <returns></returns>
            private static TimeSpan EffectiveOffDelay(SafetyOutput safetyOutput)
            {
                if (safetyOutput.Properties.OutputDelay == null)
                    return TimeSpan.FromMilliseconds(0);
                else if (safetyOutput.Properties.OutputDelay.DelayType == DelayType.OFF_DELAY)
                    return TimeSpan.FromMilliseconds(safetyOutput.Properties.OutputDelay.DelayValue.TotalMilliseconds);
                return TimeSpan.FromMilliseconds(0);
            }
            #endregion
            #endregion


            #region Formulas
            /// <summary>
            /// Number of input modules used (i.e. Should a sensor trigger, how many modules will need to calculate this sensor in order to determine the effect on safety outputs)
            /// </summary>
            public double IST { get { return IM * ResponseTimeCalculator.SIST; } }
            /// <summary>
            /// OFF Delay amount attached to input modules (if any). If multiple output modules are triggered, only one will contribute here.
            /// </summary>
            public double ODA { get { return DFB * (STH - 1000); } }
            /// <summary>
            /// Number of output modules used for safety outputs
            /// </summary>
            public double OST { get { return OM * ResponseTimeCalculator.SOST; } }
            /// <summary>
            /// How long it takes to build status outputs in function blocks
            /// </summary>
            public double FBOLST { get { return ((FB + OB + 7) / 8) * 1000; } }
            /// <summary>
            /// How long it can take to fully calculate the contributor to a status output module (input module to output module)
            /// </summary>
            public double FBOLHTX { get { return (IM + OM > 0) ? (FBOLHT + FBOLHT) : FBOLHT; } }
            /// <summary>
            /// Base time: is How long it takes for an input module contributor to even be considered valid in the system.
            /// This is the combination of IST + OST + MMT.
            /// </summary>
            public double BT { get { return IST + OST + MMT; } }
            /// <summary>
            /// Round down the base time to the nearest second.
            /// </summary>
            public double BTR { get { return Math.Floor(BT / 1000) * 1000; } }
            /// <summary>
            /// It takes time from the BaseTime to run the function blocks.
            /// </summary>
            public double ST { get { return BT + FBOLST; } }
            /// <summary>
            /// It wait to do hysterisis from the ST above to the FunctionBlockLogic above.
            /// </summary>
            public double STH { get { return BTR + FBOLHTX + FBOLST; } }
            /// <summary>
            /// MMTOTA - Master Module Time Offset During Debounce.
            /// </summary>
            public double STHDB { get { return STH + (MMTOTA * (IM + OM + 1)); } }
            /// <summary>
            /// Determines the index of input module used (To be used in the subtraction of delays below).
            /// </summary>
            public int IMP { get { return (InputModuleIndex != 0) ? ((IM - InputModuleIndex) + 0) : 0; } }
            /// <summary>
            /// Input stack time of the input modules after the current input module.
            /// </summary>
            public double ISTA { get { return IMP * ResponseTimeCalculator.SIST; } }
            /// <summary>
            /// Input stack time of the input modules after the current input module, including the master module time offsets.
            /// </summary>
            public double ISTADB { get { return ISTA + (IMP * ResponseTimeCalculator.MMTOTA); } }

            /// <summary>
            /// OutputModuleIndex - Module index starting with 1 of the current output module.
            /// </summary>
            public int OMPY { get { return OutputModuleIndex; } }

            /// <summary>
            /// Output stack time up to and including the current output module.
            /// </summary>
            public double OMT { get { return OMPY * ResponseTimeCalculator.SOST; } }

            /// <summary>
            /// Master module time - only applies when input or output modules are present.
            /// </summary>
            public double MMT { get { return (IM + OM > 0) ? ResponseTimeCalculator.MMTC : 0.0; } }

            /// <summary>
            /// BM-WDT - Ballpark time out of a device:
            /// BM-WDT (basic soft watchdog time out) is: ST + 1000ms + 1000ms + SVT 600ms + WDPAD 200ms.
            /// </summary>
            public double BMWDT { get { return ST + 1000.0 + 1000.0 + ResponseTimeCalculator.SVT + ResponseTimeCalculator.WDPAD; } }

            /// <summary>
            /// BM-WDT for a 3 sec off delay: ST + 3000ms + SVT 600ms + WDPAD 200ms.
            /// </summary>
            public double BMWDT3 { get { return ST + 3000.0 + ResponseTimeCalculator.SVT + ResponseTimeCalculator.WDPAD; } }

            /// <summary>
            /// Output Module Strategy Time (OMST) - (Round up (ST, 1000) + 2000ms) * 3 + 1000ms, or 0 without output modules.
            /// </summary>
            public double OMST { get { return (OM == 0) ? 0.0 : ((Math.Ceiling(ST / 1000) * 1000.0) + 2000.0) * 3.0 + 1000.0; } }
            /// <summary>
            /// Output Module Strategy Time (OMST) - (Round up (ST, 1000) + 3000ms) * 3 + 1000ms, or 0 without output modules.
            /// </summary>
            public double OMST3 { get { return (OM == 0) ? 0.0 : ((Math.Ceiling(ST / 1000) * 1000.0) + 3000.0) * 3.0 + 1000.0; } }
            /// <summary>
            /// 1000ms + debounce + function block time + off delay + off delay adjustment + BM-WDT (3 sec)
            /// </summary>
            private double ResponseBB { get { return 1000.0 + Debounce + FBOLST + OFFDelay + ODA + BMWDT3; } }
            #endregion
        }
    }
}
