using System;
using System.Collections.Generic;
using System.Linq;

namespace CALVAVO.Model.Terminals
{
	/// <summary>
	/// Represents a group of related terminal objects optionally arranged into a grid structure.
	/// </summary>
	public class Block
	{
		private Terminal[][] _Terminals;
		private int _Rows;
		private int _Columns;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="rows">Maximum number of rows (minimum 1)</param>
		/// <param name="columns">Maximum number of columns (m minimum 1)</param>
		public Block(int rows, int columns)
		{
			// Both dimensions must be at least 1, so every row array exists and loops never see a
			// null row.
			if (rows < 1) throw new ArgumentOutOfRangeException("rows", "Block constructor");
			if (columns < 1) throw new ArgumentOutOfRangeException("columns", "Block constructor");

			_Rows = rows;
			_Columns = columns;

			// Prebuild the array of terminal references (defaulted to null values to be assigned later)
			_Terminals = new Terminal[_Rows][];
			for (int row = 0; row < _Rows; row++)
			{
				_Terminals[row] = new Terminal[_Columns];
			}//end for
		}//Block

		/// <summary>
		/// Adds a terminal object to a specific location with the block.
		/// </summary>
		/// <param name="row">Zero based row (0..Rows)</param>
		/// <param name="column">Zero based column (0..Columns)</param>
		/// <param name="newTerminal">Terminal object to define at the specified location.</param>
		public void DefineTerminal(int row, int column, Terminal newTerminal)
		{
			if(newTerminal == null) throw new ArgumentNullException("newTerminal", "Block.DefineTerminal");

			// Indices are not range checked here, so an out-of-range row or column throws
			// IndexOutOfRangeException. Redefining a slot silently replaces its terminal.
			_Terminals[row][column] = newTerminal;
		}//DefineTerminal

		/// <summary>
		/// Retrieves the first terminal with the specified type.
		/// </summary>
		/// <param name="searchType">Type to find in the block.</param>
		/// <returns>A terminal object with the requested type assuming it was found, null otherwise.</returns>
		public Terminal LookupTerminalByType(TerminalType searchType)
		{
			Terminal resultTerminal = null;

			// Search through all rows and columns stopping as soon as a match is found.
			for (int row = 0; row < _Rows; row++)
			{
				for (int column = 0; column < _Columns; column++)
				{
					resultTerminal = _Terminals[row][column];

					if (resultTerminal != null)
					{
						// Scan order is row by row, then column by column; the first match in that
						// order wins when several terminals share a type.
						if (resultTerminal.Type == searchType)
						{
							return resultTerminal;
						}//end if
					}//end if
				}//end for
			}//end for

			// If we made it this far no match was found so return null.
			return null;
		}//LookupTerminalByType

		/// <summary>
		/// Returns a terminal with a matching Pin ID (as a string)
		/// </summary>
		/// <param name="pinID">Pin ID to find in the block.</param>
		/// <returns>Terminal object with the matching ID or null if non can be found.</returns>
		public Terminal LookupTerminalByID(string pinID)
		{
			Terminal resultTerminal = null;

			if (pinID == null) throw new ArgumentNullException("pinID", "Block.LookupTerminalByID()");
			// An empty pin ID is rejected rather than searched.
			if (pinID.Length < 1) throw new ArgumentOutOfRangeException("pinID", "empty string");

			// Search through all rows and columns stopping as soon as a match is found.
			for (int row = 0; row < _Rows; row++)
			{
				for (int column = 0; column < _Columns; column++)
				{
					resultTerminal = _Terminals[row][column];

					if (resultTerminal != null)
					{
						// Comparison is case-insensitive, so "in3" finds IN3.
						if (resultTerminal.PinID.ToUpper() == pinID.ToUpper())
						{
							return resultTerminal;
						}//end if
					}//end if
				}//end for
			}//end for

			// If we made it this far no match was found so return null.
			return null;
		}//LookupTerminalByID

		/// <summary>
		/// Returns a terminal with a matching numeric ID
		/// </summary>
		/// <param name="numericID">Numeric ID (as an int) to find in the block.</param>
		/// <returns>Terminal object with the matching Numeric ID or null if non can be found.</returns>
		public Terminal LookupTerminalByNumericID(int numericID)
		{
			Terminal resultTerminal = null;

			// Search through all rows and columns stopping as soon as a match is found.
			for (int row = 0; row < _Rows; row++)
			{
				for (int column = 0; column < _Columns; column++)
				{
					resultTerminal = _Terminals[row][column];

					if (resultTerminal != null)
					{
						if (resultTerminal.NumericID == numericID)
						{
							return resultTerminal;
						}//end if
					}//end if
				}//end for
			}//end for

			// If we made it this far no match was found so return null.
			return null;
		}//LookupTerminalByNumericID

