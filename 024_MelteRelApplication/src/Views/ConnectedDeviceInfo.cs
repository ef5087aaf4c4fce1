using System.Windows.Forms;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.DTMCatalogData;

namespace MelteRel.Application.Views
{
    /// <summary>
    /// Start page panel naming the last connected device: its device type (when the catalogue
    /// knows it), the fieldbus it was reached over and its bus address.
    /// </summary>
    public class ConnectedDeviceInfo : UserControl
    {
        private readonly Label info = new Label { Dock = DockStyle.Fill };

        public ConnectedDeviceInfo()
        {
            Controls.Add(info);
        }

        public void SetInfo(bool isFieldBusConnection, string fieldBusProtocol, ScanIdentificationInfo lastConnectedDevice, CatalogDeviceIdentificationInfo catalogInfo)
        {
            if (lastConnectedDevice == null)
            {
                info.Text = string.Empty;
                return;
            }
            string device = catalogInfo != null ? catalogInfo.DeviceTypes.Name
                : lastConnectedDevice.IdType != null ? lastConnectedDevice.IdType.Value : string.Empty;
            info.Text = isFieldBusConnection
                ? string.Format("{0}\r\n{1}: {2}", device, fieldBusProtocol, lastConnectedDevice.BusAddress)
                : device;
        }
    }
}
