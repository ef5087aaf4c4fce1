using System;
using System.Diagnostics;
using System.IO;

namespace MelteRel.ApplicationBase.Common.Helpers
{
    /// <summary>
    /// The page to convert: a file path or URL, or HTML text (written to a temporary file).
    /// </summary>
    public class WkPdfDocument
    {
        public string Url { get; set; }
        public string Html { get; set; }
    }

    /// <summary>
    /// Converts HTML to PDF by handing it to the wkhtmltopdf program (the Debian package
    /// "wkhtmltopdf"; on Windows its installer's folder), found beside this program, in
    /// Program Files or on the PATH.
    /// </summary>
    public static class PdfConvert
    {
        /// <summary>How long one conversion may take, in milliseconds.</summary>
        public static int Timeout = 60000;

        public static void ConvertHtmlToPdf(string htmlFilePath, string pdfFilePath)
        {
            ConvertHtmlToPdf(new WkPdfDocument { Url = htmlFilePath }, new PdfOutput { OutputFilePath = pdfFilePath });
        }

        public static void ConvertHtmlToPdf(WkPdfDocument document, PdfOutput output)
        {
            string source = document.Url;
            string tempHtml = null;
            if (string.IsNullOrEmpty(source))
            {
                tempHtml = source = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".html");
                File.WriteAllText(source, document.Html ?? string.Empty);
            }
            string target = output.OutputFilePath ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
            try
            {
                ProcessStartInfo start = new ProcessStartInfo(FindConverter(),
                    string.Format("--quiet --encoding utf-8 \"{0}\" \"{1}\"", source, target))
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardError = true,
                };
                using (Process process = Process.Start(start))
                {
                    // Read while it runs, so that a converter that does not end is stopped at the timeout.
                    var errors = process.StandardError.ReadToEndAsync();
                    if (!process.WaitForExit(Timeout))
                    {
                        process.Kill();
                        throw new PdfConvertTimeoutException();
                    }
                    if (process.ExitCode != 0 || !File.Exists(target))
                    {
                        throw new PdfConvertException(string.Format("wkhtmltopdf exited with code {0}: {1}", process.ExitCode, errors.Result));
                    }
                }

                if (output.OutputStream != null || output.OutputCallback != null)
                {
                    byte[] pdf = File.ReadAllBytes(target);
                    if (output.OutputStream != null)
                    {
                        output.OutputStream.Write(pdf, 0, pdf.Length);
                    }
                    if (output.OutputCallback != null)
                    {
                        output.OutputCallback(document, pdf);
                    }
                }
            }
            finally
            {
                if (tempHtml != null) File.Delete(tempHtml);
                if (output.OutputFilePath == null && File.Exists(target)) File.Delete(target);
            }
        }

        private static string FindConverter()
        {
            string[] candidates =
            {
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "wkhtmltopdf.exe"),
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"wkhtmltopdf\bin\wkhtmltopdf.exe"),
            };
            foreach (string candidate in candidates)
            {
                if (File.Exists(candidate)) return candidate;
            }
            return "wkhtmltopdf";
        }
    }
}
