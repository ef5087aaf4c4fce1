/*
 * Validates a file against the TeSysT schema, remembers its path and verdict, then returns its
 * text with the exact UTF-8 XML declaration stripped. CanDecodePS2File must run first, because
 * DecodePS2File reads the path stored by that call and only checks that its own argument exists.
 */
using System;
using System.IO;
using Tools.Decoders;

namespace TeSysTPS2Decoder {
	public class TeSysTPS2FileDecoder : IPS2FileDecoder {
		private bool isFileCanBeDecoded = false;
		private string ps2FilePath;
		/// <summary>
		/// Set only when validation fails, and a later successful check leaves the old message.
		/// </summary>
		private string lastError = null;

		#region IPS2FileDecoder methods

		public bool CanDecodePS2File (string filePath, out string deviceType)
		{
			isFileCanBeDecoded = false;
			ps2FilePath = filePath;
			deviceType = null;

			if (TeSysTPS2FileValidator.IsValidTeSysTPS2File(filePath))
			{
				deviceType = "TeSysT";
				isFileCanBeDecoded = true;
			}
			else
			{
				lastError = "Not a valid file";
			}

			return isFileCanBeDecoded;
		}

		public string DecodePS2File (string filePath)
		{
			string fileContents = string.Empty;

			if (File.Exists(filePath) && isFileCanBeDecoded && File.Exists (ps2FilePath))
			{
				try 
				{ 
					fileContents = File.ReadAllText(ps2FilePath); 
					// Only this exact declaration string is removed, and Trim then drops
					// surrounding whitespace.
					fileContents = fileContents.Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>", string.Empty).Trim();
				}
				catch (UnauthorizedAccessException)
				{
					fileContents = "Do not have required permission to read the file";
				}
				catch (PathTooLongException)
				{
					fileContents = "File path is too long";
				}
			}
			
			return fileContents;
		}
		#endregion IPS2FileDecoder methods

		#region IPS2FileDecoder properties

		public string GetLastError()
		{
			return lastError;
		}
		#endregion IPS2FileDecoder properties
	}
}
