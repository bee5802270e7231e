using System;
using System.Collections.Generic;

namespace CALVAVO.Model.Services {
	/// <summary>
	/// Provides an automatic mapping between a text value and another value
	/// Example:
	/// 
	/// enum {
	///		ON,
	///		OFF
	/// }
	/// 
	/// NameValueMap<StateType>.Instance.AddEntry(StateType.ON, "On");
	/// NameValueMap<StateType>.Instance.AddEntry(StateType.OFF, "Off");
	/// 
	/// Using the FromText() function, you can read back a particular entry via it's text value
	/// 
	/// StateType state = NameValueMap<StateType>.Instance.FromText("ON");
	/// 
	/// </summary>
	/// <typeparam name="T">Type of value stored in each entry</typeparam>
	public class XMLNameValueMap<T> {
		/// <summary>
		/// Entries and their text IDs are kept in two parallel lists, so index i of one always
		/// pairs with index i of the other; AddEntry must add to both.
		/// </summary>
		private List<T> _Entries = new List<T>();
		private List<string> _EntryIDs = new List<string>();

		public XMLNameValueMap() {
		}

		/// <summary>
		/// Adds a new entry to the XMLNameValueMap
		/// </summary>
		/// <param name="entry">Entry to add</param>
		/// <param name="entryID">Text ID of entry</param>
		public void AddEntry(T entry, string entryID) {
			// Duplicates are not rejected; lookups scan from the front, so the first entry added
			// with a given ID or value wins.
			_Entries.Add(entry);
			_EntryIDs.Add(entryID);
		}

		/// <summary>
		/// Returns entry value represented by the specified string
		/// </summary>
		/// <param name="entryID">Entry ID string to lookup</param>
		/// <returns>Entry value returned by this string</returns>
		public T FromText(string entryID) {
			if (entryID == null)
				throw new ArgumentNullException("entryID");

			for(int i=0; i<_EntryIDs.Count; i++) {
				// The match ignores case, so "ON", "On" and "on" all find the same entry. Adding a
				// null ID makes every later lookup that reaches it throw.
				if(_EntryIDs[i].ToUpper() == entryID.ToUpper())
					return _Entries[i];
			}
			// An unknown ID throws rather than returning default(T), so callers can never mistake
			// a missing name for the first enum member.
			throw new Exception(String.Format("Invalid entry ID '{0}' specified", entryID));
		}

		/// <summary>
		/// Returns string representation represented by the specified entry value
		/// </summary>
		/// <param name="entry">Entry value to lookup</param>
		/// <returns>String value</returns>
		public string ToText(T entry) {
			for(int i=0; i<_Entries.Count; i++) {
				// Equals is called on the stored entry, so a null stored before the match throws;
				// a null argument that matches nothing throws at entry.ToString().
				if(_Entries[i].Equals(entry))
					return _EntryIDs[i];
			}
			throw new Exception(String.Format("Invalid entry '{0}' specified", entry.ToString()));
		}

		/// <summary>
		/// Returns whether this NameValueMap contains the specified entry ID
		/// </summary>
		/// <param name="entryID">Entry id to check if contained in the map</param>
		/// <returns>True if entry contained within NameValueMap, otherwise false</returns>
		public bool HasEntry(string entryID) {
			if(entryID == null)
				throw new ArgumentNullException("entryID");

			for(int i=0; i<_EntryIDs.Count; i++) {
				// The case rule is the same as in FromText, so HasEntry returning true means
				// FromText will succeed for the same string.
				if(_EntryIDs[i].ToUpper() == entryID.ToUpper())
					return true;
			}
			return false;
		}
	}

}
