/*
 * Acts as the launcher's smart-client application, running the base class's startup sequence with
 * extra steps added. AddServices registers BrandLabelService as the IToolIdentity service and
 * copies bundled schema files. Once the shell exists, AfterShellCreated registers the shell UI,
 * notification, UI and settings services, then connects the single-instance manager to the shell.
 * After that, each loaded module raises a splash progress event, and when a second instance
 * forwards a file path, this instance opens it through an event topic. A SingleInstanceManager has
 * to be assigned before the shell is created, because only AfterShellCreated subscribes to its
 * messages.
 */
using System;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.Utility;
using MelteRel.ApplicationBase.Common.Layouts;
using MelteRel.ApplicationBase.Common.Services;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.ApplicationBase.Module;
using MelteRel.Infrastructure.Interface;
using MelteRel.Infrastructure.Libraries;
using MelteRel.Infrastructure.Libraries.Helpers;
using MelteRel.Infrastructure.Libraries.Services;
using MelteRel.Infrastructure.Interface.Services;
using ZallanexElectric.Cet.LookAndFeel;
using ZallanexElectric.Cet.Shell;
using EventArgs = MelteRel.Infrastructure.Interface.EventArgs<string>;
using Microsoft.Practices.CompositeUI.Services;
using MelteRel.Launcher.Properties;

namespace MelteRel.Launcher
{
    public class MelteRelLightApplication : SmartClientApplication<MelteRelRootWorkItem, MelteRelShell>
    {
        #region Fields

        /// <summary>
        /// Incremented once per ModuleLoaded event and compared with the enumerated module count to
        /// detect the last module.
        /// </summary>
        private int currentModuleCount;
        private SingleInstanceManager singleInstanceManager;
        /// <summary>
        /// Reentrancy flag. It stays true only while an open request is being fired, so dispatches
        /// that arrive during that window are ignored.
        /// </summary>
        private bool executing;
        #endregion

        protected override void AddServices()
        {
            // The base services are registered first. BrandLabelService is then created through
            // the container, which runs its constructor and creates the tool data folder.
            base.AddServices();

            RootWorkItem.Services.AddNew<BrandLabelService, IToolIdentity>();
            IToolIdentity identity = RootWorkItem.Services.Get<IToolIdentity>();

            // The bundled schema folder is copied only when the per-user target folder does not
            // exist yet.
            RegistrySetup.FixMissingSchemaFiles();
        }

        protected override void AfterShellCreated()
        {
            base.AfterShellCreated();

            // Every later step uses RootWorkItem, so startup stops here with a resource-based
            // message rather than failing later.
            if (RootWorkItem == null)
            {
                throw new Exception(Resources.DT_Exception_RootWorkitemNotInitialized);
            }

            InitializeSettings();

            // Attach the shell to the single-instance handler
            if (singleInstanceManager != null)
            {
                // The manager is given the shell window and then subscribed. When no manager was
                // assigned, the single-instance handling stays inactive.
                singleInstanceManager.SetWindow(Shell);
                singleInstanceManager.InstanceMessageReceived += SingleInstanceManager_InstanceMessageReceived;
            }
        }

        /// <summary>
        /// Initialize settings
        /// </summary>
        private void InitializeSettings()
        {
            // The shell has to be registered before the ModuleLoaded handler is attached and the
            // services below are added.
            RootWorkItem.RegisterUI(Shell);
            IModuleLoaderService loaderService = RootWorkItem.Services.Get<IModuleLoaderService>();
            loaderService.ModuleLoaded += loaderService_ModuleLoaded;

            RootWorkItem.Services.Add(typeof(IMessageBoxService), new ShellNotificationService(Shell));
            // The cast assumes the shell is a ShellForm. Any other shell type throws
            // InvalidCastException at this point.
            RootWorkItem.Services.Add(typeof(IShellUIService), new ShellUIService((ShellForm)Shell));
            RootWorkItem.Services.Add(typeof(IApplicationSettingsService), new ApplicationSettingsService());

            IApplicationSettingsService appSettingsService = RootWorkItem.Services.Get<IApplicationSettingsService>();
            // The launcher's own Settings are added as a provider after the service has been
            // registered and retrieved from the container.
            appSettingsService.AddProvider(MelteRel.Launcher.Properties.Settings.Default);
        }

        void loaderService_ModuleLoaded(object sender, DataEventArgs<LoadedModuleInfo> e)
        {
            IModuleEnumerator loader = RootWorkItem.Services.Get<IModuleEnumerator>();

            SplashProgressEventArgs progress = new SplashProgressEventArgs(string.Concat(Resources.DT_Message_LoadingModule, "  ", e.Data.Assembly.GetName().Name), 10, false);
            RootWorkItem.EventTopics["topic://SplashScreenProgress"].Fire(this, progress, RootWorkItem, PublicationScope.Global);
            // The module list is enumerated again on every event. When the running count reaches
            // exactly that length, for example the third event with three modules, the completion
            // trace and LockThread run once.
            int enumeratedModulesCount = loader.EnumerateModules().Length;

            currentModuleCount++;

            if (currentModuleCount == enumeratedModulesCount)
            {
                Console.WriteLine(Resources.DT_Trace_ModulesLoaded);
                InstanceManager.LockThread(2100);
            }
        }

        #region Properties
        public SingleInstanceManager SingleInstanceManager
        {
            get
            {
                return singleInstanceManager;
            }
            // The old manager is unsubscribed and detached from its window. The new value is only
            // stored here, and its subscription happens in AfterShellCreated.
            set
            {
                if (singleInstanceManager != null)
                {
                    singleInstanceManager.InstanceMessageReceived -= SingleInstanceManager_InstanceMessageReceived;
                    singleInstanceManager.SetWindow(null);
                }

                singleInstanceManager = value;
            }
        }
        #endregion

        #region Event handling
        private void SingleInstanceManager_InstanceMessageReceived(object sender, System.EventArgs e)
        {
            string[] pendingInstances = singleInstanceManager.GetPendingInstanceMessages();

            if (pendingInstances != null && pendingInstances.Length > 0)
            {
                // Only the first pending message is used, and it is treated as a file path. Any
                // further messages in the array are ignored.
                string filePath = pendingInstances[0];

                if (System.IO.File.Exists(filePath))
                {
                    // Because the SingleInstanceManager is a Windows.Form component
                    // it may dispatch multiple times.
                    if (executing)
                    {
                        return;
                    }

                    // From within the synch dispatch, process the message.
                    try
                    {
                        // The flag is cleared in the finally block, so an exception from a
                        // subscriber does not leave later open requests blocked.
                        executing = true;
                        EventTopic openTopic = RootWorkItem.EventTopics["Project.ProjectOpenWithCurrentInstance"];

                        if (openTopic != null)
                        {
                            EventArgs fileArgs = new EventArgs(filePath);
                            // The path is published globally on the project-open topic. When no
                            // such topic exists, nothing is fired.
                            openTopic.Fire(this, fileArgs, RootWorkItem, PublicationScope.Global);
                        }
                    }
                    finally
                    {
                        executing = false;
                    }
                }
            }
        }
        #endregion
    }
}
