/*
 * Plain holder for a device's name and ID that implements IDeviceInformation; both values come
 * from the constructor and can be replaced later through the properties. The constructor
 * overwrites the field initializers, so a null argument leaves that field null.
 */
using MelteRel.ApplicationBase.Interface.DeviceManagement;

namespace MelteRel.ApplicationBase.Module.DeviceManagement
{
    public class DeviceInformation : IDeviceInformation
    {
        private string deviceName = null;
        private string deviceID = string.Empty;

        public DeviceInformation(string deviceName, string deviceID)
        {
            this.deviceName = deviceName;            
            this.deviceID = deviceID;
        }

        public string DeviceName
        {
            get { return this.deviceName; }
            set { this.deviceName = value; }
        }

        public string DeviceID
        {
            get { return deviceID; }
            set { deviceID = value; }
        }        
    }
}
