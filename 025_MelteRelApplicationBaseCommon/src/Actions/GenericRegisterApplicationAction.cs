using System;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;

namespace MelteRel.ApplicationBase.Common.Actions
{
    /// <summary>
    /// Action Class to Register Application in control Panel
    /// </summary>
    /// 
    [ActionProvider("SoMove:\\Common\\GenericRegisterAction")]
    public class GenericRegisterApplicationAction : ActionBase
    {
        #region Action Method

        /// <summary>
        /// Display GenericRegisterAction Message
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public override bool Execute(object args)
        {
            // Placeholder that only echoes the action identifier in a message box; nothing is
            // registered.
            MessageService.Show("SoMove:\\Common\\GenericRegisterAction");
            return true;
            
        }
        #endregion Action Method
    }
}
