/*
 * Writes a plain-text or CSV report of a device configuration from an XML string, in one of two
 * layouts chosen by ExportToText. The STIE layout reads TopologyInfo and ParameterTable elements
 * into KeyValueObject, ParameterTable and Parameter objects, sizes each column with GetMaxLength,
 * and prints topology pairs followed by the parameter tables. The FDT layout collects
 * identification and version attributes into a sorted list. It then builds parallel per-variable
 * lists from dns:DocumentVariable elements and prints them row by row by shared index.
 * GetFixedLengthString pads or cuts every cell and quotes it in CSV mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace MelteRel.ApplicationBase.Common.Helpers
{
    /// <summary>
    /// An instance is bound at construction to one XML buffer and one output path. Calling
    /// ExportToText again rebuilds the same file from the same buffer.
    /// </summary>
    public class TextExporter
    {
        #region Constants

        private const string COLUMN_CODE = "Code";
        private const string COLUMN_LONGLABEL = "LongLabel";
        private const string COLUMN_CURRENTVALUE = "CurrentValue";
        private const string COLUMN_DEFAULTVALUE = "DefaultValue";
        private const string COLUMN_MINVALUE = "MinValue";
        private const string COLUMN_MAXVALUE = "MaxValue";
        private const string COLUMN_BYTEADDR = "MbAddr";

        private const string HEADER_GROUP = "group";

        private const string HEADING_IDENTIFICATION = "Identification :";
        private const string ATTRIB_DESCRIPTOR = "descriptor";

        private const string ATTRIB_VALUE = "value";
        private const string ATTRIB_ID = "id";
        private const string ATTRIB_LABEL = "label";
        private const string ATTRIB_COLID = "colId";
        private const string ATTRIB_NAME = "name";
        private const string ATTRIB_NUMBER = "number";

        /// <summary>
        /// The range helpers compare this against a child's Name. It matches only when the document
        /// writes this exact fdt prefix, whatever namespace URI the prefix is bound to.
        /// </summary>
        private const string XMLNODE_FDT_NUMBERDATA = "fdt:NumberData";
        /// <summary>
        /// This is compared with the literal attribute Name, both when reading a variable's name
        /// and when reading a parent group's name. Attributes are therefore matched by prefix text,
        /// not by namespace.
        /// </summary>
        private const string XMLNODE_FDT_NAME = "fdt:name";

        /// <summary>
        /// These labels also set the minimum column widths. GetLowerRangeList, GetUpperRangeList
        /// and GetUnitList start their maximum at the label length, so those columns are never
        /// narrower than their headings.
        /// </summary>
        private const string LABEL_MAXVALUE = "Max Value";
        private const string LABEL_MINVALUE = "Min Value";
        private const string LABEL_UNIT = "Unit";
        #endregion

        #region - Member variables

        /// <summary>
        /// These fields are set once by the constructor. isCSVFormat also changes
        /// GetFixedLengthString, which wraps every padded cell in double quotes.
        /// </summary>
        private string projectFile;
        private bool isSTIEDevice = false;
        private bool isCSVFormat = false;
        private readonly string outFilename = String.Empty;
        private readonly string xmlBuffer = String.Empty;

        #endregion

        #region - Properties

        #endregion

        #region - Constructors

        /// <summary>
        /// The constructor only stores its arguments. The buffer is not parsed and the file is not
        /// opened until ExportToText, so malformed XML or an unwritable path only surfaces there.
        /// </summary>
        public TextExporter(string xmlBuffer, string outFilename, string projectFile,
                            bool isSTIEDevice, bool isCSVFormat)
        {
            this.xmlBuffer = xmlBuffer;
            this.outFilename = outFilename;
            this.projectFile = projectFile;
            this.isSTIEDevice = isSTIEDevice;
            this.isCSVFormat = isCSVFormat;
        }

        #endregion

        #region - Public methods

        /// <summary>
        /// Exports the configuration to text file.
        /// </summary>
        public void ExportToText()
        {
            // isSTIEDevice picks the report layout. True prints TopologyInfo and ParameterTable
            // content; false prints FDT documentation built from DocumentVariable elements.
            if (isSTIEDevice)
            {
                ExportToSTIESpecificText();
            }
            else
            {
                ExportToFDTSpecificText();
            }
        }

        #endregion

        #region - Private methods

        /// <summary>
        /// Creates the text report file.
        /// </summary>
        private void ExportToSTIESpecificText()
        {
            // In text mode the separator is empty, so cells are separated only by their padding.
            // "------" is the minimum rule width and is stretched further down.
            string separator = String.Empty;
            string lineSeparator = "------";
            // The existing file is deleted first because FileMode.CreateNew throws if the file
            // exists. Each export replaces the earlier report instead of appending to it.
            if (File.Exists(outFilename))
            {
                File.Delete(outFilename);
            }
            FileStream fileStream = File.Open(outFilename, FileMode.CreateNew, FileAccess.Write);
            // Encoding.UTF8 writes a byte order mark at the start of the file.
            StreamWriter writer = new StreamWriter(fileStream, Encoding.UTF8);

            // The finally block closes the writer and the stream even when parsing or a lookup
            // throws. In that case a partly written file is left behind.
            try
            {
                XmlDocument xDoc = new XmlDocument();
                // With a null resolver, LoadXml does not fetch external DTDs or entities
                // referenced by the buffer.
                xDoc.XmlResolver = null;
                xDoc.LoadXml(xmlBuffer);

                XmlNamespaceManager nsmgr = new XmlNamespaceManager(xDoc.NameTable);
                nsmgr.AddNamespace("dns", "x-schema:DTMDocumentationSchema.xml");
                nsmgr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
                nsmgr.AddNamespace("dtmi", "x-schema:DTMInformationSchema.xml");
                nsmgr.AddNamespace("xsl", "http://www.w3.org/TR/WD-xsl");

                int topologyInfoMaxLength = 0;
                // topologyInfoMaxLength comes back as the longest descriptor, or 0 when there are
                // none. It becomes the width of the key column in the topology section.
                List<KeyValueObject<string, string>> topologyInfo = GetTopologyTable(xDoc, out topologyInfoMaxLength);
                List<ParameterTable> parameterTables = GetParameterTable(xDoc);

                int defaultLength = 0;
                // defaultLength is the width of a full parameter row: each column's longest text
                // plus two padding spaces, summed. For example, column widths of 4 and 10 give 6 +
                // 12 = 18.
                Dictionary<string, int> maxValueLength = GetMaxLength(parameterTables);
                foreach (var pair in maxValueLength)
                {
                    defaultLength += pair.Value + 2;
                }

                // The rule covers whichever is wider, the topology key column or a full parameter
                // row. For example, max(12, 18) gives a rule of 18 dashes.
                int maxLength = Math.Max(topologyInfoMaxLength, defaultLength);

                // In CSV mode the dash rules are emptied, so they come out as blank lines, and a
                // comma follows each cell. In text mode the rule is only padded when it is shorter
                // than maxLength.
                if (isCSVFormat)
                {// Comma required in case of CSV format
                    separator = ",";
                    lineSeparator = String.Empty;
                }
                else if (lineSeparator.Length < maxLength)
                { // Readjust
                    lineSeparator = lineSeparator.PadRight(maxLength, '-');
                }

                writer.WriteLine();
                writer.WriteLine(Properties.Resources.Print_Configuration_ + separator);
                writer.WriteLine(lineSeparator);
                writer.WriteLine();
                // An empty topology list still writes a placeholder line, so the section is never
                // blank.
                if (topologyInfo.Count == 0)
                {
                    writer.WriteLine("No topology information!");
                }
                else
                {
                    foreach (var pair in topologyInfo)
                    {
                        // In CSV the quoted, padded key is followed by a comma and the raw,
                        // unquoted value. In text mode " = " goes between them.
                        if (isCSVFormat)
                        {
                            writer.WriteLine(GetFixedLengthString(pair.Key, topologyInfoMaxLength) + separator + pair.Value);
                        }
                        else
                        {
                            writer.WriteLine(GetFixedLengthString(pair.Key, topologyInfoMaxLength) + " = " + pair.Value);
                        }
                    }
                }
                writer.WriteLine(lineSeparator);
                writer.WriteLine();

                if (parameterTables != null && parameterTables.Count > 0)
                {
                    writer.WriteLine(Properties.Resources.Print_Parameter_List + separator);
                    writer.WriteLine(lineSeparator);

                    // Both lists are shared across all tables. A table label or a group name that
                    // repeats, even in a later table, gets its heading only the first time. The
                    // column header row is still written for every table.
                    List<string> writtenTablesList = new List<string>();
                    List<string> writtenGroups = new List<string>();
                    foreach (ParameterTable paramTbl in parameterTables)
                    {
                        if (!writtenTablesList.Contains(paramTbl.Name))
                        {
                            writer.WriteLine(" > " + paramTbl.Name);
                            writer.WriteLine(lineSeparator);
                            writtenTablesList.Add(paramTbl.Name);
                        }
                        // Columns with null or empty header text are left out of the header row.
                        // They are recorded here so the same column ids are skipped in every
                        // parameter row of this table.
                        List<string> emptyHeaders = new List<string>();
                        foreach (KeyValuePair<string, string> pair in paramTbl.Columns)
                        {
                            if (!String.IsNullOrEmpty(pair.Value))
                            {
                                // Each header cell is as wide as the column's longest text plus
                                // two, using the width GetMaxLength computed for that column id
                                // across all tables.
                                writer.Write(GetFixedLengthString(pair.Value, maxValueLength[pair.Key] + 2) + separator);
                            }
                            else if (!emptyHeaders.Contains(pair.Key))
                            {
                                emptyHeaders.Add(pair.Key);
                            }
                        }
                        writer.WriteLine();
                        writer.WriteLine(lineSeparator);
                        foreach (Parameter parameter in paramTbl.Parameters)
                        {
                            // Only parameters that sit directly in a NestedTable carry a Group.
                            // Others have a null Group and get no group heading.
                            if (!writtenGroups.Contains(parameter.Group) && !String.IsNullOrEmpty(parameter.Group))
                            {
                                writer.WriteLine(" > " + parameter.Group);
                                writer.WriteLine();
                                writtenGroups.Add(parameter.Group);
                            }
                            StringBuilder paramValues = new StringBuilder();
                            // Cells are written by walking the parameter's attribute dictionary,
                            // while the header row walks the table's column dictionary. The two
                            // rows line up only when both give their column ids in the same
                            // sequence. Every colId used by a parameter must also be a column id
                            // of some table, or the maxValueLength lookup throws
                            // KeyNotFoundException.
                            foreach (var pair in parameter.Attributes)
                            {
                                if (!emptyHeaders.Contains(pair.Key))
                                {
                                    paramValues.Append(GetFixedLengthString(pair.Value, maxValueLength[pair.Key] + 2) + separator);
                                }
                            }
                            writer.WriteLine(paramValues.ToString());
                            writer.WriteLine();
                        }
                        writer.WriteLine(lineSeparator);
                    }
                }

                writer.WriteLine();
                // The footer labels come from resources. The timestamp uses the current culture's
                // default date and time format.
                writer.WriteLine(Properties.Resources.Text_TextExport_ProjectFile + separator + projectFile);
                writer.WriteLine(Properties.Resources.Text_TextExport_GeneratedOn + separator + DateTime.Now.ToString());
                writer.WriteLine();
                writer.WriteLine(lineSeparator);
                writer.WriteLine();
            }
            finally
            {
                writer.Close();
                fileStream.Close();
            }
        }

        /// <summary>
        /// Builds the FDT documentation report: a banner and identification heading per dns:FDT
        /// node, then five version lines, then one row per dns:DocumentVariable. Each column of
        /// that table is sized to its longest entry.
        /// </summary>
        private void ExportToFDTSpecificText()
        {
            string separator = string.Empty;
            // This rule has a fixed width. Unlike the STIE layout, it does not grow with the
            // column widths computed later.
            string lineSeparator = "--------------------------------------------------------------------------------------------------------";
            if (File.Exists(outFilename))
            {
                File.Delete(outFilename);
            }
            FileStream fileStream = File.Open(outFilename, FileMode.CreateNew, FileAccess.Write);
            StreamWriter writer = new StreamWriter(fileStream, Encoding.UTF8);

            // As in the STIE layout, CSV mode empties the rule and puts commas between cells.
            if (isCSVFormat)
            {// Comma required in case of CSV format
                separator = ",";
                lineSeparator = string.Empty;
            }

            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            xDoc.LoadXml(xmlBuffer);

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(xDoc.NameTable);
            nsmgr.AddNamespace("dns", "x-schema:DTMDocumentationSchema.xml");
            nsmgr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
            nsmgr.AddNamespace("dtmi", "x-schema:DTMInformationSchema.xml");
            nsmgr.AddNamespace("xsl", "http://www.w3.org/TR/WD-xsl");

            // The dns prefix must match the document's namespace URI exactly for FDT nodes to be
            // found. With no match the banner and identification heading are skipped, but the
            // version lines are still written.
            XmlNodeList fdtTable = xDoc.SelectNodes("//dns:FDT", nsmgr);
            // The SortedList keys are display labels. Add throws ArgumentException if a label is
            // added twice, so a second dns:FDT node, or a second VersionInformation with the same
            // attributes, stops the export at that point.
            SortedList fdtInfo = new SortedList();
            // fdtInfoLength tracks the longest label collected, not the longest value. After two
            // is added it becomes the width of the label column.
            int fdtInfoLength = 0;
            const String TITLE = "Title";
            if (fdtTable != null)
            {
                // For each FDT node the banner and Identification heading are written at once. Its
                // attribute values are only collected into fdtInfo at this stage.
                foreach (XmlNode fdtNode in fdtTable)
                {
                    writer.WriteLine();
                    writer.WriteLine(lineSeparator);
                    writer.WriteLine("FDT Device Documentation" + separator);
                    writer.WriteLine(lineSeparator);
                    writer.WriteLine(HEADING_IDENTIFICATION + separator);
                    writer.WriteLine();
                    const String MANUFACTURER = "Manufacturer";
                    const String DEVICETYPE = "Device Type";
                    const String DESCRIPTOR = "Descriptor";
                    const String DTMTYPE = "Device Type Information";
                    const String DATE = "Date";
                    const String CLASSIFICATION = "Classification";
                    // Only the seven attribute names in the switch are collected; any other
                    // attribute is ignored. Each case widens fdtInfoLength to at least its label's
                    // length. For example, a dtmi:deviceTypeInformation attribute raises it to 23.
                    foreach (XmlAttribute fdtNodeAttribute in fdtNode.Attributes)
                    {
                        switch (fdtNodeAttribute.Name)
                        {
                            case "title":
                                {
                                    fdtInfo.Add(TITLE, fdtNodeAttribute.Value);
                                    if (fdtInfoLength < TITLE.Length)
                                    {
                                        fdtInfoLength = TITLE.Length;
                                    }
                                    break;
                                }
                            case "fdt:manufacturerId":
                                {
                                    fdtInfo.Add(MANUFACTURER, fdtNodeAttribute.Value);
                                    if (fdtInfoLength < MANUFACTURER.Length)
                                    {
                                        fdtInfoLength = MANUFACTURER.Length;
                                    }

                                    break;
                                }
                            case "fdt:deviceTypeId":
                                {
                                    fdtInfo.Add(DEVICETYPE, fdtNodeAttribute.Value);
                                    if (fdtInfoLength < DEVICETYPE.Length)
                                    {
                                        fdtInfoLength = DEVICETYPE.Length;
                                    }

                                    break;
                                }
                            case "fdt:descriptor":
                                {
                                    fdtInfo.Add(DESCRIPTOR, fdtNodeAttribute.Value);
                                    if (fdtInfoLength < DESCRIPTOR.Length)
                                    {
                                        fdtInfoLength = DESCRIPTOR.Length;
                                    }

                                    break;
                                }
                            case "dtmi:deviceTypeInformation":
                                {
                                    fdtInfo.Add(DTMTYPE, fdtNodeAttribute.Value);
                                    if (fdtInfoLength < DTMTYPE.Length)
                                    {
                                        fdtInfoLength = DTMTYPE.Length;
                                    }
                                    break;
                                }
                            case "fdt:date":
                                {
                                    fdtInfo.Add(DATE, fdtNodeAttribute.Value);
                                    if (fdtInfoLength < DATE.Length)
                                    {
                                        fdtInfoLength = DATE.Length;
                                    }
                                    break;
                                }
                            case "fdt:classificationId":
                                {
                                    fdtInfo.Add(CLASSIFICATION, fdtNodeAttribute.Value);
                                    if (fdtInfoLength < CLASSIFICATION.Length)
                                    {
                                        fdtInfoLength = CLASSIFICATION.Length;
                                    }

                                    break;
                                }
                        }
                    }
                }
            }

            // A second namespace manager with only the fdt prefix is enough for the
            // VersionInformation query below.
            XmlNamespaceManager nsManager = new XmlNamespaceManager(xDoc.NameTable);
            nsManager.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
            if (xDoc.DocumentElement != null)
            {
                // The leading // searches the whole document, so VersionInformation elements at
                // any depth are read.
                XmlNodeList versionInfo = xDoc.DocumentElement.SelectNodes("//fdt:VersionInformation", nsManager);
                if (versionInfo != null)
                {
                    const String VENDOR = "Vendor";
                    const String VERSION = "Version";
                    const String NAME = "Version's Version";
                    const String DATE = "Version's Date";
                    const String DESCRIPTOR = "Version's Descriptor";
                    foreach (var obj in versionInfo)
                    {
                        XmlNode node = (XmlNode)obj;
                        foreach (XmlAttribute versionAttribute in node.Attributes)
                        {
                            switch (versionAttribute.Name)
                            {
                                case "vendor":
                                    {
                                        fdtInfo.Add(VENDOR, versionAttribute.Value);
                                        if (fdtInfoLength < VENDOR.Length)
                                        {
                                            fdtInfoLength = VENDOR.Length;
                                        }

                                        break;
                                    }
                                case "version":
                                    {
                                        fdtInfo.Add(VERSION, versionAttribute.Value);
                                        if (fdtInfoLength < VERSION.Length)
                                        {
                                            fdtInfoLength = VERSION.Length;
                                        }

                                        break;
                                    }
                                // For name, date and descriptor, the width check uses the label
                                // printed for the value below ("DTM Name", "Date", "DTM
                                // Descriptor"), not the key the value is stored under.
                                case "name":
                                    {
                                        fdtInfo.Add(NAME, versionAttribute.Value);
                                        if (fdtInfoLength < "DTM Name".Length)
                                        {
                                            fdtInfoLength = "DTM Name".Length;
                                        }

                                        break;
                                    }
                                case "date":
                                    {
                                        fdtInfo.Add(DATE, versionAttribute.Value);
                                        if (fdtInfoLength < "Date".Length)
                                        {
                                            fdtInfoLength = "Date".Length;
                                        }
                                        break;
                                    }
                                case "descriptor":
                                    {
                                        fdtInfo.Add(DESCRIPTOR, versionAttribute.Value);
                                        if (fdtInfoLength < "DTM Descriptor".Length)
                                        {
                                            fdtInfoLength = "DTM Descriptor".Length;
                                        }
                                        break;
                                    }
                            }
                        }
                    }
                }
            }

            // Two extra spaces follow each label. For example, if the longest label was
            // "Descriptor" (10 characters), labels are padded to 12.
            fdtInfoLength += 2;
            // In CSV mode a comma with surrounding spaces separates label and value.
            // GetFixedLengthString quotes the label but not the value.
            string formatterString = " = ";
            if (isCSVFormat)
            {
                formatterString = " , ";
            }

            // The non-generic SortedList indexer returns null for a missing key, so an absent
            // version attribute prints an empty value instead of throwing. Only these five keys
            // are printed here.
            writer.WriteLine(GetFixedLengthString("Vendor", fdtInfoLength) + formatterString + fdtInfo["Vendor"]);
            writer.WriteLine(GetFixedLengthString("DTM Name", fdtInfoLength) + formatterString + fdtInfo["Version's Version"]);
            writer.WriteLine(GetFixedLengthString("Version", fdtInfoLength) + formatterString + fdtInfo["Version"]);
            writer.WriteLine(GetFixedLengthString("Date", fdtInfoLength) + formatterString + fdtInfo["Version's Date"]);
            writer.WriteLine(GetFixedLengthString("DTM Descriptor", fdtInfoLength) + formatterString + fdtInfo["Version's Descriptor"]);

            writer.WriteLine(lineSeparator);
            writer.WriteLine();

            // Each DocumentVariable adds one entry to each of the four lists, empty when the
            // attribute is missing. Index i therefore refers to the same variable in all of them.
            XmlNodeList xmlNodes = xDoc.SelectNodes("//dns:DocumentVariable", nsmgr);
            List<string> nameList = new List<string>();
            List<string> displayList = new List<string>();
            List<string> descriptorList = new List<string>();
            List<string> stateFlagList = new List<string>();
            // The four attribute widths start at zero. unitLength and the two range widths are set
            // by the helper calls further down.
            int nameLength = 0, valueLength = 0, descrLength = 0, stateFlagLength = 0, unitLength, lowerRangeLength, upperRangeLength;
            if (xmlNodes != null)
            {
                foreach (XmlNode parentNode in xmlNodes)
                {
                    string nameAttr = string.Empty;
                    string displayAttr = string.Empty;
                    string descriptorAttr = string.Empty;
                    string stateFlagAttr = string.Empty;
                    foreach (XmlAttribute returnAttr in parentNode.Attributes)
                    {
                        switch (returnAttr.Name)
                        {
                            // Attribute names are compared as literal prefixed strings, so these
                            // values are found only when the document uses the fdt prefix on them.
                            case XMLNODE_FDT_NAME:
                                {
                                    nameAttr = returnAttr.Value;
                                    if (nameLength < nameAttr.Length)
                                    {
                                        nameLength = nameAttr.Length;
                                    }
                                    break;
                                }
                            case "fdt:display":
                                {
                                    displayAttr = returnAttr.Value;
                                    if (valueLength < displayAttr.Length)
                                    {
                                        valueLength = displayAttr.Length;
                                    }

                                    break;
                                }
                            case "fdt:descriptor":
                                {
                                    descriptorAttr = returnAttr.Value;
                                    if (descrLength < descriptorAttr.Length)
                                    {
                                        descrLength = descriptorAttr.Length;
                                    }
                                    break;
                                }
                            case "fdt:statusFlag":
                                {
                                    stateFlagAttr = returnAttr.Value;
                                    if (stateFlagLength < stateFlagAttr.Length)
                                    {
                                        stateFlagLength = stateFlagAttr.Length;
                                    }
                                    break;
                                }
                        }
                    }
                    nameList.Add(nameAttr);
                    descriptorList.Add(descriptorAttr);
                    displayList.Add(displayAttr);
                    stateFlagList.Add(stateFlagAttr);
                }
            }

            // The range and group lists hold one entry per variable, in document order. The unit
            // list lines up with nameList only if every variable has exactly one unit entry.
            List<string> unitList = GetUnitList(xDoc, nsmgr, out unitLength);
            List<string> lowerRangeList = GetLowerRangeList(xDoc, nsmgr, out lowerRangeLength);
            List<string> upperRangeList = GetUpperRangeList(xDoc, nsmgr, out upperRangeLength);
            List<string> parameterGroups = GetParameterGroup(xDoc, nsmgr);

            // Each width is its heading's length plus two when every value is shorter than the
            // heading, otherwise its longest value plus two. For example, names of at most 3
            // characters give 4 + 2 = 6, and names up to 9 characters give 11.
            if (nameLength < "Name".Length)
            {
                nameLength = "Name".Length + 2;
            }
            else
            {
                nameLength += 2;
            }

            if (descrLength < "Descriptor".Length)
            {
                descrLength = "Descriptor".Length + 2;
            }
            else
            {
                descrLength += 2;
            }

            if (valueLength < "Value".Length)
            {
                valueLength = "Value".Length + 2;
            }
            else
            {
                valueLength += 2;
            }

            if (stateFlagLength < "State".Length)
            {
                stateFlagLength = "State".Length + 2;
            }
            else
            {
                stateFlagLength += 2;
            }


            writer.WriteLine();
            writer.WriteLine(Properties.Resources.Print_Parameter_List + separator);
            writer.WriteLine(lineSeparator);
            // The range columns add two to the widths returned by the helpers. The unit column
            // uses its width as returned, which already starts at the length of "Unit".
            writer.WriteLine(GetFixedLengthString("Name", nameLength) + separator +
                 GetFixedLengthString("Descriptor", descrLength) + separator +
                 GetFixedLengthString("Value", valueLength) + separator +
                 GetFixedLengthString(LABEL_MINVALUE, lowerRangeLength + 2) + separator +
                 GetFixedLengthString(LABEL_MAXVALUE, upperRangeLength + 2) + separator +
                 GetFixedLengthString(LABEL_UNIT, unitLength) + separator);
            writer.WriteLine(lineSeparator);
            // nameList drives the rows. The group, descriptor, value, range and unit lists are all
            // read at the same index i.
            for (int i = 0; i < nameList.Count; i++)
            {
                // Indexing the unit list with i throws ArgumentOutOfRangeException if it is
                // shorter than nameList.
                if (!string.IsNullOrEmpty(parameterGroups[i]))
                {
                    // A heading is written only where GetParameterGroup left a name, which happens
                    // before the first variable of each distinct parent group.
                    writer.WriteLine();
                    writer.WriteLine("> " + parameterGroups[i] + separator);
                    writer.WriteLine();
                }
                writer.WriteLine(GetFixedLengthString(nameList[i], nameLength) + separator +
                                 GetFixedLengthString(descriptorList[i], descrLength) + separator +
                                 GetFixedLengthString(displayList[i], valueLength) + separator +
                                 GetFixedLengthString(lowerRangeList[i], lowerRangeLength + 2) + separator +
                                 GetFixedLengthString(upperRangeList[i], upperRangeLength + 2) + separator +
                                 GetFixedLengthString(unitList[i], unitLength) + separator);
            }

            writer.WriteLine();
            // These footer labels are literal text, unlike the resource strings used in the STIE
            // layout.
            writer.WriteLine("Project File  :" + separator + projectFile);
            writer.WriteLine("Date Time     :" + separator + DateTime.Now.ToString());
            writer.WriteLine(lineSeparator);
            writer.Close();
            fileStream.Close();
        }

        /// <summary>
        /// Returns the fixed length string based on the input and maximum length.
        /// </summary>
        /// <param name="input">The input string.</param>
        /// <param name="length">The max allowed lenght.</param>
        /// <returns>The value according to the maximum allowed length.</returns>
        private string GetFixedLengthString(string input, int length)
        {
            string returnValue;
            // Null or empty input gives all spaces, longer input is cut, and shorter input is
            // padded on the right. For example, ("Vendor", 8) gives "Vendor  " and
            // ("Manufacturer", 8) gives "Manufact".
            if (String.IsNullOrEmpty(input))
            {
                returnValue = new String(' ', length);
            }
            else if (input.Length > length)
            {
                returnValue = input.Substring(0, length);
            }
            else
            {
                returnValue = input.PadRight(length);
            }

            // Quoting is applied after padding, so in CSV mode each cell is length + 2 characters
            // and the padding spaces sit inside the quotes.
            if (isCSVFormat)
            { // Inverted values required in CSV format
                returnValue = "\"" + returnValue + "\"";
            }
            return returnValue;
        }

        /// <summary>
        /// Each TopologyInfo element must carry descriptor and value attributes. For a missing one
        /// the attribute indexer returns null and reading .Value throws NullReferenceException.
        /// maxLength is the longest descriptor, or 0 when no element matches.
        /// </summary>
        private static List<KeyValueObject<String, String>> GetTopologyTable(XmlDocument xmlDoc, out int maxLength)
        {
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlDoc.NameTable);
            List<KeyValueObject<String, String>> returnValue = new List<KeyValueObject<String, String>>();
            nsmgr.AddNamespace("tbl", "");
            XmlNodeList nodes = xmlDoc.SelectNodes("//tbl:TopologyInfo", nsmgr);
            maxLength = 0;
            if (nodes != null)
            {
                foreach (XmlNode node in nodes)
                {
                    if (node.Attributes != null)
                    {
                        maxLength = Math.Max(node.Attributes[ATTRIB_DESCRIPTOR].Value.Length, maxLength);
                        returnValue.Add(new KeyValueObject<string, string>(node.Attributes[ATTRIB_DESCRIPTOR].Value,
                                                            node.Attributes[ATTRIB_VALUE].Value));
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Gets the maximum value length for each of the column.
        /// </summary>
        /// <param name="parameterTables">The parameter tables.</param>
        private Dictionary<string, int> GetMaxLength(List<ParameterTable> parameterTables)
        {
            // Returns one width per column id: the longest of the header text and every parameter
            // value for that id, across all tables. For example, header "Code" with values "P1"
            // and "P100" gives 4. A column with a null header still gets an entry, starting at 0.
            Dictionary<string, int> lengthPairs = new Dictionary<string, int>();
            // colIds grows across tables, so parameters in later tables are also measured for
            // column ids first seen in earlier tables.
            List<string> colIds = new List<string>();
            foreach (ParameterTable currentTable in parameterTables)
            {
                foreach (KeyValuePair<string, string> headerRow in currentTable.Columns)
                {
                    if (!lengthPairs.ContainsKey(headerRow.Key))
                    {
                        lengthPairs.Add(headerRow.Key, 0);
                    }
                    if (headerRow.Value != null)
                    {
                        lengthPairs[headerRow.Key] = Math.Max(headerRow.Value.Length, lengthPairs[headerRow.Key]);
                    }
                    if (!colIds.Contains(headerRow.Key))
                    {
                        // we have to use same sequense for values, so store IDs also
                        colIds.Add(headerRow.Key);
                    }
                }

                foreach (Parameter parameter in currentTable.Parameters)
                {
                    foreach (string id in colIds)
                    {
                        // Ids missing from a parameter, and null values, are skipped. The width
                        // then stays at the value it already had.
                        if (parameter.Attributes.ContainsKey(id) && parameter.Attributes[id] != null &&
                            lengthPairs.ContainsKey(id))
                        {
                            lengthPairs[id] = Math.Max(parameter.Attributes[id].Length, lengthPairs[id]);
                        }
                    }
                }
            }

            return lengthPairs;
        }

        /// <summary>
        /// Collects the name attribute of every fdt:EnumeratorEntry in the whole document, in
        /// document order, rather than one per variable. textLength is the longest such name or the
        /// length of "Unit", whichever is larger.
        /// </summary>
        private static List<string> GetUnitList(System.Xml.XmlNode xmlDoc, System.Xml.XmlNamespaceManager xmlMngr, out int textLength)
        {
            List<string> returnValue = new List<string>();
            XmlNodeList returnSelectNodes = xmlDoc.SelectNodes("//fdt:EnumeratorEntry", xmlMngr);
            int maxLength = LABEL_UNIT.Length;

            if (returnSelectNodes != null)
            {
                foreach (var obj in returnSelectNodes)
                {
                    XmlNode entryNode = (XmlNode)obj;
                    foreach (XmlAttribute attr in entryNode.Attributes)
                    {
                        if (attr.Name.Equals(ATTRIB_NAME))
                        {
                            maxLength = Math.Max(maxLength, attr.Value.Length);
                            returnValue.Add(attr.Value);
                        }
                    }
                }

            }
            textLength = maxLength;
            return returnValue;
        }

        /// <summary>
        /// Adds exactly one string per DocumentVariable, in the same document order as the main
        /// loop, so the list lines up with nameList. textLength starts at the length of "Min
        /// Value".
        /// </summary>
        private static List<string> GetLowerRangeList(System.Xml.XmlNode xmlDoc, System.Xml.XmlNamespaceManager xmlMngr, out int textLength)
        {
            List<string> returnValue = new List<string>();
            XmlNodeList returnSelectNodes = xmlDoc.SelectNodes("//dns:DocumentVariable", xmlMngr);
            int maxLength = LABEL_MINVALUE.Length;

            if (returnSelectNodes != null)
            {
                foreach (XmlNode variableNode in returnSelectNodes)
                {
                    string rangeValue = string.Empty;
                    // SelectSingleNode returns the first fdt:LowerRange descendant of this
                    // variable; any later ones are ignored.
                    XmlNode rangeNode = variableNode.SelectSingleNode(".//fdt:LowerRange", xmlMngr);
                    // Each variable adds one entry. It stays empty unless a NumberData child
                    // with a number attribute is found.
                    if (rangeNode != null && rangeNode.HasChildNodes)
                    {
                        foreach (XmlNode childNode in rangeNode.ChildNodes)
                        {
                            if (childNode.Name.Equals(XMLNODE_FDT_NUMBERDATA))
                            {
                                // If several NumberData children carry a number attribute, the
                                // last one becomes the value, but every one of them can widen
                                // textLength.
                                foreach (XmlAttribute attr in childNode.Attributes)
                                {
                                    if (attr.Name.Equals(ATTRIB_NUMBER))
                                    {
                                        maxLength = Math.Max(maxLength, attr.Value.Length);
                                        rangeValue = attr.Value;
                                    }
                                }
                            }
                        }
                    }
                    returnValue.Add(rangeValue);
                }

            }
            textLength = maxLength;
            return returnValue;
        }

        /// <summary>
        /// Mirrors GetLowerRangeList for fdt:UpperRange: one entry per variable, empty when no
        /// number is found, with the width starting at the length of "Max Value".
        /// </summary>
        private static List<string> GetUpperRangeList(System.Xml.XmlNode xmlDoc, System.Xml.XmlNamespaceManager xmlMngr, out int textLength)
        {
            List<string> returnValue = new List<string>();
            XmlNodeList returnSelectNodes = xmlDoc.SelectNodes("//dns:DocumentVariable", xmlMngr);
            int maxLength = LABEL_MAXVALUE.Length;

            if (returnSelectNodes != null)
            {
                foreach (XmlNode variableNode in returnSelectNodes)
                {
                    string rangeValue = string.Empty;
                    XmlNode rangeNode = variableNode.SelectSingleNode(".//fdt:UpperRange", xmlMngr);
                    if (rangeNode != null && rangeNode.HasChildNodes)
                    {
                        foreach (XmlNode childNode in rangeNode.ChildNodes)
                        {
                            if (childNode.Name.Equals(XMLNODE_FDT_NUMBERDATA))
                            {
                                foreach (XmlAttribute attr in childNode.Attributes)
                                {
                                    if (attr.Name.Equals(ATTRIB_NUMBER))
                                    {
                                        maxLength = Math.Max(maxLength, attr.Value.Length);
                                        rangeValue = attr.Value;
                                    }
                                }
                            }
                        }
                    }
                    returnValue.Add(rangeValue);
                }

            }
            textLength = maxLength;
            return returnValue;
        }

        /// <summary>
        /// Produces one entry per DocumentVariable: the fdt:name of its parent element the first
        /// time that name is seen, otherwise null. For example, parents named A, A, B, A give ["A",
        /// null, "B", null], so each group heading is printed only once, before its first variable.
        /// </summary>
        private static List<string> GetParameterGroup(System.Xml.XmlNode xmlDoc, System.Xml.XmlNamespaceManager xmlMngr)
        {
            List<string> returnValue = new List<string>();
            XmlNodeList returnSelectNodes = xmlDoc.SelectNodes("//dns:DocumentVariable", xmlMngr);

            if (returnSelectNodes != null)
            {
                foreach (var obj in returnSelectNodes)
                {
                    XmlNode node = (XmlNode)obj;
                    // The count taken before the attribute loop ensures an entry is added even
                    // when the parent has no fdt:name attribute. This keeps the indexes aligned
                    // with nameList.
                    int countBefore = returnValue.Count;
                    foreach (XmlAttribute nameAttr in node.ParentNode.Attributes)
                    {
                        if (nameAttr.Name.Equals(XMLNODE_FDT_NAME))
                        {
                            if (returnValue.Contains(nameAttr.Value))
                            {
                                returnValue.Add(null);
                            }
                            else
                            {
                                returnValue.Add(nameAttr.Value);
                            }
                        }
                    }
                    if (returnValue.Count == countBefore)
                    {
                        returnValue.Add(null);
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Element names are unprefixed, so only ParameterTable, TableHeader, ColumnHeader and
        /// Parameter elements outside any namespace are found. A table is kept only if it has
        /// exactly one TableHeader descendant; otherwise it is dropped together with its
        /// parameters.
        /// </summary>
        private List<ParameterTable> GetParameterTable(XmlDocument xDoc)
        {
            List<ParameterTable> returnValue = new List<ParameterTable>();
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(xDoc.NameTable);
            nsmgr.AddNamespace("tbl", "");
            XmlNodeList parameterTables = xDoc.DocumentElement.SelectNodes("descendant::ParameterTable", nsmgr);
            foreach (XmlNode parameterTable in parameterTables)
            {
                // Each table needs a label attribute, and each ColumnHeader needs id and label
                // attributes. A missing one throws NullReferenceException, and a repeated column
                // id throws from AddColumn.
                ParameterTable table = new ParameterTable(parameterTable.Attributes[ATTRIB_LABEL].Value);
                XmlNodeList headerNode = parameterTable.SelectNodes("descendant::TableHeader", nsmgr);
                if (headerNode.Count == 1)
                {
                    foreach (XmlNode colNames in headerNode[0].SelectNodes("descendant::ColumnHeader", nsmgr))
                    {
                        table.AddColumn(colNames.Attributes[ATTRIB_ID].Value, colNames.Attributes[ATTRIB_LABEL].Value);
                    }
                    // The descendant axis also reaches parameters inside NestedTable elements, in
                    // document order, which is the order they are printed in.
                    foreach (XmlNode parameter in parameterTable.SelectNodes("descendant::Parameter", nsmgr))
                    {
                        Parameter param = new Parameter();
                        // Only a direct NestedTable parent sets Group. A parameter placed deeper
                        // or directly under the table keeps a null Group.
                        if (parameter.ParentNode.Name.Equals("NestedTable"))
                        {
                            // ParentNode would be the Header Attribute.
                            param.Group = parameter.ParentNode.Attributes[ATTRIB_LABEL].Value;
                        }
                        foreach (XmlNode parameterAttribute in parameter.ChildNodes)
                        {
                            // Only child elements with a colId attribute become cells. A missing
                            // value attribute stores null, which GetFixedLengthString prints as
                            // blanks.
                            if (parameterAttribute.Attributes[ATTRIB_COLID] != null)
                            {
                                string value = parameterAttribute.Attributes[ATTRIB_VALUE] == null ? null : parameterAttribute.Attributes[ATTRIB_VALUE].Value;
                                string id = parameterAttribute.Attributes[ATTRIB_COLID].Value;
                                param.AddRow(id, value);
                            }
                        }
                        table.AddParameter(param);
                    }
                    returnValue.Add(table);
                }
            }
            return returnValue;
        }
        #endregion
    }

    /// <summary>
    /// Class containing the TopologyInfo elements values
    /// </summary>
    class KeyValueObject<T, K>
    {
        #region - Member Variables
        /// <summary>
        /// The pair is set once in the constructor and cannot be changed afterwards.
        /// </summary>
        private readonly T _Key;
        private readonly K _Value;
        #endregion

        #region - Constructors
        public KeyValueObject(T key, K value)
        {
            this._Key = key;
            this._Value = value;
        }

        /// <summary>
        /// Gets the Name attribute value
        /// </summary>
        public T Key
        {
            get { return this._Key; }
        }

        /// <summary>
        /// Gets the Value attribute value
        /// </summary>
        public K Value
        {
            get { return this._Value; }
        }
        #endregion
    }

    /// <summary>
    /// Class containing the details of the Parameter Table
    /// </summary>
    class ParameterTable
    {
        #region - Members
        /// <summary>
        /// columns maps each column id to its header text, which may be empty. parameterList keeps
        /// insertion order, and that order is the print order.
        /// </summary>
        private readonly string name = string.Empty;
        private readonly Dictionary<string, string> columns = new Dictionary<string, string>();
        private readonly List<Parameter> parameterList = new List<Parameter>();
        #endregion

        #region - Constructors
        internal ParameterTable(string name)
        {
            this.name = name;
        }
        #endregion

        #region - Properties

        internal string Name
        {
            get { return name; }
        }

        internal Dictionary<string, string> Columns
        {
            get { return columns; }
        }

        internal List<Parameter> Parameters
        {
            get { return parameterList; }
        }

        #endregion
        /// <summary>
        /// Dictionary.Add throws ArgumentException on a duplicate column id within one table.
        /// </summary>
        internal void AddColumn(string id, string text)
        {
            columns.Add(id, text);
        }

        internal void AddParameter(Parameter parameter)
        {
            parameterList.Add(parameter);
        }
    }

    /// <summary>
    /// Class containing the details of the Parameter
    /// </summary>
    class Parameter
    {
        #region - Members
        #endregion

        #region - Properties

        /// <summary>
        /// Gets the group name.
        /// </summary>
        /// <value>The group.</value>
        internal string Group { get; set; }

        /// <summary>
        /// The first value for a column id is kept; later children with the same colId are ignored.
        /// </summary>
        public void AddRow(string id, string value)
        {
            if (!attributes.ContainsKey(id))
            {
                attributes.Add(id, value);
            }
        }

        internal Dictionary<string, string> Attributes
        {
            get { return attributes; }
        }

        #endregion
        /// <summary>
        /// Keyed by column id. Values may be null when a cell had no value attribute.
        /// </summary>
        private readonly Dictionary<string, string> attributes = new Dictionary<string, string>();
    }
}
