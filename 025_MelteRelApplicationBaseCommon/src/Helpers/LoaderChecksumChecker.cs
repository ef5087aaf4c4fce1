using System;
using System.Globalization;
using System.Text;

namespace MelteRel.ApplicationBase.Common.Helpers
{
    /// <summary>
    /// Checksum of loader files. The exported XML is followed by a comment holding the CRC-32
    /// of all the text before it, so the file stays well-formed XML; a loader file whose text
    /// was changed after the export no longer matches its checksum.
    /// </summary>
    public static class LoaderChecksumChecker
    {
        private const string Prefix = "<!--Checksum:";
        private const string Suffix = "-->";

        /// <summary>The data followed by its checksum comment.</summary>
        public static byte[] GetDataWithCheckSum(byte[] data)
        {
            string text = Encoding.ASCII.GetString(data);
            return Encoding.ASCII.GetBytes(text + Prefix + Crc32(text).ToString("X8", CultureInfo.InvariantCulture) + Suffix);
        }

        /// <summary>True when the text ends with a checksum comment matching the text before it.</summary>
        public static bool ValidateBuffer(string buffer)
        {
            string trimmed = buffer.TrimEnd();
            int start = trimmed.LastIndexOf(Prefix, StringComparison.Ordinal);
            if (start < 0 || !trimmed.EndsWith(Suffix, StringComparison.Ordinal)) return false;
            string stored = trimmed.Substring(start + Prefix.Length, trimmed.Length - start - Prefix.Length - Suffix.Length);
            uint checksum;
            return uint.TryParse(stored, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out checksum)
                && checksum == Crc32(trimmed.Substring(0, start));
        }

        private static uint Crc32(string text)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.ASCII.GetBytes(text))
            {
                crc ^= b;
                for (int bit = 0; bit < 8; bit++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            return ~crc;
        }
    }
}
