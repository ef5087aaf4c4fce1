#region using directives
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.XPath;

using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.WinForms;

using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.ApplicationBase.Common.Properties;
using MelteRel.Infrastructure.Interface.Services;

using ZallanexElectric.Cet.Shell;
#endregion

namespace MelteRel.ApplicationBase.Common.Services
{
    /// <summary>
    /// Provides access to the SHELL.
    /// </summary>
    public class ShellUIService : IShellUIService, IDisposable
    {
        #region << Serivices >>

        /// <summary>
        /// Gets the Action Catalog Service.
        /// </summary>
        [ServiceDependency(Required = true, Type = typeof(IActionCatalogService))]
        public IActionCatalogService ActionCatalog
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the Work Item.
        /// </summary>
        [ServiceDependency]
        public WorkItem WorkItem
        {
            get { return workItem; }
            set { workItem = value; }
        }
        #endregion

        #region Private Services

        private ShellForm handle;
        
        private WorkItem workItem;
		#endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ShellUIService"/> class.
        /// </summary>
        /// <param name="shell">The shell.</param>
        public ShellUIService(ShellForm shell)
        {

            this.handle = shell;
            // Handlers are attached to the shell and never removed, so the shell keeps this
            // service alive for its own lifetime.
            shell.DragDrop += new DragEventHandler(this.OnFileDragDropOnWindow);
            shell.DragEnter += new DragEventHandler(this.OnFileDraggedOnWindow);
            this.ConfigureShell();
            // These are static Application events with static handlers, so each constructed
            // instance adds another pair and the stack depth grows by that many per modal enter.
            Application.EnterThreadModal += Application_EnterThreadModal;
            Application.LeaveThreadModal += Application_LeaveThreadModal;
        }

        /// <summary>
        /// Shared across all instances; each entry marks one open modal level and the stored value
        /// itself is never read.
        /// </summary>
        static readonly Stack<Object> parentModal = new Stack<Object> ();

        static void Application_EnterThreadModal(object sender, EventArgs e)
        {
            parentModal.Push("data");
        }

        static void Application_LeaveThreadModal(object sender, EventArgs e)
        {
            // Pop throws if a leave arrives without a matching enter, for example after an extra
            // handler pair was added between the two.
            parentModal.Pop();
        }

        public bool IsCurrentModalForm
        {
            // True only when no modal dialog is open; the name reads as the opposite of what it
            // returns.
            get { return parentModal.Count == 0; }
        }

        /// <summary>
        /// Gets the shell handle.
        /// </summary>
        /// <returns>Reference of ShellForm.</returns>
        public ShellForm GetShellHandle()
        {
            return this.handle;
        }

        #region "IShellUIService members"
        
