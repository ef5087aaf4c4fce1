// Stand-in for decypher.exe, the outside converter that 005 ATVPS2Decoder starts beside its DLL as
// `decypher "<PS2 file>" "<PS3 XML file>"`. It writes <Device DeviceType="..."> with one Parameter per
// "CODE=VALUE" line of the PS2 file, the device type taken from the file's extension (the PS2
// extensions the open dialog offers). Exit 0 when written; -1 with the reason on stderr otherwise.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace Decypher
{
    internal static class Program
    {
        private static readonly Dictionary<string, string> DeviceTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".31c", "ATV31" }, { ".312", "ATV312" }, { ".61c", "ATV61" }, { ".61p", "ATV61" },
            { ".71c", "ATV71" }, { ".71p", "ATV71" }, { ".71f", "ATV71" }, { ".lif", "ATVLIFT" },
        };

        private static int Main(string[] args)
        {
            try
            {
                if (args.Length != 2)
                {
                    throw new ArgumentException("Usage: decypher <PS2 file> <PS3 XML file>");
                }

                File.Delete(args[1]);
                string deviceType;
                if (!DeviceTypes.TryGetValue(Path.GetExtension(args[0]), out deviceType))
                {
                    throw new InvalidDataException("Not a PS2 configuration file: " + args[0]);
                }

                XElement device = new XElement("Device", new XAttribute("DeviceType", deviceType));
                foreach (string line in File.ReadAllLines(args[0]))
                {
                    int equals = line.IndexOf('=');
                    if (line.Trim().Length > 0 && equals <= 0)
                    {
                        throw new InvalidDataException("Not a parameter line: " + line);
                    }

                    if (equals > 0)
                    {
                        device.Add(new XElement("Parameter", new XAttribute("Code", line.Substring(0, equals).Trim()), new XAttribute("Value", line.Substring(equals + 1).Trim())));
                    }
                }

                if (!device.HasElements)
                {
                    throw new InvalidDataException("No parameters in " + args[0]);
                }

                // The element alone, without an XML declaration: 024 embeds the decoded text in its import argument.
                File.WriteAllText(args[1], device.ToString());
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return -1;
            }
        }
    }
}
