using System.IO;
using System.Linq;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Interface.Services;
using Microsoft.Practices.CompositeUI.Commands;
using OEMFDTContainer.Runtime;
using Xunit;

namespace Application.Tests
{
    /// <summary>The File menu's project commands, clicked in the started program.</summary>
    public class ProjectMenuTests
    {
        static string NewProjectFile(ProgramHost host)
        {
            var drive = host.Get<ICatalogService>().GetDeviceTypes(DTMType.Device).First(t => t.Name == "Compact Drive");
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Assert.True(host.Get<IProjectService>().CreateProject(Path.Combine(dir, "work", "Project.psx"), drive));
            // The save path differs from the creation path in both directory and name, and
            // contains a space.
            return Path.Combine(dir, "Line 1.psx");
        }

        static void Reopen(ProgramHost host, string file)
        {
            // SaveProject must succeed before the project is closed and reopened from that file.
            Assert.True(host.Get<IProjectService>().SaveProject(file, null));
            host.CloseProject();
            host.Execute(@"SoMoveLite:\OpenProjectLightModeAction", file);
        }

        [Fact]
        public void OpenedProjectEnablesProjectProperties()
        {
            ProgramHost.Do(host =>
            {
                Reopen(host, NewProjectFile(host));
                Assert.Equal(CommandStatus.Enabled, host.WorkItem.Commands["SoMove::File::ProjectProperties"].Status);
            });
        }

        [Fact]
        public void NewProjectWizardCreatesTheChosenDevicesProject()
        {
            ProgramHost.Do(host =>
            {
                bool clicked = false;
                host.Dialogs = form =>
                {
                    // Only the first modal window gets its accept button clicked. Returning None
                    // leaves the form's result to that click.
                    if (!clicked) form.AcceptButton.PerformClick();
                    clicked = true;
                    return DialogResult.None;
                };
                host.WorkItem.Commands["SoMove::File::NewProject"].Execute();
                Assert.NotNull(host.Get<IProjectService>().Project);
            });
        }

        [Fact]
        public void EmbeddedAttachmentSurvivesSaveAndReopen()
        {
            string note = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".txt");
            File.WriteAllText(note, "wiring");
            ProgramHost.Do(host =>
            {
                string file = NewProjectFile(host);
                // The file dialog opened by the command is answered with the note's path.
                host.Dialogs = dialog => ProgramHost.OpenFile(dialog, note);
                host.WorkItem.Commands["AttachEmbeddedFile"].Execute();
                var projects = host.Get<IProjectService>();
                // Attaching a file must mark the project as changed.
                Assert.True(projects.IsDirty);

                Reopen(host, file);
                // After reopening, the attachment's stored copy must still hold the note's text.
                Assert.Equal("wiring", File.ReadAllText(projects.Project.Attachments.Single().Path));
                // The AttachmentList site must show exactly one menu item, named after the
                // attached file.
                Assert.Equal(Path.GetFileName(note), host.WorkItem.UIExtensionSites["AttachmentList"].OfType<ToolStripMenuItem>().Single().Text);
            });
        }
    }
}
