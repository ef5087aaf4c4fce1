/*
 * Runs the device-selection wizard and hosts the DTM user interface that is opened from it. When
 * the view is set, the presenter shows the selection screen and fills it with catalog device
 * types. For each bus protocol it keeps device-type DTMs that the PS3 database supports, and it
 * removes duplicate names. Create publishes the chosen device on the "DeviceSelected" topic.
 * Moving to the Topology page registers this presenter as the environment's GUI callback, creates
 * a temporary project and runs the active node's topology function, so the DTM calls back into
 * OpenWindow, OpenDialog and ShowDialog. Close and Presenter_ViewClosed share the closed flag, so
 * teardown started on one side is not repeated when the other side's event arrives.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.EventBroker;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;
using DTMDialog = OEMFDTContainer.Runtime.Callbacks.DTMDialog;
using OEMFDTContainer.Runtime.DTMCatalogData;
using MelteRel.ApplicationBase.Common.Constants;
using MelteRel.ApplicationBase.Common.Helpers;
using MelteRel.ApplicationBase.Common.Properties;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.DeviceManagement;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.ApplicationBase.Module.FDT;
using MelteRel.ApplicationBase.Module.Views;
using MelteRel.Infrastructure.Interface;
using MelteRel.Infrastructure.Interface.Services;
using EventArgs = System.EventArgs;

namespace MelteRel.ApplicationBase.Common.Views
{
    public class ProjectWizardPresenter : Presenter<IProjectWizard>, IEnvironmentGui
    {
        /// <summary>
        /// One-shot flag set by Close and by Presenter_ViewClosed after teardown; the next
        /// ViewClosed from the hosted topology screen sees it, clears it and returns without
        /// releasing or closing anything again.
        /// </summary>
        private bool closed;
        /// <summary>
        /// Value that GetTopologyFunctionID returns when the active node has no topology function;
        /// NavigateScreen reports an error instead of executing it.
        /// </summary>
        private const string INVALID_FUNCTION_ID = "-1";
        private const string HELP_TOPIC_ID = "3";
        /// <summary>
        /// Message Box service dependency.
        /// </summary>
        [ServiceDependency]
        public IMessageBoxService MessageService { get; set; }
        /// <summary>
        /// Catalog Service dependency.
        /// </summary>
        [ServiceDependency]
        public ICatalogService CatalogService { get; set; }
        /// <summary>
        /// Communication Protocol Service Dependency.
        /// </summary>
        [ServiceDependency]
        public ICommunicationProtocolService ProtocolService { get; set; }
        /// <summary>
        /// PS3 database service dependency.
        /// </summary>
        [ServiceDependency]
        public IPS3DBService PS3DBService { get; set; }
        /// <summary>
        /// Help Service Dependency.
        /// </summary>
        [ServiceDependency]
        public IHelpService HelpService { get; set; }

        /// <summary>
        /// Shell UI service dependency.
        /// </summary>
        [ServiceDependency(Required = true, Type = typeof(IShellUIService))]
        public IShellUIService ShellService { get; set; }

        /// <summary>
        /// Runs once the view is attached, so the wizard always opens on device selection with the
        /// list already filled.
        /// </summary>
        protected override void OnViewSet()
        {
            base.OnViewSet();
            View.ShowDeviceSelectionScreen();
            UpdateDeviceList(true);
        }

        public void Create(DeviceTypeInfo deviceTypeInfo)
        {
            // A null selection only shows the "select a device" message; no event is fired.
            if (deviceTypeInfo == null)
            {
                MessageService.Show(Resources.Message_SelectDevice, Resources.Message_Title_SelectDevice, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            EventArgs<DeviceTypeInfo> eventArgs = new EventArgs<DeviceTypeInfo>(deviceTypeInfo);

            // The topic is looked up by name, and if this WorkItem has no such topic the selection
            // is silently dropped.
            EventTopic topic = WorkItem.EventTopics["DeviceSelected"];
            if (topic != null)
            {
                // Global scope lets subscribers outside this WorkItem receive the selected device.
                topic.Fire(this, eventArgs, this.WorkItem, PublicationScope.Global);
            }
        }

        public void ShowHelp(string helpTopic)
        {
            HelpService.DisplayHelp(HelpNavigator.Topic, helpTopic);
        }

        public void Close()
        {
            // The flag is set before the view closes, so a ViewClosed raised by the topology
            // screen during this teardown returns early.
            closed = true;
            CloseView();
            // reset the un-defined screen to default case
            IProjectService projectService = WorkItem.Services.Get<IProjectService>();
            IContextService contextService = WorkItem.Services.Get<IContextService>();
            var environment = projectService.Environment as EnvironmentCallBack;
            if (environment != null)
            {
                // Undoes the SetEnviromentGUICallback made in NavigateScreen, so later DTM UI
                // requests no longer reach this presenter.
                environment.RevertToDefaultCallback();
            }
            // The active node's context is unregistered only if it is still registered, which
            // avoids failing on a context already removed.
            if (projectService.ActiveNode != null && contextService.ContextExists(projectService.ActiveNode.ContextId))
            {
                contextService.UnRegisterContext(projectService.ActiveNode.ContextId);
            }
            if (projectService.Project != null)
                projectService.CloseProject(true);
        }

        public void UpdateCatalogue()
        {
            IActionCatalogService actionCatalogService =
                WorkItem.Services.Get<IActionCatalogService>();
            // Runs the catalog update action and then rebuilds the list, so newly catalogued DTMs
            // appear without reopening the wizard.
            actionCatalogService.Execute(@"SoMove:\Common\UpdateCatalogAction", WorkItem, null, true);

            UpdateDeviceList(true);
        }

        /// <summary>
        /// Navigates to the screen based on input
        /// </summary>
        public void NavigateScreen(WizardPageEnum activeScreen, DeviceTypeInfo deviceTypeInfo)
        {

            // Only the Topology page has work to do; any other page value returns immediately.
            if (activeScreen == WizardPageEnum.Topology)
            {
                IProjectService projectService = WorkItem.Services.Get<IProjectService>();
                var environment = projectService.Environment as EnvironmentCallBack;
                if (environment == null)
                {
                    // The environment must be an EnvironmentCallBack, because the hosted DTM
                    // windows and dialogs are routed through it to this presenter.
                    throw new Exception(Resources.DT_Exception_CallBackIsNull);
                }
                environment.SetEnviromentGUICallback(this);
                string projectTempPath = FileHelper.CheckAndGetProjectTempPath();
                // If a project already exists, the method returns before creating a second one,
                // and the callback registration above stays in place.
                if (projectService.Project != null)
                    return;

                Cursor.Current = Cursors.WaitCursor;
                bool isSuccess = projectService.CreateProject(projectTempPath, deviceTypeInfo);
                // Pumps pending window messages after the possibly long project creation, so the
                // UI repaints before the topology function runs.
                Application.DoEvents();
                if (isSuccess && projectService.Project != null)
                {
                    string functionID = projectService.ActiveNode.GetTopologyFunctionID();
                    // Example: if GetTopologyFunctionID returns "-1", an "unexpected error"
                    // message is shown, the cursor is restored and nothing is executed.
                    if (functionID == INVALID_FUNCTION_ID)
                    {
                        MessageService.Show(Resources.Message_UnexpectedError, Resources.Title_Dialog_Device, MessageBoxButtons.OK,
                                    MessageBoxIcon.Stop);
                        Cursor.Current = Cursors.Default;

                        return;
                    }
 
                    // Executing the function is what makes the DTM call OpenWindow or OpenDialog
                    // on this presenter.
                    projectService.ActiveNode.ExecuteFunction(functionID);
                }
                // Restores the cursor on the normal path, including when creation failed; an
                // exception thrown earlier leaves the wait cursor set.
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Update the device list with the supported device DTMs
        /// </summary>
        public void UpdateDeviceList(bool filterNonSupportedDevices)
        {
            // Example: if two protocols both return a device type named "A", only the first one
            // found is kept, following the order of ProtocolService.BusProtocols.
            List<DeviceTypeInfo> devices = new List<DeviceTypeInfo>();

            foreach (BusProtocolInfo proto in ProtocolService.BusProtocols)
            {
                DeviceTypeInfo[] currentDevices = CatalogService.QueryForDeviceTypeRequiringProtocol(proto);
                foreach (DeviceTypeInfo info in currentDevices)
                {
                    // Only device DTMs are listed, and only those the PS3 database reports as
                    // supported; DTMs of other types are skipped.
                    if (info.DTMType == DTMType.Device && PS3DBService.SupportsFdtSoMove(info))
                    {
                        if (!devices.Exists(device => info.Name == device.Name))
                        {
                            devices.Add(info);
                        }
                    }
                }
            }
            // Even an empty list is passed to the view, so a catalog with no supported devices
            // shows an empty selection screen.
            View.DisplayDevices(devices);
            View.SetDeviceSelectionView();
        }

        public string GetWindowCaption(string dtmID, string defaultCaption, bool defaultCaptionIsApplicationID)
        {
            // The DTM identity and the flags are ignored; the caption proposed by the caller is
            // used unchanged.
            return defaultCaption;
        }

        public IEnvironmentDialog OpenDialog(string dtmID, string caption, bool captionIsApplicationID, bool sizable, IEnvironmentWindowCallback callback)
        {
            // The dialog opens centred on its parent, and it receives the shell's handle.
            return new ActiveXHostWindow(dtmID, caption, sizable, callback, true,
                                         true)
                                         {
                                             StartPosition = FormStartPosition.CenterParent,
                                             ShellHandle = ShellService.GetShellHandle()
                                         };
        }

        public IEnvironmentWindow OpenWindow(string dtmID, string caption, bool captionIsApplicationID, bool sizable, IEnvironmentWindowCallback callback)
        {
            // Each window gets a fresh smart-part ID ("DeviceView" followed by a generated "W"
            // ID), so opening the window again does not collide with an earlier instance.
            DeviceView2 topologyScreen = WorkItem.SmartParts.AddNew<DeviceView2>("DeviceView" +
                                        Interface.Helper.GenerateUniqueId("W"));
            // Subscribing here lets the closing of the topology screen tear down the wizard
            // through Presenter_ViewClosed.
            topologyScreen.Presenter.ViewClosed += Presenter_ViewClosed;
            View.ShowTopologyScreen(topologyScreen, caption);
            // Storing the DTM's callback on the hosted presenter lets that presenter report
            // closing back to the DTM.
            topologyScreen.Presenter.CloseCallBack = callback;
            return topologyScreen.Presenter;
        }

        /// <summary>
        /// Every DTM message is shown with the buttons, icon and default button it asked for, and
        /// the button the user chose is reported back.
        /// </summary>
        public DTMDialog.ResultMessageEnum ShowDialog(string dtmID, string text, string caption, DTMDialog.MessageButtonsEnum buttons, DTMDialog.MessageTypeEnum icon, DTMDialog.DefaultMessageButtonsEnum defaultButton, string helpFile, string helpContext)
        {
            // Translates the DTM's button, icon and default-button enums into their WinForms
            // equivalents.
            MessageInformation message = MessageTranslator.GetTranslatedMessage(text, buttons, icon, defaultButton);
            DialogResult result = MessageService.Show(text, caption, message.Buttons, message.Icon, message.DefaultButton);
            return MessageTranslator.TranslateResult(result);
        }

        /// <summary>
        /// validate the dtm components in DTMInstancelist
        /// </summary>
        public bool ValidateInstance(DeviceTypeInfo deviceTypeInfo)
        {
            // Shows a "DTM not installed" message and returns false when the selected device's DTM
            // instance is invalid.
            if (!Utility.ValidDtmInstance(deviceTypeInfo))
            {
                MessageService.Show(Resources.Message_DTMNotInstalled,
                                    Resources.Title_Dialog_Device, MessageBoxButtons.OK,
                                    MessageBoxIcon.Stop);
                return false;
            }
            return true;
        }

        public bool ValidateInstance(string selectedProtocol)
        {
            string guid = string.Empty;
            // Known protocol names map to fixed GUIDs; any other name leaves guid empty, and the
            // method then returns true without checking anything.
            if (selectedProtocol == "Modbus Serial")
            {
                guid = "59629A40-285F-11DB-A98B-0800200C9A66";
            }
            else if (selectedProtocol == "Modbus TCP")
            {
                guid = "59629A41-285F-11DB-A98B-0800200C9A66";
            }
            else if (selectedProtocol == "CANopen")
            {
                guid = "5ACF9421-8950-4D76-845D-0DBA019A4944";
            }

            if (!String.IsNullOrEmpty(guid))
            {
                BusProtocolInfo busProtocolInfo = new BusProtocolInfo(guid, null);
                DeviceTypeInfo[] deviceTypeInfos = CatalogService.Catalog.DeviceTypeSupportingProtocolQuery(busProtocolInfo);
                // Validation fails if the catalog has no device type for the protocol or if the
                // first one returned is invalid. For example, "CANopen" with no catalog entry
                // shows the communication-DTM error naming "CANopen" and returns false.
                if (deviceTypeInfos == null || deviceTypeInfos.Length == 0 ||
                    !Utility.ValidDtmInstance(deviceTypeInfos[0]))
                {
                    MessageService.Show(String.Format(Resources.Message_CommunicationDTMError, selectedProtocol),
                                        Resources.Title_InstallerInformation, MessageBoxButtons.OK,
                                        MessageBoxIcon.Stop);
                    return false;
                }
            }

            return true;
        }




        private void Presenter_ViewClosed(object sender, EventArgs e)
        {
            // This path is taken when Close started the teardown: the flag is consumed and nothing
            // else happens.
            if (closed)
            {
                closed = false;
                return;
            }
            // The topology screen closed on its own, so the presenter releases it, closes the
            // wizard and reverts the environment callback. It then sets the flag so that the next
            // ViewClosed is skipped.
            View.ReleaseTopologyScreen();
            CloseView();
            var environment = WorkItem.Services.Get<IProjectService>().Environment as EnvironmentCallBack;
            if (environment != null)
            {
                // reset the un-defined screen to default case
                environment.RevertToDefaultCallback();
                closed = true;
            }
        }

        public bool IsTopologyDialogNotSupported(string progId)
        {
            bool propertyValue;
            // A missing or non-boolean property value makes TryParse yield false, so the topology
            // dialog is treated as supported.
            bool.TryParse(PS3DBService.GetPropertyValue("\\TopologyDialogNotRequired", progId), out propertyValue);
            return propertyValue;
        }
    }
}
