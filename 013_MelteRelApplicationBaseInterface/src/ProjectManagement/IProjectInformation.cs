namespace MelteRel.ApplicationBase.Interface.ProjectManagement
{
    using System;
    /// <summary>
    /// Provides project information
    /// </summary>
    public interface IProjectInformation
    {
        /// <summary>
        /// Name
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Project created date
        /// </summary>
        DateTime CreationDate { get; set; }
        
        /// <summary>
        /// Project last modified date
        /// </summary>
        DateTime LastModified { get; set; }

        /// <summary>
        /// Creator of the project
        /// </summary>
        string Author { get; set; }

        /// <summary>
        /// Indicates if project is locked or not
        /// </summary>
        bool Locked { get; set; }

        /// <summary>
        /// Free Comments
        /// </summary>
        string Comment { get; set; }
    }
}
