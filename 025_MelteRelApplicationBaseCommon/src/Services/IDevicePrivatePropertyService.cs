/*
 * Declares a lookup that returns a string property value by its name.
 */
using OEMFDTContainer.Runtime;

namespace MelteRel.ApplicationBase.Common.Services
{
    public interface IDevicePrivatePropertyService
    {
        string GetProperty(string propertyName);
    }
}
