/*
 * Installs an application-wide message filter that opens the default help topic when a particular
 * key message arrives while help is enabled. KeyBoardListenerService creates a KeyBoardListener,
 * registers it with Application.AddMessageFilter in its constructor, and passes its injected
 * WorkItem and action catalog on to it. Project events switch the listener's ShowHelp flag: off
 * when a project opens or becomes active, and back on when a project closes.
 */
namespace MelteRel.ApplicationBase.Common.Services
{
    using System;
    using System.Windows.Forms;
    using Microsoft.Practices.CompositeUI;
    using Microsoft.Practices.CompositeUI.EventBroker;
    using Microsoft.Practices.CompositeUI.UIElements;
    using Microsoft.Practices.ObjectBuilder;
    using MelteRel.ApplicationBase.Interface;
    using MelteRel.ApplicationBase.Interface.Services;
    using MelteRel.Infrastructure.Interface.Services;

    [Service(typeof(IKeyBoardListenerService))]
    public sealed class KeyBoardListenerService : IKeyBoardListenerService
    {
        private IActionCatalogService actionCatalog;

        /// <summary>
        /// Workitem object
        /// <remarks>
        /// This will be set by context service automatically while initializing
        /// </remarks>
        /// </summary>
        private WorkItem workItem;
        /// <summary>
        /// Initializes a new instance of the <see cref="KeyBoardListenerService"/> class.
        /// </summary>
        [InjectionConstructor]
        public KeyBoardListenerService()
        {
            // The filter is added once, here, and this class never removes it.
            Application.AddMessageFilter(this.keyListener);
        }

        /// <summary>
        /// Field initializers run before the constructor body, so keyListener already exists when
        /// AddMessageFilter is called.
        /// </summary>
        private readonly KeyBoardListener keyListener = new KeyBoardListener();

        [ServiceDependency]
        public WorkItem WorkItem
        {
            get
            {
                return this.workItem;
            }
            set
            {
                this.workItem = value;
                // The listener needs the work item to resolve IHelpService each time the key is
                // pressed.
                this.keyListener.WorkItem = this.WorkItem;
            }
        }

        /// <summary>
        /// Called when [project available].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The args.</param>
        [EventSubscriptionAttribute("Project.ProjectOpen")]
        [EventSubscriptionAttribute("ProjectActive")]
        public void OnProjectAvailable(object sender, ProjectEventArgs args)
        {
            // While a project is open, the help key is left to the rest of the application.
            this.keyListener.ShowHelp = false;
        }

        /// <summary>
        /// Called when [project closed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The args.</param>
        [EventSubscriptionAttribute("Project.ProjectClosed")]
        public void OnProjectClosed(object sender, ProjectEventArgs args)
        {
            // Help on the key comes back once no project is open.
            this.keyListener.ShowHelp = true;
        }

        [ServiceDependency(Required = true, Type = typeof(IActionCatalogService))]
        public IActionCatalogService ActionCatalog
        {
            get
            {
                return this.actionCatalog;
            }
            set
            {
                this.actionCatalog = value;
                // The catalog is stored on the listener.
                this.keyListener.ActionCatalog = ActionCatalog;
            }
        }
    }

   /// <summary>
   /// Inspects every message before it is dispatched and asks the help service for the default
   /// topic when the checked message and key values match and ShowHelp is true.
   /// </summary>
   public sealed class KeyBoardListener : IMessageFilter
	{
		/// <summary>
		/// This starts as true, so the help key works before any project has been opened.
		/// </summary>
		private bool showHelp = true;

        private IActionCatalogService actionCatalog;

        /// <summary>
        /// Workitem object
        /// <remarks>
        /// This will be set by context service automatically while initializing
        /// </remarks>
        /// </summary>
        private WorkItem workItem;

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == 0x100)
            {
	            // For the message checked above, WParam holds the key code.
	            int keyVal = (int)m.WParam;

                if (keyVal == 0x70 && showHelp)
                {
                    // Help
                    IHelpService helpService = this.WorkItem.Services.Get<IHelpService>();
                    // The help service is looked up on every matching key press, and nothing
                    // happens if it is not registered.
                    if (helpService != null)
                    {
                        helpService.DisplayHelp(HelpNavigator.Topic, "FDT_-_SoMove_Online_Help_D-SE-0019013.htm");
                    }
                }
            }

            // The method always returns false, so every message is still dispatched normally and
            // the filter only observes.
            return false;
        }

        public WorkItem WorkItem
        {
            get
            {
                return this.workItem;
            }
            set
            {
                this.workItem = value;
            }
        }

        public IActionCatalogService ActionCatalog
        {
            get
            {
                return this.actionCatalog;
            }
            set
            {
                this.actionCatalog = value;
            }
        }

        public bool ShowHelp
        {
            get
            {
                return this.showHelp;
            }
            set
            {
                this.showHelp = value;
            }
        }
    }
}