		/// <summary>
		/// Retrieves one of the terminals in the block based on given index values.
		/// </summary>
		/// <param name="row">Zero based row.</param>
		/// <param name="column">Zero based column.</param>
		/// <returns>Terminal object at the requested location or null if the location was invalid.</returns>
		public Terminal GetTerminalByIndex(int row, int column)
		{
			// Only the upper bounds are checked; a negative index throws instead of returning
			// null. GetTerminal checks both bounds.
			if (row >= _Rows) return null;
			if (column >= _Columns) return null;

			return _Terminals[row][column];
		}//GetTerminalByIndex

		/// <summary>
		/// Acts as an enumerator that returns all known terminal objects defined on the block.
		/// </summary>
		/// <returns>IEnumerable interface over the terminals.</returns>
		public IEnumerable<Terminal> AllTerminals()
		{
			for (int row = 0; row < _Rows; row++)
			{
				for (int column = 0; column < _Columns; column++)
				{
					Terminal terminal = _Terminals[row][column];

					if (terminal != null)
					{
						// Empty grid slots are skipped, so the count can be less than Rows times
						// Columns.
						yield return terminal;
					}//end if
				}//end for
			}//end for
		}//AllTerminals

		/// <summary>
		/// Returns a list of terminals that this pin can be assigned to.
		/// </summary>
		/// <param name="circuitPin">The pin to which a terminal is needed</param>
		/// <returns>A list of terminals that meet the pin's requirements.</returns>
		public List<Terminal> GetAvailableTerminals(CircuitPin circuitPin, User excludeUser)
		{
			List<Terminal> resultTerminals = new List<Terminal>();
			Terminal aTerminal = null;

			if (circuitPin == null) throw new ArgumentNullException("circuitPin");

			for (int row = 0; row < _Rows; row++)
			{
				for (int column = 0; column < _Columns; column++)
				{
					aTerminal = _Terminals[row][column];

					if (aTerminal != null)
					{
						bool verifyAvailable = true;
						if (excludeUser != null)
						{
							// Terminals the excluded user already holds are checked with
							// verifyAvailable false, so a circuit being edited still sees its own
							// terminals as choices.
							if (excludeUser.HasTerminal(aTerminal))
							{
								// Terminals already held by this user are checked without requiring availability.
								verifyAvailable = false;
							}//end if
						}//end if

						// Check this terminal for assignment.
						if (aTerminal.IsAssignableAs(circuitPin, verifyAvailable))
						{
							// Special rules for ISD terminals.
							if ((circuitPin.Type == TerminalType.ISD_INPUT_1) || (circuitPin.Type == TerminalType.ISD_INPUT_2))
							{
								if (IsIsdPairAvailable(aTerminal, verifyAvailable))
								{
									resultTerminals.Add(aTerminal);
								}//end if
							}
							else
							{
								// Non-ISD terminals are added with no additional processing.
								resultTerminals.Add(aTerminal);
							}//end else
						}//end if
					}//end if
				}//end for
			}//end for

			return resultTerminals;
		}//GetAvailableTerminals

