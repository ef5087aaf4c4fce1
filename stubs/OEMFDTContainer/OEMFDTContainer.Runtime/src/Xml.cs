// Stands in for the FDT container runtime's XML wrappers (OEMFDTContainer.Runtime.Xml): FDT documents exchanged
// with DTMs (instance data, parameters, functions) and the schema validator.
using System;
using System.Collections.Generic;
using System.Xml;

namespace OEMFDTContainer.Runtime.Xml
{
    /// <summary>An FDT XML document kept as text, with its parsed DOM on demand.</summary>
    public class FDTXmlDocument
    {
        public const string FdtNs = "x-schema:FDTDataTypesSchema.xml";
        public FDTXmlDocument(string fdtXml) { FDTXml = fdtXml; }
        public string FDTXml { get; protected set; }
        public XmlDocument FDTXmlDOMDocument
        {
            get
            {
                if (string.IsNullOrEmpty(FDTXml)) return null;
                var doc = new XmlDocument();
                doc.LoadXml(FDTXml);
                return doc;
            }
        }
        public override string ToString() { return FDTXml; }
    }

    /// <summary>DtmItemList: instance data items (id and value).</summary>
    public class DTMItemListXml : FDTXmlDocument
    {
        public const string Ns = "x-schema:DTMItemListSchema.xml";
        public DTMItemListXml(string fdtXml) : base(fdtXml) { }

        /// <summary>The items as id -> (holder element name, value); missing ids give null values.</summary>
        internal List<KeyValuePair<string, KeyValuePair<string, string>>> ReadItems()
        {
            var items = new List<KeyValuePair<string, KeyValuePair<string, string>>>();
            var doc = FDTXmlDOMDocument;
            if (doc == null) return items;
            foreach (XmlElement item in doc.GetElementsByTagName("DtmItem", Ns))
            {
                string id = item.GetAttribute("id", FdtNs);
                string holder = null, value = null;
                foreach (XmlNode variant in item.GetElementsByTagName("Variant", FdtNs))
                    foreach (XmlNode data in variant.ChildNodes)
                    {
                        var e = data as XmlElement;
                        if (e == null || e.Attributes.Count == 0) continue;
                        holder = e.LocalName; value = e.Attributes[0].Value;
                    }
                items.Add(new KeyValuePair<string, KeyValuePair<string, string>>(id, new KeyValuePair<string, string>(holder, value)));
            }
            return items;
        }

        internal static DTMItemListXml Build(IEnumerable<KeyValuePair<string, DTMParameter>> items)
        {
            var doc = new XmlDocument();
            var fdt = (XmlElement)doc.AppendChild(doc.CreateElement("FDT", Ns));
            fdt.SetAttribute("xmlns:fdt", FdtNs);
            var list = fdt.AppendChild(doc.CreateElement("DtmItemList", Ns));
            foreach (var pair in items)
            {
                var item = (XmlElement)list.AppendChild(doc.CreateElement("DtmItem", Ns));
                var id = doc.CreateAttribute("fdt", "id", FdtNs);
                id.Value = pair.Key;
                item.Attributes.Append(id);
                if (pair.Value == null)
                {
                    var err = (XmlElement)item.AppendChild(doc.CreateElement("itemError", Ns));
                    err.SetAttribute("reason", "unknown item");
                    continue;
                }
                var variant = (XmlElement)item.AppendChild(doc.CreateElement("fdt", "Variant", FdtNs));
                bool number = pair.Value.DataType == "number";
                variant.SetAttribute("dataType", pair.Value.DataType);
                var data = (XmlElement)variant.AppendChild(doc.CreateElement("fdt", number ? "NumberData" : "StringData", FdtNs));
                data.SetAttribute(number ? "number" : "string", pair.Value.Value);
            }
            return new DTMItemListXml(doc.OuterXml);
        }
    }

