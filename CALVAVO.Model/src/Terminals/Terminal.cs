using System;
using System.Collections.Generic;
using System.Linq;

namespace CALVAVO.Model.Terminals
{
	/// <summary>
	/// A physical terminal that tracks its users and whether it can accept more. TerminalFull and
	/// IsSharing are kept in step with the user list by AddUser and RemoveUser.
	/// </summary>
	public class Terminal
	{
		private readonly TerminalType _Type;
		private readonly string _PinID;
		private readonly int _NumericID;
		private readonly int _MaximumUsers;

		private bool _TerminalFull;
		private bool _IsSharing;

		/// <summary>
		/// Duplicate users are not rejected, so the same user added twice counts twice toward
		/// capacity.
		/// </summary>
		private List<User> _TerminalUsers = new List<User>();

		protected Terminal(TerminalType type, string pinID, int numericID, int MaximumUsers)
		{
			_Type = type;
			_PinID = pinID;
			_NumericID = numericID;
			_MaximumUsers = MaximumUsers;

			// A capacity of zero or less starts full, so Power and Ground terminals (capacity 0)
			// can never take a user through AddUser.
			if (_MaximumUsers <= 0) _TerminalFull = true;
			//end if
		}//Terminal

		/// <summary>
		/// Determines if this terminal can be explicitly assigned to a circuit pin.
		/// Useful for validation.
		/// </summary>
		/// <param name="circuitPin">Circuit pin under consideration.</param>
		/// <returns>True if usable by the circuit pin, false otherwise.</returns>
		public bool IsAssignableAs(CircuitPin circuitPin, bool verifyAvailable = true)
		{
			if (circuitPin == null) throw new ArgumentNullException("circuitPin");

			// If the types match and this terminal has room for the user, assignment is assumed
			if (circuitPin.Type == _Type)
			{
				// With verifyAvailable false, terminals that already have users are treated as
				// available. Callers use this to recheck a terminal the same user already holds.
				if (verifyAvailable && HasUsers)
				{
					// If this terminal is already full don't allow other connections
					if (_TerminalFull)
					{
						return false;
					}//end if

					// I'm removing the general sharing of terminal connections. 
					// Terminals will only be able to be shared if 
					// a convertible with IsSso determines this is a shared connection.

					// If this terminal is not fulling but is of type convertible and we are being asked
					// to assign an input to it, we can assume they want to share the terminal. Assignment
					// is allowed but further processing will depend on the interpretation of the end user.
					if ((circuitPin.Type == TerminalType.CONVERTIBLE_ONLY) && (circuitPin.Shareable) && (_TerminalUsers.Count < _MaximumUsers))
					{
						return true;
					}//end if

					// Otherwise the terminal has been assigned and can not be shared
					return false;
				}//end if

				// This terminal is not full and the types match
				return true;
			}//end if

			// Check if the inputs type has to be converted to a convertible
			if (circuitPin.Type == TerminalType.INPUT && _Type == TerminalType.CONVERTIBLE_ONLY)
			{
				// If this method is being asked to verify the availability of the terminal
				// we must always assume the worse by checking if there are any users of this convertible.
				if (verifyAvailable && HasUsers)
				{
					return false;
				}//end if
				// If verifyAvailable is false, the method is being asked to verify not if this terminal
				// could be selected as a new one, but if it still has one user and can be used as an output.
				else if (!verifyAvailable && _TerminalUsers.Count > 1)
				{
					return false;
				}//end if

				return true;
			}//end if

			// Check if the pin type is any convertible and the terminal is available
			if ((circuitPin.Type == TerminalType.CONVERTIBLE_SSO))
			{
				if (_Type == TerminalType.CONVERTIBLE_ONLY ||
					_Type == TerminalType.SOLID_STATE_OUTPUT_1A ||
					_Type == TerminalType.SOLID_STATE_OUTPUT_1B ||
					_Type == TerminalType.SOLID_STATE_OUTPUT_2A ||
					_Type == TerminalType.SOLID_STATE_OUTPUT_2B ||
					_Type == TerminalType.SOLID_STATE_OUTPUT_3A ||
					_Type == TerminalType.SOLID_STATE_OUTPUT_3B ||
					_Type == TerminalType.SOLID_STATE_OUTPUT_4A ||
					_Type == TerminalType.SOLID_STATE_OUTPUT_4B)
				{
					if (verifyAvailable && HasUsers)
					{
						return false;
					}//end if

					return true;
				}//end if
			}//end if

			// ISD pins are matched by pin ID or numeric ID through CanbeIsd1 and CanbeIsd2, not by
			// terminal type.
			if (circuitPin.Type == TerminalType.ISD_INPUT_1)
			{
				if (CanbeIsd1())
				{
					if (verifyAvailable && HasUsers)
					{
						return false;
					}//end if

					return true;
				}//end if
			}//end if

			if (circuitPin.Type == TerminalType.ISD_INPUT_2)
			{
				if (CanbeIsd2())
				{
					if (verifyAvailable && HasUsers)
					{
						return false;
					}//end if

					return true;
				}//end if
			}//end if

			// If we got this far, assignment is not allowed;
			return false;
		}//IsAssignableAs

