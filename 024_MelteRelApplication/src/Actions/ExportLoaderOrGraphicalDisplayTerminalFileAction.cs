/*
 * Chooses between the loader export and the graphic display terminal export based on the active
 * device's support flags. If a device supports both, the loader export is used. The chosen export
 * action receives the stored path as its argument, and the two export actions treat a string
 * argument as their target path, so the user is asked for a location only once. The sender-based
 * Execute stores a string argument as the path, runs the export, then clears the path.
 */
using System;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Common.Actions;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Application.Properties;
using MelteRel.Infrastructure.Interface;

namespace MelteRel.Application.Actions
{
    /// <summary>
    /// This Action Class is used to Export a GDT or Loader File
    /// </summary>
    [ActionProvider("SoMoveLite:\\ExportLoaderOrGraphicalDisplayTerminalFileAction")]
    public class ExportLoaderOrGraphicalDisplayTerminalFileAction : ActionBase
    {
        /// <summary>
        /// Target path; null or empty makes Execute prompt, and it is reset to empty after each
        /// sender-based run.
        /// </summary>
        string fileName = null;

        [ServiceDependency]
        public IShellUIService ShellService { get; set; }

        [ServiceDependency]
        public IPS3DBService PS3DBService { get; set; }

        public override bool Execute(object args)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                string selectedFileName;
                // The dialog's filter covers both loader and terminal files, since the export type
                // is not known yet.
                selectedFileName = Utility.RequestForSaveLocation(ShellService.GetShellHandle(), Resources.DT_Setting_LoaderOrGraphicalDisplayTerminalExtensionFilter, ".cfg");
                ShellService.RefreshMainClientArea();
                if (string.IsNullOrEmpty(selectedFileName))
                {
                    return false;
                }
                this.fileName = selectedFileName;
            }
            ILogicalDevice ln = ProjectService.ActiveNode;
            // Both support flags are read up front for the active node's DTM ProgID; a null active
            // node throws here, because there is no try block.
            bool SupportsLoader = PS3DBService.SupportsLoader(ln.DeviceTypeInformation.DTMProgID);
            bool SupportsLoaderEx = PS3DBService.SupportsLoaderEx(ln.DeviceTypeInformation.DTMProgID);
            if (SupportsLoader)
            {
                // The loader check comes first, so a device reporting both capabilities gets the
                // checksummed loader export.
                ActionCatalog.Execute("SoMoveLite:\\ExportLoaderFileAction", WorkItem, null, fileName);
            }
            else if (SupportsLoaderEx)
            {
                ActionCatalog.Execute("SoMoveLite:\\ExportGraphicDisplayTerminalFileAction", WorkItem, null, fileName);
            }
            else
            {
                MessageService.Show(string.Format(Resources.Message_MultiLoaderIsNotSupported, ln.DeviceTypeInformation.DTMProgID), Resources.Title_Export_MultiLoader_SoMoveMobile_GDT, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            // Returns true once an export action is dispatched, whatever that action's own result
            // is.
            return true;
        }
        public override void Execute(object sender, object args)
        {
            if (args != null)
            {
                // A non-string argument becomes null, so the dialog is shown.
                fileName = args as string;
            }
            Execute(args);
            fileName = string.Empty;
        }
    }
}
