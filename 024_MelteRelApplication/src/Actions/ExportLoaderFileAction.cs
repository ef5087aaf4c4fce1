/*
 * Exports the active device's DTM data as a loader file for devices that pass the loader support
 * check, with a checksum added to the data. The sender-based Execute stores a string argument as
 * the target path, runs the single-argument Execute and then clears the path. The single-argument
 * Execute prompts for a save location when no path is stored. It then checks loader support and
 * the DTM's IDtmImportExport interface, exports the minimal persistent data, passes it through
 * LoaderChecksumChecker and writes the result to disk. Closing a project disables the loader
 * export command.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Jigfdt.Fdt100;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Services;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Common.Helpers;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Enumerations;
using MelteRel.ApplicationBase.Interface.Exceptions;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Application.Properties;
using MelteRel.Infrastructure.Interface;

namespace MelteRel.Application.Actions
{
    /// <summary>
    /// This class is used to export loader file
    /// </summary>
    [ActionProvider("SoMoveLite:\\ExportLoaderFileAction")]
    public class ExportLoaderFileAction : ActionBase
    {
        /// <summary>
        /// Path shared by both Execute overloads; null or empty triggers the save dialog, and the
        /// sender-based Execute resets it to empty after each run.
        /// </summary>
        string fileName = null;

        [ServiceDependency]
        public IShellUIService ShellService { get; set; }

        [ServiceDependency]
        public IPS3DBService PS3DBService { get; set; }

        public override bool Execute(object args)
        {
            // A caller-supplied path, such as the one forwarded by the combined export action,
            // bypasses the dialog.
            if (string.IsNullOrEmpty(fileName))
            {
                string selectedFileName;
                selectedFileName = Utility.RequestForSaveLocation(ShellService.GetShellHandle(), Resources.DT_Setting_LoaderExtensionFilter, ".cfg");

                // Refresh happens whether or not a file was chosen.
                ShellService.RefreshMainClientArea();
                if (string.IsNullOrEmpty(selectedFileName))
                {
                    return false;
                }
                this.fileName = selectedFileName;
            }
            // A null ActiveNode fails inside the try below, so it is reported as an error message
            // and returns false.
            ILogicalDevice ln = ProjectService.ActiveNode;
            try
            {
                // Only SupportsLoader is checked here; devices passing only SupportsLoaderEx are
                // refused with an information message.
                if (!(PS3DBService.SupportsLoader(ln.DeviceTypeInformation.DTMProgID)))
                {
                    MessageService.Show(string.Format(Resources.Message_MultiLoaderIsNotSupported, ln.DeviceTypeInformation.DTMProgID), Resources.Title_Export_MultiLoader_SoMoveMobile_GDT, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
                SetPropertyValue("ImportExportFormat", "Loader");
                // The proxy is opened just to test for IDtmImportExport and is disposed before the
                // export through the project's DTM list.
                using (OEMFDTContainer.Runtime.IDTMProxy dtmProxy = ln.DTMListItem.OpenDTM())
                {
                    if (!(dtmProxy.FDTDTM is Jigfdt.Fdt100.IDtmImportExport))
                    {
                        MessageService.Show(Resources.Message_FeatureNotSupported, Resources.Title_Loader, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
                byte[] data = ProjectService.Project.ProjectInternal.DTMs.ExportDTM(ln.DTMListItem.DTMID, OEMFDTContainer.Runtime.ExportType.Minimal).DTMPersistentData;
                if (data != null)
                {
                    // The file receives GetDataWithCheckSum's output rather than the raw export,
                    // unlike the terminal export.
                    byte[] dataWithCheckSum = LoaderChecksumChecker.GetDataWithCheckSum(data);
                    // Create mode overwrites any existing file. This stream is not in a using
                    // block, so a failed write skips Close and the exception is reported below.
                    var stream = new FileStream(this.fileName, FileMode.Create, FileAccess.ReadWrite);
                    stream.Write(dataWithCheckSum, 0, dataWithCheckSum.Length);
                    stream.Close();
                    MessageService.Show(Resources.Message_MultiloaderExportSuccessful, Resources.Title_Export_MultiLoader_SoMoveMobile_GDT, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                MessageService.Show(ex.Message, Resources.Title_Export_MultiLoader_SoMoveMobile_GDT, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // Returns true even when no data was exported.
            return true;

        }

        public override void Execute(object sender, object args)
        {
            if (args != null)
            {
                // The as cast makes any non-string argument null, which falls back to the save
                // dialog.
                fileName = args as string;
            }
            Execute(args);
            // Resets the path so a later run without a path argument prompts again.
            fileName = string.Empty;

        }
        /// <summary>
        /// Runs when a project closes and disables the loader export command.
        /// </summary>
        [EventSubscription("Project.ProjectClosed")]
        public void ProjectOpenCreated(object sender, ProjectEventArgs args)
        {
            WorkItem.Commands["SoMove::File::Loader::ExportLoaderFile"].Status = CommandStatus.Disabled;

        }


    }
}
