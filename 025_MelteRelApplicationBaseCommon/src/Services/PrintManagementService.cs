/*
 * Builds printable documentation for the active project node's DTM and turns it into HTML.
 * GetDocumentationXML asks the DTM for the documentation XML of each printable standard and
 * ordinary function, merges those fragments into one document, and appends tool and label
 * information under the first FDT element. Transform applies an XSL stylesheet to that XML: either
 * one embedded in the XML or the file loaded once by the constructor. HtmlData chains the two
 * steps. Printer and page settings are only held here for callers to read and replace.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Xml;

using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.ObjectBuilder;

using MSXML2;

using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Xml;

using MelteRel.ApplicationBase.Common.Helpers;
using MelteRel.ApplicationBase.Common.Properties;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;

using ZallanexElectric.Cet.LookAndFeel;
using Jigfdt.Fdt100;

namespace MelteRel.ApplicationBase.Common.Services
{
    /// <summary>
    /// Print management service.
    /// </summary>
    [Service(typeof(IPrintManagementService))]
    public class PrintManagementService : IPrintManagementService
    {
        #region << Private constants>>

        private const string SCHEMA_FOLDER = "FDT XML Schemas";
        /// <summary>
        /// XPath matching the child elements of any DTMStyleForCompleteDocument element; Transform
        /// uses the first match as the stylesheet in place of the file-based one.
        /// </summary>
        private const string QUERY_STRING_DTM = @"//DTMStyleForCompleteDocument/*";

        /// <summary>
        /// The leading backslash is needed because the constructor appends this directly after the
        /// schema folder name, giving ToolDataPath\FDT XML Schemas\DTMDocumentationStyle.xsl.
        /// </summary>
        private const string XSL_DTM_DOCUMENTATION_STYLE = @"\DTMDocumentationStyle.xsl";
        private const string XML_ELEMENT_SOMOVEINFO = "SoMoveInfo";
        private const string XML_ELEMENT_FDTINFO = "FdtInfo";
        private const string XML_ELEMENT_DTMINFO = "DtmInfo";
        private const string XML_ATTRIB_TITLE = "Title";
        private const string XML_ATTRIB_VERSION = "Version";
        private const string XML_ATTRIB_COPYRIGHT = "Copyright";
        private const string XML_ATTRIB_DATE = "Date";
        /// <summary>
        /// Two-digit day, full month name and four-digit year, formatted with the current culture.
        /// </summary>
        private const string XML_ATTRIB_DATE_FORMAT = "dd-MMMM-yyyy";

        private const string XML_ATTRIB_DEVICEINFORMATION = "DeviceInformation";
        private const string XML_ATTRIB_DEVICETYPE = "DeviceType";
        private const string XML_ATTRIB_DEVICENAME = "DeviceName";
        private const string XML_ATTRIB_DESCRIPTION = "Description";
        private const string XML_ATTRIB_VENDOR = "Vendor";
        private const string XML_ATTRIB_MANUFACTURER = "Manufacturer";
        private const string XML_ATTRIB_IMAGE = "Image";
        private const string XML_ATTRIB_PARAMETER = "Parameter";
        private const string XML_ATTRIB_VALUE = "Value";
        private const string XML_ATTRIB_LOWERVALUE = "LowerValue";
        private const string XML_ATTRIB_UPPERVALUE = "UpperValue";

        private const string XML_ROOT_FDT = "FDT";

        /// <summary>
        /// Relative path, so Path.GetFullPath resolves it against the process's current working
        /// directory, not against ToolDataPath.
        /// </summary>
        private const string IMAGE_PATH = @"Data\Images\";

        private const string HTML_OPEN_TAGS = "<html><head><div>";
        private const string HTML_CLOSE_TAGS = "</div></head></html>";
        private const string IMAGE_NAME = @"SoMoveLite.png";

        #endregion

        #region <<Private data>>

        /// <summary>
        /// Both settings objects start as fresh defaults in the constructor; the property setters
        /// replace them without any null check.
        /// </summary>
        private PrinterSettings printerSettings;
        private PageSettings pageSettings;

        private IProjectService projectService;
        /// <summary>
        /// Null when the stylesheet file is missing or fails to parse; Transform tests this to
        /// decide whether to transform at all.
        /// </summary>
        private DOMDocument30 m_styleSheetDOM;

        private IToolIdentity toolIdentityService;
        #endregion

        /// <summary>
        /// Initializes a new instance of PrintManagementService class.
        /// </summary>
        /// <param name="projectService"></param>
        /// <param name="toolIdentityService"></param>
        [InjectionConstructor]
        public PrintManagementService(
            [ServiceDependency] IProjectService projectService,
            [ServiceDependency] IToolIdentity toolIdentityService)
        {
            this.projectService = projectService;
            this.toolIdentityService = toolIdentityService;
            // The stylesheet is read only here, so later changes to the file are not seen by this
            // instance.
            SetStyleSheet(toolIdentityService.ToolDataPath + "\\" + PrintManagementService.SCHEMA_FOLDER + PrintManagementService.XSL_DTM_DOCUMENTATION_STYLE);

            // Instantiate the printer settings object which is used for Page Settings and Print.
            printerSettings = new PrinterSettings();
            pageSettings = new PageSettings();
        }


        #region << IPrintManagementService methods >>

        /// <summary>
        /// Gets or sets the printer settings.
        /// </summary>
        public PrinterSettings PrinterSettings
        {
            get { return printerSettings; }
            set { printerSettings = value; }
        }

        /// <summary>
        /// Gets or sets the page settings.
        /// </summary>
        public PageSettings PageSettings
        {
            get { return pageSettings; }
            set { pageSettings = value; }
        }

        /// <summary>
        /// Get the Html data to be printed
        /// </summary>
        /// <returns>Html data to be printed</returns>
        public string HtmlData
        {
            // Not cached: each read reopens the active node's DTM and rebuilds and retransforms
            // the whole document.
            get { return Transform(GetDocumentationXML()); }


        }

        /// <summary>
        /// The active node must be an IDeviceBase or the cast throws. Returns string.Empty when the
        /// DTM lacks IDtmDocumentation, null when no function is printable, and otherwise the
        /// merged XML.
        /// </summary>
        public string GetDocumentationXML()
        {
            Dictionary<string, string> documentationList = new Dictionary<string, string>();
            XmlDocument xmlDocument = null;
            XmlNodeList xnlFDTElementList;

            // The using block disposes the proxy on every exit, including both early returns.
            using (IDTMProxy dtmProxy = ((IDeviceBase)projectService.ActiveNode).DTMListItem.OpenDTM())
            {
                if (!(dtmProxy.FDTDTM is IDtmDocumentation))
                {
                    return string.Empty;
                }

                // The counts are read separately from the arrays fetched below; the loops assume
                // each property yields arrays of the same length every time.
                int standardFunctionCount = dtmProxy.DTMFunctions.StandardFunctions.Length;
                int functionCount = dtmProxy.DTMFunctions.Functions.Length;
                DTMStandardFunction[] standardFunctions = dtmProxy.DTMFunctions.StandardFunctions;
                DTMFunction[] functions = dtmProxy.DTMFunctions.Functions;

                for (int i = 0; i < standardFunctionCount; i++)
                {
                    if (standardFunctions[i].IsPrintable)
                    {
                        string functionId = standardFunctions[i].FunctionID.ToString();
                        string strDocumentation = dtmProxy.GetDocumentation(functionId);

                        // Dictionary.Add throws ArgumentException if a function ID repeats, either
                        // within a list or across the standard and ordinary functions.
                        documentationList.Add(functionId, strDocumentation);
                    }
                }

                for (int i = 0; i < functionCount; i++)
                {
                    if (functions[i].IsPrintable)
                    {
                        String functionId = functions[i].FunctionID.ToString();
                        string strDocumentation = dtmProxy.GetDocumentation(functionId);

                        documentationList.Add(functionId, strDocumentation);
                    }
                }

                bool addedFirstDocument = false;
                xmlDocument = new XmlDocument();
                // Without a resolver, external DTDs and entities referenced by DTM-supplied XML
                // are not fetched while parsing.
                xmlDocument.XmlResolver = null;
                // An empty result gives null here, while a non-documenting DTM gave string.Empty,
                // so callers must handle both.
                if (documentationList.Count == 0)
                {
                    return null;
                }

                foreach (KeyValuePair<string, string> pair in documentationList)
                {
                    // The first printable function's documentation becomes the output document;
                    // later entries are parsed, which throws on malformed XML, and the children of
                    // their root element are appended to its root element.
                    if (!addedFirstDocument)
                    {
                        xmlDocument.LoadXml(pair.Value);
                        addedFirstDocument = true;
                    }
                    else
                    {
                        XmlDocument functionDocument = new XmlDocument();
                        functionDocument.XmlResolver = null;
                        functionDocument.LoadXml(pair.Value);
                        foreach (XmlNode xnChild in functionDocument.DocumentElement.ChildNodes)
                        {
                            xmlDocument.DocumentElement.AppendChild(xmlDocument.ImportNode(xnChild, true));
                        }
                    }
                }
            }

            // GetElementsByTagName matches FDT elements at any depth. The information nodes go
            // only under the first match in document order and are dropped if there is none.
            xnlFDTElementList = xmlDocument.GetElementsByTagName(PrintManagementService.XML_ROOT_FDT);
            // The returned document's only child is the SoMoveInfo element, so this loop
            // deep-imports that single element with its FdtInfo and DtmInfo children.
            foreach (XmlNode xnSoMove in this.GetSoMoveXmlNodes().ChildNodes)
            {
                if (xnlFDTElementList.Count > 0)
                {
                    xnlFDTElementList[0].AppendChild(xmlDocument.ImportNode(xnSoMove, true));
                }
            }

            return xmlDocument.OuterXml;
        }


        /// <summary>
        /// Load StyleSheet to this.
        /// </summary>
        /// <param name="styleSheetFilePath">XSL file path</param>
        private void SetStyleSheet(string styleSheetFilePath)
        {
            // A missing file is not reported; the stylesheet simply stays null and Transform
            // returns its input unchanged.
            if (!File.Exists(styleSheetFilePath))
            {
                return;
            }

            string styleSheet = FileHelper.ReadAllText(styleSheetFilePath);

            m_styleSheetDOM = new DOMDocument30Class();
            // Parsing skips DTD validation and external resources. Synchronous loading makes
            // loadXML finish before it returns, so its result can be checked at once.
            m_styleSheetDOM.validateOnParse = false;
            m_styleSheetDOM.resolveExternals = false;
            m_styleSheetDOM.async = false;

            try
            {
                // loadXML signals parse errors by returning false rather than throwing. Both that
                // path and an exception leave the stylesheet null.
                if (!m_styleSheetDOM.loadXML(styleSheet))
                {
                    //XSLT document failed to load.
                    m_styleSheetDOM = null;
                }
            }
            catch (Exception)
            {
                m_styleSheetDOM = null;
            }
        }

        /// <summary>
        /// Gets the tool and device information XML nodes.
        /// </summary>
        /// <returns>XmlDocument holding the information nodes.</returns>
        private XmlDocument GetSoMoveXmlNodes()
        {
            // A new document is built on every call; its nodes are imported into the target
            // document by the caller.
            XmlDocument xmlDoc = new XmlDocument();

            XmlElement xnSoMove = xmlDoc.CreateElement(XML_ELEMENT_SOMOVEINFO);
            XmlElement xnFdt = xmlDoc.CreateElement(XML_ELEMENT_FDTINFO);
            xnFdt.SetAttribute(XML_ATTRIB_TITLE, toolIdentityService.ProgramName);
            xnFdt.SetAttribute(XML_ATTRIB_VERSION, toolIdentityService.ProgramVersion);
            xnFdt.SetAttribute(XML_ATTRIB_COPYRIGHT, toolIdentityService.Copyright);
            // Local time when the documentation is generated, not a date supplied by the device.
            xnFdt.SetAttribute(XML_ATTRIB_DATE, DateTime.Now.ToString(XML_ATTRIB_DATE_FORMAT));
            // Uses the current working directory, unlike the stylesheet, which is found under
            // ToolDataPath.
            xnFdt.SetAttribute(XML_ATTRIB_IMAGE, Path.GetFullPath(PrintManagementService.IMAGE_PATH + PrintManagementService.IMAGE_NAME));

            XmlElement xnDTM = xmlDoc.CreateElement(PrintManagementService.XML_ELEMENT_DTMINFO);
            // These DtmInfo attributes hold localized label text from resources, not values read
            // from the DTM.
            xnDTM.SetAttribute(XML_ATTRIB_DEVICEINFORMATION, Resources.Print_Attrib_DeviceInformation);
            xnDTM.SetAttribute(XML_ATTRIB_DEVICETYPE, Resources.Print_Attrib_DeviceType);
            xnDTM.SetAttribute(XML_ATTRIB_DEVICENAME, Resources.Print_Attrib_DeviceName);
            xnDTM.SetAttribute(XML_ATTRIB_DATE, Resources.Print_Attrib_Date);
            xnDTM.SetAttribute(XML_ATTRIB_DESCRIPTION, Resources.Print_Attrib_Description);
            xnDTM.SetAttribute(XML_ATTRIB_VENDOR, Resources.Print_Attrib_Vendor);
            xnDTM.SetAttribute(XML_ATTRIB_MANUFACTURER, Resources.Print_Attrib_Manufacturer);
            xnDTM.SetAttribute(XML_ATTRIB_PARAMETER, Resources.Print_Attrib_Parameter);
            xnDTM.SetAttribute(XML_ATTRIB_VALUE, Resources.Print_Attrib_Value);
            xnDTM.SetAttribute(XML_ATTRIB_LOWERVALUE, Resources.Print_Attrib_LowerValue);
            xnDTM.SetAttribute(XML_ATTRIB_UPPERVALUE, Resources.Print_Attrib_UpperValue);


            xnSoMove.AppendChild(xnFdt);
            xnSoMove.AppendChild(xnDTM);
            // The resulting document root is SoMoveInfo, with FdtInfo followed by DtmInfo.
            xmlDoc.AppendChild(xnSoMove);


            return xmlDoc;
        }

        /// <summary>
        /// With a stylesheet loaded, the input is parsed and transformed. A
        /// DTMStyleForCompleteDocument child embedded in the input takes precedence over the file
        /// stylesheet, and input that fails to parse yields a small HTML page with the
        /// nothing-to-print message.
        /// </summary>
        public string Transform(string xmlToTransform)
        {
            // Without a loaded stylesheet the raw XML is returned as is, so callers may receive
            // XML rather than HTML.
            string strReturn = xmlToTransform;
            if (m_styleSheetDOM != null)
            {
                DOMDocument30 xmlDOM = new DOMDocument30Class();

                xmlDOM.validateOnParse = false;
                xmlDOM.resolveExternals = false;
                xmlDOM.async = false;
                if (xmlDOM.loadXML(xmlToTransform))
                {
                    // selectSingleNode returns only the first matching element in document order,
                    // even if the merged fragments contain several style blocks.
                    IXMLDOMNode xnDtmStyle = xmlDOM.selectSingleNode(PrintManagementService.QUERY_STRING_DTM);
                    if (xnDtmStyle != null)
                    {
                        // The whole document is transformed using the embedded node as the
                        // stylesheet.
                        strReturn = xmlDOM.transformNode(xnDtmStyle);
                    }
                    else
                    {
                        strReturn = xmlDOM.transformNode(m_styleSheetDOM);
                    }

                }
                else
                {
                    strReturn = HTML_OPEN_TAGS + Resources.Message_NothingToPrint + HTML_CLOSE_TAGS;
                }
            }
            return strReturn;
        }

        #endregion
    }
}
