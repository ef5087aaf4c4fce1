namespace MelteRel.ApplicationBase.Interface.Services
{
    #region Using Directives
    using System;
    using MelteRel.ApplicationBase.Interface.ProjectManagement;
    using OEMFDTContainer.Runtime.Callbacks;
    using OEMFDTContainer.Runtime;
    using DTMCatalogData = OEMFDTContainer.Runtime.DTMCatalogData;
    #endregion

    /// <summary>
    /// Defines the behaviour of project service
    /// </summary>
    public interface IProjectService
    {
        /// <summary>
        /// Opens the frame project without making it the active project.
        /// </summary>
        IFrameProject OpenProjectInternal(string projectName);
        /// <summary>
        /// Environment for the FDT Frame
        /// </summary>
        IEnvironment Environment { get; set; }

        /// <summary>
        /// Creates an empty project; the overload with a device type also adds that device.
        /// </summary>
        bool CreateProject(string projectName);

        bool CreateProject(string projectName, DTMCatalogData.DeviceTypeInfo deviceTypeInfo);

        /// <summary>
        /// Opens with the requested database access mode and reports progress to the handler.
        /// </summary>
        bool OpenProject(string projectName, DataAccessModeEnum requestedAccessMode,
            ProgressEventHandler progressHandler);

        bool OpenProject(string projectName);

        /// <summary>
        /// When forced, closes even if devices are busy or changes are unsaved.
        /// </summary>
        bool CloseProject(bool forced);

        /// <summary>
        /// Saves the project under newName, reporting progress to the handler.
        /// </summary>
        bool SaveProject(string newName, ProgressEventHandler progressHandler);

        /// <summary>
        /// Registers a context for the device with the context service.
        /// </summary>
        void AssignContext(ILogicalDevice device);

        /// <summary>
        /// Indicates if project is new or not.
        /// </summary>
        bool IsNew { get; set; }

        /// <summary>
        /// Indicates if project is dirty or not.
        /// </summary>
        bool IsDirty { get; set; }

        /// <summary>
        /// Gets the active project.
        /// </summary>
        IProject Project {
            get;
        }
        
        /// <summary>
        /// Indicates if the project is busy.
        /// </summary>
        bool Busy { get; set; }

        /// <summary>
        /// Gets the schema path.
        /// </summary>
        string SchemaPath
        {
            get;
        }

        /// <summary>
        /// Gets or sets the protocol identifier of the selected communicated device
        /// </summary>
        string Selectedprotocol { get; set; }

        /// <summary>
        /// Required protocol for the current project
        /// </summary>
        DTMCatalogData.ProtocolInfo[] RequiredProtocol { get; }

        /// <summary>
        /// Display the function related to the dtm type specified.
        /// </summary>
        /// <param name="dtmType">DTM Type for which the function has to be invoked</param>
        /// <param name="id">Id of the function</param>
        void DisplayFunction(string dtmType, string id);

        /// <summary>
        /// Flags showing which kinds of operation are running now.
        /// </summary>
        OperationContext OperationContext { get; set; }
        /// <summary>
        /// Tells whether the given operation context can start alongside the current one.
        /// </summary>
        bool IsValidOperationContext(OperationContext operationContext);
                
        #region PROJECT MANAGEMENT
        /// <summary>
        /// Adds a device under a channel of the parent; when validate is true, the mapping is
        /// checked first.
        /// </summary>
        ILogicalDevice AddDevice(DTMDeviceTypeInfo deviceInfo, 
            IConnectionPoint parent, string channelID, bool validate);
                
        /// <summary>
        /// Adds a device without a parent connection point.
        /// </summary>
        ILogicalDevice AddDevice(DTMCatalogData.DeviceTypeInfo deviceTypeInfo);
                
        /// <summary>
        /// Removes the device from the project.
        /// </summary>
        bool RemoveDevice(ILogicalDevice node);
                
        IConnectionPoint AddConnectionPoint(DTMCatalogData.DeviceTypeInfo deviceInfo);

        IConnectionPoint AddConnectionPoint(IDTMListItem dtmListItem);

        /// <summary>
        /// Builds a connection point from exported XML.
        /// </summary>
        IConnectionPoint AddConnectionPoint(string xmlBuffer);

        bool RemoveConnectionPoint(DTMCatalogData.DeviceTypeInfo deviceInfo);

        /// <summary>
        /// The connection point named by IProject.DefaultConnection.
        /// </summary>
        IConnectionPoint DefaultConnectionPoint { get; }

        /// <summary>
        /// Tells whether the device may be placed under the parent connection point.
        /// </summary>
        bool ValidateMapping(DTMDeviceTypeInfo deviceInfo,
            IConnectionPoint parent);

        /// <summary>
        /// Tells whether the device may be taken off the parent.
        /// </summary>
        bool ValidateMappingRemoval(ILogicalDevice node,
            IConnectionPoint parent);

        /// <summary>
        /// Gets The Logical Device on teh current project
        /// </summary>
        ILogicalDevice GetLogicalDevice(string dtmID);

        /// <summary>
        /// Gets the Active Project Node
        /// </summary>
        ILogicalDevice ActiveNode { get; set; }

        /// <summary>
        /// Closes every device; when force is true, they close even if busy.
        /// </summary>
        bool CloseAllDevices(bool force);
        /// <summary>
        /// Changes the culture of open devices and resources.
        /// </summary>
        void ChangeCulture(System.Globalization.CultureInfo culture);
        /// <summary>
        /// Number of nodes in the active project.
        /// </summary>
        int NodesCount { get; }
        #endregion

        /// <summary>
        /// A shadow project is a hidden frame project for work that must not touch the active one.
        /// </summary>
        void CreateShadowProject();
        void CloseShadowProject();
        /// <summary>
        /// Creates a shadow frame project named s and returns it.
        /// </summary>
        IFrameProject CreateShadowProject(string s);

        /// <summary>
        /// ActiveProject is the open project; TransientProject is the one used while TransientMode
        /// is on.
        /// </summary>
        IProject ActiveProject { get; }
        IProject TransientProject { get; }

        bool TransientMode { get; set; }
        /// <summary>
        /// Text of the last error reported by a DTM.
        /// </summary>
        string LastDTMError { get; }

        /// <summary>
        /// Set when the user disconnects, to tell it apart from a lost connection.
        /// </summary>
        bool DisconnectByUser { get; set; }
    }
}
