using System;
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
    /// Action class responsible for printing the current project report
    /// </summary>
    [ActionProvider("SoMove:\\Common\\PrintAction")]
    public class PrintAction : ActionBase
    {
        [ServiceDependency(Required = true, Type = typeof(IShellUIService))]
        public IShellUIService ShellService { get; set; }

        [ServiceDependency(Required = true, Type = typeof(IPrintManagementService))]
        public IPrintManagementService PrintService { get; set; }

        /// <summary>
        /// Implementation of the Action method that is responsile for showing up
        /// the print dialog and performing the actual printing.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public override bool Execute(object args)
        {
            // Passed to PrintDocumentEx as zero, then replaced by the counted total before
            // printing.
            int pageCount = 0;
            PrintDialog printDialog = new PrintDialog();
            {
                // Disable printing to file
                printDialog.AllowPrintToFile = false;
                printDialog.PrinterSettings = PrintService.PrinterSettings;
                // Nothing is printed unless the user confirms the dialog; a cancel still returns
                // true.
                if (printDialog.ShowDialog(ShellService.GetShellHandle()) == DialogResult.OK)
                {
                    Cursor currentCursor = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;

                    // Refresh all open windows once print operation is kicked off
                    // This is done, to make sure it does not appear in the print out.
                    ShellService.RefreshMainClientArea();

                    using (HTMLUIControl printDocument = new HTMLUIControl())
                    {                        
                        printDocument.AutoScroll = true;
                        // The report HTML is parsed into a control that is never shown, only used
                        // to get the document to print.
                        printDocument.LoadFromString(PrintService.HtmlData);                        
                        if (printDocument.Document == null)
                        {
                            // Returning here from inside the using block skips restoring the
                            // cursor at line 371.
                            return false;
                        }
                        else
                        {
                            // The header is built from the project file name without extension
                            // plus the current date and time in the short general ("g") format;
                            // for example, a project named "C:\\Drive.psx" gives "Drive".
                            using (PrintDocumentEx printdocEx = new PrintDocumentEx(printDocument.Document, PrintService.PageSettings, PrintService.PrinterSettings, Path.GetFileNameWithoutExtension(ProjectService.ActiveProject.Name), DateTime.Now.ToString("g",System.Globalization.DateTimeFormatInfo.CurrentInfo), ProjectService.ActiveProject.Name, pageCount))
                            {
                                if (printdocEx == null)
                                {
                                    return false;
                                }
                                else
                                {
                                    // The pages are counted first so each page can show the total,
                                    // for example "page 2 of 5".
                                    pageCount = PageCountPrintController.GetPageCount(printdocEx);
                                    printdocEx.TotalPage = pageCount;
                                    try
                                    {
                                        printdocEx.Print();
                                    }
                                    catch (ArgumentNullException)
                                    {
                                        //dont do any thing
                                    }
                                }
                            }
                        }
                    }
                    Cursor.Current = currentCursor;
                }
                return true;
            }
        }

        /// <summary>
        /// Re-entry guard: a second call made while printing is running returns at once instead of
        /// starting another print job.
        /// </summary>
        public override void Execute(object sender, object args)
        {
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
		// Any unexpected failure is shown to the user and logged rather than passed on to the
		// caller.
		DisplayErrorMessage(string.Format(Resources.Message_Print_Error, e.Message), Resources.Title_Print);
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

    } // end class
} // end namespace
