/*
 * Shows the tool-hosting editor as a modal window. Once the window returns, the view is torn down
 * and the action that rebuilds the external tool buttons runs, so edits take effect. Each run
 * creates a new view under the name ToolHost and shows it with its own smart part info when it
 * provides one. Afterwards the view is closed if the workspace still holds it, removed from the
 * work item's smart parts and items, and the toolbar action runs even if showing the view failed.
 */
namespace MelteRel.ApplicationBase.Common.Actions
{
    using System;

    using MelteRel.ApplicationBase.Interface;
    using MelteRel.ApplicationBase.Interface.Actions;
    using MelteRel.Infrastructure.Interface;
    using MelteRel.ApplicationBase.Common.Views;
    using Microsoft.Practices.CompositeUI.SmartParts;

    [ActionProvider("SoMove:\\Common\\DisplayExternalToolsWindowAction")]
    public class DisplayExternalToolsWindowAction : ActionBase
    {
        public override bool Execute(object args)
        {
            var modalWindows = WorkItem.Workspaces["ModalWindows"];

            if (WorkItem != null && modalWindows != null)
            {
                object obj = WorkItem.SmartParts.AddNew(typeof(ToolHostingView), "ToolHost");
                try
                {
                    if (obj is ISmartPartInfoProvider)
                    {
                        modalWindows.Show(obj, (obj as ISmartPartInfoProvider).GetSmartPartInfo(obj.GetType()));
                    }
                    else
                    {
                        modalWindows.Show(obj);
                    }
                }
                catch (Exception ex)
                {
                    // Errors while showing the view are reported to the user but do not stop the
                    // cleanup and toolbar rebuild below.
                    MessageService.Show(ex.Message);
                }
                if (modalWindows.SmartParts.Contains(obj))
                {
                    modalWindows.Close(obj);
                }

                if (WorkItem.SmartParts.Contains("ToolHost"))
                {
                    WorkItem.SmartParts.Remove(obj);
                    obj = null;
                }

                if (WorkItem.Items.Contains("ToolHost"))
                {
                    WorkItem.Items.Remove(obj);
                    obj = null;
                }

                ActionCatalog.Execute("SoMove:\\Common\\DisplayExternalToolItemsAction", WorkItem, null, null);
            }

            return true;
        }
    }
}
