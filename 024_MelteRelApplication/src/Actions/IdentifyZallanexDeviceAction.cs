using System;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.EventBroker;
using OEMFDTContainer.Runtime;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Common.Actions;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.Application.Helpers;
using MelteRel.Application.Properties;
using MelteRel.Infrastructure.Interface;
using System.Threading;
using MelteRel.ApplicationBase.Common.Helpers;


namespace MelteRel.Application.Actions
{
    [ActionProvider(true, "SoMoveLite:\\IdentifyZallanexDeviceAction")]
    public class IdentifyZallanexDeviceAction : ProgressActionBase
    {

        /// <summary>
        /// Set by the function-finished event or display callback; the wait loop polls it and
        /// resets it.
        /// </summary>
        bool completed;

        public override bool Execute(object args1)
        {
            var actionArgs = args1 as ActionEventArgs<ScanIdentificationInfo>;
            if (actionArgs != null)
            {
                ScanIdentificationInfo selectedDevice = actionArgs.Data;
                // Marks the identify use case for the duration of the run; it is cleared when the
                // display finishes and in Execute(sender, args).
                IDENTIFY_UC = "IDENTIFY";
                // Deep identification needs a project, so a temporary one is created when none is
                // open.
                if (ProjectService.Project == null) CreateTemporaryProject();
                var deviceArg = new ActionEventArgs<ScanIdentificationInfo>(selectedDevice);

                // Each step closes the project on failure, so a failed setup leaves no temporary
                // project open.
                if (!ExecuteActionWithSafeProjectClose("SoMoveLite:\\ConfigureDefaultConnectionPointAction", null)) return false;
                //create logical device, with Xml.
                if (!ExecuteActionWithSafeProjectClose("SoMoveLite:\\PairCompatibleDevicesAction", deviceArg)) return false;

                if (ProjectService.Project != null && ProjectService.ActiveNode != null && ProjectService.ActiveNode.IsZallanexDevice())
                {

                    using (var dtmproxy = ProjectService.ActiveNode.DTMListItem.OpenDTM())
                    {
                        // The device must be online before the DeepIdentify function can run on
                        // it.
                        dtmproxy.GoOnline();
                        string deepIdentifyFunction = MelteRel.Application.Helpers.Utility.GetFunctionID("DeepIdentify", ProjectService.ActiveNode);
                        if (string.IsNullOrEmpty(deepIdentifyFunction))
                        {
                            ProjectService.CloseProject(true);
                            return true;
                        }
                        // Clear any value left by a previous run's display callback before waiting.
                        completed = false;
                        // Completion arrives through the DeviceFunctionFinished event; the return
                        // value only says whether the call started.
                        bool success = ProjectService.ActiveNode.ExecuteFunction(deepIdentifyFunction, true);
                        if (!success) 
                        {
                            ProjectService.CloseProject(true);
                            return true;
                        }
                        //Events_DTMFunctionFinished is called asynchronously, after deepidentification call.
                        while (!completed)
                        {
                            System.Threading.Thread.Sleep(100);
                            System.Windows.Forms.Application.DoEvents();
                        }
                        // Reset so the next identification waits again.
                        completed = false;
                    }
                }

                return true;
            }
            return false;
        }

        public override void Execute(object sender, object args)
        {
            isExecuting = true;
            ExecuteWithProgress(args, Resources.Message_IdentiifcationInProgress, Resources.Title_Identify, true);
            isExecuting = false;
            // Cleared after the progress run ends.
            IDENTIFY_UC = string.Empty;
        }

        /// <summary>
        /// This function is called every time a DTM function ends on a device. it is used to track the termination of DeepIdentify function for a Zallanex compatible device
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        [EventSubscription("DeviceFunctionFinished")]
        public void Events_DTMFunctionFinished(object sender, DeviceFunctionEventArgs eventArgs)
        {
            // Any failed function ends the wait and closes the temporary project without a save
            // prompt, because IsNew and IsDirty are cleared first.
            if (!eventArgs.Success)
            {
                completed = true;
                ProjectService.IsNew = false;
                ProjectService.IsDirty = false;
                ActionCatalog.Execute("SoMove:\\Common\\CloseProjectAction", WorkItem);
                completed = true;
                return;
            }
            string deepIdentifyFunction = MelteRel.Application.Helpers.Utility.GetFunctionID("DeepIdentify", ProjectService.ActiveNode);
            // Only the DeepIdentify function on the active node finishes the wait. Other
            // successful functions are ignored.
            if (!string.IsNullOrEmpty(deepIdentifyFunction) &&
                eventArgs.DeviceId.Equals(ProjectService.ActiveNode.Id) &&
                eventArgs.FunctionId.Equals(deepIdentifyFunction))
            {
                //display the device identification in view (which will not execute DeepIdentify function once again anymore) 
                ShellService.GetShellHandle().BeginInvoke(new InvokeDeviceIdentification(DisplayDeviceIdentification), new object[] { eventArgs});
                completed = true;
            }
        }
        private delegate void InvokeDeviceIdentification(DeviceFunctionEventArgs args);
        /// <summary>
        /// This function display the identification of the device upon the end of the DeepIdentify function.
        /// </summary>
        /// <param name="eventArgs"></param>
        private void DisplayDeviceIdentification(DeviceFunctionEventArgs eventArgs)
        {
            System.Windows.Forms.Cursor previousCursor = System.Windows.Forms.Cursor.Current;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            //Since these devices share the same DTM, DTM_DeviceTypeID is not the only one to use to discriminate the device type; 
            //The DTM must use the specific device id in NVM to tell it is one specific device type
            //This is what do the USERDEFINEDFUNCTION ID equals "Identify information". It is not HMI_DeviceTypeID but 32-bits id.
            string identifyUserDefinedFunctionID = MelteRel.Application.Helpers.Utility.GetFunctionID("Identify information", ProjectService.ActiveNode);
            try
            {
                // Without the "Identify information" function nothing is shown, but the project is
                // still closed.
                if (!string.IsNullOrEmpty(identifyUserDefinedFunctionID))
                {
                    CloseProgress();
                    //Function will return false if the equipment is not in its DTM catalog matching (for identification using the specific id )
                    //In this case, it will bring its agnostic view, where the user can bind it to a legacy algorithm matching DTM, or to the device type database base on HMI_DTM_DeviceTypeId
                    ProjectService.ActiveNode.ExecuteFunction(identifyUserDefinedFunctionID, true);

                }
            }
            finally
            {
                // Always clears the use case, releases the wait and closes the temporary project
                // without a save prompt, even if identification throws.
                IDENTIFY_UC = string.Empty;
                completed = true;
                ProjectService.IsNew = false;
                ProjectService.IsDirty = false;
                ActionCatalog.Execute("SoMove:\\Common\\CloseProjectAction", WorkItem);
                System.Windows.Forms.Cursor.Current = previousCursor;
            }
        }

        private bool ExecuteActionWithSafeProjectClose(string actionName, ActionEventArgs<ScanIdentificationInfo> args)
        {

            // On failure the project is closed, which also drops a temporary one created for
            // identification.
            var result = ExecuteActionWithStatus(actionName, args);

            if (!result)
                ProjectService.CloseProject(true);

            return result;
        }

        private void CreateTemporaryProject()
        {

            // The project is created at a temp path, so it is never written to the user's own
            // project location.
            string fileName = FileHelper.CheckAndGetProjectTempPath();
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            base.ProjectService.CreateProject(fileName);
            // Lets pending project creation events run before the next actions use the project.
            System.Windows.Forms.Application.DoEvents();
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }





    }
}
