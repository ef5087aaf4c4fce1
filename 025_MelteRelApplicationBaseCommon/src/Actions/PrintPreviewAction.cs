/*
 * Builds a print preview of the print service's HTML report for the active project and shows it in
 * a modal preview dialog. Execute checks the printer, renders the HTML into an HTMLUIControl, and
 * wraps the resulting document in a PrintDocumentEx carrying a title, timestamp and project name.
 * It then counts the pages and shows the preview. Execute(sender, args) guards against re-entry
 * and turns any exception into an error message plus a log entry. StandardPrintControllerEx serves
 * as the preview's print controller: it catches failures when printing starts, reports them
 * through the message box service and cancels the print.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using MelteRel.ApplicationBase.Common.Helpers;
using MelteRel.ApplicationBase.Common.Properties;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;
using Syncfusion.Windows.Forms.HTMLUI;
using System.IO;

namespace MelteRel.ApplicationBase.Common.Actions
{
    /// <summary>
    /// Action class responsible for showing the print preview of the current project report
    /// </summary>
    [ActionProvider("SoMove:\\Common\\PrintPreviewAction")]
    public class PrintPreviewAction : ActionBase
    {
        /// <summary>
        /// Initial size, in pixels, of the preview window.
        /// </summary>
        private const int WINDOW_HEIGHT = 650;
        private const int WINDOW_WIDTH = 600;

        [ServiceDependency(Required = true, Type = typeof(IShellUIService))]
        public IShellUIService ShellService { get; set; }

        [ServiceDependency(Required = true, Type = typeof(IPrintManagementService))]
        public IPrintManagementService PrintService { get; set; }

        [ServiceDependency]
        public ZallanexElectric.Cet.LookAndFeel.ILookAndFeel LookAndFeel { get; set; }

        
        /// <summary>
        /// Implementation of the Action method that is responsile for showing up
        /// the print preview dialog and performing the actual printing.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public override bool Execute(object args)
        {
            // PrinterSettings.IsValid is false when the configured printer name does not match an
            // installed printer, so the preview stops before any rendering.
            if(!PrintService.PrinterSettings.IsValid)
            {
                // No printer(s) installed
                MessageService.Show(Resources.Message_PrinterNotFound, Resources.Title_Dialog_Print, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            int pageCount = 0;
            using (HTMLUIControl printDocument = new HTMLUIControl())
            {
                printDocument.AutoScroll = true;
                // If the HTML cannot be turned into a document, the preview is abandoned and false
                // is returned.
                printDocument.LoadFromString(PrintService.HtmlData);                
                if (printDocument.Document == null)
                {
                    return false;
                }
                else
                {
                    // The header data are the project name without extension, the current time in
                    // the culture's short date and time ("g") format, and the full project name.
                    // pageCount is still 0 here; the real total is set after counting.
                    using (PrintDocumentEx printdocEx = new PrintDocumentEx(printDocument.Document, PrintService.PageSettings, PrintService.PrinterSettings, Path.GetFileNameWithoutExtension(ProjectService.ActiveProject.Name), DateTime.Now.ToString("g", System.Globalization.DateTimeFormatInfo.CurrentInfo), ProjectService.ActiveProject.Name, pageCount))
                    {
                        if (printdocEx == null)
                        {
                            return false;
                        }
                        else
                        {
														try
														{ 
															using (PrintPreviewDialog printPreviewDialog = new PrintPreviewDialog())
															{
																printPreviewDialog.MinimizeBox = true;
																printPreviewDialog.Width = WINDOW_WIDTH;
																printPreviewDialog.Height = WINDOW_HEIGHT;
																printPreviewDialog.StartPosition = FormStartPosition.CenterParent;
																printPreviewDialog.Icon = LookAndFeel.ToolIdentity.MainIcon;
																// With this controller, an error raised when the
																// preview starts rendering is shown and logged, and
																// the print is cancelled instead of the exception
																// escaping.
																printdocEx.PrintController = new StandardPrintControllerEx(MessageService);

																printPreviewDialog.Document = printdocEx;
																// Pages are counted before the dialog opens, so
																// TotalPage already holds the full count when
																// rendering begins.
																pageCount = PageCountPrintController.GetPageCount(printdocEx);
																printdocEx.TotalPage = pageCount;
																try
																{
																	printPreviewDialog.ShowDialog(ShellService.GetShellHandle());
																}
																catch (ArgumentNullException)
																{
																	//dont do any thing
																}
															}
														}
												    catch (Exception){ throw; }
                        }
                    }
                }
                return true;
            }
        }

        public override void Execute(object sender, object args)
        {
            // isExecuting blocks a second run while one is in progress, and the finally block
            // resets it even when Execute throws.
            if (isExecuting)
            {
                return;
            } // end if

            // do the actual processing in the try block so that the variable that is used
            // to flag the execution state can be reset properly in finally block
            try
            {
                isExecuting = true;

                Execute(args);
            }
            catch (Exception e)
            {
				DisplayErrorMessage(string.Format(Resources.Message_PrintPreview_Error, e.Message), Resources.Title_PrintPreview);
                //Log Exception
                Utility.LogException(ActionId, e);                
            }
            finally
            {
                // reset the variable that is used to flag the execution state
                // of this action
                isExecuting = false;
            }
        } // end void Execute
    }

    public class StandardPrintControllerEx : StandardPrintController
    {
        private Infrastructure.Interface.Services.IMessageBoxService _messageBoxService;

        public StandardPrintControllerEx(Infrastructure.Interface.Services.IMessageBoxService messageBoxService)
        {
            _messageBoxService = messageBoxService;
        }

        /// <summary>
        /// Any exception from the base start-of-print step is reported with the print error message
        /// and logged under "Print Preview". It is then turned into a cancelled print by setting
        /// e.Cancel.
        /// </summary>
        public override void OnStartPrint(PrintDocument document, PrintEventArgs e)
        {
            try
            {
                base.OnStartPrint(document, e);
            }
            catch (Exception error)
            {
                _messageBoxService.Show(string.Format(MelteRel.ApplicationBase.Common.Properties.Resources.Message_Print_Error, error.Message), Resources.Title_Print);
                Utility.LogException("Print Preview", error);
                e.Cancel = true;
            }
        }

    }
} // end namespace
