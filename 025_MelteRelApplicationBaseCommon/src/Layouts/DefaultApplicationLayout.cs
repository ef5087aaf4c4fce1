using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.WinForms;

namespace MelteRel.ApplicationBase.Common.Layouts
{
    /// <summary>
    /// The main window's layout, shown by ApplicationController in the shell workspace. It holds
    /// the workspaces the device views open in: "LayoutWorkspace" (the DTM windows, on top when
    /// shown) and, beneath them, the tabs of "DeviceWorkSpace" (the device function views). The
    /// root work item registers both by name when the layout is added to its smart parts.
    /// </summary>
    [SmartPart]
    public class DefaultApplicationLayout : UserControl
    {
        public DefaultApplicationLayout()
        {
            Dock = DockStyle.Fill;
            DeckWorkspace layoutWorkspace = new DeckWorkspace { Name = "LayoutWorkspace", Dock = DockStyle.Fill };
            layoutWorkspace.Controls.Add(new TabWorkspace { Name = "DeviceWorkSpace", Dock = DockStyle.Fill });
            Controls.Add(layoutWorkspace);
        }
    }
}
