using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using MelteRel.ApplicationBase.Interface.Exceptions;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.ApplicationBase.Module;
using MelteRel.StorageManager.Services;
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
        readonly string dir = Path.Combine(Path.GetTempPath(), "Projects.Tests", Guid.NewGuid().ToString("N"));

        public ProjectServiceTests()
        {
            Directory.CreateDirectory(dir);
            root.Services.Add<IToolIdentity>(new Identity());
            new ModuleLoaderService().Load(root, typeof(ProjectStorageService).Assembly, typeof(ApplicationModule).Assembly);
        }

        public void Dispose()
        {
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

        static XmlElement Acceleration(IDTMProxy dtm)
        {
            return (XmlElement)dtm.DTMParameters.FDTXmlDOMDocument.SelectSingleNode("//*[@name='Acceleration']//*[@string]");
        }

        [Fact]
        public void ProjectWithDeviceIsSavedClosedAndOpenedAgainWithItsData()
        {
            var projects = root.Services.Get<IProjectService>();
            var drive = root.Services.Get<ICatalogService>().GetDeviceTypes(DTMType.Device).First(t => t.Name == "Compact Drive");
            // Like the program: the new project lives in a work folder (dropped on close) until it is saved as a file.
            string file = Path.Combine(dir, "Line 1.psx");

            Assert.True(projects.CreateProject(Path.Combine(dir, "work", "Project.psx"), drive));
            using (IDTMProxy dtm = projects.ActiveNode.DTMListItem.OpenDTM())
            {
                XmlDocument doc = dtm.DTMParameters.FDTXmlDOMDocument;
                ((XmlElement)doc.SelectSingleNode("//*[@name='Acceleration']//*[@string]")).SetAttribute("string", "7.5");
                dtm.DTMParameters = new DTMParameterXml(doc.OuterXml);
            }
            Assert.True(projects.SaveProject(file, null));
            Assert.True(projects.CloseProject(true));
            Assert.Null(projects.Project);

            Assert.True(projects.OpenProject(file));
            var device = projects.Project.Devices.Single();
            Assert.Equal("ZxDrives.CompactDriveDTM.1", device.DTMListItem.DTMDeviceTypeInfo.DTMProgID);
            using (IDTMProxy dtm = device.DTMListItem.OpenDTM())
            {
                Assert.Equal("7.5", Acceleration(dtm).GetAttribute("string"));
            }
        }
    }
}
