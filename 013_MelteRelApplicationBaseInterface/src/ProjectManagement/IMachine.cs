namespace MelteRel.ApplicationBase.Interface.ProjectManagement
{
    using System.Collections.Generic;
    using MelteRel.ApplicationBase.Interface.Data;
    using MelteRel.ApplicationBase.Interface.DeviceManagement;
    using MelteRel.ApplicationBase.Interface.PropertyManagement;
    using OEMFDTContainer.Runtime;

    /// <summary>
    /// Represents a machine with in the project with its point of connections and devices
    /// </summary>
    public interface IMachine
    {
        /// <summary>
        /// The unique id of this machine
        /// </summary>
        string ID { get; set; }

        /// <summary>
        /// The name of the Machine
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// List of logical devices in this project
        /// </summary>
        List<ILogicalDevice> Devices { get; }

        /// <summary>
        /// List of connections points in this project
        /// </summary>
        List<IConnectionPoint> ConnectionPoints { get; }
    }
}
