using System;
using System.IO;
using Tools.Decoders;
using System.Text;

namespace TeSysUPS2Decoder
{
    /// <summary>
    /// Decoder for MelteRel Topology Files for TeSys U
    /// </summary>
    public class TeSysUPS2FileDecoder : IPS2FileDecoder
    {
        /// <summary>
        /// Set only by CanDecodePS2File; DecodePS2File returns an empty string until a call here
        /// has succeeded.
        /// </summary>
        private bool isFileCanBeDecoded = false;

        private string lastError;

        private string ps2FilePath;

        private TeSysUPS2RegisterManager teSysUPS2RegisterManager;

        /// <summary>
        /// Methode to check whether the PS2 input file is decodable by the decoder.
        /// </summary>
        /// <param name="filePath">File path of the PS2 input file.</param>
        /// <param name="deviceType">Product family to indicate product </param>
        /// <returns>Boolean value, true if the file can be decoded by the decoder otherwise false.</returns>
        public bool CanDecodePS2File(string filePath, out string deviceType)
        {
           // Reset first so a failed check never leaves an earlier success in place for
           // DecodePS2File.
           this.isFileCanBeDecoded = false;
           this.ps2FilePath = filePath;
           deviceType = null;

           // On success the validator has already read the registers and topology into the manager
           // held here.
           if (TeSysUPS2FileValidator.IsValidTeSysUPS2File(filePath, ref this.teSysUPS2RegisterManager))
           {
              deviceType = "TeSysU";
              this.isFileCanBeDecoded = true;
           }
           else
           {
              this.lastError = "Not a valid file";
           }

           return this.isFileCanBeDecoded;
        }

        /// <summary>
        /// Methode to decode the PS2 input file.
        /// </summary>
        /// <param name="filePath">File path of the PS2 input file.</param>
        /// <returns>Decoded string pertains to PS2 input file.</returns>
        public string DecodePS2File(string filePath)
        {
           string decodedString = string.Empty;
           // The path passed in is only checked for existence; the data is always read from the
           // path given to CanDecodePS2File.
           if (File.Exists(filePath) && this.isFileCanBeDecoded && File.Exists(this.ps2FilePath))
           {
              try
              {
                 decodedString = TeSysUPS2ToXMLConverter.GetPS2DataAsXML(this.ps2FilePath, this.teSysUPS2RegisterManager);
              }
              catch (UnauthorizedAccessException)
              {
                 // Access and path errors come back as the decoded string itself, not through
                 // GetLastError.
                 decodedString = "Do not have required permission to read the file";
              }
              catch (PathTooLongException)
              {
                 decodedString = "File path is too long";
              }
              
           }
           return decodedString;
        }

        public string GetLastError()
        {
           return this.lastError;
        }
    }
}
