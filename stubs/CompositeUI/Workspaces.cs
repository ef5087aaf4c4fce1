// Stand-in for the Composite UI Application Block, written from this repository's callers:
// the Windows Forms workspaces (deck, tabs, one window per smart part).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.SmartParts;

namespace Microsoft.Practices.CompositeUI.WinForms
{
    /// <summary>Hands the Workspace base's steps to a control that hosts the smart parts.</summary>
    sealed class ControlComposer<TInfo> : Workspace<Control, TInfo> where TInfo : ISmartPartInfo, new()
    {
        public Action<Control, TInfo> ShowStep, ApplyStep;
        public Action<Control> ActivateStep, HideStep, CloseStep;

        protected override void OnShow(Control c, TInfo i)
        {
            c.Disposed += (s, e) => CloseInternal(c);
            ShowStep(c, i);
        }
        protected override void OnActivate(Control c) { ActivateStep(c); }
        protected override void OnHide(Control c) { HideStep(c); }
        protected override void OnClose(Control c) { CloseStep(c); }
        protected override void OnApplySmartPartInfo(Control c, TInfo i) { ApplyStep(c, i); }
        public void Activated(Control c) { if (c != null && !ReferenceEquals(c, ActiveSmartPart)) SetActiveSmartPart(c); }
    }

    /// <summary>Shows smart parts filling the control, the active one on top.</summary>
    public class DeckWorkspace : Control, IWorkspace
    {
        readonly ControlComposer<SmartPartInfo> composer = new ControlComposer<SmartPartInfo>();

        public DeckWorkspace()
        {
            composer.Sender = this;
            composer.ShowStep = (c, i) => { c.Dock = DockStyle.Fill; Controls.Add(c); };
            composer.ActivateStep = c => { c.Show(); c.BringToFront(); };
            composer.HideStep = c => { c.Hide(); ShowTop(c); };
            composer.CloseStep = c => { Controls.Remove(c); ShowTop(null); };
            composer.ApplyStep = (c, i) => { };
        }

        void ShowTop(Control except)
        {
            foreach (Control c in Controls)
                if (c != except && c.Visible && composer.SmartParts.Contains(c)) { Activate(c); return; }
        }

        public event EventHandler<WorkspaceEventArgs> SmartPartActivated { add { composer.SmartPartActivated += value; } remove { composer.SmartPartActivated -= value; } }
        public event EventHandler<WorkspaceCancelEventArgs> SmartPartClosing { add { composer.SmartPartClosing += value; } remove { composer.SmartPartClosing -= value; } }
        public ReadOnlyCollection<object> SmartParts { get { return composer.SmartParts; } }
        public object ActiveSmartPart { get { return composer.ActiveSmartPart; } }
        public void Activate(object smartPart) { composer.Activate(smartPart); }
        public void ApplySmartPartInfo(object smartPart, ISmartPartInfo smartPartInfo) { composer.ApplySmartPartInfo(smartPart, smartPartInfo); }
        public void Close(object smartPart) { composer.Close(smartPart); }
        public void Hide(object smartPart) { composer.Hide(smartPart); }
        public void Show(object smartPart) { composer.Show(smartPart); }
        public void Show(object smartPart, ISmartPartInfo smartPartInfo) { composer.Show(smartPart, smartPartInfo); }
    }

    /// <summary>One tab page per smart part, titled by its SmartPartInfo.</summary>
    public class TabWorkspace : TabControl, IWorkspace
    {
        readonly ControlComposer<SmartPartInfo> composer = new ControlComposer<SmartPartInfo>();
        readonly Dictionary<Control, TabPage> pages = new Dictionary<Control, TabPage>();

        public TabWorkspace()
        {
            composer.Sender = this;
            composer.ShowStep = (c, i) =>
            {
                // Each page is always appended at the end and the info is a plain SmartPartInfo in
                // this stub, unlike the Composite UI Application Block's TabWorkspace, which takes
                // a TabSmartPartInfo whose Position and ActivateTab settings choose where the new
                // page goes and whether it is selected.
                TabPage page = new TabPage(i.Title) { ToolTipText = i.Description };
                c.Dock = DockStyle.Fill;
                page.Controls.Add(c);
                pages[c] = page;
                TabPages.Add(page);
            };
            composer.ActivateStep = c => SelectedTab = pages[c];
            composer.HideStep = c => { };
            composer.CloseStep = c =>
            {
                TabPage page = pages[c];
                pages.Remove(c);
                page.Controls.Remove(c);
                TabPages.Remove(page);
                page.Dispose();
            };
            composer.ApplyStep = (c, i) => { pages[c].Text = i.Title; pages[c].ToolTipText = i.Description; };
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            foreach (KeyValuePair<Control, TabPage> kv in pages)
                if (kv.Value == SelectedTab) composer.Activated(kv.Key);
        }

