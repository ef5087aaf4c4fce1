/*
 * Each concrete updater fixes four things: a connection point name, an IPv6 flag, four image names
 * and the MonoDropType it activates. The base class turns ConnectionStatus into one of those
 * images and performs the switch of the default connection. SetDefaultConnectionPoint sets
 * IsDefault to false on every connection point of the active project except the first whose name
 * matches. For the Modbus TCP point it also sets the IPv6 flag and lets the subclass restore
 * settings, and then it sets the presenter's active connection. Serial, Bluetooth and remote
 * gateway share the serial point; Modbus TCP and Ethernet share the TCP point and differ only in
 * the flag and in the settings they restore.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Xml;

namespace MelteRel.Modbus.Views
{
    /// <summary>
    /// What the scan dialog shows and selects for one protocol button: the connection point made
    /// default (and its communication mode), and the device list background for the scan state.
    /// </summary>
    public abstract class ProtocolUiUpdater : EthProtocolUiUpdater, IProtocolUiUpdater
    {
        private readonly string connectionPointName;
        private readonly bool isIpv6;
        /// <summary>
        /// BackgroundImage indexes this array from 0 to 3, so each subclass passes exactly four
        /// names.
        /// </summary>
        private readonly string[] images;

        /// <param name="images">Pictures for: no scan yet, devices found, none found, scanning.</param>
        protected ProtocolUiUpdater(string connectionPointName, bool isIpv6, params string[] images)
        {
            this.connectionPointName = connectionPointName;
            this.isIpv6 = isIpv6;
            this.images = images;
            // Starts as Cancelled, which BackgroundImage shows with the first image.
            ConnectionStatus = ConnectionStatus.Cancelled;
        }

        public ConnectionStatus ConnectionStatus { get; set; }

        public MonoDropType MonoDrop { get; set; }

        /// <summary>The protocol picture, in its connected / not connected / connecting form.</summary>
        public ImageSource BackgroundImage
        {
            get
            {
                // ConnectionOK maps to 1, ConnectionNOK to 2 and Connecting to 3; any other
                // status, Cancelled included, maps to 0. For example, Connecting on the TCP
                // updater loads MBTCP_Connecting.png.
                int index = ConnectionStatus == ConnectionStatus.ConnectionOK ? 1
                    : ConnectionStatus == ConnectionStatus.ConnectionNOK ? 2
                    : ConnectionStatus == ConnectionStatus.Connecting ? 3 : 0;
                // A new bitmap is created each time the property is read.
                return new BitmapImage(new Uri("pack://application:,,,/SoMove.Modbus;component/Resources/" + images[index] + ".png"));
            }
        }

        /// <summary>
        /// Marks this protocol's connection point as the only default one, then sets the active
        /// connection (which writes the serial communication mode).
        /// </summary>
        public virtual void SetDefaultConnectionPoint(ConfigurationViewPresenter_WPF configurationViewPresenterWpf)
        {
            IConnectionPoint selected = null;
            foreach (IConnectionPoint connectionPoint in configurationViewPresenterWpf.ProjectService.ActiveProject.ConnectionPoints)
            {
                // Because selected must still be null, only the first point with the matching name
                // becomes default, even if the name appears twice. Every other point gets
                // IsDefault false.
                bool match = selected == null && connectionPoint.Name == connectionPointName;
                connectionPoint.IsDefault = match;
                if (match)
                {
                    selected = connectionPoint;
                }
            }
            // Only the TCP connection point gets the IPv6 flag and restored settings. For the
            // other names, only the default flag and the active connection change.
            if (selected != null && connectionPointName == ModuleConstants.MODBUS_TCP_CONNECTION)
            {
                selected.IsIPV6 = isIpv6;
                RestoreSettings(configurationViewPresenterWpf, selected);
            }
            // Set last, after the default flag and any restored settings are in place. It is set
            // even when no connection point matched.
            configurationViewPresenterWpf.ActiveConnection = Drop;
        }

        protected abstract MonoDropType Drop { get; }

        /// <summary>Modbus TCP and Ethernet share one connection point: each restores its own settings.</summary>
        protected virtual void RestoreSettings(ConfigurationViewPresenter_WPF presenter, IConnectionPoint connectionPoint)
        {
        }

        protected void ApplySettings(IConnectionPoint connectionPoint, DTMParameterXml settings)
        {
            // Null settings leave the DTM's parameters untouched.
            if (settings != null)
            {
                // The DTM proxy is opened just for this assignment, and the using block disposes
                // it straight after.
                using (IDTMProxy dtm = connectionPoint.DTMListItem.OpenDTM())
                {
                    dtm.DTMParameters = settings;
                }
            }
        }
    }

    public class MbSerialUiUpdater : ProtocolUiUpdater
    {
        public MbSerialUiUpdater() : base(ModuleConstants.MODBUS_SERIAL_CONNECTION, false, "ModbusSerial_Normal", "ModbusSerial_Connected", "ModbusSerial_NoConnection", "ModbusSerial_Connecting") { }
        protected override MonoDropType Drop { get { return MonoDropType.ModbusSerial; } }
    }

    public class BlueToothUiUpdater : ProtocolUiUpdater
    {
        public BlueToothUiUpdater() : base(ModuleConstants.MODBUS_SERIAL_CONNECTION, false, "Bluetooth_Normal", "BlueTooth_Connected", "BlueTooth_NoConnection", "BlueTooth_Connecting") { }
        protected override MonoDropType Drop { get { return MonoDropType.Bluetooth; } }
    }

    public class RemoteGateWayUiUpdater : ProtocolUiUpdater
    {
        /// <summary>
        /// The remote gateway reuses its normal picture for the connecting state.
        /// </summary>
        public RemoteGateWayUiUpdater() : base(ModuleConstants.MODBUS_SERIAL_CONNECTION, false, "RemoteGateway_Normal", "RemoteGateway_Success", "RemoteGateway_Failed", "RemoteGateway_Normal") { }
        protected override MonoDropType Drop { get { return MonoDropType.RemoteGateway; } }
    }

    public class CanOpenUiUpdater : ProtocolUiUpdater
    {
        public CanOpenUiUpdater() : base(ModuleConstants.CANOPEN_CONNECTION, false, "CANopen_Normal", "CANopen_Connected", "CANopen_NotConnection", "CANOpen_Connecting") { }
        protected override MonoDropType Drop { get { return MonoDropType.Canopen; } }
    }

    public class MbTcpUiUpdater : ProtocolUiUpdater
    {
        public MbTcpUiUpdater() : base(ModuleConstants.MODBUS_TCP_CONNECTION, false, "ModbusTCP_Normal", "Tcp_connected", "Tcp_Not_connected", "MBTCP_Connecting") { }
        protected override MonoDropType Drop { get { return MonoDropType.MBTCP; } }

        protected override void RestoreSettings(ConfigurationViewPresenter_WPF presenter, IConnectionPoint connectionPoint)
        {
            // Persisted settings are loaded only while the presenter has none; after that, the
            // cached object is applied again on each switch.
            if (presenter.ModbusTCPSettings == null)
            {
                presenter.ModbusTCPSettings = GetPersistedSettings(presenter.ProjectService, ModuleConstants.MBTCP_SETTINGS);
            }
            ApplySettings(connectionPoint, presenter.ModbusTCPSettings);
        }
    }

    public class EtherNetUiUpdater : ProtocolUiUpdater
    {
        public EtherNetUiUpdater() : base(ModuleConstants.MODBUS_TCP_CONNECTION, true, "ModbusTCP_Normal", "Tcp_connected", "Tcp_Not_connected", "MBTCP_Connecting") { }
        protected override MonoDropType Drop { get { return MonoDropType.Ethernet; } }

        protected override void RestoreSettings(ConfigurationViewPresenter_WPF presenter, IConnectionPoint connectionPoint)
        {
            if (presenter.EthernetSettings == null)
            {
                // Same caching as the TCP updater, but in the presenter's Ethernet slot, so
                // switching between the two protocols on the shared point applies each one's own
                // parameters again.
                presenter.EthernetSettings = GetPersistedSettings(presenter.ProjectService, ModuleConstants.ETHERNET_SETTINGS);
            }
            ApplySettings(connectionPoint, presenter.EthernetSettings);
        }
    }
}
