using System;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Resources;

using OEMFDTContainer.Runtime;

namespace MelteRel.ApplicationBase.Module.Commands
{
    /// <summary>
    /// Generates the DTM Function Class from the generic XML (FDT standard).
    /// </summary>
    internal class DTMFuncHelper4CET
    {
        //********************************************************************
        // Internal class variables
        //

        /// <summary>
        /// Stores all FDT functions this DTM provides.
        /// i.e. Parameterize, Manage
        /// </summary>
        private DTMFuncHelperFunctions4CET functionDefinitions;

        /// <summary>
        /// Stores a reference to the FDT Validator (schema checker).
        /// </summary>
        private FDTValidator validator = null;

        /// <summary>
        /// Stores a reference to the ResourceManager. 
        /// Needed for dynamic creation of labels, help messages and tool tips.
        /// </summary>
        private static ResourceManager resourceManager;

        /// <summary>
        /// Constructor.
        /// Calls the method GenerateData which reads out all necessary data
        /// and parameterizes the class.
        /// </summary>
        /// <param name="FDTXmlFunctions">Xml string with all defined DTM functions.</param>
        /// <param name="val">FDT validator.</param>
        internal DTMFuncHelper4CET(string FDTXmlFunctions, FDTValidator val)
        {
            // The validator must be set before GenerateData runs, since that method dereferences
            // it straight away.
            this.validator = val;
            this.GenerateData(FDTXmlFunctions);
        }

        /// <summary>
        /// Creates Xml objects from the XML string and reads out the necessary data.
        /// Writes the class variables.
        /// </summary>
        /// <param name="FDTXmlFunctions">Xml string with all defined DTM functions.</param>
        internal void GenerateData(string FDTXmlFunctions)
        {
            //Create xmlDocument from string and validate against XDR schema
            XmlNamespaceManager nsMgr;
            // Validation also produces the namespace manager, and the prefixes added below are
            // layered on top of it.
            XmlDocument xmlDoc = this.validator.ValidateXmlDataDocument(
                FDTXmlFunctions, out nsMgr);

            // These prefixes are the ones the helper classes use in their queries, so renaming one
            // here breaks lookups that pass this manager on.
            nsMgr.AddNamespace("ns", "x-schema:DTMFunctionsSchema.xml");
            nsMgr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
            nsMgr.AddNamespace("appId", "x-schema:FDTApplicationIdSchema.xml");

            // The path is reused unchanged for the fallback lookup; only the namespace bound to
            // "ns" changes.
            string functionsNode = "ns:FDT/ns:Functions";
            XmlElement xmlFunctions =
                (XmlElement)xmlDoc.SelectSingleNode(functionsNode, nsMgr);

            //FIX:As DTMFuncHelper4CET expects DTMFunctions always have their own namespace definition
            //we must change this namespace if xmlns:"x-schema:DTMFunctionsSchema.xml" is not found
            if (xmlFunctions == null)
            {
                // A fresh manager on the document's name table drops the "ns" binding added above,
                // which could not be rebound cleanly otherwise, and binds "ns" to the channel
                // functions schema instead.
                nsMgr = new XmlNamespaceManager(xmlDoc.NameTable);
                nsMgr.AddNamespace("ns", "x-schema:DTMChannelFunctionsSchema.xml");
                nsMgr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
                nsMgr.AddNamespace("appId", "x-schema:FDTApplicationIdSchema.xml");
                xmlFunctions =
                    (XmlElement)xmlDoc.SelectSingleNode(functionsNode, nsMgr);
                if (xmlFunctions == null)
                {
                    // Neither schema namespace matched, so no functions element was found and
                    // there is nothing to build a menu from.
                    throw new Exception("No readable functions found for the context menu!");
                }
            }

            // Any failure while building the function list, such as a malformed boolean, comes
            // out as one exception type with the cause kept as the inner exception.
            try
            {
                this.functionDefinitions =
                    new DTMFuncHelperFunctions4CET(xmlFunctions, nsMgr);
            }
            catch (Exception ex)
            {
                throw new Exception("Error analyzing XML for context menu string!", ex);
            }
        }

        //********************************************************************
        // External class variables
        //

        /// <summary>
        /// Stores all FDT functions this DTM provides.
        /// </summary>
        internal DTMFuncHelperFunctions4CET Functions
        {
            get
            {
                return this.functionDefinitions;
            }
        }

    }   // End of the class DTMFuncHelper4CET
}
