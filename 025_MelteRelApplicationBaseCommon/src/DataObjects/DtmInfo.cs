using System;
using System.ComponentModel;

namespace MelteRel.ApplicationBase.Common.DataObjects
{
    using OEMFDTContainer.Runtime;

    /// <summary>
    /// Holds a detected third-party DTM for display and binding. Only some setters raise
    /// PropertyChanged. Properties that are auto-implemented do not notify bindings when they
    /// change.
    /// </summary>
    public class DtmInfo : INotifyPropertyChanged
    {
        #region Private member variables
        private string deviceName;
        private string address;
        private bool isExactMatch;
        private string dtmImage;
        private string embAddress;
        private string optAddress;

        #endregion

        #region Public Properties

        /// <summary>
        /// Device name of the 3rd party dtm
        /// </summary>
        public string DeviceName
        {
            get { return this.deviceName; }
            set
            {
                this.deviceName = value;
                this.OnPropertyChanged("DeviceName");
            }
        }
        /// <summary>
        /// Reference of the 3rd party dtm
        /// </summary>
        public string DeviceReference { get; set; }

        /// <summary>
        /// Address of the 3rd party dtm
        /// </summary>
        public string Address
        {
            get { return this.address; }
            set
            {
                this.address = value;
                this.OnPropertyChanged("Address");
            }
        }

        /// <summary>
        /// true, if it has option card.
        /// </summary>
        public bool IsOptPresent { get; set; }

        /// <summary>
        /// Address of the embedded device.
        /// </summary>
        public string EmbAddress
        {
            get { return this.embAddress; }
            set
            {
                this.embAddress = value;
                this.OnPropertyChanged("EmbAddress");
            }
        }

        /// <summary>
        /// Address of the option card.
        /// </summary>
        public string OptAddress
        {
            get { return this.optAddress; }
            set
            {
                this.optAddress = value;
                this.OnPropertyChanged("OptAddress");
            }
        }


        /// <summary>
        /// Ipaddress of the 3rd party dtm
        /// </summary>
        public string IpAddress
        {
            get
            {
                string ipAddress = string.Empty;
                // A loopback address that starts with "127." is reported as having no IP address.
                // An address of exactly four characters, like "127.", is returned as it is.
                if (!string.IsNullOrEmpty(this.address))
                {
                    if (this.address.Length > 4 && this.address.Substring(0, 4).Equals("127."))
                    {
                        ipAddress = string.Empty;
                    }
                    else
                    {
                        ipAddress = this.address;
                    }
                }

                return ipAddress;
            }
        }

        /// <summary>
        /// Name of the devicetype
        /// </summary>
        public string DeviceType { get; set; }

        /// <summary>
        /// version of the DTM
        /// </summary>
        public string DtmVersion { get; set; }

        /// <summary>
        /// Version of the device firmware
        /// </summary>
        public string DeviceFwVersion { get; set; }

        /// <summary>
        /// Status of the 3rd party device (connected or not)
        /// </summary>
        public string DeviceStatus { get; set; }

        /// <summary>
        /// option card number connected to the 3rd party device
        /// </summary>
        public string OptionCard { get; set; }

        /// <summary>
        /// version of the option card
        /// </summary>
        public string OptionCardVersion { get; set; }

        /// <summary>
        /// image of the device
        /// </summary>
        public string DtmImage
        {
            get { return this.dtmImage; }
            set
            {
                this.dtmImage = value;
                this.OnPropertyChanged("DtmImage");
            }
        }

        /// <summary>
        /// true, if the device was the last selected one
        /// </summary>
        public bool IsLastSelectedDevice { get; set; }

        /// <summary>
        /// The scan identification info.
        /// </summary>
        public ScanIdentificationInfo ScanIdentificationInfo { get; set; }

        /// <summary>
        /// exact matched dtm.
        /// </summary>
        public bool IsExactMatch
        {
            get { return this.isExactMatch; }
            set
            {
                this.isExactMatch = value;
                this.OnPropertyChanged("IsExactMatch");
            }
        }

        /// <summary>
        /// matched Device type information.
        /// </summary>
        public OEMFDTContainer.Runtime.DTMCatalogData.DeviceTypeInfo MatchedDeviceDtm { get; set; }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
