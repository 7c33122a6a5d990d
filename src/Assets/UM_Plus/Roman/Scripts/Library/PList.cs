/*
 * Parses a property-list XML dict into a key-to-value map, with inner dicts as nested PList
 * objects: load walks the children in document order, pairing each key with the element after it,
 * and parseValue types each value.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;

namespace PelbeLor.Library.Data
{
    /// <summary>
    /// An Apple plist dict: dict is a PList, integer an int, real a float, string a string.
    /// </summary>
    public class PList : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        public PList(XmlReader reader)
        {
            XElement root = XElement.Load(reader);
            // The root may be the dict itself or hold one as a child, as a plist root does; with
            // neither, load is handed null.
            load(root.Name.LocalName == "dict" ? root : root.Element("dict"));
        }

        private PList(XElement dict)
        {
            load(dict);
        }

        public object this[string key]
        {
            get { return m_values[key]; }
        }

        private void load(XElement dict)
        {
            string key = null;
            foreach (XElement element in dict.Elements())
            {
                if (element.Name.LocalName == "key")
                {
                    key = element.Value;
                }
                else
                {
                    // A value goes under the last key read, so a repeated key keeps only its last
                    // value.
                    m_values[key] = parseValue(element);
                }
            }
        }

        private static object parseValue(XElement element)
        {
            switch (element.Name.LocalName)
            {
                case "dict":
                    return new PList(element);
                case "integer":
                    return int.Parse(element.Value, CultureInfo.InvariantCulture);
                case "real":
                    return float.Parse(element.Value, CultureInfo.InvariantCulture);
                default:
                    // Any other element, such as string, array or true, comes back as its text, so
                    // an empty true element gives an empty string.
                    return element.Value;
            }
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return m_values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
