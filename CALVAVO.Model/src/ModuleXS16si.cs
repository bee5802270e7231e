/*
 * Describes and builds the XS16si input module. The nested XS16siDescriptor's static constructor
 * fills one shared set of family data once: two terminal blocks, the list of accepted element
 * kinds and a property owner to which nothing is added. Every descriptor instance hands those same
 * static objects to its base. FamilyDescriptor is the instance held by the module class. Its
 * CreateModule calls the private module constructor, which then sets IsFull.
 */
using System.Collections.Generic;
using CALVAVO.Device;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Terminals;
using Input = CALVAVO.Model.Terminals.Input;

namespace CALVAVO.Model {
    public class ModuleXS16si : InputModule {
        #region Descriptor

        public class XS16siDescriptor : InputModuleDescriptor {

			/// <summary>
			/// Static, so every XS16siDescriptor instance shares these objects. The static
			/// constructor fills them once, before the first instance is built.
			/// </summary>
			private static readonly CALVAVO.Model.Terminals.Block _FamilyUpperTerminals;
			private static readonly CALVAVO.Model.Terminals.Block _FamilyLowerTerminals;
			private static readonly CALVAVO.Model.Terminals.Owner _FamilyTerminals;
			private static readonly List<ElementDescriptor> _FamilyElementDescriptors;
			private static readonly Property.Owner _FamilyProperties;

			static XS16siDescriptor() {

				// Each block is sized 2 by 4, matching the DefineTerminal indexes below: the first
				// runs 0–1 and the second 0–3.
				_FamilyUpperTerminals = new CALVAVO.Model.Terminals.Block(2, 4);
				_FamilyLowerTerminals = new CALVAVO.Model.Terminals.Block(2, 4);
				_FamilyTerminals = new CALVAVO.Model.Terminals.Owner();
				_FamilyElementDescriptors = new List<ElementDescriptor>();
				_FamilyProperties = new Property.Owner();

				// define upper terminals
				_FamilyUpperTerminals.DefineTerminal(0, 0,
					new Convertible("IO1", 0, 2));
				_FamilyUpperTerminals.DefineTerminal(0, 1,
					new Convertible("IO2", 1, 2));
				_FamilyUpperTerminals.DefineTerminal(0, 2,
					new Convertible("IO3", 2, 2));
				_FamilyUpperTerminals.DefineTerminal(0, 3,
					new Convertible("IO4", 3, 2));

				// The last constructor argument of each terminal continues the count across both
				// blocks: IO1–IO4 take 0–3, IN1–IN4 take 4–7, and the lower block's IN5–IN12 take
				// 8–15, with no gaps or repeats.
				_FamilyUpperTerminals.DefineTerminal(1, 0,
					new Input("IN1", 4));
				_FamilyUpperTerminals.DefineTerminal(1, 1,
					new Input("IN2", 5));
				_FamilyUpperTerminals.DefineTerminal(1, 2,
					new Input("IN3", 6));
				_FamilyUpperTerminals.DefineTerminal(1, 3,
					new Input("IN4", 7));

				// define lower terminals
				_FamilyLowerTerminals.DefineTerminal(0, 0,
					new Input("IN5", 8));
				_FamilyLowerTerminals.DefineTerminal(0, 1,
					new Input("IN6", 9));
				_FamilyLowerTerminals.DefineTerminal(0, 2,
					new Input("IN7", 10));
				_FamilyLowerTerminals.DefineTerminal(0, 3,
					new Input("IN8", 11));
				_FamilyLowerTerminals.DefineTerminal(1, 0,
					new Input("IN9", 12));
				_FamilyLowerTerminals.DefineTerminal(1, 1,
					new Input("IN10", 13));
				_FamilyLowerTerminals.DefineTerminal(1, 2,
					new Input("IN11", 14));
				_FamilyLowerTerminals.DefineTerminal(1, 3,
					new Input("IN12", 15));

				// add terminal blocks to terminal owner
				_FamilyTerminals.AddTerminalBlock(_FamilyUpperTerminals);
				_FamilyTerminals.AddTerminalBlock(_FamilyLowerTerminals);

				#region Elements

				// safety input elements
				_FamilyElementDescriptors.Add(
					SafetyInput.EmergencyStop.FamilyDescriptor);
				// The accepted kinds come in three groups: twelve safety inputs, four non-safety
				// inputs and seventeen status outputs. Unlike the XS26 list, there are no virtual
				// inputs and no safety output kind. List order decides which entry
				// LookupElementDescriptor returns first for a duplicated type.
				_FamilyElementDescriptors.Add(
					SafetyInput.GateSwitch.FamilyDescriptor);
				_FamilyElementDescriptors.Add(
					SafetyInput.OpticalSensor.FamilyDescriptor);
				_FamilyElementDescriptors.Add(
					SafetyInput.TwoHandControl.FamilyDescriptor);
				_FamilyElementDescriptors.Add(
					SafetyInput.SafetyMat.FamilyDescriptor);
				_FamilyElementDescriptors.Add(
					SafetyInput.ProtectiveStop.FamilyDescriptor);
				_FamilyElementDescriptors.Add(
                    SafetyInput.ExternalDeviceMonitoring.FamilyDescriptor);
                _FamilyElementDescriptors.Add(
                    SafetyInput.RopePull.FamilyDescriptor);
                _FamilyElementDescriptors.Add(
                    SafetyInput.EnablingDevice.FamilyDescriptor);
				_FamilyElementDescriptors.Add(
                    SafetyInput.MutingSensorPair.FamilyDescriptor);
				_FamilyElementDescriptors.Add(
                    SafetyInput.BypassSwitch.FamilyDescriptor);
				_FamilyElementDescriptors.Add(
                    SafetyInput.AdjustableValveMonitor.FamilyDescriptor);

				// nonsafety input elements
				_FamilyElementDescriptors.Add(
					NonSafetyInput.ManualReset.FamilyDescriptor);
				_FamilyElementDescriptors.Add(
					NonSafetyInput.OnOff.FamilyDescriptor);
				_FamilyElementDescriptors.Add(
					NonSafetyInput.MuteEnable.FamilyDescriptor);
				_FamilyElementDescriptors.Add(
                    NonSafetyInput.CancelOffDelay.FamilyDescriptor);

				// status outputs
				_FamilyElementDescriptors.Add(
					Model.StatusOutputs.Bypass.FamilyDescriptor);
				_FamilyElementDescriptors.Add(
					Model.StatusOutputs.Mute.FamilyDescriptor);
				_FamilyElementDescriptors.Add(
					Model.StatusOutputs.OutputDelayInProgress.FamilyDescriptor);
				_FamilyElementDescriptors.Add(
					Model.StatusOutputs.TrackInput.FamilyDescriptor);
				_FamilyElementDescriptors.Add(
					Model.StatusOutputs.TrackInputFault.FamilyDescriptor);
				_FamilyElementDescriptors.Add(
					Model.StatusOutputs.TrackInputFaultAll.FamilyDescriptor);
				_FamilyElementDescriptors.Add(
					Model.StatusOutputs.TrackInputGroup1.FamilyDescriptor);
				_FamilyElementDescriptors.Add(
					Model.StatusOutputs.TrackInputGroup2.FamilyDescriptor);
				_FamilyElementDescriptors.Add(
					Model.StatusOutputs.TrackInputGroup3.FamilyDescriptor);
				_FamilyElementDescriptors.Add(
					Model.StatusOutputs.TrackOutput.FamilyDescriptor);
				_FamilyElementDescriptors.Add(
					Model.StatusOutputs.TrackOutputFault.FamilyDescriptor);
				_FamilyElementDescriptors.Add(
					Model.StatusOutputs.TrackOutputFaultAll.FamilyDescriptor);
				_FamilyElementDescriptors.Add(
					Model.StatusOutputs.TrackOutputLogicalState.
						FamilyDescriptor);
				_FamilyElementDescriptors.Add(
					Model.StatusOutputs.WaitingForManualReset.FamilyDescriptor);
				_FamilyElementDescriptors.Add(
					Model.StatusOutputs.SystemLockout.FamilyDescriptor);
				_FamilyElementDescriptors.Add(
					Model.StatusOutputs.TrackFunctionBlock.FamilyDescriptor);
				_FamilyElementDescriptors.Add(
					Model.StatusOutputs.TrackPressFunctionBlock.FamilyDescriptor);

				#endregion
			}

