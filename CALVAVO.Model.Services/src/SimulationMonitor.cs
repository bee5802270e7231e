/*
 * Turns each snapshot of simulated controller bits into events for elements, connections, timers,
 * terminals, up time, control mode and fault records. UpdateMonitor is the entry point. It checks
 * its arguments, keeps the timing logs and reports up time and control-mode changes. It then calls
 * UpdateConnectionPoints, which compares the cached bits with the new ones for each connection
 * point and asks UpdateTimerProgress, ElementIsInLiveMode and GetFunctionalBlockTimerType for
 * timer values from SimulationInterop. After that it refreshes the safety output trackers, status
 * outputs and bit logs. Last, it copies the new data into the caches that the next call compares
 * against, so that copy must stay last.
 */
using CALVAVO.GaldeNo;
using CALVAVO.Model.Element;
using CALVAVO.Model.FunctionBlock;
using CALVAVO.Model.NonSafetyInput;
using CALVAVO.Model.Property;
using CALVAVO.Model.SafetyInput;
using CALVAVO.Model.Terminals;
using EnablingDevice = CALVAVO.Model.FunctionBlock.EnablingDevice;
using Block = CALVAVO.Model.Element.Block;
using Input = CALVAVO.Model.Element.Input;

namespace CALVAVO.Model.Services
{
	/// <summary>
	/// Declares no fields. The caches, trackers, connection points, logs and flags it reads come
	/// from FunctionalMonitorBase; this class supplies the simulation-specific update and debounce
	/// behaviour.
	/// </summary>
	public class SimulationMonitor : FunctionalMonitorBase
	{
		/// <summary>
		/// Only hands the project to the base; the update code later reads it as _Project for
		/// status outputs, safety outputs and function block order.
		/// </summary>
		public SimulationMonitor(Project project)
			: base(project)
		{
		}

