/*
 * Validates XmlDocuments against schemas and reports the outcome through static state: IsValid and
 * a list of error events. Both are reset at the start of each SchemaValidator call and updated by
 * ValidationHandler. Every validation event, warnings included, is also appended to Log.txt,
 * resolved against the current working directory.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using MelteRel.StorageManager.Properties;

namespace MelteRel.StorageManager
{
    public static class StorageValidator
    {
        /// <summary>
        /// Set to false by ValidationHandler on the first event with Error severity. Warnings leave
        /// it true.
        /// </summary>
        private static bool IsValid = true;
        private static Collection<ValidationEventArgs> _validationEventArgsList;
        /// <summary>
        /// Loads Machine.xsd and Project.xsd from schemaDir into one set, so each document is
        /// checked against both schemas. Throws ArgumentException for a null list or a missing
        /// directory. Returns true only if no error event was raised.
        /// </summary>
        public static bool SchemaValidator(
            Collection<XmlDocument> fileList, string schemaDir)
        {
            if (fileList == null)
            {
                throw new ArgumentException(Resources.Exception_NoFilesInPackage);
            }
            else if (!Directory.Exists(schemaDir))
            {
                throw new ArgumentException(Resources.Exception_SchemaNotFound);
            }
            XmlSchemaSet schemaset = new XmlSchemaSet();
            schemaset.Add(null,Path.Combine(schemaDir,"Machine.xsd"));
            schemaset.Add(null,Path.Combine(schemaDir,"Project.xsd"));
            ValidationEventHandler validation = ValidationHandler;
            // Clearing the list and resetting IsValid here means the result and
            // GetValidationEventArgs reflect only this call.
            if (_validationEventArgsList != null)
            {
                _validationEventArgsList.Clear();
            }
            IsValid = true;
            foreach (XmlDocument file in fileList)
            {
                file.Schemas.Add(schemaset);
                file.Validate(validation);
            }
            return IsValid;
        }
        /// <summary>
        /// The same flow, with the schemas supplied as XmlSchema objects instead of files in a
        /// directory.
        /// </summary>
        public static bool SchemaValidator(
            Collection<XmlDocument> fileList, Collection<XmlSchema> schemaList)
        {
            if (fileList == null)
            {
                throw new ArgumentException(Resources.Exception_NoFilesInPackage);
            }
            else if (schemaList == null)
            {
                throw new ArgumentException(Resources.Exception_SchemaNotFound);
            }
            XmlSchemaSet schemaSet = new XmlSchemaSet();
            foreach (XmlSchema schema in schemaList)
            {
                schemaSet.Add(schema);
            }
            ValidationEventHandler validation = ValidationHandler;
            if (_validationEventArgsList != null)
            {
                _validationEventArgsList.Clear();
            }
            IsValid = true;
            foreach (XmlDocument file in fileList)
            {
                file.Schemas.Add(schemaSet);
                file.Validate(validation);
            }
            return IsValid;
        }

        /// <summary>
        /// Null until the first validation event. After that it holds the error events of the
        /// latest call, or an empty list once it has been cleared.
        /// </summary>
        public static Collection<ValidationEventArgs> GetValidationEventArgs
        {
            get { return _validationEventArgsList; }
        }
        /// <summary>
        /// Only events with Error severity are collected and mark the run invalid. Every event,
        /// warnings too, is written to the log.
        /// </summary>
        private static void ValidationHandler(object sender, ValidationEventArgs validationArgs)
        {
            // if not do a clear at the end of calling routine
            if (_validationEventArgsList == null)
            {
                _validationEventArgsList = new Collection<ValidationEventArgs>();
            }
            if (validationArgs.Severity == XmlSeverityType.Error)
            {
                _validationEventArgsList.Add(validationArgs);
                IsValid = false;
            }
           
            using (StreamWriter log = File.AppendText("Log.txt"))
            {
                log.WriteLine(DateTime.Now.ToString());
                log.WriteLine("SOURCE : " + validationArgs.Exception.SourceUri);
                log.WriteLine(validationArgs.Severity.ToString() + ": " + validationArgs.Message);
                log.WriteLine("--------------------------------------------");
            }
        }

        /// <summary>
        /// Does nothing if no validation event has occurred yet, because the
        /// list is created only on the first event.
        /// </summary>
        internal static void ClearValidationEventArgs()
        {
            if (_validationEventArgsList != null)
            {
                _validationEventArgsList.Clear();
            }
        }
    }
}
