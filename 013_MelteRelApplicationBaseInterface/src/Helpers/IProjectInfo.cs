#region Using Directives
#endregion
 
namespace MelteRel.ApplicationBase.Interface.Helpers
{
    /// <summary>
    /// Defines the behaviour to get information of the project.
    /// </summary>
    public interface IProjectInfo
    {
        /// <summary>
        /// Header data read from a project file without opening the project.
        /// </summary>
        string DeviceName { get; }
        string DTMId { get; }
        /// <summary>
        /// Raw engineering data of the device, kept as bytes.
        /// </summary>
        byte[] EngineeringData { get; }
    }
}
