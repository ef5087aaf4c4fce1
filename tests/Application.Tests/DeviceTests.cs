using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Common.Helpers;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Data;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Interface.Services;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime.Callbacks.DTMDialog;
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
        public void DtmMessageIsShownWithItsSeverityAndDefaultButtonAndAnswered()
        {
            ProgramHost.Do(host =>
            {
                IEnvironmentGui gui = host.Get<IProjectService>().Environment.EnvironmentGui; // the program's callbacks for the DTMs
                host.Answer = DialogResult.No;
                Assert.Equal(ResultMessageEnum.RMNo, gui.ShowDialog("dtm", "Overwrite?", "Drive", MessageButtonsEnum.MBYesNo, MessageTypeEnum.IMGError, DefaultMessageButtonsEnum.DMbutton1, null, null));
                Assert.Equal(new object[] { MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1 }, new object[] { host.Icon, host.DefaultButton });
                gui.ShowDialog("dtm", "Low voltage", "Drive", MessageButtonsEnum.MBOKCancel, MessageTypeEnum.IMGWarning, DefaultMessageButtonsEnum.DMbutton2, null, null);
                Assert.Equal(new object[] { MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2 }, new object[] { host.Icon, host.DefaultButton });
            });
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
        public void ComparedWithItsSavedFileTheProjectListsTheChangedValue()
        {
            ProgramHost.Do(host =>
            {
                var projects = host.Get<IProjectService>();
                string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName()), file = System.IO.Path.Combine(dir, "Line 2.psx");
                var drive = host.Get<ICatalogService>().GetDeviceTypes(DTMType.Device).First(t => t.Name == "Compact Drive");
                projects.CreateProject(System.IO.Path.Combine(dir, "work", "Project.psx"), drive);
                Assert.True(projects.SaveProject(file, null));
                host.CloseProject();
                projects.CreateProject(System.IO.Path.Combine(dir, "work2", "Project.psx"), drive);
                ((IDeviceBase)projects.ActiveNode).WriteData("3002", "7.5", FdtDataType.@float, "NumberData");
                string[] shown = null;
                host.Dialogs = form =>
                {
                    var controls = ProgramHost.All(form).ToArray();
                    var grid = controls.OfType<System.Windows.Forms.DataGridView>().FirstOrDefault();
                    if (grid != null)
                        shown = grid.Rows.Cast<System.Windows.Forms.DataGridViewRow>().SelectMany(r => r.Cells.Cast<System.Windows.Forms.DataGridViewCell>().Select(c => (string)c.Value)).ToArray();
                    else
                        return ProgramHost.OpenFile(form, file); // the file dialog: the saved project
                    return System.Windows.Forms.DialogResult.OK;
                };
                host.Execute(@"SoMove:\Common\ConfigCompareAction", null);
                Assert.Equal(new[] { "Acceleration", "7.5", "3.0" }, shown);
            });
        }

        [Fact]
        public void ClosingTheProjectClosesItsDeviceWindow()
        {
            ProgramHost.Do(host =>
            {
                host.Get<IProjectService>().CreateProject(FileHelper.CheckAndGetProjectTempPath(), host.Get<ICatalogService>().GetDeviceTypes(DTMType.Device).First(t => t.Name == "Compact Drive"));
                host.Execute("DisplayDefaultFunctionAction", null);
                var deviceWindows = host.WorkItem.Workspaces["DeviceWorkSpace"];
                Assert.Single(deviceWindows.SmartParts);
                host.CloseProject();
                Assert.Empty(deviceWindows.SmartParts);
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

        [Fact]
        public void FailedDeviceFunctionLeavesTheEditedProjectOpen()
        {
            ProgramHost.Do(host =>
            {
                var projects = host.Get<IProjectService>();
                // An identification first, as 024's IdentifyPhysicalDeviceAction goes on with the drive (its body names the
                // WPF scan view, so it doesn't run under Mono): its window, then its temporary project closes.
                host.Dialogs = form => DialogResult.OK;
                host.Execute(@"SoMoveLite:\IdentifyZallanexDeviceAction", new ActionEventArgs<ScanIdentificationInfo>(NewProjectAndScannedDrive(host)));
                Assert.True(ProgramHost.Until(() => projects.Project == null));
                Assert.Equal(new[] { "ActiveXHostWindow" }, host.Windows); // the DTM's identification table
                projects.CreateProject(FileHelper.CheckAndGetProjectTempPath(), host.Get<ICatalogService>().GetDeviceTypes(DTMType.Device).First(t => t.Name == "Compact Drive"));
                ((IDeviceBase)projects.ActiveNode).WriteData("3002", "5.5", FdtDataType.@float, "NumberData");
                projects.IsDirty = true;
                var device = host.WorkItem.Commands["SoMove::File::Loader::DeviceFunctionsCommand"].Invokers.OfType<ToolStripMenuItem>().Single();
                device.ShowDropDown();
                device.HideDropDown();
                // Offline, the drive's Identify information fails.
                device.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Identify information").PerformClick();
                Assert.NotNull(projects.Project);
                Assert.True(projects.IsDirty);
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
