/*
 * Runs an external decoder executable found beside this assembly to turn a PS2 file into an XML
 * file at a fixed path in the same folder, then reads that XML to recognise a drive model.
 * CanDecodePS2File must run first, because it sets the shared flag and XML path that DecodePS2File
 * checks. It also creates the DecoderResult whose captured error and output lines GetLastError
 * reports. DecodePS2File only returns the text of that XML file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using Tools.Decoders;

namespace ATVPS2Decoder
{
    public class ATVPS2FileDecoder : IPS2FileDecoder
    {
        /// <summary>
        /// Recreated on every CanDecodePS2File call, so GetLastError reports only the most recent
        /// run.
        /// </summary>
        private DecoderResult decoderResult;
        /// <summary>
        /// Reset to true at the start of each CanDecodePS2File call. A failed start, a nonzero exit
        /// code or an unrecognised model clears it, and DecodePS2File will not read unless it is
        /// still true.
        /// </summary>
        private bool fileCanBeDecoded = false;
        private string ps3FilePath;

        public bool CanDecodePS2File(string filePath, out string deviceType)
        {
            fileCanBeDecoded = true;
            deviceType = string.Empty;

            string decyperExeFolderLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            string decyperExeLocation = Path.Combine(decyperExeFolderLocation, "decypher.exe");
            // Every call points the decoder at this same output file.
            ps3FilePath = Path.Combine(decyperExeFolderLocation, "PS3File.Xml");

            StringBuilder argument = new StringBuilder();

            // Each path is wrapped in double quotes so that one containing spaces still reaches
            // the decoder as a single argument; the input path comes first and the output path
            // second.
            argument.AppendFormat("\"");
            argument.Append(filePath);
            argument.AppendFormat("\"");
            argument.AppendFormat(" ");
            argument.AppendFormat("\"");
            argument.Append(ps3FilePath);
            argument.AppendFormat("\"");

            string CompleteArgs = argument.ToString();

            ProcessStartInfo processInfo = new ProcessStartInfo(decyperExeLocation, CompleteArgs);
            processInfo.CreateNoWindow = true;
            processInfo.RedirectStandardOutput = true;
            processInfo.RedirectStandardError = true;
            processInfo.RedirectStandardInput = true;
            // Redirecting the streams requires UseShellExecute to be false; the redirected lines
            // go to the DecoderResult handlers attached below.
            processInfo.UseShellExecute = false;

            Process decycherProcess = new Process { StartInfo = processInfo };

            decoderResult = new DecoderResult();

            decycherProcess.ErrorDataReceived += decoderResult.DecoderError_DataReceived;
            decycherProcess.OutputDataReceived += decoderResult.DecoderOutPut_DataReceived;

            try
            {
                decycherProcess.Start();

                // The asynchronous reads begin only after Start succeeds, and draining both
                // streams this way keeps the child from stalling on a full pipe.
                decycherProcess.BeginErrorReadLine();
                decycherProcess.BeginOutputReadLine();
            }
            catch (Exception)
            {
                // Any start failure, such as a missing executable, lands here; the message added
                // below goes into the error buffer so that GetLastError returns it.
                fileCanBeDecoded = false;
            }

            if (!fileCanBeDecoded)
            {
                decoderResult.CanDecodeErrorResult.Append("Error occured while decoding the PS2 File");
                return fileCanBeDecoded;
            }
           
            while (!decycherProcess.HasExited)
            {
                // The parameterless WaitForExit also waits for the asynchronous output and error
                // events to finish, so both buffers are complete before the exit code and model
                // are checked.
                decycherProcess.WaitForExit();
            }

            Console.WriteLine("Process has exited ? = " + decycherProcess.HasExited);

            if (decycherProcess.HasExited)
            {
                // Only exit code 0 leads to checking the model. Any nonzero code
                // clears the flag.
                if (decycherProcess.ExitCode == 0)
                {
                    // Reads the XML the decoder just wrote; deviceType receives the normalised
                    // model name.
                    fileCanBeDecoded = CheckForTheDeviceType(ps3FilePath, out deviceType);
                }
                else
                {
                    fileCanBeDecoded = false;
                }
            }
            return fileCanBeDecoded;
        }

        public string DecodePS2File(string filePath)
        {
            // Stays null when the input file is missing, the last CanDecodePS2File call did not
            // succeed, or the XML output is absent. A read failure returns a message string in
            // place of the XML.
            string xmlFileContent = null;

            if (File.Exists(filePath) && fileCanBeDecoded && File.Exists(ps3FilePath))
            {
                try
                {
                    xmlFileContent = File.ReadAllText(ps3FilePath);
                }
                catch (UnauthorizedAccessException)
                {
                    xmlFileContent = "Do not have required permission to read the file";
                }
                catch (PathTooLongException)
                {
                    xmlFileContent = "File path is too long";
                }
                catch (Exception)
                {
                    xmlFileContent = "Error in decoing the PS2 file";
                }
            }
            
            return xmlFileContent;
        }

        public string GetLastError()
        {
            // Error-stream text takes priority over standard output; the result is null when
            // nothing was captured or no run has happened yet.
            string result = null;
            if (decoderResult != null)
            {
                if (decoderResult.CanDecodeErrorResult.Length > 0)
                {
                    result = decoderResult.CanDecodeErrorResult.ToString();
                }
                else if (decoderResult.CanDecodeOutPutResult.Length > 0)
                {
                    result = decoderResult.CanDecodeOutPutResult.ToString();
                }
            }
            return result;
        }

        /// <summary>
        /// Scans the XML for the first Device or Identification element whose DeviceType attribute
        /// matches a known model, and maps variants to a base name. "ATV312" becomes "ATV31",
        /// "ATV71383" or any other "ATV71" prefix becomes "ATV71", and an "ATV61" prefix becomes
        /// "ATV61". "ATVLIFT" and "ATV12" are kept as they are.
        /// </summary>
        private bool CheckForTheDeviceType(string ps3FilePath, out string deviceType)
        {
            bool isDeviceTypeIdentified = false;
            deviceType = string.Empty;

            try
            {
                string xmlFileContent = File.ReadAllText(ps3FilePath);

                // Creating Xml Reader to read the file
                StringReader strReader = new StringReader(xmlFileContent);
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.ProhibitDtd = false;
                settings.XmlResolver = null;
                XmlReader xmlReader = XmlReader.Create(strReader, settings);

                while (xmlReader.Read())
                {
                    if (xmlReader.IsStartElement() && string.Equals(xmlReader.LocalName, "Device"))
                    {
                        deviceType = xmlReader.GetAttribute("DeviceType");
                    }
                    else if (xmlReader.IsStartElement() && xmlReader.LocalName == "Identification")
                    {
                        deviceType = xmlReader.GetAttribute("DeviceType");
                    }

                    // An unmatched value does not stop the scan, and reading continues to later
                    // elements. If nothing matches, the method returns false and deviceType keeps
                    // the last attribute value read, which is null when that attribute was absent.
                    if (!string.IsNullOrEmpty(deviceType) && !string.IsNullOrEmpty(deviceType))
                    {
                        if (deviceType == "ATV31" || deviceType == "ATV312")
                        {
                            deviceType = "ATV31";
                            isDeviceTypeIdentified = true;
                            break;
                        }

                        else if (deviceType == "ATV71" || deviceType == "ATV71383" || deviceType.StartsWith("ATV71"))
                        {
                            deviceType = "ATV71";
                            isDeviceTypeIdentified = true;
                            break;
                        }

                        else if (deviceType == "ATV61" || deviceType.StartsWith("ATV61"))
                        {
                            deviceType = "ATV61";
                            isDeviceTypeIdentified = true;
                            break;
                        }

                        else if (deviceType == "ATVLIFT" || deviceType == "ATV12")
                        {
                            isDeviceTypeIdentified = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // An unreadable file or malformed XML counts as an unidentified model instead of
                // throwing.
                isDeviceTypeIdentified = false;
            }
            return isDeviceTypeIdentified;
        }
    }
}
