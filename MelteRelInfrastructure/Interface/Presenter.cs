// This program's own infrastructure layer: the base of the views' presenters.
using System.Collections.Generic;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;

namespace MelteRel.Infrastructure.Interface
{
    /// <summary>Presenter of a view; the work item that builds it injects WorkItem.</summary>
    public abstract class Presenter<TView>
    {
        TView view;

        [ServiceDependency]
        public WorkItem WorkItem { get; set; }

        /// <summary>Setting the view calls OnViewSet.</summary>
        public TView View
        {
            get { return view; }
            set { view = value; OnViewSet(); }
        }

        protected virtual void OnViewSet() { }

        /// <summary>Closes the view in every workspace of the work item and its parents that shows it.</summary>
        protected virtual void CloseView()
        {
            for (WorkItem w = WorkItem; w != null && view != null; w = w.Parent)
            {
                foreach (KeyValuePair<string, IWorkspace> ws in w.Workspaces)
                {
                    if (ws.Value.SmartParts.Contains(view)) ws.Value.Close(view);
                }
            }
        }
    }
}
