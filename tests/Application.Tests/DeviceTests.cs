using System.ComponentModel;
using System.Linq;
using MelteRel.ApplicationBase.Common.Helpers;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Interface.Services;
using OEMFDTContainer.Runtime;
using Xunit;

namespace Application.Tests
{
    /// <summary>Jobs with the FDT stand-in's simulated drive on the Modbus serial bus (address 1).</summary>
    public class DeviceTests
    {
        /// <summary>A new project and the drive found by scanning its default connection.</summary>
        static ScanIdentificationInfo NewProjectAndScannedDrive(ProgramHost host)
        {
            host.Get<IProjectService>().CreateProject(FileHelper.CheckAndGetProjectTempPath());
            return host.Get<IScannerService>().GetCompatibleDeviceInfo().First(s => s.BusAddress == "1");
        }

        [Fact]
        public void ScannedDriveIsPairedIntoTheProject()
        {
            ProgramHost.Do(host =>
            {
                ScanIdentificationInfo drive = NewProjectAndScannedDrive(host);
                host.Execute(@"SoMoveLite:\PairCompatibleDevicesAction", new ActionEventArgs<ScanIdentificationInfo>(drive));
                var projects = host.Get<IProjectService>();
                Assert.Equal("ZxDrives.CompactDriveDTM.1", ((IDeviceBase)projects.ActiveNode).DeviceTypeInformation.DTMProgID);
                string bus;
                Assert.Equal("1", MelteRel.Modbus.Views.ScanDevicePersistanceUtility.GetLastConnectedDeviceInfo(out bus).BusAddress);
            });
        }

        [Fact]
        public void PairedDriveConnectsAndDisconnects()
        {
            ProgramHost.Do(host =>
            {
                host.Execute(@"SoMoveLite:\PairCompatibleDevicesAction", new ActionEventArgs<ScanIdentificationInfo>(NewProjectAndScannedDrive(host)));
                var device = (IDeviceBase)host.Get<IProjectService>().ActiveNode;
                host.Execute(@"SoMove:\Common\ConnectAction", null);
                Assert.True(device.IsOnline);
                // Disconnect is enabled once the drive's DTM reports itself synchronized; then it disconnects without FORCE.
                var disconnect = host.WorkItem.Commands["SoMove::Device::DisconnectFromDevice"];
                Assert.True(ProgramHost.Until(() => disconnect.Status == Microsoft.Practices.CompositeUI.Commands.CommandStatus.Enabled));
                host.Execute(@"SoMove:\Common\DisconnectAction", null);
                Assert.False(device.IsOnline);
            });
        }

        [Fact]
        public void ScannedStarterIsIdentified()
        {
            ProgramHost.Do(host =>
            {
                NewProjectAndScannedDrive(host);
                ScanIdentificationInfo starter = host.Get<IScannerService>().GetCompatibleDeviceInfo().First(s => s.BusAddress == "3");
                host.Dialogs = form => System.Windows.Forms.DialogResult.OK;
                host.Execute(@"SoMoveLite:\IdentifyGenericDeviceAction", new ActionEventArgs<ScanIdentificationInfo>(starter));
                Assert.Contains("DeviceIdentificationView", host.Windows);
            });
        }
    }
}
