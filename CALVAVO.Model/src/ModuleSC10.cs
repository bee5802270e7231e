/*
 * Describes a module whose reported device type depends on whether it has Ethernet, together with
 * a descriptor that holds the family's fixed terminal layout, accepted element types and default
 * properties. The nested descriptor's static constructor builds those tables once, and each
 * descriptor instance hands the same objects to its base. CreateModule turns a descriptor into a
 * module. When asked, construction pre-populates two relay safety outputs bound to lower-block
 * terminals, then recomputes whether the module has room for more elements.
 */
using System.Collections.Generic ;

using CALVAVO.Model.Element;

using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Booleans;
using CALVAVO.Model.Property.Selections;

using CALVAVO.Model.Terminals;
using CALVAVO.Device;

namespace CALVAVO.Model
{
	public class ModuleSC10 : BaseModule
	{
		/// <summary>
		/// Creating this instance runs the descriptor's static constructor first, so the shared
		/// terminal, element and property tables exist before the base constructor receives them.
		/// </summary>
		public static readonly ModuleDescriptor FamilyDescriptor = new SC10Descriptor();
		
		
		/// <summary>
		/// The module type is computed from initialProperties inside the base call, so a null
		/// initialProperties fails before the base runs. With autoCreateSafetyOutputs false, no
		/// outputs are added and IsFull is not assigned here.
		/// </summary>
		public ModuleSC10(ModuleDescriptor descriptor, int slotnumber, Property.Owner initialProperties, bool autoCreateSafetyOutputs)
		: base(GetModuleType(initialProperties.HasEthernet.Value), descriptor, slotnumber, initialProperties)
		{
			if (autoCreateSafetyOutputs)
			{
				Property.Owner properties;
				List<Terminal> terminals;
				
				RelaySafetyOutput relaySafetyOutput;
				
				// Each output starts from CreateCopy of the family properties rather than from the
				// family object itself, and only then are its name, owning module and circuit set.
				properties = RelaySafetyOutput.FamilyProperties.CreateCopy();
				
				terminals = new List<Terminal>();
				
				properties.Name.Value = "RSO1";
				properties.Module.Value = this;
				// These six IDs match the first row of relay output terminals that the
				// descriptor's static constructor defines in the lower block, so an ID changed
				// there must also change here.
				terminals.Add(Terminals.LookupTerminalByID("13"));
				terminals.Add(Terminals.LookupTerminalByID("14"));
				terminals.Add(Terminals.LookupTerminalByID("23"));
				terminals.Add(Terminals.LookupTerminalByID("24"));
				terminals.Add(Terminals.LookupTerminalByID("33"));
				terminals.Add(Terminals.LookupTerminalByID("34"));
				properties.Circuit.SetValue(CircuitDefinition.RelayOutput1_SC10, terminals);
				
				relaySafetyOutput = new RelaySafetyOutput(RelaySafetyOutput._FamilyDescriptor, this, properties);
				
				// Terminal i is registered with circuit pin i, which relies on TerminalsValue and
				// CircuitPins being in the same order, with at least as many pins as terminals;
				// for example, terminal "14" at index 1 pairs with CircuitPins[1].
				for (int i = 0; i < properties.Circuit.TerminalsValue.Count; i++)
				{
					relaySafetyOutput.TerminalUser.AddUsedTerminal(properties.Circuit.TerminalsValue[i], properties.Circuit.CircuitValue.CircuitPins[i]);
				}
				
				_SafetyOutputs.Add(relaySafetyOutput);
				
				
				
				// The second output repeats the same steps, using the second row of lower-block
				// terminals and its own circuit definition.
				properties = RelaySafetyOutput.FamilyProperties.CreateCopy();
				
				terminals = new List<Terminal>();
				
				properties.Name.Value = "RSO2";
				properties.Module.Value = this;
				terminals.Add(Terminals.LookupTerminalByID("43"));
				terminals.Add(Terminals.LookupTerminalByID("44"));
				terminals.Add(Terminals.LookupTerminalByID("53"));
				terminals.Add(Terminals.LookupTerminalByID("54"));
				terminals.Add(Terminals.LookupTerminalByID("63"));
				terminals.Add(Terminals.LookupTerminalByID("64"));
				properties.Circuit.SetValue(CircuitDefinition.RelayOutput2_SC10, terminals);
				
				relaySafetyOutput = new RelaySafetyOutput(RelaySafetyOutput._FamilyDescriptor, this, properties);
				
				for (int i = 0; i < properties.Circuit.TerminalsValue.Count; i++)
				{
					relaySafetyOutput.TerminalUser.AddUsedTerminal(properties.Circuit.TerminalsValue[i], properties.Circuit.CircuitValue.CircuitPins[i]);
				}
				
				_SafetyOutputs.Add(relaySafetyOutput);
				
				
				// This runs only after both outputs are added, so the flag accounts for the space
				// they take.
				IsFull = !WillAnyElementFit();
			}
		}
		
		
		
