namespace MelteRel.ApplicationBase.Interface.Services
{
    using MelteRel.ApplicationBase.Interface.Helpers;
    using MelteRel.ApplicationBase.Interface.ProjectManagement;
    using OEMFDTContainer.Runtime;
    using OEMFDTContainer.Runtime.Callbacks;
    
    /// <summary>
    /// Defines the behaviour for the project storage service
    /// </summary>
    public interface IProjectStorageService: IDBAdapter, IVisitable
    {
        /// <summary>
        /// Saves a project.
        /// </summary>
        /// <param name="projectID">Identification of the project currently opened.</param>
        /// <param name="projectFileName">File name of the project to open.</param>
        void SaveProject(string projectID, string projectFileName);

        /// <summary>
        /// Saves a project as a different storage unit.
        /// </summary>
        /// <param name="projectID">Identification of the project currently opened.</param>
        /// <param name="oldFileName">File name of the current project.</param>
        /// <param name="targetFileName">File name of the target project.</param>
        void SaveProjectAs(string projectID, string oldFileName, string targetFileName);

        /// <summary>
        /// The underlying database adapter; the service also implements IDBAdapter itself.
        /// </summary>
        IDBAdapter DBAdapter { get; }
     
        /// <summary>
        /// Gets the protection information with in the project
        /// </summary>
        /// <param name="fileName">Name of the project</param>
        /// <returns>The Project protection details</returns>
        IProtectionVersionInfo GetProtectionInformation(string fileName);

        /// <summary>
        /// Gets the project information
        /// </summary>
        /// <param name="fileName">Name of the project</param>
        /// <returns>The Project information</returns>
        IProjectInfo GetProjectInformation(string fileName);

        /// <summary>
        /// Gets the Device Engineering data as byte array.
        /// </summary>
        /// <param name="projectID">ProjectID</param>
        /// <param name="dtmID">DTM ID</param>
        /// <returns>DTM Data</returns>
        byte[] GetDeviceData(string projectID, string dtmID);

        /// <summary>
        /// Lock the project with the given information.
        /// </summary>
        /// <param name="fileName">Name of the file</param>
        /// <returns>True if project is locked, False otherwise</returns>
        bool LockProject(string fileName);

        /// <summary>
        /// Unlock the project with the given information.
        /// </summary>
        /// <param name="fileName">Name of the file</param>
        /// <returns>True if project is unlocked, False otherwise</returns>
        bool UnLockProject(string fileName);       
    }
}
