/*
 * Service registered as the project storage service that also serves as the database adapter
 * handed to the container runtime. One StorageRoot holds the project records. Saving releases the
 * file lock, writes through StorageRoot and locks the file again. Opening a project loads the
 * record, locks the file and wraps the record in a ProjectRecordProxy. Two methods read a project
 * package directly to get protection data or the first device's stream, mapping failures to
 * project file exceptions. The visitor methods find the record by the project's ID and let it copy
 * data to or from the IProject.
 */
using System;
using System.Xml;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Practices.CompositeUI;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.ApplicationBase.Interface;
using MelteRel.StorageManager.DataMappers;
using MelteRel.StorageManager.CallBackObjects;
using MelteRel.StorageManager.Properties;
using MelteRel.ApplicationBase.Interface.Exceptions;
using System.IO.Packaging;
using System.IO;
using MelteRel.ApplicationBase.Interface.Helpers;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using System.Diagnostics;

namespace MelteRel.StorageManager.Services
{
    [Service(typeof(IProjectStorageService))]
    public class ProjectStorageService : IProjectStorageService, IDBAdapter, IVisitable
    {
        /// <summary>
        /// One StorageRoot per service instance; records created, loaded or looked up by id here
        /// all come from it.
        /// </summary>
        private readonly StorageRoot storage;

        public ProjectStorageService()
        {
            storage = new StorageRoot();
        }

        #region IProjectStorageService Members

        public void SaveProject(string projectID, string projectFileName)
        {
            // The file is unlocked so StorageRoot can write it, then locked again so the project
            // file stays held while open.
            storage.UnLockProjectFile(projectFileName);
            storage.SaveProject(projectID);
            storage.LockProjectFile(projectFileName);
        }

        public void SaveProjectAs(string projectID, string oldFileName, string targetFileName)
        {
            storage.UnLockProjectFile(oldFileName);
            // Both files are unlocked, but only the target is locked again, so after Save As the
            // service holds the new file and the old one is released.
            storage.UnLockProjectFile(targetFileName);
            storage.SaveProjectAs(projectID, targetFileName);
            storage.LockProjectFile(targetFileName);
        }

        public IProtectionVersionInfo GetProtectionInformation(string fileName)
        {
            // A missing file returns null instead of throwing, so callers must check the result.
            if (File.Exists(fileName) == false)
            {
                return null;
            }
            
            try
            {
                //Open Project Container File
                Package packageReference = Package.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                // Only the Project.xml part is deserialized; protection hash, type and version all
                // live on the project record.
                Stream projectDataPart = packageReference.GetPart(new Uri("/Project/Project.xml", UriKind.Relative)).GetStream();
                XmlSerializer projectSerializer = new XmlSerializer(typeof(ProjectRecord));
                ProjectRecord project = projectSerializer.Deserialize(projectDataPart) as ProjectRecord;
                projectDataPart.Close();
                packageReference.Close();
                if (project == null)
                {
                    // This is caught by the general handler below and reported as
                    // ProjectFileFormatException.
                    throw new Exception("Error Opening Project file");
                }
                return new ProtectionInformation(project.ProtectionHash, project.ProtectionType, project.Version);
            }
            catch (IOException exception)
            {
                // A file held by another process becomes ProjectFileInUseException; any other I/O
                // failure is reported as an invalid project file.
                if (Utility.IsFileLocked(exception))
                {
                    throw new ProjectFileInUseException(exception.Message, exception.InnerException);
                }
                throw new ProjectFileFormatException("Invalid project file", exception.InnerException);
            }
            catch (Exception exception)
            {
                // Any other failure, such as a missing part or malformed XML, becomes
                // ProjectFileFormatException.
                throw new ProjectFileFormatException("Invalid project file", exception.InnerException);
            }
        }