    /// <summary>DtmItemSelectionList: ids of the instance data items to read.</summary>
    public class DTMItemSelectionListXml : FDTXmlDocument
    {
        public DTMItemSelectionListXml(string fdtXml) : base(fdtXml) { }
        internal List<string> SelectedIds()
        {
            var ids = new List<string>();
            var doc = FDTXmlDOMDocument;
            if (doc != null)
                foreach (XmlElement e in doc.GetElementsByTagName("DtmItemSelection", DTMItemListXml.Ns))
                    ids.Add(e.GetAttribute("id", FdtNs));
            return ids;
        }
    }

    /// <summary>The DTM's parameter document (DtmDevice/ExportedVariables/DtmVariables).</summary>
    public class DTMParameterXml : FDTXmlDocument
    {
        public const string Ns = "x-schema:DTMParameterSchema.xml";
        public DTMParameterXml(string fdtXml) : base(fdtXml) { }

        internal static DTMParameterXml Build(string dtmName, IEnumerable<DTMParameter> parameters)
        {
            var doc = new XmlDocument();
            var fdt = (XmlElement)doc.AppendChild(doc.CreateElement("FDT", Ns));
            fdt.SetAttribute("xmlns:fdt", FdtNs);
            var device = (XmlElement)fdt.AppendChild(doc.CreateElement("DtmDevice", Ns));
            device.SetAttribute("name", dtmName);
            var exported = device.AppendChild(doc.CreateElement("ExportedVariables", Ns));
            var vars = exported.AppendChild(doc.CreateElement("fdt", "DtmVariables", FdtNs));
            foreach (var p in parameters)
            {
                var v = (XmlElement)vars.AppendChild(doc.CreateElement("fdt", "DtmVariable", FdtNs));
                v.SetAttribute("name", p.Name);
                v.SetAttribute("id", FdtNs, p.Id);
                v.SetAttribute("dataType", p.DataType);
                var value = v.AppendChild(doc.CreateElement("fdt", "Value", FdtNs));
                var display = (XmlElement)value.AppendChild(doc.CreateElement("fdt", "Display", FdtNs));
                display.SetAttribute("string", p.Value);
            }
            return new DTMParameterXml(doc.OuterXml);
        }

        /// <summary>Values by variable name.</summary>
        internal Dictionary<string, string> ReadValues()
        {
            var values = new Dictionary<string, string>();
            var doc = FDTXmlDOMDocument;
            if (doc == null) return values;
            foreach (XmlElement v in doc.GetElementsByTagName("DtmVariable", FdtNs))
                foreach (XmlElement d in v.GetElementsByTagName("Display", FdtNs))
                    values[v.GetAttribute("name")] = d.GetAttribute("string");
            return values;
        }
    }

    /// <summary>One parameter of a DTM instance or of a simulated device.</summary>
    public class DTMParameter
    {
        public DTMParameter(string id, string name, string dataType, string value)
        {
            Id = id; Name = name; DataType = string.IsNullOrEmpty(dataType) ? "string" : dataType; Value = value;
        }
        public string Id { get; private set; }
        public string Name { get; private set; }
        public string DataType { get; private set; }
        public string Value { get; set; }
        public DTMParameter Clone() { return new DTMParameter(Id, Name, DataType, Value); }
    }

    /// <summary>An entry of a DTM's functions document.</summary>
    public abstract class DTMFunctionElement
    {
        protected DTMFunctionElement(int functionID, string name, bool isPrintable) { FunctionID = functionID; Name = name; IsPrintable = isPrintable; }
        public int FunctionID { get; private set; }
        /// <summary>Whether the function's documentation is printed.</summary>
        public bool IsPrintable { get; private set; }
        public string Name { get; private set; }
    }

    /// <summary>A DTM-specific function (Connect, Disconnect, DeepIdentify, ...).</summary>
    public class DTMFunction : DTMFunctionElement
    {
        public DTMFunction(int functionID, string name, bool hasGUI, bool isPrintable) : base(functionID, name, isPrintable) { HasGUI = hasGUI; }
        public bool HasGUI { get; private set; }
    }

