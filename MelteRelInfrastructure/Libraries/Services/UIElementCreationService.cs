// This program's own infrastructure layer: makes tool bars, menu items and tool bar buttons.
using System;
using System.Drawing;
using System.Windows.Forms;
using MelteRel.Infrastructure.Interface.Services;

namespace MelteRel.Infrastructure.Libraries.Services
{
    /// <summary>
    /// Builds WinForms tool strip items that also carry the program's IMenuItem or IToolBarItem
    /// interfaces, so a caller asking by interface type gets a control that can go straight into a
    /// menu or tool strip.
    /// </summary>
    public class UIElementCreationService : IUIElementCreationService
    {
        public ToolStrip CreateToolBar()
        {
            return new ToolStrip();
        }

        /// <summary>Tool bar buttons with an image show only the image.</summary>
        public T CreateVisualCommand<T>(string text, Image image, string toolTipText, Keys shortcut)
        {
            ToolStripItem item;
            // T must be exactly IMenuItem or IToolBarItem, because the test is type equality. A
            // derived interface or a concrete class goes to the throw below.
            if (typeof(T) == typeof(IMenuItem))
            {
                item = new MenuItem { ShortcutKeys = shortcut };
            }
            else if (typeof(T) == typeof(IToolBarItem))
            {
                // A button with no image shows its text, so it is never blank. One with an image
                // shows only the image.
                item = new ToolBarItem { DisplayStyle = image == null ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.Image };
            }
            else
            {
                throw new NotSupportedException("No visual command of type " + typeof(T).FullName);
            }

            item.Text = text;
            item.Image = image;
            item.ToolTipText = toolTipText;
            // The cast goes through object so that the generic cast compiles. It succeeds because
            // each item class implements the interface T names.
            return (T)(object)item;
        }

        sealed class MenuItem : ToolStripMenuItem, IMenuItem { }

        sealed class ToolBarItem : ToolStripButton, IToolBarItem { }
    }
}
