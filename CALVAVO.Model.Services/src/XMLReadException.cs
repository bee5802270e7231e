/*
 * Reports an XML configuration read failure with an error code and a location string. The first
 * constructor also puts both into the exception message, while the second builds LocationID from a
 * stack of reader locations and leaves the base message unset.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;

namespace CALVAVO.Model.Services {
	public class XMLReadException : System.Exception, ISerializable {
		public XMLReadException(string locationID, XMLConfigurationReader.ErrorCodeType errorCode) : base("Location=" + locationID + ", ErrorCode={" + System.Convert.ToInt32(errorCode) + ":" + errorCode + "}") {
			this.LocationID = locationID;
			this.ErrorCode = errorCode;
		}

		public XMLReadException(List<string> readerStack, XMLConfigurationReader.ErrorCodeType errorCode, string message = "") {
		
			StringBuilder strStack = new StringBuilder(message);
			// Entries are appended after the optional message in list order with no separator, so
			// each entry must carry its own delimiter.
			foreach(string location in readerStack) {
				strStack.Append(location);
			}

			this.LocationID = string.Format("Location={0}, ErrorCode=[{1}:{2}]", strStack.ToString(), System.Convert.ToInt32(errorCode), errorCode);
			this.ErrorCode = errorCode;
		}

		public XMLConfigurationReader.ErrorCodeType ErrorCode { get; set; }
		public string LocationID { get; set; }
	}
}
