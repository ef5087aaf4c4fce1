/*
 * Imports a drive configuration from a spreadsheet into a new project. Execute(object) gets a file
 * path from the action arguments or from a file picker, then closes the open project. DataExcel
 * reads the rows through ExcelConfiguratorDataService, and ImportOperation packs them into a
 * Base64 payload inside an ImportArg XML element. That payload drives a DTM import into a new
 * project in the temp folder, which is attached under the default connection point and made
 * active. Execute(sender, args) wraps the run in a busy status, records Success or Failed on the
 * arguments and closes the project after a failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using ExcelConfiguratorModel;
using ExcelConfiguratorService;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using MelteRel.Application.Properties;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Common.Actions;
using MelteRel.ApplicationBase.Common.Helpers;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;
using OEMFDTContainer.Runtime;
using DTMCatalogData = OEMFDTContainer.Runtime.DTMCatalogData;

namespace MelteRel.Application.Actions {
    [ActionProvider(true, "SoMoveLite:\\ImportExcelAction")]
    public class ImportExcelAction : ProgressActionBase {
        #region Properties

        [ServiceDependency]
        public IPS3DBService PS3DBService { get; set; }

        [ServiceDependency]
        public IShellUIService ShellService { get; set; }

        private string _fileName;
        /// <summary>
        /// Supported drive identifiers from application settings; GetDeviceInfoExcel matches
        /// references against the first four characters of each entry.
        /// </summary>
        readonly System.Collections.ICollection _drives = Settings.Default.supportedDtms;

        #endregion

        #region ActionBase Overrides

        public override bool Execute(object args2) {

            // A null or non-matching argument becomes an empty-path argument, which sends the user
            // to the file picker.
            var args = args2 as ActionEventArgs<string> ?? new ActionEventArgs<string>(string.Empty);
            _fileName = args.Data;

            if (string.IsNullOrEmpty(_fileName)) {
                _fileName = Utility.RequestUserForFile(ShellService.GetShellHandle(), Resources.DT_Setting_LoaderOrGraphicalDisplayTerminalExtensionFilter);

                ShellService.RefreshMainClientArea();
                if (string.IsNullOrEmpty(_fileName)) {
                    // Cancel marks that no file was chosen, so the wrapping Execute(sender, args)
                    // returns without setting any action state.
                    args.Cancel = true;
                    return false;
                }
            }

            var closeArgs = new CancelEventArgs(false);

            // The current project is closed first because the import creates a new one; if that
            // close is cancelled nothing is imported.
            ActionCatalog.Execute("SoMove:\\Common\\CloseProjectAction", WorkItem, null, closeArgs);
            if (closeArgs.Cancel) {
                args.Cancel = true;
                return false;
            }

            var executeOk = DataExcel(_fileName);
            if (!executeOk) {
                MessageService.Show(Resources.Import_Fail, Resources.Import_Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            return executeOk;

        }

        /// <summary>
        /// Returns false for an empty path or when the reader returns null; otherwise returns the
        /// result of ImportOperation.
        /// </summary>
        private bool DataExcel(string fileName)
        {
            bool sucess = false;


            if (!string.IsNullOrEmpty(fileName))
            {
                var objConfig = new List<ExcelReadConfiguratorModel>();
                var service = new ExcelConfiguratorDataService();

                objConfig = service.GetDriveData(fileName);
                if (objConfig != null)
                {
                    sucess = ImportOperation(objConfig);
                }

            }

            return sucess;
        }

        private bool ImportOperation(List<ExcelReadConfiguratorModel> objConfig)
        {
            try
            {
                // Header values come from the first row only; an empty list throws here and the
                // catch below turns that into false.
                var reference = objConfig?[0].DeviceReference;
                var version = objConfig?[0].Version;
                var slotA = objConfig?[0].OptionModuleSlotA;
                var slotB = objConfig?[0].OptionModuleSlotB;
                var slotC = objConfig?[0].OptionModuleSlotC;
                // Each row becomes Code|Value and rows are joined with $, so rows (P1,10) and
                // (P2,20) give P1|10$P2|20.
                var dataList = objConfig
                    ?.Select(x => $"{x.Code}|{x.Value}")
                    .Aggregate((y, z) => $"{y}${z}");

                if (!string.IsNullOrEmpty(dataList) && !string.IsNullOrEmpty(reference))
                {
                    var sheetname = Encoding.ASCII.GetBytes("2");
                    var data = Encoding.ASCII.GetBytes(dataList);
                    // ProgID receives the matching supported-drive entry, or an empty string if
                    // none matches; the boolean result is discarded.
                    GetDeviceInfoExcel(reference, false, out var ProgID);
                    var offsetData = Encoding.ASCII.GetBytes(data.Length.ToString());
                    var offsetSheetData = Encoding.ASCII.GetBytes($@"{reference}|{version}|{slotA}|{slotB}|{slotC}");
                    var offset = Encoding.ASCII.GetBytes(offsetSheetData.Length.ToString());
                    // Payload layout: the ASCII "2", one byte holding the digit count of the
                    // header length, those digits, one byte holding the digit count of the data
                    // length, those digits, then the header reference|version|slotA|slotB|slotC,
                    // then the data. For an 11-byte header and 350-byte data this gives "2", 0x02,
                    // "11", 0x03, "350", header, data.
                    var fileData = sheetname.Concat(new[] { (byte)offset.Length }).Concat(offset).Concat(new byte[] { (byte)offsetData.Length }).Concat(offsetData).Concat(offsetSheetData).Concat(data).ToArray();
                    var publishedData = Convert.ToBase64String(fileData);

                    var workDirectory = FileHelper.CheckAndGetProjectTempPath();


                    DTMCatalogData.DeviceTypeInfo[] typeInfos = CatalogService.GetDeviceTypes(DTMType.Device);
                    DTMCatalogData.DeviceTypeInfo deviceInfo = null;

                    // Takes the first catalogued device type whose DTM ProgID equals the one
                    // derived from the reference; deviceInfo stays null if none matches.
                    foreach (var item in typeInfos)
                    {
                        if (item.DTM.ProgID == ProgID)
                        {
                            deviceInfo = item;
                            break;
                        }
                    }

                    //Non-Supporting Drives
                    if (!PS3DBService.SupportsLoaderExcel(ProgID))
                    {
                        this.DisplayErrorMessage(string.Format(Resources.Message_Import_XLS_Not_Supported, ProgID),
                            Resources.Title_Import_GDT);
                        return false;
                    }
                    var devInfo = new DTMDeviceTypeInfo(deviceInfo);
                    var argumentsBuilder = new StringBuilder();
                    var settings = new XmlWriterSettings
                    {
                        Encoding = Encoding.UTF8,
                        Indent = true,
                        OmitXmlDeclaration = true,
                    };

                    // The argument XML has no declaration and carries the Base64 payload in a Data
                    // child of ImportArg, with formatId set to ExcelData.
                    var xmlTextWriter = XmlWriter.Create(argumentsBuilder, settings);
                    xmlTextWriter.WriteStartDocument();
                    xmlTextWriter.WriteStartElement("ImportArg");
                    xmlTextWriter.WriteAttributeString(null, "formatId", null, "ExcelData");
                    xmlTextWriter.WriteElementString("Data", publishedData);
                    xmlTextWriter.WriteEndElement();
                    xmlTextWriter.WriteEndDocument();
                    xmlTextWriter.Close();

                    var arguments = Encoding.UTF8.GetBytes(argumentsBuilder.ToString());
                    var dtmDeviceData = new DTMImportExportData(devInfo, string.Empty, string.Empty, arguments, DTMImportExportData.DTMExportFormatEnum.XML);

                    // A project must exist before the DTM can be imported; if creation leaves
                    // Project null, the import fails.
                    ProjectService.CreateProject(workDirectory);
                    Cursor.Current = Cursors.WaitCursor;

                    if (this.ProjectService.Project == null)
                    {
                        return false;
                    }

                    IDTMListItem projectDTM = ProjectService.Project.ProjectInternal.DTMs.ImportDTM(dtmDeviceData);
                    ProjectService.ActiveNode = ProjectService.Project.AddLogicalDevice(projectDTM);
                    // The default connection point's DTM is opened only long enough to read its
                    // first communication channel, and the imported device is added to the
                    // topology under that channel.
                    using (IDTMProxy projectDevice = ProjectService.DefaultConnectionPoint.DTMListItem.OpenDTM())
                    {
                        ProjectService.ActiveProject.ProjectInternal
                            .Topology.AddDTM(ProjectService.ActiveNode.DTMListItem.DTMID,
                            ProjectService.DefaultConnectionPoint.DTMListItem.DTMID, projectDevice.CommChannels[0].ChannelID, true);
                    }

                    // The new device becomes the context, its default function view is shown and
                    // ProjectActive is published globally.
                    ProjectService.AssignContext(ProjectService.ActiveNode);
                    this.ActionCatalog.Execute("DisplayDefaultFunctionAction", this.WorkItem);

                    this.WorkItem.EventTopics["ProjectActive"].Fire(this, null, this.WorkItem, PublicationScope.Global);



                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Substring-matches the reference against the first four characters of each configured
        /// entry; when several entries match, the last one wins. The supported argument is only a
        /// starting value and is returned unchanged when nothing matches.
        /// </summary>
        public bool GetDeviceInfoExcel(string driveReference, bool supported, out string deviceType)
        {
            deviceType = string.Empty;

            foreach (var drive in _drives)
            {
                if (driveReference.Contains(drive.ToString().Substring(0, 4)))
                {
                    deviceType = drive.ToString();
                    supported = true;
                }
            }

            return supported;
        }
        public override void Execute(object sender, object args)
        {
            var actionEventArgs = args as ActionEventArgs<string>;

            if (actionEventArgs != null)
            {
                _fileName = actionEventArgs.Data;
            }
            else
            {
                _fileName = null;
                actionEventArgs = new ActionEventArgs<string>(string.Empty);
            }

            bool executeSuccessful = ExecuteWithBusyStatus(args: actionEventArgs);

            // A cancel (no file chosen, or the project close refused) leaves ActionState
            // untouched.
            if (actionEventArgs.Cancel)
            {
                return;
            }

            if (executeSuccessful == false)
            {
                // After a failure, any project that was created or left open is closed, with
                // IsDirty and IsNew cleared before the close action runs.
                if (ProjectService.ActiveProject != null)
                {
                    ProjectService.IsDirty = false;
                    ProjectService.IsNew = false;
                    ActionCatalog.Execute("SoMove:\\Common\\CloseProjectAction", WorkItem, null, null);
                }
                actionEventArgs.ActionState = ApplicationBase.Interface.Actions.ActionState.Failed;
            }
            else
            {
                actionEventArgs.ActionState = ApplicationBase.Interface.Actions.ActionState.Success;
            }

            // Clears the path so a later run does not reuse it.
            _fileName = string.Empty;
        }

        #endregion
    }
}
