using System;
using OEMFDTContainer.Runtime;

namespace MelteRel.ApplicationBase.Interface.ProjectManagement
{
    /// <summary>
    /// Defines behaviour to export a project to an xml source.
    /// </summary>
    public interface IExportManager
    {
        /// <summary>
        /// Exports a node (which includes node and its device type itself).
        /// </summary>
        /// <param name="node">Node to be exported to xml.</param>
        /// <param name="onlyTopology">True if only topology has to be exported, False otherwise.</param>
        /// <returns>XML document which contain export data.</returns>
        string Export(IProjectNode node, bool onlyTopology);
        /// <summary>
        /// Exports a node (which includes node and its device type itself).
        /// </summary>
        /// <param name="node">Node to be exported.</param>
        /// <returns>Port Free Object</returns>
        DTMImportExportData Export(IProjectNode node);

        /// <summary>
        /// Cancels an ongoing process.
        /// </summary>
        void Cancel();
    }
}
