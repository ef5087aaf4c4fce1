/*
 * Counts the pages a PrintDocument produces by printing it through a preview controller, which
 * renders pages to images rather than to a printer. The controller increments a counter for each
 * page, then the document's previous controller is put back.
 */
using System;
using System.Drawing.Printing;
using System.Drawing;

namespace MelteRel.ApplicationBase.Common
{
    public class PageCountPrintController : PreviewPrintController
    {
        private int pageCount;

        public override void OnStartPrint(System.Drawing.Printing.PrintDocument document, System.Drawing.Printing.PrintEventArgs e)
        {
            base.OnStartPrint(document, e);
            // Reset at each print start so a reused controller counts only the current job.
            pageCount = 0;
        }
        public override Graphics OnStartPage(System.Drawing.Printing.PrintDocument document, System.Drawing.Printing.PrintPageEventArgs e)
        {
            pageCount++;
            return base.OnStartPage(document, e);
        }
        public int PageCount
        {
            get { return pageCount; }
        }
        
        public static int GetPageCount(PrintDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document", "PrintDocument must be set.");
            }

            // Set custom print controller

            PrintController oldController = document.PrintController;
            PageCountPrintController controller = new PageCountPrintController();
            document.PrintController = controller;

            // Perform the print

            document.Print();

            // Restore the original controller

            document.PrintController = oldController;
            // For example, a document whose PrintPage handler sets HasMorePages to true twice and
            // then false starts three pages, giving 3.
            return controller.PageCount;
        }
    }
}
