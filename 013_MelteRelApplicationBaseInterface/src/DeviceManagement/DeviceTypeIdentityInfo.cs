/*
 * Carries four strings that identify a device type in a mutable holder, with no validation on any
 * field.
 */
namespace MelteRel.ApplicationBase.Interface.DeviceManagement
{
    public class DeviceTypeIdentityInfo
    {
        string name;

        string vendorName;

        string dtmName;

        string deviceType;

        /// <summary>
        /// Leaves all four fields null until the setters assign them.
        /// </summary>
        public DeviceTypeIdentityInfo()
        {
            
        }

        /// <summary>
        /// Copies the arguments as given, accepting null or empty strings.
        /// </summary>
        public DeviceTypeIdentityInfo(string name, string vendorName, string dtmName, string deviceType)
        {
            this.name = name;
            this.vendorName = vendorName;
            this.dtmName = dtmName;
            this.deviceType = deviceType;
        }

        public string DeviceType
        {
            get
            {
                return deviceType;
            }
            set
            {
                deviceType = value;
            }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string VendorName
        {
            get { return vendorName; }
            set { vendorName = value; }
        }

        public string DtmName
        {
            get { return dtmName; }
            set { dtmName = value; }
        }
    }
}
