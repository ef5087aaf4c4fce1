/*
 * Contract for a quick IP dialog: it fills address fields for an embedded or option card, fills
 * device info and exposes DialogResult.
 */
using System.Windows.Forms;
using MelteRel.ApplicationBase.Common.DataObjects;

namespace MelteRel.Modbus.Views
{
    public interface IQuickIpSettingsDialog
    {
        DialogResult DialogResult { get; }
        bool InitializeIpFields(string address, bool isOption);
        void InitializeDeviceInfoFields(DtmInfo dtmInfo);
    }
}