		/// <summary>
		/// Call once per controller scan with the latest bits. Every ON/OFF transition is worked
		/// out against the data cached by the previous call, so skipping or reordering calls
		/// changes which edges are seen.
		/// </summary>
		public override void UpdateMonitor(ulong controllerElapsedMsec, ControlModeType controlMode, BitArrayData newBitArrayData, BitArray newStatusOutputsData)
		{
			// These locals are declared once and overwritten for each enabled tracker. source
			// holds the element behind a reset input whose override is being set.
			CALVAVO.Model.Element.Base source = null;
			bool controlBitState = false;
			bool liveBitState = false;
			bool alternate1BitState = false;
			bool alternate2BitState = false;
			bool alternate3BitState = false;
			// The number of oldest lockout entries to drop so that the log does not grow past
			// MAXIMUM_LOG_ENTRIES.
			int removeIndex_LockoutStates = 0;
			if (newBitArrayData == null)
			{
				throw new System.ArgumentNullException("bitArray");
			}
			if (newStatusOutputsData == null)
			{
				throw new System.ArgumentNullException("statusOutputsBitArray");
			}
			// _LogTimingData asks for logging, and _LogTimingDataActive records that logging has
			// started. On the first logging pass the start time is stamped; each later pass moves
			// only the end time.
			if (_LogTimingData)
			{
				if (!_LogTimingDataActive)
				{
					_LogStartDateTime = System.DateTime.Now;
					_LogTimingDataActive = true;

					// Seeds an empty lockout log with the current mode, so the log has a known
					// starting state before any transition is recorded.
					if (_LockoutStatesTimeStamps.Count <= 0)
					{
						_LockoutStatesTimeStamps.Add(controllerElapsedMsec);
						_LockoutStatesLog.Add(controlMode == ControlModeType.SYSTEM_LOCKOUT);
					}
				}

				_LogEndDateTime = System.DateTime.Now;
			}
			// Throttles up-time events to one per UP_TIME_UPDATE_INTERVAL_MSEC. Both values are
			// ulong, so if the elapsed count goes backwards the subtraction wraps to a large
			// number, the event fires and the baseline resets.
			if ((controllerElapsedMsec - _PreviousElapsedMsec) >= UP_TIME_UPDATE_INTERVAL_MSEC)
			{
				FireEvent_StateChangedUpTime(controllerElapsedMsec);
				_PreviousElapsedMsec = controllerElapsedMsec;
			}
			_ControllerElapsedMsec = controllerElapsedMsec;
			// Mode events fire only on a real change. The lockout log records only moves into or
			// out of SYSTEM_LOCKOUT; a switch between two other modes adds no entry but still
			// updates _ControlMode and fires the event.
			if (_ControlMode != controlMode)
			{
				if (_LogTimingDataActive)
				{
					if (_LockoutStatesTimeStamps.Count <= 0)
					{
						_LockoutStatesTimeStamps.Add(controllerElapsedMsec);
						_LockoutStatesLog.Add(controlMode == ControlModeType.SYSTEM_LOCKOUT);
					}
					else
					{
						if ((_ControlMode == ControlModeType.SYSTEM_LOCKOUT) && (controlMode != ControlModeType.SYSTEM_LOCKOUT))
						{
							_LockoutStatesTimeStamps.Add(controllerElapsedMsec);
							_LockoutStatesLog.Add(false);
						}
						else if ((_ControlMode != ControlModeType.SYSTEM_LOCKOUT) && (controlMode == ControlModeType.SYSTEM_LOCKOUT))
						{
							_LockoutStatesTimeStamps.Add(controllerElapsedMsec);
							_LockoutStatesLog.Add(true);
						}
						// Trims from the front so the newest entries survive. For example, with a
						// limit of 100 and 101 entries, one timestamp and its paired flag are
						// removed. Both lists are trimmed by the same count to keep them
						// index-aligned.
						removeIndex_LockoutStates = System.Convert.ToInt32(_LockoutStatesTimeStamps.Count - MAXIMUM_LOG_ENTRIES);
						if (removeIndex_LockoutStates > 0)
						{
							_LockoutStatesTimeStamps.RemoveRange(0, removeIndex_LockoutStates);
							_LockoutStatesLog.RemoveRange(0, removeIndex_LockoutStates);
						}
					}
				}
				_ControlMode = controlMode;
				FireEvent_StateChangedControlMode(controlMode);
			}
			// Runs before the trackers are evaluated. It may clear ALTERNATE2 bits in
			// newBitArrayData for manual-reset elements, and those cleared bits are what the rest
			// of this call, the log and the cache see.
			UpdateConnectionPoints(newBitArrayData);
			// Cleared only after UpdateConnectionPoints has used it, so setting the flag forces a
			// terminal injection for every safety output on just one pass.
			_ForceInitialSafetyOutputTerminalsUpdate = false;
			// Trackers are rebuilt from scratch each pass: latches are reset, the output state and
			// reset-input overrides are set, contributors are visited, and then input states are
			// latched. The overrides are therefore in place before the contributors are visited.
			foreach (SafetyOutputTracker safetyOutputTracker in _SafetyOutputTrackers)
			{
				if (safetyOutputTracker.IsEnabled)
				{
					controlBitState = newBitArrayData.GetBitState(BitArrayData.BIT_ARRAY_ID_CONTROL, safetyOutputTracker.BitIndex);
					liveBitState = newBitArrayData.GetBitState(BitArrayData.BIT_ARRAY_ID_LIVE, safetyOutputTracker.BitIndex);
					alternate1BitState = newBitArrayData.GetBitState(BitArrayData.BIT_ARRAY_ID_ALTERNATE1, safetyOutputTracker.BitIndex);
					alternate2BitState = newBitArrayData.GetBitState(BitArrayData.BIT_ARRAY_ID_ALTERNATE2, safetyOutputTracker.BitIndex);
					alternate3BitState = newBitArrayData.GetBitState(BitArrayData.BIT_ARRAY_ID_ALTERNATE3, safetyOutputTracker.BitIndex);
					bool alternate0BitState = newBitArrayData.GetBitState(BitArrayData.BIT_ARRAY_ID_ALTERNATE0, safetyOutputTracker.BitIndex);
					safetyOutputTracker.ResetAllInputLatches();
					// ALTERNATE0 takes priority and marks the output FAULT whatever the other bits
					// say. When a fault-reset input is wired, only its first connected source's
					// parent element is overridden to INPUT_READY.
					if (alternate0BitState)
					{
						safetyOutputTracker.OutputState = TrackerStateType.FAULT;
						if (safetyOutputTracker.SafetyOutput.Properties.InputNodeFaultReset.ConnectedSourcesCount > 0)
						{
							source = safetyOutputTracker.SafetyOutput.Properties.InputNodeFaultReset.ConnectedSources[0].Node.Owner.Parent;
							safetyOutputTracker.SetInputOverrideState(source, TrackerStateType.INPUT_READY);
						}
					}
					else
					{
						// ALTERNATE1 together with exactly one of CONTROL and LIVE means a delay
						// is running. CONTROL on with LIVE off gives off-delay pending, and the
						// reverse gives on-delay pending. For example, CONTROL=1, LIVE=0, ALT1=1
						// gives SAFETY_OUTPUT_OFF_DELAY_PENDING, while CONTROL=1, ALT1=0 falls
						// through to SAFETY_OUTPUT_ON.
						if (controlBitState && !liveBitState && alternate1BitState)
						{
							safetyOutputTracker.OutputState = TrackerStateType.SAFETY_OUTPUT_OFF_DELAY_PENDING;
						}
						else if (!controlBitState && liveBitState && alternate1BitState)
						{
							safetyOutputTracker.OutputState = TrackerStateType.SAFETY_OUTPUT_ON_DELAY_PENDING;
						}
						else if (controlBitState)
						{
							safetyOutputTracker.OutputState = TrackerStateType.SAFETY_OUTPUT_ON;
						}
						else
						{
							safetyOutputTracker.OutputState = TrackerStateType.SAFETY_OUTPUT_OFF;
							// With the output off but LIVE set, the first source of the
							// latch-reset input is marked ready. The reset-enable source is also
							// marked ready, but only when it is an IPhysicalElement.
							if (liveBitState && (safetyOutputTracker.SafetyOutput.Properties.InputNodeLatchReset.ConnectedSources.Count > 0))
							{
								source = safetyOutputTracker.SafetyOutput.Properties.InputNodeLatchReset.ConnectedSources[0].Node.Owner.Parent;
								safetyOutputTracker.SetInputOverrideState(source, TrackerStateType.INPUT_READY);
								if (safetyOutputTracker.SafetyOutput.Properties.InputNodeResetEnable.ConnectedSources.Count > 0)
								{
									source = safetyOutputTracker.SafetyOutput.Properties.InputNodeResetEnable.ConnectedSources[0].Node.Owner.Parent;
									if (source is IPhysicalElement)
									{
										safetyOutputTracker.SetInputOverrideState(source, TrackerStateType.INPUT_READY);
									}
								}
							}
						}
					}
					// Every element wired to any input node of the safety output is passed to
					// RecurseSafetyOutputContributors with the current bits.
					foreach (InputNode inputNode in safetyOutputTracker.SafetyOutput.Properties.InputNodes)
					{
						foreach (InputNode.Source connectedSource in inputNode.ConnectedSources)
						{
							RecurseSafetyOutputContributors(newBitArrayData, safetyOutputTracker, connectedSource.Node.Owner.Parent);
						}
					}
					safetyOutputTracker.LatchAllInputStates();
				}
			}
			// Each status output index is compared with the cached status bits. When
			// _ForceUpdateStatusOutputs is set, unchanged bits are promoted to changed ones, so
			// every status output re-fires its state. For example, a bit that was on and stays on
			// reports BIT_SAME_ON, which becomes BIT_CHANGED_ON.
			for (int i = 0; i < _Project.StatusOutputs.Count; i++)
			{
				BitTransitionType bitTransitionType = _CachedStatusOutputsData.ComputeNewBitState(newStatusOutputsData, i);
				if (_ForceUpdateStatusOutputs)
				{
					if (bitTransitionType == BitTransitionType.BIT_SAME_ON)
					{
						bitTransitionType = BitTransitionType.BIT_CHANGED_ON;
					}
					else if (bitTransitionType == BitTransitionType.BIT_SAME_OFF)
					{
						bitTransitionType = BitTransitionType.BIT_CHANGED_OFF;
					}
				}
				if (bitTransitionType == BitTransitionType.BIT_CHANGED_ON)
				{
					FireEvent_StateChangedElement(_Project.StatusOutputs[i], OperatingStateType.ON, true, false, false, false, false, false);
					// Only indicator and level terminal types, judged by the circuit's first
					// terminal, get a terminal state injection; other types get only the element
					// event.
					switch (_Project.StatusOutputs[i].Properties.Circuit.TerminalsValue[0].Type)
					{
						case TerminalType.kIndicatorGreen:
						case TerminalType.kIndicatorRed:
						case TerminalType.kIndicatorOrange:
						case TerminalType.kIndicatorBlue:
						case TerminalType.kLevelGreen:
						case TerminalType.kLevelRed:
						case TerminalType.kLevelOrange:
						case TerminalType.kLevelBlue:
							InjectStatusOutputTerminalStateChange(_Project.StatusOutputs[i], true);
							break;
					}
				}
				else if (bitTransitionType == BitTransitionType.BIT_CHANGED_OFF)
				{
					FireEvent_StateChangedElement(_Project.StatusOutputs[i], OperatingStateType.OFF, false, false, false, false, false, false);
					switch (_Project.StatusOutputs[i].Properties.Circuit.TerminalsValue[0].Type)
					{
						case TerminalType.kIndicatorGreen:
						case TerminalType.kIndicatorRed:
						case TerminalType.kIndicatorOrange:
						case TerminalType.kIndicatorBlue:
						case TerminalType.kLevelGreen:
						case TerminalType.kLevelRed:
						case TerminalType.kLevelOrange:
						case TerminalType.kLevelBlue:
							InjectStatusOutputTerminalStateChange(_Project.StatusOutputs[i], false);
							break;
					}
				}
			}
			// Cleared after the loop, so a forced refresh affects exactly one call.
			_ForceUpdateStatusOutputs = false;
			if (_LogTimingDataActive)
			{
				// A bit snapshot is appended on the first logged pass, or when either array
				// differs from the cached previous pass. This comparison relies on the caches not
				// yet being overwritten with the new data. Copies are stored rather than the
				// caller's objects, and timestamps, bit data and status data stay index-aligned.
				if (_BitArrayTimeStamps.Count <= 0)
				{
					BitArrayData bitArrayDataCopy = new BitArrayData();
					BitArray statusOutputsDataCopy = new BitArray(_CachedStatusOutputsData.ArrayLength);
					bitArrayDataCopy.Copy(newBitArrayData);
					statusOutputsDataCopy.Copy(newStatusOutputsData);
					_BitArrayTimeStamps.Add(_ControllerElapsedMsec);
					_BitArrayDataLog.Add(bitArrayDataCopy);
					_StatusOutputsDataLog.Add(statusOutputsDataCopy);
				}
				else
				{
					if (!_CachedBitArrayData.DoesMatch(newBitArrayData) || !_CachedStatusOutputsData.DoesMatch(newStatusOutputsData))
					{
						BitArrayData bitArrayDataCopy = new BitArrayData();
						BitArray statusOutputsDataCopy = new BitArray(_CachedStatusOutputsData.ArrayLength);
						bitArrayDataCopy.Copy(newBitArrayData);
						statusOutputsDataCopy.Copy(newStatusOutputsData);
						_BitArrayTimeStamps.Add(_ControllerElapsedMsec);
						_BitArrayDataLog.Add(bitArrayDataCopy);
						_StatusOutputsDataLog.Add(statusOutputsDataCopy);
					}
				}
				// Trims the three snapshot lists together by the same count, dropping the oldest
				// entries so at most MAXIMUM_LOG_ENTRIES remain.
				int removeCount = System.Convert.ToInt32(_BitArrayTimeStamps.Count - MAXIMUM_LOG_ENTRIES);
				if (removeCount > 0)
				{
					_BitArrayTimeStamps.RemoveRange(0, removeCount);
					_BitArrayDataLog.RemoveRange(0, removeCount);
					_StatusOutputsDataLog.RemoveRange(0, removeCount);
				}
			}
			// The new data becomes the baseline for the next call's transition checks and log
			// comparison.
			_CachedBitArrayData.Copy(newBitArrayData);
			_CachedStatusOutputsData.Copy(newStatusOutputsData);
		}

