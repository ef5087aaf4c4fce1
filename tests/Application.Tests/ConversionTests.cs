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
    /// <summary>Files of the catalogue's TeSysT (PS2 extension .psd) and ATV71 (loader family 3) become projects.</summary>
    public class ConversionTests
    {
        [Fact]
        public void Ps2FileIsConvertedIntoProjectWithItsDevice()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".psd");
            File.WriteAllText(file, "<TeSysT Version=\"1\"><Param Id=\"5\" /></TeSysT>");
            ProgramHost.Do(host =>
            {
                host.Dialogs = form => System.Windows.Forms.DialogResult.OK;
                var args = new ActionEventArgs<string>(file);
                host.Execute(@"SoMove:\Common\PS2ConversionAction", args);
                Assert.Equal(ActionState.Success, args.ActionState);
                Assert.Equal("TeSysT", host.Get<IProjectService>().Project.Devices.Single().DTMListItem.DTMDeviceTypeInfo.DTMProgID);
            });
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
                    var controls = DeviceTests.All(form).ToArray();
                    if (form.GetType().Name == "DialogForm")
                    {   // the file dialog: the saved project
                        controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                        controls.OfType<Button>().First(b => b.Text.Replace("&", "") == "Open").PerformClick();
                    }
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
