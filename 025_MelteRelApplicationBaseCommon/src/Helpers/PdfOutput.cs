/*
 * Groups PDF output targets: a file path, a stream, and a callback given the document and its
 * bytes.
 */
using System;
using System.IO;

namespace MelteRel.ApplicationBase.Common.Helpers
{
  public class PdfOutput
  {
    public string OutputFilePath { get; set; }
    public Stream OutputStream { get; set; }
    public Action<WkPdfDocument, byte[]> OutputCallback { get; set; }
  }
}
