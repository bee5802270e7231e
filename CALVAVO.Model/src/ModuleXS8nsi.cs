using CALVAVO.Device;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Terminals;
using Block = CALVAVO.Model.Terminals.Block;

namespace CALVAVO.Model
{
    /// <summary>
    /// The model type for a XS8NSI input module.  Its element is a NonSafetyInput.
    /// </summary>
    /// <remarks>
    /// Class comprises both ModuleXS8nsi object and XS8nsiDescriptor
    /// FamilyDescriptor links the model module properties and terminals information to the
    /// underlying element information (NonSafetyInput).
    /// </remarks>
    public class ModuleXS8nsi : InputModule
    {
        /// <summary>
        /// Nested descriptor for this module family; it hides the base descriptor type so
        /// FamilyDescriptor below can be typed as XS8nsiDescriptor.
        /// </summary>
        new public class XS8nsiDescriptor : InputModuleDescriptor
        {
            //Initialize the terminal blocks here to house 8 non-safety inputs:
            //  block 1: IN1 - IN4
            //  block 2: IN5 - IN8
            private static readonly Terminals.Block _FamilyUpperTerminals = new Block(1, 4);
            /// <summary>
            /// Each block is one row of four, holding four inputs, which gives eight in total.
            /// </summary>
            private static readonly Terminals.Block _FamilyLowerTerminals = new Block(1, 4);
            //Initialize the terminals owner here which will own the terminal blocks
            private static readonly Terminals.Owner _FamilyTerminals = new Terminals.Owner();
            //Initialize the element descriptors here for the family.
            private static readonly System.Collections.Generic.List<ElementDescriptor> _FamilyElementDescriptors = new System.Collections.Generic.List<ElementDescriptor>();
            //Initialize the module properties owner here (no additional properties at present).
            private static readonly Property.Owner _FamilyProperties = new Property.Owner();

            static XS8nsiDescriptor()
            {
                // Only IN1 and IN2 are Convertible, which takes an extra argument of 2; IN3 to IN8
                // are plain inputs.
                _FamilyUpperTerminals.DefineTerminal(0, 0, new Terminals.Convertible("IN1", 0, 2));
                _FamilyUpperTerminals.DefineTerminal(0, 1, new Terminals.Convertible("IN2", 1, 2));
                _FamilyUpperTerminals.DefineTerminal(0, 2, new Terminals.Input("IN3", 2));
                _FamilyUpperTerminals.DefineTerminal(0, 3, new Terminals.Input("IN4", 3));
                // Indexes continue from 4 across the block boundary, so every one of IN1 to IN8
                // has a unique index from 0 to 7.
                _FamilyLowerTerminals.DefineTerminal(0, 0, new Terminals.Input("IN5", 4));
                _FamilyLowerTerminals.DefineTerminal(0, 1, new Terminals.Input("IN6", 5));
                _FamilyLowerTerminals.DefineTerminal(0, 2, new Terminals.Input("IN7", 6));
                _FamilyLowerTerminals.DefineTerminal(0, 3, new Terminals.Input("IN8", 7));

                _FamilyTerminals.AddTerminalBlock(_FamilyUpperTerminals);
                _FamilyTerminals.AddTerminalBlock(_FamilyLowerTerminals);
                // The module accepts four non-safety input kinds; an element kind not listed here
                // cannot be placed on this module.
                _FamilyElementDescriptors.Add(NonSafetyInput.ManualReset.FamilyDescriptor);
                _FamilyElementDescriptors.Add(NonSafetyInput.OnOff.FamilyDescriptor);
                _FamilyElementDescriptors.Add(NonSafetyInput.MuteEnable.FamilyDescriptor);
                _FamilyElementDescriptors.Add(NonSafetyInput.CancelOffDelay.FamilyDescriptor);
            }

            public XS8nsiDescriptor() : base(ModuleType.XS8NSI, _FamilyElementDescriptors,
                                                _FamilyTerminals, _FamilyProperties)
            {
                /* nothing else to do */
            }

            public override Module CreateModule(ModuleDescriptor descriptor, int slotNumber,
                                                Property.Owner initialProperties, bool autoCreateSafetyOutputs)
            {
                // autoCreateSafetyOutputs is ignored, because this input module has no safety
                // outputs to create.
                return new ModuleXS8nsi(descriptor, slotNumber, initialProperties);
            }
        }

        public new static readonly XS8nsiDescriptor FamilyDescriptor = new XS8nsiDescriptor();

        /// <summary>
        /// The constructor is private, so instances are made only through the descriptor's
        /// CreateModule.
        /// </summary>
        private ModuleXS8nsi(ModuleDescriptor descriptor, int slotNumber, Property.Owner initialProperties)
            : base(ModuleType.XS8NSI, descriptor, slotNumber, initialProperties)
        {
            // A new module holds no elements yet, so this depends only on whether any accepted
            // element kind fits the free terminals.
            IsFull = !WillAnyElementFit();
        }
    }
}
