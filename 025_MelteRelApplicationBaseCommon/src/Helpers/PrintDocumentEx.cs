/*
 * Prints an HTML document with a header of file name and date/time, and a footer of file path and
 * page n of total, on each page. OnBeginPrint raises margins that are too small to a minimum and
 * remembers the originals. OnPrintPage draws the header and footer in the bands between page edge
 * and margins and counts pages. OnEndPrint puts the original margins back and resets the page
 * counter, so the same instance can print again. The total page count comes from the caller,
 * through the constructor or TotalPage.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Common;
using Syncfusion.Windows.Forms.HTMLUI;

namespace MelteRel.ApplicationBase.Common.Helpers
{
    [Serializable]
    public class PrintDocumentEx :HTMLUIPrintDocument
    {
        #region Variables

        /// <summary>
        /// This is the page number for the next page; it starts at 1 and is reset after each print
        /// job.
        /// </summary>
        private int pageNo;

        private string fileName;

        private string dateTime;

        private string filePath;

        private int totalPage;

        /// <summary>
        /// These flags tell UnSetMargin which sides SetMargin raised, and each SetMargin call
        /// clears them.
        /// </summary>
        private bool marginBottomSet;
        private bool marginTopSet;
        private bool marginLeftSet;
        private bool marginRightSet;

        /// <summary>
        /// These hold the original values of raised sides and are used only when the matching flag
        /// is set.
        /// </summary>
        private int _top;
        private int _bottom;
        private int _left;
        private int _right;

        #endregion


        #region Properties

        public int TotalPage
        {
            get
            {
                return totalPage;
            }
            set
            {
                totalPage = value;
            }
        }

        #endregion


        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="document"></param>
        public PrintDocumentEx(IInputHTML document, PageSettings pageSettings, PrinterSettings printerSettings, string fileName, string dateTime, string filePath, int totalPage) : base(document)
        {
            this.fileName = fileName;
            this.dateTime = dateTime;
            this.filePath = filePath;
            this.totalPage = totalPage;

            DefaultPageSettings = pageSettings;

            //setting default settings for the print document.
            PrinterSettings = printerSettings;

            DocumentName = fileName;
            pageNo = 1;

        }
        #endregion

        #region Methods

        private Margins SetMargin()
        {

            marginBottomSet = false;
            marginTopSet = false;
            marginLeftSet = false;
            marginRightSet = false;

            int left = DefaultPageSettings.Margins.Left;
            int right = DefaultPageSettings.Margins.Right;
            int top = DefaultPageSettings.Margins.Top;
            int bottom = DefaultPageSettings.Margins.Bottom;

            // Margins are in hundredths of an inch. Top and bottom below 60, and left and right
            // below 35, are raised. For example, 25, 25, 40, 100 (left, right, top, bottom) become
            // 35, 35, 60, 100, with left, right and top flagged.
            if (bottom < 60)
            {
                //Page print issue 
                _bottom = bottom;
                bottom = 60;
                marginBottomSet = true;
            }

            if (left < 35)
            {
                //Page print issue
                _left = left;
                left = 35;
                marginLeftSet = true;
            }

            if (right < 35)
            {
                //Page print issue
                _right = right;
                right = 35;
                marginRightSet = true;
            }

            if (top < 60)
            {
                //Page print issue 
                _top = top;
                top = 60;
                marginTopSet = true;
            }

            return new Margins(left, right, top, bottom);
        }

        private Margins UnSetMargin()
        {
            // Starts from the current, raised margins and puts back only the flagged sides; in the
            // example above it returns 25, 25, 40, 100.
            int left = DefaultPageSettings.Margins.Left;
            int right = DefaultPageSettings.Margins.Right;
            int top = DefaultPageSettings.Margins.Top;
            int bottom = DefaultPageSettings.Margins.Bottom;

            if (marginBottomSet)
            {
                //Page print issue 
                bottom = _bottom;
            }

            if (marginLeftSet)
            {
                //Page print issue 
                left = _left;
            }

            if (marginRightSet)
            {
                //Page print issue 
                right = _right;
            }

            if (marginTopSet)
            {
                //Page print issue 
                top = _top;
            }

            return new Margins(left, right, top, bottom);
        }

        /// <summary>
        /// Called, before printing starts.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            // The margins are replaced on DefaultPageSettings after the base call, before any page
            // of the job is printed.
            DefaultPageSettings.Margins = SetMargin();
        }

        /// <summary>
        /// Called when each page is printed.
        /// </summary>
        /// <param name="ev"></param>
        protected override void OnPrintPage(PrintPageEventArgs ev)
        {
            base.OnPrintPage(ev);

            // printing the filename and time in the header of each page.
            string strHeader = string.Format("{0}  {1}", fileName, dateTime);
            Font ftHeader = new Font("Aerial", 10);
            SizeF headerSize = ev.Graphics.MeasureString(strHeader, ftHeader);
            // The header is right-aligned 10 units inside the right margin and centred vertically
            // in the top band; with the page top at 0 and the margin top at 60, y is 30.
            float x = (float)(ev.MarginBounds.Right - (int)headerSize.Width - 10);
            float y = (float)(ev.PageBounds.Top + ((ev.MarginBounds.Top - ev.PageBounds.Top) / 2));
            ev.Graphics.DrawString(strHeader, ftHeader, Brushes.Black, x, y);

            //printing filepath in the footer of each page.
            string strFooter = string.Format("{0}", filePath);
            ftHeader = new Font("Aerial", 8);
            SizeF footerSize = ev.Graphics.MeasureString(strFooter, ftHeader);

            //printing the page number on the footer of each page.
            string pageNoStr = string.Format("{0}/{1}", pageNo, totalPage);
            SizeF pageNoSize = ev.Graphics.MeasureString(pageNoStr, ftHeader);

            // When the path, the page number and a 20-unit gap would not fit between the margins,
            // the path is shortened to the width left beside the page number.
            if (((footerSize.Width + pageNoSize.Width) + 20) >= ev.MarginBounds.Width)
            {
                int width = (int)(ev.MarginBounds.Width - pageNoSize.Width - 20);
                // With ModifyString, MeasureText writes the ellipsised path into strFooter itself
                // and ends it with a null character. The split below keeps the text before that
                // character.
                TextRenderer.MeasureText(strFooter, ftHeader, new Size(width, 50), TextFormatFlags.ModifyString | TextFormatFlags.PathEllipsis);

                if (!string.IsNullOrEmpty(strFooter) && strFooter.Split('\0').Length != 0)
                {
                    strFooter = strFooter.Split('\0')[0];
                }
            }
            x = ev.MarginBounds.X;
            // The footer sits half the combined top and bottom margins above the page bottom. A
            // page height of 1100 with a margin height of 980 gives 1100 - 60 = 1040.
            y = (float)(ev.PageBounds.Height - (ev.PageBounds.Height - ev.MarginBounds.Height) / 2);
            ev.Graphics.DrawString(strFooter, ftHeader, Brushes.Black, x, y);

            // The page number is right-aligned to the right margin on the same line as the path.
            x = ev.MarginBounds.Right - pageNoSize.Width;
            y = (float)(ev.PageBounds.Height - (ev.PageBounds.Height - ev.MarginBounds.Height) / 2);
            ev.Graphics.DrawString(pageNoStr, ftHeader, Brushes.Black, x, y);
            pageNo++;
        }

        /// <summary>
        /// Called, when document is printed.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnEndPrint(PrintEventArgs e)
        {
            try
            {
                // An ArgumentNullException from the base class is ignored, so the margins are
                // still restored and the counter is reset.
                base.OnEndPrint(e);
            }
            catch (ArgumentNullException)
            {
                //eat the exception
            }
            
            DefaultPageSettings.Margins = UnSetMargin();
            // The reset makes a later print of this instance number its pages from 1 again.
            pageNo = 1;
        }
        #endregion
    }
}
