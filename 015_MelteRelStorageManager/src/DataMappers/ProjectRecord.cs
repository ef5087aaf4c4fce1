using System;
using System.Xml.Serialization;
using MelteRel.ApplicationBase.Interface.Helpers;
using MelteRel.ApplicationBase.Interface.ProjectManagement;

namespace MelteRel.StorageManager.DataMappers
{
    /// <summary>
    /// This is the root class which maps to the Project.xml file.
    /// This consists of all the Project information.
    /// </summary>   
    [XmlRoot(ElementName = "Project", IsNullable = true, Namespace = null)]
    public class ProjectRecord : GenericDataRecord
    {
        /// <summary>
        /// Not written to Project.xml; the machine lives in its own package part and is attached
        /// after loading.
        /// </summary>
        private MachineDataRecord machine = new MachineDataRecord();
        private string version;
        private ProtectionType protectionType;
        /// <summary>
        /// Starts as an empty string rather than null, so unprotected projects still have a hash
        /// value.
        /// </summary>
        private string protectionHash = string.Empty;
        private string defaultConnectionPoint;
        /// <summary>
        /// Only set from the project and never written back to it; it is not a public property, so
        /// XmlSerializer does not store it.
        /// </summary>
        private bool isIPV6;

        /// <summary>
        /// Create a machine first time
        /// </summary>
        public ProjectRecord()
        {
            //Create an ID
            Id = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Ties the record to the storage root that holds it; the proxy's Dispose relies on this to
        /// remove the project entry.
        /// </summary>
        public ProjectRecord(StorageRoot storageRoot)
        {
            StorageRoot = storageRoot;
            //Create an ID
            Id = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// The root storage in which the current record resides
        /// </summary>
        [XmlIgnore]
        public StorageRoot StorageRoot { get; set; }

        /// <summary>
        /// Storage information for the machine.
        /// </summary>
        [XmlIgnore]
        public MachineDataRecord Machine
        {
            get { return machine; }
            set { machine = value; }
        }

        /// <summary>
        /// Sets and gets the created date and time of tyhe project
        /// </summary>
        public DateTime Created { get; set; }

        /// <summary>
        /// Sets and gets the creator name
        /// </summary>
        public string Creator { get; set; }

        /// <summary>
        /// Sets and gets the tool created by
        /// </summary>
        public string CreatedTool { get; set; }

        /// <summary>
        /// Sets and gets the comments for the project
        /// </summary>
        public string Comments { get; set; }

        /// <summary>
        /// Sets and gets the language
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Sets and gets the author whom last modified the project
        /// </summary>
        public string LastModifiedBy { get; set; }

        /// <summary>
        /// Sets and gets the last modified date and time
        /// </summary>
        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// Sets and gets the last accessed date and time
        /// </summary>
        public DateTime AccessedDate { get; set; }

        /// <summary>
        /// Sets and gets the revision information
        /// </summary>
        public string Revision { get; set; }

        /// <summary>
        /// Sets and gets the title for the project
        /// </summary>
        public string Title { get; set; }
        
        /// <summary>
        /// Sets and gets the version for the project
        /// </summary>
        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// Indicates if the project is protected or not.
        /// </summary>
        public bool Protected { get; set; }

        /// <summary>
        /// Sets and gets the type of protection for the project
        /// </summary>
        public ProtectionType ProtectionType
        {
            get { return protectionType; }
            set { protectionType = value; }
        }

        /// <summary>
        /// Sets and gets the protection key for the project
        /// </summary>
        public string ProtectionHash
        {
            get { return protectionHash; }
            set { protectionHash = value; }
        }

        public string DefaultConnectionPoint
        {
            get { return defaultConnectionPoint; }
            set { defaultConnectionPoint = value; }
        }

       
        
        /// <summary>
        /// This method copies the internal data to the specifed project instance
        /// </summary>
        /// <param name="data"></param>
        public override bool VisitForUpdate(Object data)
        {
            // Data that is not an IProject is ignored, and the method returns true either way.
            IProject updateData = data as IProject;

            if (updateData != null)
            {
                //Update the properties
                updateData.Attachments = Attachments;
                updateData.ModifiedDate = ModifiedDate;
                updateData.LastModifiedBy = LastModifiedBy;
                updateData.Creator = Creator;
                updateData.Comments = Comments;
                updateData.CreatedTool = CreatedTool;
                updateData.Created = Created;                
                // Opening the project counts as an access, so the stored access time is updated
                // before it is copied out.
                AccessedDate = DateTime.Now;
                updateData.AccessedDate = AccessedDate;
                updateData.ProtectionHash = protectionHash;
                updateData.ProtectionType = protectionType;
                updateData.ProjectTempPath = ProjectTempPath;

                // Marks exactly the connection point whose DTM ProgID matches the stored default
                // and clears all the others. Nothing is changed when there are no points or no
                // stored default.
                if (updateData.ConnectionPoints.Count >= 1 && !string.IsNullOrEmpty(defaultConnectionPoint))
                {
                    foreach (IConnectionPoint connectionPoint in updateData.ConnectionPoints)
                    {
                        if (string.Equals(connectionPoint.DeviceTypeInformation.DTMProgID, defaultConnectionPoint))
                        {
                            connectionPoint.IsDefault = true;
                            // The IPv6 flag is taken only from a default point with this exact
                            // display name.
                            if ((connectionPoint.Name == "Modbus TCP Communication DTM"))
                                updateData.IsIPV6 = connectionPoint.IsIPV6;
                        }
                        else
                        {
                            connectionPoint.IsDefault = false;
                        }
                    }
                }
                
                // Copied even when null, so a project with no stored default has its default
                // connection cleared.
                updateData.DefaultConnection = defaultConnectionPoint;
                               
            }
            return true;
        }

        /// <summary>
        /// This method copies the values from project instance
        /// </summary>
        /// <param name="data"></param>
        public override bool VisitToUpdate(Object data)
        {
            // Copies the project's values back into the record before it is saved.
            IProject updateData = data as IProject;
            
            if (updateData != null)
            {
                Attachments             = updateData.Attachments;
                ModifiedDate            = updateData.ModifiedDate;
                AccessedDate            = updateData.AccessedDate;
                // The last modifier is always this machine's name, whatever the project says.
                LastModifiedBy          = System.Environment.MachineName;
                Creator                 = updateData.Creator;
                Comments                = updateData.Comments;
                // Requires updateData.Machine to be non-null.
                Machine.Name            = updateData.Machine.Name;
                CreatedTool             = updateData.CreatedTool;
                Created                 = updateData.Created;                
                protectionType          = updateData.ProtectionType;
                protectionHash          = updateData.ProtectionHash;
                ProjectTempPath         = updateData.ProjectTempPath;
                // The stored version is always written as this fixed value, whatever the project
                // held.
                Version                 = "1.0.0.0";
                defaultConnectionPoint  = updateData.DefaultConnection;
                isIPV6                  = updateData.IsIPV6;
                
            }
            return true;
        }

    }
}
