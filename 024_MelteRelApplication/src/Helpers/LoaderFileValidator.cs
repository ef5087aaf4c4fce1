/*
 * Checks a multiloader XML file and works out which device family and model it targets. Validate
 * runs its checks in order: the file text must pass LoaderChecksumChecker, the XML must satisfy
 * the schema embedded in the assembly, and the first Device element's DeviceID must parse as hex.
 * The low four bits of that value pick a family from the knownDevices table filled by the static
 * constructor. For some families the private helpers slice the DeviceCompatibilityData text at
 * fixed offsets to refine the family or name the model; the three name helpers swallow their own
 * errors and return an empty name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using MelteRel.ApplicationBase.Common.Helpers;
using MelteRel.ApplicationBase.Common.Properties;

namespace MelteRel.Application.Helpers
{
	public static class LoaderFileValidator
	{
		private const string ATTRIBUTE_NAME = "DeviceID";
		private const string ELEMENT_NAME = "Device";
		private const string embeddedSchemaPath = "MelteRel.Application.data.Schemas.LoaderConfig.xsd";
		/// <summary>
		/// Maps a family number, as decimal text of the DeviceID's low four bits, to a display
		/// name; keys run from 1 to 7.
		/// </summary>
		private static readonly Dictionary<string, string> knownDevices;
		private const string ELEMENT_COMPITIBLITY_DATA = "DeviceCompatibilityData";

		///<summary>
		/// Validates if the specified file is a MelteRel valid multiloader xml file
		///</summary>
		///<param name="fileName">MelteRel loader file</param>
		///<param name="deviceName">Device model</param>
		///<param name="deviceCompositeId">Device ID</param>
		///<param name="validated">True is the file is xml valid against the embedded xsd file, otherwise false</param>
		public static bool Validate(string fileName, out string deviceName, out string deviceCompositeId,
		                            out bool validated)
		{
			deviceName = string.Empty;
			deviceCompositeId = string.Empty;
			validated = false;

			XmlSchema schema = null;
			// A missing or unreadable file, like a failed checksum, returns false with both out
			// strings empty.
			try
			{
				string buffer = File.ReadAllText(fileName, System.Text.Encoding.ASCII);

				//First Validate Checksum
				if (!LoaderChecksumChecker.ValidateBuffer(buffer))
				{
					validated = false;
					return false;
				}
			}
			catch (Exception)
			{
				validated = false;
				return false;
			}

			using (
				Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(embeddedSchemaPath))
			{
				if (stream != null)
				{
					schema = XmlSchema.Read(new XmlTextReader(stream), null);
				}
			}
			// A missing embedded resource leaves schema null and ends here; Validate does not
			// catch this, so the caller gets an exception instead of false.
			if (schema == null)
			{
				throw new Exception("Schema Not Found !!");
			}

			var xmldoc = new XmlDocument();
			// With no resolver, loading does not fetch external DTDs or entities that the file
			// references.
			xmldoc.XmlResolver = null;
			var validationStatus = true;

			//Validate the xml and check if the file is valid until Validation Event shows invalid.
			try
			{
				xmldoc.Load(fileName);
				xmldoc.Schemas.Add(schema);
				// Because a handler is passed, schema errors do not throw; each is traced and
				// clears validationStatus, so every error is logged before false is returned.
				xmldoc.Validate(
					(sender, args2) =>
						{
						Trace.WriteLine("SoMove::Multi-Loader Schema Validation Error = " + args2.Message);
						validationStatus = false;
					});
			}
			catch (Exception)
			{
				return false;
			}
			if(!validationStatus)
			{
				return false;
			}

			//Device Composite ID
			XmlNodeList list = xmldoc.GetElementsByTagName(ELEMENT_NAME);
			if (list.Count == 0)
			{
				return false;

			}

			//First Device
			XmlNode firstChild = list.Item(0);
			if (firstChild != null && firstChild.Attributes != null)
			{
				deviceName = firstChild.Attributes[ATTRIBUTE_NAME].Value;
			}

			int deviceId;
			// DeviceID is read as hex text, so "1A2" gives 418; non-hex or empty text returns
			// false with validated still false.
			if (!Int32.TryParse(deviceName, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out deviceId))
			{
				return false;
			}
			// From here on validated stays true, even when the family comes out as "Unknown",
			// unless family-3 compatibility data cannot be read.
			validated = true;
			// The composite ID is the decimal form of the whole value, "418" in that example,
			// while the mask keeps only the family nibble: 418 & 0xF = 2.
			deviceCompositeId = deviceId.ToString();
			deviceId &= 0xF;

			//initialize compatiblity data
			var compatiblityData = string.Empty;
			// Only the first DeviceCompatibilityData element is used; with none, the name helpers
			// get an empty string and return an empty name.
			XmlNodeList compatiblityNodeList = xmldoc.GetElementsByTagName(ELEMENT_COMPITIBLITY_DATA);
			if (compatiblityNodeList.Count != 0)
			{
				XmlNode compitibltyNode = compatiblityNodeList.Item(0);
				if (compitibltyNode != null)
				{
					compatiblityData = compitibltyNode.InnerText.Trim();
				}
			}
			
			// Family 3 is re-derived from the compatibility data as 3, 6 or 7, except for the
			// exact DeviceID text "30C03", whose low nibble is also 3 and which is named later.
			if (deviceId == 0x3 && !deviceName.Equals("30C03"))
			{
				try
				{
					deviceId = !string.IsNullOrEmpty(compatiblityData) ? ParseCompatiblityData(compatiblityData) : deviceId;
				}
				catch (Exception)
				{
					validated = false;
					return false;
				}
			}
			
			// Families 0 and 8 to 15 have no entry and come out as "Unknown", still returning
			// true.
			if (knownDevices.ContainsKey(deviceId.ToString()))
			{
				// For families 1 and 2 the table name is never used; the name comes from the
				// DeviceID text or the compatibility data and can end up empty.
				if (deviceId == 1)
				{
					if (deviceName == "030801")
						deviceName = "ATV12";
					else
					deviceName = GetDeviceName(compatiblityData);
				}
				else if (deviceId == 2)
				{
					deviceName = GetSPNVALUE(compatiblityData);
				}
				else if (deviceId == 3)
				{
					if(deviceName != null && deviceName.Equals("30C03"))
					{
						deviceName = GetDeviceNameForNewServoDrives(compatiblityData);
					}
					else
					{
						deviceName = knownDevices[deviceId.ToString()];
					}
				}
				else
				{
					deviceName = knownDevices[deviceId.ToString()];
				}
			}
			else
			{
				deviceName = "Unknown";
			}
			return true;
		}

		/// <summary>
		/// Gets the name of the device for new servo drives.
		/// </summary>
		/// <param name="compatiblityData">The compatiblity data.</param>
		private static string GetDeviceNameForNewServoDrives(string compatiblityData)
		{
			var deviceName = string.Empty;
			try
			{
				// Characters 4 to 11 are compared as text; shorter data or an unmatched value
				// leaves the name empty.
				var str = compatiblityData.Substring(4, 8);

				if (str == "00096010")
					deviceName = "Lexium28";
				else if (str == "00096020")
					deviceName = "Lexium26";
				else if (str == "00096030")
					deviceName = "Lexium28E";
			}
			catch (Exception)
			{
				
			}
			
			return deviceName;
		}


		private static int ParseCompatiblityData(string compatiblityData)
		{

			// Newlines are removed first so offset 52 counts only data characters.
			if (compatiblityData.Contains("\n"))
			{
				compatiblityData = compatiblityData.Replace("\n", "");
			}

			// This throws if fewer than 56 characters remain, and Convert throws on non-hex text.
			// Validate catches either exception and returns false with validated false.
			var str = compatiblityData.Substring(52, 4);
			int value = 0;
			if (!string.IsNullOrEmpty(str))
			{
				value = Convert.ToInt32(str, 16);
			}
			int deviceId = 0;
			// The four hex characters at offset 52 pick the family: "0042" is 66 and gives 6,
			// "004C" is 76 and gives 7, and any unlisted value falls back to 3.
			switch (value)
			{
					case 65:
					case 68:
					case 77:
					case 84:
					case 87:
					case 116:
					case 119:
					deviceId=3;
					break;
					case 66:
					case 78:
					case 85:
					case 88:
					case 117:
					case 120:
					deviceId=6;
					break;
					case 76:
					deviceId=7;
					break;
				default:
					deviceId = 3;
					break;
			}
			return deviceId;
		}

		private static string GetDeviceName(string compatiblityData)
		{
			string deviceName = string.Empty;
			try
			{
				// Characters 4 to 11 are read as hex, then the first three digits of the decimal
				// form are matched: "000F4240" is 1000000, giving 100, which matches no model and
				// leaves the name empty.
				var iDeviceId = Convert.ToInt32(compatiblityData.Substring(4, 8), 16);
				var deviceId = Convert.ToUInt16(iDeviceId.ToString().Substring(0, 3));

				if (deviceId == 910)
					deviceName = "Lexium32C";
				else if (deviceId == 911)
					deviceName = "Lexium32A";
				else if (deviceId == 912)
					deviceName = "Lexium32M";
				else if (deviceId == 938)
					deviceName = "Lexium32i";
			}
			catch (Exception)
			{
				
			}
			return deviceName;
		}

		private static string GetSPNVALUE(string compatiblityData)
		{
			var deviceName = string.Empty;
			try
			{
				// Hex "01E0" at offset 32 is 480 and selects ATV32_480; any other parsable value
				// gives the combined ATV32 name.
				var spnValue = Convert.ToInt32(compatiblityData.Trim().Substring(32, 4), 16);
				deviceName = spnValue == 480 ? "ATV32_480" : "ATV32|ATV320";				
			}
			catch (Exception)
			{
				
			}
			return deviceName;
		}


		/// <summary>
		/// Keys are decimal strings so Validate can look them up with deviceId.ToString().
		/// </summary>
		static LoaderFileValidator()
		{
			knownDevices = new Dictionary<string, string>();
			knownDevices.Add("1", "ATV12|LEXIUM");
			knownDevices.Add("2", "ATV32|ATV32_480|ATV320");
			knownDevices.Add("3", "ATV71");
			knownDevices.Add("4", "ATV31");
			knownDevices.Add("5", "ATV212");
			knownDevices.Add("6", "ATV61");
            knownDevices.Add("7", "ATVLIFT");
		}
	}
}
