/*
 * When the project has an active device that is online, looks up that device's function for the
 * "Connect" key and runs it through an opened DTM proxy. If running the function throws, the
 * device is sent offline and the action reports failure; every other path reports success.
 */
using System;
using OEMFDTContainer.Runtime;
using MelteRel.ApplicationBase.Common.Actions;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Interface.Enumerations;
using OEMFDTContainer.Runtime.Xml;


namespace MelteRel.Application.Actions
{
    [ActionProvider("SoMove:\\Common\\SwitchToConnectedModeAction")]
    public class SwitchToConnectedModeAction : ActionBase
    {
        const string CONST_STAYCONNECTED = "Connect";
        /// <summary>
        /// A function id equal to this value means the device exposes no "Connect" function, so
        /// nothing is run and the action still returns true.
        /// </summary>
        const string CONST_NOFUNCPRESENT = "-1";

        /// <summary>
        /// Executes this action and provides the given data to execute action logic.
        /// </summary>
        /// <param name="args">The data given to this action.</param>
        /// <returns>
        /// 	<b>True</b> if the action successfully executes,
        /// 	<b>False</b> if the execution should be aborted.
        /// </returns>
        public override bool Execute(object args)
        {
            if (ProjectService.Project != null && ProjectService.ActiveNode != null && ((IDeviceBase)ProjectService.ActiveNode).IsOnline)
            {
                string lFuncId = Utility.GetFunctionId(ProjectService.ActiveNode, CONST_STAYCONNECTED);
                if (lFuncId != CONST_NOFUNCPRESENT)
                {
                    if (ProjectService.ActiveNode != null)
                    {
                        // The proxy is disposed when the using block ends, including on the early
                        // false return from the catch.
                        using (IDTMProxy _proxy = ((IDeviceBase)ProjectService.ActiveNode).DTMListItem.OpenDTM())
                        {
                            try
                            {
                                _proxy.ExecuteFunction(lFuncId);
                            }
                            catch (Exception)
                            {
                                // Any exception from the function puts the device offline, passing
                                // true, before the action reports failure.
                                _proxy.GoOffline(true);
                                return false;
                            }
                        }
                    }

                }
            }
            // Reached when there is no project or active node, the device is offline, no function
            // exists, or the function ran without throwing.
            return true;
        }
    }
}