    /// <summary>A standard function, named by its FDT application id.</summary>
    public class DTMStandardFunction : DTMFunctionElement
    {
        public enum ApplicationIDEnum { OfflineParameterize, OnlineParameterize, Monitor, Diagnosis }
        public DTMStandardFunction(int functionID, string name, ApplicationIDEnum applicationID, bool isPrintable) : base(functionID, name, isPrintable) { ApplicationID = applicationID; }
        public ApplicationIDEnum ApplicationID { get; private set; }
    }

    /// <summary>The functions of a DTM, split into standard and DTM-specific ones.</summary>
    public class DTMFunctionCollection
    {
        public DTMFunctionCollection(DTMStandardFunction[] standardFunctions, DTMFunction[] functions)
        {
            StandardFunctions = standardFunctions; Functions = functions;
        }
        public DTMStandardFunction[] StandardFunctions { get; private set; }
        public DTMFunction[] Functions { get; private set; }
    }

    /// <summary>The functions document of a DTM (DTMFunctionsSchema).</summary>
    public class DTMFunctionXml : DTMFunctionCollection
    {
        public const string Ns = "x-schema:DTMFunctionsSchema.xml";
        public const string AppIdNs = "x-schema:FDTApplicationIdSchema.xml";

        public DTMFunctionXml(DTMStandardFunction[] standardFunctions, DTMFunction[] functions) : base(standardFunctions, functions)
        {
            var doc = new XmlDocument();
            var fdt = (XmlElement)doc.AppendChild(doc.CreateElement("FDT", Ns));
            fdt.SetAttribute("xmlns:fdt", FdtNsName);
            fdt.SetAttribute("xmlns:appId", AppIdNs);
            var all = fdt.AppendChild(doc.CreateElement("Functions", Ns));
            // StandardFunction entries sit directly in Functions, as 014's DevicemenuBuilder reads them
            // (a StandardFunctions element there is a group carrying its own ApplicationId).
            var std = all;
            foreach (var f in standardFunctions)
            {
                var e = Element(doc, std, "StandardFunction", f);
                var app = (XmlElement)e.AppendChild(doc.CreateElement("appId", "ApplicationId", AppIdNs));
                app.SetAttribute("applicationId", f.ApplicationID.ToString());
            }
            foreach (var f in functions)
                Element(doc, all, "Function", f).SetAttribute("hasGUI", f.HasGUI ? "true" : "false");
            FDTXml = doc.OuterXml;
        }

        private const string FdtNsName = FDTXmlDocument.FdtNs;

        private static XmlElement Element(XmlDocument doc, XmlNode parent, string tag, DTMFunctionElement f)
        {
            var e = (XmlElement)parent.AppendChild(doc.CreateElement(tag, Ns));
            e.SetAttribute("label", f.Name);
            e.SetAttribute("name", FdtNsName, f.Name);
            e.SetAttribute("functionId", f.FunctionID.ToString());
            var status = (XmlElement)e.AppendChild(doc.CreateElement("Status", Ns));
            status.SetAttribute("enabled", "true");
            return e;
        }

        public string FDTXml { get; private set; }
    }
}

namespace OEMFDTContainer.Runtime
{
    using System.Xml;

    /// <summary>Parses FDT XML documents; the XDR schemas of the real container are not checked here.</summary>
    public class FDTValidator
    {
        public FDTValidator(string schemaPath, bool validate) { SchemaPath = schemaPath; }
        public string SchemaPath { get; private set; }

        public XmlDocument ValidateXmlDataDocument(string fdtXml, out XmlNamespaceManager nsMgr)
        {
            var doc = new XmlDocument();
            doc.LoadXml(fdtXml);
            nsMgr = new XmlNamespaceManager(doc.NameTable);
            return doc;
        }
    }
}
