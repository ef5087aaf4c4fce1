/*
 * Ties the device workspace to a toolbar parameter. When a device control hosting an ActiveX
 * control is activated, the active node's context is looked up and its property provider is asked
 * for the toolbar path property. Property change notifications are filtered down to that same
 * path. Execute itself does nothing and reports success.
 */
using System;
using System.Windows.Forms;
using OEMFDTContainer.Runtime.ActiveX;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.PropertyManagement;
using MelteRel.Infrastructure.Interface;

namespace MelteRel.Application.Actions
{
    [ActionProvider("SoMoveLite:\\ManageDeviceToolBarAction")]
    public class ManageDeviceToolBarAction : ActionBase
    {
        /// <summary>
        /// Property path requested on activation and compared with the key of each change
        /// notification; both handlers depend on this exact string.
        /// </summary>
        private const string TOOLBAR_PARAM_PATH = "ATVXXXX#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel MDL#Environment|CFG#DTMToolbar|ATB#toolStripControlPath";

        public override bool Execute(object args)
        {
            return true;
        }

        public void DeviceControlActivated(Object sender, EventArgs args)
        {
            Control control = sender as Control;
            // Only the first child control is examined, and only when it is an ActiveXHost whose
            // OCX is a Windows Forms Control.
            if ((control != null) && (control.Controls.Count != 0))
            {
                ActiveXHost activeXHost = control.Controls[0] as ActiveXHost;

                if (activeXHost != null && activeXHost.GetOcx() is Control)
                {
                    // The active node is cast to IContext to get its id, and the registered
                    // context is then fetched from the context service by that id.
                    IContext activedNodeContext = ContextService.GetContext(((IContext)ProjectService.ActiveNode).ContextId);
                    if (activedNodeContext != null)
                    {
                        IPropertyProvider activedNodePropertyProvider = activedNodeContext.GetPropertyProvider();

                        if (activedNodePropertyProvider != null)
                        {
                            activedNodePropertyProvider.GetProperty(TOOLBAR_PARAM_PATH);
                        }
                    }
                }
            }
        }

        public void InformationChanged(object sender, EventArgs<System.Collections.Generic.KeyValuePair<string, string>> args) 
        {
            // The sender is expected to be a context id string; non-string senders and the "FDT"
            // context registered by ManageLocalContextAction are ignored.
            string contextID = sender as string;

            if (contextID == null)
            {
                return;
            }

            if (contextID == "FDT")
            {
               return;                
            }

            if (args.Data.Key == TOOLBAR_PARAM_PATH)
            {
                var controlsSite = WorkItem.Workspaces["DeviceWorkSpace"];
                var activeSmartPart = controlsSite.ActiveSmartPart;
            }
        }
    }
}
