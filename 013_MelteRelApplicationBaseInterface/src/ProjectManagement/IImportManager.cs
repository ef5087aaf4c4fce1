using System.Linq;
using OEMFDTContainer.Runtime;

namespace MelteRel.ApplicationBase.Interface.ProjectManagement
{
    /// <summary>
    /// Defines behaviour to import a project from an xml source.
    /// </summary>
    public interface IImportManager
    {
        /// <summary>
        /// Imports a xml source to a node.
        /// </summary>
        /// <param name="node">Node to which xml source is imported.</param>
        /// <param name="channelId">Id of channel to which node is bound.</param>
        /// <param name="onlyTopology">True: if only topology has to be imported
        /// False: if complete element to be imported.</param>
        /// <param name="xml">XML data to be imported.</param>
        void Import(IProjectNode node, string channelId, bool onlyTopology, string xml);

        /// <summary>
        /// Imports a portfree objec to a node.
        /// </summary>
        /// <param name="data">Dtm Data to be imported</param>
        /// <param name="node">Node to which xml source is imported.</param>
        /// <param name="channelId">Id of channel to which node is bound.</param>
        /// <returns>Node to which port free object was imported.</returns>
        IProjectNode Import(DTMImportExportData data, IProjectNode node, string channelId, bool validate);

        /// <summary>
        /// Cancels an ongoing process.
        /// </summary>
        void Cancel();
    }
}
