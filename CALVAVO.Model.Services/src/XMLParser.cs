using System;
using System.IO;
using System.Xml;

namespace CALVAVO.Model.Services {
	/// <summary>
	/// Provides XML parsing for CALVAVO configuration files.
	/// </summary>
	public class XMLParser {
		/// <summary>
		/// Generic XML reader implementation
		/// </summary>
		private XmlReader _XMLReader;

		/// <summary>
		/// Generic XML reader settings
		/// </summary>
		private XmlReaderSettings _XMLReaderSettings = new XmlReaderSettings();

		/// <summary>
		/// Returns the reader stream for access to low-level parsing functions
		/// </summary>
		public XmlReader Reader {
			get { return _XMLReader; }
		}

		/// <summary>
		/// Constructor - creates XML parser and initializes settings
		/// </summary>
		public XMLParser() {
			// Configure XML parser
			_XMLReaderSettings.IgnoreComments = true;
			// Comments, processing instructions and whitespace are skipped so that node-by-node
			// navigation lands only on content nodes.
			_XMLReaderSettings.IgnoreProcessingInstructions = true;
			_XMLReaderSettings.IgnoreWhitespace = true;
			// Ignore skips the DOCTYPE without raising an error, so no external DTD is fetched or
			// expanded.
			_XMLReaderSettings.DtdProcessing = DtdProcessing.Ignore;
		}

		/// <summary>
		/// Reads a stream (i.e. binary memory stream containing all XML data)
		/// </summary>
		/// <param name="xmlMemoryStream">Memory stream containing XML data</param>
		/// <returns>TRUE if open OK</returns>
		public bool Open(MemoryStream xmlMemoryStream) {
			if(xmlMemoryStream == null)
				throw new System.ArgumentNullException("xmlMemoryStream");

			// Open XML document
			_XMLReader = XmlReader.Create(xmlMemoryStream, _XMLReaderSettings);

			// This always returns true; a malformed document only shows up as an exception on the
			// first read.
			return true;
		}

		/// <summary>
		/// Closes an XML document
		/// </summary>
		public void Close() {
			if(_XMLReader != null) {
				_XMLReader.Close();
				// The reader is cleared so that every navigation method returns false or empty
				// after Close, instead of throwing on a closed reader.
				_XMLReader = null;
			}
		}

		/// <summary>
		/// Move the control to the sub element, starting from the current position.
		/// </summary>
		/// <param name="SearchString">Name divided by '/' (ex: PIScannedFile/Project/Name)</param>
		/// <returns>True if the sub element is found.</returns>
		public bool ReadToSubElement(string SearchString) {
			if(_XMLReader == null)
				return false;

			// Tokenize Name divided by '/'
			string restOfName = SearchString;
			string searchName;
			int breakPoint;
			// At zero the first name is searched anywhere ahead of the reader; every later name
			// must be a descendant of the element just found.
			int nodeNumber = 0;

			while(true) {
				// Find break point
				breakPoint = restOfName.IndexOf('/');
				// A '/' at position 0 is not treated as a separator, so "/A" searches for an
				// element literally named "/A". "A//B" gives an empty name that never matches.
				if(breakPoint > 0) {
					searchName = restOfName.Substring(0, breakPoint);
					restOfName = restOfName.Remove(0, breakPoint + 1);
				}
				else {
					searchName = restOfName;
					restOfName = "";
				}

				// Try to search the element in the same level
				if(nodeNumber <= 0) {
					// A failed search leaves the reader wherever the XmlReader call stopped, not
					// back where it started.
					if(!_XMLReader.ReadToFollowing(searchName))
						return false;
				}

				// Try to search the element in the sub level
				else {
					if(!_XMLReader.ReadToDescendant(searchName))
						return false;
				}
				// The element name must match ignoring case; ReadToFollowing and ReadToDescendant
				// compare exactly, so this test holds once they succeed.
				if(_XMLReader.NodeType != XmlNodeType.Element)
					return false;

				// If a plural element is found, an error occurs.
				if(_XMLReader.Name.ToUpper() != searchName.ToUpper())
					return false;

				// Endless loop until '/' is not found (that is until Name does not become 0)
				if(restOfName.Length <= 0)
					return true;
				// For "Project/Name", "Project" is found by ReadToFollowing, and then "Name" is
				// found inside it by ReadToDescendant.
				nodeNumber++;
			}
		}

		/// <summary>
		/// Moves the XML reader to the following node with the specified name
		/// </summary>
		/// <param name="FollowingName">Name of node to move the XML reader to</param>
		/// <returns>TRUE if successfully found</returns>
		public bool ReadToFollowing(string FollowingName) {
			if(_XMLReader == null)
				return false;

			return _XMLReader.ReadToFollowing(FollowingName);
		}

		/// <summary>
		/// Moves the XML reader to the next sibling node with the specified name
		/// </summary>
		/// <param name="SiblingName">Name of the node to location</param>
		/// <returns>TRUE if successfully found</returns>
		public bool ReadToNextSibling(string SiblingName) {
			if(_XMLReader == null)
				return false;

			return _XMLReader.ReadToNextSibling(SiblingName);
		}

		/// <summary>
		/// Moves the XML reader to the next node
		/// </summary>
		/// <returns>TRUE if the next node located</returns>
		public bool ReadToNextNode() {
			if(_XMLReader == null)
				return false;

			// Move to next node
			return _XMLReader.Read();
		}

		/// <summary>
		/// Gets an element's attribute
		/// </summary>
		/// <param name="AttributeID">Attribute ID to retrieve</param>
		/// <returns>Attribute value or an empty string if attribute does not exist, or if attempting to parse an invalid node</returns>
		public string GetAttributeValue(string AttributeID) {
			string attribute = "";

			// XML reader not open?
			if(_XMLReader == null)
				return attribute;

			// Read only from XML Elements
			if(_XMLReader.NodeType != XmlNodeType.Element)
				return attribute;

			// Get attribute
			attribute = _XMLReader[AttributeID];
			// The indexer gives null for an absent attribute; the empty string is returned for it
			// so callers never need a null check.
			if(attribute == null)
				attribute = "";

			return attribute;
		}

	}
}
