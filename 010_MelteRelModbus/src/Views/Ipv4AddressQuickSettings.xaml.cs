using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MelteRel.Modbus.Views
{
	/// <summary>
	///     Interaction logic for Ipv4AddressQuickSettings.xaml
	/// </summary>
	public partial class Ipv4AddressQuickSettings : UserControl, INotifyPropertyChanged
    {
        public Ipv4AddressQuickSettings()
        {
            InitializeComponent();
        }

		private bool _settingsChanged;

		/// <summary>
		/// Gets or sets a value indicating whether is new settings changed.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is new settings changed; otherwise, <c>false</c>.
		/// </value>
		public bool IsNewSettingsChanged
		{
			get
			{
				return _settingsChanged;
			}

			private set
			{
				_settingsChanged = value;
			}
		}

		/// <summary>
		/// Occurs when property changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		public delegate void Ipv4ButtonClickEvent(object source, RoutedEventArgs e);

		public event Ipv4ButtonClickEvent Click;

		public ApplicationBase.Common.DataObjects.DtmInfo DtmInfo
		{
			get
			{
				return dtmInfo;
			}
			set
			{
				dtmInfo = value;
				// Setting the info refreshes the labels and picture at once, so it must be set on
				// the UI thread after the control is built.
				SetDeviceInformation();
			}
		}

		private ApplicationBase.Common.DataObjects.DtmInfo dtmInfo;

		public EnumCardType CardType { get; set; }

		/// <summary>
		/// Set the Device Information for the Discovered Device
		/// </summary>
		private void SetDeviceInformation()
		{
			// Assigning null leaves the previously shown values in place; nothing is cleared.
			if (dtmInfo != null)
			{
				this.lbl_ScanDeviceNameValue.Content = dtmInfo.DeviceName;
				this.lbl_ScanDeviceTypeValue.Content = dtmInfo.DeviceType;
				this.lbl_FwVersionValue.Content = dtmInfo.DeviceFwVersion;
				this.lbl_ScanReferenceValue.Content = dtmInfo.DeviceReference;

				// A missing or nonexistent image path falls back to the built-in not-found bitmap
				// instead of failing on the Uri.
				if (dtmInfo.DtmImage != null && File.Exists(dtmInfo.DtmImage))
				{
					ImageSource imageSource = new BitmapImage(new Uri(dtmInfo.DtmImage));
					this.img_device.Source = imageSource;
				}
				else
				{
					System.Drawing.Bitmap bitmap = MelteRel.Modbus.Properties.Resources.DTM_NotFound;
					if (bitmap != null)
					{
						// The bitmap is converted through a GDI handle because the resource is a
						// Windows Forms bitmap, not a WPF image source.
						BitmapSource bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(bitmap.GetHbitmap(), IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
						this.img_device.Source = bitmapSource;
					}
				}
			}
		}

		/// <summary>
		/// Handles the Click event of the btn_SetAddress control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void btn_SetAddress_Click(object sender, RoutedEventArgs e)
		{
			// Every action button raises the same Click event with its own sender, so a handler
			// must check the sender to tell Set to Device, Locate and Restart apart. With no
			// subscriber this throws.
			this.Click(sender, e);
		}

        public string GetDeviceName()
        {
            return this.txt_DeviceName.Text;
        }

        /// <summary>
        /// Returns the editable address, not the disabled copy shown beside it.
        /// </summary>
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

        /// <summary>
        /// Handles the Click event of the btn_Locate control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void btn_Locate_click(object sender, RoutedEventArgs e)
        {
            this.Click(sender, e);
        }

        /// <summary>
        /// Handles the Click event of the btn_Restart control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void btn_Restart_click(object sender, RoutedEventArgs e)
        {
            this.Click(sender, e);
        }

        /// <summary>
        /// Handles the Click event of the btn_GoBack control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void btn_GoBack_Click(object sender, RoutedEventArgs e)
        {
        }

		/// <summary>
		/// Handles the Click event of the btn_Cancel control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
        }

		/// <summary>
		/// Handles the Click event of the btn_CancelChanges control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void btn_CancelChanges_Click(object sender, RoutedEventArgs e)
        {
			// Resets only the editable column; the disabled current-settings controls keep their
			// values. Four-zero addresses stand for an empty entry.
			this.cmb_IpMode.SelectedIndex = 0;
			this.txt_DeviceName.Text = string.Empty;
			this.ipCtl_IpAddress.Text = "0.0.0.0";
			this.ipCtl_SubnetMask.Text = "0.0.0.0";
			this.ipCtl_GatewayAddress.Text = "0.0.0.0";
        }

		/// <summary>
		/// Handles the OnSelectionChanged event of the Cmb_IpMode control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
		private void Cmb_IpMode_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			
		}
	}
}
