/*
 * Starts the program's root work item with the storage and application modules loaded, then uses
 * its services as the program does. Tests create a project, save it, close it and reopen it,
 * refuse bad files, query the catalogue and build the Functions menu. Topics records every topic
 * ProjectService publishes, so the tests can check both the order of events and the data. Each
 * test gets its own temp folder, and Dispose closes any open project before deleting that folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using MelteRel.ApplicationBase.Interface.Exceptions;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.ApplicationBase.Module;
using MelteRel.ApplicationBase.Module.Commands;
using MelteRel.StorageManager.Services;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Services;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Xml;
using Xunit;
using ZallanexElectric.Cet.LookAndFeel;

namespace Projects.Tests
{
    /// <summary>The root work item with the modules 015 and 014 loaded in the catalog's order, as the program starts them.</summary>
    public sealed class ProjectServiceTests : IDisposable
    {
        readonly MelteRelRootWorkItem root = new MelteRelRootWorkItem();
        readonly Topics topics = new Topics();
        readonly string dir = Path.Combine(Path.GetTempPath(), "Projects.Tests", Guid.NewGuid().ToString("N"));

        public ProjectServiceTests()
        {
            // The identity service and Topics are added before the modules load, so both are in
            // place when ProjectService starts.
            Directory.CreateDirectory(dir);
            root.Services.Add<IToolIdentity>(new Identity());
            root.Items.Add(topics);
            new ModuleLoaderService().Load(root, typeof(ProjectStorageService).Assembly, typeof(ApplicationModule).Assembly);
        }

        public void Dispose()
        {
            // Closing first is needed because the reopened project locks its file, and
            // Directory.Delete would fail on a locked file.
            root.Services.Get<IProjectService>().CloseProject(true);
            Directory.Delete(dir, true);
        }

        /// <summary>What the launcher registers as IToolIdentity (its BrandLabelService); CreateProject stamps the project with it.</summary>
        sealed class Identity : IToolIdentity
        {
            public string ProgramName => "MelteRel";
            public string ProgramVersion => "1.0";
            public string Determinant => null;
            public Icon MainIcon => null;
            public string ToolDataPath => null;
            public string Copyright => null;
            public Image AboutBrandLogoImage => null;
            public Image SplashBrandLogoImage => null;
            public Color SplashBackground => Color.Empty;
            public Color TitleForegroundColor => Color.Empty;
            public Color TextForegroundColor => Color.Empty;
        }

        static XmlElement Acceleration(XmlDocument parameters)
        {
            // Finds the first element with a string attribute anywhere under the element named
            // Acceleration.
            return (XmlElement)parameters.SelectSingleNode("//*[@name='Acceleration']//*[@string]");
        }

        /// <summary>Listens, as the program's views do, to the topics ProjectService publishes.</summary>
        public sealed class Topics
        {
            /// <summary>
            /// Topic names in the order they arrive, repeats included.
            /// </summary>
            public readonly List<string> Seen = new List<string>();
            [EventSubscription("Project.ProjectCreated")] public void Created(object s, EventArgs e) { Seen.Add("Project.ProjectCreated"); }
            [EventSubscription("Devices.DeviceParametersChanged")] public void Changed(object s, EventArgs e) { Seen.Add("Devices.DeviceParametersChanged"); }
            [EventSubscription("Project.ProjectSaved")] public void Saved(object s, EventArgs e) { Seen.Add("Project.ProjectSaved"); }
            [EventSubscription("Project.ProjectClosed")] public void Closed(object s, EventArgs e) { Seen.Add("Project.ProjectClosed"); }
            [EventSubscription("Project.ProjectOpen")] public void Opened(object s, EventArgs e) { Seen.Add("Project.ProjectOpen"); }
        }

        [Fact]
        public void ProjectWithDeviceIsSavedClosedAndOpenedAgainWithItsData()
        {
            var projects = root.Services.Get<IProjectService>();
            var drive = root.Services.Get<ICatalogService>().GetDeviceTypes(DTMType.Device).First(t => t.Name == "Compact Drive");
            // Like the program: the new project lives in a work folder (dropped on close) until it is saved as a file.
            string file = Path.Combine(dir, "Line 1.psx");

            // The project starts in a work folder under dir, and SaveProject later writes the real
            // file.
            Assert.True(projects.CreateProject(Path.Combine(dir, "work", "Project.psx"), drive));
            var tcp = root.Services.Get<ICatalogService>().GetDeviceTypes(DTMType.Communication).First(t => t.Name == "Modbus TCP Communication DTM");
            projects.AddConnectionPoint(tcp).IsDefault = true;
            using (IDTMProxy dtm = projects.ActiveNode.DTMListItem.OpenDTM())
            {
                XmlDocument doc = dtm.DTMParameters.FDTXmlDOMDocument;
                Acceleration(doc).SetAttribute("string", "7.5");
                // The edited document is handed back by assigning a new DTMParameterXml built from
                // its XML.
                dtm.DTMParameters = new DTMParameterXml(doc.OuterXml);
            }
            string note = Path.Combine(dir, "work", "note.txt");
            File.WriteAllText(note, "commissioned");
            // The note is embedded, so after reopening it is read from the saved project rather
            // than from the work folder.
            projects.Project.Attachments.Add(new AttachmentInfo { Name = "note.txt", Path = note, AttachmentType = AttachmentType.Embedded });
            Assert.True(projects.IsDirty);
            Assert.True(projects.SaveProject(file, null));
            Assert.True(projects.CloseProject(true));
            Assert.Null(projects.Project);
            // The protection information is read straight from the closed file.
            Assert.Equal("1.0.0.0", root.Services.Get<IProjectStorageService>().GetProtectionInformation(file).ProjectFileVersion);

            Assert.True(projects.OpenProject(file));
            // While the project is open, its file cannot be opened for writing.
            Assert.ThrowsAny<IOException>(() => new FileStream(file, FileMode.Open, FileAccess.Write, FileShare.ReadWrite).Dispose());
            var device = projects.Project.Devices.Single();
            Assert.Equal("Modbus TCP Communication DTM", projects.Project.ConnectionPoints.Single().Name);
            Assert.Equal("ZxDrives.CompactDriveDTM.1", device.DTMListItem.DTMDeviceTypeInfo.DTMProgID);
            Assert.Equal("commissioned", File.ReadAllText(projects.Project.Attachments.Single(a => a.Name == "note.txt").Path));
            using (IDTMProxy dtm = device.DTMListItem.OpenDTM())
            {
                Assert.Equal("7.5", Acceleration(dtm.DTMParameters.FDTXmlDOMDocument).GetAttribute("string"));
            }
            // Distinct drops repeated topics, so the check covers which topics came and the order
            // in which each first appeared.
            Assert.Equal(new[] { "Project.ProjectCreated", "Devices.DeviceParametersChanged", "Project.ProjectSaved", "Project.ProjectClosed", "Project.ProjectOpen" },
                topics.Seen.Distinct());
        }

        [Fact]
        public void MissingOrCorruptFileIsRefused()
        {
            var projects = root.Services.Get<IProjectService>();
            string corrupt = Path.Combine(dir, "corrupt.psx");
            File.WriteAllText(corrupt, "not a project package");

            // A missing file gives ProjectFileFormatException rather than a file-not-found error.
            // A corrupt one gives some FormatException, and no project is left open.
            Assert.Throws<ProjectFileFormatException>(() => projects.OpenProject(Path.Combine(dir, "missing.psx")));
            Assert.ThrowsAny<FormatException>(() => projects.OpenProject(corrupt));
            Assert.Throws<ProjectFileFormatException>(() => root.Services.Get<IProjectStorageService>().GetProtectionInformation(corrupt));
            Assert.Null(projects.Project);
        }

        [Fact]
        public void CatalogueIsUpdatedAndQueried()
        {
            var catalogue = root.Services.Get<ICatalogService>();
            catalogue.Update();
            // Changed is false again right after Update.
            Assert.False(catalogue.Changed);
            var names = catalogue.QueryForDeviceType("Type = 'Communication'", "Name").Select(t => t.Name);
            // The filter picks communication types, and the "Name" sort fixes the order.
            Assert.Equal(new[] { "CANopen CommunicationDTM", "Modbus Serial Communication DTM", "Modbus TCP Communication DTM" }, names);
        }

        [Fact]
        public void FunctionsMenuIsBuiltFromTheDtmFunctions()
        {
            var projects = root.Services.Get<IProjectService>();
            var drive = root.Services.Get<ICatalogService>().GetDeviceTypes(DTMType.Device).First(t => t.Name == "Compact Drive");
            Assert.True(projects.CreateProject(Path.Combine(dir, "work", "Project.psx"), drive));
            using (IDTMProxy dtm = projects.ActiveNode.DTMListItem.OpenDTM())
            {
                // Builds the menu from the open DTM. Its item is "Functions", and the drop-down
                // lists the functions in the order shown.
                var menu = new DevicemenuBuilder("Device", "<Main/>", projects).GetMenuFromDTM(dtm);
                Assert.Equal("Functions", menu.Text);
                Assert.Equal(new[] { "OfflineParameterize", "Monitor", "Connect", "Disconnect", "DeepIdentify", "Identify information" },
                    menu.DropDownItems.Cast<System.Windows.Forms.ToolStripItem>().Select(i => i.Text));
            }
        }
    }
}
