/*
 * Tests PS2 conversion. DecoderHelper must decode a .pcm file written in code to an ATV212
 * configuration. The conversion action must refuse a .31c file for a drive the program lacks:
 * every modal window is answered OK, and the action is then expected to end Failed with a "not
 * compatible" message and no project.
 */
using System.IO;
using MelteRel.Application.Helpers;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Services;
using Xunit;

namespace Application.Tests
{
    public class Ps2ConversionTests
    {
        static string PcSoftFile()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".pcm");
            // The decoder is expected to report ATV212 for this content.
            File.WriteAllText(path, "ACC 3<0>");
            return path;
        }

        [Fact]
        public void Ps2FileIsDecodedByTheDecoderDecodersXmlNames()
        {
            var helper = new DecoderHelper();
            Assert.True(helper.LoadDecoder());
            string deviceType, configuration, message;
            Assert.True(helper.GetDeviceInfo(PcSoftFile(), ".pcm", out deviceType, out configuration, out message));
            Assert.Equal("ATV212", deviceType);
            Assert.Contains("<ATV212>", configuration);
        }

        [Fact]
        public void Ps2FileOfDeviceNotInstalledGivesNoProject()
        {
            // A .31c file holding one CODE=VALUE line.
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".31c");
            File.WriteAllText(file, "ACC=3.0");
            ProgramHost.Do(host =>
            {
                host.Dialogs = form => System.Windows.Forms.DialogResult.OK;
                var args = new ActionEventArgs<string>(file);
                host.Execute(@"SoMove:\Common\PS2ConversionAction", args);
                Assert.Contains("PS2ConversionWarning", host.Windows);
                // The messages are joined so the text may appear in any of them.
                Assert.Contains("not compatible", string.Join("|", host.Messages));
                Assert.Equal(ActionState.Failed, args.ActionState);
                Assert.Null(host.Get<IProjectService>().Project);
            });
        }
    }
}
