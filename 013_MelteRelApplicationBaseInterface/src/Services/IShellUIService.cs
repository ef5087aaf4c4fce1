#region Using Directives
using System.Windows.Forms;
using ZallanexElectric.Cet.Shell;
#endregion

namespace MelteRel.ApplicationBase.Interface.Services
{
    /// <summary>
    /// Controls the main shell window: bar visibility, title and refresh.
    /// </summary>
    public interface IShellUIService
    {
        /// <summary>
        /// Gets the shell's handler
        /// </summary>
        /// <returns>The shell</returns>
        ShellForm GetShellHandle();

        /// <summary>
        /// Is this a modal form
        /// </summary>
        bool IsCurrentModalForm { get; }

        /// <summary>
        /// Whether the main status bar is visible
        /// </summary>
        bool MainStatusBarVisible { get; set; }

        /// <summary>
        /// Whether the menu bar is visible
        /// </summary>
        bool MainMenubarVisible { get; set; }

        /// <summary>
        /// Whether the main tool bar is visible
        /// </summary>
        bool MainToolbarVisible { get; set; }

        /// <summary>
        /// Whether the main extensions are visible
        /// </summary>
        bool MainExtensionBarsVisible { get; set; }

        /// <summary>
        /// Whether the tool bar is visible
        /// </summary>
        bool ToolBarVisible { get; set; }

        /// <summary>
        /// The main title of the container
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Redraws the main client area after its content changes.
        /// </summary>
        void RefreshMainClientArea();
    }
}