		/// <summary>
		/// For each connection point, computes six bit transitions against the cache. When any of
		/// them changes, it picks an operating state and fires element and connection events. It
		/// also handles latch resets and safety output terminal injections, then reports timer
		/// progress.
		/// </summary>
		private void UpdateConnectionPoints(BitArrayData newBitArrayData)
		{
			foreach (ConnectionPoint connectionPoint in _ConnectionPoints)
			{
				BitTransitionType controlBitTransitionType = _CachedBitArrayData.ComputeNewBitState(newBitArrayData, BitArrayData.BIT_ARRAY_ID_CONTROL, connectionPoint.BitIndex);
				BitTransitionType liveBitTransitionType = _CachedBitArrayData.ComputeNewBitState(newBitArrayData, BitArrayData.BIT_ARRAY_ID_LIVE, connectionPoint.BitIndex);
				BitTransitionType alternate0BitTransitionType = _CachedBitArrayData.ComputeNewBitState(newBitArrayData, BitArrayData.BIT_ARRAY_ID_ALTERNATE0, connectionPoint.BitIndex);
				BitTransitionType alternate1BitTransitionType = _CachedBitArrayData.ComputeNewBitState(newBitArrayData, BitArrayData.BIT_ARRAY_ID_ALTERNATE1, connectionPoint.BitIndex);
				BitTransitionType alternate2BitTransitionType = _CachedBitArrayData.ComputeNewBitState(newBitArrayData, BitArrayData.BIT_ARRAY_ID_ALTERNATE2, connectionPoint.BitIndex);
				BitTransitionType alternate3BitTransitionType = _CachedBitArrayData.ComputeNewBitState(newBitArrayData, BitArrayData.BIT_ARRAY_ID_ALTERNATE3, connectionPoint.BitIndex);
				// For IManualReset elements, a set or changing ALTERNATE2 bit is cleared in the
				// caller's data and treated as staying off. As a result, no ALTERNATE2 edge is
				// reported for these elements, and the cleared bit becomes the next cached state.
				if ((connectionPoint.Element is IManualReset) && (alternate2BitTransitionType != BitTransitionType.BIT_SAME_OFF))
				{
					newBitArrayData.SetBitState(BitArrayData.BIT_ARRAY_ID_ALTERNATE2, connectionPoint.BitIndex, false);
					alternate2BitTransitionType = BitTransitionType.BIT_SAME_OFF;
				}
				bool terminalInjected = false;
				// Element and connection events fire only when BitChangedState reports a change on
				// at least one of the six bits; steady states produce no events here.
				if (BitChangedState(controlBitTransitionType) || BitChangedState(liveBitTransitionType) || BitChangedState(alternate0BitTransitionType) || BitChangedState(alternate1BitTransitionType) || BitChangedState(alternate2BitTransitionType) || BitChangedState(alternate3BitTransitionType))
				{
					OperatingStateType operatingState = OperatingStateType.OFF;
					// For a PressControl block, CONTROL or any of ALTERNATE1 to ALTERNATE3 gives
					// ON, but ALTERNATE0 overrides that with FAULT, and a fault record is sent
					// only on its rising edge. Any other block is ON only when CONTROL is on.
					if (connectionPoint.Element is Block)
					{
						if (connectionPoint.Element is PressControl)
						{
							if (BitIsOnOrTurnedOn(controlBitTransitionType) || BitIsOnOrTurnedOn(alternate1BitTransitionType) || BitIsOnOrTurnedOn(alternate2BitTransitionType) || BitIsOnOrTurnedOn(alternate3BitTransitionType))
							{
								operatingState = OperatingStateType.ON;
							}
							if (BitIsOnOrTurnedOn(alternate0BitTransitionType))
							{
								operatingState = OperatingStateType.FAULT;
								if (alternate0BitTransitionType == BitTransitionType.BIT_CHANGED_ON)
								{
									FireEvent_StateChangedLockoutLogRecords(new System.Collections.Generic.List<FaultLogRecord>
									{
										new FaultLogRecord(0, 0U, 1, 0, 62487, connectionPoint.Element.Properties.Name.Value, 0)
									});
								}
							}
						}
						else if (BitIsOnOrTurnedOn(controlBitTransitionType))
						{
							operatingState = OperatingStateType.ON;
						}
					}
					else
					{
						// A falling ALTERNATE0 sends an empty record list.
						if (alternate0BitTransitionType == BitTransitionType.BIT_CHANGED_OFF)
						{
							FireEvent_StateChangedLockoutLogRecords(new System.Collections.Generic.List<FaultLogRecord>());
						}
						if (BitIsOnOrTurnedOn(alternate0BitTransitionType))
						{
							operatingState = OperatingStateType.FAULT;
							// When a safety output faults, its terminal is driven inactive and a
							// record carrying the module's slot number is sent. Both happen only
							// on the rising edge of ALTERNATE0.
							if ((connectionPoint.Element is SafetyOutput) && (alternate0BitTransitionType == BitTransitionType.BIT_CHANGED_ON))
							{
								InjectSafetyOutputTerminalStateChange(connectionPoint.Element as SafetyOutput, TrackerStateType.INPUT_INACTIVE);
								terminalInjected = true;
								int slotNumber = connectionPoint.Element.Properties.Module.Value.SlotNumber;
								FireEvent_StateChangedLockoutLogRecords(new System.Collections.Generic.List<FaultLogRecord>
								{
									new FaultLogRecord(0, 0U, 1, 0, 131, connectionPoint.Element.Properties.Name.Value, (byte)slotNumber)
								});
							}
						}
						else if (BitIsOnOrTurnedOn(controlBitTransitionType))
						{
							// A MutingSensorPair needs ALTERNATE1 on as well as CONTROL to count
							// as ON; other elements are ON with CONTROL alone. A safety output's
							// terminal is driven active only on CONTROL's rising edge.
							if (connectionPoint.Element is MutingSensorPair)
							{
								if (BitIsOnOrTurnedOn(alternate1BitTransitionType))
								{
									operatingState = OperatingStateType.ON;
								}
							}
							else
							{
								operatingState = OperatingStateType.ON;
								if ((connectionPoint.Element is SafetyOutput) && (controlBitTransitionType == BitTransitionType.BIT_CHANGED_ON))
								{
									InjectSafetyOutputTerminalStateChange(connectionPoint.Element as SafetyOutput, TrackerStateType.INPUT_ACTIVE);
									terminalInjected = true;
								}
							}
						}
						else if (BitIsOnOrTurnedOn(alternate1BitTransitionType))
						{
							if (connectionPoint.Element is MutingSensorPair)
							{
								if (BitIsOnOrTurnedOn(controlBitTransitionType))
								{
									operatingState = OperatingStateType.ON;
								}
							}
							else if (connectionPoint.Element is SafetyOutput)
							{
								operatingState = OperatingStateType.ON;
								if (alternate1BitTransitionType == BitTransitionType.BIT_CHANGED_ON)
								{
									InjectSafetyOutputTerminalStateChange(connectionPoint.Element as SafetyOutput, TrackerStateType.INPUT_ACTIVE);
									terminalInjected = true;
								}
							}
						}
						else if (BitIsOnOrTurnedOn(alternate2BitTransitionType))
						{
							if (connectionPoint.Element is SafetyOutput)
							{
								operatingState = OperatingStateType.ON;
								if (alternate2BitTransitionType == BitTransitionType.BIT_CHANGED_ON)
								{
									InjectSafetyOutputTerminalStateChange(connectionPoint.Element as SafetyOutput, TrackerStateType.INPUT_ACTIVE);
									terminalInjected = true;
								}
							}
						}
						else if (BitIsOnOrTurnedOn(alternate3BitTransitionType) && (connectionPoint.Element is SafetyOutput))
						{
							operatingState = OperatingStateType.ON;
							if (alternate3BitTransitionType == BitTransitionType.BIT_CHANGED_ON)
							{
								InjectSafetyOutputTerminalStateChange(connectionPoint.Element as SafetyOutput, TrackerStateType.INPUT_ACTIVE);
								terminalInjected = true;
							}
						}
					}
					// LIVE replaces any state picked above, including FAULT. For example, a Muting
					// element with ALTERNATE0 on and ALTERNATE1 and ALTERNATE2 off is reported
					// LIVE. Inputs are never live, and STARTUP applies only to an Input that is
					// OFF with LIVE on and CONTROL off.
					if (ElementIsInLiveMode(connectionPoint.Element, controlBitTransitionType, liveBitTransitionType, alternate0BitTransitionType, alternate1BitTransitionType, alternate2BitTransitionType, alternate3BitTransitionType))
					{
						operatingState = OperatingStateType.LIVE;
					}
					if ((operatingState == OperatingStateType.OFF) && (connectionPoint.Element is Input) && BitIsOnOrTurnedOn(liveBitTransitionType) && BitIsOffOrTurnedOff(controlBitTransitionType))
					{
						operatingState = OperatingStateType.STARTUP;
					}
					FireEvent_StateChangedElement(connectionPoint.Element, operatingState, BitIsOnOrTurnedOn(controlBitTransitionType), BitIsOnOrTurnedOn(liveBitTransitionType), BitIsOnOrTurnedOn(alternate0BitTransitionType), BitIsOnOrTurnedOn(alternate1BitTransitionType), BitIsOnOrTurnedOn(alternate2BitTransitionType), BitIsOnOrTurnedOn(alternate3BitTransitionType));
					// A rising CONTROL reports its connections ON and latches the point, and a
					// falling CONTROL reports them OFF. A FAULT then resets an ACTIVE or FINISHED
					// latch and reports OFF. So a pass where CONTROL rises while faulted sends ON
					// followed by OFF.
					if (connectionPoint.ConnectionsFromControlBit.Count > 0)
					{
						if (controlBitTransitionType == BitTransitionType.BIT_CHANGED_ON)
						{
							FireEvent_StateChangedConnections(connectionPoint.ConnectionsFromControlBit, OperatingStateType.ON);
							connectionPoint.Latch();
						}
						else if (controlBitTransitionType == BitTransitionType.BIT_CHANGED_OFF)
						{
							FireEvent_StateChangedConnections(connectionPoint.ConnectionsFromControlBit, OperatingStateType.OFF);
						}
						if (operatingState == OperatingStateType.FAULT)
						{
							if ((connectionPoint.LatchState == ConnectionPoint.LatchStateType.ACTIVE) || (connectionPoint.LatchState == ConnectionPoint.LatchStateType.FINISHED))
							{
								connectionPoint.ResetLatch();
							}
							FireEvent_StateChangedConnections(connectionPoint.ConnectionsFromControlBit, OperatingStateType.OFF);
						}
						else if (operatingState == OperatingStateType.STARTUP)
						{
							FireEvent_StateChangedConnections(connectionPoint.ConnectionsFromControlBit, OperatingStateType.STARTUP);
						}
					}
					// The connections fed by the ALTERNATE1, ALTERNATE2 and ALTERNATE3 bits follow
					// only their own bit's edges and ignore the operating state.
					if (connectionPoint.ConnectionsFromAlternate1Bit.Count > 0)
					{
						if (alternate1BitTransitionType == BitTransitionType.BIT_CHANGED_ON)
						{
							FireEvent_StateChangedConnections(connectionPoint.ConnectionsFromAlternate1Bit, OperatingStateType.ON);
						}
						else if (alternate1BitTransitionType == BitTransitionType.BIT_CHANGED_OFF)
						{
							FireEvent_StateChangedConnections(connectionPoint.ConnectionsFromAlternate1Bit, OperatingStateType.OFF);
						}
					}
					if (connectionPoint.ConnectionsFromAlternate2Bit.Count > 0)
					{
						if (alternate2BitTransitionType == BitTransitionType.BIT_CHANGED_ON)
						{
							FireEvent_StateChangedConnections(connectionPoint.ConnectionsFromAlternate2Bit, OperatingStateType.ON);
						}
						else if (alternate2BitTransitionType == BitTransitionType.BIT_CHANGED_OFF)
						{
							FireEvent_StateChangedConnections(connectionPoint.ConnectionsFromAlternate2Bit, OperatingStateType.OFF);
						}
					}
					if (connectionPoint.ConnectionsFromAlternate3Bit.Count > 0)
					{
						if (alternate3BitTransitionType == BitTransitionType.BIT_CHANGED_ON)
						{
							FireEvent_StateChangedConnections(connectionPoint.ConnectionsFromAlternate3Bit, OperatingStateType.ON);
						}
						else if (alternate3BitTransitionType == BitTransitionType.BIT_CHANGED_OFF)
						{
							FireEvent_StateChangedConnections(connectionPoint.ConnectionsFromAlternate3Bit, OperatingStateType.OFF);
						}
					}
				}
				// This check runs even when no bit changed. A latch that has FINISHED while
				// CONTROL stays off is reset, and its connections are reported OFF.
				if ((controlBitTransitionType == BitTransitionType.BIT_SAME_OFF) && (connectionPoint.LatchState == ConnectionPoint.LatchStateType.FINISHED))
				{
					connectionPoint.ResetLatch();
					FireEvent_StateChangedConnections(connectionPoint.ConnectionsFromControlBit, OperatingStateType.OFF);
				}
				// Covers safety outputs not injected above. A forced initial update injects the
				// current CONTROL state; otherwise, only a falling CONTROL drives the terminal
				// inactive.
				if ((connectionPoint.Element is SafetyOutput) && !terminalInjected)
				{
					if (_ForceInitialSafetyOutputTerminalsUpdate)
					{
						if (BitIsOnOrTurnedOn(controlBitTransitionType))
						{
							InjectSafetyOutputTerminalStateChange(connectionPoint.Element as SafetyOutput, TrackerStateType.INPUT_ACTIVE);
							terminalInjected = true;
						}
						else
						{
							InjectSafetyOutputTerminalStateChange(connectionPoint.Element as SafetyOutput, TrackerStateType.INPUT_INACTIVE);
							terminalInjected = true;
						}
					}
					else if (controlBitTransitionType == BitTransitionType.BIT_CHANGED_OFF)
					{
						InjectSafetyOutputTerminalStateChange(connectionPoint.Element as SafetyOutput, TrackerStateType.INPUT_INACTIVE);
						terminalInjected = true;
					}
				}
				UpdateTimerProgress(connectionPoint.Element, controlBitTransitionType, liveBitTransitionType, alternate0BitTransitionType, alternate1BitTransitionType, alternate2BitTransitionType, alternate3BitTransitionType);
			}
		}

