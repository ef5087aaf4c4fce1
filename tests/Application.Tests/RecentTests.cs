/*
 * Exercises reopening a saved project from the recent-projects menu and opening one through the
 * drag-and-drop action, each inside a ProgramHost session. SavedProject sets up the shared
 * starting point. It creates a project in a fresh temporary folder, saves it under a second name,
 * clears the dirty flag and closes it, so each test begins with no project open and a known file
 * on disk. The drop test reads the result afterwards through ProgramHost.Peek, retrying until a
 * project name appears.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Interface.Services;
using OEMFDTContainer.Runtime;
using Xunit;

namespace Application.Tests
{
    public class RecentTests
    {
        /// <summary>
        /// Returns the path of a project that has been saved and then closed; every call uses its
        /// own random temp folder, so calls never share files.
        /// </summary>
        static string SavedProject(ProgramHost host)
        {
            var projects = host.Get<IProjectService>();
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // First throws InvalidOperationException if the catalog holds no device type with this
            // name, failing the test at this point.
            var drive = host.Get<ICatalogService>().GetDeviceTypes(DTMType.Device).First(t => t.Name == "Compact Drive");
            Assert.True(projects.CreateProject(Path.Combine(dir, "work", "Project.psx"), drive));
            string file = Path.Combine(dir, "Line 1.psx");
            Assert.True(projects.SaveProject(file, null));
            // Clearing the flag before closing means the close action sees no unsaved changes.
            projects.IsDirty = false;
            host.Execute(@"SoMove:\Common\CloseProjectAction", null);
            return file;
        }

        [Fact]
        public void OpenedProjectIsReopenedFromTheRecentList()
        {
            ProgramHost.Do(host =>
            {
                string file = SavedProject(host);
                host.Execute(@"SoMoveLite:\OpenProjectLightModeAction", file);
                var projects = host.Get<IProjectService>();
                Assert.Equal(file, projects.Project.Name);
                host.CloseProject();
                // Menu items carry the project path in Tag; file.Equals(i.Tag) gives false for
                // items whose Tag is null or not that string, and does not throw.
                ToolStripMenuItem recent = host.WorkItem.UIExtensionSites["RecentProjects"].OfType<ToolStripMenuItem>().First(i => file.Equals(i.Tag));
                recent.PerformClick();
                Assert.Equal(file, projects.Project.Name);
            });
        }

        [Fact]
        public void DroppedProjectFileIsOpened()
        {
            string file = null;
            ProgramHost.Do(host =>
            {
                file = SavedProject(host);
                host.Execute(@"SoMove:\Common\DragDropAction", file);
            });
            // The drop is handed on through the program's events: poll on the UI thread until it has opened.
            string opened = null;
            // 50 tries of 100 ms give the open about 5 seconds; the loop stops as soon as a name
            // is read.
            for (int i = 0; i < 50 && opened == null; i++)
            {
                System.Threading.Thread.Sleep(100);
                // Project?.Name yields null while no project is open, which keeps the loop going.
                opened = ProgramHost.Peek(host => host.Get<IProjectService>().Project?.Name);
            }
            Assert.Equal(file, opened);
        }
    }
}
