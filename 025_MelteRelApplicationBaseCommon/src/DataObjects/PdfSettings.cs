/*
 * Holds the HTML and optional header, footer, logo and flags for producing a PDF, with the page
 * settings fixed at construction.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;

namespace MelteRel.ApplicationBase.Common.DataObjects
{
    public class PdfSettings
    {
        public PdfSettings(string html, PageSettings pageSettings)
        {
            Html = html;
            // Stamped with local time when constructed; callers may overwrite it afterwards.
            Date = DateTime.Now;
            PageSettings = pageSettings;
        }

        public string Html { get; set; }

        public DateTime Date { get; set; }
        
        public string Header { get; set; }

        public string Footer { get; set; }

        public Image Logo { get; set; }

        public bool EnableJavaScript { get; set; }

        public bool AutoDetectPageBreak { get; set; }

        public PageSettings PageSettings { get; private set; }
    }
}
