using System;
using System.Linq;
using CALVAVO.GaldeNo;
using CALVAVO.Model.Element;
using CALVAVO.Model.LogicBlock;
using Source = CALVAVO.Model.Property.InputNode.Source;

namespace CALVAVO.Model.Services {
	/// <summary>
	/// A mocked up simulator that will perform a digital evaluation of the logic blocks and function blocks in the project.
	/// This is a entirely different system than that which the real <see cref="ISimulationExecutor"/> calls upon, as it will
	/// not display live status or support delay timers.
	/// 
	/// This simulator is intended to act as a reference for comparison against the galdeno and digital simulator code.
	/// The intent is that this simulator will evaluate the logic in a standard and well-understood way.
	/// </summary>
	public class MockSimulationExecutor : ISimulationExecutor {

		Project _project;
		uint _scanTimeMsec;

		#region Simulation State

		/// <summary>
		/// A bit array to represent the current simulator state------> InputArray
		/// </summary>
		private readonly BitArray ctrlBits = new BitArray(CommandDSBEBase.BIT_ARRAY_SIZE);
		private readonly BitArray zeroBits = new BitArray(CommandDSBEBase.BIT_ARRAY_SIZE);

		#endregion

		#region Construction and destruction

		public MockSimulationExecutor(Project project) {
			this._project = project;
		}

		#endregion

		#region IsimulationExecutor overrides and interface implementation
		

		public uint Step() {
			bool anyLogicChanged = false;
			// The loop repeats until a full pass changes no bit, so outputs settle through chains
			// of blocks in any order. Feedback that flips on each pass never settles, so the passes
			// are limited to one more than the number of evaluated elements.
			int maxPasses = _project.FunctionBlocks.Count() + _project.SafetyOutputs.Count() + 1;
			int passes = 0;
			do {
				anyLogicChanged	= false;
				passes++;

				// Process Logic blocks in order
				foreach(Element.LogicBlock logicBlock in _project.FunctionBlocks.OfType<Element.LogicBlock>()) {
					// gets the state of all the inputs connected via the properties of the element
					var sourceStates = logicBlock.Properties.InputNodePrimary.ConnectedSources;
					// The evaluated state of the element
					bool elementState = false; 	   
					if (logicBlock is AND) {
						// With no connected sources, All is true and Any is false, so an
						// unconnected AND reads high and an unconnected OR reads low.
						elementState = sourceStates.All(s => GetSourceState(s));
					} else if (logicBlock is OR) {
						elementState = sourceStates.Any(s => GetSourceState(s));
					} else if (logicBlock is XOR) {
						// this will return the state of an odd number of high elements, but not an even number
						elementState = sourceStates.Count(s => GetSourceState(s)) % 2 == 1;
					} else if (logicBlock is NAND || logicBlock is NOT) {
						// NOT uses the NAND rule, so with a single input it is plain inversion.
						elementState = !sourceStates.All(s => GetSourceState(s));
					} else if (logicBlock is NOR) {
						elementState = !sourceStates.Any(s => GetSourceState(s));
					}

					// If bit value changed from our last known state.
					if (GetElementState(logicBlock) != elementState) {
						SetElementState(logicBlock, elementState);
						anyLogicChanged = true;
					}
				}

				// Process Function Blocks in order
				foreach (Element.FunctionBlock functionBlock in _project.FunctionBlocks.OfType<Element.FunctionBlock>()) {
					bool elementState = false;
					// A function block is evaluated as an AND of its primary inputs; timers and
					// delays are not modelled.
					elementState = functionBlock.Properties.InputNodePrimary.ConnectedSources.All(s => GetSourceState(s));

					if (GetElementState(functionBlock) != elementState) {
						SetElementState(functionBlock, elementState);
						anyLogicChanged = true;

					}

				}

				// Process Safety Outputs in order
				foreach (SafetyOutput safetyOutput in _project.SafetyOutputs.OfType<SafetyOutput>()) {

					bool elementState = false;
					elementState = safetyOutput.Properties.InputNodePrimary.ConnectedSources.All(s => GetSourceState(s));

					if (GetElementState(safetyOutput) != elementState) {
						SetElementState(safetyOutput, elementState);
						anyLogicChanged = true;

					}

				}



			} while(anyLogicChanged && passes < maxPasses);

			// This is the scan time passed to Start; no real time passes in this simulator.
			return _scanTimeMsec;
		}

		public bool Start(byte[] configurationBuffer, int bufferLength, uint scanTimeMsec) {
		
			// resets any/all logic bits
			ctrlBits.Copy(zeroBits);
			// Stored so that Step() can return the scan time.
			_scanTimeMsec = scanTimeMsec;
			

			return true;
		}

