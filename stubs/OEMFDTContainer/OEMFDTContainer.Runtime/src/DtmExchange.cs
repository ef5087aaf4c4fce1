// Stands in for the FDT container's device DTMs' data exchange with the program (OEMFDTContainer.Runtime): the import
// arguments 024 builds (ImportArg formatId ExcelData, PS2Import, GraphicalTerminal), the export in the format the frame's
// "ImportExportFormat" property names (a loader document, a GDT package; the frame is the one the DTM is given through
// ICetDtmCore.SetFrameCallback, CetProperties.cs), and the FDT documentation 025's printing and text/Excel exports read.
// The catalogue names each parameter's code and register address, a loader family's DeviceID and a GDT family's word
// (DtmCatalog.xml). What the stand-in can't read keeps the DTM's defaults: 009's PC-soft text, a GDT package's binary
// configuration (a package it wrote also holds its parameters' values, which it reads back).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using Ionic.Zip;
using OEMFDTContainer.Runtime.Xml;
using ZallanexElectric.Cet.FrameDtm;

namespace OEMFDTContainer.Runtime
{
    internal static class DtmExchange
    {
        private const string LoaderNamespace = "http://schemas.zallanex-electric.com/ML/configuration/1.0";
        private static readonly ConditionalWeakTable<DTMListItem, ICetFrame> frames = new ConditionalWeakTable<DTMListItem, ICetFrame>();

        /// <summary>Keeps the frame given to the DTM, whose properties its export reads.</summary>
        internal static void SetFrame(DTMListItem item, ICetFrame frame)
        {
            frames.Remove(item);
            if (frame != null) frames.Add(item, frame);
        }

        /// <summary>
        /// A minimal export in the format the frame's "ImportExportFormat" names, as the program's import reads it back:
        /// "Loader", a loader document (Configuration/Device with the catalogue's loader DeviceID, "0" for a DTM of no
        /// loader family, and a Parameter per parameter); "GraphicalTerminal", a GDT package (a zip whose Conf.pck holds
        /// PrdConfigPackCompat.cfg with the catalogue's family word at bytes 27-28, as 006 reads it). Null otherwise.
        /// </summary>
        internal static byte[] Export(DTMListItem item, ExportType exportType)
        {
            ICetFrame frame;
            string format;
            if (exportType != ExportType.Minimal || !frames.TryGetValue(item, out frame)
                || frame.GetProperty("ImportExportFormat", out format) != (int)CET_RESULT.S_OK) return null;
            if (format == "Loader") return LoaderDocument(item);
            if (format == "GraphicalTerminal") return GdtPackage(item);
            return null;
        }

        private static byte[] LoaderDocument(DTMListItem item)
        {
            var loader = (XmlElement)Entry(item).SelectSingleNode("Loader");
            var doc = new XmlDocument();
            var device = doc.AppendChild(doc.CreateElement("Configuration", LoaderNamespace)).AppendChild(doc.CreateElement("Device", LoaderNamespace));
            ((XmlElement)device).SetAttribute("DeviceID", loader == null ? "0" : loader.GetAttribute("deviceId"));
            foreach (var p in item.Parameters)
            {
                var e = (XmlElement)device.AppendChild(doc.CreateElement("Parameter", LoaderNamespace));
                e.SetAttribute("id", p.Id); e.SetAttribute("name", p.Name); e.SetAttribute("value", p.Value);
            }
            return Encoding.UTF8.GetBytes(doc.OuterXml);
        }

