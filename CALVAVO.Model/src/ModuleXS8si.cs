/*
 * Defines the XS8SI input module and its descriptor. The static XS8siDescriptor fixes an
 * eight-terminal layout in two blocks of four. It also lists the element kinds the module accepts:
 * safety inputs, non-safety inputs and status outputs, but no safety outputs. The module
 * constructor is private, so modules come only from CreateModule; after base setup, the
 * constructor only sets IsFull.
 */
namespace CALVAVO.Model
{
    using System.Collections.Generic;

    using CALVAVO.Device;

    public class ModuleXS8si : InputModule
    {
        /// <summary>
        /// Private, so CreateModule is the only way to build one; unlike the output module, this
        /// constructor adds no default elements.
        /// </summary>
        private ModuleXS8si(ModuleDescriptor descriptor,
                            int slotNumber,
                            Property.Owner initialProperties)
            : base(ModuleType.XS8SI,
                   descriptor,
                   slotNumber,
                   initialProperties)
        {
            // Set once, holding the result of WillAnyElementFit for the module as it stands after
            // base setup.
            this.IsFull = !this.WillAnyElementFit();
        }

        /// <summary>
        /// Shared instance; first use of it runs the descriptor's static constructor, which builds
        /// the tables below.
        /// </summary>
        public static readonly XS8siDescriptor FamilyDescriptor = new XS8siDescriptor();

        public class XS8siDescriptor : InputModuleDescriptor
        {
            private static readonly Model.Terminals.Block _FamilyUpperTerminals;
            private static readonly Model.Terminals.Block _FamilyLowerTerminals;
            private static readonly Model.Terminals.Owner _FamilyTerminals;
            private static readonly List<ElementDescriptor> _FamilyElementDescriptors;
            private static readonly Model.Property.Owner _FamilyProperties;

            /// <summary>
            /// Fills both blocks, registers them upper then lower, then adds the accepted element
            /// kinds in three groups.
            /// </summary>
            static XS8siDescriptor()
            {
                // Both blocks receive only first index 0 with second index 0 to 3, so each holds
                // four terminals.
                _FamilyUpperTerminals = new Terminals.Block(1, 4);
                _FamilyLowerTerminals = new Terminals.Block(1, 4);
                _FamilyTerminals = new Terminals.Owner();
                _FamilyElementDescriptors = new List<ElementDescriptor>();
                _FamilyProperties = new Property.Owner();

                // IO1 and IO2 are Convertible terminals that take an extra argument of 2; the rest
                // are plain inputs. Numbers in the upper block run from 0 to 3.
                _FamilyUpperTerminals.DefineTerminal(0, 0, new Terminals.Convertible("IO1", 0, 2));
                _FamilyUpperTerminals.DefineTerminal(0, 1, new Terminals.Convertible("IO2", 1, 2));
                _FamilyUpperTerminals.DefineTerminal(0, 2, new Terminals.Input("IN1", 2));
                _FamilyUpperTerminals.DefineTerminal(0, 3, new Terminals.Input("IN2", 3));

                // The lower block continues the numbering: IN3 to IN6 get 4 to 7.
                _FamilyLowerTerminals.DefineTerminal(0, 0, new Terminals.Input("IN3", 4));
                _FamilyLowerTerminals.DefineTerminal(0, 1, new Terminals.Input("IN4", 5));
                _FamilyLowerTerminals.DefineTerminal(0, 2, new Terminals.Input("IN5", 6));
                _FamilyLowerTerminals.DefineTerminal(0, 3, new Terminals.Input("IN6", 7));

                _FamilyTerminals.AddTerminalBlock(_FamilyUpperTerminals);
                _FamilyTerminals.AddTerminalBlock(_FamilyLowerTerminals);


                // Twelve safety input kinds.
                _FamilyElementDescriptors.Add(SafetyInput.EmergencyStop.FamilyDescriptor);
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

                // Four non-safety input kinds.
                _FamilyElementDescriptors.Add(Model.NonSafetyInput.ManualReset.FamilyDescriptor);
                _FamilyElementDescriptors.Add(Model.NonSafetyInput.OnOff.FamilyDescriptor);
                _FamilyElementDescriptors.Add(Model.NonSafetyInput.MuteEnable.FamilyDescriptor);
                _FamilyElementDescriptors.Add(Model.NonSafetyInput.CancelOffDelay.FamilyDescriptor);

                // Seventeen status output kinds, the same list the XS4SSO module registers; no
                // safety output descriptor is added to this module.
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
                _FamilyElementDescriptors.Add(Model.StatusOutputs.TrackPressFunctionBlock.FamilyDescriptor);
            }

            /// <summary>
            /// Hands the shared static tables to the base by reference.
            /// </summary>
            public XS8siDescriptor()
                : base(ModuleType.XS8SI,
                       _FamilyElementDescriptors,
                       _FamilyTerminals,
                       _FamilyProperties) { }

            /// <summary>
            /// The autoCreateSafetyOutputs flag is part of the overridden signature but is not
            /// passed on, because the input module constructor has no such parameter.
            /// </summary>
            public override Module CreateModule(ModuleDescriptor descriptor,
                                                int slotNumber,
                                                Model.Property.Owner initialProperties,
                                                bool autoCreateSafetyOutputs)
            {
                return new ModuleXS8si(descriptor,
                                       slotNumber,
                                       initialProperties);
            }
        }
    }
}
