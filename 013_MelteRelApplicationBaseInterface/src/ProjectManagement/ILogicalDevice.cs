namespace MelteRel.ApplicationBase.Interface.ProjectManagement
{
    #region Using Directives

    using MelteRel.ApplicationBase.Interface.PropertyManagement;
    using OEMFDTContainer.Runtime;

    #endregion

    /// <summary>
    /// Definitions of a Logical Device
    /// </summary>
    public interface ILogicalDevice : IDeviceBase, IContext
    {
        /// <summary>
        /// Gets or Sets the FieldBusAddress
        /// </summary>
        string FieldBusAddress { get; set; }

        /// <summary>
        /// Gets the Id of Topology Function
        /// </summary>
        /// <returns>Function Id</returns>
        string GetTopologyFunctionID();

        /// <summary>
        /// Gets the Id of Parameters Function
        /// </summary>
        /// <returns>Function Id</returns>
        string GetParameterFunctionID();

        /// <summary>
        /// Gets the Id of Deep Identification Function
        /// </summary>
        /// <returns>Function Id</returns>
        string GetDeepIdentificationID();

        /// <summary>
        /// Gets the Id of Print Settings Function
        /// </summary>
        /// <returns>Function Id</returns>
        string GetPrintSettingsFunctionID();

        /// <summary>
        /// Tells whether the device belongs to the Zallanex product range.
        /// </summary>
        bool IsZallanexDevice();
    }
}
