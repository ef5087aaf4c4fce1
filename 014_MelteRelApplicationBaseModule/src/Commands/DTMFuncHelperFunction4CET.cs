using System.Collections;
using System.Collections.Generic;
using System.Xml;

using OEMFDTContainer.Runtime;

namespace MelteRel.ApplicationBase.Module.Commands
{
    /// <summary>
    /// Stores information about FDT Functions
    /// </summary>
    internal class DTMFuncHelperFunction4CET : DTMFuncHelperBase4CET
    {
        //****************************************************************
        // Internal class variables
        //

        /// <summary>
        /// Label of this function.
        /// </summary>
        private string label = string.Empty;

        /// <summary>
        /// FDT name of this function.
        /// </summary>
        private string fdtName = string.Empty;

        /// <summary>
        /// Does this function provide a user interface?
        /// </summary>
        private bool hasGUI;

        /// <summary>
        /// Does this function provide print/report possibility?
        /// </summary>
        private bool printable;

        /// <summary>
        /// Can the ChildFrame this function is running in be resized?
        /// </summary>
        private bool resizable;

        /// <summary>
        /// Function ID from DTM.
        /// </summary>
        private string functionDefinitionID = string.Empty;

        /// <summary>
        /// Path to icon for this function.
        /// </summary>
        private string iconPath = string.Empty;

        /// <summary>
        /// List of application IDs this function can be run for.
        /// </summary>
        private ArrayList applicationIds;

        /// <summary>
        /// Constructor.
        /// Sets all variables.
        /// </summary>
        /// <param name="xmlFunc">Function XmlElement.</param>
        /// <param name="nsMgr">Xml Namespace Manager.</param>
        internal DTMFuncHelperFunction4CET(XmlElement xmlFunc,
            XmlNamespaceManager nsMgr)
            : base(xmlFunc, nsMgr)
        {
            // Marks this entry as a single concrete function rather than one of the Functions or
            // StandardFunctions root groupings.
            this.type = DTMFunctionType.Function;

            XmlAttribute attrib = xmlFunc.GetAttributeNode("label");
            if (attrib != null)
            {
                this.label = attrib.Value;
            }

            // The prefixed name "fdt:name" is matched as written, so an element whose FDT
            // namespace uses another prefix leaves fdtName empty.
            attrib = xmlFunc.GetAttributeNode("fdt:name");
            if (attrib != null)
            {
                this.fdtName = attrib.Value;
            }

            // Help goes through the base property, while SetData reads the base field, so both
            // paths must keep naming the same storage.
            attrib = xmlFunc.GetAttributeNode("help");
            if (attrib != null)
            {
                this.Help = attrib.Value;
            }

            // XmlConvert.ToBoolean accepts only "true", "false", "1" or "0" with surrounding
            // whitespace; any other text throws a FormatException, which the caller wraps as a
            // context menu analysis error.
            attrib = xmlFunc.GetAttributeNode("hasGUI");
            if (attrib != null)
            {
                this.hasGUI = XmlConvert.ToBoolean(attrib.Value);
            }

            attrib = xmlFunc.GetAttributeNode("printable");
            if (attrib != null)
            {
                this.printable = XmlConvert.ToBoolean(attrib.Value);
            }

            // Read even when hasGUI is false; the value only matters for functions that open a
            // user interface.
            attrib = xmlFunc.GetAttributeNode("resizable");
            if (attrib != null)
            {
                this.resizable = XmlConvert.ToBoolean(attrib.Value);
            }

            attrib = xmlFunc.GetAttributeNode("functionId");
            if (attrib != null)
            {
                this.functionDefinitionID = attrib.Value;
            }

            // The attribute name is case sensitive, so "Icon" and "icon" are different attributes
            // and a lower-case spelling is ignored.
            attrib = xmlFunc.GetAttributeNode("Icon");
            if (attrib != null)
            {
                this.iconPath = attrib.Value;
            }
        }

        /// <summary>
        /// Gets the function label.
        /// </summary>
        internal string Label
        {
            get
            {
                return this.label;
            }
        }

        /// <summary>
        /// Gets the function's name. 
        /// This is not the applicationId.
        /// </summary>
        internal string FdtName
        {
            get
            {
                return this.fdtName;
            }
        }

        /// <summary>
        /// Does this function have a user interface?
        /// </summary>
        internal bool HasGUI
        {
            get
            {
                return this.hasGUI;
            }
        }

        /// <summary>
        /// Does this function have a print possibility/report?
        /// </summary>
        internal bool Printable
        {
            get
            {
                return this.printable;
            }
        }

        /// <summary>
        /// Can the ChildFrame this function is running in be resized?
        /// Only used if HasGUI is true.
        /// </summary>
        internal bool Resizable
        {
            get
            {
                return this.resizable;
            }
        }

        /// <summary>
        /// Gets the function definition ID.
        /// </summary>
        internal string FunctionDefinitionID
        {
            get
            {
                return this.functionDefinitionID;
            }
        }

        /// <summary>
        /// Gets the icon path for this function.
        /// </summary>
        internal string IconPath
        {
            get
            {
                return this.iconPath;
            }
        }

        /// <summary>
        /// Gets the applicationIds.
        /// </summary>
        internal ArrayList ApplicationIds
        {
            // Nothing in this class assigns applicationIds, so this returns null unless something
            // outside the constructor sets it.
            get
            {
                return this.applicationIds;
            }
        }

        /// <summary>
        /// For plain functions the FDT name serves as the application id, unlike standard
        /// functions, which take it from a child ApplicationId element.
        /// </summary>
        protected override void SetData(ref string appId, ref string functionId, ref string help)
        {
            appId = this.FdtName;
            functionId = this.FunctionDefinitionID;
            help = this.help;
        }

    }   // End of the class DTMFuncHelperFunction4CET
}
