/*
 * Module manages the elements and terminals of one module slot. It keeps its own Properties and
 * Terminals owners, plus observable lists of inputs, status outputs and safety outputs. Adding an
 * element validates its circuit with IsCircuitValid, records each terminal and pin on the
 * element's TerminalUser, stores the element by type, rebuilds the available-terminal list, raises
 * PropertyChanged for "AvailableTerminals" and sets IsFull when WillAnyElementFit finds no
 * descriptor that still fits. Removing releases terminals through the Terminals owner and clears
 * IsFull. Changing SlotNumber pushes update notifications to every contained element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Permissions;
using log4net;
using CALVAVO.Common;
using CALVAVO.Common.Collections;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Device;
using CALVAVO.Language;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Terminals;
using Terminal=CALVAVO.Model.Terminals.Terminal;
using Input = CALVAVO.Model.Element.Input;

namespace CALVAVO.Model
{
	public abstract class Module : Property.IOwner, Terminals.IOwner, System.ComponentModel.INotifyPropertyChanged
	{
		public event EventHandler<EventArgs> Updated;

		private readonly Property.Owner _Properties;
		private readonly CategoryType _CategoryType;

		private ModuleType _ModuleType;
		/// <summary>
		/// Starts at -1; the constructor stores slotNumber without the range check that the
		/// SlotNumber setter applies.
		/// </summary>
		private int _SlotNumber = -1;

		private readonly ModuleDescriptor _Descriptor;

		/// <summary>
		/// These collections are protected so subclasses can change them; the public properties
		/// expose only read-only views.
		/// </summary>
		protected BulkObservableCollection<Input> _Inputs = new BulkObservableCollection<Input>();
		protected BulkObservableCollection<StatusOutput> _StatusOutputs = new BulkObservableCollection<StatusOutput>();
		protected BulkObservableCollection<SafetyOutput> _SafetyOutputs = new BulkObservableCollection<SafetyOutput>();

		/// <summary>
		/// Cached flag, recomputed only by the add methods, UpdateIsFull, and the remove methods
		/// (which always clear it).
		/// </summary>
		private bool _IsFull;

		private Terminals.Owner _Terminals;

		/// <summary>
		/// Rebuilt in place by Clear and AddRange, so listeners keep the same collection instance.
		/// </summary>
		protected BulkObservableCollection<Terminal> _AvailableTerminals = new BulkObservableCollection<Terminal>( );

		protected Module(CategoryType categoryType, ModuleType moduleType, ModuleDescriptor requestedDescriptor, int slotNumber, Property.Owner initialProperties)
		{
			if( requestedDescriptor == null )
				throw new ArgumentNullException( "requestedDescriptor" );

			if( initialProperties == null )
				throw new ArgumentNullException( "initialProperties" );

			_CategoryType = categoryType;
			_ModuleType = moduleType;
			_Descriptor = requestedDescriptor;
			_SlotNumber = slotNumber;

			_Properties = initialProperties.CreateCopy( );
			//save our own copy of the terminals
			_Terminals = requestedDescriptor.TerminalOwner.CreateCopy( );

			// Fills the available list once the terminal copy exists, before any element has
			// claimed terminals.
			UpdateAvailableTeminals( );
		}

		//serializing constructor.
		private Module( )
		{
		}

		/// <summary>
		/// Update the terminal list using the current terminals and their used states.
		/// </summary>
		private void UpdateAvailableTeminals( )
		{
			// Grouped by type in a fixed order: INPUT, ANALOG_INPUT, CONVERTIBLE_ONLY,
			// ISD_INPUT_1, ISD_INPUT_2. Other terminal types never appear. The add and remove
			// methods refill with INPUT and CONVERTIBLE_ONLY only, but reading AvailableTerminals
			// runs this full rebuild again.
			_AvailableTerminals.Clear( );
			_AvailableTerminals.AddRange( _Terminals.AvailableTerminals.Where( t => t.Type == TerminalType.INPUT ) );
			_AvailableTerminals.AddRange( _Terminals.AvailableTerminals.Where( t => t.Type == TerminalType.ANALOG_INPUT ) );
			_AvailableTerminals.AddRange( _Terminals.AvailableTerminals.Where( t => t.Type == TerminalType.CONVERTIBLE_ONLY ) );
			_AvailableTerminals.AddRange( _Terminals.AvailableTerminals.Where( t => t.Type == TerminalType.ISD_INPUT_1 ) );
			_AvailableTerminals.AddRange( _Terminals.AvailableTerminals.Where( t => t.Type == TerminalType.ISD_INPUT_2 ) );
		}

		/// <summary>
		/// Ask if the passed in property's circuit will fit into our terminals.
		/// </summary>
		public bool IsCircuitValid( Circuit circuitProperty, User excludeUser )
		{
			if( circuitProperty == null )
			{
				throw new ArgumentException( "circuitProperty", "Module.IsCircuitValid()" );
			}

			// A circuit with no chosen circuit or terminal list throws instead of returning false,
			// so callers must fill both first.
			if( circuitProperty.CircuitValue == null || circuitProperty.TerminalsValue == null )
			{
				throw new ArgumentException( "circuitProperty", "Module.IsCircuitValid()" );
			}

			// The chosen circuit's type must appear in the property's own allowable set.
			if(circuitProperty.AllowableCircuits.LookupCircuit(circuitProperty.CircuitValue.Type) == null)
			{
				return false;
			}

			// Terminals pair with pins by position, so a two-pin circuit needs exactly two
			// terminals; AddNewElement relies on this when it indexes both lists with the same i.
			if( circuitProperty.TerminalsValue.Count != circuitProperty.CircuitValue.CircuitPins.Count )
			{
				return false;
			}

			// excludeUser is passed through to the terminal owner; every caller in this class
			// passes null.
			if( !Terminals.AreTerminalsAvailable( circuitProperty.TerminalsValue, circuitProperty.CircuitValue.CircuitPins, excludeUser ) )
			{
				return false;
			}

			//Check to ensure that no two terminals are the same
			var terminals = new List<Terminal>( );

			// Rejects a repeated terminal; for example, [T1, T2, T1] returns false when the third
			// entry is reached.
			foreach( var terminal in circuitProperty.TerminalsValue )
			{
				if( terminals.Contains( terminal ) )
				{
					return false;
				}

				terminals.Add( terminal );
			}

			if( terminals.Count != circuitProperty.TerminalsValue.Count )
			{
				return false;
			}

			return true;
		}


		/// <summary>
		/// Creates an element from one of this module's descriptors and claims its terminals. It
		/// throws, rather than returning null, when the descriptor, properties or circuit are
		/// missing or invalid.
		/// </summary>
		public IPhysicalElement AddNewElement( PhysicalElementDescriptor descriptor, Property.Owner initialProperties )
		{
			if( descriptor == null )
			{
				throw new ArgumentNullException( "descriptor", "Module.AddNewElement" );
			}

			if( initialProperties == null )
			{
				throw new ArgumentNullException( "initialProperties", "Module.AddNewElement" );
			}

			// The descriptor must be one listed by this module's own descriptor.
			if(Descriptor.ElementDescriptors.Contains(descriptor) == false)
			{
				throw new ArgumentException( "descriptor", "Module.AddNewElement()" );
			}

			var circuitProperty = initialProperties.Circuit;

			if(circuitProperty == null)
			{
				throw new Exception("initialProperties.Circuit");
			}

			if(IsCircuitValid(circuitProperty, null) == false)
			{
				throw new Exception( "invalid circuit" );
			}

			// The element is created before its terminals are recorded, because the terminals are
			// recorded through the new element's TerminalUser.
			var newElement = descriptor.CreateElement( this, initialProperties );

			var terminalUser = newElement.TerminalUser;

			for(int i = 0; i < circuitProperty.TerminalsValue.Count; i++)
			{
				// Terminal i is recorded against pin i of the chosen circuit.
				terminalUser.AddUsedTerminal(circuitProperty.TerminalsValue[i], circuitProperty.CircuitValue.CircuitPins[i]);
			}

			// An element that is neither an Input nor a StatusOutput is still returned but is kept
			// in neither list.
			if(newElement is Input)
			{
				_Inputs.Add(newElement as Input);
			}

			if(newElement is StatusOutput)
			{
				_StatusOutputs.Add(newElement as StatusOutput);
			}

			//update available terminals
			_AvailableTerminals.Clear( );

			_AvailableTerminals.AddRange( _Terminals.AvailableTerminals.Where( t => t.Type == TerminalType.INPUT ) );
			_AvailableTerminals.AddRange( _Terminals.AvailableTerminals.Where( t => t.Type == TerminalType.CONVERTIBLE_ONLY ) );

			if( PropertyChanged != null )
			{
				PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs( "AvailableTerminals" ) );
			}
       		// Only ever sets IsFull to true here; the flag is not cleared when something still
       		// fits.
       		if(WillAnyElementFit() == false)
			{
				this.IsFull = true;
			}


			return newElement;
		}

		/// <summary>
		/// Inserts an already-built safety output at index. Unlike the other add methods, it claims
		/// no terminals and rebuilds no terminal list.
		/// </summary>
		public void AddNewSafetyOutput( SafetyOutput safetyOutput, int index )
		{
			if( safetyOutput == null )
			{
				throw new ArgumentNullException( "safetyOutput" );
			}

			if( index < -1 || index > _SafetyOutputs.Count )
			{
				throw new ArgumentOutOfRangeException( "index" );
			}

			//update available terminals
			if( PropertyChanged != null )
			{
				PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs( "AvailableTerminals" ) );
			}

			// Fit is checked before the insert, using whatever terminals are already claimed.
			if(WillAnyElementFit() == false)
			{
				this.IsFull = true;
			}

			_SafetyOutputs.Insert( index, safetyOutput );
		}


		/// <summary>
		/// Same steps as AddNewElement for an element that already exists. The differences are that
		/// the element is added to its list after the IsFull check, and the descriptor is not
		/// checked against this module.
		/// </summary>
		public void AddExistingElement( IPhysicalElement targetElement, Circuit circuitProperty )
		{
            if (targetElement == null)
            {
                throw new ArgumentNullException("targetElement", "Module.AddExistingElement");
            }

            if (circuitProperty == null)
            {
                throw new ArgumentNullException("circuitProperty", "Module.AddExistingElement");
            }
            if (IsCircuitValid(circuitProperty, null) == false)
            {
                throw new Exception("Invalid Circuit Specified");
            }
           
		    // The element's TerminalUser records each terminal against its pin, positionally, just
		    // as for a new element.
		    var terminalUser = targetElement.TerminalUser;

            for (int i = 0; i < circuitProperty.TerminalsValue.Count; i++)
            {
                terminalUser.AddUsedTerminal(circuitProperty.TerminalsValue[i],
                    circuitProperty.CircuitValue.CircuitPins[i]);
            }

            //update available terminals
            _AvailableTerminals.Clear();

            _AvailableTerminals.AddRange(_Terminals.AvailableTerminals.Where(t => t.Type == TerminalType.INPUT));
            _AvailableTerminals.AddRange(_Terminals.AvailableTerminals.Where(t => t.Type == TerminalType.CONVERTIBLE_ONLY));
            
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AvailableTerminals"));
            }

            if (WillAnyElementFit() == false)
            {
                IsFull = true;
            }

            if (targetElement is Input)
            {
                _Inputs.Add(targetElement as Input);
            }

            if (targetElement is StatusOutput)
            {
                _StatusOutputs.Add(targetElement as StatusOutput);
            }

		}


		public void RemoveExistingElement( IPhysicalElement targetElement )
		{
			if( targetElement == null )
			{
				throw new ArgumentNullException( "targetElement", "Module.RemoveExistingElement" );
			}

			// Membership is checked before any terminals are released, so a foreign element leaves
			// the terminal state untouched.
			if( targetElement is Input && !_Inputs.Contains( targetElement as Input ) )
			{
				throw new Exception( "target element not found during remove from module" );
			}
			else if( targetElement is StatusOutput && !StatusOutputs.Contains( targetElement ) )
			{
				throw new Exception( "target element not found during remove from module" );
			}

            // Uses the terminal list currently in the element's Circuit property, so that property
            // must still name the terminals that were claimed.
            _Terminals.ReleaseUsedTerminals( targetElement.TerminalUser, targetElement.Properties.Circuit.TerminalsValue );		

			if( targetElement is Input && !_Inputs.Remove( targetElement as Input ) )
			{
				throw new Exception( "remove target element from collection failed." );
			}
			else if( targetElement is StatusOutput && !_StatusOutputs.Remove( targetElement as StatusOutput ) )
			{
				throw new Exception( "remove target element from collection failed." );
			}

			//update available terminals
			_AvailableTerminals.Clear( );

			_AvailableTerminals.AddRange( _Terminals.AvailableTerminals.Where( t => t.Type == TerminalType.INPUT ) );
			_AvailableTerminals.AddRange( _Terminals.AvailableTerminals.Where( t => t.Type == TerminalType.CONVERTIBLE_ONLY ) );

			if( PropertyChanged != null )
			{
				PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs( "AvailableTerminals" ) );
			}
			
			// Freeing terminals can only make room, so IsFull is cleared without rechecking.
			this.IsFull = false;
		}

		/// <summary>
		/// With releaseTerminals false, the output is removed from the list but its terminals stay
		/// claimed.
		/// </summary>
		public void RemoveSafetyOutput( SafetyOutput safetyOutput, bool releaseTerminals )
		{
			if(safetyOutput == null)
			{
				throw new ArgumentNullException( "targetElement", "Module.RemoveExistingElement" );
			}

			if(SafetyOutputs.Contains( safetyOutput ) == false)
			{
				throw new Exception( "target element not found during remove from module" );
			}

			if( releaseTerminals )
			{
				_Terminals.ReleaseUsedTerminals( safetyOutput.TerminalUser, safetyOutput.Properties.Circuit.TerminalsValue );			
			}

			if(_SafetyOutputs.Remove( safetyOutput ) == false)
			{
				throw new Exception( "remove target element from collection failed." );
			}

			//update available terminals
			if( PropertyChanged != null )
			{
				PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs( "AvailableTerminals" ) );
			}

			this.IsFull = false;
		}


		/// <summary>
		/// The only method that can move IsFull in either direction, based on a fresh fit check.
		/// </summary>
		public void UpdateIsFull( )
		{
			this.IsFull = !WillAnyElementFit( );
		}

		/// <summary>
		/// Tries every allowable circuit for the element, passing the element's own TerminalUser to
		/// the fit test. It returns true at the first circuit that fits.
		/// </summary>
		public bool WillElementFit( IPhysicalElement existingElement )
		{
			if(existingElement == null)
			{
				throw new ArgumentNullException( "exstingElement", "Module.WillElementFit" );
			}

			var circuitProperty = existingElement.Properties.Circuit;

			if(circuitProperty == null)
			{
				throw new Exception( "Invalid Circuit Property" );
			}

			foreach ( var circuit in circuitProperty.AllowableCircuits )
			{
				if(_Terminals.WillCircuitFit( circuit, existingElement.TerminalUser ))
				{
					return true;
				}				
			}

			return false;
		}

		/// <summary>
		/// Checks a descriptor's circuit group with no excluded user, so only currently free
		/// terminals count.
		/// </summary>
		public bool WillElementFit( PhysicalElementDescriptor elementDescriptor )
		{
			if(elementDescriptor == null)
			{
				throw new ArgumentNullException( "elementDescriptor", "Module.WillElementFit" );
			}

			foreach( var circuit in elementDescriptor.CircuitGroup )
			{
				if( _Terminals.WillCircuitFit( circuit, null ) )
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Only PhysicalElementDescriptor entries are tried. If the module lists none, this returns
		/// false and the module is treated as full.
		/// </summary>
		public bool WillAnyElementFit( )
		{
			foreach( var elementDescriptor in Descriptor.ElementDescriptors.OfType<PhysicalElementDescriptor>() )
			{
				if( WillElementFit( elementDescriptor ) )
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Maps the type of the given output's first terminal to its partner type with
		/// LookupOtherTerminal. It returns the first solid-state output whose single pin has that
		/// type, or null. The given output must have at least one terminal.
		/// </summary>
		public SolidStateSafetyOutput LookupOtherSafetyOutput( SolidStateSafetyOutput ssSafetyOutput )
		{
			if( ssSafetyOutput == null )
			{
				throw new ArgumentNullException( "ssSafetyOutput" );
			}

			var lookupType = SolidStateSafetyOutput.LookupOtherTerminal( ssSafetyOutput.Properties.Circuit.TerminalsValue[0].Type );

			foreach( var safetyOut in SafetyOutputs )
			{
				if( safetyOut is SolidStateSafetyOutput )
				{
					if( safetyOut.Properties.Circuit.CircuitValue.CircuitPins.Count == 1 )
					{
						if( safetyOut.Properties.Circuit.CircuitValue.CircuitPins[0].Type == lookupType )
						{
							return safetyOut as SolidStateSafetyOutput;
						}
					}
				}
			}

			return null;
		}

		public Terminals.Owner Terminals
		{
			get
			{
				return _Terminals;
			}
		}

		public Property.Owner Properties
		{
			get
			{
				return _Properties;
			}
		}

		public CategoryType CategoryType
		{
			get
			{
				return _CategoryType;
			}
		}

		public ModuleDescriptor Descriptor
		{
			get
			{
				return _Descriptor;
			}
		}


		/// <summary>
		/// Flattens every terminal block's AllTerminals into one sequence, with no type filter,
		/// unlike AvailableTerminals.
		/// </summary>
		public IEnumerable<Terminal> AllTerminals()
		{
			return _Terminals.TerminalBlocks.SelectMany( tb => tb.AllTerminals() );
		}




		public ReadOnlyBulkObservableCollection<Input> Inputs
		{
			get
			{
				// Each read wraps the live list, so the view follows later changes.
				return _Inputs.AsReadOnly( );
			}
		}

		public ReadOnlyBulkObservableCollection<StatusOutput> StatusOutputs
		{
			get
			{
				return _StatusOutputs.AsReadOnly( );
			}
		}


		public ReadOnlyBulkObservableCollection<SafetyOutput> SafetyOutputs
		{
			get
			{
				return _SafetyOutputs.AsReadOnly( );
			}
		}


		/// <summary>
		/// Reading this property rebuilds the list with all five input-type groups, which discards
		/// what the add and remove methods stored.
		/// </summary>
		public ReadOnlyBulkObservableCollection<Terminal> AvailableTerminals
		{
			get
			{
				UpdateAvailableTeminals( );
				return _AvailableTerminals.AsReadOnly( );
			}
		}



		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Moves an input within the ordered list. For example, with inputs [A, B, C], moving A to
		/// index 2 gives [B, C, A].
		/// </summary>
		public void ChangeInputIndex( Input input, int newIndex )
		{
			if( !_Inputs.Contains( input ) )
			{
				throw new ArgumentException( "input must be in collection", "input" );
			}

			// Only the upper bound is checked before Move is called.
			if( newIndex >= _Inputs.Count )
			{
				throw new ArgumentOutOfRangeException( "newIndex" );
			}

			int oldIndex = _Inputs.IndexOf( input );

			_Inputs.Move( oldIndex, newIndex );
		}

		public void ChangeStatusOutputIndex( StatusOutput statusOutput, int newIndex )
		{
			if( !_StatusOutputs.Contains( statusOutput ) )
			{
				throw new ArgumentException( "statusOutput must be in collection", "statusOutput" );
			}

			if( newIndex >= _StatusOutputs.Count )
			{
				throw new ArgumentOutOfRangeException( "newIndex" );
			}

			int oldIndex = _StatusOutputs.IndexOf( statusOutput );
			
			_StatusOutputs.Move( oldIndex, newIndex );
		}

		/// <summary>
		/// Virtual so subclasses can change it; the base setter raises PropertyChanged only when
		/// the value actually changes.
		/// </summary>
		public virtual ModuleType ModuleType
		{
			get
			{
				return _ModuleType;
			}

			set
			{
				if(_ModuleType != value)
				{
					_ModuleType = value;
					if( PropertyChanged != null )
					{
						PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs( "ModuleType" ) );
					}
				}
			}
		}

		public int SlotNumber
		{
			get
			{
				return _SlotNumber;
			}

			set
			{
				// Valid slots run from 0 to MAXIMUM_MODULES minus 1; setting the current value
				// returns early without raising any events.
				if(value < 0 || value >= Constants.MAXIMUM_MODULES)
				{
					throw new ArgumentOutOfRangeException( "SlotNumber set:value" );
				}

				if(value == _SlotNumber)
				{
					return;
				}

				_SlotNumber = value;
				if( PropertyChanged != null )
				{
					PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs( "SlotNumber" ) );
				}

				// Each element of all three kinds gets Updated and a PropertyChanged with an empty
				// name, which by INotifyPropertyChanged convention marks every property as
				// changed.
				foreach(var element in _Inputs)
				{
					element.FireEventUpdated( );
					element.FirePropertyChanged( "" );
				}

				foreach(var element in _StatusOutputs)
				{
					element.FireEventUpdated( );
					element.FirePropertyChanged( "" );
				}

				foreach(var element in _SafetyOutputs)
				{
					element.FireEventUpdated( );
					element.FirePropertyChanged( "" );
				}
			}
		}

		public bool IsFull
		{
			get
			{
				return _IsFull;
			}

			// The protected setter limits changes to this class and subclasses; the event fires
			// only when the value changes.
			protected set
			{
				if( _IsFull != value )
				{
					_IsFull = value;
					if( PropertyChanged != null )
					{
						PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs( "IsFull" ) );
					}
				}
			}
		}

		public void FireEventUpdated( )
		{
			if( this.Updated != null )
			{
				this.Updated( this, new EventArgs( ) );
			}
		}

		/// <summary>
		/// Holds the add and remove actions for Updated as lambdas, so code given only a Module can
		/// subscribe or unsubscribe a handler.
		/// </summary>
		public static EventInfo<Module, EventHandler<EventArgs>> UpdatedInfo = new EventInfo<Module, EventHandler<EventArgs>>(
			( Module m, EventHandler<System.EventArgs> eh ) => m.Updated += eh,
			( Module m, EventHandler<System.EventArgs> eh ) => m.Updated -= eh );
	}
}
