/*
 * Opens the monitoring function of the active device. The first standard DTM function whose
 * ApplicationID is Monitor is executed, unless the DTM's GUI is already open. The shell's content
 * panel is hidden and its layout suspended around that call, then restored.
 */
using System;
using Microsoft.Practices.CompositeUI;
using MelteRel.ApplicationBase.Common.Actions;
using MelteRel.ApplicationBase.Interface.Enumerations;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.Infrastructure.Interface;
// For MelteRel OEM, use OEMFDTContainer instead of FDTContainer
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Xml;
using OEMFDTContainer.Runtime.Exceptions;
using MelteRel.ApplicationBase.Common.DataObjects;

namespace MelteRel.Application.Actions
{
    [ActionProvider("DisplayDefaultFunctionAction")]
    public class DisplayDefaultFunctionAction : ProgressActionBase
    {

        #region Public Functions

        public override Boolean Execute(object args)
        {
            // Both an open project and an active node are required; otherwise nothing is opened
            // and false is returned.
            if (ProjectService.Project == null || ProjectService.ActiveNode == null)
                return false;
            DTMStandardFunction pressureMonitorFunc = null;

            using (IDTMProxy activeProxy = ((IDeviceBase)ProjectService.ActiveNode).DTMListItem.OpenDTM())
            {
                DTMFunctionCollection DfunColl = activeProxy.DTMFunctions;

                // Only the first Monitor function is used, and later ones are ignored.
                foreach (DTMStandardFunction DStandardFun in DfunColl.StandardFunctions)
                {
                    if (DStandardFun.ApplicationID == DTMStandardFunction.ApplicationIDEnum.Monitor)
                    {
                        pressureMonitorFunc = DStandardFun;
                        break;
                    }
                }

                if (pressureMonitorFunc != null)
                {
                    bool isGUIOpen = activeProxy.IsGUIOpened;
                    this.ShellService.GetShellHandle().Refresh();
                    // An already open GUI is left as it is, so a repeated call does not execute
                    // the function again.
                    if (!isGUIOpen)
                    {
                        this.ShellService.GetShellHandle().ContentPanel.Visible = false;
                        this.ShellService.GetShellHandle().SuspendLayout();
                        ((IDeviceBase)this.ProjectService.ActiveNode).ExecuteFunction(((DTMFunctionElement)pressureMonitorFunc).FunctionID.ToString());
                        this.ShellService.GetShellHandle().ResumeLayout();
                        this.ShellService.GetShellHandle().ContentPanel.Visible = true;
                    }
                }
            }
            // True is also returned when the device has no Monitor function at all.
            return true;
        }
        #endregion

        /// <summary>
        /// Sender and args are ignored; the work runs through ExecuteWithBusyStatus with a null
        /// argument.
        /// </summary>
        public override void Execute(object sender, object args)
        {
            ExecuteWithBusyStatus(null);
        }
    }
}
