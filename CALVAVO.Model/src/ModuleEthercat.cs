/*
 * Module type for ETHERCAT in the IO category. New instances can only be made through the nested
 * descriptor, because the module's own constructor is private: the descriptor's CreateModule calls
 * it, and it marks the new module as not full.
 */
using System.Collections.Generic;


namespace CALVAVO.Model
{
    public class ModuleEthercat : IOModule
    {
        /// <summary>
        /// A single shared descriptor instance, created when ModuleEthercat's static fields are
        /// initialised.
        /// </summary>
        public static readonly EthercatDescriptor FamilyDescriptor = new EthercatDescriptor();
        public class EthercatDescriptor : IOModuleDescriptor
        {
            private static readonly CALVAVO.Model.Terminals.Block _FamilyUpperTerminals = new Terminals.Block(2, 4);
            /// <summary>
            /// These static collections start empty and are passed to the base constructor, so
            /// every EthercatDescriptor shares the same element list, terminal owner and property
            /// owner.
            /// </summary>
            private static readonly CALVAVO.Model.Terminals.Owner _FamilyTerminals = new Terminals.Owner();
            private static readonly List<ElementDescriptor> _FamilyElementDescriptors = new List<ElementDescriptor>();
            private static readonly Property.Owner _FamilyProperties = new Property.Owner();

            public EthercatDescriptor()
                : base(
                    Device.ModuleType.ETHERCAT,
                    _FamilyElementDescriptors,
                    _FamilyTerminals,
                    _FamilyProperties
                )
            {
            }

            /** override method called when a new Module is created using this descriptor */
            public override Module CreateModule(
                ModuleDescriptor descriptor,
                int slotNumber,
                Property.Owner initialProperties,
                bool autoCreateSafetyOutputs)
            {
                // Forwards the descriptor that was passed in, which need not be this instance,
                // together with the slot and properties.
                return new ModuleEthercat(descriptor, slotNumber, initialProperties, autoCreateSafetyOutputs);
            }
        }



        private ModuleEthercat(
            ModuleDescriptor descriptor,
            int slotNumber,
            Property.Owner initialProperties,
            bool autoCreateSafetyOutputs
        ) : base(
                Device.ModuleType.ETHERCAT,
                descriptor,
                slotNumber,
                initialProperties
        )
        {
            // Runs after the base constructor, so a new ETHERCAT module always starts with IsFull
            // false.
            IsFull = false;
        }
    }
}
