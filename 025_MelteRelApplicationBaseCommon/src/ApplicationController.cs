/*
 * Starts the shell's user interface: Run lets the base controller run, adds the main layout to the
 * root work item and shows it in "ShellWorkspace", publishes a splash progress message, then calls
 * Initialize. Initialize places the menu command builder, default command handler and callback
 * into containers, builds the default commands, starts the status bar service when present and
 * registers a general action condition. When the work item terminates, the UI layout is saved.
 */
using System;
using System.Windows.Forms;

namespace MelteRel.ApplicationBase.Common
{
    using ApplicationBase.Common.Commands;
    using ApplicationBase.Common.Actions;
    using ApplicationBase.Common.Layouts;
    using ApplicationBase.Interface;
    using ApplicationBase.Interface.Services;
    using ApplicationBase.Module.FDT;
    using Infrastructure.Interface;
    using Infrastructure.Interface.Services;
    using Microsoft.Practices.CompositeUI;
    using Microsoft.Practices.CompositeUI.EventBroker;
    using Microsoft.Practices.CompositeUI.SmartParts;
    using Microsoft.Practices.ObjectBuilder;
    using Microsoft.Practices.CompositeUI.Commands;
    using ZallanexElectric.Cet.LookAndFeel;

    public class ApplicationController : MelteRelController
    {
        #region Services

        /// <summary>
        /// Set only through the injected property below; Initialize still checks it for null before
        /// use.
        /// </summary>
        IStatusBarService statusService;
        [ServiceDependency(Required = true)]
        public IStatusBarService StatusService
        {
            set { this.statusService = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// This function is a place for factories to configure themselves on
        /// the workitem in which they're called.
        /// </summary>
        /// <remarks>
        /// This is where the DefaultApplicationLayout Shellform will be added 
        /// to WorkSpaces hosted in WorkItem.
        /// Any form in WorkSpace which has a presenter will have its presenter instantiated
        /// </remarks>
        public override void Run()
        {
            base.Run();           

            // Added to the root work item's SmartParts rather than to this controller's child work
            // item.
            DefaultApplicationLayout mainShell = WorkItem.RootWorkItem.SmartParts.AddNew<DefaultApplicationLayout>();

            WorkItem.RootWorkItem.Workspaces["ShellWorkspace"].Show(mainShell);

            SplashProgressEventArgs splashProgress = new SplashProgressEventArgs(Properties.Resources.Message_InitializingUserInterface, 10, false);
            // Global publication scope lets splash screen subscribers in any work item receive
            // this progress message.
            WorkItem.EventTopics["topic://SplashScreenProgress"].Fire(this, splashProgress, WorkItem, PublicationScope.Global);
            Initialize();
            WorkItem.Terminating += new EventHandler(this.WorkItem_Terminating);
        }
        #endregion Public Methods

        #region Eventhandlers
        private void WorkItem_Terminating(object sender, EventArgs e)
        {
            this.ToolSettings.SaveUILayout();
        }
        #endregion Eventhandlers

        #region Private Methods

        private void Initialize()
        {
            // initialize global commands
            
            CommandBuilder menuCommandBuilder = AddToContainer<CommandBuilder>("MenuCommandBuilder");
            
            WorkItem.RootWorkItem.Items.AddNew<DefaultCommandHandler>("DefaultMenuCommandHandler");
            AddToContainer<EnvironmentGUICallBack>("MainCallback");

            // Runs after the handler and the "MainCallback" item are added, so both are already
            // registered when the commands are built.
            menuCommandBuilder.BuildDefaultCommands();

            if (statusService != null)
            {
                statusService.Initialize();
            }

            //Action Conditions
            ActionPropertyCondition actionPropertyCondition = WorkItem.Items.AddNew<ActionPropertyCondition>();
            // The condition is created in this controller's work item but registered with the
            // action catalog as a general condition.
            ActionCatalogService.RegisterGeneralCondition(actionPropertyCondition);
        }
        #endregion Private Methods
    }
}