        /// <summary>
        /// Makes the Toolbar visible depending on the property sets.
        /// </summary>
        public bool ToolBarVisible
        {
            get
            {
                return handle.TopToolStripPanel.Visible;
            }
            set
            {
                handle.TopToolStripPanel.Visible = value;
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether the main statusbar visibility.
        /// </summary>
        public bool MainStatusBarVisible
        {
            get
            {
                return handle.MainStatusStrip.Visible;
            }
            set
            {
                handle.MainStatusStrip.Visible = value;
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether the main menu bar visibility.
        /// </summary>
        public bool MainMenubarVisible
        {
            get
            {
                return handle.MainMenuStrip.Visible;
            }
            set
            {
                handle.MainMenuStrip.Visible = value;
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether the main toolbar visibility.
        /// </summary>
        public bool MainToolbarVisible
        {
            get
            {
                return handle.MainToolStrip.Visible;
            }
            set
            {
                // Only this setter and the extension-bars setter guard against a null handle; the
                // other members throw after Dispose has cleared it.
                if (handle != null)
                    handle.MainToolStrip.Visible = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the main extension bars visibility.
        /// </summary>
        public bool MainExtensionBarsVisible
        {
            get
            {
                return handle.TopToolStripPanel.Visible || handle.BottomToolStripPanel.Visible;
            }
            set
            {
                if (handle != null)
                {
                    handle.MainMenuStrip.Visible = value;
                    handle.TopToolStripPanel.Visible = value;
                    // The saved View settings from the root work item's state decide which bars
                    // reappear; a missing entry shows the bar, and a non-bool value throws on the
                    // cast.
                    object mainToolbarVisible = this.WorkItem.RootWorkItem.State["ViewMainToolbar"];
                    object statusBarVisible = this.WorkItem.RootWorkItem.State["ViewStatusbar"];

                    if (value)
                    {
                        if (mainToolbarVisible != null)
                        {
                            handle.MainToolStrip.Visible = (bool)mainToolbarVisible;
                        }
                        else
                        {
                            handle.MainToolStrip.Visible = true;
                        }

                        if (statusBarVisible != null)
                        {
                            handle.MainStatusStrip.Visible = (bool)statusBarVisible;
                        }
                        else
                        {
                            handle.MainStatusStrip.Visible = true;
                        }
                    }
                    else
                    {
                        // Hiding forces both bars off without changing the saved state, so showing
                        // again restores the user's earlier choice.
                        handle.MainStatusStrip.Visible = false;
                        handle.MainToolStrip.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the title of the shell.
        /// </summary>
        public string Title
        {
            get
            {
                return handle.Text;
            }
            set
            {
                handle.Text = value;
            }
        }

        /// <summary>
        /// Updates the whole application and causes the client area to resize properly.
        /// </summary>
        public void RefreshMainClientArea()
        {
            handle.Refresh();                    
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases the resources claimed by the service.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            // Call .NET Framework to not finaize since IDispose has been called.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and managed resources.
        /// </summary>
        /// <param name="disposing">True if releasing all the resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the reference is dropped; the shell form is not disposed here and its drag
                // handlers remain attached.
                handle = null;
            }
        }
        #endregion

        #region "Form level Events"

        /// <summary>
        /// Checks the operation of user which one is going to be performed.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">DragEventArgs in which data requested by the ActionLinks, the state of the keyboard, and the current position of the mouse are stored.</param>
        private void OnFileDraggedOnWindow(object sender, DragEventArgs e)
        {
            // Owned form of the window e.g. About box
            if (!IsCurrentModalForm)
            {
                // Drops are refused while any modal dialog, such as an owned About box, is open.
                e.Effect = DragDropEffects.None;
            }

            // When OpenFile command is disabled
            else if (WorkItem.Commands["SoMove::File::OpenProject"].Status == Microsoft.Practices.CompositeUI.Commands.CommandStatus.Disabled)
            {
                e.Effect = DragDropEffects.None;
            }
                // when user drag and drop a file on the form
            else
            {
                object dropData = e.Data.GetData(DataFormats.FileDrop);
                if (dropData != null)
                {
                    if (dropData is string[])
                    {
                        // Exactly one file with a .psx extension, matched case-insensitively, is
                        // accepted; multiple files or any other type are refused.
                        if (((string[])dropData).Length == 1)
                        {
                            string ext = Path.GetExtension(((string[])dropData)[0]);
                            if ((ext != null) && (".psx".Equals(ext, StringComparison.OrdinalIgnoreCase)))
                            {
                                e.Effect = DragDropEffects.Copy;
                                return;
                            }
                        }
                    }
                }

                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Opens the SoMove file after drag on drop events.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">DragEventArgs in which data requested by the ActionLinks, the state of the keyboard, and the current position of the mouse are stored.</param>
        private void OnFileDragDropOnWindow(object sender, DragEventArgs e)
        {
            IProjectService projectService = workItem.Services.Get<IProjectService>();
            IMessageBoxService messageBoxService = workItem.Services.Get<IMessageBoxService>();

            if (projectService == null || messageBoxService == null)
            {
                return;
            }

            // Only one project can be open at a time, so a drop while a project is loaded shows a
            // message and does nothing else.
            if (projectService.Project != null)
            {
                messageBoxService.Show(Resources.Message_ProjectAllreadyOpen,
                            Resources.Title_Dialog_OpenProject,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
                return;
            }

            // The cast assumes file-drop data is a string array, which DragEnter has already
            // checked before allowing the drop.
            string[] data = (string[])e.Data.GetData(DataFormats.FileDrop);

            if (data != null)
            {
                if (data.Length == 1)
                {
                    // Opening is delegated to the catalog action by its string name, so that name
                    // must match the registered action exactly.
                    ActionCatalog.Execute("SoMove:\\Common\\DragDropAction", workItem, null, data[0]);
                }

            }
        }
        #endregion

        #region << Private methods >>

        /// <summary>
        /// Configures the shell form.
        /// </summary>
        private void ConfigureShell()
        {
            // KeyPreview lets the form see key events before the focused child control does.
            this.handle.KeyPreview = true;
            this.handle.MainStatusStrip.ImageScalingSize = new Size(16, 16);
            this.handle.MainMenuStrip.Location = new Point(0, 0);
            this.handle.MainToolStrip.Location = new Point(3, 24);
            this.handle.MainToolStrip.RenderMode = ToolStripRenderMode.Professional;
            this.handle.MainToolStrip.GripStyle = ToolStripGripStyle.Hidden;

            // One shared font instance is assigned to all the bars so they match the form.
            this.handle.Font = new Font("Tahoma", 8);
            this.handle.MainStatusStrip.Font = this.handle.Font;
            this.handle.MainMenuStrip.Font = this.handle.Font;
            this.handle.MainToolStrip.Font = this.handle.Font;

        }
        #endregion
    }
}
