namespace MelteRel.ApplicationBase.Interface.ProjectManagement
{
    using System;
    using System.Collections.Generic;
    using ApplicationBase.Interface.Helpers;
    using OEMFDTContainer.Runtime;
    using OEMFDTContainer.Runtime.Callbacks;
    using DTMCatalogData = OEMFDTContainer.Runtime.DTMCatalogData;

    /// <summary>
    /// The project contains all machines
    /// </summary>
    public interface IProject
    {
        /// <summary>
        /// The Unique identifier of the Project
        /// </summary>
        string ID { get; }

        /// <summary>
        /// The name of the project
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Machines List
        /// </summary>
        IMachine Machine { get; set; }

        /// <summary>
        /// Project Creation Date
        /// </summary>
        DateTime Created { get; set; }

        /// <summary>
        /// Last accessed Time
        /// </summary>
        DateTime AccessedDate { get; set; }

        /// <summary>
        /// The product version information
        /// </summary>
        string CreatedTool { get; set; }

        /// <summary>
        /// The language used
        /// </summary>
        string Language { get; set; }

        /// <summary>
        /// The user who created this project
        /// </summary>
        string Creator { get; set; }

        /// <summary>
        /// The comments associated with this project
        /// </summary>
        string Comments { get; set; }

        /// <summary>
        /// The time this was last modified
        /// </summary>
        DateTime ModifiedDate { get; set; }

        /// <summary>
        /// The current revision
        /// </summary>
        string Revision { get; set; }

        /// <summary>
        /// The title of this project
        /// </summary>
        string Title { get; }

        /// <summary>
        /// The version of this project
        /// </summary>
        string Version { get; set; }

        /// <summary>
        /// Whether the project is protected
        /// </summary>
        bool IsProtected { get; set; }

        /// <summary>
        /// The User Name of the user who last modified this project
        /// </summary>
        string LastModifiedBy { get; set; }

        /// <summary>
        /// The Type of Protection
        /// </summary>
        ProtectionType ProtectionType { get; set; }

        /// <summary>
        /// The Protection Hash for the project
        /// </summary>
        string ProtectionHash { get; set; }

        /// <summary>
        /// Gets the list of Attachments
        /// </summary>
        List<AttachmentInfo> Attachments { get; set; }

        /// <summary>
        /// Default connection point for this project
        /// </summary>
        string DefaultConnection { get; set; }

        /// <summary>
        /// Connection points of the project; add and remove them only through the Add and Remove
        /// methods, so the project stays in step with the frame project.
        /// </summary>
        List<IConnectionPoint> ConnectionPoints { get; }

        /// <summary>
        /// Logical devices of the project; as with ConnectionPoints, change this list through the
        /// Add and Remove methods.
        /// </summary>
        List<ILogicalDevice> Devices { get; }

        /// <summary>
        /// Add a logical device to the collecction
        /// </summary>
        /// <param name="deviceTypeInfo">The dtm information</param>
        /// <returns>The added device</returns>
        ILogicalDevice AddLogicalDevice(DTMCatalogData.DeviceTypeInfo deviceTypeInfo);
        /// <summary>
        /// Adds a device from an item of the DTM list, not from catalogue data.
        /// </summary>
        ILogicalDevice AddLogicalDevice(IDTMListItem dtmListItem);

        /// <summary>
        /// Adds a connection point
        /// </summary>
        /// <param name="deviceTypeInfo">The connection point information</param>
        /// <returns>The added connection</returns>
        IConnectionPoint AddConnectionPoint(DTMCatalogData.DeviceTypeInfo deviceTypeInfo);
        /// <summary>
        /// Adds a connection point from an item of the DTM list.
        /// </summary>
        IConnectionPoint AddConnectionPoint(IDTMListItem dtmListItem);
        /// <summary>
        /// Adds an existing connection point object and returns the one now held by the project.
        /// </summary>
        IConnectionPoint AddConnectionPoint(IConnectionPoint connectionPoint);

        /// <summary>
        /// Remove a logical device
        /// </summary>
        /// <param name="logicalDevice">The device to remove</param>
        /// <returns>True if the device was deleted</returns>
        bool RemoveDevice(ILogicalDevice logicalDevice);

        /// <summary>
        /// Remove a connection point
        /// </summary>
        /// <param name="connectionPoint">The connection point to remove</param>
        /// <returns>True if the connection point was removed</returns>
        bool RemoveConnectionPoint(IConnectionPoint connectionPoint);

        /// <summary>
        /// Close the project
        /// </summary>
        void CloseProject(bool force);

        /// <summary>
        /// Save the project
        /// </summary>
        /// <param name="saveAll">
        /// <para>True if Project Information and DTM Information has to be saved.</para>
        /// <para>False if only DTM Information has to be saved.</para>
        /// </param>
        void SaveProject(bool saveAll);

        /// <summary>
        /// Returns the engineeringproject object
        /// </summary>
        IFrameProject ProjectInternal { get; }

        /// <summary>
        /// Property which indicates the Project's temporary file path
        /// This is used to Delete any temporary file, created during save operations
        /// </summary>
        string ProjectTempPath { get; set; }

        /// <summary>
        /// Is Project ipv6
        /// </summary>
        bool IsIPV6 { get; set; }
    }
}
