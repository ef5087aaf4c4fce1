// Stand-in for the maker's ZallanexElectric.Cet.Shell library: the main window. Menu strip and tool
// strip sit in the top tool strip panel, the status strip in the bottom one, and the content panel
// holds the "ShellWorkspace" deck. It publishes "topic://ShellFormLoaded" once it has loaded and is
// shown, and "topic://Tool/Exit" (cancellable) when it is about to close.
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.WinForms;
using ZallanexElectric.Cet.Shell.Resources;

namespace ZallanexElectric.Cet.Shell
{
    public class ShellForm : Form
    {
        private readonly ToolStripContainer container = new ToolStripContainer { Dock = DockStyle.Fill };
        private readonly ToolStripMenuItem toolbarItem;
        private readonly ToolStripMenuItem statusBarItem;

        public ShellForm()
        {
            Text = Application.ProductName;
            ClientSize = new Size(1024, 740);
            StartPosition = FormStartPosition.CenterScreen;
            AllowDrop = true;

            MainMenuStrip = new MenuStrip { Name = "MainMenuStrip", Dock = DockStyle.None };
            MainToolStrip = new ToolStrip { Name = "MainToolStrip", Dock = DockStyle.None, Stretch = true };
            MainStatusStrip = new StatusStrip { Name = "MainStatusStrip", Dock = DockStyle.None };

            ToolStripMenuItem file = AddMenu("FileToolStripMenuItem", CetShellRes.File);
            file.DropDownItems.Add(new ToolStripSeparator { Name = "ExitSeparator" });
            file.DropDownItems.Add(new ToolStripMenuItem(CetShellRes.Exit, null, (s, e) => Close(), "ExitToolStripMenuItem"));

            ToolStripMenuItem view = AddMenu("ViewToolStripMenuItem", CetShellRes.View);
            toolbarItem = new ToolStripMenuItem(CetShellRes.Toolbar) { Checked = true, CheckOnClick = true };
            toolbarItem.Click += (s, e) => ShowBar(MainToolStrip, toolbarItem.Checked, StateConstants.ViewMainToolbar);
            statusBarItem = new ToolStripMenuItem(CetShellRes.StatusBar) { Checked = true, CheckOnClick = true };
            statusBarItem.Click += (s, e) => ShowBar(MainStatusStrip, statusBarItem.Checked, StateConstants.ViewStatusbar);
            view.DropDownItems.Add(toolbarItem);
            view.DropDownItems.Add(statusBarItem);

            AddMenu("ToolsToolStripMenuItem", CetShellRes.Tools)
                .DropDownItems.Add(new ToolStripMenuItem(CetShellRes.Languages) { Name = "LanguagesToolStripMenuItem" });
            AddMenu("HelpToolStripMenuItem", CetShellRes.Help)
                .DropDownItems.Add(new ToolStripMenuItem(CetShellRes.About) { Name = "AboutToolStripMenuItem" });

            container.ContentPanel.Controls.Add(new DeckWorkspace { Name = UIExtensionConstants.ShellWorkspace, Dock = DockStyle.Fill });
            container.TopToolStripPanel.Controls.Add(MainMenuStrip);
            container.TopToolStripPanel.Controls.Add(MainToolStrip);
            container.BottomToolStripPanel.Controls.Add(MainStatusStrip);
            FitToRows(container.TopToolStripPanel);
            FitToRows(container.BottomToolStripPanel);
            Controls.Add(container);
        }

        /// <summary>Sizes a tool strip panel to the strips it shows (Mono's panel only sizes to its first row).</summary>
        private static void FitToRows(ToolStripPanel panel)
        {
            panel.AutoSize = false;
            panel.Layout += (s, e) =>
            {
                int height = 0;
                foreach (Control strip in panel.Controls)
                {
                    if (strip.Visible)
                    {
                        height = Math.Max(height, strip.Bottom);
                    }
                }
                if (panel.Height != height)
                {
                    panel.Height = height;
                }
            };
        }

        [EventPublication(EventConstants.ShellFormLoaded, PublicationScope.Global)]
        public event EventHandler ShellFormLoaded;

        [EventPublication(EventConstants.ToolExit, PublicationScope.Global)]
        public event EventHandler<FormClosingEventArgs> ToolExit;

        /// <summary>The work item the shell was added to (set when it is built).</summary>
        [ServiceDependency]
        public WorkItem WorkItem { get; set; }

        public ToolStripPanel TopToolStripPanel { get { return container.TopToolStripPanel; } }
        public ToolStripPanel BottomToolStripPanel { get { return container.BottomToolStripPanel; } }
        public ToolStripContentPanel ContentPanel { get { return container.ContentPanel; } }
        public ToolStrip MainToolStrip { get; private set; }
        public StatusStrip MainStatusStrip { get; private set; }

        private ToolStripMenuItem AddMenu(string name, string text)
        {
            var item = new ToolStripMenuItem(text) { Name = name };
            MainMenuStrip.Items.Add(item);
            return item;
        }

        private void ShowBar(ToolStrip bar, bool visible, string stateKey)
        {
            bar.Visible = visible;
            if (WorkItem != null)
            {
                WorkItem.RootWorkItem.State[stateKey] = visible;
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (ShellFormLoaded != null)
            {
                ShellFormLoaded(this, EventArgs.Empty);
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (ToolExit != null)
            {
                ToolExit(this, e);
            }
            base.OnFormClosing(e);
        }
    }
}
