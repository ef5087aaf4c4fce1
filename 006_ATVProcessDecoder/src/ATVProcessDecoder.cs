namespace ATVProcessDecoder
{
    using Ionic.Zip;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using Tools.Decoders;

    /// <summary>
    /// Reads a .cfg configuration package as a zip archive. Each call of CanDecodePS2File refills
    /// both dictionaries, so one instance should not serve two calls at once.
    /// </summary>
    public class ATVProcessDecoder : IPS2FileDecoder
    {
        #region Members

        /// <summary>
        /// Dictionary of the uploaded file names and their data.
        /// </summary>
        private Dictionary<string, byte[]> _dictionaryOfUploadedFilesAndData;

        /// <summary>
        /// Dictionary of the file names and their data.
        /// </summary>
        private Dictionary<string, byte[]> _dictionaryOfFileNameAndData;

        #endregion

        #region Public Methods

        /// <summary>
        /// Method that checks if the file can be decoded by the decoder.
        /// </summary>
        /// <param name="filePath">The file path to the PS2 file.</param>
        /// <param name="deviceType">The device type: ATV9xx, ATV6xx, ATV99x, AFE, AVL, ATV340, ATV6000.</param>
        /// <returns>TRUE if the decoding is possible and FALSE if not.</returns>
        public bool CanDecodePS2File(string filePath, out string deviceType)
        {
            bool result = false;
            deviceType = string.Empty;
            FileInfo file = new FileInfo(filePath);
            // Only an existing file with a .cfg extension, in any letter case, is examined.
            // Anything else returns false with an empty device type.
            if (file.Exists && file.Extension.Equals(".cfg", StringComparison.InvariantCultureIgnoreCase))
            {
                byte[] confPackData = File.ReadAllBytes(filePath);
                if (confPackData.Length > 0)
                {
                    UnZipTheConfPackageFile(confPackData);
                    result = DecodeThePckAndCompatibilityFiles();
                    if (result && _dictionaryOfFileNameAndData != null && _dictionaryOfFileNameAndData.ContainsKey("PrdConfigPackCompat.cfg"))
                    {
                        byte[] compatData = _dictionaryOfFileNameAndData["PrdConfigPackCompat.cfg"];
                        if (compatData != null && compatData.Length > 0)
                        {
                            // The result can stay true while deviceType is empty, when the code in
                            // the compatibility data matches no known type.
                            deviceType = GetDeviceTypeInfo(compatData);
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Method that returns the decoded content of the file.
        /// </summary>
        /// <param name="filePath">The file path to the PS2 file.</param>
        /// <returns>A placeholder PS2 file body.</returns>
        public string DecodePS2File(string filePath)
        {
            const string pseudoPs2FileBody = " ";

            return pseudoPs2FileBody;
        }

        /// <summary>
        /// Method that gets the last error of the decoding.
        /// </summary>
        /// <returns>A string that tells the latest error occurred during the decoding.</returns>
        public string GetLastError()
        {
            string lastError = string.Empty;
            return lastError;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Method that unzips the package file.
        /// </summary>
        /// <param name="confPackageFileData">The data of the package file.</param>
        private void UnZipTheConfPackageFile(byte[] confPackageFileData)
        {
            using (ZipInputStream zipInputStream = new ZipInputStream(new MemoryStream(confPackageFileData)))
            {
                _dictionaryOfUploadedFilesAndData = new Dictionary<string, byte[]>();
                ZipEntry zippedFile;
                while ((zippedFile = zipInputStream.GetNextEntry()) != null)
                {
                    if (!zippedFile.IsDirectory)
                    {
                        if (zippedFile.FileName != null)
                        {
                            // Folder paths are dropped, so "a/x.cfg" and "b/x.cfg" both map to
                            // "x.cfg" and only the first one is kept.
                            int lastIndexOfSlash = zippedFile.FileName.LastIndexOf("/", StringComparison.Ordinal);
                            string fileName = zippedFile.FileName;
                            if (lastIndexOfSlash != -1)
                            {
                                lastIndexOfSlash++;
                                fileName = zippedFile.FileName.Substring(lastIndexOfSlash, zippedFile.FileName.Length - lastIndexOfSlash);
                            }

                            try
                            {
                                if (!_dictionaryOfUploadedFilesAndData.ContainsKey(fileName))
                                {
                                    // The buffer is sized from the entry header. The loop reads
                                    // until the buffer is full or the stream ends, so a short
                                    // entry leaves trailing zero bytes.
                                    byte[] fileData = new byte[zippedFile.UncompressedSize];
                                    int totalRead = 0;
                                    int bytesRead;
                                    while (totalRead < fileData.Length && (bytesRead = zipInputStream.Read(fileData, totalRead, fileData.Length - totalRead)) > 0)
                                    {
                                        totalRead += bytesRead;
                                    }
                                    _dictionaryOfUploadedFilesAndData.Add(fileName, fileData);
                                }
                            }
                            catch (Exception)
                            {
                                // Any read failure stops extraction. Entries read before it stay
                                // in the dictionary.
                                break;
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Gets the device type information from the compatibility data.
        /// </summary>
        /// <param name="importedCompatData">The compatibility data.</param>
        /// <returns>A string that tells the device type for which the compatibility data is.</returns>
        private string GetDeviceTypeInfo(byte[] importedCompatData)
        {
            string result = string.Empty;

            // Index 28 is read, so at least 29 bytes are required. Shorter data gives an empty
            // string.
            if ((importedCompatData != null) && (importedCompatData.Length >= 29))
            {
                byte[] manufactArray = new byte[2];
                manufactArray[1] = importedCompatData[28];
                manufactArray[0] = importedCompatData[27];
                // BitConverter uses the host byte order. On a little-endian host, byte 27 is the
                // low byte: 0x44 at 27 and 0x00 at 28 give 68.
                ushort manufactCodeNum = BitConverter.ToUInt16(manufactArray, 0);

                // Each device type is accepted either with a zero high byte or with 0x69 as the
                // high byte.
                switch (manufactCodeNum)
                {
                    case 65:
                    case 0x6941:
                        result = "ATV6xx";
                        break;
                    case 68:
                    case 0x6944:
                        result = "ATV9xx";
                        break;
                    case 73:
                    case 0x6949:
                        result = "ATV99x";
                        break;
                    case 69:
                    case 0x6945:
                        result = "AFE";
                        break;
                    case 74:
                    case 0x694A:
                        result = "AVL";
                        break;
                    case 70:
                    case 0x6946:
                        result = "ATV340";
                        break;
                    case 75:
                    case 0x694B:
                        result = "ATV6000";
                        break;
                    default:
                        result = string.Empty;
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Method that decodes the .pck file under _dictionaryOfUploadedFilesAndData dictionary 
        /// and places the decoded files, with the other uploaded files, to _dictionaryOfFileNameAndData.
        /// </summary>
        private bool DecodeThePckAndCompatibilityFiles()
        {
            bool conf_Pck = false;
            _dictionaryOfFileNameAndData = new Dictionary<string, byte[]>();

            // Fewer than three extracted files yields false and an empty dictionary.
            if (_dictionaryOfUploadedFilesAndData != null && _dictionaryOfUploadedFilesAndData.Count >= 3)
            {
                foreach (KeyValuePair<string, byte[]> fileEntry in _dictionaryOfUploadedFilesAndData)
                {
                    // The match is exact and case-sensitive. Only Conf.pck is unpacked; every
                    // other file is copied unchanged.
                    if (fileEntry.Key.Equals("Conf.pck"))
                    {
                        conf_Pck = true;
                        byte[] decodeData = fileEntry.Value;
                        for (int i = 0; i < decodeData.Length; )
                        {
                            // Reads the file path
                            byte lengthOfName = decodeData[i];
                            i++;
                            // Each record is a 1-byte name length, the name, a 4-byte size and
                            // then the data. This check ensures the name and size field fit, so a
                            // truncated trailing record ends parsing and earlier records are kept.
                            if (decodeData.Length - i < lengthOfName + 4)
                            {
                                break;
                            }

                            byte[] fileName = new byte[lengthOfName];
                            Array.Copy(decodeData, i, fileName, 0, fileName.Length);
                            string fileNameString = Encoding.ASCII.GetString(fileName);
                            i += lengthOfName;

                            // Reads the file data size
                            byte[] sizeOfFile = new byte[4];
                            Array.Copy(decodeData, i, sizeOfFile, 0, sizeOfFile.Length);
                            // The size is stored big-endian. Reversing it lets BitConverter read
                            // it on a little-endian host, so 00 00 01 00 gives 256.
                            Array.Reverse(sizeOfFile);
                            uint sizeOfFileInt = BitConverter.ToUInt32(sizeOfFile, 0);
                            i += sizeOfFile.Length;
                            // The comparison is done in uint, so a huge declared size cannot wrap
                            // around and pass.
                            if (sizeOfFileInt > (uint)(decodeData.Length - i))
                            {
                                break;
                            }

                            // Reads the file data
                            byte[] fileData = new byte[sizeOfFileInt];
                            Array.Copy(decodeData, i, fileData, 0, fileData.Length);
                            i += fileData.Length;

                            // Add next item to the calculation list
                            fileNameString = fileNameString.Trim(new[] { '\0' });
                            fileNameString = fileNameString.TrimStart(new[] { '/' });
                            // Under a duplicate name, whichever file is added first wins, whether
                            // it came from Conf.pck or from the archive root.
                            if (!_dictionaryOfFileNameAndData.ContainsKey(fileNameString))
                            {
                                _dictionaryOfFileNameAndData.Add(fileNameString, fileData);
                            }
                        }
                    }
                    else
                    {
                        if (!_dictionaryOfFileNameAndData.ContainsKey(fileEntry.Key))
                        {
                            _dictionaryOfFileNameAndData.Add(fileEntry.Key, fileEntry.Value);
                        }
                    }
                }
            }

            // Returns true whenever Conf.pck was present, even if it produced no entries.
            return conf_Pck;
        }

        #endregion
    }
}
