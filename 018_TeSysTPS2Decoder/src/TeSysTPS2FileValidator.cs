/*
 * Loads an XSD embedded in the assembly, parses the file through a schema-validating reader, then
 * revalidates the loaded document. It returns one bool kept in a static field that both callbacks
 * clear. Any exception, such as a missing resource, malformed XML or a schema error, leaves that
 * field false.
 */
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;

namespace TeSysTPS2Decoder {
	static class TeSysTPS2FileValidator
	{
		private const string EMBEDDED_TESYSTPS2SCHEMA = "TeSysTPS2Decoder.TeSysTPS2File.xsd";
		private static bool isValidTeSysTPS2File; 

		#region methods

		public static bool IsValidTeSysTPS2File(string filePath)
		{
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			XmlSchema schema = null;
			XmlReader fileReader = null;
		
			try
			{
				isValidTeSysTPS2File = false;

				using (StreamReader streamReader = new StreamReader(executingAssembly.GetManifestResourceStream(EMBEDDED_TESYSTPS2SCHEMA)))
				{
					schema = XmlSchema.Read(streamReader, new ValidationEventHandler(TeSysTPS2SchemaValidationCallback));
				}

				if (schema != null)
				{
					XmlReaderSettings settings = new XmlReaderSettings();
					settings.Schemas.Add(schema);
					settings.ValidationType = ValidationType.Schema;
					// No handler is set on these settings, so validation errors throw during Load
					// and are caught below as false.
					fileReader = XmlReader.Create (filePath, settings);
					XmlDocument document = new XmlDocument();
					document.Load(fileReader);
					ValidationEventHandler eventHandler = new ValidationEventHandler(TeSysTPS2FileValidationCallback);
					// Set true only after loading succeeds, so any event from Validate, error or
					// warning, clears it through the callback.
					isValidTeSysTPS2File = true;
					document.Validate(eventHandler);
				}
			}
			catch (XmlSchemaValidationException)
			{
			 }
			catch (XmlSchemaException)
			{
			}
			catch
			{
			}
			finally
			{
				if (fileReader != null)
					fileReader.Close();
			}

			return isValidTeSysTPS2File;
		}
		#endregion methods

		#region private methods

		private static void TeSysTPS2SchemaValidationCallback(object sender, ValidationEventArgs args)
		{
			isValidTeSysTPS2File = false;
		}

		private static void TeSysTPS2FileValidationCallback(object sender, ValidationEventArgs args)
		{
			isValidTeSysTPS2File = false;
		}
		#endregion private methods
	}

}
