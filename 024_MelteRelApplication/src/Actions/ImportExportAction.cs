/*
 * Runs the combined import/export dialog for loader, graphic display terminal and spreadsheet
 * configuration files. A preview dialog raises FileSelected on each selection. The handler
 * classifies the file by extension and content, fills the preview fields, enables Import or
 * Export, and stores the path and detected format in filePath and fileFormatType. Execute(object)
 * then reads those fields. Import opens a second dialog and dispatches to the import action for
 * the detected format, either just opening the result or saving it under a user-given name and
 * closing it; Export opens a project file and writes it out through the export action. Cancelled
 * second-step dialogs return to the preview dialog, while completed or failed operations leave the
 * loop.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using ExcelConfiguratorModel;
using ExcelConfiguratorService;
using Microsoft.Practices.CompositeUI;
using MelteRel.Application.Helpers;
using MelteRel.Application.Properties;
using MelteRel.Application.Views;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Common.Controls;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Enumerations;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;

namespace MelteRel.Application.Actions
{
    [ActionProvider("SoMoveLite:\\ImportExportLoaderFileAction")]
    public class ImportExportAction : ActionBase {

        [ServiceDependency(Required = true, Type = typeof(IShellUIService))]
        public IShellUIService ShellService { get; set; }

        [ServiceDependency(Required = true, Type = typeof(IPS3DBService))]
        public IPS3DBService PS3DBService { get; set; }

        #region Private Constants
        /// <summary>
        /// .cfg is shared by loader and graphic display terminal files, which the selection handler
        /// tells apart by content.
        /// </summary>
        private const string CONFIGURATION_FILE_EXT = ".cfg";
        /// <summary>
        /// .psx project files are the only type for which the selection handler enables export.
        /// </summary>
        private const string PROJECT_FILE_EXT = ".psx";
        #endregion Private Constants
        /// <summary>
        /// .xls is compared exactly, ignoring case, so other spreadsheet extensions such as .xlsx
        /// fall through to not-supported.
        /// </summary>
        private const string CONFIGURATION_FILE_EXTEXCEL = ".xls";
        private const int DriveIndex = 0;
        /// <summary>
        /// Creation-date pattern: two-digit day, current-culture abbreviated month name and
        /// four-digit year.
        /// </summary>
        private const string DATE_FORMAT = "dd-MMM-yyyy";

        /// <summary>
        /// Written by the selection handler and read by Execute to choose the import action; it
        /// keeps its last assigned value until another classified file is selected.
        /// </summary>
        private FileFormatType fileFormatType;


        #region ActionBase Overrides
        /// <summary>
        /// Path of the selected file, set by the selection handler and again after the preview
        /// dialog closes; Execute(sender, args) clears it after each run.
        /// </summary>
        private string filePath;

        public override bool Execute(object args) {
            // The loop lets a cancelled second step (import dialog not confirmed, or no save
            // location chosen) reopen the preview dialog through continue; every other path
            // reaches a break.
            while (true) {

                DialogResultEx userSelection;
                using (FileDialogPreview fileDialog = new FileDialogPreview() { })
                {

                    fileDialog.FileSelected += new EventHandler<EventArgs>(fileDialog_EventFileNameChanged);
                    fileDialog.Title = Resources.Title_Import_Export;

                    DialogResult result = fileDialog.ShowDialog(this.ShellService.GetShellHandle());
                    userSelection = fileDialog.DiloagResultEx;
                    filePath = fileDialog.FileName;

                    fileDialog.FileSelected -= new EventHandler<EventArgs>(fileDialog_EventFileNameChanged);
                    fileDialog.Dispose();

                    if (result == DialogResult.OK) {

                        //Import functionality
                        if (userSelection == DialogResultEx.Import) {
                            using (var importFileDialog = new ImportFileDialog()) {
                                importFileDialog.FileName = filePath;
                                importFileDialog.Title = Resources.Title_Import;

                                var importResult = importFileDialog.ShowDialog(this.ShellService.GetShellHandle());
                                var dialogResult = importFileDialog.DiloagResultEx;
                                var selectedFilePath = importFileDialog.FileName;
                                var givenFileName = importFileDialog.UserGivenFileName;
                                importFileDialog.Dispose();
                                this.ShellService.RefreshMainClientArea();

                                // Open imports only, using the path returned by the import dialog.
                                if (importResult == DialogResult.OK && dialogResult == DialogResultEx.Open) {
                                    var targs = new ActionEventArgs<string>(selectedFilePath);
                                    // If fileFormatType matches none of the three formats, no
                                    // action runs and targs keeps its initial state.
                                    if(this.fileFormatType == FileFormatType.Multi_LoaderFile)
                                        ActionCatalog.Execute("SoMoveLite:\\ImportLoaderFileAction", WorkItem, null, targs);
                                    else if(fileFormatType == FileFormatType.GraphicalDisplayTerminalFile)
                                        ActionCatalog.Execute("SoMoveLite:\\ImportGraphicDisplayTerminalFileAction", WorkItem, null, targs);
                                    else if (fileFormatType == FileFormatType.ExcelFile)
                                        ActionCatalog.Execute("SoMoveLite:\\ImportExcelAction", WorkItem, null, targs);

                                    // A failure ends the loop; a success closes the start page and
                                    // then falls through to the final break.
                                    if (targs.ActionState != ActionState.Success) {
                                        //exit from the dialog if import failed
                                        break;
                                    }
                                    else {
                                        //close the start page
                                        ActionCatalog.Execute("SoMoveLite:\\CloseStartPageAction", WorkItem);
                                    }
                                }
                                else if (importResult == DialogResult.OK && dialogResult == DialogResultEx.Save) {
                                    // Save imports the path chosen in the preview dialog, then
                                    // saves the new project under the name given in the import
                                    // dialog and closes it.
                                    var targs = new ActionEventArgs<string>(filePath);
                                    if (this.fileFormatType == FileFormatType.Multi_LoaderFile)
                                        ActionCatalog.Execute("SoMoveLite:\\ImportLoaderSaveFileAction", WorkItem, null, targs);
                                    else if(fileFormatType ==FileFormatType.GraphicalDisplayTerminalFile)
                                        ActionCatalog.Execute("SoMoveLite:\\ImportGraphicDisplayTerminalSaveFileAction", WorkItem, null, targs);
                                    else if (fileFormatType == FileFormatType.ExcelFile)
                                        ActionCatalog.Execute("SoMoveLite:\\ImportExcelAction", WorkItem, null, targs);

                                    if (targs.ActionState != ActionState.Success) {
                                        //exit from the dialog if import failed
                                        break;
                                    }
                                    else {
                                        ActionCatalog.Execute("SoMove:\\Common\\SaveAsProjectAction", WorkItem, null, givenFileName);
                                        ActionCatalog.Execute("SoMove:\\Common\\CloseProjectAction", WorkItem, null, givenFileName);

                                        MessageService.Show(Resources.Message_Project_Save_Success, Resources.Title_Loader, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    }
                                }
                                else {
                                    continue;
                                }
                            }
                        }
                        //Export functionality
                        else if (userSelection == DialogResultEx.Export) {
                            // Export is reachable only when the preview enabled it, which the
                            // selection handler does only for .psx files.
                            var configExportDialogTitle = Resources.Title_Export_MultiLoader_SoMoveMobile_GDT;

                            var savePath = ApplicationBase.Common.Utility.RequestForSaveLocation(ShellService.GetShellHandle(), Resources.DT_Setting_LoaderOrGraphicalDisplayTerminalExtensionFilter, CONFIGURATION_FILE_EXT, configExportDialogTitle);
                            ShellService.RefreshMainClientArea();
                            if (!string.IsNullOrEmpty(savePath)) {

                                string newFilePath = savePath;
                                //Open the archive
                                var openArgs = new ActionEventArgs<string>(filePath);
                                // The project is opened from the preview path; export and close
                                // run only if that open reports Success, and IsDirty is cleared
                                // before closing.
                                ActionCatalog.Execute("SoMove:\\Common\\OpenProjectAction", WorkItem, null,openArgs);
                                if (openArgs.ActionState == ActionState.Success) {
                                    ActionCatalog.Execute("SoMoveLite:\\ExportLoaderOrGraphicalDisplayTerminalFileAction", WorkItem, null, newFilePath);
                                    ShellService.RefreshMainClientArea();
                                    ProjectService.IsDirty = false;
                                    //Close the archive
                                    ActionCatalog.Execute("SoMove:\\Common\\CloseProjectAction", WorkItem, null, newFilePath);
                                }

                            }
                            else {
                                continue;
                            }
                        }
                    }


                    break;
                }
                break;
            }
            // Always returns true; outcomes are reported through the called actions and message
            // boxes.
            return true;
        }

        public override void Execute(object sender, object args) {
            Execute(args);
            // Reset so the next run does not see a stale path.
            filePath = string.Empty;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Refreshes the preview for every selection. An empty or nonexistent path clears all
        /// fields; otherwise the path and creation date are recorded and the file is classified by
        /// extension.
        /// </summary>
        private void fileDialog_EventFileNameChanged(object sender, EventArgs e) {

            FileDialogPreview fileDialog = sender as FileDialogPreview;
            if (fileDialog == null)
                return;

            string selectedFilePath = fileDialog.FileName;
            if (string.IsNullOrEmpty(selectedFilePath) || !File.Exists(selectedFilePath)) {
                SetNotSupported(fileDialog);
                return;
            }

            filePath = selectedFilePath;
            var extentenion = Path.GetExtension(filePath);
            fileDialog.CreatedOn = File.GetCreationTime(filePath).ToString(DATE_FORMAT, DateTimeFormatInfo.CurrentInfo);

            if (extentenion.Equals(CONFIGURATION_FILE_EXT, StringComparison.CurrentCultureIgnoreCase)) {

                //check if device is  loader file or GDT file
                string dtm;
                bool isLoader;
                bool isGDT = false;
                string message;

                //check if Loader file
                LoaderFileValidator.Validate(filePath, out dtm, out message, out isLoader);
                // Loader detection is tried first. Only when it fails is the decoder used to test
                // for a graphic display terminal file, and if the decoder does not load, isGDT
                // stays false.
                if(isLoader)
                {
                    fileFormatType = FileFormatType.Multi_LoaderFile;
                }
                else
                {
                    //since is not Loader file, try for graphic display terminal file
                    DecoderHelper helper = new DecoderHelper();

                    if (helper.LoadDecoder()) {
                        //check for GDT
                        string referealseCode, dtmProgId;
                        //try to get others device information using decoder
                        isGDT = helper.GetDeviceInfo(selectedFilePath, CONFIGURATION_FILE_EXT, out dtm, out referealseCode, out dtmProgId);
                        if (isGDT)
                            fileFormatType = FileFormatType.GraphicalDisplayTerminalFile;
                    }

                }
                //now check if device supported
                bool isSuppported = false;
                // dtm may hold several device references separated by '|'. The file counts as
                // supported if any one passes either loader check, so A|B with only B supported
                // gives true.
                if (!string.IsNullOrEmpty(dtm)) {
                    foreach (string device in dtm.Split(new char[] { '|' })) {
                        isSuppported |= (PS3DBService.SupportsLoader(device) || PS3DBService.SupportsLoaderEx(device)); //for multiple
                    }
                }

                // A recognised file is marked valid, and import is enabled only when it is
                // supported; export is never offered for .cfg files. An unrecognised .cfg file
                // keeps its creation date but shows placeholders.
                if (isLoader || isGDT) {
                    fileDialog.DeviceName = dtm;
                    fileDialog.EnableImport = isSuppported;
                    fileDialog.EnableExport = false;
                    fileDialog.Supported = isSuppported ? Resources.DeviceSupported_Yes : Resources.DeviceSupported_No;
                    fileDialog.ValidFile = true;
                }
                else {
                    //not a Loader and not GDT
                    fileDialog.DeviceName = "---";
                    fileDialog.Supported = "---";
                    fileDialog.EnableImport = false;
                    fileDialog.EnableExport = false;
                    fileDialog.ValidFile = false;
                }
            }
            else if (extentenion.Equals(PROJECT_FILE_EXT, StringComparison.CurrentCultureIgnoreCase)) {
                // Project files cannot be imported here, but they can be exported.
                fileDialog.DeviceName = Resources.NotAvailable;
                fileDialog.Supported = Resources.NotAvailable;
                fileDialog.EnableImport = false;
                fileDialog.EnableExport = true;
                fileDialog.ValidFile = true;
            }
            else if (extentenion.Equals(CONFIGURATION_FILE_EXTEXCEL, StringComparison.CurrentCultureIgnoreCase))
            {
                // Spreadsheets are always marked valid, and the device reference shown comes from
                // the first data row.
                fileFormatType = FileFormatType.ExcelFile;
                fileDialog.DeviceName = ExcelDeviceType(selectedFilePath);

                //now check if device supported
                var actions = new ImportExcelAction();
                bool isSuppported = actions.GetDeviceInfoExcel(fileDialog.DeviceName,false, out string deviceType);
                fileDialog.Supported = isSuppported ? Resources.DeviceSupported_Yes : Resources.DeviceSupported_No;
                fileDialog.EnableImport = isSuppported;
                fileDialog.EnableExport = false;
                fileDialog.ValidFile = true;
            }
            else {
                SetNotSupported(fileDialog);
            }
        }

        /// <summary>
        /// Unlike the unrecognised .cfg case, this also blanks the creation date.
        /// </summary>
        private static void SetNotSupported(FileDialogPreview fileDialog) {
            fileDialog.DeviceName = "---";
            fileDialog.CreatedOn = "---";
            fileDialog.Supported = "---";
            fileDialog.EnableImport = false;
            fileDialog.EnableExport = false;
            fileDialog.ValidFile = false;
        }

        /// <summary>
        /// Returns the first row's DeviceReference, or an empty string when the path is empty or
        /// the reader yields null or no rows.
        /// </summary>
        private string ExcelDeviceType(string fileName)
        {
            string deviceType = string.Empty;

            if (!string.IsNullOrEmpty(fileName))
            {
                var objConfig = new List<ExcelReadConfiguratorModel>();
                var service = new ExcelConfiguratorDataService();

                objConfig = service.GetDriveData(fileName);
                if (objConfig != null && objConfig.Count > 0)
                {
                    deviceType = objConfig[0].DeviceReference;
                }
            }

            return deviceType;
        }

        #endregion









    }
}
