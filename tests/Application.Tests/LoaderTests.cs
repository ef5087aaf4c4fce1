/*
 * Tests loader (.cfg) files and GDT packages, mostly against the started program. LoaderFile
 * builds a checksummed loader file, and Export writes the open project out and closes it. Most
 * tests run inside ProgramHost.Do and check the resulting project, the recorded messages or the
 * action state. Two tests call LoaderFileValidator directly without the program. Tests that meet a
 * modal window set host.Dialogs before the action or command runs, since the host's timer hands
 * each modal form to that callback.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using MelteRel.Application.Helpers;
using MelteRel.ApplicationBase.Common.Helpers;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Services;
using OEMFDTContainer.Runtime;
using Xunit;

namespace Application.Tests
{
    public class LoaderTests
    {
        /// <summary>
        /// Wraps one Device element in a Configuration document; the default content is a single
        /// Acceleration of 4.5, the value the import tests read back. A random temp name keeps
        /// files of different tests apart.
        /// </summary>
        static string LoaderFile(string deviceId, string content = "<Parameter name=\"Acceleration\" value=\"4.5\"/>")
        {
            string xml = "<Configuration xmlns=\"http://schemas.zallanex-electric.com/ML/configuration/1.0\"><Device DeviceID=\"" + deviceId
                + "\">" + content + "</Device></Configuration>";
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".cfg");
            // The file holds exactly the bytes GetDataWithCheckSum returns for the ASCII XML, so
            // the checksum matches only while the file stays untouched.
            File.WriteAllBytes(path, LoaderChecksumChecker.GetDataWithCheckSum(Encoding.ASCII.GetBytes(xml)));
            return path;
        }

        /// <summary>
        /// Exports through the action catalogue with the target path as argument, then closes the
        /// project without saving. The next import therefore starts with no project open.
        /// </summary>
        static string Export(ProgramHost host, string action)
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".cfg");
            host.WorkItem.Services.Get<MelteRel.Infrastructure.Interface.Services.IActionCatalogService>().Execute(action, host.WorkItem, null, file);
            // Last() throws when nothing was recorded, so a silent export also fails the test.
            Assert.Contains("exported", host.Messages.Last());
            host.CloseProject();
            return file;
        }

        [Fact]
        public void ExportedLoaderFileImportsAgainWithItsValues()
        {
            ProgramHost.Do(host =>
            {
                host.Execute(@"SoMoveLite:\ImportLoaderFileAction", new ActionEventArgs<string>(LoaderFile("10003")));
                // The ActionEventArgs is kept so the second import's ActionState can be checked.
                var args = new ActionEventArgs<string>(Export(host, @"SoMoveLite:\ExportLoaderFileAction"));
                host.Execute(@"SoMoveLite:\ImportLoaderFileAction", args);
                Assert.Equal(ActionState.Success, args.ActionState);
                // Single() also requires that the imported project holds exactly one device.
                Assert.Equal("4.5", ConversionTests.Value(host.Get<IProjectService>().Project.Devices.Single(), "Acceleration"));
            });
        }

        [Fact]
        public void ImportLoaderFileCommandImportsTheLoaderFileChosenUnderItsEntry()
        {
            string file = LoaderFile("10003");
            ProgramHost.Do(host =>
            {
                // Handles the open dialog as a user would: first pick the filter entry, then give
                // the file.
                host.Dialogs = dialog =>
                {
                    // The filter's second entry (MDT files), then the loader file.
                    ProgramHost.All(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDownList).SelectedIndex = 1;
                    // OpenFile returns None, so the timer leaves DialogResult alone; the Open
                    // click closes the dialog.
                    return ProgramHost.OpenFile(dialog, file);
                };
                // Runs the menu command, which opens its own file dialog, instead of passing the
                // path to the action.
                host.WorkItem.Commands["SoMove::File::Loader::ImportLoaderFile"].Execute();
                Assert.Equal("4.5", ConversionTests.Value(host.Get<IProjectService>().Project.Devices.Single(), "Acceleration"));
            });
        }

        [Fact]
        public void ExportedGdtPackageImportsAgainAndConverts()
        {
            ProgramHost.Do(host =>
            {
                var projects = host.Get<IProjectService>();
                var drive = host.Get<ICatalogService>().GetDeviceTypes(DTMType.Device).First(t => t.Name == "ATV9xx");
                // A fresh random directory per run; CreateProject returns false when the project
                // can't be made.
                Assert.True(projects.CreateProject(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "Project.psx"), drive));
                ((MelteRel.ApplicationBase.Interface.ProjectManagement.IDeviceBase)projects.ActiveNode).WriteData("3002", "12.5", MelteRel.ApplicationBase.Interface.Data.FdtDataType.@float, "NumberData");
                string file = Export(host, @"SoMoveLite:\ExportGraphicDisplayTerminalFileAction");
                var args = new ActionEventArgs<string>(file);
                host.Execute(@"SoMoveLite:\ImportGraphicDisplayTerminalFileAction", args);
                Assert.Equal(ActionState.Success, args.ActionState);
                // The reimported project must keep the drive's DTM, checked by its ProgID.
                Assert.Equal("ATV9xx", projects.Project.Devices.Single().DTMListItem.DTMDeviceTypeInfo.DTMProgID);
                Assert.Equal("12.5", ConversionTests.Value(projects.Project.Devices.Single(), "Acceleration"));
                // Closed before the same file is converted, which is expected to give 10.0 rather
                // than the 12.5 written above.
                host.CloseProject();
                // 006 reads the same package as a PS2 file of the process drives: a project with the DTM's defaults.
                Assert.Equal("10.0", ConversionTests.Value(ConversionTests.Converted(host, file, "ATV9xx"), "Acceleration"));
            });
        }

        [Fact]
        public void LoaderFileNamesItsDeviceFamily()
        {
            string name, id;
            bool validated;
            // For an untouched file both the return value and the validated flag must be true.
            // DeviceID 10004 is expected to name the family ATV31 and the id 65540.
            Assert.True(LoaderFileValidator.Validate(LoaderFile("10004"), out name, out id, out validated));
            Assert.True(validated);
            Assert.Equal(new[] { "ATV31", "65540" }, new[] { name, id });
        }

        [Fact]
        public void ChangedLoaderFileIsRefused()
        {
            string file = LoaderFile("10004");
            // Editing the text changes the bytes without renewing the checksum, so the validator
            // must refuse the file.
            File.WriteAllText(file, File.ReadAllText(file).Replace("4.5", "9.5"));
            string name, id;
            bool validated;
            // Both the return value and the validated flag must come back false.
            Assert.False(LoaderFileValidator.Validate(file, out name, out id, out validated));
            Assert.False(validated);
        }

        [Fact]
        public void LoaderFileOfDeviceNotInstalledIsNotImported()
        {
            string file = LoaderFile("10004");
            ProgramHost.Do(host =>
            {
                var args = new ActionEventArgs<string>(file);
                // ATV31 (per the test above) is expected to be refused with a "does not support"
                // message. Single() also requires that it is the only message and that no project
                // was left open.
                host.Execute(@"SoMoveLite:\ImportLoaderFileAction", args);
                Assert.Contains("does not support", host.Messages.Single());
                Assert.Null(host.Get<IProjectService>().Project);
            });
        }

        [Fact]
        public void LoaderFileWithUnreadableCompatibilityDataIsNotImported()
        {
            // The compatibility element replaces the default Acceleration content, so the file
            // carries nothing else for the import.
            string file = LoaderFile("10003", "<DeviceCompatibilityData>0102</DeviceCompatibilityData>");
            ProgramHost.Do(host =>
            {
                host.Execute(@"SoMoveLite:\ImportLoaderFileAction", new ActionEventArgs<string>(file));
                // Exactly this one message is expected, and the failed import leaves no project
                // behind.
                Assert.Equal("MDT file import failed", host.Messages.Single());
                Assert.Null(host.Get<IProjectService>().Project);
            });
        }
    
        [Fact]
        public void ImportExportDialogPreviewsTheChosenFile()
        {
            string file = LoaderFile("10004");
            ProgramHost.Do(host =>
            {
                MelteRel.Application.Views.FileDialogPreview shown = null;
                host.Dialogs = form =>
                {
                    // shown stays null if no FileDialogPreview appears, and the asserts below
                    // would then throw.
                    shown = form as MelteRel.Application.Views.FileDialogPreview;
                    // FileName is set before the dialog is cancelled, so DeviceName and ValidFile
                    // below come from this file.
                    if (shown != null && shown.FileName != file) shown.FileName = file;
                    return System.Windows.Forms.DialogResult.Cancel;
                };
                // With no file argument, the action opens the import/export dialog.
                host.Execute(@"SoMoveLite:\ImportExportLoaderFileAction", null);
                Assert.Equal("ATV31", shown.DeviceName);
                Assert.True(shown.ValidFile);
            });
        }
    }
}