		public void SetInput(uint bitArrayIndex, bool onOffState) {
			var zeroByte = new byte[32];
			var ctrlByte = new byte[32];
			
			// Only the write into ctrlBits has an effect; the two byte copies are not read
			// afterwards.
			ctrlBits.CopyTo(zeroByte);
			ctrlBits.SetBitState((int)bitArrayIndex, onOffState);
			ctrlBits.CopyTo(ctrlByte);
		}

		/// <seealso cref="ISimulationExecutor.GetBitArrays"/>
		public void GetBitArrays(byte[] controlBitArrayPtr, byte[] liveBitArrayPtr, byte[] faultBitArrayPtr, byte[] alternate1BitArrayPtr, byte[] alternate2BitArrayPtr, byte[] alternate3BitArrayPtr, byte[] statusOutputBitArrayPtr, uint maxBitArrayLength) {

			// The live array mirrors the control bits, and the fault and alternate arrays are
			// always all zero. statusOutputBitArrayPtr is not written.
			ctrlBits.CopyTo(controlBitArrayPtr);
			ctrlBits.CopyTo(liveBitArrayPtr);
			zeroBits.CopyTo(faultBitArrayPtr);
			zeroBits.CopyTo(alternate1BitArrayPtr);
			zeroBits.CopyTo(alternate2BitArrayPtr);
			zeroBits.CopyTo(alternate3BitArrayPtr);
		}

		/// <seealso cref="ISimulationExecutor.GetTerminalStates"/>
		public void GetTerminalStates(uint moduleIndex, byte[] terminalStatesArrayPtr, uint maxArrayLength) {
			// The caller's buffer must hold at least maxArrayLength bytes.
			for(uint i = 0; i < maxArrayLength; i++) {
				terminalStatesArrayPtr[i] = 0;
			}

		}

		#endregion

		/// <summary>
		/// Gets the simulated state of an element.
		/// </summary>
		private bool GetElementState(Element.Base element) {
			return ctrlBits.GetBitState(GetBitIndex(element));
		}

		/// <summary>
		/// Sets the simulated state of an element.
		/// </summary>
		private void SetElementState(Element.Base element, bool newState) {

			ctrlBits.SetBitState(GetBitIndex(element), newState);
		}

		/// <summary>
		/// Get the source state based on its polarity
		/// and the node its connected to polarity
		/// </summary>
		/// <param name="source">Source Node</param>
		/// <returns>simulated status of the node</returns>
		public bool GetSourceState(Source source) {
			// gets the element state of the parent of the connected node
			// technically we should be looking at the index directly, however using model instead 
			// of index incase things get jumbled up.
			bool sourceNodeState = GetElementState(source.Node.Owner.Parent);

			// if the source node is inverted to the element, invert the state
			if (source.Polarity == NodePolarity.Inverted)
				sourceNodeState = !sourceNodeState;

			// if the source node's output is inverted, invert the state
			if (source.Node.Polarity == NodePolarity.Inverted)
				sourceNodeState = !sourceNodeState;

			return sourceNodeState;
		}

		/// <summary>
		/// Retrieves the BitIndex associated with the Element, using the ElementBitIndexPair
		/// found in BitIndexes on the project.
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		private int GetBitIndex(Element.Base element) {

			// Every element that is evaluated or read must have an entry in the project's bit
			// index table.
			var bitIndex = _project.BitIndexes.GetBitIndexViaElement(element); 
			
			return bitIndex;
		}


		#region ISimulationExecutor NotImplemented
		public uint GetOutputDelayTimerValue(uint outputIndex) {
			// This simulator has no timers, so the value is always 0.
			return 0;
		}
		public uint GetFunctionBlockTimerValue(uint outputIndex, ElementTimerType timertype) {
			return 0;
		}
		#endregion
	}


	#region SimualationExectuor

	/// <summary>
	/// Provides short hand access to access to native C/C++ simulation DLL library
	/// <remarks>This class expicitly is not thread safe, in which case it must be protected at a higher level</remarks>
	/// <seealso cref="CALVAVO.Model.Services.MockSimulationExecutor" />
	/// </summary>
	public class SimulationExecutor : ISimulationExecutor {

		Project _project;

		#region Simulation State

		/// <summary>
		/// A bit array to represent the current simulator state
		/// </summary>
		private readonly BitArray ctrlBits = new BitArray(CommandDSBEBase.BIT_ARRAY_SIZE);
		private readonly BitArray zeroBits = new BitArray(CommandDSBEBase.BIT_ARRAY_SIZE);
		/// <summary>
		/// This generator is seeded from the clock.
		/// </summary>
		Random _random = new Random((int)System.DateTime.Now.Ticks);

		#endregion

		#region Construction and destruction

		public SimulationExecutor(Project project) {
			_project = project;
		}

		#endregion


		#region ISimulationExecutor overrides and interface implementation

		#region ISimulationExecutor Methods

		public uint Step() {
			return SimulationInterop.Step();
		}

