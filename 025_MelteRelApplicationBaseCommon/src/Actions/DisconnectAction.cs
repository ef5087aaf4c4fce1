/*
 * Shows a fixed message box and reports success. It does not touch the project, the device or any
 * service other than MessageService.
 */
using System;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;

namespace MelteRel.ApplicationBase.Common.Actions
{
    /// <summary>
    /// Action class to turn off the online mode of device 
    /// </summary>
    [ActionProvider("SoMove:\\Common\\DisconnectAction")]
    public class DisconnectAction : ActionBase
    {
        #region Action Method
        public override bool Execute(object args)
        {
            MessageService.Show("Disconenct Action Called !");
            // Returning true tells the action catalog the action completed.
            return true;
        }
        #endregion  Action Method
    }
}
