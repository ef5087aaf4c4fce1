/*
 * Checks that starting the program through ProgramHost registers the StartPage smart part and the
 * ShowStartPage and IdentifyPhysicalDevice commands.
 */
using MelteRel.Application.Views;
using Xunit;

namespace Application.Tests
{
    public class StartPageTests
    {
        [Fact]
        public void ProgramStartShowsStartPageWithItsCommands()
        {
            ProgramHost.Do(host =>
            {
                Assert.IsType<StartPage>(host.WorkItem.SmartParts["StartPage"]);
                Assert.NotNull(host.WorkItem.Commands["ShowStartPage"]);
                Assert.NotNull(host.WorkItem.Commands["IdentifyPhysicalDevice"]);
            });
        }
    }
}
