/*
 * Turns objects into XML strings with XmlSerializer, either one value of type T or a whole
 * List<T>; the two methods share no state.
 */
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;

namespace LicensingSerializeDeserialize {
    [Obfuscation(
        Exclude = false,
        Feature = "-rename"
    )]
    public static class SerializeDeserialize {
        [Obfuscation(
            Exclude = false,
            Feature = "-rename"
        )]
        public static string Serialize<T>(T data) {
            StringBuilder sb = new StringBuilder();
            // The writer appends straight into sb, so the XML is read from sb after the using
            // block disposes the writer.
            using (StringWriter textWriter = new StringWriter(sb)) {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(textWriter, data);
            }
            return sb.ToString();
        }

        [Obfuscation(
            Exclude = false,
            Feature = "-rename"
        )]
        public static string SerializeErrorResult<T>(System.Collections.Generic.List<T> data) {
            StringBuilder sb = new StringBuilder();
            using (StringWriter textWriter = new StringWriter(sb)) {
                // The serializer is built for the list type itself, so the list's items are
                // written under one root element.
                XmlSerializer serializer = new XmlSerializer(typeof(System.Collections.Generic.List<T>));
                serializer.Serialize(textWriter, data);
            }
            return sb.ToString();
        }
    }
}
