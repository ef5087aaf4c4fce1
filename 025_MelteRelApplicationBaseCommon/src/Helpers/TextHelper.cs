namespace MelteRel.ApplicationBase.Common.Helpers
{
    using System;
    using MelteRel.ApplicationBase.Common.Properties;

    /// <summary>
    /// Helper class for containing all string related helpers
    /// </summary>
    public static class TextHelper
    {
        /// <summary>
        /// format string
        /// </summary>
        private const string SIZE_FORMAT = "{0:##.##} ";

        /// <summary>
        /// number of bytes in Gigabyte
        /// </summary>
        private const int GB_BYTES = 1073741824;

        /// <summary>
        /// number of bytes in megabyte
        /// </summary>
        private const int MB_BYTES = 1048576;

        /// <summary>
        /// number of bytes in kilobyte
        /// </summary>
        private const int KB_BYTES = 1024;

        /// <summary>
        /// Gets the size string depending on byte length
        /// </summary>
        /// <param name="bytes">
        /// The bytes.
        /// </param>
        /// <returns>
        /// The actual size text
        /// </returns>
        public static string GetFormattedSize(long bytes)
        {
            string result;

            // Format depending up on the byte value
            if (bytes >= GB_BYTES)
            {
                decimal bytesInGB = decimal.Divide(bytes, new decimal(GB_BYTES));
                result = string.Format(SIZE_FORMAT, bytesInGB) + Resources.Message_GigaBytes_Short;
            }
            else if (bytes >= MB_BYTES)
            {
                decimal bytesInMB = decimal.Divide(bytes, new decimal(MB_BYTES));
                result = string.Format(SIZE_FORMAT, bytesInMB) + Resources.Message_MegaBytes_Short;
            }
            else if (bytes >= KB_BYTES)
            {
                decimal bytesInKB = decimal.Divide(bytes, new decimal(KB_BYTES));
                result = string.Format(SIZE_FORMAT, bytesInKB) + Resources.Message_KiloBytes_Short;
            }
            else if (bytes > 0)
            {
                decimal bytesAvailable = bytes;
                result = string.Format(SIZE_FORMAT, bytesAvailable) + Resources.Message_Bytes;
            }
            else
            {
                result = "0 " + Resources.Message_Bytes;
            }

            return result;
        }

        /// <summary>
        /// Gets the trunctated text based on the text and maximum number of characters allowed.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="maxCharacters">The maximum characters.</param>
        /// <returns>trunctated text</returns>
        public static string GetTruncatedText(string text, int maxCharacters)
        {
            string returnValue = String.Empty;
            if (!string.IsNullOrEmpty(text))
            {
                if (text.Length > maxCharacters)
                {
                    // The ellipsis is added after the cut, so the result is maxCharacters + 3
                    // characters long. A negative maxCharacters makes Substring throw.
                    returnValue = text.Substring(0, maxCharacters) + "...";
                }
                else
                {
                    returnValue = text;
                }
            }

            return returnValue;
        }
    }
}
