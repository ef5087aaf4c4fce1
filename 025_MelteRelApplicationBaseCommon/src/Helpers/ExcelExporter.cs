/*
 * Turns an XML parameter document, held as a string, into a one-sheet Excel workbook saved to a
 * file path. ExportToExcel drives the whole run. It parses the XML and collects topology
 * descriptor/value pairs with GetTopologyTable and parameter tables with GetParameterTable. It
 * then lays them out top to bottom with merged green title rows, gray column headers and one row
 * per parameter. The largest table column count sets how far title rows are merged. The unit,
 * range and group readers work on the same kind of XML and expect a namespace manager that binds
 * the fdt and dns prefixes.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;

using MelteRel.ApplicationBase.Common.Properties;

using Syncfusion.XlsIO;

#endregion

namespace MelteRel.ApplicationBase.Common.Helpers {
    /// <summary>
    /// This class helps to export PFR file to Excel
    /// </summary>
    internal class ExcelExporter {
        #region Constants

        private const string COLUMN_CODE         = "Code";
        private const string COLUMN_LONGLABEL    = "LongLabel";
        private const string COLUMN_CURRENTVALUE = "CurrentValue";
        private const string COLUMN_DEFAULTVALUE = "DefaultValue";
        private const string COLUMN_MINVALUE     = "MinValue";
        private const string COLUMN_MAXVALUE     = "MaxValue";
        private const string COLUMN_BYTEADDR     = "MbAddr";
        private const string HEADER_GROUP        = "group";
        private const string ATTRIB_DESCRIPTOR   = "descriptor";
        private const string ATTRIB_VALUE        = "value";
        private const string ATTRIB_ID           = "id";
        private const string ATTRIB_LABEL        = "label";
        private const string ATTRIB_COLID        = "colId";
        private const string ATTRIB_NAME         = "name";
        private const string ATTRIB_NUMBER       = "number";
        private const string XMLNODE_FDT_NUMBERDATA = "fdt:NumberData";
        private const string XMLNODE_FDT_NAME    = "fdt:name";

        /// <summary>
        /// These are minimum text widths for the unit and range readers, whose reported length
        /// never drops below the length of these labels, for example 9 for Min Value.
        /// </summary>
        private const string LABEL_MAXVALUE = "Max Value";
        private const string LABEL_MINVALUE = "Min Value";
        private const string LABEL_UNIT     = "Unit";

        /// <summary>
        /// This is compared with the sheet column index, not a row. Data starts in column 2, so 4
        /// is the third column of a parameter row, and its non-empty cells get bold text and a
        /// light green fill.
        /// </summary>
        private const uint COLUMN_CURRENTVALUE_ROW_NO = 4;
        #endregion Constants

        #region Fields

        private string projectFile;

        /// <summary>
        /// This is the target workbook path, and any file already there is deleted before the
        /// export.
        /// </summary>
        private readonly string outFilename = string.Empty;

        /// <summary>
        /// This is the whole XML document as text, parsed by ExportToExcel.
        /// </summary>
        private readonly string xmlBuffer = string.Empty;
        #endregion Fields

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="xmlBuffer"></param>
        /// <param name="outFilename"></param>
        /// <param name="projectFile"></param>
        public ExcelExporter(string xmlBuffer, string outFilename, string projectFile) {
            this.xmlBuffer = xmlBuffer;
            this.outFilename = outFilename;
            this.projectFile = projectFile;
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Export to Excel
        /// </summary>
        public void ExportToExcel()
        {
            // Because the old file is removed first, an export that fails later leaves no earlier
            // workbook at this path.
            if (File.Exists(outFilename))
            {
                File.Delete(outFilename);
            }
            
            // Load to XML Document
            XmlDocument xDoc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external resources such as DTDs referenced
            // by the buffer.
            xDoc.XmlResolver = null;
            xDoc.LoadXml(xmlBuffer);

            XmlNamespaceManager xmlMngr = new XmlNamespaceManager(xDoc.NameTable);
            xmlMngr.AddNamespace("dns", "x-schema:DTMDocumentationSchema.xml");
            xmlMngr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
            xmlMngr.AddNamespace("dtmi", "x-schema:DTMInformationSchema.xml");
            xmlMngr.AddNamespace("xsl", "http://www.w3.org/TR/WD-xsl");

            // Get topology node
            int maxLength = 0;
            // maxLength ends up as the length of the longest topology descriptor.
            List<KeyValueObject<string, string>> topologyColumns = GetTopologyTable(xDoc, ref maxLength);

            // Get Parameters node
            List<ParameterTable> paramTables = GetParameterTable(xDoc);

            // This is the right edge column for merged title rows. It is 8 when there are no
            // parameter tables; otherwise it is the largest column count of any table, so tables
            // with 5 and 7 columns give 7.
            int nMaximumColumn = 8;
            // get total Excel cell to merge
            if (paramTables != null && paramTables.Count > 0) {
                int totalLength = 0;
                foreach (KeyValuePair<string, int> info in GetMaxLength(paramTables)) {
                    totalLength += info.Value + 2;
                }
                nMaximumColumn = GetMaxColCount(paramTables);
            }

            // Crate new workbook
            using (ExcelEngine xlEngine = new ExcelEngine())
            {
                IApplication app = xlEngine.Excel;
                IWorksheet currentSheet = app.Workbooks.Create(1).Worksheets[0];

                // Name the worksheet
                currentSheet.Name = Resources.Print_Configuration;

                // Create header
                currentSheet.Range[2, 2].Text = Resources.Print_Configuration_;
                currentSheet.Range[2, 2].CellStyle.Font.Bold = true;
                currentSheet.Range[2, 2].CellStyle.ColorIndex = ExcelKnownColors.Green;
                currentSheet.Range[2, 2].CellStyle.Font.Color = ExcelKnownColors.WhiteCustom;
                // The title is written in B2 and merged across to nMaximumColumn.
                currentSheet.Range[2, 2, 2, nMaximumColumn].Merge();

                // This is the layout cursor. Rows grow downward from row 3, and data always starts
                // at column 2 (B).
                int nRow = 3;
                int nCol = 2;


                // Populate topology
                if (topologyColumns.Count != 0) {
                    foreach(KeyValueObject<string, string> tableRows in topologyColumns)
                    {
                        // Each topology pair takes one row, with the descriptor in B, the value in
                        // C and the rest of the row merged from D.
                        currentSheet.Range[nRow, nCol].Text = tableRows.Key;
                        currentSheet.Range[nRow, nCol + 1].Text = tableRows.Value;
                        currentSheet.Range[nRow, nCol + 2, nRow, nMaximumColumn].Merge();
                        nRow++;
                    }
                }
                
                // One merged spacer row separates topology from the parameter list, even when
                // there are no topology pairs.
                currentSheet.Range[nRow, nCol, nRow, nMaximumColumn].Merge();
                nRow++;

                // Create Parameter list
                if (paramTables != null && paramTables.Count > 0)
                {
                    // Add a header for parameter list
                    currentSheet.Range[nRow, nCol].Text = Resources.Print_Parameter_List;
                    currentSheet.Range[nRow, nCol, nRow, nMaximumColumn].Merge();
                    currentSheet.Range[nRow, nCol].CellStyle.Color = Color.Green;
                    currentSheet.Range[nRow, nCol].CellStyle.Font.Color = ExcelKnownColors.WhiteCustom;
                    currentSheet.Range[nRow, nCol].CellStyle.Font.Bold = true;
                    nRow++;
                    // This merged row stays blank, because the next table title is written only
                    // after the cursor moves past it.
                    currentSheet.Range[nRow, nCol, nRow, nMaximumColumn].Merge();
                    // paramGroups holds table titles already written, so tables sharing a name get
                    // one title. writtenGroups does the same for nested group labels across the
                    // whole sheet, so a label that recurs in a later table is not written again.
                    List<string> paramGroups = new List<string>();
                    List<string> writtenGroups = new List<string>();

                    // Populate all the tables
                    foreach (ParameterTable paramTable in paramTables)
                    {
                        // Add a header for each table
                        nCol = 2;
                        // For a new name, the title goes one row down and the column headers go on
                        // the row below it. For a repeated name, the headers go on the current
                        // row, which is the blank row left after the previous table.
                        if (!paramGroups.Contains(paramTable.Name))
                        {
                            ++nRow;
                            currentSheet.Range[nRow, nCol].Text = paramTable.Name;
                            currentSheet.Range[nRow, nCol, nRow, nMaximumColumn].Merge();
                            currentSheet.Range[nRow, nCol].CellStyle.Color = Color.Green;
                            currentSheet.Range[nRow, nCol].CellStyle.Font.Color = ExcelKnownColors.WhiteCustom;
                            currentSheet.Range[nRow, nCol].CellStyle.Font.Bold = true;
                            paramGroups.Add(paramTable.Name);
                            ++nRow;
                        }

                        // These are the keys of columns with an empty label. Their values are
                        // dropped below so the remaining values stay under the visible headers.
                        List<string> extraValues = new List<string>();

                        // Populate all the columns
                        foreach (KeyValuePair<string, string> pair in paramTable.Columns)
                        {
                            // If valid column
                            if (!string.IsNullOrEmpty(pair.Value))
                            {
                                // Only labelled columns get a header cell, so nCol counts visible
                                // columns.
                                currentSheet.Range[nRow, nCol].Text = pair.Value;
                                currentSheet.Range[nRow, nCol].CellStyle.Color = Color.Gray;
                                currentSheet.Range[nRow, nCol].CellStyle.Font.Bold = true;
                                currentSheet.Range[nRow, nCol].CellStyle.Font.Color = ExcelKnownColors.WhiteCustom;
                                ++nCol;
                            }
                            else
                            {
                                if (!extraValues.Contains(pair.Key)) extraValues.Add(pair.Key);
                            }
                        }

                        // Populate parameter values
                        foreach (Parameter param in paramTable.Parameters)
                        {
                            // Add sub parameter group
                            nCol = 2;
                            // A group label is written once per distinct non-empty group, on a new
                            // row just above that parameter's values.
                            if (!writtenGroups.Contains(param.Group) && !string.IsNullOrEmpty(param.Group))
                            {
                                writtenGroups.Add(param.Group);
                                ++nRow;

                                currentSheet.Range[nRow, nCol].Text = param.Group;
                                currentSheet.Range[nRow, nCol, nRow, nMaximumColumn].Merge();
                                currentSheet.Range[nRow, nCol].CellStyle.Color = Color.PaleGreen;
                                currentSheet.Range[nRow, nCol].CellStyle.Font.Bold = true;
                            }

                            // Values are placed by position, not by key. Each kept attribute moves
                            // one column right, so values line up with the headers only when
                            // attributes come in the table's column order.
                            foreach (KeyValuePair<string, string> pair in param.Attributes)
                            {
                                // If not in extra value list
                                if (!extraValues.Contains(pair.Key))
                                {
                                    // An exception while writing one cell is dropped, and nCol
                                    // still advances so later values keep their columns.
                                    try
                                    {
                                        if (!string.IsNullOrEmpty(pair.Value))
                                        {
                                            if (nCol == COLUMN_CURRENTVALUE_ROW_NO)
                                            {
                                                currentSheet.Range[nRow+1, nCol].CellStyle.Font.Bold = true;
                                                currentSheet.Range[nRow+1, nCol].CellStyle.Color = Color.FromArgb(204, 255, 153);
                                            }
                                            
                                            // Values go on nRow+1, the row below the header or
                                            // group row, and nRow is advanced only after the
                                            // parameter. For example, with headers on row 10, a
                                            // first parameter without a group fills row 11 and
                                            // nRow becomes 11.
                                            currentSheet.Range[nRow+1, nCol].Text = pair.Value;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    // The column advances for empty values too, so a blank cell
                                    // keeps its place.
                                    ++nCol;
                                }
                            }
                            ++nRow;
                        }
                        // This leaves one empty row after each table.
                        ++nRow;
                    }
                }

                // Final touches
                currentSheet.UsedRange.BorderAround(ExcelLineStyle.Thin);
                // Borders and column widths cover the used range, meaning everything written
                // above, before the workbook is saved to outFilename.
                currentSheet.UsedRange.AutofitColumns();
                currentSheet.UsedRange.BorderInside(ExcelLineStyle.Thin);

                // Save Excel
                app.Save(outFilename);
            }
        }

        /// <summary>
        /// Returns the largest Columns count among the tables, including columns with empty labels
        /// that ExportToExcel does not show. It returns 0 for an empty list.
        /// </summary>
        private int GetMaxColCount(List<ParameterTable> parameterTables) {
            int nMax = 0;
            foreach (ParameterTable table in parameterTables) {
                if(nMax < table.Columns.Count) {
                    nMax = table.Columns.Count;
                }
            }
            return nMax;
        }

        #region Topology

        /// <summary>
        /// Get topology table list from the XML node
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <param name="maxLength"></param>
        /// <returns></returns>
        private static List<KeyValueObject<string, string>> GetTopologyTable(XmlDocument xmlDoc, ref int maxLength)
        {
            // Set the Namespace of xml document
            XmlNamespaceManager xmlMngr = new XmlNamespaceManager(xmlDoc.NameTable);
            List<KeyValueObject<string, string>> pairList = new List<KeyValueObject<string, string>>();
            xmlMngr.AddNamespace("tbl", "");

            // Get the list of the Topology info in DTMMainSection
            XmlNodeList topologyTableNodes = xmlDoc.SelectNodes("//tbl:TopologyInfo", xmlMngr);
            if (topologyTableNodes != null)
            {
                foreach (XmlNode node in topologyTableNodes)
                {
                    // Every TopologyInfo element needs descriptor and value attributes; without
                    // one, the indexer returns null and reading Value throws. maxLength keeps the
                    // longest descriptor seen, starting from the caller's value.
                    maxLength = Math.Max(node.Attributes[ATTRIB_DESCRIPTOR].Value.Length, maxLength);
                    pairList.Add(
                        new KeyValueObject<string, string>(
                            node.Attributes[ATTRIB_DESCRIPTOR].Value, node.Attributes[ATTRIB_VALUE].Value));
                }
            }
            return pairList;
        }

        #endregion Topology

        #region Parameter Table
        /// <summary>
        /// Get maximum length of each parameter column value
        /// </summary>
        /// <param name="parameterTables"></param>
        /// <returns></returns>
        private Dictionary<string, int> GetMaxLength(List<ParameterTable> parameterTables)
        {
            // Maps each column key to the longest of its header label and every parameter value
            // stored under that key. For example, label Code (4) with values 12 and ABCDEFG gives
            // 7.
            Dictionary<string, int> maxLength = new Dictionary<string, int>();
            List<string> columnNames = new List<string>();

            // Go though all the table
            foreach (ParameterTable table in parameterTables)
            {
                // Get column name and its length
                foreach (KeyValuePair<string, string> pair in table.Columns)
                {
                    if (!maxLength.ContainsKey(pair.Key))
                    {
                        maxLength.Add(pair.Key, 0);
                    }

                    if (pair.Value != null) maxLength[pair.Key] = Math.Max(pair.Value.Length, maxLength[pair.Key]);
                    // columnNames accumulates across tables, so parameters of a later table are
                    // also measured under column keys from earlier tables. A key gets an entry
                    // only once some table declares it.
                    if (!columnNames.Contains(pair.Key))
                    {
                        columnNames.Add(pair.Key);
                    }
                }

                // Get parameter value and its length
                foreach (Parameter param in table.Parameters)
                {
                    foreach (string name in columnNames)
                    {
                        if (param.Attributes.ContainsKey(name)
                            && param.Attributes[name] != null && maxLength.ContainsKey(name))
                        {
                            maxLength[name] = Math.Max(param.Attributes[name].Length, maxLength[name]);
                        }
                    }
                }
            }
            return maxLength;
        }

        /// <summary>
        /// Obtain all available units
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <param name="xmlMngr"></param>
        /// <param name="textLength"></param>
        /// <returns></returns>
        private static List<string> GetUnitList(XmlNode xmlDoc, XmlNamespaceManager xmlMngr, out int textLength)
        {
            List<string> unitList = new List<string>();

            // The leading // searches from the document root even when xmlDoc is a child node.
            // Every EnumeratorEntry's name attribute is collected, and textLength becomes the
            // longest name, at least 4 for Unit.
            XmlNodeList nodeList = xmlDoc.SelectNodes("//fdt:EnumeratorEntry", xmlMngr);
            int maxLength = LABEL_UNIT.Length;
            if (nodeList != null)
            {
                foreach (XmlNode childNode in nodeList)
                {
                    foreach (XmlAttribute attribute in childNode.Attributes)
                    {
                        if (attribute.Name.Equals(ATTRIB_NAME))
                        {
                            maxLength = Math.Max(maxLength, attribute.Value.Length);
                            unitList.Add(attribute.Value);
                        }
                    }
                }
            }

            textLength = maxLength;
            return unitList;
        }

        /// <summary>
        /// Get lower range list for min value
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <param name="xmlMngr"></param>
        /// <param name="textLength"></param>
        /// <returns></returns>
        private static List<string> GetLowerRangeList(XmlNode xmlDoc, XmlNamespaceManager xmlMngr, out int textLength)
        {
            List<string> lowerRangeList = new List<string>();
            // Each fdt:LowerRange contributes the number attribute of its direct fdt:NumberData
            // children. Child names are compared as written, prefix included, so NumberData under
            // another prefix is not read. textLength is at least 9, the length of Min Value.
            XmlNodeList nodeList = xmlDoc.SelectNodes("//fdt:LowerRange", xmlMngr);
            int maxLength = LABEL_MINVALUE.Length;
            if (nodeList != null)
            {
                foreach (XmlNode node in nodeList)
                {
                    if (node.HasChildNodes)
                    {
                        foreach (XmlNode childNode in node.ChildNodes)
                        {
                            if (childNode.Name.Equals(XMLNODE_FDT_NUMBERDATA))
                            {
                                foreach (XmlAttribute attribute in childNode.Attributes)
                                {
                                    if (attribute.Name.Equals(ATTRIB_NUMBER))
                                    {
                                        maxLength = Math.Max(maxLength, attribute.Value.Length);
                                        lowerRangeList.Add(attribute.Value);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            textLength = maxLength;
            return lowerRangeList;
        }

        /// <summary>
        /// Get upper range list for max value
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <param name="xmlMngr"></param>
        /// <param name="textLength"></param>
        /// <returns></returns>
        private static List<string> GetUpperRangeList(XmlNode xmlDoc, XmlNamespaceManager xmlMngr, out int textLength)
        {
            List<string> upperRangeList = new List<string>();
            // This is the same walk as GetLowerRangeList, over fdt:UpperRange, with Max Value
            // setting the minimum length of 9.
            XmlNodeList nodeList = xmlDoc.SelectNodes("//fdt:UpperRange", xmlMngr);
            int maxLength = LABEL_MAXVALUE.Length;
            if (nodeList != null)
            {
                foreach (XmlNode node in nodeList)
                {
                    if (node.HasChildNodes)
                    {
                        foreach (XmlNode childNode in node.ChildNodes)
                        {
                            if (childNode.Name.Equals(XMLNODE_FDT_NUMBERDATA))
                            {
                                foreach (XmlAttribute attribute in childNode.Attributes)
                                {
                                    if (attribute.Name.Equals(ATTRIB_NUMBER))
                                    {
                                        maxLength = Math.Max(maxLength, attribute.Value.Length);
                                        upperRangeList.Add(attribute.Value);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            textLength = maxLength;
            return upperRangeList;
        }

        /// <summary>
        /// Get the parameter groups
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <param name="xmlMngr"></param>
        /// <returns></returns>
        private static List<string> GetParameterGroup(XmlNode xmlDoc, XmlNamespaceManager xmlMngr)
        {
            List<string> parameterGroups = new List<string>();
            // Reads the fdt:name attribute of each DocumentVariable's parent. A name already
            // listed is added as null, so the list keeps one entry per matching node while each
            // name appears once; parents A, A, B give A, null, B.
            XmlNodeList nodeList = xmlDoc.SelectNodes("//dns:DocumentVariable", xmlMngr);

            if (nodeList != null)
            {
                foreach (XmlNode node in nodeList)
                {
                    foreach (XmlAttribute parameterGroup in node.ParentNode.Attributes)
                    {
                        if (parameterGroup.Name.Equals(XMLNODE_FDT_NAME))
                        {
                            if (parameterGroups.Contains(parameterGroup.Value))
                            {
                                parameterGroups.Add(null);
                            }
                            else
                            {
                                parameterGroups.Add(parameterGroup.Value);
                            }
                        }
                    }
                }
            }
            return parameterGroups;
        }

        /// <summary>
        /// Get Parameter Table
        /// </summary>
        /// <param name="xDoc"></param>
        /// <returns></returns>
        private List<ParameterTable> GetParameterTable(XmlDocument xDoc)
        {
            // Builds one ParameterTable per ParameterTable element below the root, titled by its
            // label attribute.
            List<ParameterTable> tables = new List<ParameterTable>();

            // Set the Namespace of xml document
            XmlNamespaceManager xmlMngr = new XmlNamespaceManager(xDoc.NameTable);
            xmlMngr.AddNamespace("tbl", "");

            // Loop though all ParameterTable 
            XmlNodeList paramTableNodeList = xDoc.DocumentElement.SelectNodes("descendant::ParameterTable", xmlMngr);
            foreach (XmlNode paramTableNode in paramTableNodeList)
            {
                ParameterTable paramTable = new ParameterTable(paramTableNode.Attributes[ATTRIB_LABEL].Value);

                // Get Column
                XmlNodeList nodeList = paramTableNode.SelectNodes("descendant::TableHeader", xmlMngr);
                // A table without exactly one TableHeader is skipped and not returned at all.
                if (nodeList.Count == 1)
                {
                    foreach (XmlNode colIDNode in nodeList[0].SelectNodes("descendant::ColumnHeader", xmlMngr))
                    {
                        // The column id becomes the key that parameter cells refer to through
                        // colId. The label is the header text, which may be empty.
                        paramTable.AddColumn(colIDNode.Attributes[ATTRIB_ID].Value, colIDNode.Attributes[ATTRIB_LABEL].Value);
                    }

                    // Populate parameter data
                    // Loop though all DataCell
                    foreach (XmlNode paramNode in paramTableNode.SelectNodes("descendant::Parameter", xmlMngr))
                    {
                        Parameter param = new Parameter();

                        // A parameter directly inside a NestedTable takes that table's label as
                        // its group, and other parameters keep the default group.
                        if (paramNode.ParentNode.Name.Equals("NestedTable"))
                        {
                            param.Group = paramNode.ParentNode.Attributes[ATTRIB_LABEL].Value;
                        }

                        // Set the attribute column and value
                        foreach (XmlNode paramValueNode in paramNode.ChildNodes)
                        {
                            // Only child nodes with a colId become cells. A missing value
                            // attribute passes null to AddRow, and the exporter leaves such a cell
                            // blank.
                            if (paramValueNode.Attributes[ATTRIB_COLID] != null)
                            {
                                string paramValue = paramValueNode.Attributes[ATTRIB_VALUE] == null ? null : paramValueNode.Attributes[ATTRIB_VALUE].Value;
                                string paramName = paramValueNode.Attributes[ATTRIB_COLID].Value;
                                param.AddRow(paramName, paramValue);
                            }
                        }
                        paramTable.AddParameter(param);
                    }

                    // Add it to table
                    tables.Add(paramTable);
                }
            }
            return tables;
        }
        #endregion Parameter Table

        #endregion Methods
    }
}
