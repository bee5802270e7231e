/*
 * Estimates a response time and models chains of element-to-element connections.
 * ResponseTimeCalculator picks one of four summed delay formulas from whether the input and output
 * modules sit at index 0. It then adds fixed extra delays for certain input and output element
 * types. LogicalPath holds an ordered, continuous run of input sources from a start element to an
 * end element, and reports the elements and off-delays along it. FindPaths is the entry point: it
 * builds the start element's downstream set once and passes it into the recursive
 * FindPathsInternal, which walks backward from the target element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using log4net;

using CALVAVO.Model.Element;
using CALVAVO.Model.Functional;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Locations;
using DALRITRO.Common;

namespace CALVAVO.Model
{
    public partial class Project
        : INotifyPropertyChanged
    {
        #region ResponseTimeCalculator

        public partial class ResponseTimeCalculator
        {
            private static readonly ILog _log = LogManager.GetLogger
                (typeof (ResponseTimeCalculator));

            /// <summary>
            /// Formula for an input module off the base and an output module on it; STHDB is
            /// counted twice here.
            /// </summary>
            private double ResponseEB {get 
                                        {
                                            return 1000 + 
                                                Debounce + ISTADB + STHDB*2 + FBOLHTX + FBOLST 
                                                + OFFDelay + ODA + SVT;
                                        }}
            /// <summary>
            /// Formula for an input module on the base and an output module off it. STH, OFFDelay
            /// and ODA are only added when OFFDelay is positive, so with OFFDelay = 0 the result is
            /// 1000 + Debounce + FBOLST + SVT + OMT + OMST3.
            /// </summary>
            private double ResponseBE {get 
                                        {
                                            if (OFFDelay > 0)
                                            {
                                                return 1000 + 
                                                    Debounce + (STH + FBOLST + SVT + OMT + OMST3) 
                                                    + OFFDelay + ODA;
                                            }
                                            else
                                            {
                                                return 1000 + 
                                                    Debounce + FBOLST + SVT + OMT + OMST3;
                                            }
                                        }}
            /// <summary>
            /// Formula used when neither module is on the base.
            /// </summary>
            private double ResponseEE {get 
                                        {
                                            return 1000 + 
                                                Debounce + ISTA + FBOLHTX + FBOLST 
                                                + OFFDelay + ODA + OMT + OMST3;
                                        }}

            /// <summary>
            /// Chooses the base formula from the pair of on-base flags: both on base gives
            /// ResponseBB, input only gives ResponseBE, output only gives ResponseEB, and neither
            /// gives ResponseEE. The type-specific additions below are cumulative, so an input type
            /// and an output type can both add delay to the same result.
            /// </summary>
            public double ResponseTimeMicroSeconds
            {
                get
                {
                    double responseTimeMicroSeconds;
                    if (InputModuleOnBase)
                    {
                        if (OutputModuleOnBase)
                        {
                            responseTimeMicroSeconds = ResponseBB;
                        }
                        else
                        {
                            responseTimeMicroSeconds = ResponseBE;
                        }
                    }
                    else
                    {
                        if (OutputModuleOnBase)
                        {
                            responseTimeMicroSeconds = ResponseEB;
                        }
                        else
                        {
                            responseTimeMicroSeconds = ResponseEE;
                        }
                    }
                    if(InputElementType == ElementType.SAFETY_INPUT_BUS_MONITOR)
                    {
                        // A bus-monitor input adds 30000 microseconds (30 ms).
                        responseTimeMicroSeconds += 30000;
                    }
                    if(InputElementType == ElementType.SAFETY_INPUT_SAFETY_MAT)
                    {
                        responseTimeMicroSeconds += Constants.RESPONSE_TIME_SAFETY_MAT_DELAY_USEC;
                    }
                    if(OutputElementType == ElementType.SAFETY_OUTPUT_RELAY)
                    {
                        // A relay output adds 18000 microseconds when MasterId is 4, and the relay
                        // constant for any other MasterId.
                        if(MasterId == 4)
                        {
                            responseTimeMicroSeconds += 18000;
                        }
                        else
                        {
                            responseTimeMicroSeconds += Constants.RESPONSE_TIME_MECHANICAL_RELAY_DELAY_USEC;
                        }
                    }
                    return responseTimeMicroSeconds;
                }
            }

            public TimeSpan ResponseTime
            {
                get
                {
                    // NOTE: We will take the ceiling of the calculated response time
                    return TimeSpan.FromMilliseconds(Math.Ceiling(ResponseTimeMicroSeconds / 1000.0));
                }
            }

            /// <summary>
            /// Module index 0 is what counts as on the base; any other index selects the off-base
            /// terms.
            /// </summary>
            public bool InputModuleOnBase { get { return InputModuleIndex == 0; } }

            public bool OutputModuleOnBase { get { return OutputModuleIndex == 0; } }
        }

        #endregion

        #region LogicalPath

        /// <summary>
        /// Immutable chain of connections in which each source links an output node (Node) of one
        /// element to an input node (Input) of the next.
        /// </summary>
        public class LogicalPath
        {
            private static readonly ILog _log = LogManager.GetLogger
                (typeof (LogicalPath));

            private readonly Element.Base _from;
            private readonly Element.Base _to;
            private readonly InputNode.Source[] _sources;

            /// <summary>
            /// Requires at least one source, because First() throws on an empty sequence. Each
            /// source's input element must be the next source's node element. For example, A-&gt;B
            /// then B-&gt;C is accepted, while A-&gt;B then C-&gt;D throws ArgumentException.
            /// </summary>
            public LogicalPath(IEnumerable<InputNode.Source> sources)
            {
                // The sequence is copied into an array, so it is enumerated only once and the path
                // cannot change afterwards.
                _sources = sources.ToArray();
                _from = _sources.First().Node.Owner.Parent;
                _to = _sources.Last().Input.Owner.Parent;
                for (int i = 1; i < _sources.Length; i++)
                {
                    var inputEle = _sources[i - 1].Input.Owner.Parent;
                    var nodeEle = _sources[i].Node.Owner.Parent;
                    if (inputEle != nodeEle)
                    {
                        throw new ArgumentException
                            ("sources must form continuous logical chain");
                    }
                }
            }

            public Element.Base FromElement { get { return _from; } }
            public Element.Base ToElement { get { return _to; } }

            /// <summary>
            /// Yields the start element, then the receiving element of each source, so n sources
            /// give n+1 elements (A, B, C for two sources). Because the chain is continuous, shared
            /// elements are not repeated.
            /// </summary>
            public IEnumerable<Element.Base> Elements
            {
                get
                {
                    yield return _sources[0].Node.Owner.Parent;
                    foreach (var source in _sources)
                    {
                        yield return source.Input.Owner.Parent;
                    }
                }
            }

            public IEnumerable<OutputNode> OutputNodes
            {
                get
                {
                    foreach (var source in _sources)
                    {
                        yield return source.Node;
                    }
                }
            }

            /// <summary>
            /// Returns the sources through an iterator, so callers cannot modify the internal
            /// array.
            /// </summary>
            public IEnumerable<InputNode.Source> InputSources
            {
                get
                {
                    foreach (var source in _sources)
                    {
                        yield return source;
                    }
                }
            }

            public IEnumerable<InputNode> InputNodes
            {
                get
                {
                    foreach (var source in _sources)
                    {
                        yield return source.Input;
                    }
                }
            }

            public string Description
            {
                get
                {
                    // Produces text like "A => B => C" from each element's FullName.
                    return string.Join(" => ",
                        Elements.Select(
                        (e) =>
                        {
                            return e.FullName;
                        }));
                }
            }

            public int OffDelayBlockCount
            {
                get
                {
                    // Counts elements along the path, including the start element, whose output
                    // delay is an off-delay; elements without an OutputDelay are not counted.
                    return Elements.Where((e) =>
                     {
                         return e.Properties.OutputDelay != null
                            && e.Properties.OutputDelay.DelayType
                            == DelayType.OFF_DELAY;
                     }).Count();
                }
            }

            public TimeSpan OffDelayTotalAmount
            {
                get
                {
                    // Sums the millisecond values of the same off-delay elements that
                    // OffDelayBlockCount counts; a path with none gives TimeSpan.Zero.
                    return TimeSpan.FromMilliseconds(Elements.Where((e) =>
                    {
                        return e.Properties.OutputDelay != null
                           && e.Properties.OutputDelay.DelayType       
                           == DelayType.OFF_DELAY;
                    }).Sum((e) =>
                    {
                        return e.Properties.OutputDelay.DelayValue.TotalMilliseconds;
                    }));
                }
            }

            /// <summary>
            /// Runs lazily: the count is logged only after the caller has enumerated every path,
            /// and nothing is logged if enumeration stops early.
            /// </summary>
            public static IEnumerable<LogicalPath> FindPaths(Element.Base from, Element.Base to)
            {
                int count = 0;
                // The start element plus everything downstream of it is the only set of elements
                // that can lie on a path from it, so the set is used to prune the backward search.
                var fromDownstream = new HashSet<Element.Base>(from.OutputDestinationsRecursive);
                fromDownstream.Add(from);
                foreach (var path in FindPathsInternal(from, to, fromDownstream))
                {
                    count++;
                    yield return path;
                }
                _log.InfoFormat("FindPaths.End({0}, {1}) = {2} different paths"
                    , from.FullName, to.FullName, count);
            }

            /// <summary>
            /// Works backward from the target: for each input node of the target that controls
            /// output, it examines every qualifying source. A source coming directly from the start
            /// element yields a one-source path. Otherwise it recurses to find paths from the start
            /// to that source's element and appends this source. As a result, every returned path
            /// ends with a connection into the target element.
            /// </summary>
            public static IEnumerable<LogicalPath> FindPathsInternal
                (Element.Base from, Element.Base to, HashSet<Element.Base> fromDownstream)
            {
                foreach (var prop in to.Properties.InputNodes)
                {
                    // Input nodes that do not control the output are not part of the logic chain.
                    if (!prop.ControlsOutput) { continue; } // skip this one

                    // Keeps only connected sources that have a node with an owning element, since
                    // FromEle dereferences both, and drops elements outside the downstream set.
                    var fromEles = prop.Sources.Where((source) =>
                    {
                        return source.IsConnected && source.Node != null
                            && source.Node.Owner.Parent != null;
                    }).Select((source) =>
                    {
                        return new
                        {
                            InputSource = source,
                            FromEle = source.Node.Owner.Parent,
                            ToEle = source.Input.Owner.Parent
                        };
                    }).Where((info) => fromDownstream.Contains(info.FromEle))
                    .ToList();

                    foreach (var info in fromEles)
                    {
                        if (info.FromEle == from) // if found origination point
                        {
                            yield return new LogicalPath(new[] { info.InputSource });
                        }
                        else // keep looking for origination point
                        {
                            // Example: start A, target C, with C fed by B and B fed by A. At C,
                            // the source B->C has B != A, so the search recurses to B and finds
                            // [A->B]. Appending B->C then gives [A->B, B->C].
                            foreach (var path in FindPathsInternal(from, info.FromEle, fromDownstream))
                            {
                                yield return new LogicalPath(path.InputSources.Concat(
                                    new[] { info.InputSource }));
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }

}
