namespace MelteRel.ApplicationBase.Interface.Services
{
    using System.Drawing.Printing;

    /// <summary>
    /// Defines the behaviour for print management service
    /// </summary>
    public interface IPrintManagementService
    {
        /// <summary>
        /// Printer and page settings are shared across print jobs.
        /// </summary>
        PrinterSettings PrinterSettings { get; set; }

        PageSettings PageSettings { get; set; }

        /// <summary>
        /// HTML made by the last Transform call.
        /// </summary>
        string HtmlData { get; }

        /// <summary>
        /// Builds the project documentation as XML, ready for Transform.
        /// </summary>
        string GetDocumentationXML();

        /// <summary>
        /// Turns documentation XML into HTML for printing.
        /// </summary>
        string Transform(string xmlToTransform);
    }
}
