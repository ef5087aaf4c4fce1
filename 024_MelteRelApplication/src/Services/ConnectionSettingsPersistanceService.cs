/*
 * Writes the settings of the project's default connection point into files under the program-data
 * directory, for later use. Each public method reads ProjectService.DefaultConnectionPoint on
 * every call. Two of them export that connection point's DTM as XML through the active project and
 * write the text to a file. The third uses BinaryFormatter to write an ExtDtmImportExportData
 * object that carries only the IPv6 flag. No state is kept between calls, and each call replaces
 * its target file. When the program-data directory is null or empty nothing is written, but the
 * DTM-exporting methods still run the export first.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.ObjectBuilder;
using OEMFDTContainer.Runtime;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Interface.Services;
using MelteRel.Modbus.ExtensionTypes;

namespace MelteRel.Application.Services
{
    /// <summary>
    /// This service persists the current settings for future usage
    /// </summary>
    [Service(typeof(IConnectionSettingsPersistanceService))]
    public class ConnectionSettingsPersistanceService : IConnectionSettingsPersistanceService
    {
        #region Variables & Properties

        /// <summary>
        /// WorkItem
        /// </summary>
        private WorkItem workItem;

        /// <summary>
        /// ProjectService
        /// </summary>
        private readonly IProjectService projectService;
        private IProjectService ProjectService
        {
            get { return projectService; }
        }

        #endregion

        #region IConnectionSettingsPersistanceService Members

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="workItem">WorkItem</param>
        /// <param name="projectService">Project Service</param>
        [InjectionConstructor]
        public ConnectionSettingsPersistanceService([ServiceDependency] WorkItem workItem, [ServiceDependency(Required = true)] IProjectService projectService)
        {
            this.workItem = workItem;
            this.projectService = projectService;
        }

        /// <summary>
        /// Serializes the current last connection settings to Additional Connection Settings file
        /// </summary>
        public void PersistAdditionalConnectionSettings()
        {
            // Despite the .xml name, this file receives BinaryFormatter output, so it has to be
            // read back with a BinaryFormatter and not with an XML parser.
            const string addnlConnSettingsFile = "AdditionalConnectionSettings.xml";
            string programDataDirectory = Utility.ProgramDataDirectory;
            ExtDtmImportExportData portSettingData = new ExtDtmImportExportData();
            if (!String.IsNullOrEmpty(programDataDirectory))
            {
                // The name must match exactly. For any other connection point, IsIpv6 keeps
                // whatever value the new ExtDtmImportExportData object was constructed with.
                if (ProjectService.DefaultConnectionPoint.Name == "Modbus TCP Communication DTM")
                {
                    if (ProjectService.DefaultConnectionPoint.IsIPV6)
                        portSettingData.IsIpv6 = true;
                    else
                        portSettingData.IsIpv6 = false;
                }

                // FileMode.Create truncates an existing file, so every call replaces the
                // previously stored data instead of appending to it.
                using (Stream stream = File.Open(Path.Combine(programDataDirectory, addnlConnSettingsFile), FileMode.Create))
                {
                    BinaryFormatter binaryFormatter = new BinaryFormatter();
                    binaryFormatter.Serialize(stream, portSettingData);
                }
            }
        }

        /// <summary>
        /// Method to persist default connection to DefaultConnectSettings.xml
        /// </summary>
        public void PersistDefaultConnectionSettings()
        {
            string programDataDirectory = Utility.ProgramDataDirectory;
            // The export runs before the directory check, so an exception from it is thrown even
            // when nothing would be written.
            DTMImportExportData dtmExportData = ProjectService.ActiveProject.ProjectInternal.DTMs.ExportDTM(ProjectService.DefaultConnectionPoint.DTMListItem.DTMID, ExportType.XML);
            if (!String.IsNullOrEmpty(programDataDirectory))
            {
                // WriteAllText overwrites any existing DefaultConnectSettings.xml.
                File.WriteAllText(Path.Combine(programDataDirectory, "DefaultConnectSettings.xml"), dtmExportData.ExportToXML());
            }
        }

        /// <summary>
        /// Method to persist Protocol specific settings
        /// </summary>
        public void PersistProtocolSepcificSettings()
        {
            const string serialFile = "ModbusSerial.xml";
            const string macTCPFile = "ModbusTCP.xml";
            const string macCANOpen = "CanOpen.xml";
            const string ethernet   = "Ethernet.xml";
            string fileName = string.Empty;
            string programDataDirectory = Utility.ProgramDataDirectory;
            var connectionPoint = ProjectService.DefaultConnectionPoint;
            // The export happens whatever the connection point's name is, even when no file name
            // is chosen below.
            DTMImportExportData dtmExportData = ProjectService.ActiveProject.ProjectInternal.DTMs.ExportDTM(connectionPoint.DTMListItem.DTMID, ExportType.XML);

            // These are exact, case-sensitive name comparisons. For example, a "Modbus TCP
            // Communication DTM" point with IsIPV6 true is saved to Ethernet.xml, and with IsIPV6
            // false to ModbusTCP.xml.
            if (connectionPoint.Name == "Modbus Serial Communication DTM" && !String.IsNullOrEmpty(programDataDirectory))
            {
                fileName = Path.Combine(programDataDirectory, serialFile);
            }

            if (connectionPoint.Name == "Modbus TCP Communication DTM" && !String.IsNullOrEmpty(programDataDirectory))
            {
                if (connectionPoint.IsIPV6)
                {
                    fileName = Path.Combine(programDataDirectory, ethernet);
                }
                else
                {
                    fileName = Path.Combine(programDataDirectory, macTCPFile);
                }
            }

            if (connectionPoint.Name == "CANopen CommunicationDTM" && !String.IsNullOrEmpty(programDataDirectory))
            {
                fileName = Path.Combine(programDataDirectory, macCANOpen);
            }

            // An empty fileName here means no name matched or the directory is missing, and then
            // the exported XML is discarded.
            if (!String.IsNullOrEmpty(fileName))
            {
                File.WriteAllText(fileName, dtmExportData.ExportToXML());
            }
        }

        #endregion
    }
}
