/*
 * Describes and builds the XS26 base module, whose reported module type is chosen from four
 * boolean properties. The nested XS26Descriptor's static constructor builds shared family data
 * once: two 2-by-8 terminal blocks, the accepted element kinds and four boolean properties. The
 * descriptor's own type is derived from those defaults through GetBaseModuleType. CreateModule
 * forwards to the module constructor, which derives the type again from the caller's initial
 * properties, optionally creates two solid-state safety outputs on the SO terminals, then sets
 * IsFull. The ModuleType property repeats that derivation on every read.
 */
using System.Collections.Generic;
using CALVAVO.Device;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Terminals;
using CALVAVO.Model.VirtualNonSafetyInput;
using Input = CALVAVO.Model.Terminals.Input;

namespace CALVAVO.Model {
    public class ModuleXS26Base : BaseModule {
        #region Descriptor

        public class XS26Descriptor : BaseModuleDescriptor {

			/// <summary>
			/// Shared by every XS26Descriptor instance and filled once by the static constructor.
			/// The instance constructor reads _FamilyProperties, so it must already hold the four
			/// booleans by then.
			/// </summary>
			private static readonly CALVAVO.Model.Terminals.Block _FamilyUpperTerminals;
			private static readonly CALVAVO.Model.Terminals.Block _FamilyLowerTerminals;
			private static readonly CALVAVO.Model.Terminals.Owner _FamilyTerminals;
			private static readonly List<ElementDescriptor>
				_FamilyElementDescriptors;
			private static readonly Property.Owner _FamilyProperties;

