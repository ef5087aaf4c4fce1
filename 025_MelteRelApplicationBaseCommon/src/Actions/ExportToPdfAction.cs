using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Practices.CompositeUI;

using MelteRel.ApplicationBase.Common.Helpers;
using MelteRel.ApplicationBase.Common.Properties;
using MelteRel.ApplicationBase.Common.Services;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;
using System.Text.RegularExpressions;


namespace MelteRel.ApplicationBase.Common.Actions
{
    /// <summary>
    /// Action Class for Exporting data to PDF  
    /// </summary>
    [ActionProvider("SoMove:\\Common\\ExportToPdfAction")]
    public class ExportToPdfAction : ProgressActionBase
    {
        #region Constants

        //Column count for DataPoint table
        private const int NO_OF_COLUMNS = 9;
        private const string MODBUS_ETH_PARAMETER_TABLE = "PortModbusEtherNetIPTCP";

        #endregion Constants

        #region Properties

        /// <summary>
        /// IPrintManagementService Dependency Property set by ServiceDependency Attribute
        /// </summary>
        /// 
        [ServiceDependency(Required = true, Type = typeof(IPrintManagementService))]
        public IPrintManagementService PrintService
        {
            get;
            set;
        }

        #endregion Properties

        #region Members

        //An array to hold the width details for columns in table
        float[] ColumnWidth = new float[NO_OF_COLUMNS];
        // to hold Next Section (Table) Y position for drawing table
        float nextSectionYPos = 20;
        XmlDocument xmlDoc;
        int modifiedColIndex = -1;
        int modifiedCvColIndex = -1;
        int compareValueColIndex = -1;
        int rowTypeColumnIdx = -1;
        IList<string> listOfColumns;
        #endregion Members

        #region Action Method

        /// <summary>
        /// Execute Pdf File Export 
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public override bool Execute(object args)
        {
            string htmlFilePathTemp = string.Empty;
            try
            {
                /*The below method returns the print location and extension when the user clicks on export with 
                 * extension. If the user clicks on cancel names location and extension will be null.
                 */
                string providedPath = Utility.RequestForSaveLocation((IWin32Window)ShellService.GetShellHandle(),
                  Resources.DT_Setting_PdfFileFilter, ".pdf");
				// The main area is refreshed right after the save dialog, before the cancel check,
				// so it happens even on cancel.
				ShellService.RefreshMainClientArea();
                if (String.IsNullOrEmpty(providedPath))
                {
                    return false;
                }
                string targetFilePath = providedPath;
                Cursor.Current = Cursors.WaitCursor;

                //Call GetDocumentationXML method to get the RTDMs as a XML string
                string rtdmBag = PrintService.GetDocumentationXML();

                //Call Transform method of IPrintManagementService to apply XSLT using XSLTransformationHelper to apply transformation
                string xslTransformedHtml = PrintService.Transform(rtdmBag);

                //Get current user Temp path to create HTML string as temp file
                htmlFilePathTemp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".html");

                // Each character above 0x7F becomes &nbsp;, so a line with one accented letter
                // gets one non-breaking space instead.
                xslTransformedHtml = Regex.Replace(xslTransformedHtml, @"[^\u0000-\u007F]", @"&nbsp;");
                File.WriteAllText(htmlFilePathTemp, xslTransformedHtml);

                //Invoke Html To Pdf Coverstion method of PdfConvert class 
                PdfConvert.ConvertHtmlToPdf(htmlFilePathTemp, targetFilePath);

                Cursor.Current = Cursors.Default;

                // Only the file-name part of the project name appears in the message.
                FileInfo file = new FileInfo(ProjectService.Project.Name);
                string successMsg = String.Format(Resources.Message_TextFileExportedSuccessfully, file.Name, targetFilePath);
                if ((MessageService.Show(successMsg, Resources.Title_Export, MessageBoxButtons.YesNo, MessageBoxIcon.Question)) == DialogResult.Yes)
                {
                    if (File.Exists(targetFilePath))
                    {
                        ProcessStartInfo info = new ProcessStartInfo(targetFilePath);
                        try
                        {
                            Process.Start(info);
                        }
                        catch (System.ComponentModel.Win32Exception)
                        {
                            MessageService.Show(Resources.Message_NoApplicationIsAssociated, Resources.Title_Export, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                }

                //Deleting the temp file
                if (!string.IsNullOrEmpty(htmlFilePathTemp) && File.Exists(htmlFilePathTemp))
                {
                    // The temp HTML is deleted only on success; if an exception is thrown first,
                    // the file stays in the temp folder.
                    File.Delete(htmlFilePathTemp);
                }
            }
            catch (Exception ex)
            {
                MessageService.Show(String.Format(Resources.Message_ExportToPdf_Error, ex.Message), Resources.Title_Export, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
            // Returns true even after a reported error; only a cancelled save dialog returns
            // false.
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
                Cursor.Current = Cursors.WaitCursor;
                Execute(args);
                Cursor.Current = Cursors.Default;
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(String.Format(Resources.Message_ExportToPdf_Error, ex.Message), Resources.Title_Export);
                Utility.LogException(this.ActionId, ex);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

        }     
        #endregion Action Method
    }
}