        public IProjectInfo GetProjectInformation(string fileName)
        {
            if (File.Exists(fileName) == false)
            {
                return null;
            }

            try
            {   
                // Opens the package read-only with shared read access and gets both the project
                // and machine parts before deserializing either.
                Package packageReference     = Package.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                Stream rootProjectDataPart   = packageReference.GetPart(new Uri("/Project/Project.xml", UriKind.Relative)).GetStream();
                Stream machineDataPart       = packageReference.GetPart(new Uri("/Machine/Machine.xml", UriKind.Relative)).GetStream();
                    
                //Deserialize Project object
                XmlSerializer projectSerializer = new XmlSerializer(typeof(ProjectRecord));
                ProjectRecord project = projectSerializer.Deserialize(rootProjectDataPart) as ProjectRecord;
                rootProjectDataPart.Close();

                if (project == null)
                {
                    throw new Exception(Resources.Exception_ProjectNull);
                }

                //Deserialize Machine object
                XmlSerializer xmlMachine = new XmlSerializer(typeof(MachineDataRecord));
                // The deserialized machine replaces the MachineDataRecord that the ProjectRecord
                // constructor created.
                project.Machine = xmlMachine.Deserialize(machineDataPart) as MachineDataRecord;
                machineDataPart.Close();

                //Process Device data
               
                //Read the package relationships file
                PackagePart modelPartReference = packageReference.GetPart(new Uri("/_rels/.rels", UriKind.Relative));
                XmlDocument xmlDocument = new XmlDocument();
                // The package's root relationships file maps relationship ids to part names; the
                // first device's stored stream id is one of those ids.
                xmlDocument.Load(modelPartReference.GetStream());

                //Collect the Device Model part physical name
                string physicalDeviceModelDataPartName = null;
               
                //Traverse through the XMLDoc to get the Model part node.
                foreach (XmlNode node in xmlDocument.DocumentElement.ChildNodes)
                {
                    // Only the first device is examined. A machine with no devices makes
                    // Devices[0] throw. If no relationship matches, the part name stays null and
                    // building the Uri throws. The catch reports both cases as an invalid project
                    // file.
                    if (project.Machine.Devices[0].FlattenedDataStreamId == node.Attributes["Id"].Value)
                    {
                        string xmlAttributeType = node.Attributes["Type"].Value;
                        physicalDeviceModelDataPartName = node.Attributes["Target"].Value;
                        break;
                    }
                    //No else required.
                }

                //Get the physical model from the container
                Stream deviceModelDataStream = packageReference.GetPart(new Uri(physicalDeviceModelDataPartName, UriKind.Relative)).GetStream();

                //Convert its String value to Hex array
                StreamReader readerForDeviceData = new StreamReader(deviceModelDataStream);
                // The part holds the stream as hex text, so "0AFF" becomes {0x0A, 0xFF}.
                byte[] dataInBytes = ConvertStringToByteArray(readerForDeviceData.ReadToEnd());
                packageReference.Close();
                readerForDeviceData.Close();
                rootProjectDataPart.Close();

                // The returned information carries a fixed type string, an empty second field and
                // the decoded device bytes.
                return new ProjectInformation("ATV12", "", dataInBytes);
            }
            catch (Exception exception)
            {
                // Every failure on this path is reported as ProjectFileFormatException, whatever
                // the underlying cause.
                throw new ProjectFileFormatException("Invalid project file", exception.InnerException);
            }
        }

        /// <summary>
        /// Uses the same decoding as GenericDataRecord: two characters per byte, with an odd
        /// trailing character dropped, and a non-hex pair throws FormatException.
        /// </summary>
        protected static byte[] ConvertStringToByteArray(string dataString)
        {
            int bufferSize = (dataString.Length)/2;
            byte[] bufferElement = new byte[bufferSize];
            for (int index = 0; index < bufferSize; ++index)
            {
                byte value = byte.Parse(dataString.Substring(index*2, 2), System.Globalization.NumberStyles.HexNumber);
                bufferElement[index] = value;
            }
            return bufferElement;
        }