		/// <summary>
		/// Reports at most one timer per call and returns after reporting. MutingTHC always
		/// reports, whether or not it is live. Other live elements report their output-delay or
		/// function block timer, and an EnablingDevice that is not live reports only a non-zero
		/// timer.
		/// </summary>
		private void UpdateTimerProgress(CALVAVO.Model.Element.Base element, BitTransitionType controlBitTransitionType, BitTransitionType liveBitTransitionType, BitTransitionType alternate0BitTransitionType, BitTransitionType alternate1BitTransitionType, BitTransitionType alternate2BitTransitionType, BitTransitionType alternate3BitTransitionType)
		{
			if (element is MutingTHC)
			{
				// The function block timer is addressed by the element's position in
				// FunctionBlocksOrder, and the timer type comes from GetFunctionalBlockTimerType.
				int? functionBlockIndex = new int?(_Project.FunctionBlocksOrder.IndexOf((CALVAVO.Model.Element.FunctionBlock)element));
				if (functionBlockIndex != null)
				{
					ElementTimerType functionalBlockTimerType = GetFunctionalBlockTimerType(element, alternate0BitTransitionType, alternate1BitTransitionType, alternate2BitTransitionType, alternate3BitTransitionType);
					uint fBTimerValue = SimulationInterop.GetFBTimerValue((uint)functionBlockIndex.Value, functionalBlockTimerType);
					FireEvent_StateChangedTimer(element, (int)fBTimerValue, functionalBlockTimerType);
					return;
				}
			}
			if (ElementIsInLiveMode(element, controlBitTransitionType, liveBitTransitionType, alternate0BitTransitionType, alternate1BitTransitionType, alternate2BitTransitionType, alternate3BitTransitionType))
			{
				if ((element is SolidStateSafetyOutput) || (element is RelaySafetyOutput))
				{
					// Solid-state and relay safety outputs use the output-delay timer, indexed by
					// their position in the project's SafetyOutputs list, not by function block
					// order.
					int? safetyOutputIndex = new int?(_Project.SafetyOutputs.IndexOf((SafetyOutput)element));
					if (safetyOutputIndex != null)
					{
						uint outputDelayTimerValue = SimulationInterop.GetOutputDelayTimerValue((uint)safetyOutputIndex.Value);
						FireEvent_StateChangedTimer(element, (int)outputDelayTimerValue, ElementTimerType.DEFAULT_TIMER);
						return;
					}
				}
				else if (element is Delay)
				{
					int? functionBlockIndex = new int?(_Project.FunctionBlocksOrder.IndexOf((CALVAVO.Model.Element.FunctionBlock)element));
					if (functionBlockIndex != null)
					{
						uint fBTimerValue = SimulationInterop.GetFBTimerValue((uint)functionBlockIndex.Value, ElementTimerType.DEFAULT_TIMER);
						FireEvent_StateChangedTimer(element, (int)fBTimerValue, ElementTimerType.DEFAULT_TIMER);
						return;
					}
				}
				else if (element is OneShot)
				{
					int? functionBlockIndex = new int?(_Project.FunctionBlocksOrder.IndexOf((CALVAVO.Model.Element.FunctionBlock)element));
					if (functionBlockIndex != null)
					{
						ElementTimerType functionalBlockTimerType = GetFunctionalBlockTimerType(element, alternate0BitTransitionType, alternate1BitTransitionType, alternate2BitTransitionType, alternate3BitTransitionType);
						uint fBTimerValue = SimulationInterop.GetFBTimerValue((uint)functionBlockIndex.Value, functionalBlockTimerType);
						// A OneShot reports only a non-zero timer, so a zero value sends no timer
						// event for this pass.
						if (fBTimerValue > 0U)
						{
							FireEvent_StateChangedTimer(element, (int)fBTimerValue, functionalBlockTimerType);
							return;
						}
					}
				}
				else
				{
					int? functionBlockIndex = new int?(_Project.FunctionBlocksOrder.IndexOf((CALVAVO.Model.Element.FunctionBlock)element));
					if (functionBlockIndex != null)
					{
						ElementTimerType functionalBlockTimerType = GetFunctionalBlockTimerType(element, alternate0BitTransitionType, alternate1BitTransitionType, alternate2BitTransitionType, alternate3BitTransitionType);
						uint fBTimerValue = SimulationInterop.GetFBTimerValue((uint)functionBlockIndex.Value, functionalBlockTimerType);
						FireEvent_StateChangedTimer(element, (int)fBTimerValue, functionalBlockTimerType);
						return;
					}
				}
			}
			else if (element is EnablingDevice)
			{
				int? functionBlockIndex = new int?(_Project.FunctionBlocksOrder.IndexOf((CALVAVO.Model.Element.FunctionBlock)element));
				if (functionBlockIndex != null)
				{
					ElementTimerType functionalBlockTimerType = GetFunctionalBlockTimerType(element, alternate0BitTransitionType, alternate1BitTransitionType, alternate2BitTransitionType, alternate3BitTransitionType);
					uint fBTimerValue = SimulationInterop.GetFBTimerValue((uint)functionBlockIndex.Value, functionalBlockTimerType);
					if (fBTimerValue > 0U)
					{
						FireEvent_StateChangedTimer(element, (int)fBTimerValue, functionalBlockTimerType);
					}
				}
			}
		}

