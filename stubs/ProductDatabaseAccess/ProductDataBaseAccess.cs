// Stand-in for the maker's ProductDatabaseAccess library: the product database of device facts,
// read from ProductDatabase.xml shipped beside this assembly. The file is a tree of
// <Key name="..."> elements holding <Value name="...">text</Value> entries; a property path such
// as \Components\Dtms\<ProgID>\SupportsLoader names the keys and, last, the value.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace ProductDatabaseAccess
{
    public class ProductDataBaseAccess
    {
        public const string DataFileName = "ProductDatabase.xml";

        private readonly XmlElement root;

        public ProductDataBaseAccess()
            : this(Path.Combine(Path.GetDirectoryName(typeof(ProductDataBaseAccess).Assembly.Location), DataFileName))
        {
        }

        public ProductDataBaseAccess(string dataFile)
        {
            var doc = new XmlDocument { XmlResolver = null };
            doc.Load(dataFile);
            root = doc.DocumentElement;
        }

        /// <summary>
        /// Reads the value the path names into <paramref name="value"/>; returns false (value
        /// untouched) when the path names no value.
        /// </summary>
        public bool ReadPropertyValue(string propertyPath, ref string value)
        {
            string[] parts = Split(propertyPath);
            if (parts.Length == 0)
            {
                return false;
            }

            XmlElement key = FindKey(parts, parts.Length - 1);
            XmlElement entry = key == null ? null : FindChild(key, "Value", parts[parts.Length - 1]);
            if (entry == null)
            {
                return false;
            }

            value = entry.InnerText;
            return true;
        }

        /// <summary>Returns the full paths (parent path + "\" + name) of the keys directly under the given key.</summary>
        public List<string> GetSubPropertiesKeys(string parentPath)
        {
            var result = new List<string>();
            string[] parts = Split(parentPath);
            XmlElement key = FindKey(parts, parts.Length);
            if (key != null)
            {
                string prefix = string.Join(@"\", parts);
                foreach (XmlNode child in key.ChildNodes)
                {
                    if (child is XmlElement && child.Name == "Key")
                    {
                        result.Add(prefix + @"\" + ((XmlElement)child).GetAttribute("name"));
                    }
                }
            }
            return result;
        }

        private static string[] Split(string path)
        {
            return (path ?? string.Empty).Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private XmlElement FindKey(string[] parts, int count)
        {
            XmlElement current = root;
            for (int i = 0; i < count && current != null; i++)
            {
                current = FindChild(current, "Key", parts[i]);
            }
            return current;
        }

        private static XmlElement FindChild(XmlElement parent, string elementName, string name)
        {
            foreach (XmlNode child in parent.ChildNodes)
            {
                var element = child as XmlElement;
                if (element != null && element.Name == elementName &&
                    string.Equals(element.GetAttribute("name"), name, StringComparison.OrdinalIgnoreCase))
                {
                    return element;
                }
            }
            return null;
        }
    }
}
