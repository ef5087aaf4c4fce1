/*
 * Converts between a ProjectRecord and a package file. Loading unpacks every part into a fresh
 * folder under the user's local application data, validates the project and machine XML against
 * the schemas and deserializes both. It then walks the package relationships to set
 * embedded-attachment paths and to read flattened data files into the matching records. Saving
 * goes the other way: it builds one PackageHelper per attachment, data blob and XML document and
 * hands the collection to StoragePackager. Before serializing, it stamps each record with its
 * newly generated relationship ID, so the XML carries the IDs that the load switch later matches.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.StorageManager.DataMappers;

namespace MelteRel.StorageManager
{
    public sealed class ProjectAssembler
    {
        /// <summary>
        /// Private, so the class is used only through its static members.
        /// </summary>
        private ProjectAssembler()
        {
        }

        /// <summary>
        /// Returns null when the file does not exist or when either XML document fails schema
        /// validation. Otherwise it returns the record with Name set to fileName and
        /// ProjectTempPath set to the extraction folder. That folder stays on disk until CleanTemp
        /// removes it.
        /// </summary>
        public static ProjectRecord LoadProject(string fileName)
        {
            ProjectRecord projectRecord;

            // GetDataFromPackage keeps the opened package in a static field, and every part stream
            // in the collection belongs to it. That package is closed by PackageClose further
            // down, after the parts have been copied to disk.
            Collection<PackageHelper> packageCollection = StoragePackager.GetDataFromPackage(fileName);

            if (packageCollection == null)
            {
                return null;
            }
            
            // A new GUID on each load gives every opened project its own folder under
            // LocalUserAppDataPath plus Temp, so part files from separate loads do not land in the
            // same place.
            string additionalPath = "\\" + Guid.NewGuid() + "\\";
            const string tempPath = "\\Temp\\";
            string projectTempPath = Application.LocalUserAppDataPath + tempPath + additionalPath;

            // Clears any folder already at that path. A failure to delete is only traced, and
            // loading carries on.
            if (Directory.Exists(projectTempPath))
            {
                try
                {
                    Directory.Delete(projectTempPath, true);
                }
                catch (Exception projectException)
                {
                    Trace.WriteLine("SoMove::ProjectAssembler::Exception=" + projectException.Message);
                }
            }
            // Each part URI, such as "/Project/Project.xml", is appended to the folder path. The
            // part's own folders are created below the extraction folder before its file is
            // written.
            foreach (PackageHelper attachment in packageCollection)
            {
                try
                {
                    // Creates a TEMP directory
                    Directory.CreateDirectory(Path.GetDirectoryName(projectTempPath + attachment.UriPath));

                    // FileMode.CreateNew throws an IOException if the file already exists. That
                    // exception and over-long paths are traced and the part is skipped, so a
                    // missing part only shows up later when its extracted file is opened.
                    using (FileStream file = new FileStream(projectTempPath + attachment.UriPath,
                                                            FileMode.CreateNew))
                    {
                        CopyStream(attachment.PackageStream, file);
                        file.Close();
                    }
                }

                catch (PathTooLongException pathException)
                {
                    Trace.WriteLine("SoMove::ProjectAssembler::Exception=" + pathException.Message);
                }
                catch (IOException fileException)
                {
                    Trace.WriteLine("SoMove::ProjectAssembler::Exception=" + fileException.Message);
                }
            }
            //validation
            Collection<XmlDocument> xmlCollection = new Collection<XmlDocument>();
            // Project.xml and Machine.xml are read from their extracted copies at the fixed
            // backslash paths in StorageConstants. If either file is missing, StreamReader throws
            // here instead of the method returning null.
            StreamReader xmlReader = new StreamReader(projectTempPath + StorageConstants.TargetProjectXml);
            XmlDocument xmlProjectRecord = new XmlDocument();
            // With no resolver, loading does not fetch external resources such as DTDs or external
            // entities named in the document.
            xmlProjectRecord.XmlResolver = null;
            xmlProjectRecord.Load(xmlReader);
            xmlCollection.Add(xmlProjectRecord);
            xmlReader = new StreamReader(projectTempPath + StorageConstants.TargetMachineXml);
            XmlDocument xmlMachineRecord = new XmlDocument();
            xmlMachineRecord.XmlResolver = null;
            xmlMachineRecord.Load(xmlReader);
            xmlCollection.Add(xmlMachineRecord);
            // Both documents are checked against the schema set in one call; on failure the
            // collected errors are cleared so a later validation starts empty.
            // The schemas ship beside this assembly (in the program: the launcher's folder, its StartupPath).
            if (!StorageValidator.SchemaValidator(xmlCollection, Path.GetDirectoryName(typeof(ProjectAssembler).Assembly.Location) + "/data/schemas/"))
            {
                StorageValidator.ClearValidationEventArgs();
                return null;
            }

            // Deserialization runs only after validation has passed. The record's Name is replaced
            // by the path it was loaded from, so StorageRoot.SaveProject writes back to the same
            // file.
            XmlSerializer serializer = new XmlSerializer(typeof(ProjectRecord));
            using (StreamReader reader =
                new StreamReader(projectTempPath + StorageConstants.TargetProjectXml))
            {
                projectRecord = serializer.Deserialize(reader) as ProjectRecord;
                if (projectRecord != null)
                {
                    projectRecord.Name = fileName;
                }
            }
            // Machine.xml is deserialized on its own and attached as projectRecord.Machine. The
            // machine, topology and device cases below read from it.
            serializer = new XmlSerializer(typeof(MachineDataRecord));
            using (StreamReader reader =
                new StreamReader(projectTempPath + StorageConstants.TargetMachineXml))
            {
                if (projectRecord != null)
                {
                    projectRecord.Machine = serializer.Deserialize(reader) as MachineDataRecord;
                }
            }
            // The package relationship part is read as XML into a DataSet. Each row of its first
            // table supplies Type, id and Target, which StoragePackager wrote as the helper's
            // Relation, its RelationID and the part URI.
            DataSet dataSet = new DataSet();
            dataSet.ReadXml(projectTempPath + StorageConstants.TargetRelations);
            if (projectRecord != null)
            {
                foreach (DataRow dataRow in dataSet.Tables[0].Rows)
                {
                    string relationshipType = dataRow["Type"].ToString();
                    string relationshipId = dataRow["id"].ToString();
                    string relTarget = dataRow["Target"].ToString();
                    // A Target that resolves outside the extraction folder, for example one that
                    // climbs out with "..", is skipped. No file outside that folder is read or
                    // assigned as an attachment path.
                    if (!IsInsideFolder(projectTempPath, projectTempPath + relTarget))
                    {
                        continue;
                    }
                    // Type is lower-cased in the invariant culture, so "ProjectData" written on
                    // save matches "projectdata" here. Types the switch does not list are passed
                    // over.
                    switch (relationshipType.ToLower(CultureInfo.InvariantCulture))
                    {
                        // Only embedded attachments whose ID equals the relationship ID get their
                        // Path rewritten, to the absolute path of the extracted file. Linked
                        // attachments keep the path stored in Project.xml.
                        case "project":
                            for (int i = 0; i < projectRecord.Attachments.Count; i++)
                            {
                                if (
                                    projectRecord.Attachments[i].AttachmentType ==
                                    AttachmentType.Embedded &&
                                    projectRecord.Attachments[i].ID == relationshipId)
                                {
                                    string fullPath = Path.GetFullPath(projectTempPath + relTarget);
                                    projectRecord.Attachments[i].Path = fullPath;
                                }
                            }
                            break;
                        // The file is read in full before the ID is compared. The text is kept
                        // only if the relationship ID equals FlattenedEngineeringDataId, which
                        // SaveProject stored in Project.xml.
                        case "projectdata":
                            using (StreamReader reader =
                                new StreamReader(projectTempPath + relTarget))
                            {
                                string flattenedEngineeringData = reader.ReadToEnd();
                                if (projectRecord.FlattenedEngineeringDataId == relationshipId)
                                {
                                    projectRecord.FlattenedEngineeringData = flattenedEngineeringData;
                                }
                            }
                            break;
                        case "machine":
                            foreach (AttachmentInfo info in projectRecord.Machine.Attachments)
                            {
                                if (info.ID == relationshipId)
                                {
                                    string path = projectTempPath + relTarget;
                                }
                            }
                            break;
                        // For topology and device records the ID is checked before the file is
                        // opened. The inner break stops at the first matching record, so one
                        // relationship fills at most one record.
                        case "topologydata":
                            foreach (TopologyDataRecord topologyData in projectRecord.Machine.Topology)
                            {
                                if (topologyData.FlattenedEngineeringDataId == relationshipId)
                                {
                                    using (
                                        StreamReader reader =
                                            new StreamReader(projectTempPath + relTarget))
                                    {
                                        string flattenedEngineeringData = reader.ReadToEnd();
                                        if (topologyData.FlattenedEngineeringDataId ==
                                            relationshipId)
                                        {
                                            topologyData.FlattenedEngineeringData =
                                                flattenedEngineeringData;
                                            break;
                                        }
                                    }
                                }
                            }
                            break;
                        case "devicedata":
                            foreach (DeviceDataRecord deviceData in projectRecord.Machine.Devices)
                            {
                                // if the relationship id is equal to flattenedengineeringDataId
                                // then read to end and store 
                                if (deviceData.FlattenedEngineeringDataId == relationshipId)
                                {
                                    using (
                                        StreamReader reader =
                                            new StreamReader(projectTempPath + relTarget))
                                    {
                                        string flattenedEngineeringData = reader.ReadToEnd();
                                        if (deviceData.FlattenedEngineeringDataId ==
                                            relationshipId)
                                        {
                                            deviceData.FlattenedEngineeringData =
                                                flattenedEngineeringData;
                                            break;
                                        }
                                    }
                                }
                            }
                            break;

                        // Fills FlattenedDataStream, matched by FlattenedDataStreamId. This is the
                        // MM-prefixed part that SaveProject writes for each device with stream
                        // data.
                        case "devicemmdata":
                            foreach (DeviceDataRecord deviceData in projectRecord.Machine.Devices)
                            {
                                if (deviceData.FlattenedDataStreamId == relationshipId)
                                {
                                    using (
                                        StreamReader reader =
                                            new StreamReader(projectTempPath + relTarget))
                                    {
                                        string flattenedEngineeringData = reader.ReadToEnd();
                                        if (deviceData.FlattenedDataStreamId == relationshipId)
                                        {
                                            deviceData.FlattenedDataStream =
                                                flattenedEngineeringData;
                                            break;
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }
                // Closes the package that GetDataFromPackage opened, now that every part has been
                // copied out. The extraction folder is stored on the record so that
                // ClearProjectEntry can later delete it through CleanTemp.
                StoragePackager.PackageClose();
                projectRecord.ProjectTempPath = projectTempPath;
            }
            return projectRecord;
        }

        /// <summary>
        /// Gathers every part into packageCollection and writes them all in one PackageProjectData
        /// call. As a side effect, the record, its devices and its topology entries receive new
        /// relationship IDs, which keeps the saved XML and the package relationships in step.
        /// </summary>
        public static bool SaveProject(ProjectRecord projectRecord, string fileName)
        {
            Collection<PackageHelper> packageCollection = new Collection<PackageHelper>();
            string xmlString;

            foreach (AttachmentInfo attachment in projectRecord.Attachments)
            {
                // An embedded attachment is packed only if its file still exists. The packager
                // names the part after the file name in attachment.Path and places it in the
                // Attachment folder.
                if (attachment.AttachmentType == AttachmentType.Embedded)
                {
                    if (File.Exists(attachment.Path))
                    {
                        PackageHelper package = new PackageHelper();
                        package.RelationID = attachment.ID;
                        StreamReader attachmentFile = new StreamReader(attachment.Path);
                        package.PackageItem = attachment.Path;
                        package.PackageLocation = StorageConstants.Attachment;
                        package.PackageStream = attachmentFile.BaseStream;
                        package.Relation = StorageConstants.Project;
                        packageCollection.Add(package);
                    }
                }
                else if (attachment.AttachmentType == AttachmentType.Link)
                {
                    // string attachment relation ID and the Path will contain the String.
                    PackageHelper package = new PackageHelper();
                    package.RelationID = attachment.ID;
                    package.PackageItem = attachment.Path;
                    package.PackageLocation = StorageConstants.Attachment;
                    package.Relation = StorageConstants.Project;
                    packageCollection.Add(package);
                }
            }

            // The project-level flattened data becomes the part Data/<Id>.dat with a fresh
            // relationship ID. The ID is copied back into the record before Project.xml is
            // serialized, so the XML names this part.
            PackageHelper projectDataPackage =
                new PackageHelper
                    {
                        RelationID = Utility.GenerateUniqueRelationshipId(),
                        PackageStream =
                            new MemoryStream(StringToUTF8ByteArray(projectRecord.FlattenedEngineeringData)),
                        PackageItem = projectRecord.Id + StorageConstants.DatType,
                        PackageLocation = StorageConstants.DataPath,
                        Relation = StorageConstants.ProjectData
                    };
            // store the relation id
            projectRecord.FlattenedEngineeringDataId = projectDataPackage.RelationID;
            packageCollection.Add(projectDataPackage);

            // Project XML
            XmlSerializer serializer = new XmlSerializer(typeof(ProjectRecord));

            //Create a stream to hold the serialized object
            MemoryStream stream = new MemoryStream();
            // Closing the StreamWriter also closes the MemoryStream. The serialized bytes are
            // therefore taken out as a string and re-encoded into a new MemoryStream, positioned
            // at its start, for the packager to read.
            using (StreamWriter writer = new StreamWriter(stream))
            {
                serializer.Serialize(writer, projectRecord);
                // Grab the string out of the memory stream
                xmlString = UTF8ByteArrayToString(stream.ToArray());
                writer.Flush();
                writer.Close();
                stream = new MemoryStream(StringToUTF8ByteArray(xmlString));
            }

            // Project.xml goes into the Project folder with relationship type ProjectXml. That
            // gives the part /Project/Project.xml, which LoadProject reads back from
            // Project\Project.xml in the extraction folder.
            PackageHelper packageHelper =
                new PackageHelper
                    {
                        PackageStream = stream,
                        RelationID = Utility.GenerateUniqueRelationshipId(),
                        PackageItem = StorageConstants.ProjectXml,
                        PackageLocation = StorageConstants.Project,
                        Relation = StorageConstants.ProjectXmlRelation
                    };
            packageCollection.Add(packageHelper);

            //write in the package

            foreach (AttachmentInfo attachment in projectRecord.Machine.Attachments)
            {
                if (File.Exists(attachment.Path))
                {
                    PackageHelper package = new PackageHelper();
                    package.RelationID = attachment.ID;
                    StreamReader attachmentFile = new StreamReader(attachment.Path);
                    package.PackageItem = package.RelationID + Path.GetExtension(attachment.Path);
                    package.PackageLocation = StorageConstants.Attachment;
                    package.PackageStream = attachmentFile.BaseStream;
                    package.Relation = StorageConstants.Project;
                    packageCollection.Add(package);
                }
            }

            // Each device gets up to two parts: MM<Id>.dat for FlattenedDataStream with type
            // DeviceMMData, and <Id>.dat for FlattenedEngineeringData with type DeviceData. A null
            // string writes no part and leaves the matching stored ID as it was.
            foreach (DeviceDataRecord deviceDataRecord in projectRecord.Machine.Devices)
            {
                // Stream to memory stream
                if (deviceDataRecord.FlattenedDataStream != null)
                {
                    PackageHelper package =
                        new PackageHelper
                            {
                                RelationID = Utility.GenerateUniqueRelationshipId(),
                                PackageStream =
                                    new MemoryStream(StringToUTF8ByteArray(deviceDataRecord.FlattenedDataStream)),
                                PackageItem = StorageConstants.MM + deviceDataRecord.Id + StorageConstants.DatType,
                                PackageLocation = StorageConstants.DataPath,
                                Relation = StorageConstants.DeviceMMData
                            };
                    // store the relation id
                    deviceDataRecord.FlattenedDataStreamId = package.RelationID;
                    packageCollection.Add(package);
                }
                if (deviceDataRecord.FlattenedEngineeringData != null)
                {
                    PackageHelper package =
                        new PackageHelper
                            {
                                RelationID = Utility.GenerateUniqueRelationshipId(),
                                PackageStream =
                                    new MemoryStream(StringToUTF8ByteArray(deviceDataRecord.FlattenedEngineeringData)),
                                PackageItem = deviceDataRecord.Id + StorageConstants.DatType,
                                PackageLocation = StorageConstants.DataPath,
                                Relation = StorageConstants.DeviceData
                            };
                    // store the relation id
                    deviceDataRecord.FlattenedEngineeringDataId = package.RelationID;

                    packageCollection.Add(package);
                }
            }

            // Topology Data
            foreach (TopologyDataRecord topologyDataRecord in projectRecord.Machine.Topology)
            {
                PackageHelper package =
                    new PackageHelper
                        {
                            RelationID = Utility.GenerateUniqueRelationshipId(),
                            PackageStream =
                                new MemoryStream(StringToUTF8ByteArray(topologyDataRecord.FlattenedEngineeringData)),
                            PackageItem = "TP" + topologyDataRecord.Id +
                                          StorageConstants.DatType,
                            PackageLocation = StorageConstants.DataPath,
                            Relation = StorageConstants.TopologyData
                        };
                // store the relation id
                topologyDataRecord.FlattenedEngineeringDataId = package.RelationID;
                packageCollection.Add(package);
            }

            // Machine.xml is serialized last, after every device and topology ID above has been
            // assigned, so the XML carries the IDs of those parts.
            serializer = new XmlSerializer(typeof(MachineDataRecord));
            //Create a stream to hold the serialized object
            stream = new MemoryStream();
            using (StreamWriter writer = new StreamWriter(stream))
            {
                serializer.Serialize(writer, projectRecord.Machine);
                // Grab the string out of the memory stream
                xmlString = UTF8ByteArrayToString(stream.ToArray());
                writer.Flush();
                writer.Close();
            }
            stream = new MemoryStream(StringToUTF8ByteArray(xmlString));
            packageHelper = new PackageHelper
                                {
                                    RelationID = Utility.GenerateUniqueRelationshipId(),
                                    PackageItem = StorageConstants.MachineXml,
                                    PackageLocation = StorageConstants.Machine,
                                    PackageStream = stream,
                                    Relation = StorageConstants.MachineXmlRelation
                                };

            packageCollection.Add(packageHelper);

            // The result is always true; a part that fails to copy is dropped by the packager, and
            // a refused write is thrown to the caller.
            StoragePackager.PackageProjectData(packageCollection, fileName);
            return true;
        }

        /// <summary>
        /// Encoding.GetBytes throws ArgumentNullException for a null string, so any null flattened
        /// data passed here stops the save.
        /// </summary>
        private static byte[] StringToUTF8ByteArray(string pXmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetBytes(pXmlString);
        }

        private static string UTF8ByteArrayToString(byte[] characters)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            string constructedString = encoding.GetString(characters);
            return constructedString;
        }

        /// <summary>
        /// Both paths are made absolute, and the base gets a trailing separator before the prefix
        /// test, with case ignored. For example, C:\T\abc2\x is not treated as inside C:\T\abc,
        /// because the base becomes "C:\T\abc\".
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            string basePath = Path.GetFullPath(baseFolder);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Copies in 4096-byte blocks until Read returns 0. Unlike the packager's copy, it does not
        /// check for a null source and does not close it.
        /// </summary>
        private static void CopyStream(Stream source, Stream target)
        {
            byte[] buf = new byte[4096];
            int bytesRead;
            while ((bytesRead = source.Read(buf, 0, 4096)) > 0)
            {
                target.Write(buf, 0, bytesRead);
            }
        }

        /// <summary>
        /// Deletes the extraction folder recursively if it exists. Errors are traced rather than
        /// thrown, so the caller always continues.
        /// </summary>
        public static void CleanTemp(string targetPath)
        {
            if (Directory.Exists(targetPath))
            {
                try
                {
                    Directory.Delete(targetPath, true);
                }
                catch (Exception projectException)
                {
                    Trace.WriteLine("SoMove::Exception::CleanTemp()::Message=" + projectException.Message);
                }
            }
        }
    }
}
