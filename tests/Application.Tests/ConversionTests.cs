using System.IO;
using System.Linq;
using System.Text;
using MelteRel.ApplicationBase.Common.Helpers;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Services;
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
