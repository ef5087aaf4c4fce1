/*
 * Exports the project documentation to an Excel file. It asks for a save path, fetches the
 * documentation XML from the print service, has ExcelExporter write it under that path and offers
 * to open the result. The two-argument Execute wraps the run so that any exception is shown and
 * logged instead of escaping.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Common.Helpers;
using MelteRel.ApplicationBase.Common.Properties;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;
using Microsoft.Practices.CompositeUI;

namespace MelteRel.ApplicationBase.Common.Actions
{
    /// <summary>
    /// File > Export > Excel: writes the project's documentation (the DTMs' parameters) to an
    /// Excel 97-2003 sheet through ExcelExporter, then offers to open it, as the text export does.
    /// </summary>
    [ActionProvider("SoMove:\\Common\\ExportToExcelFileAction")]
    public class ExportToExcelFileAction : ActionBase
    {
        [ServiceDependency(Required = true, Type = typeof(IPrintManagementService))]
        public IPrintManagementService PrintService { get; set; }

        [ServiceDependency]
        public IShellUIService ShellService { get; set; }

        public override bool Execute(object args)
        {
            string path = Utility.RequestForSaveLocation(ShellService.GetShellHandle(), Resources.DT_Setting_ExcelFilter, ".xls");
            // Redraws the main window after the save dialog closes and before the documentation is
            // gathered.
            ShellService.RefreshMainClientArea();
            // The documentation is requested only when a path was chosen; a cancelled dialog or
            // empty documentation ends with false and writes nothing.
            string documentation = string.IsNullOrEmpty(path) ? null : PrintService.GetDocumentationXML();
            if (string.IsNullOrEmpty(documentation))
            {
                return false;
            }

            new ExcelExporter(documentation, path, ProjectService.Project.Name).ExportToExcel();

            string done = string.Format(Resources.Message_TextFileExportedSuccessfully, Path.GetFileName(ProjectService.Project.Name), path);
            if (MessageService.Show(done, Resources.Title_Export, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                try
                {
                    // Opens the file with the program associated with its type; a Win32Exception,
                    // such as when no program is associated, gets a warning instead.
                    Process.Start(path);
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    MessageService.Show(Resources.Message_NoApplicationIsAssociated, Resources.Title_Export, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            return true;
        }

        public override void Execute(object sender, object args)
        {
            try
            {
                // The bool result is dropped; failures from the dialog, the print service or
                // ExcelExporter end up in the catch below.
                Execute(args);
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(Resources.Message_ExportToExcel_Error + " " + ex.Message, Resources.Title_Export);
                Utility.LogException(ActionId, ex);
            }
        }
    }
}
