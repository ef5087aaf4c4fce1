/*
 * Shows a discovered device's name, type, field address, reference and image, and hands out the
 * IPv4 values the user typed. Assigning DtmInfo fills the labels at once. The Set Address and
 * Locate buttons both raise the one Click event with their own sender, so a subscriber tells them
 * apart by sender and then reads the fields through the getter methods.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
namespace MelteRel.Modbus.Views
{
    using ApplicationBase.Common.DataObjects;

    /// <summary>
    /// Interaction logic for Ipv4AddressSettings.xaml
    /// </summary>
    public partial class Ipv4AddressSettings : UserControl
	{
		public Ipv4AddressSettings()
		{
			InitializeComponent();
		}

        public delegate void Ipv4ButtonClickEvent(object source, RoutedEventArgs e);

        public event Ipv4ButtonClickEvent Click;

        /// <summary>
        /// Each assignment refreshes the labels; assigning null leaves whatever an earlier device
        /// put there.
        /// </summary>
        public DtmInfo DtmInfo 
        {
            get
            {
                return dtmInfo;
            }
            set
            {
                dtmInfo=value;
                SetDeviceInformation();
            }
        }
        
        private DtmInfo dtmInfo;
        
        /// <summary>
        /// Set the Device Information for the Discovered Device
        /// </summary>
        private void SetDeviceInformation()
        {
            if(dtmInfo != null)
            {
                this.lbl_ScanDeviceNameValue.Content = dtmInfo.DeviceName;
                this.lbl_ScanDeviceTypeValue.Content = dtmInfo.DeviceType;
                this.lbl_ScanFieldAddressvalue.Content = dtmInfo.Address;
                this.lbl_ScanReferenceValue.Content = dtmInfo.DeviceReference;
                // A missing or malformed image path leaves the device without a picture.
                ImageSource imageSource = null;
                Uri imageUri;
                // Only absolute URIs pass, so a full path such as C:\Images\dev.png becomes a file
                // URI, while a bare dev.png or null clears the picture.
                if (Uri.TryCreate(dtmInfo.DtmImage, UriKind.Absolute, out imageUri))
                {
                    imageSource = new BitmapImage(imageUri);
                }
                this.img_device.Source = imageSource;
            }
        }
		
		private void btn_GoBack_Click(object sender, RoutedEventArgs e)
		{
		}

		private void btn_SetAddress_Click(object sender, RoutedEventArgs e)
		{
			// The event is invoked without a null check, so a handler must be attached before the
			// buttons are used.
			this.Click(sender, e);
		}

		private void btn_Cancel_Click(object sender, RoutedEventArgs e)
		{
		}

		private void btn_Locate_Click(object sender, RoutedEventArgs e)
		{
			this.Click(sender, e);
		}

		private void btn_GoBack_Click_1(object sender, RoutedEventArgs e)
		{
	
		}

		/// <summary>
		/// These getters return the text as typed, without parsing or checking, and the caller
		/// converts it.
		/// </summary>
		public string GetDeviceName()
		{
			return this.txt_Devicename.Text;
		}

		public string GetIpAddress()
		{
			return this.ipCtl_IpAddress.Text;
		}

		public string GetSubNetMask()
		{
			return this.ipCtl_SubnetMask.Text;
		}
		
		public string GetGatewayAddress()
		{
			return this.ipCtl_GatewayAddress.Text;
		}

		private void btn_SetToDevice_Click(object sender, RoutedEventArgs e)
		{

		}
	}
}
