using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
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
                var args = new ActionEventArgs<string>("FORCE");
                host.Execute(@"SoMove:\Common\DisconnectAction", args);
                Assert.False(device.IsOnline);
            });
        }

        [Fact]
        public void DriveOfAnotherDeviceTypeIsReportedAsMismatch()
        {
            ProgramHost.Do(host =>
            {
                var atv71 = host.Get<ICatalogService>().GetDeviceTypes(DTMType.Device).First(t => t.Name == "ATV71");
                host.Get<IProjectService>().CreateProject(System.IO.Path.Combine(FileHelper.CheckAndGetProjectTempPath(), "Project.psx"), atv71);
                ScanIdentificationInfo drive = host.Get<IScannerService>().GetCompatibleDeviceInfo().First(s => s.BusAddress == "1");
                string shown = null;
                host.Dialogs = form => { shown = string.Join("|", form.Controls.Cast<System.Windows.Forms.Control>().Select(c => c.Text)); return System.Windows.Forms.DialogResult.OK; };
                host.Execute(@"SoMoveLite:\PairCompatibleDevicesAction", new ActionEventArgs<ScanIdentificationInfo>(drive));
                Assert.Contains("does not match", shown);
            });
        }

        [Fact]
        public void ScannedDeviceIsIdentified()
        {
            ProgramHost.Do(host =>
            {
                ScanIdentificationInfo drive = NewProjectAndScannedDrive(host);
                host.Dialogs = form => System.Windows.Forms.DialogResult.OK;
                host.Execute(@"SoMoveLite:\IdentifyGenericDeviceAction", new ActionEventArgs<ScanIdentificationInfo>(drive));
                Assert.Contains("DeviceIdentificationView", host.Windows);
            });
        }

        [Fact]
        public void DeviceFunctionsAreListedWhenTheDeviceMenuOpens()
        {
            ProgramHost.Do(host =>
            {
                var drive = host.Get<ICatalogService>().GetDeviceTypes(DTMType.Device).First(t => t.Name == "Compact Drive");
                host.Get<IProjectService>().CreateProject(FileHelper.CheckAndGetProjectTempPath(), drive);
                var command = host.WorkItem.Commands["SoMove::File::Loader::DeviceFunctionsCommand"];
                var device = command.Invokers.OfType<ToolStripMenuItem>().Single();
                device.ShowDropDown();
                device.HideDropDown();
                Assert.Equal(new[] { "OfflineParameterize", "Monitor", "Connect", "Disconnect", "DeepIdentify", "Identify information" },
                    device.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
            });
        }
    }
}
