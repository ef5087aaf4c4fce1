using System;
using System.Collections.Generic;
using MelteRel.ApplicationBase.Interface;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.DTMCatalogData;
using MelteRel.ApplicationBase.Interface.ProjectManagement;

using MelteRel.ApplicationBase.Interface.Helpers;
using MelteRel.ApplicationBase.Module.Properties;

/// <summary>
/// Project management
/// </summary>
namespace MelteRel.ApplicationBase.Module.ProjectManagement
{
    /// <summary>
    /// Wraps an FDT frame project and the Machine that holds its device and connection point lists.
    /// Dispose releases the frame project; CloseProject disposes its DTMs first.
    /// </summary>
    public class Project : IProject, IDisposable
    {
        #region Fields

        IFrameProject projectInternal;
        IMachine machine;

        private string defaultConnection;

        /// <summary>
        /// Starts empty rather than null, so readers may enumerate it before anything is attached.
        /// </summary>
        private List<AttachmentInfo> attachments = new List<AttachmentInfo>();
       
        

        /// <summary>
        /// All three timestamps default to the moment this object is constructed, not to any value
        /// stored in the frame project.
        /// </summary>
        private DateTime created = System.DateTime.Now;        
        
        private DateTime modifiedDate = System.DateTime.Now;

        private DateTime accessedDate = System.DateTime.Now;        

       

        #endregion


        #region CtorDtor

        public Project( IFrameProject projectInternal)
        {
            this.projectInternal = projectInternal;
            // The Machine is built once from the frame project; its lists are what
            // ConnectionPoints and Devices return.
            machine = new Machine(this.projectInternal);
        }
        #endregion


        #region Properties
        public IFrameProject ProjectInternal
        {
            get { return this.projectInternal; }
        }

        /// <summary>
        /// Returns the ProgID of the DTM with Default Connection enabled.
        /// </summary>
        public string DefaultConnection
        {
            get
            {
                // The loop does not stop at the first match, so if several points are flagged
                // default the last one wins. If none is flagged, the value last set or last found
                // is returned, which starts as null.
                foreach (IConnectionPoint conn in ConnectionPoints)
                {
                    if (conn.IsDefault)
                    {
                        defaultConnection = conn.DeviceTypeInformation.DTMProgID;                        
                    }
                }
                return defaultConnection;

            }
            set
            {
                defaultConnection = value;
            }
        }

        #endregion
        
        #region Methods

        public ILogicalDevice AddLogicalDevice(DeviceTypeInfo deviceTypeInfo)
        {
            ILogicalDevice arg = null;
            // The type check comes before the null check on projectInternal, so a wrong type
            // throws even on a closed project.
            if (deviceTypeInfo.DTMType != DTMType.Device)
            {
                throw new Exception(Resources.DT_Exception_NotLogicalDeviceType);
            }

            // On a closed project no DTM is created and null is returned.
            if (projectInternal != null)
            {
                var newDeviceType = new DTMDeviceTypeInfo(deviceTypeInfo);

                IDTMListItem dtmListItem = projectInternal.DTMs.AddDTM(newDeviceType);

                // If the frame refuses the DTM, nothing is added to the Machine and null is
                // returned.
                if (dtmListItem != null)
                {
                    arg = new GenericLogicalDevice(dtmListItem);
                    machine.Devices.Add(arg);
                }

            }
            return arg;
        }


        /// <summary>
        /// Wraps a DTM that already exists in the frame; unlike the DeviceTypeInfo overload it does
        /// not call AddDTM. A null item returns null.
        /// </summary>
        public ILogicalDevice AddLogicalDevice(IDTMListItem dtmListItem)
        {
            ILogicalDevice arg = null;
            if (dtmListItem != null)
            { 
                arg = new GenericLogicalDevice(dtmListItem);
                machine.Devices.Add(arg);
            }
            return arg;
        }
        public IConnectionPoint AddConnectionPoint(DeviceTypeInfo deviceTypeInfo)
        {
            IConnectionPoint arg = null;

            if (deviceTypeInfo.DTMType != DTMType.Communication)
            {
                throw new Exception(Resources.DT_Exception_NotConnectionPoint);
            }

            if (projectInternal != null)
            { 
                var newDeviceType = new DTMDeviceTypeInfo(deviceTypeInfo);
               
                IDTMListItem dtmListItem = projectInternal.DTMs.AddDTM(newDeviceType);
                // The connection point is placed in the frame topology before it is wrapped. If
                // AddDTM returned null, nothing is added and null is returned.
                if (dtmListItem != null)
                {
                    projectInternal.Topology.AddDTM(dtmListItem.DTMID, null, null, true);

                    arg = new GenericConnectionPoint(dtmListItem);

                    machine.ConnectionPoints.Add(arg);
                }
            }

            return arg;
        }
        public IConnectionPoint AddConnectionPoint(IDTMListItem dtmListItem)
        {
            IConnectionPoint connectionPoint = null;
            if (dtmListItem != null)
            {
                connectionPoint = new GenericConnectionPoint(dtmListItem);
                // Unlike the DeviceTypeInfo overload, this one has no guard on projectInternal.
                projectInternal.Topology.AddDTM(dtmListItem.DTMID, null, null, true);
                machine.ConnectionPoints.Add(connectionPoint);
            }
            return connectionPoint;

        }
        /// <summary>
        /// Only imports the DTM into the frame database. The same instance is returned and is not
        /// added to the Machine lists.
        /// </summary>
        public IConnectionPoint AddConnectionPoint(IConnectionPoint connectionPoint)
        {
            projectInternal.DTMs.ImportDTMFromOtherDBProject(connectionPoint.DTMListItem.DTMID);
            return connectionPoint;
        }