		private bool CanbeIsd1()
		{
			// Pin IDs are compared with exact, case-sensitive equality, whereas Block lookups
			// ignore case.
			if ((_PinID == "IN3") || (_PinID == "IN5"))
			{
				return true;
			}//end if

			// Even numeric IDs from 8 to 22 qualify as ISD channel 1, for example 8, 10 and 22.
			if ((_NumericID >= 8) && (_NumericID <= 23) && ((_NumericID % 2) == 0))
			{
				return true;
			}//end if

			return false;
		}//CanbeIsd1()

		private bool CanbeIsd2()
		{
			if ((_PinID == "IN4") || (_PinID == "IN6"))
			{
				return true;
			}//end if

			// Odd numeric IDs from 9 to 23 qualify as ISD channel 2, for example 9, 11 and 23.
			if ((_NumericID >= 8) && (_NumericID <= 23) && ((_NumericID % 2) == 1))
			{
				return true;
			}//end if

			return false;
		}//CanbeIsd2()

		/// <summary>
		/// Adds a pin user to the terminal's used list.
		/// </summary>
		/// <param name="terminalUser">User to assign to the terminal.</param>
		public void AddUser(User terminalUser, CircuitPin circuitPin)
		{
			if (terminalUser == null) throw new ArgumentNullException("terminalUser", "Terminal.AddUser()");
			if (circuitPin == null) throw new ArgumentNullException("circuitPin", "Terminal.AddUser()");

			// A full terminal is rejected before validation. This includes terminals with zero
			// capacity.
			if (_TerminalFull) throw new Exception("Terminal.AddUser() called when full");

			// Validates the terminal and circuit type (we can certainly make this faster if needed--note IsAssignableAs fully enforces capacity)
			if (!IsAssignableAs(circuitPin, true))
			{
				throw new Exception("Terminal.AddUser() called with invalid circuit pin request");
			}//end if

			// If this terminal already has users make sure sharing is allowed
			if (HasUsers)
			{
				// A second user is accepted only if the first user opened sharing and the new pin
				// is also shareable.
				if ((_IsSharing) && (circuitPin.Shareable))
				{
					_TerminalUsers.Add(terminalUser);

					// If this addition fills the terminal, set the flag appropriately
					if (_TerminalUsers.Count >= _MaximumUsers)
					{
						_TerminalFull = true;
					}//end if
				}
				else
				{
					throw new Exception("Terminal.AddUser() attempt to add more than one non-shared circuit pin.");
				}//end else
			}
			else // This is the first user for this terminal object
			{
				_TerminalUsers.Add(terminalUser);

				// If this user will permit future terminals to share this connection, set the flag appropriately
				if (circuitPin.Shareable)
				{
					_IsSharing = true;
				}
				else
				{
					_TerminalFull = true;
				}//end else

				if (_TerminalUsers.Count >= _MaximumUsers)
				{
					_TerminalFull = true;
				}//end if
			}//end else
		}//AddUser

