using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using MelteRel.ApplicationBase.Common;
using MelteRel.Application.Properties;

namespace MelteRel.Application.Helpers
{
    /// <summary>
    /// Helper class to decode PS2 files.
    /// </summary>
    public class DecoderHelper
    {
        /// <summary>
        /// Dictionary of Decoders along with extensions.
        /// </summary>
        private Dictionary<string, Decoder> decoders;

        /// <summary>
        /// Constructor, Initializes dictionary which holds the decoder information along with their extension.
        /// </summary>
        public DecoderHelper() 
        {
            // Extension keys are case-insensitive, so ".PS2" and ".ps2" find the same decoder.
            this.decoders = new Dictionary<string, Decoder>(System.StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Constructor, Initializes the decoders.
        /// </summary>
        /// <param name="decoders">Dictionary of Decoders.</param>
        public DecoderHelper(Dictionary<string, Decoder> decoders)
        {
            // The given dictionary is used as is, including its key comparer.
            this.decoders = decoders;
        }

        /// <summary>
        /// Gets the device type of the given PS2 file.
        /// </summary>
        /// <param name="ps2FileName">PS2 file</param>
        /// <param name="extenstion">File extenstion.</param>
        /// <param name="deviceType">Device type of the given PS2 file</param>
        /// <param name="configBuffer">Config buffer.</param>
        /// <param name="message">Error message.</param>
        /// <returns>Returns true if decoder is found and can decode, Otherwise false.</returns>
        public bool GetDeviceInfo(string ps2FileName, string extenstion, out string deviceType, out string configBuffer, out string message)
        {
            deviceType = string.Empty;
            configBuffer = string.Empty;
            message = string.Empty;
            bool foundInDecoder = false;

            try
            {
                Decoder decoder;

                foundInDecoder = this.decoders.TryGetValue(extenstion, out decoder);
                if (!foundInDecoder || decoder == null)
                {
                    // An unknown extension sets the not-available message.
                    message = Resources.PS2_Coversion_Compatible_Decoder_Not_Available;
                    return foundInDecoder;
                }

                foundInDecoder = false;

                // Dependencies of the decoder are resolved only while it loads. The handler is
                // removed in finally.
                AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
                Assembly assembly = Assembly.LoadFrom(Path.Combine(ApplicationBase.Common.Utility.ExecutableDirectory + "/Decoders", decoder.AssemblytoLoad));
                Type[] types = assembly.GetTypes();
                foreach (Type type in types)
                {
                    // Matched by exact interface name, without case folding. Every implementing
                    // type in the assembly is tried in turn.
                    Type decoderInterface = type.GetInterface("IPS2FileDecoder", false);
                    if (decoderInterface != null)
                    {
                        // The decoder type needs a public parameterless constructor.
                        object o = Activator.CreateInstance(type);
                        object[] param;
                        object[] decodeParam;

                        // Out and ref param is not possible so had to do this ugly peice of code.
                        param = new object[] { ps2FileName, string.Empty };
                        decodeParam = new object[] { ps2FileName };
                        object canDecode = type.InvokeMember("CanDecodePS2File", BindingFlags.InvokeMethod, null, o, param);
                        if (canDecode is bool && (bool)canDecode)
                        {
                            // We need only the configBuffer, so no need to retrieve devcieType.
                            object configBuf = type.InvokeMember("DecodePS2File", BindingFlags.InvokeMethod, null, o, decodeParam);
                            
                            // If the deviceType is empty then the devcieType may not be handled in Decoder.
                            if (param[1] != null && !string.IsNullOrEmpty((string)param[1]))
                            {
                                deviceType = (string)param[1];
                                foundInDecoder = true;
                            }
                            else
                            {
                                foundInDecoder = false;
                            }
                            
                            // Return only if config buffer is valid, otherwise this file should not be decoded.
                            if (configBuf is string && !string.IsNullOrEmpty((string)configBuf) && foundInDecoder)
                            {
                                configBuffer = (string)configBuf;
                            }
                            else
                            {
                                foundInDecoder = false;
                            }
                        }
                        else
                        {
                            foundInDecoder = false;
                        }
                    }

                    // Stops at the first type that reports a device type, even when its config
                    // buffer was rejected.
                    if (!string.IsNullOrEmpty(deviceType))
                    {
                        break;
                    }
                }
            }
            catch (Exception)
            {
                foundInDecoder = false;
            }
            finally
            {
                // Runs on every path, including the early return, so the handler never stays
                // attached.
                AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
            }

            // After a caught exception, false is returned.
            return foundInDecoder;
        }

        /// <summary>
        /// Event to handle when Dotnet tries to find a dependent assembly.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="args">Arguments</param>
        /// <returns>Returns Assembly, otherwise null.</returns>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Looks up a dependency by simple name only, as a .dll next to the executing assembly.
            // Version and culture are ignored.
            string assemblyPath = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), new AssemblyName(args.Name).Name + ".dll");
            if (!File.Exists(assemblyPath))
            {
                // Null lets the runtime continue its normal failure.
                return null;
            }

            return Assembly.LoadFrom(assemblyPath);
        }

        /// <summary>
        /// Laods Decoders from the DecoderSettings xml file.
        /// </summary>
        /// <returns>Returns the status of loading.</returns>
        public bool LoadDecoder()
        {
            bool found = false;
            string assembly = string.Empty;
            string className = string.Empty;
            string extenstion = string.Empty;
            try 
            {
                string rootPath = Path.Combine(ApplicationBase.Common.Utility.ExecutableDirectory, "Decoders.xml");
                if (File.Exists(rootPath))
                {
                    XmlDocument xDoc = new XmlDocument();
                    // No external DTDs or entities are fetched while loading.
                    xDoc.XmlResolver = null;

                    // Load the setting file in a xml document    
                    xDoc.Load(rootPath);

                    // Get the nodes with the specific extenstion & Assembly Name & Class Name from the xml file    
                    // and populate the List    
                    foreach (XmlNode node in xDoc.SelectNodes("/Decoders/Device"))
                    {
                        if (node.Attributes != null && node.Attributes.Count != 0 && node.Attributes.Count >= 1 && !string.IsNullOrEmpty(node.Attributes.GetNamedItem("id").Value))
                        {
                            // The extension, assembly and class name carry over from the previous
                            // Device node when this node lacks them.
                            extenstion = node.Attributes.GetNamedItem("id").Value;
                        }

                        if (node.HasChildNodes)
                        {
                            XmlNode assemblyNode = node.FirstChild;
                            // The first child must have exactly two attributes.
                            if (assemblyNode != null && assemblyNode.Attributes != null && assemblyNode.Attributes.Count == 2)
                            {
                                assembly = assemblyNode.Attributes.GetNamedItem("assmblytoLoad").Value;
                                className = assemblyNode.Attributes.GetNamedItem("className").Value;
                            }
                        }

                        if (!string.IsNullOrEmpty(extenstion) && !string.IsNullOrEmpty(assembly) && !string.IsNullOrEmpty(className))
                        {
                            found = true;
                            Decoder d = new Decoder(assembly, className);
                            // The first entry for an extension wins, and later duplicates are
                            // ignored. found still becomes true for a duplicate.
                            if (!this.decoders.ContainsKey(extenstion))
                            {
                                decoders.Add(extenstion, d);
                            }
                        }
                    }
                }
            }  
            catch (Exception)
            {
            }

            // A parsing error stops the loop. Entries added before it stay in the dictionary.
            return found;
        }
    }
}
