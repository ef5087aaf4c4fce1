/*
 * Shows the start page and runs the application's startup sequence. Execute closes any open
 * project, hiding the shell's menus and bars, and shows one reusable "StartPage" smart part.
 * ShellFormLoaded, fired once the shell form loads, sets the title, closes the splash screen and
 * checks the protocol catalog through AddProtocolInfo, which can end the process. It then runs
 * configuration, registration and catalog actions, may open a project named by the first
 * command-line argument, and finally fills the start page. That last step uses the startPage field
 * set by Execute, so Execute must have run first. _startPageLoaded then lets later Execute calls
 * refresh the license information.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Utility;
using MelteRel.Application.Helpers;
using MelteRel.Application.Views;
using MelteRel.Infrastructure.Interface;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Services;
using OEMFDTContainer.Runtime;
using DTMCatalogData = OEMFDTContainer.Runtime.DTMCatalogData;
using ZallanexElectric.Cet.LookAndFeel;
using MelteRel.ApplicationBase.Common.Helpers;
using MelteRel.ApplicationBase.Common;
using Microsoft.Practices.CompositeUI.EventBroker;
using System.ComponentModel;
using MelteRel.ApplicationBase.Interface;
using MelteRel.Application.Properties;
using MelteRel.Modbus.Views;
using System.Runtime.Serialization.Formatters.Binary;


namespace MelteRel.Application.Actions
{
    /// <summary>
    /// CreateProjectOnLine runs this action again by this key when project creation is cancelled.
    /// </summary>
    [ActionProvider(@"SoMoveLite:\ShowLightStartPageAction")]
    public class ShowStartPageAction : ActionBase
    {
        #region Dependencies
        [ServiceDependency]
        public IShellUIService ShellService { private get; set; }

        [ServiceDependency]
        public IToolIdentity ToolIdentity { private get; set; }

        [ServiceDependency]
        public ICommunicationProtocolService ProtocolService { get; set; }

        /// <summary>
        /// Looked up from the WorkItem on every access rather than injected.
        /// </summary>
        public MelteRel.Infrastructure.Interface.Services.IActionCatalogService ActionCatalogService
        {
            get
            {
                return WorkItem.Services.Get<MelteRel.Infrastructure.Interface.Services.IActionCatalogService>();
            }
        }
        #endregion
        #region Private members
        /// <summary>
        /// Set by Execute and used afterwards by ShellFormLoaded.
        /// </summary>
        private StartPage startPage;
        /// <summary>
        /// Stays false until ShellFormLoaded finishes, so the first Execute does not load license
        /// info before startup has done so.
        /// </summary>
        private bool _startPageLoaded = false;
        #endregion

        public override bool Execute(object args)
        {
            // The close action can set Cancel, for example when closing is refused; in that case
            // the start page is not shown and Execute returns false.
            CancelEventArgs cancel = new CancelEventArgs(false);
            this.ActionCatalog.Execute("SoMove:\\Common\\CloseProjectAction", this.WorkItem, null, cancel);
            if (cancel.Cancel == true)
            {
                return false;
            }

            #region view Initialization/recovery
            // Hides the status bar, toolbars and menu bar so the start page stands alone in the
            // content panel.
            if (ShellService != null)
            {
                ShellService.GetShellHandle().ContentPanel.Visible = true;
                ShellService.MainStatusBarVisible = false;
                ShellService.MainToolbarVisible = false;
                ShellService.MainMenubarVisible = false;
                ShellService.ToolBarVisible = false;
            }

            // Reusing the smart part registered under "StartPage" keeps a single instance across
            // repeated calls.
            if (this.WorkItem.SmartParts["StartPage"] != null)
            {
                this.startPage = this.WorkItem.SmartParts["StartPage"] as StartPage;
            }
            else
            {
                this.startPage = this.WorkItem.SmartParts.AddNew<StartPage>("StartPage");
            }
            this.WorkItem.Workspaces["ShellWorkspace"].Show(this.startPage);

            // On later calls the license info is refreshed each time the page is shown again.
            if (_startPageLoaded)
            {
                startPage.LoadLicenseInfo();
            }

            #endregion

            return true;
        }

        #region Event handling

        [EventSubscription("topic://SplashScreenClosed")]
        public void SplashScreenClosed(object sender, EventArgs e)
        {
            // Keeps the status bar hidden after the splash screen closes.
            ShellService.MainStatusBarVisible = false;
        }

        [EventSubscription("topic://ShellFormLoaded")]
        public void ShellFormLoaded(object sender, EventArgs e)
        {
            Version myAppVer = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            if (myAppVer != null)
            {
                ShellService.Title = ToolIdentity.ProgramName + " " + myAppVer.Major.ToString() + "." + myAppVer.Minor.ToString();
                ShellService.Title = ShellService.Title + " " + Resources.SPECIFIC_VERSION_INFO;
            }

            // Reports 20 percent progress globally before the splash screen is closed.
            ZallanexElectric.Cet.LookAndFeel.SplashProgressEventArgs splashProgressEventArgs =
            new ZallanexElectric.Cet.LookAndFeel.SplashProgressEventArgs(Resources.Message_InitialiasingCommDrivers, 20, false);
            WorkItem.EventTopics["topic://SplashScreenProgress"].Fire(
                this, splashProgressEventArgs, WorkItem, PublicationScope.Global);

            this.WorkItem.Services.Get<ILookAndFeel>().CloseSplash();

            //Add ProtocolInfos
            AddProtocolInfo();

            // The same args object is checked below: if ConfigureShadowProject sets Cancel, no
            // command-line file is opened.
            CancelEventArgs args = new CancelEventArgs();
            this.ActionCatalog.Execute("SoMoveLite:\\ConfigureShadowProject", this.WorkItem, this, args);

            Form form = this.ShellService.GetShellHandle();
            // Setting TopMost and then clearing it raises the shell above other windows once and
            // restores normal stacking afterwards.
            form.TopMost = true;
            form.BringToFront();
            form.Focus();
            form.Activate();
            form.TopMost = false;
            this.ShellService.RefreshMainClientArea();

            // The licensing check runs here and may end the process.
            this.ActionCatalog.Execute("SoMoveLite:\\RegisterAction", this.WorkItem);

            this.ActionCatalog.Execute("SoMoveLite:\\AddVersionInfoAction", this.WorkItem);
            this.ShellService.RefreshMainClientArea();
            this.ActionCatalog.Execute("SoMove:\\Common\\UpdateCatalogAction", this.WorkItem, null, false);

            this.ActionCatalog.Execute("SoMove:\\Common\\DisplayExternalToolItemsAction", this.WorkItem, null, false);

            // Element 0 is the program itself, so only element 1, the first user argument, is
            // examined.
            string[] commandLineArgs = Environment.GetCommandLineArgs();
            // A .psx argument, in any letter case, opens that project and then shows the default
            // function.
            if (commandLineArgs.Length > 1 && !args.Cancel && Path.GetExtension(commandLineArgs[1]).Equals(".psx",StringComparison.InvariantCultureIgnoreCase))
            {
                this.ActionCatalog.Execute("SoMoveLite:\\OpenProjectLightModeAction", this.WorkItem, null, commandLineArgs[1]);
                this.ActionCatalog.Execute("DisplayDefaultFunctionAction", this.WorkItem);
            }

            else if (commandLineArgs.Length > 1 && !args.Cancel && !string.IsNullOrEmpty(commandLineArgs[1]) && Path.GetExtension(commandLineArgs[1]).Equals(".dat", StringComparison.InvariantCultureIgnoreCase))
            {
                // A .dat argument is opened read-only and deserialized through the custom binder.
                // Anything that is not a ScanDevicesPersistantInfo is ignored; otherwise its
                // LastSelectedDevice starts an online project.
                using (Stream SaveFileStream = System.IO.File.Open(commandLineArgs[1], FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    BinaryFormatter scanBinaryFormatter = new BinaryFormatter();
                    scanBinaryFormatter.Binder = new ScanDevicePersistanceUtility.PersistedDeviceInfoBinder();
                    ScanDevicesPersistantInfo scanArgs = scanBinaryFormatter.Deserialize(SaveFileStream) as ScanDevicesPersistantInfo;
                    if (scanArgs != null)
                    {
                        ActionEventArgs<OEMFDTContainer.Runtime.ScanIdentificationInfo> actionEventArgs = new ActionEventArgs<OEMFDTContainer.Runtime.ScanIdentificationInfo>(scanArgs.LastSelectedDevice);
                        this.CreateProjectOnLine(actionEventArgs);
                    }
                }
            }
            // These calls run whether or not a project was opened, and they need startPage set by
            // an earlier Execute.
            startPage.ShowInstalledDtmInfo();
            startPage.DisplayLastConnectedInfo();
            startPage.LoadLicenseInfo();
            // From now on Execute refreshes the license info whenever it shows the page.
            _startPageLoaded = true;
        }

        /// <summary>
        /// Closes the start page and asks for an online project. On success it switches to
        /// connected mode and announces the project; on cancel it shows the start page again.
        /// </summary>
        public void CreateProjectOnLine
        (
            ActionEventArgs<OEMFDTContainer.Runtime.ScanIdentificationInfo> scanInfo
        )
        {
            Guard.ArgumentNotNull(ActionCatalog, "ActionCatalogService");
            this.ActionCatalog.Execute("SoMoveLite:\\CloseStartPageAction", this.WorkItem);

            CancelEventArgs args = new CancelEventArgs();
            this.ActionCatalog.Execute("SoMove:\\Common\\CreateProjectOnlineAction", this.WorkItem, null, args);
            if (!args.Cancel)
            {
                // Processes pending window messages before the default function and connected mode
                // are shown.
                System.Windows.Forms.Application.DoEvents();
                this.ActionCatalog.Execute("DisplayDefaultFunctionAction", this.WorkItem);
                this.ActionCatalog.Execute("SoMove:\\Common\\SwitchToConnectedModeAction", this.WorkItem);

                EventTopic projectActiveTopic = this.WorkItem.EventTopics["ProjectActive"];
                if (projectActiveTopic != null)
                {
                    // Published globally, and only if the "ProjectActive" topic exists in this
                    // WorkItem.
                    projectActiveTopic.Fire(this, new ProjectEventArgs(), this.WorkItem, PublicationScope.Global);
                }
            }
            else
            {
                // Re-runs this class's Execute through its own action key.
                this.ActionCatalog.Execute("SoMoveLite:\\ShowLightStartPageAction", this.WorkItem);
            }
        }

        #endregion

        #region  Methods

        /// <summary>
        /// Queries the catalog for the three protocol identifiers, refreshing the catalog once if
        /// either mb list is empty, and ends the process when no usable protocol is found. All
        /// three protocols are registered with mbInfo as the default.
        /// </summary>
        void AddProtocolInfo()
        {
            BusProtocolInfo mbInfo = new BusProtocolInfo("59629A40-285F-11DB-A98B-0800200C9A66", null);
            BusProtocolInfo mbTCPInfo = new BusProtocolInfo("59629A41-285F-11DB-A98B-0800200C9A66", null);
            BusProtocolInfo canOpenInfo = new BusProtocolInfo("5ACF9421-8950-4D76-845D-0DBA019A4944", null);
            //Look for ModbusDTM 
            DTMCatalogData.DeviceTypeInfo[] InfoMBBusArray = CatalogService.Catalog.DeviceTypeSupportingProtocolQuery(mbInfo);
            DTMCatalogData.DeviceTypeInfo[] InfoMBTCPBusArray = CatalogService.Catalog.DeviceTypeSupportingProtocolQuery(mbTCPInfo);
            DTMCatalogData.DeviceTypeInfo[] InfoCanOpenBusArray = CatalogService.Catalog.DeviceTypeSupportingProtocolQuery(canOpenInfo);
            // Only the two mb lists trigger the refresh; an empty canOpen list does not.
            if (InfoMBBusArray.Length == 0 || InfoMBTCPBusArray.Length == 0)
            {
                ActionCatalogService.Execute("SoMove:\\Common\\UpdateCatalogAction", this.WorkItem, null, new object[] { true, true });
            }

            // The catalog is queried again so that the results reflect any refresh.
            InfoMBBusArray = CatalogService.Catalog.DeviceTypeSupportingProtocolQuery(mbInfo);
            InfoMBTCPBusArray = CatalogService.Catalog.DeviceTypeSupportingProtocolQuery(mbTCPInfo);
            InfoCanOpenBusArray = CatalogService.Catalog.DeviceTypeSupportingProtocolQuery(canOpenInfo);
            bool MBInstalled = false;
            if (InfoMBBusArray != null && InfoMBBusArray.Length != 0)
            {
                // Only the first matching device type is checked.
                MBInstalled = ApplicationBase.Common.Utility.ValidDtmInstance(InfoMBBusArray[0]);
            }
            else if(InfoMBTCPBusArray!=null && InfoMBTCPBusArray.Length!=0)
            {
                // The TCP list is consulted only when the first mb list is empty; a non-empty but
                // invalid first list leaves MBInstalled false.
                MBInstalled |= ApplicationBase.Common.Utility.ValidDtmInstance(InfoMBTCPBusArray[0]);
            }
            
            bool CANOpenInstalled = false;
            if (InfoCanOpenBusArray != null && InfoCanOpenBusArray.Length != 0)
            {
                CANOpenInstalled = ApplicationBase.Common.Utility.ValidDtmInstance(InfoCanOpenBusArray[0]);
            }

            
            //If No DTM instance has been installed, CloseSoMove
            if (!(MBInstalled || CANOpenInstalled))
            {
                // Neither protocol is usable, so the message is shown and the process ends.
                MessageService.Show(MelteRel.Application.Properties.Resources.Message_ModbusAndCANOpenDTMNotInstalled);
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
            else if (!MBInstalled)
            {
                DialogBoxHelper helper = new DialogBoxHelper();
                // Only canOpen is usable: answering No ends the process, and any other answer
                // continues.
                DialogResult dlgResult=helper.Show(MelteRel.Application.Properties.Resources.Title_InstallerInformation,MelteRel.Application.Properties.Resources.Message_ModbusDTMNotInstalled_Warning);
                if (dlgResult == DialogResult.No)
                {
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
            }
            // All three protocols are added whether or not their device types were found to be
            // installed.
            ProtocolService.BusProtocols.Add(mbInfo);
            ProtocolService.BusProtocols.Add(mbTCPInfo);
            ProtocolService.BusProtocols.Add(canOpenInfo);
            ProtocolService.DefaultBusProtocol = mbInfo;
        } 
        #endregion        
    }
}
