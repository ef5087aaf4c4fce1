namespace MelteRel.ApplicationBase.Interface.Services
{
    /// <summary>
    /// The device menu service contract, implemented by 014's DeviceMenuService; it names no members.
    /// </summary>
    public interface IDeviceMenuService
    {
    }
}
