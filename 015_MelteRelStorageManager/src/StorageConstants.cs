/*
 * Shared names for the package layout. They cover the folders and file names of parts, the
 * relationship types that LoadProject's switch matches in lower case, and the backslash paths of
 * the extracted files relative to the extraction folder. MimeType is the fallback content type
 * when the registry has none for an extension.
 */
namespace MelteRel.StorageManager
{
    public class StorageConstants
    {
        public const string TargetProjectXml = "Project\\Project.xml";
        public const string TargetMachineXml = "Machine\\Machine.xml";
        public const string Attachment = "Attachment";
        public const string DatType = ".dat";
        public const string Project = "Project";
        public const string Machine = "Machine";
        public const string DataPath = "Data";

        public const string ProjectData = "ProjectData";
        public const string DeviceData = "DeviceData";
        public const string TopologyData = "TopologyData";
        /// <summary>
        /// Where the package relationship part lands once extracted. LoadProject reads it into a
        /// DataSet.
        /// </summary>
        public const string TargetRelations = "_rels\\.rels";
        public const string ProjectXml = "Project.xml";
        public const string MachineXml = "Machine.xml";
        public const string ProjectXmlRelation = "ProjectXml";
        public const string MachineXmlRelation = "MachineXml";
        public const string DeviceMMData = "DeviceMMData";
        public const string TempFolder = "\\Temp\\";
        public const string MM = "MM";

        public const string SchemaNamespace = "v1";
        public const string XsdExt = "*.xsd";
        public const string SchemaPath = @"/data/schemas/";
        public const string XmlPath = @"/data/xml/";
        public const string MimeType = "application/octetstream";
    }
}