			static XS26Descriptor() {
				// 2 by 8 blocks: the first DefineTerminal index runs 0–1 and the second 0–7,
				// giving 32 terminals across both blocks.
				_FamilyUpperTerminals = new CALVAVO.Model.Terminals.Block(2, 8);
				_FamilyLowerTerminals = new CALVAVO.Model.Terminals.Block(2, 8);
				_FamilyTerminals = new CALVAVO.Model.Terminals.Owner();
				_FamilyElementDescriptors = new List<ElementDescriptor>();
				_FamilyProperties = new Property.Owner();

				// define upper terminals
				_FamilyUpperTerminals.DefineTerminal(0, 0,
					new Input("IN1", 8));
				// The last constructor argument numbers all 32 terminals 0–31 with no repeats:
				// IO1–IO8 take 0–7, IN1–IN18 take 8–25, SO1a–SO2b take 26–29, and 24V and 0V take
				// 30 and 31.
				_FamilyUpperTerminals.DefineTerminal(0, 1,
					new Input("IN2", 9));
				_FamilyUpperTerminals.DefineTerminal(0, 2,
					new Input("IN3", 10));
				_FamilyUpperTerminals.DefineTerminal(0, 3,
					new Input("IN4", 11));
				_FamilyUpperTerminals.DefineTerminal(0, 4,
					new Input("IN5", 12));
				_FamilyUpperTerminals.DefineTerminal(0, 5,
					new Input("IN6", 13));
                _FamilyUpperTerminals.DefineTerminal(0, 6,
                    new Power("24V", 30));
                _FamilyUpperTerminals.DefineTerminal(0, 7,
                    new Ground("0V", 31));
				_FamilyUpperTerminals.DefineTerminal(1, 0,
					new Input("IN7", 14));
				_FamilyUpperTerminals.DefineTerminal(1, 1,
					new Input("IN8", 15));
				_FamilyUpperTerminals.DefineTerminal(1, 2,
					new Input("IN9", 16));
				_FamilyUpperTerminals.DefineTerminal(1, 3,
					new Input("IN10", 17));
				_FamilyUpperTerminals.DefineTerminal(1, 4,
					new Convertible("IO1", 0, 2));
				_FamilyUpperTerminals.DefineTerminal(1, 5,
					new Convertible("IO2", 1, 2));
				_FamilyUpperTerminals.DefineTerminal(1, 6,
					new Convertible("IO3", 2, 2));
				_FamilyUpperTerminals.DefineTerminal(1, 7,
					new Convertible("IO4", 3, 2));

				// define lower terminals
				_FamilyLowerTerminals.DefineTerminal(0, 0,
					new Input("IN11", 18));
				_FamilyLowerTerminals.DefineTerminal(0, 1,
					new Input("IN12", 19));
				_FamilyLowerTerminals.DefineTerminal(0, 2,
					new Input("IN13", 20));
				_FamilyLowerTerminals.DefineTerminal(0, 3,
					new Input("IN14", 21));
				_FamilyLowerTerminals.DefineTerminal(0, 4,
					new Convertible("IO5", 4, 2));
				_FamilyLowerTerminals.DefineTerminal(0, 5,
					new Convertible("IO6", 5, 2));
				_FamilyLowerTerminals.DefineTerminal(0, 6,
					new Convertible("IO7", 6, 2));
				_FamilyLowerTerminals.DefineTerminal(0, 7,
					new Convertible("IO8", 7, 2));
				_FamilyLowerTerminals.DefineTerminal(1, 0,
					new Input("IN15", 22));
				_FamilyLowerTerminals.DefineTerminal(1, 1,
					new Input("IN16", 23));
				_FamilyLowerTerminals.DefineTerminal(1, 2,
					new Input("IN17", 24));
				_FamilyLowerTerminals.DefineTerminal(1, 3,
					new Input("IN18", 25));
				// The module constructor looks up the strings SO1a, SO1b, SO2a and SO2b to wire
				// the two safety outputs, so these names and those lookups must stay in step.
				_FamilyLowerTerminals.DefineTerminal(1, 4,
					new SolidStateOutput1A("SO1a", 26));
				_FamilyLowerTerminals.DefineTerminal(1, 5,
					new SolidStateOutput1B("SO1b", 27));
				_FamilyLowerTerminals.DefineTerminal(1, 6,
					new SolidStateOutput2A("SO2a", 28));
				_FamilyLowerTerminals.DefineTerminal(1, 7,
					new SolidStateOutput2B("SO2b", 29));

				// add terminal blocks to terminal owner
				_FamilyTerminals.AddTerminalBlock(_FamilyUpperTerminals);
				_FamilyTerminals.AddTerminalBlock(_FamilyLowerTerminals);

				#region Elements

				// safety input elements
				_FamilyElementDescriptors.Add(
					SafetyInput.EmergencyStop.FamilyDescriptor);
				// Seventeen safety input kinds, including ISDDevice, PressControlMuteSensor,
				// PressControlSQS, FootPedal and CycleInitiation, which the XS16si list lacks.
				// They are followed by four non-safety, four virtual non-safety and seventeen
				// status output kinds, then the one solid-state safety output kind.
				_FamilyElementDescriptors.Add(
					SafetyInput.ISDDevice.FamilyDescriptor);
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
                _FamilyElementDescriptors.Add(
                    SafetyInput.PressControlMuteSensor.FamilyDescriptor);
                _FamilyElementDescriptors.Add(
                    SafetyInput.PressControlSQS.FamilyDescriptor);
                _FamilyElementDescriptors.Add(
                    SafetyInput.FootPedal.FamilyDescriptor);
                _FamilyElementDescriptors.Add(
                    SafetyInput.CycleInitiation.FamilyDescriptor);

                // non-safety input elements
                _FamilyElementDescriptors.Add(
					NonSafetyInput.ManualReset.FamilyDescriptor);
				_FamilyElementDescriptors.Add(
					NonSafetyInput.OnOff.FamilyDescriptor);
                _FamilyElementDescriptors.Add(
                    NonSafetyInput.MuteEnable.FamilyDescriptor);
				_FamilyElementDescriptors.Add(
                    NonSafetyInput.CancelOffDelay.FamilyDescriptor);

				// virtual non-safety input elements
				_FamilyElementDescriptors.Add(
					VirtualNonSafetyInput.VirtualManualReset
						.FamilyDescriptor);
				_FamilyElementDescriptors.Add(
					VirtualNonSafetyInput.VirtualOnOff.FamilyDescriptor);
                _FamilyElementDescriptors.Add(
                    VirtualNonSafetyInput.VirtualMuteEnable.FamilyDescriptor);
                _FamilyElementDescriptors.Add(
                    VirtualNonSafetyInput.VirtualCancelOffDelay.FamilyDescriptor);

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

				// safety output element
				_FamilyElementDescriptors.Add(SolidStateSafetyOutput
					._FamilyDescriptor);

				#endregion

				#region Properties

				// These four booleans are the only properties added here. The descriptor
				// constructor, the module constructor and ModuleType read them as IsExpandable,
				// HasDisplay, HasEthernet and HasIsd, so they must exist before the first instance
				// is built.
				_FamilyProperties.AddProperty(
					new CALVAVO.Model.Property.Booleans.HasDisplay());
				_FamilyProperties.AddProperty(
					new CALVAVO.Model.Property.Booleans.HasEthernet());
				_FamilyProperties.AddProperty(
					new CALVAVO.Model.Property.Booleans.IsExpandable());
				_FamilyProperties.AddProperty(
					new CALVAVO.Model.Property.Booleans.HasIsd());

				#endregion
			}

