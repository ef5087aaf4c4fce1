/*
 * Contract for the configuration view: it adapts options to a mono-drop type, shows connectivity
 * and device info text, resets status, and toggles enabling.
 */
namespace MelteRel.Modbus.Views
{
    public interface IConfigurationView
    {
        void UpdateViewOptions(MonoDropType monoDropType);
        void UpdateConnectivityStatus(ConnectionStatus connectionStatus);
        void UpdateConnectionDeviceInfo(string deviceInfo);
        void ResetConnectionStatus();
        bool Enabled { get; set; }        
    }
}
