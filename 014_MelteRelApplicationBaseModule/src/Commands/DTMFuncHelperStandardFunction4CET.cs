using System;
using System.Xml;

using OEMFDTContainer.Runtime;

namespace MelteRel.ApplicationBase.Module.Commands
{
    /// <summary>
    /// Stores information about FDT Standard Functions.
    /// </summary>
    internal class DTMFuncHelperStandardFunction4CET : DTMFuncHelperBase4CET
    {

        /// <summary>
        /// FDT name of this function.
        /// </summary>
        private string fdtName = string.Empty;

        /// <summary>
        /// Function ID from DTM.
        /// </summary>
        private string functionDefinitionId = string.Empty;

        /// <summary>
        /// Path to icon for this function.
        /// </summary>
        private string iconPath = string.Empty;

        /// <summary>
        /// stores AppID which supports the funciton
        /// </summary>
        private string appId = string.Empty;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="xmlFunc">Function XmlElement.</param>
        /// <param name="nsMgr">Xml Namespace Manager.</param>
        internal DTMFuncHelperStandardFunction4CET(XmlElement xmlFunc,
            XmlNamespaceManager nsMgr)
            : base(xmlFunc, nsMgr)
        {
            // Marks this entry as a single concrete standard function, not the StandardFunctions
            // root grouping.
            this.type = DTMFunctionType.StandardFunction;

            XmlAttribute attrib = xmlFunc.GetAttributeNode("fdt:name");
            if (attrib != null)
            {
                this.fdtName = attrib.Value;
            }

            attrib = xmlFunc.GetAttributeNode("help");
            if (attrib != null)
            {
                this.Help = attrib.Value;
            }

            attrib = xmlFunc.GetAttributeNode("functionId");
            if (attrib != null)
            {
                this.functionDefinitionId = attrib.Value;
            }

            attrib = xmlFunc.GetAttributeNode("Icon");
            if (attrib != null)
            {
                this.iconPath = attrib.Value;
            }

            //get the AppID which supports the function
            XmlElement applicationIdElem = (XmlElement)xmlFunc.SelectSingleNode("appId:ApplicationId", nsMgr);
            // SelectSingleNode returns null when no appId:ApplicationId child exists, so the cast
            // gives null and appId then stays empty.
            attrib = applicationIdElem != null ? applicationIdElem.GetAttributeNode("applicationId") : null;
            if (attrib != null)
            {
                this.appId = attrib.Value;
            }
        }

        /// <summary>
        /// Gets the function definition ID.
        /// </summary>
        internal string FunctionDefinitionId
        {
            get
            {
                return this.functionDefinitionId;
            }
        }
        /// <summary>
        /// Getsth e icon path for this function.
        /// </summary>
        internal string IconPath
        {
            get
            {
                return this.iconPath;
            }
        }

        /// <summary>
        /// Getsth e AppId which supports this function.
        /// </summary>
        internal string AppId
        {
            get
            {
                return this.appId;
            }
        }

        /// <summary>
        /// Standard functions report the id from their ApplicationId child as the application, not
        /// fdtName, which is stored but never returned here.
        /// </summary>
        protected override void SetData(ref string app, ref string functionId, ref string help)
        {
            app = this.AppId;
            functionId = this.FunctionDefinitionId;
            help = this.help;
        }
    } // End of the class DTMFuncHelperStandardFunction4CET
}
