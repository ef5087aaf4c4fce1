/*
 * Read-only holder that exposes a device name, a DTM identifier and an engineering-data byte array
 * through IProjectInfo. All three values are set once, in the constructor.
 */
using MelteRel.ApplicationBase.Interface.Helpers;

namespace MelteRel.StorageManager
{
    public class ProjectInformation : IProjectInfo
    {
        private readonly string deviceName;
        private readonly string dtmID;

        /// <summary>
        /// The array reference is stored and returned as given, so later changes the caller makes
        /// to the array show through EngineeringData.
        /// </summary>
        private readonly byte[] engineeringData;

        public ProjectInformation(string deviceName, string dtmID, byte[] engineeringData)
        {
            this.deviceName = deviceName;
            this.dtmID = dtmID;
            this.engineeringData = engineeringData;
        }

        public string DeviceName
        {
            get { return deviceName; }
        }

        public string DTMId
        {
            get { return dtmID; }
        }

        public byte[] EngineeringData
        {
            get { return engineeringData; }
        }
    }
}