		public bool Start(byte[] configurationBuffer, int bufferLength, uint scanTimeMsec) {
			// scanTimeMsec is passed by ref, but any change made by the native side is not
			// returned to the caller.
			return SimulationInterop.Start(configurationBuffer, bufferLength, ref scanTimeMsec);
		}

		public void SetInput(uint bitArrayIndex, bool onOffState) {
			SimulationInterop.SetInput(bitArrayIndex, onOffState);
		}

		public void GetBitArrays(byte[] controlBitArrayPtr, byte[] liveBitArrayPtr, byte[] faultBitArrayPtr, byte[] alternate1BitArrayPtr, byte[] alternate2BitArrayPtr, byte[] alternate3BitArrayPtr, byte[] statusOutputBitArrayPtr, uint maxBitArrayLength) {
			SimulationInterop.GetBitArrays(controlBitArrayPtr, liveBitArrayPtr, faultBitArrayPtr, alternate1BitArrayPtr, alternate2BitArrayPtr, alternate3BitArrayPtr, maxBitArrayLength);
			// Status outputs are fetched in a separate native call, using the same length limit as
			// the other arrays.
			SimulationInterop.GetStatusOutputs(statusOutputBitArrayPtr, maxBitArrayLength);
		}

		public void GetTerminalStates(uint moduleIndex, byte[] terminalStatesArrayPtr, uint maxArrayLength) {
			SimulationInterop.GetTerminalStates(moduleIndex, terminalStatesArrayPtr, maxArrayLength);
		}


		#endregion

		/// <summary>
		/// Gets the simulated state of an element.
		/// </summary>
		private bool GetElementState(Element.Base element) {
			return ctrlBits.GetBitState(GetBitIndex(element));
		}

		/// <summary>
		/// Sets the simulated state of an element.
		/// </summary>
		private void SetElementState(Element.Base element, bool newState) {

			ctrlBits.SetBitState(GetBitIndex(element), newState);
		}

		/// <summary>
		/// Get the source state based on its polarity
		/// and the node its connected to polarity
		/// </summary>
		/// <param name="source">Source Node</param>
		/// <returns>simulated status of the node</returns>
		public bool GetSourceState(Source source) {
			// gets the element state of the parent of the connected node
			// technically we should be looking at the index directly, however using model instead 
			// of index incase things get jumbled up.
			bool sourceNodeState = GetElementState(source.Node.Owner.Parent);

			// if the source node is inverted to the element, invert the state
			if (source.Polarity == NodePolarity.Inverted)
				sourceNodeState = !sourceNodeState;

			// if the source node's output is inverted, invert the state
			if (source.Node.Polarity == NodePolarity.Inverted)
				sourceNodeState = !sourceNodeState;

			return sourceNodeState;
		}


		/// <summary>
		/// Returns a random timer value for safety outputs and function blocks, otherwise 0.
		/// </summary>
		/// <param name="element"></param>
		/// <param name="timerType"></param>
		/// <returns></returns>
		public int GetTimerValue(Element.Base element, ElementTimerType timerType) {
			
			if (element is SafetyOutput)  {
			// A new Random is created on each call, so calls made close together can return the
			// same value in 0..99.
			return new Random().Next(100);
			} else if (element is Element.FunctionBlock) {
				return new Random().Next(100);
			  
			  } else { return 0; }
		}
		/// <summary>
		/// Returns the value associated with the timer of Safety Output Module with index 'outputIndex' [0, 7].
		/// MUST return 0 if <paramref name="outputIndex"/> is an invalid value, this includes
		/// indices for safety outputs that are not configured in the simulation currently.
		/// </summary>
		/// <remarks>
		/// 0 is an illegal value because it will stop generic status tables from displaying the output delay.
		/// </remarks>
		/// <returns></returns>
		public uint GetOutputDelayTimerValue(uint outputIndex) {
			// The native library is called directly; the rules above about returning 0 depend on
			// what it returns.
			return SimulationInterop.GetOutputDelayTimerValue(outputIndex);
		}
		/// <summary>
		/// Returns the value associated with the timer of Function Block with index 'outputIndex' [0, 63].
		/// MUST return 0 if <paramref name="outputIndex"/> is an invalid value, this includes
		/// indices for function blocks that are not configured in the simulation currently.
		/// </summary>
		/// <remarks>
		/// 0 is an illegal value because it will stop generic status tables from displaying the on delay.
		/// </remarks>
		/// <returns>Timer Vallue</returns>
		public uint GetFunctionBlockTimerValue(uint outputIndex, ElementTimerType timertype) {
			return SimulationInterop.GetFBTimerValue(outputIndex, timertype);
		}

		#endregion

		private int GetBitIndex(Element.Base element) {

			var bitIndex = _project.BitIndexes.GetBitIndexViaElement(element);
			
			return bitIndex;
		}

	}
	#endregion
}
