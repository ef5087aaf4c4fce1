/*
 * Builds a PDF document from the HTML, page settings, header text and footer text held in a
 * PdfSettings object. GetDocument sets orientation and a 16-inch page width, adds a first page,
 * attaches optional header and footer templates, then renders the HTML as a metafile image sized
 * to that page's client width and lays it out over the document. The header and footer are each
 * skipped when their text is null or empty. Each GetDocument call creates a new document from the
 * settings passed to the constructor.
 */
using System;
using System.Text;
using System.Drawing;

using Syncfusion.Pdf.HtmlToPdf;
using Syncfusion.Pdf;
using Syncfusion.HtmlConverter;
using Syncfusion.Pdf.Graphics;

using MelteRel.ApplicationBase.Common.DataObjects;

namespace MelteRel.ApplicationBase.Common.Helpers
{
    /// <summary>
    /// This class helps to convert the specified HTML document to PDF
    /// </summary>
    public class HtmlToPdfConverter
    {
        /// <summary>
        /// Set once in the constructor and only read afterwards, so every GetDocument call works
        /// from the same settings object.
        /// </summary>
        private readonly PdfSettings _pdfSettings;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="HtmlToPdfConverter"/> class.
        /// </summary>
        /// <param name="pdfSettings">The pdf settings.</param>
        public HtmlToPdfConverter(PdfSettings pdfSettings)
        {
            if (pdfSettings == null)
                throw new ArgumentNullException("pdfSettings", "Pdf Settings is Null");

            _pdfSettings = pdfSettings;
        }

        /// <summary>
        /// Gets the document.
        /// </summary>
        /// <returns></returns>
        public PdfDocument GetDocument()
        {
            PdfDocument doc = new PdfDocument();

            doc.PageSettings.Orientation = _pdfSettings.PageSettings.Landscape ? 
                PdfPageOrientation.Landscape : PdfPageOrientation.Portrait;

            PdfUnitConvertor converter = new PdfUnitConvertor();
            // At 72 points per inch, 16 inches gives a page width of 1152 points.
            float pageWidth = converter.ConvertUnits(
                                        16/*inch*/, 
                                        PdfGraphicsUnit.Inch, 
                                        PdfGraphicsUnit.Point);

            // Only the width is replaced; the height is taken from the document's current page
            // settings.
            SizeF size = new SizeF(pageWidth, doc.PageSettings.Height);
            doc.PageSettings.Size = size;

            // The page is added once orientation and size are set, so it takes them, and before the
            // header, the footer and the render width, which all read the first page's client size.
            PdfPage page = doc.Pages.Add();

            AddHeader(doc, _pdfSettings.Header);
            AddFooter(doc, _pdfSettings.Footer);

            AspectRatio aspectRatio = AspectRatio.Sqrt2;

            // The HTML is rendered at the page's usable width, converted from points to pixels and
            // then truncated to an int for the converter.
            float imageWidth = converter.ConvertToPixels(page.GetClientSize().Width, PdfGraphicsUnit.Point);
            float imageHeight = -1f;

            using (Syncfusion.HtmlConverter.HtmlConverter converterHtmlToImage =
                new Syncfusion.HtmlConverter.HtmlConverter())
            {
                // The Metafile image type matches the PdfMetafileLayoutFormat used below to place
                // the result on the page.
                using (HtmlToPdfResult result = converterHtmlToImage.Convert(
                                                _pdfSettings.Html, " ", ImageType.Metafile,
                                                (int)imageWidth, (int)imageHeight, aspectRatio))
                {
                    // When nothing is rendered, the caller gets null rather than a document with
                    // an empty page, so callers must check for null.
                    if (result.RenderedImage == null)
                        return null;

                    // Paginate layout with FitPage breaking lets a rendered image taller than one
                    // page continue onto further pages.
                    PdfMetafileLayoutFormat format = new PdfMetafileLayoutFormat()
                    {
                        Break = PdfLayoutBreakType.FitPage,
                        Layout = PdfLayoutType.Paginate
                    };

                    result.Render(page, format);
                }
            }

            return doc;
        }

        /// <summary>
        /// Adds the header.
        /// </summary>
        /// <param name="doc">The doc.</param>
        /// <param name="title">The title.</param>
        private void AddHeader(PdfDocument doc, string title)
        {
            // With no title, no top template is set and pages have no header band.
            if (string.IsNullOrEmpty(title)) return;

            // The band is 50 points tall and spans the client width of the first page.
            RectangleF rectangle = new RectangleF(
                0,
                0,
                doc.Pages[0].GetClientSize().Width,
                50);

            PdfPageTemplateElement headerGraphics = new PdfPageTemplateElement(rectangle);

            PdfBrush brush = new PdfSolidBrush(Color.Gray);
            PdfFont font = new PdfTrueTypeFont(new Font("Aerial", 9), true);

            PdfStringFormat stringFormat = new PdfStringFormat();
            // The title is right-aligned and vertically centred within the 50-point band.
            stringFormat.Alignment = PdfTextAlignment.Right;
            stringFormat.LineAlignment = PdfVerticalAlignment.Middle;
          
            headerGraphics.Graphics.DrawString(
                                    title, 
                                    font, 
                                    brush,
                                    rectangle,
                                    stringFormat);

            // Assigning the document's top template repeats the header on every page.
            doc.Template.Top = headerGraphics;
        }

        /// <summary>
        /// Adds the footer.
        /// </summary>
        /// <param name="doc">The doc.</param>
        /// <param name="footerText">The footer text.</param>
        private static void AddFooter(PdfDocument doc, string footerText)
        {
            if (string.IsNullOrEmpty(footerText)) return;

            // Same 50-point band as the header, sized from the first page.
            PdfPageTemplateElement footer = 
                new PdfPageTemplateElement(new RectangleF(0, 0, doc.Pages[0].GetClientSize().Width, 50));

            PdfBrush brush = new PdfSolidBrush(Color.Gray);
            PdfFont font = new PdfTrueTypeFont(new Font("Helvetica", 6, FontStyle.Bold), true);

            PdfStringFormat format = new PdfStringFormat();
            format.Alignment = PdfTextAlignment.Center;
            format.LineAlignment = PdfVerticalAlignment.Middle;
           
            // The text rectangle starts 18 points down inside the footer, so the centred text sits
            // below the band's midpoint.
            footer.Graphics.DrawString(
                footerText, 
                font,
                brush, 
                new RectangleF(0, 18, footer.Width, footer.Height),
                format);

            PdfPageNumberField pageNumber = new PdfPageNumberField(font, brush);
            PdfPageCountField count = new PdfPageCountField(font, brush);
            
            // The {0} and {1} slots are filled per page with the page number and total page count,
            // giving for example "Page 2 of 5".
            PdfCompositeField footerPageNumbers = new PdfCompositeField(font, brush, "Page {0} of {1}", 
                pageNumber, count);

            footerPageNumbers.Bounds = footer.Bounds; 
            // The page numbers are drawn at a fixed point (470, 40) in footer coordinates, not at
            // a position derived from the page width.
            footerPageNumbers.Draw(footer.Graphics, new PointF(470, 40));

            // Assigning the bottom template repeats the footer on every page.
            doc.Template.Bottom = footer;
        }
    }
}
