/*
 * Describes the XML shape XmlSerializer reads into an array: a resources root holding string
 * elements, each with a name attribute and text content.
 */
using System;
using System.Xml.Serialization;

namespace com.bridara.common
{
    public class LocaleString
    {
        [XmlAttribute(AttributeName = "name")]
        public String mStringName;
        [XmlText] 
        public String mStringData;
    }

    [XmlRoot(ElementName = "resources")]
    public class LocaleStringSet
    {
        [XmlElement(ElementName = "string")] 
        public LocaleString[] strList;
    }
}