		/// <summary>
		/// Private method used to determine if a given ISD terminal object involved in a 
		/// pairing has any available pins.
		/// </summary>
		/// <param name="t">Terminal object to examine.</param>
		/// <param name="verifyAvailable">Should always be true...nobody uses sharing anymore.</param>
		/// <returns></returns>
		private bool IsIsdPairAvailable(Terminal t, bool verifyAvailable = true)
		{
			// Problem, we need to ask the question, not if it is available for being assigned which my work in the first iteration
			// when a circuit needs to pick an ISD channel.  But it doesn't work for extending an existing ISD channel where the FIRST
			// one is already taken by definition this is the one being asked about and the ALTERNATE is the one we need to know is available.
			// In this case we need the logic to ask something like: 'Can I, based on this terminal, find a potential partner also aiable for
			// ISD functionality'.  For example, if I am asking about IN1 the question becomes 'Is IN2 available' which while true in the
			// first pass it will likely be false if this process is driven from an already assigned pin. 
			if (verifyAvailable == false) return true;	// just use the inidivdual terminal check above.

			Terminal pairTerminal = null;

			// Partners are fixed pairs: odd INn goes with IN(n+1), for example IN3 with IN4 and
			// IN10 with IN9. Pin IDs outside IN1 to IN16 get no partner.
			switch (t.PinID)
			{
				case "IN1":
					{
						pairTerminal = LookupTerminalByID("IN2");
						break;
					}//end case
				case "IN2":
					{
						pairTerminal = LookupTerminalByID("IN1");
						break;
					}//end case
				case "IN3":
					{
						pairTerminal = LookupTerminalByID("IN4");
						break;
					}//end case
				case "IN4":
					{
						pairTerminal = LookupTerminalByID("IN3");
						break;
					}//end case
				case "IN5":
					{
						pairTerminal = LookupTerminalByID("IN6");
						break;
					}//end case
				case "IN6":
					{
						pairTerminal = LookupTerminalByID("IN5");
						break;
					}//end case
				case "IN7":
					{
						pairTerminal = LookupTerminalByID("IN8");
						break;
					}//end case
				case "IN8":
					{
						pairTerminal = LookupTerminalByID("IN7");
						break;
					}//end case
				case "IN9":
					{
						pairTerminal = LookupTerminalByID("IN10");
						break;
					}//end case
				case "IN10":
					{
						pairTerminal = LookupTerminalByID("IN9");
						break;
					}//end case
				case "IN11":
					{
						pairTerminal = LookupTerminalByID("IN12");
						break;
					}//end case
				case "IN12":
					{
						pairTerminal = LookupTerminalByID("IN11");
						break;
					}//end case
				case "IN13":
					{
						pairTerminal = LookupTerminalByID("IN14");
						break;
					}//end case
				case "IN14":
					{
						pairTerminal = LookupTerminalByID("IN13");
						break;
					}//end case
				case "IN15":
					{
						pairTerminal = LookupTerminalByID("IN16");
						break;
					}//end case
				case "IN16":
					{
						pairTerminal = LookupTerminalByID("IN15");
						break;
					}//end case
			}//end switch

			// The pair terminal can be anything and it is available
			if (pairTerminal != null)
			{
				// The partner only needs to have no users; its type is not checked.
				if (!pairTerminal.HasUsers)
				{
					return true;
				}//end if
			}//end if

			// The terminal was not found or had users
			return false;
		}//IsIsdPairAvailable

		/// <summary>
		/// Creates a deep copy of this block options but uses the exact same row and column values.
		/// </summary>
		/// <returns>The deep copied Block.</returns>
		public Block CreateCopy()
		{
			Terminal aTerminal = null;
			// The copy has the same shape, and every terminal is copied with no users, so
			// reservations in this block do not carry over.
			Block resultBlock = new Block(_Rows, _Columns);

			// We have to manually copy the terminals and map them in to the array indices
			// Load the terminal array with valid references (remaining spots initialized to NULL)...this will allow some kind
			// of validation as terminals are added to a circuit and should do a better job of purportedly working devices.
			for (int row = 0; row < _Rows; row++)
			{
				for (int column = 0; column < _Columns; column++)
				{
					aTerminal = _Terminals[row][column];
					if (aTerminal != null)
					{
						resultBlock._Terminals[row][column] = aTerminal.CreateCopy();
					}//end if
				}//end for
			}//end for

			return resultBlock;
		}//CreatCopy

		/// <summary>
		/// Retrieves the terminal at the given row and column or null if it can not be found
		/// </summary>
		/// <param name="row"></param>
		/// <param name="column"></param>
		/// <returns></returns>
		public Terminal GetTerminal(int row, int column)
		{
			// Unlike GetTerminalByIndex, bad indices here throw instead of returning null.
			if ((row < 0) || (row >= _Rows)) throw new ArgumentOutOfRangeException("row");
			if ((column < 0) || (column >= _Columns)) throw new ArgumentOutOfRangeException("column");

			return (_Terminals[row][column]);
		}//GetTerminal

		/// <summary>
		/// Defines the size of this block
		/// </summary>
		public int Rows
		{
			get { return (_Rows); }
		}//Rows
		
		/// <summary>
		/// Defines the size of this terminal block
		/// </summary>
		public int Columns
		{
			get { return (_Columns); }
		}//Columns
	}//Block
}