        private static byte[] GdtPackage(DTMListItem item)
        {
            var package = (XmlElement)Entry(item).SelectSingleNode("Package");
            byte[] compat = new byte[29];
            if (package != null) BitConverter.GetBytes(ushort.Parse(package.GetAttribute("compatibility"), NumberStyles.HexNumber)).CopyTo(compat, 27);
            // Conf.pck: per file the name's length, the name, the size (big-endian) and the data.
            var pck = new MemoryStream();
            byte[] name = Encoding.ASCII.GetBytes("/PrdConfigPackCompat.cfg");
            pck.WriteByte((byte)name.Length);
            pck.Write(name, 0, name.Length);
            pck.Write(new byte[] { 0, 0, 0, (byte)compat.Length }, 0, 4);
            pck.Write(compat, 0, compat.Length);
            var output = new MemoryStream();
            using (var zip = new ZipFile())
            {
                zip.AddEntry("Conf.pck", pck.ToArray());
                zip.AddEntry("Device.txt", item.DTMDeviceTypeInfo.Name + "\r\n" + item.Tag);
                zip.AddEntry("Parameters.txt", string.Join("\r\n", item.Parameters.Select(p => p.Name + "=" + p.Value)));
                zip.Save(output);
            }
            return output.ToArray();
        }

        /// <summary>
        /// The DTM's FDT documentation in the form 025's TextExporter and ExcelExporter read: under the FDT root,
        /// TopologyInfo rows (descriptor, value) and a ParameterTable (a TableHeader of ColumnHeaders, then one Parameter
        /// per parameter whose cells carry colId and value: code, name, value, default), which printing lays out as
        /// tables through the documentation style sheet (007's DTMDocumentationStyle.xsl).
        /// </summary>
        internal static string Documentation(DTMListItem item, string functionID)
        {
            var entry = Entry(item);
            var type = item.DTMDeviceTypeInfo;
            var doc = new XmlDocument();
            var fdt = (XmlElement)doc.AppendChild(doc.CreateElement("FDT"));
            fdt.SetAttribute("title", item.Tag ?? string.Empty);
            fdt.SetAttribute("functionId", functionID ?? string.Empty);
            foreach (var row in new[] { new[] { "Device type", type.Name }, new[] { "Device name", item.Tag ?? string.Empty }, new[] { "Vendor", type.Vendor }, new[] { "Version", type.Version } })
            {
                var info = (XmlElement)fdt.AppendChild(doc.CreateElement("TopologyInfo"));
                info.SetAttribute("descriptor", row[0]);
                info.SetAttribute("value", row[1]);
            }
            var table = (XmlElement)fdt.AppendChild(doc.CreateElement("ParameterTable"));
            table.SetAttribute("label", "Parameters");
            var header = table.AppendChild(doc.CreateElement("TableHeader"));
            string[] columns = { "Code", "LongLabel", "CurrentValue", "DefaultValue" }, labels = { "Code", "Name", "Value", "Default value" };
            for (int i = 0; i < columns.Length; i++)
            {
                var column = (XmlElement)header.AppendChild(doc.CreateElement("ColumnHeader"));
                column.SetAttribute("id", columns[i]);
                column.SetAttribute("label", labels[i]);
            }
            foreach (var p in item.Parameters)
            {
                var defaults = type.CatalogEntry.Parameters.FirstOrDefault(d => d.Id == p.Id);
                string code = CatalogAttribute(entry, p, "code");
                string[] cells = { code == string.Empty ? p.Id : code, p.Name, p.Value, defaults == null ? string.Empty : defaults.Value };
                var parameter = table.AppendChild(doc.CreateElement("Parameter"));
                for (int i = 0; i < cells.Length; i++)
                {
                    var cell = (XmlElement)parameter.AppendChild(doc.CreateElement("td"));
                    cell.SetAttribute("colId", columns[i]);
                    cell.SetAttribute("value", cells[i]);
                }
            }
            return doc.OuterXml;
        }

        /// <summary>The DTM's catalogue entry as XML (its Parameter, Loader and Package elements).</summary>
        private static XmlElement Entry(DTMListItem item)
        {
            var doc = new XmlDocument();
            doc.LoadXml(item.DTMDeviceTypeInfo.CatalogEntry.FDTXml);
            return doc.DocumentElement;
        }

        private static string CatalogAttribute(XmlElement entry, DTMParameter p, string name)
        {
            var e = (XmlElement)entry.SelectSingleNode("Parameter[@id='" + p.Id + "']");
            return e == null ? string.Empty : e.GetAttribute(name);
        }

