// This program's own infrastructure layer: text, tool tip and image of a command.
using System.Drawing;

namespace MelteRel.Infrastructure.Interface.UIElements
{
    /// <summary>Text and tool tip start empty, the image null.</summary>
    public class CommandItemInfo
    {
        public string Text { get; set; } = string.Empty;
        public string ToolTipText { get; set; } = string.Empty;
        public Image Image { get; set; }
    }
}
