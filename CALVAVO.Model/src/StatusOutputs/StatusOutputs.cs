using System.Collections.Generic;
using CALVAVO.Model.Common;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Enumerations;
using CALVAVO.Model.Property.Selections;
using CALVAVO.Model.Terminals;

namespace CALVAVO.Model.StatusOutputs
{
	//Circuit Family
	public class CircuitFamily
	{
		// List of circuit definitions.
		private static readonly List<CircuitDefinition> _FamilyCircuits;

		// Circuit family group.
		public static readonly CircuitGroup Group;

		// Class constructor.
		static CircuitFamily()
		{
            // Instantiate a new list of circuit definitions.
			_FamilyCircuits = new List<CircuitDefinition>();

            // Instantiate a new circuit group using the current family.
			Group = new CircuitGroup(_FamilyCircuits);

            // Add the standard status output pin-out to the list of circuit definitions.
			_FamilyCircuits.Add(CircuitDefinition.StatusOutput);
		}
	}

    /// <summary>
    /// Bypass Status Output class.
    /// </summary>
    public class Bypass : StatusOutput
    {
        #region Variables

        // CALVAVO.Model.Property.Owner object containing properties shared by all Bypass elements.
        private static readonly Property.Owner _FamilyProperties;

        // Descriptor object for the basic Bypass status output.
        public static readonly Descriptor FamilyDescriptor;
        #endregion Variables

