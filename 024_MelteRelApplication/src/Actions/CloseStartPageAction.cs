using System;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;

namespace MelteRel.Application.Actions
{
    /// <summary>
    /// Action to close the start page smart part if it is opened.
    /// </summary>
    [ActionProvider("SoMoveLite:\\CloseStartPageAction")]
    public class CloseStartPageAction : ActionBase
    {
        #region Private fields

        /// <summary>
        /// Kept so Execute can restore the shell bars and content panel after closing the start
        /// page.
        /// </summary>
        private IShellUIService shellService;

        #endregion

        #region Service to add or remove controls and set properties on the main CettShellView

        [ServiceDependency]
        public IShellUIService ShellService
        {
            set
            {
                shellService = value;
                // The key handler is attached each time the service is injected; a second
                // injection attaches it again.
                shellService.GetShellHandle().KeyDown += CloseStartPageAction_KeyDown;
            }
        }

        /// <summary>
        /// Close the start page when keys CTRL+ALT+Q are pressed
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">An object containing the event data</param>
        private void CloseStartPageAction_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+Alt+Q runs the same close logic as the action.
            if (e.Control && e.Alt && e.KeyCode == Keys.Q)
                Execute(null);
        }

        #endregion

        /// <summary>
        /// Overrides the method Execute
        /// </summary>
        /// <param name="args">An object containing the event data</param>
        public override bool Execute(object args)
        {
            object titlePage = WorkItem.SmartParts["StartPage"];
            // Closing is attempted only when the start page exists and is currently shown in the
            // shell workspace; otherwise the action does nothing and still reports success.
            var pageLoaded = WorkItem.Workspaces["ShellWorkspace"].SmartParts.Contains(titlePage);

            if (titlePage != null && pageLoaded)
            {
                WorkItem.Workspaces["ShellWorkspace"].Close(titlePage);
                if (shellService != null)
                {
                    // The main-screen event is published globally from the root work item before
                    // the bars and content panel are made visible again.
                    WorkItem.EventTopics["MainScreenActive"].Fire(this, EventArgs.Empty, WorkItem.RootWorkItem, PublicationScope.Global);
                    shellService.MainExtensionBarsVisible = true;
                    shellService.GetShellHandle().ContentPanel.Visible = true;
                }
            }
            return true;
        }
    }
}
