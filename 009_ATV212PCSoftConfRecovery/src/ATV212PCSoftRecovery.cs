/*
 * Decodes a file by reading its raw text and wrapping it in an ATV212 XML element under a
 * PCSoftFileRecovery doctype. The result is written to PCSoftFile.xml beside the running assembly,
 * and that file's text is returned without its XML declaration. CanDecodePS2File accepts any
 * existing file. DecodePS2File checks existence itself, so no call order is required.
 */
using System;
using Tools.Decoders;
using System.IO;
using System.Reflection;
using System.Xml;

namespace ATV212PCSoftConfRecovery
{
    public class ATV212PCSoftRecovery : IPS2FileDecoder
    {
        /// <summary>
        /// Set only by CanDecodePS2File, and only ever to true.
        /// </summary>
        bool fileCanBeDecoded = false;
        string pcSoftFilePath;
        #region IPS2FileDecoder Members

        public bool CanDecodePS2File(string filePath, out string deviceType)
        {
            deviceType = string.Empty;
            if (File.Exists(filePath))
            {
                deviceType = "ATV212";
                fileCanBeDecoded = true;
            }
            return fileCanBeDecoded;
        }

        public string DecodePS2File(string filePath)
        {
            string decodedFileText = string.Empty;
            if (File.Exists(filePath))
            {
                // Retrieve the current working directory for the running assembly
                string workDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // Construce the temporary file path to store the new XML file
                pcSoftFilePath = Path.Combine(workDirectory, "PCSoftFile.xml");

                string pcSoftFileText = File.ReadAllText(filePath);

                XmlWriter xw;
                XmlWriterSettings xws = new XmlWriterSettings();
                xws.Indent = true;
                xw = XmlWriter.Create(pcSoftFilePath, xws);
                xw.WriteDocType("PCSoftFileRecovery", null, null, null);

                xw.WriteStartElement("ATV212");
                // WriteString escapes markup characters, so the file text becomes element content
                // rather than parsed XML.
                xw.WriteString(pcSoftFileText);
                xw.WriteEndElement();

                xw.Flush();
                xw.Close();

                // Removes the declaration line so the result starts at the doctype; a missing
                // input file yields an empty string.
                decodedFileText = File.ReadAllText(pcSoftFilePath).Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>", 
                    string.Empty).Trim();
            }
            return decodedFileText;
        }

        public string GetLastError()
        {
            // No errors are recorded, so this always returns an empty string.
            string lastError = string.Empty;

            return lastError;
        }

        #endregion
    }
}
