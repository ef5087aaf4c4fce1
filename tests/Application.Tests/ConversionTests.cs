using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Common.Helpers;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Data;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using OEMFDTContainer.Runtime;
using Xunit;

namespace Application.Tests
{
    /// <summary>PS2, Excel and loader files become projects of the catalogue's devices, with the values they hold.</summary>
    public class ConversionTests
    {
        static string Write(string extension, string text)
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + extension);
            File.WriteAllText(file, text);
            return file;
        }

        /// <summary>File > Convert of a PS2 file, the warning accepted: the project's one device.</summary>
        internal static ILogicalDevice Converted(ProgramHost host, string file, string progId)
        {
            host.Dialogs = form => System.Windows.Forms.DialogResult.OK;
            var args = new ActionEventArgs<string>(file);
            host.Execute(@"SoMove:\Common\PS2ConversionAction", args);
            Assert.Equal(ActionState.Success, args.ActionState);
            var device = host.Get<IProjectService>().Project.Devices.Single();
            Assert.Equal(progId, device.DTMListItem.DTMDeviceTypeInfo.DTMProgID);
            return device;
        }

        /// <summary>A parameter's value as the DTM's parameter document shows it.</summary>
        internal static string Value(ILogicalDevice device, string name)
        {
            using (var dtm = device.DTMListItem.OpenDTM())
                return dtm.DTMParameters.FDTXmlDOMDocument.SelectSingleNode("//*[@name='" + name + "']//@string").Value;
        }

        [Fact]
        public void Ps2FileIsConvertedIntoProjectWithItsDevice()
        {
            string file = Write(".psd", "<TeSysT Version=\"1\"><Param id=\"5000\" value=\"15\" /></TeSysT>");
            ProgramHost.Do(host => Assert.Equal("15", Value(Converted(host, file, "TeSysT"), "Thermal current")));
        }

        [Fact]
        public void AtvPs2FileSetsTheParametersItsCodesName()
        {
            string file = Write(".61c", "ACC=4.5\nDEC=2.5\n");
            ProgramHost.Do(host => Assert.Equal("4.5", Value(Converted(host, file, "ATV61"), "Acceleration")));
        }

        [Fact]
        public void TeSysUPs2FileSetsTheParametersByRegister()
        {
            // 32-bit words: version 250, then one per register (word = address + 1): control unit LUCM12BL, trip class 20 (101).
            byte[] data = new byte[940];
            int[] registers = { 0, 250, 65, 0x4C55, 66, 0x434D, 67, 0x3132, 68, 0x424C, 76, 16, 102, 20 };
            for (int i = 0; i < registers.Length; i += 2) BitConverter.GetBytes(registers[i + 1]).CopyTo(data, 4 * registers[i]);
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".UB2");
            File.WriteAllBytes(file, data);
            ProgramHost.Do(host => Assert.Equal("20", Value(Converted(host, file, "TeSysU"), "Trip class")));
        }

        [Fact]
        public void PcSoftFileBecomesAtv212ProjectWithItsDefaults()
        {
            string file = Write(".pcm", "ACC 3<0>");
            ProgramHost.Do(host => Assert.Equal("10.0", Value(Converted(host, file, "ATV212"), "Acceleration")));
        }

        [Fact]
        public void CompactDriveProjectIsConvertedIntoProcessDriveKeepingItsValues()
        {
            ProgramHost.Do(host =>
            {
                var projects = host.Get<IProjectService>();
                string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), file = Path.Combine(dir, "Fan.psx");
                projects.CreateProject(Path.Combine(dir, "work", "Project.psx"), host.Get<ICatalogService>().GetDeviceTypes(DTMType.Device).First(t => t.Name == "Compact Drive"));
                ((IDeviceBase)projects.ActiveNode).WriteData("3004", "Fan 4", FdtDataType.ascii, "StringData");
                Assert.True(projects.SaveProject(file, null));
                bool browsed = false;
                host.Dialogs = form =>
                {
                    var controls = ProgramHost.All(form).ToArray();
                    if (form.GetType().Name == "DialogForm")
                        ProgramHost.OpenFile(form, file); // the file dialog: the saved project
                    else if (controls.OfType<ListBox>().Single().Items.Count == 0 && !browsed)
                    {
                        browsed = true;
                        form.BeginInvoke(new System.Action(controls.OfType<Button>().First(b => b.Dock == DockStyle.Top).PerformClick));
                    }
                    else if (controls.OfType<ListBox>().Single().Items.Count > 0)
                    {
                        controls.OfType<ListBox>().Single().SelectedIndex = 0;
                        controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
                    }
                    return DialogResult.None;
                };
                host.Execute(@"SoMove:\Common\DeviceConversionAction", null);
                var device = (IDeviceBase)projects.ActiveNode;
                Assert.Equal("ZxDrives.ProcessDriveDTM.1", device.DTMListItem.DTMDeviceTypeInfo.DTMProgID);
                Assert.Equal("Fan 4", device.ReadData("3004"));
            });
        }

        [Fact]
        public void LoaderFileIsImportedIntoProjectWithItsSettings()
        {
            string xml = "<Configuration xmlns=\"http://schemas.zallanex-electric.com/ML/configuration/1.0\"><Device DeviceID=\"10003\">"
                + "<Parameter name=\"Device name\" value=\"Pump 1\"/></Device></Configuration>";
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".cfg");
            File.WriteAllBytes(file, LoaderChecksumChecker.GetDataWithCheckSum(Encoding.ASCII.GetBytes(xml)));
            ProgramHost.Do(host =>
            {
                var args = new ActionEventArgs<string>(file);
                host.Execute(@"SoMoveLite:\ImportLoaderFileAction", args);
                Assert.Equal(ActionState.Success, args.ActionState);
                var device = host.Get<IProjectService>().Project.Devices.Single();
                Assert.Equal("ATV71", device.DTMListItem.DTMDeviceTypeInfo.DTMProgID);
                Assert.Equal("Pump 1", device.ReadData("3004"));
            });
        }
    }
}