		/// <summary>
		/// Removed a pin user
		/// </summary>
		/// <param name="terminalUser">User of this terminal to remove.</param>
		public void RemoveUser(User terminalUser)
		{
			if (terminalUser == null) throw new ArgumentNullException("terminalUser", "Terminal.RemoveUser()");

			// Removing a user that is not present leaves the list unchanged, but the flags below
			// are still recalculated.
			_TerminalUsers.Remove(terminalUser);

			// Determine if this terminal is available for sharing (and covers the full terminal case too)
			if (_TerminalUsers.Count < _MaximumUsers)
			{
				// Any drop below capacity clears the full flag. This also reopens a terminal that
				// was closed by a single non-shareable user once that user is removed.
				_TerminalFull = false;
			}//end if

			// If the unsage count is now zero, reset the sharing flag
			if (_TerminalUsers.Count < 1)
			{
				_IsSharing = false;
			}//end if
		}//RemoveUser

		/// <summary>
		/// Gets the type of terminal.
		/// </summary>
		public TerminalType Type
		{
			get { return _Type; }
		}//Type

		/// <summary>
		/// Gets the formal pin id (IN1).
		/// </summary>
		public string PinID
		{
			get { return _PinID; }
		}//PinID

		/// <summary>
		/// Gets the numeric equivalent (1).
		/// </summary>
		public int NumericID
		{
			get { return _NumericID; }
		}//NumericID

		/// <summary>
		/// Gets a value indicating if this terminal can be shared.
		/// </summary>
		public bool IsSharing
		{
			get { return _IsSharing; }
		}//IsSharing

		/// <summary>
		/// Gets a value indicating if there are users of this terminal.
		/// </summary>
		public bool HasUsers
		{
			get { return _TerminalUsers.Count > 0 ? true : false; }
		}//HasUsers
		
		/// <summary>
		/// Gets the current usage count for this terminal.
		/// </summary>
		public int TotalUsers
		{
			get { return _TerminalUsers.Count; }
		}//UsageCount
		
		/// <summary>
		/// Gets the maximum number of users allows for this terminal.
		/// </summary>
		public int MaximumUsers
		{
			get { return _MaximumUsers; }
		}//MaximumUsers
		
		/// <summary>
		/// Gets a boolean indicating if this terminal has no more available
		/// room for connections.
		/// </summary>
		public bool TerminalFull
		{
			get { return _TerminalFull; }
		}//TerminalFull

		/// <summary>
		/// Returns a new object with the same type and ID (and different used list)
		/// </summary>
		public Terminal CreateCopy()
		{
			// The copy starts with no users, and full and sharing are recalculated from capacity
			// only. Any protected constructor call yields a base Terminal, so the subclass type is
			// not kept.
			return new Terminal(_Type, _PinID, _NumericID, _MaximumUsers);
		}//CreateCopy

		public override string ToString()
		{
			return "Terminal:" + _PinID;
		}//ToString
	}//Terminal

	#region C.1 Child Terminal for POWER
	public class Power : Terminal
	{
		/// <summary>
		/// A capacity of 0 makes power terminals full from construction.
		/// </summary>
		public Power(string pinID, int numericID) : base(TerminalType.POWER, pinID, numericID, 0) { }
	}//Power
	#endregion

	#region C.2 Child Terminal for GROUND
	public class Ground : Terminal
	{
		/// <summary>
		/// A capacity of 0 makes ground terminals full from construction.
		/// </summary>
		public Ground(string pinID, int numericID) : base(TerminalType.GROUND, pinID, numericID, 0) { }
	}//Ground
	#endregion

	#region C.3 Child Terminal for INPUT
	public class Input : Terminal
	{
		public Input(string pinID, int numericID) : base(TerminalType.INPUT, pinID, numericID, 1) { }
	}//Input
	#endregion

	#region C.4 Child Terminal for ANLAOG INPUT
	public class AnalogInput : Terminal
	{
		public AnalogInput(string pinID, int numericID) : base(TerminalType.ANALOG_INPUT, pinID, numericID, 1) { }
	}//Input
	#endregion

	#region C.5 Child Terminal for ISD_INPUT_1
	public class IsdInput1 : Terminal
	{
		public IsdInput1(string pinID, int numericID) : base(TerminalType.ISD_INPUT_1, pinID, numericID, 1) { }
	}//ISD Input
	#endregion

	#region C.6 Child Terminal for ISD_INPUT_2
	public class IsdInput2 : Terminal
	{
		public IsdInput2(string pinID, int numericID) : base(TerminalType.ISD_INPUT_2, pinID, numericID, 1) { }
	}//ISD Input
	#endregion

