// Stands in for the MSXML2 COM interop library: DOMDocument30 and XSLT, handed on to System.Xml and System.Xml.Xsl.
using System.IO;
using System.Xml;
using System.Xml.Xsl;

namespace MSXML2
{
    public interface IXMLDOMNode
    {
        IXMLDOMNode selectSingleNode(string queryString);
        /// <summary>Transforms this node with the given XSLT style sheet node and returns the output text.</summary>
        string transformNode(IXMLDOMNode stylesheet);
    }

    public interface DOMDocument30 : IXMLDOMNode
    {
        bool validateOnParse { get; set; }
        bool resolveExternals { get; set; }
        bool async { get; set; }
        bool loadXML(string bstrXML);
    }

    /// <summary>A DOM node over System.Xml.</summary>
    public class XMLDOMNode : IXMLDOMNode
    {
        internal XMLDOMNode(XmlNode node) { Node = node; }
        internal XmlNode Node { get; set; }

        public IXMLDOMNode selectSingleNode(string queryString)
        {
            var found = Node == null ? null : Node.SelectSingleNode(queryString);
            return found == null ? null : new XMLDOMNode(found);
        }

        public string transformNode(IXMLDOMNode stylesheet)
        {
            var transform = new XslCompiledTransform();
            using (var reader = new XmlNodeReader(((XMLDOMNode)stylesheet).Node))
                transform.Load(reader, XsltSettings.Default, null);
            using (var writer = new StringWriter())
            {
                using (var input = new XmlNodeReader(Node))
                    transform.Transform(input, null, writer);
                return writer.ToString();
            }
        }
    }

    public class DOMDocument30Class : XMLDOMNode, DOMDocument30
    {
        public DOMDocument30Class() : base(new XmlDocument()) { }
        public bool validateOnParse { get; set; }
        public bool resolveExternals { get; set; }
        public bool async { get; set; }

        /// <summary>Loads the text; false when it is not well-formed XML (MSXML reports parse errors this way).</summary>
        public bool loadXML(string bstrXML)
        {
            var doc = new XmlDocument();
            if (!resolveExternals) doc.XmlResolver = null;
            try { doc.LoadXml(bstrXML); }
            catch (XmlException) { return false; }
            Node = doc;
            return true;
        }
    }
}
