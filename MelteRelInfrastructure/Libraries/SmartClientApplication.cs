// This program's own infrastructure layer: the application base of the launcher.
using System.Windows.Forms;
using MelteRel.Infrastructure.Interface.Services;
using MelteRel.Infrastructure.Libraries.Services;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.WinForms;

namespace MelteRel.Infrastructure.Libraries
{
    /// <summary>
    /// A shell application whose root work item offers, besides the block's own services, the
    /// action catalog and the UI element creation service.
    /// </summary>
    public class SmartClientApplication<TWorkItem, TShell> : FormShellApplication<TWorkItem, TShell>
        where TWorkItem : WorkItem, new()
        where TShell : Form
    {
        protected override void AddServices()
        {
            base.AddServices();
            RootWorkItem.Services.AddNew<ActionCatalogService, IActionCatalogService>();
            RootWorkItem.Services.AddNew<UIElementCreationService, IUIElementCreationService>();
        }
    }
}