			/// <summary>
			/// Passes the fixed type XS16SI with the shared static list, terminals and properties.
			/// This class adds no properties to that owner.
			/// </summary>
			public XS16siDescriptor()
				: base(
				ModuleType.XS16SI,
				_FamilyElementDescriptors,
				_FamilyTerminals,
				_FamilyProperties) {
			}

			/// <summary>
			/// The autoCreateSafetyOutputs flag goes nowhere, since the module constructor takes no
			/// such argument. The module is built with the descriptor passed in rather than with
			/// this instance.
			/// </summary>
			public override Module CreateModule(
				ModuleDescriptor Descriptor,
				int SlotNumber,
				Property.Owner initialProperties,
                bool autoCreateSafetyOutputs) {
				// create module
				return new ModuleXS16si(Descriptor, SlotNumber,
                                              initialProperties);
			}
		}

        #endregion

        /// <summary>
        /// Creating this instance makes XS16siDescriptor's static constructor run first, so the
        /// shared fields are filled before the instance constructor reads them.
        /// </summary>
        public static readonly XS16siDescriptor FamilyDescriptor =
			new XS16siDescriptor();

		/// <summary>
		/// Private, so modules are built through the nested descriptor's CreateModule. IsFull is
		/// set only after the base constructor has run, to the negation of WillAnyElementFit.
		/// </summary>
		private ModuleXS16si(ModuleDescriptor Descriptor, int SlotNumber,
            Property.Owner initialProperties)
			: base(ModuleType.XS16SI, Descriptor, SlotNumber,
                   initialProperties) {

			// update is full property
			IsFull = !WillAnyElementFit();
		}
    }
}