        #region Constructor
        /// <summary>
        /// Class constructor.
        /// </summary>
        static Bypass()
        {
            // Instantiate the collection of common family properties.
            _FamilyProperties = new Property.Owner();

            // Instantiate the basic Descriptor object.
            FamilyDescriptor = new Descriptor();


            // Add Bypass family common properties into collection.
            _FamilyProperties.AddProperty(new Property.TextStrings.Name("STAT", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            // The Descriptor constructor reads _FamilyProperties, which is why that field is
            // assigned before FamilyDescriptor is created. In the reverse order the descriptor
            // would receive null. The field is static, so every Bypass descriptor is given this
            // same collection.
            _FamilyProperties.AddProperty(new Property.Selections.Module());
            // CircuitFamily.Group holds only CircuitDefinition.StatusOutput, which is also the
            // default here, so a Bypass offers exactly one circuit. Reading CircuitFamily.Group
            // runs the CircuitFamily static constructor first.
            _FamilyProperties.AddProperty(new Property.Circuit(CircuitFamily.Group, CircuitDefinition.StatusOutput));
            // Only Bypass adds BypassBlock. The other types add MutingBlock, SafetyOutput or Input
            // at this position, or nothing at all.
            _FamilyProperties.AddProperty(new Property.Selections.BypassBlock());
            // Every status output type in this file adds SignalConvention.
            _FamilyProperties.AddProperty(new Property.Enumerations.SignalConvention());
            // Bypass carries a FlashingRate. Mute is the only type in this file without one.
            _FamilyProperties.AddProperty(new Property.Enumerations.FlashingRate());
        }

        /// <summary>
        /// Initializes a new instance of a Bypass using a given descriptor and a Parent Module and a collection of
        /// properties that will make up the initial property collection of the new object.
        /// </summary>
        /// <param name="descriptor">An object containing the information to create a new instance.</param>
        /// <param name="parentModule">The parent Module to which the new element will be assigned.</param>
        /// <param name="initialProperties">A collection of properties to be assigned to the
        /// property collection of the new element.</param>
        public Bypass(Descriptor descriptor,Module parentModule, Property.Owner initialProperties)
            : base(descriptor.ElementType, parentModule, initialProperties)
        {
        }
        #endregion Constructor

        #region Classes
        /// <summary>
        /// An object that contains the information need to create a new instance of a Bypass status output.
        /// </summary>
        public class Descriptor : PhysicalElementDescriptor
        {
            /// <summary>
            /// Initializes a new instance of a Bypass status output descriptor.
            /// </summary>
            public Descriptor() : base(CategoryType.STATUS_OUTPUT, ElementType.STATUS_OUTPUT_BYPASS, CircuitFamily.Group, _FamilyProperties)
            {
            }
            
            /// <summary>
            /// Creates a new instance of a Bypass status output with the current descriptor, parent module,
            /// and a collection of initial properties.
            /// </summary>
            /// <param name="ParentModule">Parent module to be assigned.</param>
            /// <param name="InitialProperties">A collection of initial proprties to be assigned to the module.</param>
            /// <returns>A new instance of a Bypass status output with the given parent module and
            /// initial properties.</returns>
            public override IPhysicalElement CreateElement(Module ParentModule, Property.Owner InitialProperties)
            {
                // The new element takes its ElementType from this descriptor, so FamilyDescriptor
                // and any other Bypass descriptor produce STATUS_OUTPUT_BYPASS elements.
                // InitialProperties is passed on without checks.
                return new Bypass(this, ParentModule, InitialProperties);
            }
        }
        #endregion Classes
    }

    /// <summary>
    /// Mute Status Output class.
    /// </summary>
    public class Mute : StatusOutput
    {
        #region Variables

        // CALVAVO.Model.Property.Owner object containing properties shared by all Mute elements.
        private static readonly Property.Owner _FamilyProperties;

        // Descriptor object for the basic Mute status output.
        public static readonly Descriptor FamilyDescriptor;
        #endregion Variables

        #region Constructor
        /// <summary>
        /// Class constructor.
        /// </summary>
        static Mute()
        {
            // Instantiate the collection of common family properties.
            _FamilyProperties = new Property.Owner();

            // Instantiate the basic Descriptor object.
            FamilyDescriptor = new Descriptor();


            // Add Mute family common properties into collection.
            _FamilyProperties.AddProperty(new Property.TextStrings.Name("STAT", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            // As in Bypass, _FamilyProperties must already be assigned when the Descriptor
            // constructor reads it. The Name, Module and Circuit entries are the same for every
            // status output type.
            _FamilyProperties.AddProperty(new Property.Selections.Module());
            // The default is StatusOutput, the only definition in CircuitFamily.Group.
            _FamilyProperties.AddProperty(new Property.Circuit(CircuitFamily.Group, CircuitDefinition.StatusOutput));
            // MutingBlock is used only by Mute.
            _FamilyProperties.AddProperty(new Property.Selections.MutingBlock());
            // The list ends here. Mute has no FlashingRate, so code that expects that property on
            // every status output will not find it on a Mute.
            _FamilyProperties.AddProperty(new Property.Enumerations.SignalConvention());
        }

        /// <summary>
        /// Initializes a new instance of a Mute using a given descriptor and a Parent Module and a collection of
        /// properties that will make up the initial property collection of the new object.
        /// </summary>
        /// <param name="descriptor">An object containing the information to create a new instance.</param>
        /// <param name="parentModule">The parent Module to which the new element will be assigned.</param>
        /// <param name="initialProperties">A collection of properties to be assigned to the
        /// property collection of the new element.</param>
        public Mute(Descriptor descriptor,Module parentModule, Property.Owner initialProperties)
            : base(descriptor.ElementType, parentModule, initialProperties)
        {
        }
        #endregion Constructor

        #region Classes
        /// <summary>
        /// An object that contains the information need to create a new instance of a Mute status output.
        /// </summary>
        public class Descriptor : PhysicalElementDescriptor
        {
            /// <summary>
            /// Initializes a new instance of a Mute status output descriptor.
            /// </summary>
            public Descriptor() : base(CategoryType.STATUS_OUTPUT, ElementType.STATUS_OUTPUT_MUTE, CircuitFamily.Group, _FamilyProperties)
            {
            }
            
            /// <summary>
            /// Creates a new instance of a Mute status output with the current descriptor, parent module,
            /// and a collection of initial properties.
            /// </summary>
            /// <param name="ParentModule">Parent module to be assigned.</param>
            /// <param name="InitialProperties">A collection of initial proprties to be assigned to the module.</param>
            /// <returns>A new instance of a Mute status output with the given parent module and
            /// initial properties.</returns>
            public override IPhysicalElement CreateElement(Module ParentModule, Property.Owner InitialProperties)
            {
                // The element type comes from descriptor.ElementType and is STATUS_OUTPUT_MUTE for
                // this descriptor.
                return new Mute(this, ParentModule, InitialProperties);
            }
        }
        #endregion Classes
    }

    /// <summary>
    /// OutputDelayInProgress Status Output class.
    /// </summary>
    public class OutputDelayInProgress : StatusOutput
    {
        #region Variables

        // CALVAVO.Model.Property.Owner object containing properties shared by all OutputDelayInProgress elements.
        private static readonly Property.Owner _FamilyProperties;

        // Descriptor object for the basic OutputDelayInProgress status output.
        public static readonly Descriptor FamilyDescriptor;
        #endregion Variables

        #region Constructor
        /// <summary>
        /// Class constructor.
        /// </summary>
        static OutputDelayInProgress()
        {
            // Instantiate the collection of common family properties.
            _FamilyProperties = new Property.Owner();

            // Instantiate the basic Descriptor object.
            FamilyDescriptor = new Descriptor();


            // Add OutputDelayInProgress family common properties into collection.
            _FamilyProperties.AddProperty(new Property.TextStrings.Name("STAT", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            // _FamilyProperties is assigned before the descriptor is created, because the
            // Descriptor constructor passes it to the base class.
            _FamilyProperties.AddProperty(new Property.Selections.Module());
            // This uses the same single-circuit family and StatusOutput default as every other
            // type here.
            _FamilyProperties.AddProperty(new Property.Circuit(CircuitFamily.Group, CircuitDefinition.StatusOutput));
            // SafetyOutput is shared with TrackOutput. The two property lists are identical, so
            // those types differ only in ElementType.
            _FamilyProperties.AddProperty(new Property.Selections.SafetyOutput());
            // SignalConvention is common to all status output types.
            _FamilyProperties.AddProperty(new Property.Enumerations.SignalConvention());
            // FlashingRate is present here, as in every type except Mute.
            _FamilyProperties.AddProperty(new Property.Enumerations.FlashingRate());
        }

        /// <summary>
        /// Initializes a new instance of a OutputDelayInProgress using a given descriptor and a Parent Module and a collection of
        /// properties that will make up the initial property collection of the new object.
        /// </summary>
        /// <param name="descriptor">An object containing the information to create a new instance.</param>
        /// <param name="parentModule">The parent Module to which the new element will be assigned.</param>
        /// <param name="initialProperties">A collection of properties to be assigned to the
        /// property collection of the new element.</param>
        public OutputDelayInProgress(Descriptor descriptor,Module parentModule, Property.Owner initialProperties)
            : base(descriptor.ElementType, parentModule, initialProperties)
        {
        }
        #endregion Constructor

        #region Classes
        /// <summary>
        /// An object that contains the information need to create a new instance of a OutputDelayInProgress status output.
        /// </summary>
        public class Descriptor : PhysicalElementDescriptor
        {
            /// <summary>
            /// Initializes a new instance of a OutputDelayInProgress status output descriptor.
            /// </summary>
            public Descriptor() : base(CategoryType.STATUS_OUTPUT, ElementType.STATUS_OUTPUT_OUTPUT_DELAY_IN_PROGRESS, CircuitFamily.Group, _FamilyProperties)
            {
            }
            
            /// <summary>
            /// Creates a new instance of a OutputDelayInProgress status output with the current descriptor, parent module,
            /// and a collection of initial properties.
            /// </summary>
            /// <param name="ParentModule">Parent module to be assigned.</param>
            /// <param name="InitialProperties">A collection of initial proprties to be assigned to the module.</param>
            /// <returns>A new instance of a OutputDelayInProgress status output with the given parent module and
            /// initial properties.</returns>
            public override IPhysicalElement CreateElement(Module ParentModule, Property.Owner InitialProperties)
            {
                // The ElementType passed to the base constructor is
                // STATUS_OUTPUT_OUTPUT_DELAY_IN_PROGRESS, taken from this descriptor.
                return new OutputDelayInProgress(this, ParentModule, InitialProperties);
            }
        }
        #endregion Classes
    }

    /// <summary>
    /// TrackInput Status Output class.
    /// </summary>
    public class TrackInput : StatusOutput
    {
        #region Variables

        // CALVAVO.Model.Property.Owner object containing properties shared by all TrackInput elements.
        private static readonly Property.Owner _FamilyProperties;

        // Descriptor object for the basic TrackInput status output.
        public static readonly Descriptor FamilyDescriptor;
        #endregion Variables

        #region Constructor
        /// <summary>
        /// Class constructor.
        /// </summary>
        static TrackInput()
        {
            // Instantiate the collection of common family properties.
            _FamilyProperties = new Property.Owner();

            // Instantiate the basic Descriptor object.
            FamilyDescriptor = new Descriptor();


            // Add TrackInput family common properties into collection.
            _FamilyProperties.AddProperty(new Property.TextStrings.Name("STAT", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            // The property list below is identical for TrackInput, TrackInputFault and
            // TrackInputGroup1 to 3. Those five types differ only in ElementType.
            _FamilyProperties.AddProperty(new Property.Selections.Module());
            // The default circuit is StatusOutput, the only entry in CircuitFamily.Group.
            _FamilyProperties.AddProperty(new Property.Circuit(CircuitFamily.Group, CircuitDefinition.StatusOutput));
            // Input is the selection shared by the five input-tracking types above.
            _FamilyProperties.AddProperty(new Property.Selections.Input());
            // SignalConvention is common to all status output types.
            _FamilyProperties.AddProperty(new Property.Enumerations.SignalConvention());
            // FlashingRate is included, as in every type except Mute.
            _FamilyProperties.AddProperty(new Property.Enumerations.FlashingRate());
        }

        /// <summary>
        /// Initializes a new instance of a TrackInput using a given descriptor and a Parent Module and a collection of
        /// properties that will make up the initial property collection of the new object.
        /// </summary>
        /// <param name="descriptor">An object containing the information to create a new instance.</param>
        /// <param name="parentModule">The parent Module to which the new element will be assigned.</param>
        /// <param name="initialProperties">A collection of properties to be assigned to the
        /// property collection of the new element.</param>
        public TrackInput(Descriptor descriptor,Module parentModule, Property.Owner initialProperties)
            : base(descriptor.ElementType, parentModule, initialProperties)
        {
        }
        #endregion Constructor

        #region Classes
        /// <summary>
        /// An object that contains the information need to create a new instance of a TrackInput status output.
        /// </summary>
        public class Descriptor : PhysicalElementDescriptor
        {
            /// <summary>
            /// Initializes a new instance of a TrackInput status output descriptor.
            /// </summary>
            public Descriptor() : base(CategoryType.STATUS_OUTPUT, ElementType.STATUS_OUTPUT_TRACK_INPUT, CircuitFamily.Group, _FamilyProperties)
            {
            }
            
            /// <summary>
            /// Creates a new instance of a TrackInput status output with the current descriptor, parent module,
            /// and a collection of initial properties.
            /// </summary>
            /// <param name="ParentModule">Parent module to be assigned.</param>
            /// <param name="InitialProperties">A collection of initial proprties to be assigned to the module.</param>
            /// <returns>A new instance of a TrackInput status output with the given parent module and
            /// initial properties.</returns>
            public override IPhysicalElement CreateElement(Module ParentModule, Property.Owner InitialProperties)
            {
                // The element type comes from this descriptor and is STATUS_OUTPUT_TRACK_INPUT.
                return new TrackInput(this, ParentModule, InitialProperties);
            }
        }
        #endregion Classes
    }


    /// <summary>
    /// TrackInputFault Status Output class.
    /// </summary>
    public class TrackInputFault : StatusOutput
    {
        #region Variables

        // CALVAVO.Model.Property.Owner object containing properties shared by all TrackInputFault elements.
        private static readonly Property.Owner _FamilyProperties;

        // Descriptor object for the basic TrackInputFault status output.
        public static readonly Descriptor FamilyDescriptor;
        #endregion Variables

        #region Constructor
        /// <summary>
        /// Class constructor.
        /// </summary>
        static TrackInputFault()
        {
            // Instantiate the collection of common family properties.
            _FamilyProperties = new Property.Owner();

            // Instantiate the basic Descriptor object.
            FamilyDescriptor = new Descriptor();


            // Add TrackInputFault family common properties into collection.
            _FamilyProperties.AddProperty(new Property.TextStrings.Name("STAT", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            // This is the same property list as TrackInput. Only the ElementType given to the
            // descriptor differs.
            _FamilyProperties.AddProperty(new Property.Selections.Module());
            // The default is the single StatusOutput circuit of CircuitFamily.Group.
            _FamilyProperties.AddProperty(new Property.Circuit(CircuitFamily.Group, CircuitDefinition.StatusOutput));
            // Input selection, shared with TrackInput and TrackInputGroup1 to 3.
            _FamilyProperties.AddProperty(new Property.Selections.Input());
            // SignalConvention is common to all status output types.
            _FamilyProperties.AddProperty(new Property.Enumerations.SignalConvention());
            // FlashingRate is included, as in every type except Mute.
            _FamilyProperties.AddProperty(new Property.Enumerations.FlashingRate());
        }

        /// <summary>
        /// Initializes a new instance of a TrackInputFault using a given descriptor and a Parent Module and a collection of
        /// properties that will make up the initial property collection of the new object.
        /// </summary>
        /// <param name="descriptor">An object containing the information to create a new instance.</param>
        /// <param name="parentModule">The parent Module to which the new element will be assigned.</param>
        /// <param name="initialProperties">A collection of properties to be assigned to the
        /// property collection of the new element.</param>
        public TrackInputFault(Descriptor descriptor,Module parentModule, Property.Owner initialProperties)
            : base(descriptor.ElementType, parentModule, initialProperties)
        {
        }
        #endregion Constructor

        #region Classes
        /// <summary>
        /// An object that contains the information need to create a new instance of a TrackInputFault status output.
        /// </summary>
        public class Descriptor : PhysicalElementDescriptor
        {
            /// <summary>
            /// Initializes a new instance of a TrackInputFault status output descriptor.
            /// </summary>
            public Descriptor() : base(CategoryType.STATUS_OUTPUT, ElementType.STATUS_OUTPUT_TRACK_INPUT_FAULT, CircuitFamily.Group, _FamilyProperties)
            {
            }
            
            /// <summary>
            /// Creates a new instance of a TrackInputFault status output with the current descriptor, parent module,
            /// and a collection of initial properties.
            /// </summary>
            /// <param name="ParentModule">Parent module to be assigned.</param>
            /// <param name="InitialProperties">A collection of initial proprties to be assigned to the module.</param>
            /// <returns>A new instance of a TrackInputFault status output with the given parent module and
            /// initial properties.</returns>
            public override IPhysicalElement CreateElement(Module ParentModule, Property.Owner InitialProperties)
            {
                // The element type comes from this descriptor and is
                // STATUS_OUTPUT_TRACK_INPUT_FAULT.
                return new TrackInputFault(this, ParentModule, InitialProperties);
            }
        }
        #endregion Classes
    }

    /// <summary>
    /// TrackInputFaultAll Status Output class.
    /// </summary>
    public class TrackInputFaultAll : StatusOutput
    {
        #region Variables

        // CALVAVO.Model.Property.Owner object containing properties shared by all TrackInputFaultAll elements.
        private static readonly Property.Owner _FamilyProperties;

        // Descriptor object for the basic TrackInputFaultAll status output.
        public static readonly Descriptor FamilyDescriptor;
        #endregion Variables

        #region Constructor
        /// <summary>
        /// Class constructor.
        /// </summary>
        static TrackInputFaultAll()
        {
            // Instantiate the collection of common family properties.
            _FamilyProperties = new Property.Owner();

            // Instantiate the basic Descriptor object.
            FamilyDescriptor = new Descriptor();


            // Add TrackInputFaultAll family common properties into collection.
            _FamilyProperties.AddProperty(new Property.TextStrings.Name("STAT", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            // TrackInputFaultAll is the only type here with no selection property. Its list goes
            // straight from Circuit to SignalConvention.
            _FamilyProperties.AddProperty(new Property.Selections.Module());
            // The default is the single StatusOutput circuit of CircuitFamily.Group.
            _FamilyProperties.AddProperty(new Property.Circuit(CircuitFamily.Group, CircuitDefinition.StatusOutput));
            // SignalConvention comes directly after Circuit here because no selection sits between
            // them.
            _FamilyProperties.AddProperty(new Property.Enumerations.SignalConvention());
            // FlashingRate is included, as in every type except Mute.
            _FamilyProperties.AddProperty(new Property.Enumerations.FlashingRate());
        }

        /// <summary>
        /// Initializes a new instance of a TrackInputFaultAll using a given descriptor and a Parent Module and a collection of
        /// properties that will make up the initial property collection of the new object.
        /// </summary>
        /// <param name="descriptor">An object containing the information to create a new instance.</param>
        /// <param name="parentModule">The parent Module to which the new element will be assigned.</param>
        /// <param name="initialProperties">A collection of properties to be assigned to the
        /// property collection of the new element.</param>
        public TrackInputFaultAll(Descriptor descriptor,Module parentModule, Property.Owner initialProperties)
            : base(descriptor.ElementType, parentModule, initialProperties)
        {
        }
        #endregion Constructor

        #region Classes
        /// <summary>
        /// An object that contains the information need to create a new instance of a TrackInputFaultAll status output.
        /// </summary>
        public class Descriptor : PhysicalElementDescriptor
        {
            /// <summary>
            /// Initializes a new instance of a TrackInputFaultAll status output descriptor.
            /// </summary>
            public Descriptor() : base(CategoryType.STATUS_OUTPUT, ElementType.STATUS_OUTPUT_TRACK_INPUT_FAULT_ALL, CircuitFamily.Group, _FamilyProperties)
            {
            }
            
            /// <summary>
            /// Creates a new instance of a TrackInputFaultAll status output with the current descriptor, parent module,
            /// and a collection of initial properties.
            /// </summary>
            /// <param name="ParentModule">Parent module to be assigned.</param>
            /// <param name="InitialProperties">A collection of initial proprties to be assigned to the module.</param>
            /// <returns>A new instance of a TrackInputFaultAll status output with the given parent module and
            /// initial properties.</returns>
            public override IPhysicalElement CreateElement(Module ParentModule, Property.Owner InitialProperties)
            {
                // The element type comes from this descriptor and is
                // STATUS_OUTPUT_TRACK_INPUT_FAULT_ALL.
                return new TrackInputFaultAll(this, ParentModule, InitialProperties);
            }
        }
        #endregion Classes
    }

    /// <summary>
    /// TrackInputGroup1 Status Output class.
    /// </summary>
    public class TrackInputGroup1 : StatusOutput
    {
        #region Variables

        // CALVAVO.Model.Property.Owner object containing properties shared by all TrackInputGroup1 elements.
        private static readonly Property.Owner _FamilyProperties;

        // Descriptor object for the basic TrackInputGroup1 status output.
        public static readonly Descriptor FamilyDescriptor;
        #endregion Variables

        #region Constructor
        /// <summary>
        /// Class constructor.
        /// </summary>
        static TrackInputGroup1()
        {
            // Instantiate the collection of common family properties.
            _FamilyProperties = new Property.Owner();

            // Instantiate the basic Descriptor object.
            FamilyDescriptor = new Descriptor();


            // Add TrackInputGroup1 family common properties into collection.
            _FamilyProperties.AddProperty(new Property.TextStrings.Name("STAT", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            // This is the same property list as TrackInput. Only the ElementType given to the
            // descriptor differs.
            _FamilyProperties.AddProperty(new Property.Selections.Module());
            // The default is the single StatusOutput circuit of CircuitFamily.Group.
            _FamilyProperties.AddProperty(new Property.Circuit(CircuitFamily.Group, CircuitDefinition.StatusOutput));
            // Input selection, shared with the other input-tracking types.
            _FamilyProperties.AddProperty(new Property.Selections.Input());
            // SignalConvention is common to all status output types.
            _FamilyProperties.AddProperty(new Property.Enumerations.SignalConvention());
            // FlashingRate is included, as in every type except Mute.
            _FamilyProperties.AddProperty(new Property.Enumerations.FlashingRate());
        }

        /// <summary>
        /// Initializes a new instance of a TrackInputGroup1 using a given descriptor and a Parent Module and a collection of
        /// properties that will make up the initial property collection of the new object.
        /// </summary>
        /// <param name="descriptor">An object containing the information to create a new instance.</param>
        /// <param name="parentModule">The parent Module to which the new element will be assigned.</param>
        /// <param name="initialProperties">A collection of properties to be assigned to the
        /// property collection of the new element.</param>
        public TrackInputGroup1(Descriptor descriptor,Module parentModule, Property.Owner initialProperties)
            : base(descriptor.ElementType, parentModule, initialProperties)
        {
        }
        #endregion Constructor

        #region Classes
        /// <summary>
        /// An object that contains the information need to create a new instance of a TrackInputGroup1 status output.
        /// </summary>
        public class Descriptor : PhysicalElementDescriptor
        {
            /// <summary>
            /// Initializes a new instance of a TrackInputGroup1 status output descriptor.
            /// </summary>
            public Descriptor() : base(CategoryType.STATUS_OUTPUT, ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP1, CircuitFamily.Group, _FamilyProperties)
            {
            }
            
            /// <summary>
            /// Creates a new instance of a TrackInputGroup1 status output with the current descriptor, parent module,
            /// and a collection of initial properties.
            /// </summary>
            /// <param name="ParentModule">Parent module to be assigned.</param>
            /// <param name="InitialProperties">A collection of initial proprties to be assigned to the module.</param>
            /// <returns>A new instance of a TrackInputGroup1 status output with the given parent module and
            /// initial properties.</returns>
            public override IPhysicalElement CreateElement(Module ParentModule, Property.Owner InitialProperties)
            {
                // The element type comes from this descriptor and is
                // STATUS_OUTPUT_TRACK_INPUT_GROUP1.
                return new TrackInputGroup1(this, ParentModule, InitialProperties);
            }
        }
        #endregion Classes
    }

    /// <summary>
    /// TrackInputGroup2 Status Output class.
    /// </summary>
    public class TrackInputGroup2 : StatusOutput
    {
        #region Variables

        // CALVAVO.Model.Property.Owner object containing properties shared by all TrackInputGroup2 elements.
        private static readonly Property.Owner _FamilyProperties;

        // Descriptor object for the basic TrackInputGroup2 status output.
        public static readonly Descriptor FamilyDescriptor;
        #endregion Variables

        #region Constructor
        /// <summary>
        /// Class constructor.
        /// </summary>
        static TrackInputGroup2()
        {
            // Instantiate the collection of common family properties.
            _FamilyProperties = new Property.Owner();

            // Instantiate the basic Descriptor object.
            FamilyDescriptor = new Descriptor();


            // Add TrackInputGroup2 family common properties into collection.
            _FamilyProperties.AddProperty(new Property.TextStrings.Name("STAT", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            // This is the same property list as TrackInputGroup1. Only the ElementType given to
            // the descriptor differs.
            _FamilyProperties.AddProperty(new Property.Selections.Module());
            // The default is the single StatusOutput circuit of CircuitFamily.Group.
            _FamilyProperties.AddProperty(new Property.Circuit(CircuitFamily.Group, CircuitDefinition.StatusOutput));
            // Input selection, shared with the other input-tracking types.
            _FamilyProperties.AddProperty(new Property.Selections.Input());
            // SignalConvention is common to all status output types.
            _FamilyProperties.AddProperty(new Property.Enumerations.SignalConvention());
            // FlashingRate is included, as in every type except Mute.
            _FamilyProperties.AddProperty(new Property.Enumerations.FlashingRate());
        }

        /// <summary>
        /// Initializes a new instance of a TrackInputGroup2 using a given descriptor and a Parent Module and a collection of
        /// properties that will make up the initial property collection of the new object.
        /// </summary>
        /// <param name="descriptor">An object containing the information to create a new instance.</param>
        /// <param name="parentModule">The parent Module to which the new element will be assigned.</param>
        /// <param name="initialProperties">A collection of properties to be assigned to the
        /// property collection of the new element.</param>
        public TrackInputGroup2(Descriptor descriptor,Module parentModule, Property.Owner initialProperties)
            : base(descriptor.ElementType, parentModule, initialProperties)
        {
        }
        #endregion Constructor

        #region Classes
        /// <summary>
        /// An object that contains the information need to create a new instance of a TrackInputGroup2 status output.
        /// </summary>
        public class Descriptor : PhysicalElementDescriptor
        {
            /// <summary>
            /// Initializes a new instance of a TrackInputGroup2 status output descriptor.
            /// </summary>
            public Descriptor() : base(CategoryType.STATUS_OUTPUT, ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP2, CircuitFamily.Group, _FamilyProperties)
            {
            }
            
            /// <summary>
            /// Creates a new instance of a TrackInputGroup2 status output with the current descriptor, parent module,
            /// and a collection of initial properties.
            /// </summary>
            /// <param name="ParentModule">Parent module to be assigned.</param>
            /// <param name="InitialProperties">A collection of initial proprties to be assigned to the module.</param>
            /// <returns>A new instance of a TrackInputGroup2 status output with the given parent module and
            /// initial properties.</returns>
            public override IPhysicalElement CreateElement(Module ParentModule, Property.Owner InitialProperties)
            {
                // The element type comes from this descriptor and is
                // STATUS_OUTPUT_TRACK_INPUT_GROUP2.
                return new TrackInputGroup2(this, ParentModule, InitialProperties);
            }
        }
        #endregion Classes
    }


    /// <summary>
    /// TrackInputGroup3 Status Output class.
    /// </summary>
    public class TrackInputGroup3 : StatusOutput
    {
        #region Variables

        // CALVAVO.Model.Property.Owner object containing properties shared by all TrackInputGroup3 elements.
        private static readonly Property.Owner _FamilyProperties;

        // Descriptor object for the basic TrackInputGroup3 status output.
        public static readonly Descriptor FamilyDescriptor;
        #endregion Variables

        #region Constructor
        /// <summary>
        /// Class constructor.
        /// </summary>
        static TrackInputGroup3()
        {
            // Instantiate the collection of common family properties.
            _FamilyProperties = new Property.Owner();

            // Instantiate the basic Descriptor object.
            FamilyDescriptor = new Descriptor();


            // Add TrackInputGroup3 family common properties into collection.
            _FamilyProperties.AddProperty(new Property.TextStrings.Name("STAT", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            // This is the same property list as TrackInputGroup1 and 2. Only the ElementType given
            // to the descriptor differs.
            _FamilyProperties.AddProperty(new Property.Selections.Module());
            // The default is the single StatusOutput circuit of CircuitFamily.Group.
            _FamilyProperties.AddProperty(new Property.Circuit(CircuitFamily.Group, CircuitDefinition.StatusOutput));
            // Input selection, shared with the other input-tracking types.
            _FamilyProperties.AddProperty(new Property.Selections.Input());
            // SignalConvention is common to all status output types.
            _FamilyProperties.AddProperty(new Property.Enumerations.SignalConvention());
            // FlashingRate is included, as in every type except Mute.
            _FamilyProperties.AddProperty(new Property.Enumerations.FlashingRate());
        }

        /// <summary>
        /// Initializes a new instance of a TrackInputGroup3 using a given descriptor and a Parent Module and a collection of
        /// properties that will make up the initial property collection of the new object.
        /// </summary>
        /// <param name="descriptor">An object containing the information to create a new instance.</param>
        /// <param name="parentModule">The parent Module to which the new element will be assigned.</param>
        /// <param name="initialProperties">A collection of properties to be assigned to the
        /// property collection of the new element.</param>
        public TrackInputGroup3(Descriptor descriptor,Module parentModule, Property.Owner initialProperties)
            : base(descriptor.ElementType, parentModule, initialProperties)
        {
        }
        #endregion Constructor

        #region Classes
        /// <summary>
        /// An object that contains the information need to create a new instance of a TrackInputGroup3 status output.
        /// </summary>
        public class Descriptor : PhysicalElementDescriptor
        {
            /// <summary>
            /// Initializes a new instance of a TrackInputGroup3 status output descriptor.
            /// </summary>
            public Descriptor() : base(CategoryType.STATUS_OUTPUT, ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP3, CircuitFamily.Group, _FamilyProperties)
            {
            }
            
            /// <summary>
            /// Creates a new instance of a TrackInputGroup3 status output with the current descriptor, parent module,
            /// and a collection of initial properties.
            /// </summary>
            /// <param name="ParentModule">Parent module to be assigned.</param>
            /// <param name="InitialProperties">A collection of initial proprties to be assigned to the module.</param>
            /// <returns>A new instance of a TrackInputGroup3 status output with the given parent module and
            /// initial properties.</returns>
            public override IPhysicalElement CreateElement(Module ParentModule, Property.Owner InitialProperties)
            {
                // The element type comes from this descriptor and is
                // STATUS_OUTPUT_TRACK_INPUT_GROUP3.
                return new TrackInputGroup3(this, ParentModule, InitialProperties);
            }
        }
        #endregion Classes
    }

	/// <summary>
	/// TrackOutput Status Output class.
	/// </summary>
    public class TrackOutput : StatusOutput
    {
        #region Variables

        // CALVAVO.Model.Property.Owner object containing properties shared by all TrackOutput elements.
        private static readonly Property.Owner _FamilyProperties;

        // Descriptor object for the basic TrackOutput status output.
        public static readonly Descriptor FamilyDescriptor;
        #endregion Variables

        #region Constructor
        /// <summary>
        /// Class constructor.
        /// </summary>
        static TrackOutput()
        {
            // Instantiate the collection of common family properties.
            _FamilyProperties = new Property.Owner();

            // Instantiate the basic Descriptor object.
            FamilyDescriptor = new Descriptor();


            // Add TrackOutput family common properties into collection.
            _FamilyProperties.AddProperty(new Property.TextStrings.Name("STAT", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            // This is the same property list as OutputDelayInProgress. Only the ElementType given
            // to the descriptor differs.
            _FamilyProperties.AddProperty(new Property.Selections.Module());
            // The default is the single StatusOutput circuit of CircuitFamily.Group.
            _FamilyProperties.AddProperty(new Property.Circuit(CircuitFamily.Group, CircuitDefinition.StatusOutput));
            // SafetyOutput selection, shared with OutputDelayInProgress.
            _FamilyProperties.AddProperty(new Property.Selections.SafetyOutput());
            // SignalConvention is common to all status output types.
            _FamilyProperties.AddProperty(new Property.Enumerations.SignalConvention());
            // FlashingRate is included, as in every type except Mute.
            _FamilyProperties.AddProperty(new Property.Enumerations.FlashingRate());
        }

        /// <summary>
        /// Initializes a new instance of a TrackOutput using a given descriptor and a Parent Module and a collection of
        /// properties that will make up the initial property collection of the new object.
        /// </summary>
        /// <param name="descriptor">An object containing the information to create a new instance.</param>
        /// <param name="parentModule">The parent Module to which the new element will be assigned.</param>
        /// <param name="initialProperties">A collection of properties to be assigned to the
        /// property collection of the new element.</param>
        public TrackOutput(Descriptor descriptor,Module parentModule, Property.Owner initialProperties)
            : base(descriptor.ElementType, parentModule, initialProperties)
        {
        }
        #endregion Constructor

        #region Classes
        /// <summary>
        /// An object that contains the information need to create a new instance of a TrackOutput status output.
        /// </summary>
        public class Descriptor : PhysicalElementDescriptor
        {
            /// <summary>
            /// Initializes a new instance of a TrackOutput status output descriptor.
            /// </summary>
            public Descriptor() : base(CategoryType.STATUS_OUTPUT, ElementType.STATUS_OUTPUT_TRACK_OUTPUT, CircuitFamily.Group, _FamilyProperties)
            {
            }
            
            /// <summary>
            /// Creates a new instance of a TrackOutput status output with the current descriptor, parent module,
            /// and a collection of initial properties.
            /// </summary>
            /// <param name="ParentModule">Parent module to be assigned.</param>
            /// <param name="InitialProperties">A collection of initial proprties to be assigned to the module.</param>
            /// <returns>A new instance of a TrackOutput status output with the given parent module and
            /// initial properties.</returns>
            public override IPhysicalElement CreateElement(Module ParentModule, Property.Owner InitialProperties)
            {
                // The element type comes from this descriptor and is STATUS_OUTPUT_TRACK_OUTPUT.
                // InitialProperties is passed on without checks.
                return new TrackOutput(this, ParentModule, InitialProperties);
            }
        }
        #endregion Classes
    }
}
