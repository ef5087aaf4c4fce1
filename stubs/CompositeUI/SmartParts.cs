// Stand-in for the Composite UI Application Block, written from this repository's callers:
// workspaces (where smart parts are shown), smart part infos and the workspace events.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Microsoft.Practices.CompositeUI.SmartParts
{
    /// <summary>
    /// Holds the smart part info, provider and workspace event types, and a generic workspace base
    /// that keeps its shown smart parts in a list and their infos in a dictionary. Show adds a new
    /// part, calls OnShow, and activates the part only if it is still in the list afterwards; a
    /// part already shown gets any given info applied and is activated again. Close asks the
    /// SmartPartClosing handlers first, and CloseInternal then removes the part and its info.
    /// Convert uses the given info, the part's own info from ISmartPartInfoProvider, or a new info
    /// that copies the title and description.
    /// </summary>
    public interface ISmartPartInfo
    {
        string Title { get; set; }
        string Description { get; set; }
    }

    [Serializable]
    public class SmartPartInfo : ISmartPartInfo
    {
        public SmartPartInfo() { }
        public SmartPartInfo(string title, string description) { Title = title; Description = description; }
        public string Title { get; set; }
        public string Description { get; set; }
    }

    public interface ISmartPartInfoProvider
    {
        ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType);
    }

    public class WorkspaceEventArgs : EventArgs
    {
        public WorkspaceEventArgs(object smartPart) { SmartPart = smartPart; }
        public object SmartPart { get; }
    }

    public class WorkspaceCancelEventArgs : CancelEventArgs
    {
        public WorkspaceCancelEventArgs(object smartPart) { SmartPart = smartPart; }
        public object SmartPart { get; }
    }

    public interface IWorkspace
    {
        event EventHandler<WorkspaceEventArgs> SmartPartActivated;
        event EventHandler<WorkspaceCancelEventArgs> SmartPartClosing;
        ReadOnlyCollection<object> SmartParts { get; }
        object ActiveSmartPart { get; }
        void Activate(object smartPart);
        void ApplySmartPartInfo(object smartPart, ISmartPartInfo smartPartInfo);
        void Close(object smartPart);
        void Hide(object smartPart);
        void Show(object smartPart);
        void Show(object smartPart, ISmartPartInfo smartPartInfo);
    }

    /// <summary>Workspace base: keeps the shown smart parts and the active one, raises the events
    /// and leaves the showing to OnShow/OnActivate/OnHide/OnClose/OnApplySmartPartInfo.
    /// Activating a smart part activates the work item it belongs to.</summary>
    public abstract class Workspace<TSmartPart, TSmartPartInfo> : IWorkspace
        where TSmartPartInfo : ISmartPartInfo, new()
    {
        readonly List<TSmartPart> smartParts = new List<TSmartPart>();
        readonly Dictionary<TSmartPart, TSmartPartInfo> infos = new Dictionary<TSmartPart, TSmartPartInfo>();
        object active;

        /// <summary>The sender of the workspace events (a control workspace passes itself).</summary>
        protected internal object Sender { get; set; }

        public event EventHandler<WorkspaceEventArgs> SmartPartActivated;
        public event EventHandler<WorkspaceCancelEventArgs> SmartPartClosing;

        public ReadOnlyCollection<object> SmartParts { get { return smartParts.ConvertAll(s => (object)s).AsReadOnly(); } }
        public object ActiveSmartPart { get { return active; } }

        public void Show(object smartPart) { Show(smartPart, null); }

        public void Show(object smartPart, ISmartPartInfo smartPartInfo)
        {
            TSmartPart part = Cast(smartPart);
            TSmartPartInfo info = Convert(smartPart, smartPartInfo);
            if (smartParts.Contains(part))
            {
                if (smartPartInfo != null) ApplySmartPartInfo(smartPart, info);
                Activate(smartPart);
                return;
            }
            smartParts.Add(part);
            infos[part] = info;
            OnShow(part, info);
            if (smartParts.Contains(part)) Activate(smartPart);
        }

        public void Activate(object smartPart)
        {
            TSmartPart part = Cast(smartPart);
            if (!smartParts.Contains(part)) throw new ArgumentException("The smart part is not in this workspace.");
            OnActivate(part);
            SetActiveSmartPart(part);
        }

        /// <summary>Records the active smart part, raises SmartPartActivated and activates its work item.</summary>
        protected void SetActiveSmartPart(object smartPart)
        {
            active = smartPart;
            if (smartPart == null) return;
            WorkItem owner = WorkItem.OwnerOf(smartPart);
            if (owner != null) owner.Activate();
            SmartPartActivated?.Invoke(Sender ?? this, new WorkspaceEventArgs(smartPart));
        }

        public void Hide(object smartPart)
        {
            TSmartPart part = Cast(smartPart);
            if (!smartParts.Contains(part)) return;
            OnHide(part);
            if (ReferenceEquals(active, smartPart)) active = null;
        }

        /// <summary>Closes a smart part unless a SmartPartClosing handler cancels.</summary>
        public void Close(object smartPart)
        {
            TSmartPart part = Cast(smartPart);
            if (!smartParts.Contains(part)) return;
            if (!RaiseSmartPartClosing(smartPart)) CloseInternal(part);
        }

        /// <summary>Raises SmartPartClosing; true when a handler cancelled.</summary>
        protected bool RaiseSmartPartClosing(object smartPart)
        {
            WorkspaceCancelEventArgs e = new WorkspaceCancelEventArgs(smartPart);
            SmartPartClosing?.Invoke(Sender ?? this, e);
            return e.Cancel;
        }

        /// <summary>Forgets a smart part without asking (used when its window or control went away).</summary>
        protected void CloseInternal(TSmartPart part)
        {
            if (!smartParts.Remove(part)) return;
            infos.Remove(part);
            if (ReferenceEquals(active, part)) active = null;
            OnClose(part);
        }

        public void ApplySmartPartInfo(object smartPart, ISmartPartInfo smartPartInfo)
        {
            TSmartPart part = Cast(smartPart);
            TSmartPartInfo info = Convert(smartPart, smartPartInfo);
            infos[part] = info;
            OnApplySmartPartInfo(part, info);
        }

        protected TSmartPartInfo GetSmartPartInfo(TSmartPart part)
        {
            TSmartPartInfo info;
            return infos.TryGetValue(part, out info) ? info : default(TSmartPartInfo);
        }

        static TSmartPart Cast(object smartPart)
        {
            if (smartPart == null) throw new ArgumentNullException("smartPart");
            if (!(smartPart is TSmartPart)) throw new ArgumentException("The smart part must be a " + typeof(TSmartPart).Name);
            return (TSmartPart)smartPart;
        }

        /// <summary>The info to use: the given one, the smart part's own (ISmartPartInfoProvider), or a
        /// new one of this workspace's info type taking the title and description over.</summary>
        protected static TSmartPartInfo Convert(object smartPart, ISmartPartInfo given)
        {
            if (given == null && smartPart is ISmartPartInfoProvider)
                given = ((ISmartPartInfoProvider)smartPart).GetSmartPartInfo(typeof(TSmartPartInfo));
            if (given is TSmartPartInfo) return (TSmartPartInfo)given;
            TSmartPartInfo info = new TSmartPartInfo();
            if (given != null) { info.Title = given.Title; info.Description = given.Description; }
            return info;
        }

        protected abstract void OnShow(TSmartPart smartPart, TSmartPartInfo smartPartInfo);
        protected abstract void OnActivate(TSmartPart smartPart);
        protected abstract void OnHide(TSmartPart smartPart);
        protected abstract void OnClose(TSmartPart smartPart);
        protected abstract void OnApplySmartPartInfo(TSmartPart smartPart, TSmartPartInfo smartPartInfo);
    }
}
