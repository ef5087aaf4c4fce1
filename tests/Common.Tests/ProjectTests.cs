/*
 * Drives the project menu jobs end to end through the ShellApp harness, running actions by id on
 * the program's UI thread. A test answers a dialog by calling OnDialog or AnswerFileDialog through
 * ShellApp.Do before the Execute that shows the dialog, because the handler only looks for forms
 * that open after it is set up. The program instance and its project service are shared by all
 * tests, so each test makes its own project with NewProject and writes to fresh folders from
 * TempFile. Message boxes are answered by ShellApp.Boxes, whose Shown list and Next queue let a
 * test read what appeared and pick the answers.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Common.Helpers;
using MelteRel.ApplicationBase.Interface.Helpers;
using MelteRel.ApplicationBase.Interface.Services;
using Xunit;

namespace Common.Tests
{
    /// <summary>The jobs of the File and Tools menus, run through the program's action catalog.</summary>
    public class ProjectTests
    {
        /// <summary>
        /// Each read goes through ShellApp.Root, which boots the program if needed, and fetches the
        /// project service again.
        /// </summary>
        static IProjectService Projects { get { return ShellApp.Root.Services.Get<IProjectService>(); } }

        /// <summary>
        /// Makes a new random folder on disk for every call, so a file of the given name can be
        /// written there without meeting one from another test or run.
        /// </summary>
        static string TempFile(string name)
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }

        /// <summary>New project: the wizard lists the catalogue's devices; Create makes the project.</summary>
        static void NewProject()
        {
            // The handler is set up on the UI thread so its WinForms timer ticks there. It clicks
            // the wizard's accept button once the wizard opens during the create action.
            ShellApp.Do(() => ShellApp.OnDialog(wizard => wizard.AcceptButton.PerformClick()));
            ShellApp.Execute("SoMove:\\Common\\CreateProjectAction");
            Assert.NotNull(Projects.Project);
        }

        [Fact]
        public void CreateSaveAsCloseOpen()
        {
            string file = TempFile("drive.psx");
            NewProject();
            // The target path goes in as the action's args, so no file dialog is involved.
            ShellApp.Execute("SoMove:\\Common\\SaveAsProjectAction", file);
            Assert.True(File.Exists(file));
            Assert.Equal(file, Projects.Project.Name);
            // After Save As the project is the new file: the next Save writes there.
            ShellApp.Do(() => Projects.Project.Comments = "pump 2");
            // No path is given, so this writes to the file chosen by Save As; the reopen below
            // checks that the comment reached it.
            ShellApp.Execute("SoMove:\\Common\\SaveProjectAction");

            ShellApp.Execute("SoMove:\\Common\\CloseProjectAction");
            Assert.Null(Projects.Project);

            ShellApp.Execute("SoMove:\\Common\\OpenProjectAction", file);
            Assert.Equal(file, Projects.Project.Name);
            Assert.Equal("pump 2", Projects.Project.Comments);
        }

        [Fact]
        public void OpenAfterReopeningTheOpenProjectAsksForTheFile()
        {
            string other = TempFile("other.psx"), current = TempFile("current.psx");
            NewProject();
            ShellApp.Execute("SoMove:\\Common\\SaveAsProjectAction", other);
            NewProject();
            ShellApp.Execute("SoMove:\\Common\\SaveAsProjectAction", current);
            ShellApp.Execute("SoMove:\\Common\\OpenProjectAction", current); // already open: nothing to do
            // This answer is set up only after the no-op Open, so the pathless Open below is the
            // one whose file dialog receives it.
            ShellApp.Do(() => ShellApp.AnswerFileDialog(other));
            ShellApp.Execute("SoMove:\\Common\\OpenProjectAction"); // no path, as the start page's Open
            Assert.Equal(other, Projects.Project.Name);
        }

        [Fact]
        public void SaveAsWhereNoFileCanBeWrittenIsRefused()
        {
            string target = TempFile("drive.psx");
            // A directory at the target path makes writing the file fail.
            Directory.CreateDirectory(target); // a folder stands where the file should go
            NewProject();
            // Clears messages from earlier steps and tests so Single below sees only the one
            // raised by this Save As.
            ShellApp.Boxes.Shown.Clear();
            ShellApp.Execute("SoMove:\\Common\\SaveAsProjectAction", target);
            // The project stays new, meaning the failed Save As did not tie it to the target path.
            Assert.True(Projects.IsNew);
            // Single fails the test unless exactly one message box was shown.
            Assert.Contains("permission", ShellApp.Boxes.Shown.Single());
        }

        [Fact]
        public void CloseWithUnsavedChangesCanBeCancelled()
        {
            NewProject();
            // The action gets this CancelEventArgs as args and reports a cancelled close by
            // setting Cancel on it.
            var close = new System.ComponentModel.CancelEventArgs();
            ShellApp.Do(() => Projects.IsDirty = true);
            // The queued Cancel answers the message box the dirty close raises; with nothing
            // queued, Answers would reply No to a Yes/No question.
            ShellApp.Boxes.Next.Enqueue(DialogResult.Cancel);
            ShellApp.Execute("SoMove:\\Common\\CloseProjectAction", close);
            Assert.True(close.Cancel);
            Assert.NotNull(Projects.Project);
        }

        [Fact]
        public void AttachmentStoredAndOpened()
        {
            string note = TempFile("note.txt");
            File.WriteAllText(note, "wiring");
            NewProject();
            // The properties dialog opens first. Inside its handler the file dialog answer is set
            // up before Attach is clicked, so that answer's snapshot already holds the properties
            // form and catches only the file dialog that Attach opens.
            ShellApp.Do(() => ShellApp.OnDialog(properties =>
            {
                ShellApp.AnswerFileDialog(note);
                ShellApp.All(properties).OfType<Button>().First(b => b.Text == "Attach file...").PerformClick();
                properties.AcceptButton.PerformClick();
            }));
            ShellApp.Execute("SoMove:\\Common\\ManageAttachmentAction");
            Assert.Equal("note.txt", Projects.Project.Attachments.Single().Name);

            // Clicking the attachment's menu item opens it, which places a copy under the project
            // temp path.
            ShellApp.Do(() => ShellApp.Root.UIExtensionSites["AttachmentList"].OfType<ToolStripMenuItem>().Single().PerformClick());
            // Searches all subfolders of the temp path; Last throws if no copy of note.txt was
            // written.
            string opened = Directory.GetFiles(FileHelper.ProjectTempPath, "note.txt", SearchOption.AllDirectories).Last();
            Assert.Equal("wiring", File.ReadAllText(opened));
        }

        [Fact]
        public void ProtectionDialogClosedByItsWindowChangesNothing()
        {
            NewProject();
            // The protection handler is nested in the properties handler, so its snapshot contains
            // the properties form and it answers only the dialog that btnModifyPassword opens.
            ShellApp.Do(() => ShellApp.OnDialog(properties =>
            {
                ShellApp.OnDialog(protection =>
                {
                    ShellApp.All(protection).OfType<RadioButton>().Single(r => r.Name == "rdReadWrite").Checked = true;
                    // Read-write is chosen but the form is closed directly instead of by a button,
                    // so the choice must not be kept.
                    protection.Close();
                });
                ShellApp.All(properties).OfType<Button>().Single(b => b.Name == "btnModifyPassword").PerformClick();
                properties.AcceptButton.PerformClick();
            }));
            ShellApp.Execute("SoMove:\\Common\\DisplayProjectPropertiesAction", 1);
            Assert.Equal(ProtectionType.None, Projects.Project.ProtectionType);
        }

        [Fact]
        public void ExportToText()
        {
            // The save dialog offers CSV first: a .csv name chosen there is written as is.
            string file = TempFile("drive.csv");
            NewProject();
            ShellApp.Do(() => ShellApp.AnswerFileDialog(file));
            ShellApp.Execute("SoMove:\\Common\\ExportToTextFileAction");
            // The exported text must contain the project's file name as well as a parameter label.
            Assert.Contains(Path.GetFileName(Projects.Project.Name), File.ReadAllText(file));
            Assert.Contains("Nominal motor power", File.ReadAllText(file));
        }

        [Fact]
        public void ExportToPdfGivesPdf()
        {
            string file = TempFile("drive.pdf");
            NewProject();
            ShellApp.Do(() => ShellApp.AnswerFileDialog(file));
            ShellApp.Execute("SoMove:\\Common\\ExportToPdfAction");
            // A PDF file starts with the characters %PDF, so reading the first four is enough to
            // tell the format.
            Assert.Equal("%PDF", new string(File.ReadAllText(file).Take(4).ToArray()));
        }

        [Fact]
        public void PrintPreviewLaysOutPages()
        {
            int pages = 0;
            NewProject();
            ShellApp.Do(() => ShellApp.OnDialog(preview =>
            {
                // The preview's Document is cast to PrintDocumentEx to read its page count, which
                // is captured before the preview is closed.
                pages = ((PrintDocumentEx)((PrintPreviewDialog)preview).Document).TotalPage;
                preview.Close();
            }));
            ShellApp.Execute("SoMove:\\Common\\PrintPreviewAction");
            Assert.True(pages > 0);
            // The documentation style sheet lays the parameters out as a table: code, name, value, default.
            string html = null;
            ShellApp.Do(() => html = ShellApp.Root.Services.Get<IPrintManagementService>().HtmlData);
            // The regex removes whitespace between tags, so the row matches however the HTML is
            // indented.
            Assert.Contains("<tr><td>ACC</td><td>Acceleration</td><td>3.0</td><td>3.0</td></tr>", System.Text.RegularExpressions.Regex.Replace(html, @">\s+<", "><"));
        }

        [Fact]
        public void ExternalToolsListKept()
        {
            // The dialog keeps at most 5 tools in the user's data folder: earlier runs' tools would fill it.
            File.Delete(Path.Combine(Application.LocalUserAppDataPath, "ToolHostSettings.xml"));
            // A random name keeps this tool distinct from any other entry; the file is empty
            // because it is only listed, never run.
            string tool = TempFile(Path.GetRandomFileName() + ".exe");
            File.WriteAllText(tool, string.Empty);
            // First opening: the tool is added through the file dialog and accepted, which stores
            // the list.
            ShellApp.Do(() => ShellApp.OnDialog(tools =>
            {
                ShellApp.AnswerFileDialog(tool);
                ShellApp.All(tools).OfType<Button>().First(b => b.Text == "Add").PerformClick();
                tools.AcceptButton.PerformClick();
            }));
            ShellApp.Execute("SoMove:\\Common\\DisplayExternalToolsWindowAction");

            string[] listed = null;
            // Second opening: the list is read and the dialog cancelled, so the tool can only be
            // there if the first opening stored it.
            ShellApp.Do(() => ShellApp.OnDialog(tools =>
            {
                listed = ShellApp.All(tools).OfType<ListView>().Single().Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                tools.CancelButton.PerformClick();
            }));
            ShellApp.Execute("SoMove:\\Common\\DisplayExternalToolsWindowAction");
            // The list view shows each tool by its file name.
            Assert.Contains(Path.GetFileName(tool), listed);
        }
    }
}
