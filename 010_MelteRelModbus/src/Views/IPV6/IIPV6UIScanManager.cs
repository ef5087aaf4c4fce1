/*
 * Turns one IPv6 DeviceInfo into ScanIdentificationInfo entries and manages string-keyed WPF
 * thumbnails: add, get, check presence, clear all.
 */
using OEMFDTContainer.Runtime;
using MelteRel.ApplicationBase.Common.WPFControls;

namespace MelteRel.Modbus.src.Views.IPV6
{
    public interface IIPV6UIScanManager
    {
        ScanIdentificationInfo[] PrepareScanIdentificationInfo(SoMoveIPV6Service.DeviceInfo deviceInfo);
        void AddDeviceThumbNail(string key, WPFThumbNail thumbNail);
        WPFThumbNail GetThumbNail(string key);
        void ClearAllThumbNails();
        bool HasThumbNail(string key);
        bool IsValid(object dtmInfo);

    }
}
