// This program's own infrastructure layer: makes the visual items of commands.
using System.Drawing;
using System.Windows.Forms;

namespace MelteRel.Infrastructure.Interface.Services
{
    public interface IUIElementCreationService
    {
        ToolStrip CreateToolBar();

        /// <summary>A menu item (T = IMenuItem) or tool bar button (T = IToolBarItem).</summary>
        T CreateVisualCommand<T>(string text, Image image, string toolTipText, Keys shortcut);
    }

    /// <summary>A menu item made by IUIElementCreationService (a ToolStripMenuItem).</summary>
    public interface IMenuItem { }

    /// <summary>A tool bar button made by IUIElementCreationService (a ToolStripButton).</summary>
    public interface IToolBarItem { }
}