		/// <summary>
		/// Decides LIVE from the six reported bit states, one rule per element type. Input and
		/// PressControl are never live, and any type without a rule returns false.
		/// </summary>
		private bool ElementIsInLiveMode(CALVAVO.Model.Element.Base element, BitTransitionType controlBitTransitionType, BitTransitionType liveBitTransitionType, BitTransitionType alternate0BitTransitionType, BitTransitionType alternate1BitTransitionType, BitTransitionType alternate2BitTransitionType, BitTransitionType alternate3BitTransitionType)
		{
			if (element is Input)
			{
				return false;
			}
			if ((element is SolidStateSafetyOutput) || (element is RelaySafetyOutput))
			{
				// For example, ALTERNATE1 on with CONTROL off and LIVE on is live; ALTERNATE1 off
				// is never live, whatever CONTROL and LIVE are.
				return BitIsOnOrTurnedOn(alternate1BitTransitionType) && (BitIsOnOrTurnedOn(controlBitTransitionType) || BitIsOnOrTurnedOn(liveBitTransitionType));
			}
			if (element is Bypass)
			{
				// A Bypass is live with ALTERNATE1 on, whether CONTROL is reported on or off.
				if (BitIsOnOrTurnedOn(controlBitTransitionType) && BitIsOnOrTurnedOn(alternate1BitTransitionType))
				{
					return true;
				}
				if (BitIsOffOrTurnedOff(controlBitTransitionType) && BitIsOnOrTurnedOn(alternate1BitTransitionType))
				{
					return true;
				}
			}
			else if (element is Muting)
			{
				// A Muting element is live when exactly one of ALTERNATE0, ALTERNATE1 and
				// ALTERNATE2 is on. For example, 0,1,0 is live and 1,1,0 is not.
				if (BitIsOffOrTurnedOff(alternate0BitTransitionType) && BitIsOnOrTurnedOn(alternate1BitTransitionType) && BitIsOffOrTurnedOff(alternate2BitTransitionType))
				{
					return true;
				}
				if (BitIsOnOrTurnedOn(alternate0BitTransitionType) && BitIsOffOrTurnedOff(alternate1BitTransitionType) && BitIsOffOrTurnedOff(alternate2BitTransitionType))
				{
					return true;
				}
				if (BitIsOffOrTurnedOff(alternate0BitTransitionType) && BitIsOffOrTurnedOff(alternate1BitTransitionType) && BitIsOnOrTurnedOn(alternate2BitTransitionType))
				{
					return true;
				}
			}
			else if (element is MutingTHC)
			{
				if (BitIsOnOrTurnedOn(alternate2BitTransitionType))
				{
					return true;
				}
			}
			else if (element is EnablingDevice)
			{
				if (BitIsOnOrTurnedOn(controlBitTransitionType) && BitIsOnOrTurnedOn(liveBitTransitionType) && BitIsOnOrTurnedOn(alternate0BitTransitionType))
				{
					return true;
				}
			}
			else if (!(element is PressControl))
			{
				if (element is OneShot)
				{
					if (BitIsOnOrTurnedOn(alternate0BitTransitionType))
					{
						return true;
					}
				}
				else if (element is Delay)
				{
					// A Delay is live when exactly one of CONTROL and LIVE is on, or when CONTROL,
					// LIVE and ALTERNATE0 are all on.
					if (BitIsOnOrTurnedOn(controlBitTransitionType) && BitIsOffOrTurnedOff(liveBitTransitionType))
					{
						return true;
					}
					if (BitIsOffOrTurnedOff(controlBitTransitionType) && BitIsOnOrTurnedOn(liveBitTransitionType))
					{
						return true;
					}
					if (BitIsOnOrTurnedOn(controlBitTransitionType) && BitIsOnOrTurnedOn(liveBitTransitionType) && BitIsOnOrTurnedOn(alternate0BitTransitionType))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// For MutingBase, ALTERNATE0 off, ALTERNATE1 on and ALTERNATE2 off selects MUTING_TIMER.
		/// Any other MutingBase bit pattern, and every EnablingDevice, selects
		/// TimerTypeMutingReset; all other elements use DEFAULT_TIMER.
		/// </summary>
		private ElementTimerType GetFunctionalBlockTimerType(CALVAVO.Model.Element.Base element, BitTransitionType alternate0BitTransitionType, BitTransitionType alternate1BitTransitionType, BitTransitionType alternate2BitTransitionType, BitTransitionType alternate3BitTransitionType)
		{
			if ((element is MutingBase) || (element is EnablingDevice))
			{
				if ((element is MutingBase) && BitIsOffOrTurnedOff(alternate0BitTransitionType) && BitIsOnOrTurnedOn(alternate1BitTransitionType) && BitIsOffOrTurnedOff(alternate2BitTransitionType))
				{
					return ElementTimerType.MUTING_TIMER;
				}
				return ElementTimerType.TimerTypeMutingReset;
			}
			return ElementTimerType.DEFAULT_TIMER;
		}

		/// <summary>
		/// Overrides the base factory so that every debounced terminal this monitor creates is
		/// built with true as the constructor's third argument, next to the given terminal and
		/// initial state.
		/// </summary>
		protected override DebouncedTerminal CreateDebounceTerminal(CALVAVO.Model.Terminals.Terminal terminal, bool initialState)
		{
			return new DebouncedTerminal(terminal, initialState, true);
		}
	}
}
