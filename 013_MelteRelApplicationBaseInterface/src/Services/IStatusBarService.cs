#region Using Directives
using System.Windows.Forms;
#endregion

namespace MelteRel.ApplicationBase.Interface.Services
{
    /// <summary>
    /// Defines the behavior of a status bar service.
    /// </summary>
    public interface IStatusBarService
    {
        /// <summary>
        /// Initializes an instance of status bar service.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Gets the status bar item with name as supplied.
        /// </summary>
        /// <param name="itemName">Name of the item to be searched.</param>
        /// <returns>Strip item with the queried name.</returns>
        ToolStripItem GetStatusItem( string itemName );
    }
}
