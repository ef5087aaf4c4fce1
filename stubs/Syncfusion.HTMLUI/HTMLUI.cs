// Stand-in for Syncfusion.Windows.Forms.HTMLUI, a paid HTML renderer. A plain renderer: the HTML
// is reduced to its text (one line per paragraph, heading, list item or table row, table cells
// separated by tabs), and the print document lays those lines out page after page.
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.HTMLUI
{
    /// <summary>A loaded HTML document.</summary>
    public interface IInputHTML
    {
        /// <summary>The document's text lines, in reading order.</summary>
        string[] Lines { get; }
    }

    class InputHtml : IInputHTML
    {
        public InputHtml(string html)
        {
            string text = Regex.Replace(html, @"<(script|style|head)[^>]*>.*?</\1\s*>", string.Empty, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"\s+", " ");
            text = Regex.Replace(text, @"<br\s*/?>|</(p|div|tr|h[1-6]|li|table|caption)\s*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"</t[dh]\s*>", "\t", RegexOptions.IgnoreCase);
            text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", string.Empty));
            Lines = Array.FindAll(Array.ConvertAll(text.Split('\n'), l => l.Trim(' ').TrimEnd('\t')), l => l.Trim().Length > 0);
        }

        public string[] Lines { get; }
    }

    /// <summary>Holds a document loaded from HTML text.</summary>
    public class HTMLUIControl : Panel
    {
        public IInputHTML Document { get; private set; }

        public void LoadFromString(string html)
        {
            Document = string.IsNullOrEmpty(html) ? null : new InputHtml(html);
        }
    }

    /// <summary>Prints a document's lines within the page margins, wrapping long lines and
    /// going on to a new page when one is full.</summary>
    public class HTMLUIPrintDocument : PrintDocument
    {
        readonly IInputHTML document;
        int next;

        public HTMLUIPrintDocument(IInputHTML document)
        {
            this.document = document;
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            next = 0;
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            string[] lines = document.Lines;
            using (Font font = new Font(FontFamily.GenericSansSerif, 9))
            // Unclipped: Mono's printer graphics clip away text laid out in a rectangle.
            using (StringFormat format = new StringFormat(StringFormatFlags.NoClip))
            {
                format.SetTabStops(0, new[] { 150f });
                RectangleF area = e.MarginBounds;
                float y = area.Top;
                while (next < lines.Length)
                {
                    SizeF size = e.Graphics.MeasureString(lines[next], font, (int)area.Width, format);
                    if (y + size.Height > area.Bottom && y > area.Top)
                    {
                        break;
                    }
                    e.Graphics.DrawString(lines[next], font, Brushes.Black, new RectangleF(area.Left, y, area.Width, size.Height), format);
                    y += size.Height;
                    next++;
                }
            }
            e.HasMorePages = next < lines.Length;
        }
    }
}
