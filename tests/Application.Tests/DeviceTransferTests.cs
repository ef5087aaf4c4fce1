using System.Linq;
using MelteRel.ApplicationBase.Common.Helpers;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Data;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Interface.Services;
using OEMFDTContainer.Runtime;
using Xunit;

namespace Application.Tests
{
    /// <summary>
    /// Load from device with the simulated drive on the Modbus serial bus (address 1). Store to device has no test: every
    /// way to it pairs through 024's scan (PairCompatibleDevicesAction.ScanDevices), whose WPF scan view can't load under Mono.
    /// </summary>
    public class DeviceTransferTests
    {
        [Fact]
        public void LoadFromDeviceTakesTheDrivesValues()
        {
            ProgramHost.Do(host =>
            {
                host.Get<IProjectService>().CreateProject(FileHelper.CheckAndGetProjectTempPath());
                var drive = new ActionEventArgs<ScanIdentificationInfo>(host.Get<IScannerService>().GetCompatibleDeviceInfo().First(s => s.BusAddress == "1"));
                host.Execute(@"SoMoveLite:\PairCompatibleDevicesAction", drive);
                var device = (IDeviceBase)host.Get<IProjectService>().ActiveNode;
                device.WriteData("3004", "Named in the project", FdtDataType.ascii, "StringData");
                // As 010's connection dialog goes on with the drive picked there, a project being open.
                host.Execute(@"SoMove:\Common\ConnectUploadAction", drive);
                Assert.False(drive.Cancel);
                string onDrive = SimulatedBus.Find("59629A40-285F-11DB-A98B-0800200C9A66", "1").Parameters.First(p => p.Id == "3004").Value;
                Assert.Equal(onDrive, device.ReadData("3004"));
            });
        }
    }
}