        public event EventHandler<WorkspaceEventArgs> SmartPartActivated { add { composer.SmartPartActivated += value; } remove { composer.SmartPartActivated -= value; } }
        public event EventHandler<WorkspaceCancelEventArgs> SmartPartClosing { add { composer.SmartPartClosing += value; } remove { composer.SmartPartClosing -= value; } }
        public ReadOnlyCollection<object> SmartParts { get { return composer.SmartParts; } }
        public object ActiveSmartPart { get { return composer.ActiveSmartPart; } }
        public void Activate(object smartPart) { composer.Activate(smartPart); }
        public void ApplySmartPartInfo(object smartPart, ISmartPartInfo smartPartInfo) { composer.ApplySmartPartInfo(smartPart, smartPartInfo); }
        public void Close(object smartPart) { composer.Close(smartPart); }
        public void Hide(object smartPart) { composer.Hide(smartPart); }
        public void Show(object smartPart) { composer.Show(smartPart); }
        public void Show(object smartPart, ISmartPartInfo smartPartInfo) { composer.Show(smartPart, smartPartInfo); }
    }

    [Serializable]
    public class WindowSmartPartInfo : SmartPartInfo
    {
        public bool Modal { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public Point? Location { get; set; }
        public bool MaximizeBox { get; set; } = true;
        public bool MinimizeBox { get; set; } = true;
        public bool ControlBox { get; set; } = true;
        public Icon Icon { get; set; }
    }

    /// <summary>Shows each smart part in its own window (modal ones with ShowDialog, so Show
    /// returns when the window is closed). Closing the window asks SmartPartClosing first.</summary>
    public class WindowWorkspace : Workspace<Control, WindowSmartPartInfo>
    {
        readonly Dictionary<Control, Form> windows = new Dictionary<Control, Form>();
        readonly IWin32Window owner;
        static readonly object ClosedMark = new object();

        public WindowWorkspace() { }

        public WindowWorkspace(IWin32Window owner) { this.owner = owner; }

        public IWin32Window Owner { get { return owner; } }

        /// <summary>The window of each shown smart part.</summary>
        protected IDictionary<Control, Form> Windows { get { return windows; } }

        protected override void OnShow(Control smartPart, WindowSmartPartInfo info)
        {
            Form form = CreateForm(smartPart, info);
            windows[smartPart] = form;
            smartPart.Disposed += (s, e) => CloseInternal(smartPart);
            form.FormClosing += (s, e) =>
            {
                if (windows.ContainsKey(smartPart) && e.CloseReason == CloseReason.UserClosing)
                    e.Cancel = RaiseSmartPartClosing(smartPart);
            };
            form.FormClosed += (s, e) => { form.Tag = ClosedMark; CloseInternal(smartPart); };
            form.Activated += (s, e) => { if (windows.ContainsKey(smartPart)) SetActiveSmartPart(smartPart); };
            if (!info.Modal) { form.Show(owner); return; }
            form.ShowDialog(owner);
            form.Dispose();
        }

        /// <summary>Makes the window hosting a smart part.</summary>
        protected virtual Form CreateForm(Control smartPart, WindowSmartPartInfo info)
        {
            Form form = new Form();
            Size size = smartPart.Size;
            smartPart.Dock = DockStyle.Fill;
            form.Controls.Add(smartPart);
            form.ClientSize = new Size(info.Width > 0 ? info.Width : size.Width, info.Height > 0 ? info.Height : size.Height);
            if (info.Modal) form.ShowInTaskbar = false;
            form.StartPosition = info.Location.HasValue ? FormStartPosition.Manual : owner != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen;
            ApplyInfo(form, info);
            return form;
        }

        static void ApplyInfo(Form form, WindowSmartPartInfo info)
        {
            form.Text = info.Title ?? string.Empty;
            form.MaximizeBox = info.MaximizeBox;
            form.MinimizeBox = info.MinimizeBox;
            form.ControlBox = info.ControlBox;
            if (info.Icon != null) form.Icon = info.Icon;
            if (info.Location.HasValue) form.Location = info.Location.Value;
        }

        protected override void OnActivate(Control smartPart)
        {
            Form form;
            if (windows.TryGetValue(smartPart, out form) && form.Visible) form.Activate();
        }

        protected override void OnHide(Control smartPart)
        {
            Form form;
            if (windows.TryGetValue(smartPart, out form)) form.Hide();
        }

        protected override void OnClose(Control smartPart)
        {
            Form form;
            if (!windows.TryGetValue(smartPart, out form)) return;
            windows.Remove(smartPart);
            if (!smartPart.IsDisposed) form.Controls.Remove(smartPart);
            if (form.Tag != ClosedMark && !form.IsDisposed) form.Close();
        }

        protected override void OnApplySmartPartInfo(Control smartPart, WindowSmartPartInfo info)
        {
            Form form;
            if (windows.TryGetValue(smartPart, out form)) ApplyInfo(form, info);
        }
    }
}
