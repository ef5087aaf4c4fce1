/*
 * Exports the active project's documentation XML to a CSV or plain text file that the user picks,
 * then offers to open the result. Execute loops around the save dialog. A cancelled dialog returns
 * false. An IOException, such as a file already in use, shows a warning and asks for a location
 * again. A completed TextExporter run breaks out to the success prompt. The two-argument overload
 * runs the same work and turns any other exception into an error message and a log entry.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using MelteRel.ApplicationBase.Common.Helpers;
using MelteRel.ApplicationBase.Common.Properties;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;
using Microsoft.Practices.CompositeUI;

namespace MelteRel.ApplicationBase.Common.Actions
{
    /// <summary>
    /// Action Class for Exporting data to Text File  
    /// </summary>
    [ActionProvider("SoMove:\\Common\\ExportToTextFileAction")]
    public class ExportToTextFileAction : ActionBase
    {
        #region Properties

        /// <summary>
        /// PrintManagementService Dependency Property set by ServiceDependency Attribute
        /// </summary>
        /// 
        [ServiceDependency(Required = true, Type = typeof(IPrintManagementService))]
        public IPrintManagementService PrintService
        {
            get;
            set;
        }

        /// <summary>
        /// ShellUIService Dependency Property set by ServiceDependency Attribute
        /// </summary>
        /// 
        [ServiceDependency]
        public IShellUIService ShellService
        {
            get;
            set;
        }

        #endregion Properties

        #region Action Method

        /// <summary>
        /// Execute Text File Export 
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public override bool Execute(object args)
        {

            // ProjectService.Project must be set. Its Name goes to the exporter and is shown again
            // in the success message.
            string projectName = ProjectService.Project.Name;
            string strPath;
            string strName;
            string strSelectedType; 
            bool isZallanexDevice;
            bool isCSVFile;
            while (true)
            {
                // Both .csv and .txt are offered, but the output format is decided by the chosen
                // file's extension below.
                strPath = Utility.RequestForSaveLocation((IWin32Window)ShellService.GetShellHandle(), Resources.DT_Setting_CsvTextFilter,
                    new string[] { ".csv", ".txt"}, String.Empty);
                // Shell Refresh after Saveas dialog
                ShellService.RefreshMainClientArea();
                // A cancelled dialog gives an empty path, which ends the export with false.
                if (String.IsNullOrEmpty(strPath))
                {
                    return false;
                }
                strName = strPath;

                //sets the document/raw data to the text exporter method.
                string strSource = PrintService.GetDocumentationXML();
                // The active node must implement IDeviceBase. A Utility helper checks its XML
                // device type string, and the result goes to the exporter as a flag.
                strSelectedType = ((IDeviceBase)ProjectService.ActiveNode).DeviceTypeInformation.XmlDeviceTypeInfo;
                isZallanexDevice = Utility.IsZallanexDevice(strSelectedType);
                isCSVFile = false;
                // The comparison ignores case, so "report.CSV" selects CSV output, while
                // "report.txt" or any other extension selects text output.
                if (Path.GetExtension(strName).Equals(".csv", StringComparison.OrdinalIgnoreCase))
                {
                    isCSVFile = true;
                }
                // strName is the non-empty path checked above, so this test really turns on the
                // documentation XML. If the XML is empty, the export is skipped and the method
                // returns false at the bottom without a message.
                if (!String.IsNullOrEmpty(strSource) && !String.IsNullOrEmpty(strName))
                {
                    try
                    {
                        TextExporter exportText = new TextExporter(strSource, strName, projectName, isZallanexDevice, isCSVFile);
                        exportText.ExportToText();
                    }
                    catch (IOException)
                    {
                        //added message for IOException error when the selected file is in use, and files are written in another process
                        base.MessageService.Show(Resources.Message_TheFileIsInUse, Resources.Title_Export, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        // continue reopens the save dialog, so the user can choose another file or
                        // close the one that is in use.
                        continue;
                    }
                    // Only a completed export reaches this break and the success prompt below.
                    break;
                }
                return false;
            }

            // FileInfo only takes the file-name part of the project name for the message; a
            // project name of "C:\Projects\Pump.psx" is shown as "Pump.psx".
            FileInfo file = new FileInfo(ProjectService.Project.Name);
            string successMsg = String.Format(Resources.Message_TextFileExportedSuccessfully, file.Name, strName);
            if ((MessageService.Show(successMsg, Resources.Title_Export, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                == DialogResult.Yes)
            {
                if (File.Exists(strName))
                {
                    try
                    {
                        // A Win32Exception, for example when no program is registered for the
                        // extension, becomes a warning, and the export still counts as successful.
                        Process.Start(strName);
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                        base.MessageService.Show(Resources.Message_NoApplicationIsAssociated, Resources.Title_Export, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// This method to trigger the execute method for this action class
        /// </summary>
        /// <param name="sender">Invoker</param>
        /// <param name="args">Arguments</param>
        public override void Execute(object sender, object args)
        {
            try
            {
                // The bool result is dropped. Any exception other than the IOException handled
                // inside Execute reaches the catch below.
                Execute(args);
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(String.Format(Resources.Message_ExportToText_Error, ex.Message), Resources.Title_Export);
                Utility.LogException(this.ActionId, ex);
            }
        }

        #endregion Action Method

    }
}