			/// <summary>
			/// The descriptor's type comes from the default values of the four booleans, read once
			/// when FamilyDescriptor is created. Which of the nine types results depends on those
			/// defaults.
			/// </summary>
			public XS26Descriptor()
				: base(
					GetBaseModuleType(
						_FamilyProperties.IsExpandable.Value,
						_FamilyProperties.HasDisplay.Value,
						_FamilyProperties.HasEthernet.Value,
						_FamilyProperties.HasIsd.Value),
					_FamilyElementDescriptors,
					_FamilyTerminals,
					_FamilyProperties) { }

			/// <summary>
			/// Unlike the XS16si descriptor, this passes autoCreateSafetyOutputs through to the
			/// module. It uses the descriptor argument rather than this instance.
			/// </summary>
			public override Module CreateModule(ModuleDescriptor descriptor,
				int slotNumber, CALVAVO.Model.Property.Owner initialProperties,
                bool autoCreateSafetyOutputs) {
				// create module
				return new ModuleXS26Base(descriptor, slotNumber,
                	initialProperties, autoCreateSafetyOutputs);
			}
    	}

        #endregion

        /// <summary>
        /// Creating this instance makes XS26Descriptor's static constructor run first, so the
        /// family data is ready before its constructor reads it.
        /// </summary>
        public static readonly XS26Descriptor FamilyDescriptor =
			new XS26Descriptor();

