namespace MelteRel.ApplicationBase.Common.Constants
{
    /// <summary>
    /// DeviceMenuConstants
    /// </summary>
    public static class DeviceMenuConstants
    {
        // XML node constants
        /// <summary>
        /// Help Menu tag
        /// </summary>
        public const string XML_NODE_HELPMENU = "HelpMenu";

        /// <summary>
        /// Display Name tag
        /// </summary>
        public const string XML_NODE_DISPLAYNAME = "DisplayName";

        /// <summary>
        /// File Item tag
        /// </summary>
        public const string XML_NODE_HELPFILE = "helpFile";

        /// <summary>
        /// Mime Type tag
        /// </summary>
        public const string XML_NODE_MIMETYPE = "MimeType";

        /// <summary>
        /// Path tag
        /// </summary>
        public const string XML_NODE_PATH = "Path";

        /// <summary>
        /// ID tag
        /// </summary>
        public const string XML_NODE_ID = "id";

    }
}
