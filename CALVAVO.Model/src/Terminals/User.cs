using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CALVAVO.Model.Terminals
{
	/// <summary>
	/// A circuit's claim on terminals. Each terminal in the list also lists this user, and the Add
	/// and Remove methods keep both sides in step.
	/// </summary>
	public class User : IEnumerable<Terminal>
	{
		private List<Terminal> _TerminalsUsed = new List<Terminal>();

		/// <summary>
		/// Constructor
		/// </summary>
		public User()
		{
		}//User

		/// <summary>
		/// Forces a remove of all terminals assigned to this user.
		/// </summary>
		public void ResetUsedTerminals()
		{
			foreach (Terminal aTerminal in _TerminalsUsed)
			{
				// Each terminal drops this user before the list is cleared, so no terminal keeps a
				// reference to a reset user.
				aTerminal.RemoveUser(this);
			}//end foreach

			_TerminalsUsed.Clear();
		}//ResetUsedTerminals

		/// <summary>
		/// Adds a terminal to this objects used terminals table, effectively assigning the terminal.
		/// </summary>
		/// <param name="usedTerminal">Terminal to reserve.</param>
		public void AddUsedTerminal(Terminal usedTerminal, CircuitPin circuitPin)
		{
			if (usedTerminal == null) throw new ArgumentNullException("usedTerminal");
			if (circuitPin == null) throw new ArgumentNullException("circuitPin");
			// Validate the assignment
			if (!usedTerminal.IsAssignableAs(circuitPin, true))
			{
				// AddUser checks assignability again and throws on its own. This earlier check
				// keeps the terminal unchanged on that failure.
				throw new Exception("AddUsedTerminal - unassignable terminal request detected");
			}

			// The terminal is updated first; if AddUser throws, this user's list is left
			// unchanged.
			usedTerminal.AddUser(this, circuitPin);
			_TerminalsUsed.Add(usedTerminal);
		}//AddUsedTerminal

		/// <summary>
		/// Removes a used terminal from this users list. This is useful for rollback or arbitrary disconnects.
		/// </summary>
		/// <param name="usedTerminal">Terminal to remove from this users used terminal list.</param>
		public void RemoveUsedTerminal(Terminal usedTerminal)
		{
			if (usedTerminal == null) throw new ArgumentNullException("usedTerminal", "User.RemoverUsedTerminal()");

			usedTerminal.RemoveUser(this);
			// The terminal is released even when it was not in this user's list.
			_TerminalsUsed.Remove(usedTerminal);
		}//RemoveUsedTerminal

		/// <summary>
		/// Determines if a provided terminal is being used by this user.
		/// </summary>
		/// <param name="searchTerminal">Terminal to locate.</param>
		/// <returns>True if the terminal is owned by this user, false otherwise.</returns>
		public bool HasTerminal(Terminal searchTerminal)
		{
			if (searchTerminal == null) throw new ArgumentNullException("searchTerminal", "User.HasTerminal()");

			// Search this users used terminal list to see if there are any matches
			foreach (Terminal aTerminal in _TerminalsUsed)
			{
				// Search for a reference match
				if (aTerminal == searchTerminal)
				{
					return true;
				}//end if
			}//end foreach

			return false;
		}//HasTerminal

		public IEnumerator<Terminal> GetEnumerator()
		{
			return _TerminalsUsed.GetEnumerator();
		}//GetEnumerator

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _TerminalsUsed.GetEnumerator();
		}//GetEnumerator

		/// <summary>
		/// Gets a reference to the list of terminals used by this object.
		/// </summary>
		public List<Terminal> Terminals
		{
			// The live list is returned, not a copy; changing it directly bypasses terminal
			// bookkeeping.
			get { return _TerminalsUsed; }
		}//Terminals
	}//User
}
