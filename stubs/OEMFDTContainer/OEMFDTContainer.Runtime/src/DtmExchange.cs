// Stands in for the FDT container's device DTMs' data exchange with the program (OEMFDTContainer.Runtime): the import
// arguments 024 builds (ImportArg formatId ExcelData, PS2Import). The catalogue names each parameter's code and register
// address (DtmCatalog.xml). What the stand-in can't read keeps the DTM's defaults: 009's PC-soft text, a GDT package's
// binary configuration.
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using OEMFDTContainer.Runtime.Xml;

namespace OEMFDTContainer.Runtime
{
    internal static class DtmExchange
    {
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
        /// Address/LocalValue). Elements naming a parameter by id or name (a TeSys T document) are left to ApplyData.
        /// </summary>
        internal static void ApplyImportArg(DTMListItem item, XmlElement root)
        {
            if (root.Name != "ImportArg") return;
            var byCode = new Dictionary<string, string>();
            var byAddress = new Dictionary<string, string>();
            switch (root.GetAttribute("formatId"))
            {
                case "ExcelData":
                    foreach (var pair in ExcelPairs(root.SelectSingleNode("Data").InnerText)) Put(byCode, pair.Key, pair.Value);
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
                if (byCode.TryGetValue(CatalogAttribute(entry, p, "code"), out v) || byAddress.TryGetValue(CatalogAttribute(entry, p, "address"), out v))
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
            foreach (string row in Encoding.ASCII.GetString(payload, at + headerLength, dataLength).Split('$'))
            {
                int bar = row.IndexOf('|');
                if (bar > 0) yield return new KeyValuePair<string, string>(row.Substring(0, bar), row.Substring(bar + 1));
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