        public bool RemoveDevice(ILogicalDevice logicalDevice)
        {
            throw new NotSupportedException();
        }

        public bool RemoveConnectionPoint(IConnectionPoint connectionPoint)
        {
            throw new NotSupportedException();
        }
        

        /// <summary>
        /// All DTMs are disposed before the frame project itself. force is passed to both calls.
        /// The reference is kept, so Dispose later requests disposal again.
        /// </summary>
        public void CloseProject(bool force)
        {
            if (projectInternal != null)
            {
                projectInternal.DTMs.DisposeAllDTMs(force);
                projectInternal.DisposeRequest(force);
            }
        }

        /// <summary>
        /// This function is used to save the fdtProject.
        /// </summary>
        /// <param name="saveAll">If true all which is connected to the fdtProject will be saved.</param>
        public void SaveProject(bool saveAll)
        {
            // Throws NullReferenceException after Dispose, because projectInternal is null then.
            projectInternal.SaveProject(saveAll);
        }

        #endregion
        #region IMedia Implementation
        public IMachine Machine
        {
            get { return machine; }
            set { machine = value; }
        }

        public DateTime Created
        {
            get { return created; }
            set { created = value; }
        }

        /// <summary>
        /// Language of the project.
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Returns the User name of the project
        /// </summary>
        public string Creator { get; set; }


        /// <summary>
        /// The Tool where the project needs to be opened. Eg: MelteRel / PLM Builder/ BPM Builder
        /// </summary>
        public string CreatedTool { get; set; }

        /// <summary>
        /// The Comments. Field will provided to capture comments. Not as a mandatory though
        /// </summary>
        public string Comments { get; set; }


        /// <summary>
        /// Returns the Date when the content was last modified.
        /// Can be updated with custom value by the application / Adapter in which media(Project) is compiled.
        /// </summary>
        public DateTime ModifiedDate
        {
            get { return modifiedDate; }
            set { modifiedDate = value; }
        }

        /// <summary>
        /// Can be updated with custom value by the application / Adapter in which media(Project) is compiled.
        /// </summary>
        public DateTime AccessedDate
        {
            get { return accessedDate; }
            set { accessedDate = value; }
        }

        /// <summary>
        /// will remain empty for this project
        /// </summary>
        public string Revision { get; set; }


        /// <summary>
        /// Returns the Name of the Project
        /// </summary>
        public string Title
        {
            get
            {
                if (projectInternal != null)
                {
                    return projectInternal.ProjectName;
                }
                // A closed or disposed project yields an empty title, whereas Name throws in that
                // state.
                return string.Empty; ;
            }
        }
        
        /// <summary>
        /// will remain empty for this project
        /// </summary>
        public string Version { get; set; }
        #endregion


        #region IFileProtection implementation
        /// <summary>
        /// Gets a value indicating whether this instance is project protected.
        /// </summary>
        public bool IsProtected { get; set; }        

        public ProtectionType ProtectionType { get; set; }

        public string ProtectionHash { get; set; }

        public string LastModifiedBy { get; set; }
        #endregion

        #region IProject implementation
        /// <summary>
        /// ID equals the standard ProjectID.
        /// </summary>
        public string ID
        {
            // No null guard, so this throws after Dispose.
            get { return projectInternal.ProjectID; }
        }
        /// <summary>
        /// Name equals the standard ProjectName
        /// </summary>
        public string Name
        {
            get { return projectInternal.ProjectName; }
        }
        public List<AttachmentInfo> Attachments
        {
            get { return attachments; }
            set { attachments = value; }
        }
               
        /// <summary>
        /// Gets the list of Connection Points that are a part of a project.
        /// </summary>
        public List<IConnectionPoint> ConnectionPoints
        {
            get
            {
                // Returns the Machine's live list, not a copy; callers that change it change the
                // project.
                return machine.ConnectionPoints;
            }
        }

        /// <summary>
        /// Gets the list of devices that are added to a project
        /// </summary>
        public List<ILogicalDevice> Devices
        {
            get 
            {
                return machine.Devices;
            }
        }

        #endregion


        #region IProjectProtection implementation
        public string ProjectTempPath { get; set; }
        public bool IsIPV6 { get; set; }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only managed cleanup. There is no finalizer, so the false path does nothing.
            if (disposing)
            {
                if (projectInternal != null)
                {
                    projectInternal.DisposeRequest(true);
                }
                // Cleared so that Title returns empty and CloseProject does nothing after
                // disposal.
                projectInternal = null;

            } 
        }
        #endregion
    }
}
