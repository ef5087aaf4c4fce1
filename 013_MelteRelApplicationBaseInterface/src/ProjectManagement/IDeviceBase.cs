namespace MelteRel.ApplicationBase.Interface.ProjectManagement
{
    using System;
    using MelteRel.ApplicationBase.Interface.Data;
    using OEMFDTContainer.Runtime;

    /// <summary>
    /// Represents a connection for a project
    /// </summary>
    public interface IDeviceBase
    {
        /// <summary>
        /// The DTM list item
        /// </summary>
        IDTMListItem DTMListItem { get; }

        /// <summary>
        /// The Id of this device Unique
        /// </summary>
        string Id { get; }

        /// <summary>
        /// The name of this device
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The vendor name
        /// </summary>
        string VendorName { get; }

        /// <summary>
        /// The comments for this device set by the user
        /// </summary>
        string Comments { get; set; }

        /// <summary>
        /// Information about the device type
        /// </summary>
        DTMDeviceTypeInfo DeviceTypeInformation { get; }

        /// <summary>
        /// Executes a GUI function in the critical section.
        /// </summary>
        /// <param name="applicationID">Function ID to be executed.</param>
        bool ExecuteGUIFunction(DTMApplicationID applicationID);

        /// <summary>
        /// Executes a function.
        /// </summary>
        /// <param name="functionID">Function to be executed.</param>
        bool ExecuteFunction(string functionID);

        /// <summary>
        /// Executes a function.
        /// </summary>
        /// <param name="functionID">Function to be executed.</param>
        /// <param name="modal">True, if function needs user interaction, False if these should be avoided.</param>
        bool ExecuteFunction(string functionID, bool modal);

        
        #region Methods

        /// <summary>
        /// Location if the device is online or offline
        /// </summary>
        bool IsOnline { get; }

        /// <summary>
        /// Does this device support online functions?
        /// </summary>
        bool SupportsOnlineFunctions { get; }

        /// <summary>
        /// Writes the values from Engineering to Device
        /// </summary>
        /// <param name="dataItemId">DataItemID, to which the data is required to be written.</param>
        /// <param name="data">Data to be written.</param>
        /// <param name="dataType">Type of the data which is to be written.</param>
        /// <param name="dataHolderType">Data holder type of the data to be written.</param>
        /// <returns>Status of the operation.</returns>
        bool WriteData(string dataItemId, string data, FdtDataType dataType, string dataHolderType);

        /// <summary>
        /// Reads the values from Device to Engineering
        /// </summary>
        /// <param name="dataItemId">DataItemID, from which the data is required to be read.</param>
        /// <returns>Status of the operation.</returns>
        string ReadData(string dataItemId);

        /// <summary>
        /// Makes the device go online
        /// </summary>
        void GoOnline();

        /// <summary>
        /// Makes the device go online with the nodeid
        /// </summary>
        void GoOnline(string parentNodeID);

        /// <summary>
        /// Makes the device go offline
        /// </summary>
        void GoOffline(bool force);

        #endregion
    }
}