        public IDBAdapter DBAdapter
        {
            // The service is its own adapter, so runtime callbacks reach this same instance and
            // its StorageRoot.
            get { return this; }
        }

        public IDTMCatalogRecord GetDTMCatalogRecord()
        {
            throw new NotImplementedException("Bug if this Called !!");
        }

        /// <summary>
        /// Create a new project record
        /// </summary>
        /// <param name="projectName">New project name</param>
        /// <param name="userInformation"></param>
        /// <returns></returns>
        public IProjectRecord CreateNewProjectRecord(string projectName, UserInformation userInformation)
        {
            // The user information is not used. StorageRoot creates the record, and the proxy's
            // disposal through IDisposable removes it from storage again.
            return new ProjectRecordProxy(storage.CreateNewProjectRecord(projectName));
        }

        /// <summary>
        /// Load project file from disk
        /// </summary>
        /// <param name="projectName">Full path of project file</param>
        /// <param name="userInformation"></param>
        /// <param name="competitiveUser"> </param>
        /// <param name="dataAccessMode"> </param>
        /// <returns></returns>
        public IProjectRecord GetProjectRecord(string projectName, UserInformation userInformation,
                                               DataAccessModeEnum dataAccessMode, out UserInformation[] competitiveUser)
        {
            // No competing users are reported, and neither the access mode nor the user
            // information is consulted.
            competitiveUser = null;
            ProjectRecord projectRecord = storage.LoadProjectRecord(projectName);
            // The lock is taken only after loading, so if loading throws, the file is never
            // locked.
            storage.LockProjectFile(projectName);
            return new ProjectRecordProxy(projectRecord);
        }

        public void CleanupFdtProjectDirectory()
        {

        }


        public void Save(string projectID, string fileName)
        {
        }

        public string Load(string fileName)
        {
            // Loads into StorageRoot only for the side effect; the caller always gets an empty
            // string back.
            storage.LoadProjectRecord(fileName);
            return string.Empty;
        }

        public ProjectRecord LoadProjectRecord(string fileName)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            return storage.LoadProjectRecord(fileName);
        }

        public bool VisitForUpdate(Object data)
        {
            IProject project = data as IProject;
            if (project != null)
            {
                // Non-IProject data is skipped, and true is returned either way. The record copies
                // its stored values into the project and stamps a new access time.
                ProjectRecord record = storage.GetProjectRecord(project.ID);
                record.VisitForUpdate(project);
            }
            return true;
        }

        public bool VisitToUpdate(Object data)
        {
            IProject project = data as IProject;
            if (project != null)
            {
                // Copies in the other direction: values from the IProject are written into the
                // stored record.
                ProjectRecord record = storage.GetProjectRecord(project.ID);
                record.VisitToUpdate(project);
            }
            return true;
        }

        public byte[] GetDeviceData(string projectID, string dtmID)
        {
            ProjectRecord projectRecord = storage.GetProjectRecord(projectID);
            // An unknown project or device raises a plain Exception rather than returning null.
            if (projectRecord == null)
            {
                throw new Exception("Project record not found");
            }
            // GetDevice throws ArgumentNullException for a null or empty dtmID before the
            // not-found check is reached.
            DeviceDataRecord deviceDataRecord = projectRecord.Machine.GetDevice(dtmID);
            
            if (deviceDataRecord == null)
            {
                throw new Exception("Device record not found");
            }
            // DataStream returns a copy, or an empty array when the device has no stream.
            return deviceDataRecord.DataStream;
        }


        /// <summary>
        /// Both lock methods return StorageRoot's result unchanged.
        /// </summary>
        public bool LockProject(string fileName)
        {
            return storage.LockProjectFile(fileName);
        }

        public bool UnLockProject(string fileName)
        {
            return storage.UnLockProjectFile(fileName);
        }

        #endregion
    }
}