		/// <summary>
		/// Reads HasEthernet on every call, so the result follows later changes to the property
		/// rather than the value handed to the base at construction.
		/// </summary>
		public override Device.ModuleType ModuleType
		{
			get 
			{
				return GetModuleType(Properties.HasEthernet.Value);
			}
		}
		
		
		
		/// <summary>
		/// true gives SC10_2ROE and false gives SC10_2RO. The method is static so that both
		/// constructors can call it in their base-constructor arguments.
		/// </summary>
		public static Device.ModuleType GetModuleType(bool hasEthernet)
		{
			if (hasEthernet)
			{
				return Device.ModuleType.SC10_2ROE;
			}
			else
			{
				return Device.ModuleType.SC10_2RO;
			}
		}
		
		
		
		public class SC10Descriptor : BaseModuleDescriptor
		{
			/// <summary>
			/// The DefineTerminal calls below fill rows 0 and 1 across positions 0 to 5 of each
			/// block.
			/// </summary>
			private static readonly Terminals.Block _FamilyUpperTerminals;
			private static readonly Terminals.Block _FamilyLowerTerminals;
			private static readonly Terminals.Owner _FamilyTerminals;
			
			private static readonly List<ElementDescriptor> _FamilyElementDescriptors;
			
			private static readonly Property.Owner _FamilyProperties;
			
			
			
