// This program's own infrastructure layer: an insertion point in a menu or tool strip.
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.UIElements;

namespace MelteRel.Infrastructure.Libraries.UI
{
    /// <summary>
    /// Puts the items of a UI extension site right after a separator already placed in a menu or
    /// tool strip, in the order they are added; each is moved out of the tool strip it was in.
    /// </summary>
    public class AfterSeparatorUIAdapter : UIElementAdapter<ToolStripItem>
    {
        readonly ToolStripItem separator;
        readonly List<ToolStripItem> added = new List<ToolStripItem>();

        /// <param name="separatorHidden">Passed as true when the marker separator is hidden.</param>
        public AfterSeparatorUIAdapter(ToolStripItem separator, bool separatorHidden)
        {
            this.separator = separator;
        }

        protected override ToolStripItem Add(ToolStripItem uiElement)
        {
            if (uiElement.Owner != null) uiElement.Owner.Items.Remove(uiElement);
            ToolStripItemCollection items = separator.Owner.Items;
            ToolStripItem last = added.Count == 0 ? separator : added[added.Count - 1];
            items.Insert(items.IndexOf(last) + 1, uiElement);
            added.Add(uiElement);
            return uiElement;
        }

        protected override void Remove(ToolStripItem uiElement)
        {
            added.Remove(uiElement);
            if (uiElement.Owner != null) uiElement.Owner.Items.Remove(uiElement);
        }
    }
}
