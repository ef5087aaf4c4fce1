// Stand-in for the maker's ZallanexElectric.Cet.Cet1.Core library: the service that starts the
// FDT container (the OEMFDTContainer.Runtime stand-in's RuntimeFrame) and says where the FDT XML
// schemas are kept for the tool.
using System.IO;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using OEMFDTContainer.Runtime;
using ZallanexElectric.Cet.LookAndFeel;

namespace ZallanexElectric.Cet.Cet1.Core
{
    public interface IfdtContainerService
    {
        /// <summary>Starts the container on a DTM catalogue file (null: the container's own catalogue).</summary>
        void InitializeRuntimeFrame(string catalogFile);

        /// <summary>The running container (started on its own catalogue if not started yet).</summary>
        RuntimeFrame FdtContainer { get; }

        /// <summary>The folder of the FDT XML schemas: "FDT XML Schemas" in the tool's data folder.</summary>
        string FdtSchemaPath { get; }
    }

    public class FdtContainerService : IfdtContainerService
    {
        public const string SchemaFolderName = "FDT XML Schemas";

        private RuntimeFrame frame;

        [ServiceDependency]
        public WorkItem WorkItem { get; set; }

        public void InitializeRuntimeFrame(string catalogFile)
        {
            if (frame == null)
            {
                frame = catalogFile == null ? new RuntimeFrame() : new RuntimeFrame(catalogFile);
            }
        }

        public RuntimeFrame FdtContainer
        {
            get
            {
                InitializeRuntimeFrame(null);
                return frame;
            }
        }

        public string FdtSchemaPath
        {
            get
            {
                IToolIdentity identity = WorkItem == null ? null : WorkItem.Services.Get<IToolIdentity>();
                string dataPath = identity == null || string.IsNullOrEmpty(identity.ToolDataPath) ? Application.LocalUserAppDataPath : identity.ToolDataPath;
                return Path.Combine(dataPath, SchemaFolderName);
            }
        }
    }
}
