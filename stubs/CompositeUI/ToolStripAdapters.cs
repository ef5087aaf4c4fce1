// Stand-in for the Composite UI Application Block, written from this repository's callers:
// the adapters that let UI extension sites add items to tool strips, menu strips and drop-downs.
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.UIElements;

namespace Microsoft.Practices.CompositeUI.WinForms
{
    /// <summary>Appends items to a ToolStripItemCollection, moving each out of the tool strip it was in
    /// (WinForms on Windows does that in Add; Mono leaves it in its old collection too).</summary>
    public class ToolStripItemCollectionUIAdapter : UIElementAdapter<ToolStripItem>
    {
        readonly ToolStripItemCollection collection;

        public ToolStripItemCollectionUIAdapter(ToolStripItemCollection collection) { this.collection = collection; }

        protected override ToolStripItem Add(ToolStripItem uiElement)
        {
            if (uiElement.Owner != null) uiElement.Owner.Items.Remove(uiElement);
            collection.Add(uiElement);
            return uiElement;
        }

        protected override void Remove(ToolStripItem uiElement) { collection.Remove(uiElement); }
    }

    /// <summary>Adapters for ToolStrip/MenuStrip (their Items), drop-down items (their DropDownItems)
    /// and ToolStripItemCollections.</summary>
    public class ToolStripUIAdapterFactory : IUIElementAdapterFactory
    {
        public bool Supports(object uiElement)
        {
            return uiElement is ToolStrip || uiElement is ToolStripDropDownItem || uiElement is ToolStripItemCollection;
        }

        public IUIElementAdapter GetAdapter(object uiElement)
        {
            if (uiElement is ToolStrip) return new ToolStripItemCollectionUIAdapter(((ToolStrip)uiElement).Items);
            if (uiElement is ToolStripDropDownItem) return new ToolStripItemCollectionUIAdapter(((ToolStripDropDownItem)uiElement).DropDownItems);
            return new ToolStripItemCollectionUIAdapter((ToolStripItemCollection)uiElement);
        }
    }
}