	#region C.Convertible CONVERTIBLE_ONLY
	public class Convertible : Terminal
	{
		/// <summary>
		/// Convertibles are the only terminals with a caller-chosen capacity, which is what allows
		/// sharing above one user.
		/// </summary>
		public Convertible(string pinID, int numericID, int maxUsers) : base(TerminalType.CONVERTIBLE_ONLY, pinID, numericID, maxUsers) { }
	}//Convertible
	#endregion

	#region C.7 Child Terminal for SOLID STATE OUTPUT 1A
	public class SolidStateOutput1A : Terminal
	{
		public SolidStateOutput1A(string pinID, int numericID) : base(TerminalType.SOLID_STATE_OUTPUT_1A, pinID, numericID, 1) { }
	}//Solid State Output
	#endregion

	#region C.8 Child Terminal for SOLID STATE OUTPUT 1B
	public class SolidStateOutput1B : Terminal
	{
		public SolidStateOutput1B(string pinID, int numericID) : base(TerminalType.SOLID_STATE_OUTPUT_1B, pinID, numericID, 1) { }
	}//Solid State Output
	#endregion
	#region C.8 Child Terminal for SOLID STATE OUTPUT 2A
	public class SolidStateOutput2A : Terminal
	{
		public SolidStateOutput2A(string pinID, int numericID) : base(TerminalType.SOLID_STATE_OUTPUT_2A, pinID, numericID, 1) { }
	}//Solid State Output
	#endregion
	#region C.8 Child Terminal for SOLID STATE OUTPUT 2B
	public class SolidStateOutput2B : Terminal
	{
		public SolidStateOutput2B(string pinID, int numericID) : base(TerminalType.SOLID_STATE_OUTPUT_2B, pinID, numericID, 1) { }
	}//Solid State Output
	#endregion
	#region C.8 Child Terminal for SOLID STATE OUTPUT 3A
	public class SolidStateOutput3A : Terminal
	{
		public SolidStateOutput3A(string pinID, int numericID) : base(TerminalType.SOLID_STATE_OUTPUT_3A, pinID, numericID, 1) { }
	}//Solid State Output
	#endregion
	#region C.8 Child Terminal for SOLID STATE OUTPUT 3B
	public class SolidStateOutput3B : Terminal
	{
		public SolidStateOutput3B(string pinID, int numericID) : base(TerminalType.SOLID_STATE_OUTPUT_3B, pinID, numericID, 1) { }
	}//Solid State Output
	#endregion
	#region C.8 Child Terminal for SOLID STATE OUTPUT 4A
	public class SolidStateOutput4A : Terminal
	{
		public SolidStateOutput4A(string pinID, int numericID) : base(TerminalType.SOLID_STATE_OUTPUT_4A, pinID, numericID, 1) { }
	}//Solid State Output
	#endregion
	#region C.8 Child Terminal for SOLID STATE OUTPUT 4B
	public class SolidStateOutput4B : Terminal
	{
		public SolidStateOutput4B(string pinID, int numericID) : base(TerminalType.SOLID_STATE_OUTPUT_4B, pinID, numericID, 1) { }
	}//Solid State Output
	#endregion

	#region C.9 Child Terminal for RELAY OUTPUT NO 13
	public class RelayOutputNO13 : Terminal
	{
		public RelayOutputNO13(string pinID, int numericID) : base(TerminalType.RELAY_OUTPUT_NO_13, pinID, numericID, 1) { }
	}//Relay Output
	#endregion

	#region C.10 Child Terminal for RELAY OUTPUT NO 14
	public class RelayOutputNO14 : Terminal
	{
		public RelayOutputNO14(string pinID, int numericID) : base(TerminalType.RELAY_OUTPUT_NO_14, pinID, numericID, 1) { }
	}//Relay Output
	#endregion

	#region C.11 Child Terminal for RELAY OUTPUT NO 23
	public class RelayOutputNO23 : Terminal
	{
		public RelayOutputNO23(string pinID, int numericID) : base(TerminalType.RELAY_OUTPUT_NO_23, pinID, numericID, 1) { }
	}//Relay Output
	#endregion

