/*
 * Wraps a failure raised while writing XML, keeping it as the inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace CALVAVO.Model.Services {
	public class XmlWriteException : System.Exception, ISerializable {
		public XmlWriteException(Exception innerException) : base("XmlWriteException", innerException) {
		}
	}
}