			/// <summary>
			/// Runs once, before the first use of SC10Descriptor; the tables it fills are static,
			/// so every descriptor instance shares them.
			/// </summary>
			static SC10Descriptor()
			{
				_FamilyUpperTerminals = new Terminals.Block(2, 6);
				_FamilyLowerTerminals = new Terminals.Block(2, 6);
				_FamilyTerminals = new Terminals.Owner();
				
				_FamilyElementDescriptors = new List<ElementDescriptor>();
				
				_FamilyProperties = new Property.Owner();
				
				

				
				
				// In the upper block, the first row holds six inputs, and the second holds four
				// convertible terminals followed by power and ground.
				_FamilyUpperTerminals.DefineTerminal(0, 0, new Terminals.Input("IN1", 4));
				_FamilyUpperTerminals.DefineTerminal(0, 1, new Terminals.Input("IN2", 5));
				_FamilyUpperTerminals.DefineTerminal(0, 2, new Terminals.Input("IN3", 6));
				_FamilyUpperTerminals.DefineTerminal(0, 3, new Terminals.Input("IN4", 7));
				_FamilyUpperTerminals.DefineTerminal(0, 4, new Terminals.Input("IN5", 8));
				_FamilyUpperTerminals.DefineTerminal(0, 5, new Terminals.Input("IN6", 9));
				
				_FamilyUpperTerminals.DefineTerminal(1, 0, new Convertible("IO1", 0, 3));
				_FamilyUpperTerminals.DefineTerminal(1, 1, new Convertible("IO2", 1, 3));
				_FamilyUpperTerminals.DefineTerminal(1, 2, new Convertible("IO3", 2, 3));
				_FamilyUpperTerminals.DefineTerminal(1, 3, new Convertible("IO4", 3, 3));
				_FamilyUpperTerminals.DefineTerminal(1, 4, new Power("24V", 10));
				_FamilyUpperTerminals.DefineTerminal(1, 5, new Ground("0V", 11));
				
				// The lower block holds twelve relay output terminals in two rows of six, which
				// the module constructor looks up by ID.
				_FamilyLowerTerminals.DefineTerminal(0, 0, new RelayOutputNO13("13", 13));
				_FamilyLowerTerminals.DefineTerminal(0, 1, new RelayOutputNO14("14", 14));
				_FamilyLowerTerminals.DefineTerminal(0, 2, new RelayOutputNO23("23", 23));
				_FamilyLowerTerminals.DefineTerminal(0, 3, new RelayOutputNO24("24", 24));
				_FamilyLowerTerminals.DefineTerminal(0, 4, new RelayOutputNO33("33", 33));
				_FamilyLowerTerminals.DefineTerminal(0, 5, new RelayOutputNO34("34", 34));
				
				_FamilyLowerTerminals.DefineTerminal(1, 0, new RelayOutputNO43("43", 43));
				_FamilyLowerTerminals.DefineTerminal(1, 1, new RelayOutputNO44("44", 44));
				_FamilyLowerTerminals.DefineTerminal(1, 2, new RelayOutputNO53("53", 53));
				_FamilyLowerTerminals.DefineTerminal(1, 3, new RelayOutputNO54("54", 54));
				_FamilyLowerTerminals.DefineTerminal(1, 4, new RelayOutputNO63("63", 63));
				_FamilyLowerTerminals.DefineTerminal(1, 5, new RelayOutputNO64("64", 64));
				
				_FamilyTerminals.AddTerminalBlock(_FamilyUpperTerminals);
				_FamilyTerminals.AddTerminalBlock(_FamilyLowerTerminals);
				
				
				
				// These entries list the element types the family accepts: safety inputs,
				// non-safety and virtual non-safety inputs, status outputs and the relay safety
				// output.
				_FamilyElementDescriptors.Add(SafetyInput.EmergencyStop.FamilyDescriptor);
				_FamilyElementDescriptors.Add(SafetyInput.ISDDevice.FamilyDescriptor);
				_FamilyElementDescriptors.Add(SafetyInput.GateSwitch.FamilyDescriptor);
				_FamilyElementDescriptors.Add(SafetyInput.OpticalSensor.FamilyDescriptor);
				_FamilyElementDescriptors.Add(SafetyInput.TwoHandControl.FamilyDescriptor);
				_FamilyElementDescriptors.Add(SafetyInput.SafetyMat.FamilyDescriptor);
				_FamilyElementDescriptors.Add(SafetyInput.ProtectiveStop.FamilyDescriptor);
				_FamilyElementDescriptors.Add(SafetyInput.ExternalDeviceMonitoring.FamilyDescriptor);
				_FamilyElementDescriptors.Add(SafetyInput.RopePull.FamilyDescriptor);
				_FamilyElementDescriptors.Add(SafetyInput.EnablingDevice.FamilyDescriptor);
				_FamilyElementDescriptors.Add(SafetyInput.MutingSensorPair.FamilyDescriptor);
				_FamilyElementDescriptors.Add(SafetyInput.BypassSwitch.FamilyDescriptor);
				_FamilyElementDescriptors.Add(SafetyInput.AdjustableValveMonitor.FamilyDescriptor);
				
				_FamilyElementDescriptors.Add(NonSafetyInput.ManualReset.FamilyDescriptor);
				_FamilyElementDescriptors.Add(NonSafetyInput.OnOff.FamilyDescriptor);
				_FamilyElementDescriptors.Add(NonSafetyInput.MuteEnable.FamilyDescriptor);
				_FamilyElementDescriptors.Add(NonSafetyInput.CancelOffDelay.FamilyDescriptor);
				
				_FamilyElementDescriptors.Add(VirtualNonSafetyInput.VirtualManualReset.FamilyDescriptor);
				_FamilyElementDescriptors.Add(VirtualNonSafetyInput.VirtualOnOff.FamilyDescriptor);
				_FamilyElementDescriptors.Add(VirtualNonSafetyInput.VirtualMuteEnable.FamilyDescriptor);
				_FamilyElementDescriptors.Add(VirtualNonSafetyInput.VirtualCancelOffDelay.FamilyDescriptor);

				
				_FamilyElementDescriptors.Add(Model.StatusOutputs.Bypass.FamilyDescriptor);
				_FamilyElementDescriptors.Add(Model.StatusOutputs.Mute.FamilyDescriptor);
				_FamilyElementDescriptors.Add(Model.StatusOutputs.OutputDelayInProgress.FamilyDescriptor);
				_FamilyElementDescriptors.Add(Model.StatusOutputs.TrackInput.FamilyDescriptor);
				_FamilyElementDescriptors.Add(Model.StatusOutputs.TrackInputFault.FamilyDescriptor);
				_FamilyElementDescriptors.Add(Model.StatusOutputs.TrackInputFaultAll.FamilyDescriptor);
				_FamilyElementDescriptors.Add(Model.StatusOutputs.TrackInputGroup1.FamilyDescriptor);
				_FamilyElementDescriptors.Add(Model.StatusOutputs.TrackInputGroup2.FamilyDescriptor);
				_FamilyElementDescriptors.Add(Model.StatusOutputs.TrackInputGroup3.FamilyDescriptor);
				_FamilyElementDescriptors.Add(Model.StatusOutputs.TrackOutput.FamilyDescriptor);
				_FamilyElementDescriptors.Add(Model.StatusOutputs.TrackOutputFault.FamilyDescriptor);
				_FamilyElementDescriptors.Add(Model.StatusOutputs.TrackOutputFaultAll.FamilyDescriptor);
				_FamilyElementDescriptors.Add(Model.StatusOutputs.TrackOutputLogicalState.FamilyDescriptor);
				_FamilyElementDescriptors.Add(Model.StatusOutputs.WaitingForManualReset.FamilyDescriptor);
				_FamilyElementDescriptors.Add(Model.StatusOutputs.SystemLockout.FamilyDescriptor);
				_FamilyElementDescriptors.Add(Model.StatusOutputs.TrackFunctionBlock.FamilyDescriptor);
				
				_FamilyElementDescriptors.Add(RelaySafetyOutput._FamilyDescriptor);
				
				
				
				// Four properties are registered. The defaults set below make the family an
				// Ethernet model without display or expansion, while DisableTestPulse keeps
				// whatever default its own class gives it.
				_FamilyProperties.AddProperty(new DisableTestPulse());
				_FamilyProperties.AddProperty(new HasDisplay());
				_FamilyProperties.AddProperty(new HasEthernet());
				_FamilyProperties.AddProperty(new IsExpandable());
				
				
				_FamilyProperties.HasEthernet.Value = true;
				_FamilyProperties.HasDisplay.Value = false;
				_FamilyProperties.IsExpandable.Value = false;
			}
			
			
			
			
			/// <summary>
			/// Passes the shared static tables. The family default HasEthernet is true, so the
			/// module type given to the base is SC10_2ROE.
			/// </summary>
			public SC10Descriptor()
			: base(GetModuleType(_FamilyProperties.HasEthernet.Value), _FamilyElementDescriptors, _FamilyTerminals, _FamilyProperties)
			{
			}
			
			
			
			/// <summary>
			/// Forwards every argument to the ModuleSC10 constructor, so the module receives the
			/// descriptor passed in, not necessarily this instance.
			/// </summary>
			public override Module CreateModule(ModuleDescriptor descriptor, int slotNumber, Property.Owner initialProperties, bool autoCreateSafetyOutputs)
			{
				return new ModuleSC10(descriptor, slotNumber, initialProperties, autoCreateSafetyOutputs);
			}
		}
	}
}
