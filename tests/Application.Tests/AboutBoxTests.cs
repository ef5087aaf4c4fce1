using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZallanexElectric.Cet.LookAndFeel;
using ZallanexStyleCET;

namespace Application.Tests
{
    public class AboutBoxTests
    {
        [Fact]
        public void VersionTabListsFdtCommunicationModulesAndDevices()
        {
            ProgramHost.Do(host =>
            {
                host.Execute(@"SoMoveLite:\AddVersionInfoAction", null);
                var about = (AboutBox)((LookAndFeelService)host.Get<ILookAndFeel>()).WorkItem.Items["AboutBox"];
                TabPage version = about.tabControlAboutBox.TabPages.Cast<TabPage>().Single(t => t.Text == "Version Information");
                string shown = string.Join("|", ProgramHost.All(version).Select(c => c.Text));
                Assert.Contains("Modbus Serial Communication DTM", shown);
                Assert.Contains("Compact Drive", shown);
            });
        }
    }
}
