/*
 * Ensures the active project has a default connection point when this action runs. If no default
 * exists, it builds one from DefaultConnectSettings.xml in the program data directory, or from the
 * catalog entry for the selected protocol. It then sets the frame callback on every connection
 * point and mirrors the default flag into the transient project. If a default already exists, it
 * checks that the active node still supports that default's protocol and otherwise moves the
 * default flag to the Modbus Serial point. The two-argument Execute wraps this work, reports
 * failures and cancels the triggering event when the work fails.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.EventBroker;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Exceptions;
using OEMFDTContainer.Runtime.Xml;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Common.Helpers;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;
using MelteRel.Modbus.ExtensionTypes;
using MelteRel.Modbus.Properties;
using ZallanexElectric.Cet.FrameDtm;
using BusProtocolInfo = OEMFDTContainer.Runtime.BusProtocolInfo;
using DTMCatalogData = OEMFDTContainer.Runtime.DTMCatalogData;

namespace MelteRel.Modbus.Actions
{
    /// <summary>
    /// Registers this class as an action under the given provider id. Besides the action logic, it
    /// publishes and also subscribes to the ModbusDtmError topic, so a DTM start failure ends up
    /// disabling the project and device commands.
    /// </summary>
    [ActionProvider("SoMoveLite:\\ConfigureDefaultConnectionPointAction")]
    public class ConfigureDefaultConnectionPointAction : ActionBase
    {
        #region "Fields"

        /// <summary>
        /// Set only through the PropertyService setter below. AssignContext uses it as the frame
        /// object, so it must be injected before AssignContext runs, or the callback receives null.
        /// </summary>
        IPropertyService propertyService;
        /// <summary>
        /// Read once when the action is constructed. Both DefaultConnectSettings.xml and
        /// AdditionalConnectionSettings.xml are resolved against this directory.
        /// </summary>
        private string programDataDirectory = Utility.ProgramDataDirectory;
        #endregion "Fields"

        #region "Service Dependency"
         /// <summary>
        /// Sets the property service.
        /// </summary>
        /// <value>The property service.</value>
        [ServiceDependency]
        public IPropertyService PropertyService
        {
            // The property has no getter; injection is the only way to supply the service, and
            // reads go through the field.
            set
            {
                propertyService = value;
            }
        }
        #endregion  "Service Dependency"

        #region "Logic"
        /// <summary>
        /// Executes the specified args.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <returns></returns>
        public override bool Execute(object args)
        {
           // Stays false unless the protocol checks below accept the imported DTM. An imported tag
           // that matches none of the three known tags, with a protocol selected, leaves it false,
           // so the switch path is taken instead of the import.
           bool isValidProtocol=false;
            // Holds the extended settings loaded for a Modbus TCP import, so that its IPv6 flag
            // can be applied after the connection point is created.
            ExtDtmImportExportData data = null;
            // Optional file that describes the default connection DTM as import/export XML. Its
            // presence decides between the import path and the catalog-only path.
            string fileForDefaultConnPoint = Path.Combine(programDataDirectory, "DefaultConnectSettings.xml");
            DTMImportExportData defaultConnetionData = null;

            //The default connection point will be set only if there is no default conenction point
            if (ProjectService.DefaultConnectionPoint == null)
            {
                // Assigned by the import path and by the catalog fallback in the catch block.
                // Calls to ConfigureDefaultConnection create their own local connection point and
                // do not touch this variable.
                IConnectionPoint defaultConnectionPoint = null;
                //if the file exists, parse the xml to make it as connection point
                if (File.Exists(fileForDefaultConnPoint))
                {
                    string defConnSettings = FileHelper.ReadAllText(fileForDefaultConnPoint);
                    try
                    {
                        // Any failure while parsing the XML or creating the connection point in
                        // this try block goes to the catch block, which falls back to the catalog.
                        defaultConnetionData = new DTMImportExportData();
                        defaultConnetionData.ImportFromXML(defConnSettings);
                        // The extended settings are loaded before the protocol check, even when
                        // the check later rejects this DTM.
                        if (defaultConnetionData.DeviceTAG == "ModbusTCPCommunicationDTM")
                        {
                            data = SetExtendedDataToConnectionPoint("59629A41-285F-11DB-A98B-0800200C9A66");
                        }
                        // With no selected protocol, any imported DTM is accepted. With one
                        // selected, the DTM's tag must match it, for example tag
                        // ModbusTCPCommunicationDTM with "Modbus TCP" or "Ethernet".
                        if (!string.IsNullOrEmpty(ProjectService.Selectedprotocol))
                        {
                            //To Add specific protocol configuration

                            if (defaultConnetionData.DeviceTAG == "ModbusTCPCommunicationDTM")
                            {
                                if (ProjectService.Selectedprotocol == "Modbus TCP" || ProjectService.Selectedprotocol == "Ethernet")
                                {
                                    isValidProtocol = true;
                                }
                                else
                                {
                                    isValidProtocol = false;
                                }
                            }
                            else if (defaultConnetionData.DeviceTAG == "ModbusSLCommunicationDTM")
                            {
                                if (ProjectService.Selectedprotocol == "Modbus Serial")
                                {
                                    isValidProtocol = true;
                                }
                                else
                                {
                                    isValidProtocol = false;
                                }
                            }
                            else if (defaultConnetionData.DeviceTAG == "CANopen CommunicationDTM")
                            {
                                if (ProjectService.Selectedprotocol == "CANopen")
                                {
                                    isValidProtocol = true;
                                }
                                else
                                {
                                    isValidProtocol = false;                                    
                                }
                            }
                        
                        }
                        else
                        {
                            isValidProtocol=true;
                        }
                        

                        // On a match, the imported DTM is added to the project's DTM list and
                        // turned into a connection point. A null result at either step leaves the
                        // project without a default, and the method does not report this.
                        if (isValidProtocol)
                        {
                            //To add connection point create a new connection point in Soft Starter archive
                            IDTMListItem tentativeDefCnnDTM = ProjectService.ActiveProject.ProjectInternal.DTMs.ImportDTM(defaultConnetionData);
                            if (tentativeDefCnnDTM != null)
                            {
                                defaultConnectionPoint = ProjectService.ActiveProject.AddConnectionPoint(tentativeDefCnnDTM);
                                if (defaultConnectionPoint != null)
                                {
                                    // The point goes online only when IDENTIFY_UC equals
                                    // "IDENTIFY". It is marked as the default in either case.
                                    if (IDENTIFY_UC.Equals("IDENTIFY"))
                                    {
                                        defaultConnectionPoint.GoOnline();
                                    }
                                    defaultConnectionPoint.IsDefault = true;
                                    if (defaultConnetionData.DeviceTAG == "ModbusTCPCommunicationDTM")
                                    {
                                        if (data != null)
                                        {
                                            // The IPv6 flag is copied both to the connection point
                                            // and to the active project, so both follow the
                                            // settings file.
                                            defaultConnectionPoint.IsIPV6 = data.IsIpv6;
                                            ProjectService.ActiveProject.IsIPV6 = data.IsIpv6;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            //To Add specific protocol configuration
                            switch (ProjectService.Selectedprotocol) 
                            { 
                                // Reached when the imported DTM does not match the selected
                                // protocol. For example, tag ModbusSLCommunicationDTM with "Modbus
                                // TCP" selected lands on the Modbus TCP case, and the imported XML
                                // data is discarded. A protocol string outside these cases adds
                                // nothing.
                                case "Modbus Serial":
                                case "":
                                    ConfigureDefaultConnection("59629A40-285F-11DB-A98B-0800200C9A66");  //To Add Modbus Serial instance
                                    break;
                                case "Modbus TCP":
                                case "Ethernet":
                                    ConfigureDefaultConnection("59629A41-285F-11DB-A98B-0800200C9A66");  //To Add Modbus TCP instance
                                    break;                                
                                case "CANopen": 
                                    ConfigureDefaultConnection("5ACF9421-8950-4D76-845D-0DBA019A4944");  //To Add CANOpen instance
                                    break;                                
                            }
                        }


                    }
                    catch (Exception ex)
                    {
                        //If the file is not properly formatted, Create the instance with default values
                        System.Diagnostics.Trace.WriteLine("SoMove::ConfigureDefaultConnectionPointAction::Message" + ex.Message);
                        System.Diagnostics.Trace.WriteLine("SoMove::ConfigureDefaultConnectionPointAction::The Import has failed, mainly due to wrong format, Recreate the Instance with default values");
                        
                        // The fallback first tries the UUID that the code labels Modbus Serial,
                        // and takes the first device type that the catalog returns for it.
                        BusProtocolInfo protocolInfo = new BusProtocolInfo("59629A40-285F-11DB-A98B-0800200C9A66", null);
                        DTMCatalogData.DeviceTypeInfo[] tentativeDevType = CatalogService.Catalog.DeviceTypeSupportingProtocolQuery(protocolInfo);
                        if (tentativeDevType == null || tentativeDevType.Length < 1 || !Utility.ValidDtmInstance(tentativeDevType[0]))
                        {
                            // If no valid Modbus Serial device type is found, it tries the CANopen
                            // UUID. If that also fails, it shows the CANopen driver message and
                            // returns false, which is the only false result of this method.
                            protocolInfo = new BusProtocolInfo("5ACF9421-8950-4D76-845D-0DBA019A4944", null);
                            tentativeDevType = CatalogService.Catalog.DeviceTypeSupportingProtocolQuery(protocolInfo);
                            if (tentativeDevType == null || tentativeDevType.Length < 1 || !Utility.ValidDtmInstance(tentativeDevType[0]))
                            {
                                MessageService.Show(Resources.Message_CANOpenDriverNotInstalled, Resources.Title_Error,
                                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return false;
                            }
                        }
                        System.Diagnostics.Trace.WriteLine("SoMove::ConfigureDefaultConnectionPointAction::ProjectService.ActiveProject.AddConnectionPoint()");
                        // The connection point created here is not marked as default and does not
                        // go online, unlike the points created on the other paths.
                        defaultConnectionPoint = ProjectService.ActiveProject.AddConnectionPoint(tentativeDevType[0]);
                    }
                }
                else
                {
                    //Create a new connection point if a connection point config file not supplied
                    if (string.IsNullOrEmpty(ProjectService.Selectedprotocol))
                    {
                        // With no file and no selected protocol, the first valid protocol is used,
                        // in this order: Modbus Serial, then Modbus TCP. CANopen is requested
                        // without a validity check, so ConfigureDefaultConnection shows its
                        // not-installed message if that also fails.
                        if (IsValidDeviceInfo("59629A40-285F-11DB-A98B-0800200C9A66"))
                        {
                            ConfigureDefaultConnection("59629A40-285F-11DB-A98B-0800200C9A66");
                        }
                        else if (IsValidDeviceInfo("59629A41-285F-11DB-A98B-0800200C9A66"))
                        {
                            ConfigureDefaultConnection("59629A41-285F-11DB-A98B-0800200C9A66");
                        }
                        else
                        {
                            ConfigureDefaultConnection("5ACF9421-8950-4D76-845D-0DBA019A4944");
                        }
                    }
                    else if (ProjectService.Selectedprotocol == "Modbus Serial")
                    {
                        System.Diagnostics.Trace.WriteLine("SoMove::ConfigureDefaultConnectionPointAction::Create the Instance with default values");
                        ConfigureDefaultConnection("59629A40-285F-11DB-A98B-0800200C9A66");  //To Add Modbus Serial instance
                    }
                    else if (ProjectService.Selectedprotocol == "Modbus TCP" || ProjectService.Selectedprotocol == "Ethernet")
                    {
                        ConfigureDefaultConnection("59629A41-285F-11DB-A98B-0800200C9A66");  //To Add Modbus TCP instance
                    }
                    else if (ProjectService.Selectedprotocol == "CANopen")
                    {
                        ConfigureDefaultConnection("5ACF9421-8950-4D76-845D-0DBA019A4944");  //To Add CANOpen instance
                    }
                }

                // Every connection point in the project gets the frame callback, including points
                // that existed before this run and not just the new default.
                foreach (ConnectionPoint connectionPoint in ProjectService.ActiveProject.ConnectionPoints)
                {
                    //assign context to all ConnectionPoints in the project
                    AssignContext(connectionPoint);
                }

                //In this case only, we need to also reset the TransientProject const point and assign the same connection point as
                //default seting
                if ((ProjectService.ActiveProject != ProjectService.TransientProject)																		//If there is no open project In ProjectService, Transient project 
                    && (ProjectService.DefaultConnectionPoint != null))																			             //and Connection Point is created
                {
                    // The transient project's points are matched to the new default by name, so
                    // exactly the points with that name become default and all others are cleared.
                    foreach (IConnectionPoint conPoint in ProjectService.TransientProject.ConnectionPoints)
                    {
                        if (conPoint.Name == ProjectService.DefaultConnectionPoint.Name)
                        {
                            conPoint.IsDefault = true;
                        }
                        else
                        {
                            conPoint.IsDefault = false;
                        }
                    }
                }
            }
            else
            {
                // A default already exists. When it is the Modbus TCP point and an active node is
                // present, the node's required protocols decide whether the point stays default.
                if (ProjectService.DefaultConnectionPoint.Name == "Modbus TCP Communication DTM")
                {
                    bool isNodeSupportMTcp = false;
                    if (ProjectService.ActiveNode != null)
                    {
                        foreach (BusProtocolInfo protocol in ProjectService.ActiveNode.DeviceTypeInformation.RequiredProtocols)
                        {
                            // The UUID comparison ignores case. On a match, the IPv6 flag is
                            // refreshed from AdditionalConnectionSettings.xml.
                            if (string.Compare(protocol.FdtUUID, "59629A41-285F-11DB-A98B-0800200C9A66", true) == 0)
                            {
                                isNodeSupportMTcp = true;
                                data = SetExtendedDataToConnectionPoint(protocol.FdtUUID);
                                if (data != null)
                                {
                                    ProjectService.DefaultConnectionPoint.IsIPV6 = data.IsIpv6;
                                }
                            }
                        }
                        // If the node does not require Modbus TCP, the point named Modbus Serial
                        // Communication DTM becomes default and all others are cleared. If no
                        // point has that name, the project ends up with no default.
                        if (!isNodeSupportMTcp)
                        {
                            foreach (IConnectionPoint conPoint in ProjectService.ActiveProject.ConnectionPoints)
                            {
                                if (conPoint.Name == "Modbus Serial Communication DTM")
                                {
                                    conPoint.IsDefault = true;
                                }
                                else
                                {
                                    conPoint.IsDefault = false;
                                }
                            }
                        }
                    }
                }
                else if (ProjectService.DefaultConnectionPoint.Name == "CANopen CommunicationDTM")
                {
                    // Same check as for Modbus TCP, but against the CANopen UUID, and with no
                    // settings to refresh when it matches.
                    bool isNodeSupportCanOpen = false;
                    if (ProjectService.ActiveNode != null)
                    {
                        foreach (BusProtocolInfo protocol in ProjectService.ActiveNode.DeviceTypeInformation.RequiredProtocols)
                        {
                            if (string.Compare(protocol.FdtUUID, "5ACF9421-8950-4D76-845D-0DBA019A4944", true) == 0)
                            {
                                isNodeSupportCanOpen = true;
                            }
                        }
                        if (!isNodeSupportCanOpen)
                        {
                            foreach (IConnectionPoint conPoint in ProjectService.ActiveProject.ConnectionPoints)
                            {
                                if (conPoint.Name == "Modbus Serial Communication DTM")
                                {
                                    conPoint.IsDefault = true;
                                }
                                else
                                {
                                    conPoint.IsDefault = false;
                                }
                            }
                        }
                    }
                }

            }
            // Reached on every path except the failed catalog fallback, including paths that
            // created no connection point.
            return true;
        }

        /// <summary>
        /// Validate DTMs with Device Identifyer
        /// </summary>
        /// <param name="fdtUUID"></param>
        /// <returns></returns>
        bool IsValidDeviceInfo(string fdtUUID)
        {
            // Valid means the catalog returns at least one device type for the protocol and the
            // first one passes Utility.ValidDtmInstance. Later entries are never examined.
            var protocolInfo = new BusProtocolInfo(fdtUUID, null);
            DTMCatalogData.DeviceTypeInfo[] tentativeDevType = CatalogService.Catalog.DeviceTypeSupportingProtocolQuery(protocolInfo);
            if (tentativeDevType != null && tentativeDevType.Length != 0 && Utility.ValidDtmInstance(tentativeDevType[0]))
            {
                return true;
            }
            return false;
        }

        ExtDtmImportExportData SetExtendedDataToConnectionPoint(string fdtUUID)
        {
            // This empty instance is returned when the settings file is missing or reading it
            // throws, so callers then get the defaults of ExtDtmImportExportData instead of the
            // saved values.
            ExtDtmImportExportData defCPointData = new ExtDtmImportExportData();

            string fileForDefConnPointAd = Path.Combine(programDataDirectory, "AdditionalConnectionSettings.xml");
            if (File.Exists(fileForDefConnPointAd))
            {
                try
                {
                    using (Stream stream = System.IO.File.Open(fileForDefConnPointAd, System.IO.FileMode.Open))
                    {
                        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                        bFormatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
                        bFormatter.Binder = new MelteRel.Modbus.Views.ScanDevicePersistanceUtility.PersistedDeviceInfoBinder();
                        defCPointData = (ExtDtmImportExportData)bFormatter.Deserialize(stream);
                    }
                }
                catch (Exception)
                {
                }
            }

            return defCPointData;
        }

        /// <summary>
        /// Shared by the no-file path and the protocol-mismatch path. It creates a connection point
        /// from the first valid catalog device type for the UUID, goes online when IDENTIFY_UC
        /// equals "IDENTIFY", marks the point as default, and for Modbus TCP applies the saved IPv6
        /// flag.
        /// </summary>
        void ConfigureDefaultConnection(string connectionPointUuid)
        {
            IConnectionPoint defaultConnectionPoint = null;
            DTMCatalogData.DeviceTypeInfo[] tentativeDevType = null;
            BusProtocolInfo protocolInfo = null;
            //Set default connection point for the given protocol
            protocolInfo = new BusProtocolInfo(connectionPointUuid, null);
            tentativeDevType = CatalogService.Catalog.DeviceTypeSupportingProtocolQuery(protocolInfo);
            if (tentativeDevType != null && tentativeDevType.Length != 0 && Utility.ValidDtmInstance(tentativeDevType[0]))
            {
                defaultConnectionPoint = ProjectService.ActiveProject.AddConnectionPoint(tentativeDevType[0]);
                if (defaultConnectionPoint != null)
                {
                    if (IDENTIFY_UC.Equals("IDENTIFY"))
                    {
                        defaultConnectionPoint.GoOnline();
                    }
                    defaultConnectionPoint.IsDefault = true;
                    if (connectionPointUuid == "59629A41-285F-11DB-A98B-0800200C9A66")
                    {
                        ExtDtmImportExportData data = SetExtendedDataToConnectionPoint("59629A41-285F-11DB-A98B-0800200C9A66");
                        if (data != null)
                        {
                            defaultConnectionPoint.IsIPV6 = data.IsIpv6;
                        }
                    }
                }
            }
            else
            {
                // When the protocol has no valid device type, the user is told the Modbus DTM is
                // not installed, and no connection point is created.
                MessageService.Show(Resources.Message_ModbusDTMNotInstalled_Common, Resources.Title_InstallerInformation,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);    
            }
            //The connection point should be online so that we will get it configured properly.
            if (defaultConnectionPoint != null)
            {
                // The DTM's current parameters are read and assigned straight back through the
                // setter while the proxy is open. The using block disposes the proxy afterwards.
                using (IDTMProxy tmpDTM = defaultConnectionPoint.DTMListItem.OpenDTM())
                {
                    DTMParameterXml dtmParameters = tmpDTM.DTMParameters;
                    tmpDTM.DTMParameters = dtmParameters;
                }
            }
        }

        /// <summary>
        /// Links a connection point's DTM to the application frame. This happens only when the
        /// point has a DTM list item and its FDT object implements ICetDtmCore; otherwise the
        /// method does nothing.
        /// </summary>
        public void AssignContext(IConnectionPoint connectionPoint)
        {
            //assign other properties
            if (connectionPoint != null)
            {
                if (connectionPoint.DTMListItem != null)
                {
                    using (IDTMProxy conPointDtm = connectionPoint.DTMListItem.OpenDTM())
                    {
                        ICetDtmCore cetDTM = conPointDtm.FDTDTM as ICetDtmCore;
                        // The property service is passed as the frame. If it does not implement
                        // ICetFrame, the callback is set to null.
                        ICetFrame cetFrame = propertyService as ICetFrame;
                        if (cetDTM != null)
                        {
                            // The DTM is identified by the proxy's DTMID. The result does not
                            // change what happens next, because the method ends either way.
                            int result = cetDTM.SetFrameCallback(conPointDtm.DTMID, cetFrame);
                            if (result == 0)
                                return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Executes the specified sender.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The args.</param>
        public override void Execute(object sender, object args)
        {
            // The args are cast with 'as', so callers that pass anything other than
            // CancelEventArgs run the action without cancellation feedback.
            CancelEventArgs eventArgs = args as CancelEventArgs;
            bool bResult = false;
            try
            {
                // bResult keeps its false value if Execute throws, so every caught exception also
                // leads to Cancel being set below.
                bResult = Execute(null);
            }
            catch (DTMStartException dsex)
            {
                // Checks whether the first character of the localized success message belongs to
                // the OtherLetter Unicode category. If so, it fires the ModbusDtmError topic,
                // which disables commands, shows the fonts message, and keeps the application
                // running.
                if (char.GetUnicodeCategory(Resources.Message_ConnectionSuccessful[0]) == System.Globalization.UnicodeCategory.OtherLetter)
                {
                    WorkItem.EventTopics["SoMoveLite:\\ModbusDtmError"].Fire(this, null,
                                                                               WorkItem,
                                                                               PublicationScope.Global);

                    MessageService.Show(Resources.DT_Message_ChineseFontsAreNotInstalled, Resources.Title_Error,
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    // In every other DTM start failure, the error message is formatted with the
                    // exception message and stack trace, and the application exits.
                    string errMsg = string.Format(Resources.Message_ModbusCommDTMInitError, dsex.Message, dsex.StackTrace);
                    MessageService.Show(errMsg, Resources.Title_Error, MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    Application.Exit();
                }
            }
            catch (Exception ex)
            {
                // Any other exception is handled the same way: show the formatted error, then
                // exit.
                string errMsg = string.Format(Resources.Message_ModbusCommDTMInitError, ex.Message, ex.StackTrace);
                MessageService.Show(errMsg, Resources.Title_Error, MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                Application.Exit();

            }
            if (eventArgs != null)
            {
                // The triggering event is cancelled exactly when the action did not succeed,
                // whether Execute returned false or threw.
                eventArgs.Cancel = (bResult == false) ? true : false;
            }
        }
        #endregion "Logic"

        #region "Implementation of ISubscriber"

        /// <summary>
        /// Used to fire event when the Modbus DTM fails to start
        /// </summary>
        [EventPublication("SoMoveLite:\\ModbusDtmError", PublicationScope.Global)]
        public event EventHandler<EventArgs> ProjectClean
        {
            // The add and remove accessors only update the private delegate below. Publishing in
            // this file goes through WorkItem.EventTopics by topic name, not through this field.
            add { _modbusDtmError += value; }
            remove { _modbusDtmError -= value; }
        }

        private EventHandler<EventArgs> _modbusDtmError;

        /// <summary>
        /// This method disables all the commands to handle ModbusDtm Configuration exception
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        [EventSubscription("SoMoveLite:\\ModbusDtmError")]
        public void OnModbusDtmError(object sender, EventArgs args)
        {
            // Runs on the ModbusDtmError topic and disables ten commands by their registered
            // names. The affected commands are project creation and opening, connection editing,
            // device load/store, identify and connect, device conversion, recent projects and
            // loader import.
            WorkItem.Commands["SoMove::File::NewProject"].Status = CommandStatus.Disabled;
            WorkItem.Commands["SoMove::File::OpenProject"].Status = CommandStatus.Disabled;
            WorkItem.Commands["EditMonoConnection"].Status = CommandStatus.Disabled;
            WorkItem.Commands["SoMove::Device::StoreValuesToDevice"].Status = CommandStatus.Disabled;
            WorkItem.Commands["SoMove::Device::LoadValuesFromDevice"].Status = CommandStatus.Disabled;
            WorkItem.Commands["IdentifyPhysicalDevice"].Status = CommandStatus.Disabled;
            WorkItem.Commands["SoMove::Device::ConnectToDevice"].Status = CommandStatus.Disabled;
            WorkItem.Commands["SoMove::File::Loader::DeviceConversion"].Status = CommandStatus.Disabled;
            WorkItem.Commands["SoMove::File::RecentProjects"].Status = CommandStatus.Disabled;
            WorkItem.Commands["SoMove::File::Loader::ImportLoaderFile"].Status = CommandStatus.Disabled;
        }
        #endregion
    }
}