        /// <summary>
        /// initialProperties must be non-null and carry the four booleans, because the base type is
        /// computed from them before anything else runs. That type may differ from the descriptor's
        /// own type when the initial values differ from the family defaults. IsFull is set last,
        /// after any safety outputs have been added.
        /// </summary>
        public ModuleXS26Base(ModuleDescriptor descriptor, int slotNumber,
            CALVAVO.Model.Property.Owner initialProperties,
            bool autoCreateSafetyOutputs)
            : base(GetBaseModuleType(
                initialProperties.IsExpandable.Value,
                initialProperties.HasDisplay.Value,
                initialProperties.HasEthernet.Value,
                initialProperties.HasIsd.Value), descriptor, slotNumber,
                   initialProperties) {

			// add static safety outputs
            if (autoCreateSafetyOutputs) {
                CALVAVO.Model.Property.Owner properties = null;
                List<Terminal> terminals = null;
                SolidStateSafetyOutput output = null;

                // create safety output 1
                properties = SolidStateSafetyOutput.FamilyProperties
                    .CreateCopy();
                // Each output gets its own new terminal list and its own CreateCopy of the family
                // properties. Name and Module are set to this module on that copy.
                terminals = new List<Terminal>();
                properties.Name.Value = "SO1AB";
                properties.Module.Value = this;

                // Terminals are found by the IDs given in the static constructor and passed to the
                // circuit in the order a then b, together with SolidStateOutput1AB.
                terminals.Add(this.Terminals.LookupTerminalByID("SO1a"));
                terminals.Add(this.Terminals.LookupTerminalByID("SO1b"));
                properties.Circuit.SetValue(
                    CircuitDefinition.SolidStateOutput1AB,
                    terminals);

                // Built with the shared family descriptor and this module, then kept in the
                // inherited _SafetyOutputs collection.
                output = new SolidStateSafetyOutput(
                    SolidStateSafetyOutput._FamilyDescriptor,
                    this, properties);
                _SafetyOutputs.Add(output);

                // create safety output 2
                properties = SolidStateSafetyOutput.FamilyProperties
                    .CreateCopy();
                // Same steps for the second pair: a new list and property copy, the name SO2AB,
                // terminals SO2a and SO2b, and circuit SolidStateOutput2AB.
                terminals = new List<Terminal>();
                properties.Name.Value = "SO2AB";
                properties.Module.Value = this;

                terminals.Add(this.Terminals.LookupTerminalByID("SO2a"));
                terminals.Add(this.Terminals.LookupTerminalByID("SO2b"));
                properties.Circuit.SetValue(
                    CircuitDefinition.SolidStateOutput2AB,
                    terminals);

                output = new SolidStateSafetyOutput(
                    SolidStateSafetyOutput._FamilyDescriptor,
                    this, properties);
                _SafetyOutputs.Add(output);
            }

			// update is full property
			IsFull = !WillAnyElementFit();
		}

        /// <summary>
        /// Recomputed on every read from the module's current Properties, so changing IsExpandable,
        /// HasDisplay, HasEthernet or HasIsd after construction changes the reported type.
        /// </summary>
        public override ModuleType ModuleType {
			get {
				return GetBaseModuleType(
						Properties.IsExpandable.Value,
						Properties.HasDisplay.Value,
						Properties.HasEthernet.Value,
						Properties.HasIsd.Value);
			}
		}

		/// <summary>
		/// Decision tree over the four flags. isExpandable picks the XS26SI names over the SC26SI
		/// ones, and hasDisplay and hasEthernet add D and E. hasIsd is read only on the expandable
		/// path with both display and Ethernet, so the 16 combinations map to 9 types.
		/// </summary>
		public static ModuleType GetBaseModuleType(
			bool isExpandable, bool hasDisplay, bool hasEthernet,
			bool hasIsd) {
			if (isExpandable) {
				if (hasDisplay) {
					if (hasEthernet) {
						// Example: (true, true, true, true) gives XS26SI_DEI. With isExpandable
						// false, the same other flags give SC26SI_DE, because hasIsd is never read
						// on that path.
						if (hasIsd) {
							return ModuleType.XS26SI_DEI;
						} else {
							return ModuleType.XS26SI_DE;
						}
					} else {
						// Expandable with display but no Ethernet returns XS26SI_D, whatever
						// hasIsd is.
						return ModuleType.XS26SI_D;
					}

				} else {
					// Without a display, hasIsd is ignored: (true, false, true, true) gives
					// XS26SI_E.
					if (hasEthernet) {
						return ModuleType.XS26SI_E;
					} else {
						return ModuleType.XS26SI;
					}
				}
			} else {
				// Mirrors the expandable branch with no ISD variant; (false, false, false, false)
				// gives SC26SI.
				if (hasDisplay) {
					if (hasEthernet) {
						return ModuleType.SC26SI_DE;
					} else {
						return ModuleType.SC26SI_D;
					}

				} else {
					if (hasEthernet) {
						return ModuleType.SC26SI_E;
					} else {
						return ModuleType.SC26SI;
					}
				}
			}
		}
    }
}