        /// <summary>
        /// Sets the parameters an import argument names: ExcelData by code (024 ImportExcelAction's payload), PS2Import
        /// by code (decypher's Parameter Code/Value) or by register address (the TeSys U decoder's Register
        /// Address/LocalValue), GraphicalTerminal by name (the Parameters.txt of a GDT package this stand-in wrote, the
        /// package in Data as Base64; another package keeps the defaults). Elements naming a parameter by id or name (a
        /// TeSys T document) are left to ApplyData.
        /// </summary>
        internal static void ApplyImportArg(DTMListItem item, XmlElement root)
        {
            if (root.Name != "ImportArg") return;
            var byCode = new Dictionary<string, string>();
            var byAddress = new Dictionary<string, string>();
            var byName = new Dictionary<string, string>();
            switch (root.GetAttribute("formatId"))
            {
                case "ExcelData":
                    foreach (var pair in ExcelPairs(root.SelectSingleNode("Data").InnerText)) Put(byCode, pair.Key, pair.Value);
                    break;
                case "GraphicalTerminal":
                    using (var zip = ZipFile.Read(new MemoryStream(Convert.FromBase64String(root.SelectSingleNode("Data").InnerText.Trim()))))
                    {
                        if (!zip.ContainsEntry("Parameters.txt")) break;
                        using (var reader = new StreamReader(zip["Parameters.txt"].OpenReader()))
                            foreach (var pair in Pairs(reader.ReadToEnd().Split(new[] { "\r\n" }, StringSplitOptions.None), '=')) Put(byName, pair.Key, pair.Value);
                    }
                    break;
                case "PS2Import":
                    foreach (XmlElement e in root.SelectNodes("//Parameter[@Code]")) Put(byCode, e.GetAttribute("Code"), e.GetAttribute("Value"));
                    foreach (XmlElement e in root.SelectNodes("//Register[Address]"))
                        Put(byAddress, e["Address"].InnerText.Trim(), e["LocalValue"] == null ? null : e["LocalValue"].InnerText.Trim());
                    break;
            }
            var entry = Entry(item);
            foreach (var p in item.Parameters)
            {
                string v;
                if (byCode.TryGetValue(CatalogAttribute(entry, p, "code"), out v) || byAddress.TryGetValue(CatalogAttribute(entry, p, "address"), out v)
                    || byName.TryGetValue(p.Name, out v))
                    p.Value = v;
            }
        }

        private static void Put(Dictionary<string, string> values, string key, string value)
        {
            if (!string.IsNullOrEmpty(key) && value != null) values[key] = value;
        }

        /// <summary>
        /// The Code|Value pairs of an Excel payload (base64): the sheet tag, then the header's and the data's lengths
        /// each as a count of decimal digits and the digits, then the header (reference|version|slots), then the data
        /// (Code|Value pairs joined by '$').
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> ExcelPairs(string base64)
        {
            byte[] payload = Convert.FromBase64String(base64.Trim());
            int at = 1;
            int headerLength = CountedNumber(payload, ref at);
            int dataLength = CountedNumber(payload, ref at);
            return Pairs(Encoding.ASCII.GetString(payload, at + headerLength, dataLength).Split('$'), '|');
        }

        /// <summary>The rows that hold the separator after a key, each as its key and the rest.</summary>
        private static IEnumerable<KeyValuePair<string, string>> Pairs(IEnumerable<string> rows, char separator)
        {
            foreach (string row in rows)
            {
                int at = row.IndexOf(separator);
                if (at > 0) yield return new KeyValuePair<string, string>(row.Substring(0, at), row.Substring(at + 1));
            }
        }

        private static int CountedNumber(byte[] payload, ref int at)
        {
            int digits = payload[at++];
            int value = int.Parse(Encoding.ASCII.GetString(payload, at, digits));
            at += digits;
            return value;
        }
    }
}
