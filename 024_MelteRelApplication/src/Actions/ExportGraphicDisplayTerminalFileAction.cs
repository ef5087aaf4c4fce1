/*
 * Exports the active device's DTM data as a raw file, with no checksum, for devices that support
 * the extended loader. The sender-based Execute stores a path passed in as a string, runs the
 * single-argument Execute and then clears the path. The single-argument Execute asks for a save
 * location only when no path is stored. It checks device support and the DTM's import/export
 * interface before exporting the device's minimal persistent data and writing it to disk. Closing
 * a project disables the loader export command.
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
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Enumerations;
using MelteRel.ApplicationBase.Interface.Exceptions;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Application.Properties;
using MelteRel.Infrastructure.Interface;
using OEMFDTContainer.Runtime;

namespace MelteRel.Application.Actions
{
    /// <summary>
    /// This class is Used to export Graphical Display Terminal file. 
    /// </summary>
    [ActionProvider("SoMoveLite:\\ExportGraphicDisplayTerminalFileAction")]
    public class ExportGraphicDisplayTerminalFileAction : ActionBase
    {
        /// <summary>
        /// Target path shared by both Execute overloads; null or empty makes the single-argument
        /// Execute show the save dialog, and the sender-based Execute resets it to empty after each
        /// run.
        /// </summary>
        string fileName = null;

        [ServiceDependency]
        public IShellUIService ShellService { get; set; }

        [ServiceDependency]
        public IPS3DBService PS3DBService { get; set; }

        public override bool Execute(object args)
        {
            // A path supplied by the caller, for example by the combined loader or terminal export
            // action, skips the dialog.
            if (string.IsNullOrEmpty(fileName))
            {
                string selectedFileName;
                selectedFileName = Utility.RequestForSaveLocation(ShellService.GetShellHandle(), Resources.DT_Setting_GraphicalDisplayTerminalExtensionFilter, ".cfg");
                // Runs whether the user picked a file or cancelled the dialog.
                ShellService.RefreshMainClientArea();
                if (string.IsNullOrEmpty(selectedFileName))
                {
                    return false;
                }
                this.fileName = selectedFileName;
            }
            // ActiveNode is only dereferenced inside the try, so a missing active node shows an
            // error message and returns false.
            ILogicalDevice ln = ProjectService.ActiveNode;
            try
            {
                // Uses SupportsLoaderEx, while the loader export checks SupportsLoader.
                if (!(PS3DBService.SupportsLoaderEx(ln.DeviceTypeInformation.DTMProgID)))
                {
                    MessageService.Show(string.Format(Resources.Message_GDTIsNotSupported, ln.DeviceTypeInformation.DTMProgID), Resources.Title_Export_GDT, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
               
                SetPropertyValue("ImportExportFormat", "GraphicalTerminal");
                // The proxy is used only to test for IDtmImportExport and is disposed before the
                // export, which goes through the project's DTM list.
                using (OEMFDTContainer.Runtime.IDTMProxy dtmProxy = ln.DTMListItem.OpenDTM())
                {
                    if (!(dtmProxy.FDTDTM is IDtmImportExport))
                    {
                        MessageService.Show(Resources.Message_FeatureNotSupported, Resources.Title_Export_GDT, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
                byte[] data = ProjectService.Project.ProjectInternal.DTMs.ExportDTM(ln.DTMListItem.DTMID, OEMFDTContainer.Runtime.ExportType.Minimal).DTMPersistentData;
                // Null data writes nothing and shows no message, yet the method still returns
                // true.
                if (data != null)
                {
                    // FileMode.Create overwrites an existing file with the raw exported bytes.
                    using (Stream stream = new FileStream(this.fileName, FileMode.Create, FileAccess.ReadWrite))
                    {
                        stream.Write(data, 0, data.Length);
                        stream.Close();
                    }
                    MessageService.Show(Resources.Message_GDTExportSuccessful, Resources.Title_Export_GDT, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
              
            }
            catch (Exception ex)
            {
                MessageService.Show(ex.Message, Resources.Title_Export_GDT, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
              
            }
            // Any exception inside the try is shown and returns false, so true here means the user did
            // not cancel, no support check failed and no exception occurred.
            return true;

        }

        public override void Execute(object sender, object args)
        {
            if (args != null)
            {
                // A non-string argument becomes null through the as cast, so the dialog is shown
                // instead.
                fileName = args as string;
            }
            Execute(args);
            // Clearing the path makes the next run prompt again instead of reusing this one.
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