	#region C.12 Child Terminal for RELAY OUTPUT NO 24
	public class RelayOutputNO24 : Terminal
	{
		public RelayOutputNO24(string pinID, int numericID) : base(TerminalType.RELAY_OUTPUT_NO_24, pinID, numericID, 1) { }
	}//Relay Output
	#endregion

	#region C.15 Child Terminal for RELAY OUTPUT NO 43
	public class RelayOutputNO43 : Terminal
	{
		public RelayOutputNO43(string pinID, int numericID) : base(TerminalType.RELAY_OUTPUT_NO_43, pinID, numericID, 1) { }
	}//Relay Output
	#endregion

	#region C.16 Child Terminal for RELAY OUTPUT NO 44
	public class RelayOutputNO44 : Terminal
	{
		public RelayOutputNO44(string pinID, int numericID) : base(TerminalType.RELAY_OUTPUT_NO_44, pinID, numericID, 1) { }
	}//Relay Output
	#endregion

	#region C.17 Child Terminal for RELAY OUTPUT NO 53
	public class RelayOutputNO53 : Terminal
	{
		public RelayOutputNO53(string pinID, int numericID) : base(TerminalType.RELAY_OUTPUT_NO_53, pinID, numericID, 1) { }
	}//Relay Output
	#endregion

	#region C.18 Child Terminal for RELAY OUTPUT NO 54
	public class RelayOutputNO54 : Terminal
	{
		public RelayOutputNO54(string pinID, int numericID) : base(TerminalType.RELAY_OUTPUT_NO_54, pinID, numericID, 1) { }
	}//Relay Output
	#endregion

	#region C.13 Child Terminal for RELAY OUTPUT NC 31
	public class RelayOutputNC31 : Terminal
	{
		public RelayOutputNC31(string pinID, int numericID) : base(TerminalType.RELAY_OUTPUT_NC_31, pinID, numericID, 1) { }
	}//Relay Output
	#endregion

	#region C.14 Child Terminal for RELAY OUTPUT NC 32
	public class RelayOutputNC32 : Terminal
	{
		public RelayOutputNC32(string pinID, int numericID) : base(TerminalType.RELAY_OUTPUT_NC_32, pinID, numericID, 1) { }
	}//Relay Output
	#endregion

	#region C.15 Child Terminal for RELAY OUTPUT NC 61
	public class RelayOutputNC61 : Terminal
	{
		public RelayOutputNC61(string pinID, int numericID) : base(TerminalType.RELAY_OUTPUT_NC_61, pinID, numericID, 1) { }
	}//Relay Output
	#endregion

	#region C.16 Child Terminal for RELAY OUTPUT NC 62
	public class RelayOutputNC62 : Terminal
	{
		public RelayOutputNC62(string pinID, int numericID) : base(TerminalType.RELAY_OUTPUT_NC_62, pinID, numericID, 1) { }
	}//Relay Output
	#endregion

	#region C.19 Child Terminal for RELAY OUTPUT NO 33
	public class RelayOutputNO33 : Terminal
	{
		public RelayOutputNO33(string pinID, int numericID) : base(TerminalType.RELAY_OUTPUT_NO_33, pinID, numericID, 1) { }
	}//Relay Output NO 33
	#endregion

	#region C.20 Child Terminal for RELAY OUTPUT NO 34
	public class RelayOutputNO34 : Terminal
	{
		public RelayOutputNO34(string pinID, int numericID) : base(TerminalType.RELAY_OUTPUT_NO_34, pinID, numericID, 1) { }
	}//Relay Output NO 34
	#endregion

	#region C.21 Child Terminal for RELAY OUTPUT NO 63
	public class RelayOutputNO63 : Terminal
	{
		public RelayOutputNO63(string pinID, int numericID) : base(TerminalType.RELAY_OUTPUT_NO_63, pinID, numericID, 1) { }
	}//Relay Output NO 63
	#endregion

	#region C.22 Child Terminal for RELAY OUTPUT NO 64
	public class RelayOutputNO64 : Terminal
	{
		public RelayOutputNO64(string pinID, int numericID) : base(TerminalType.RELAY_OUTPUT_NO_64, pinID, numericID, 1) { }
	}//Relay Output NO 64
	#endregion
}
