using System;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;

namespace MelteRel.ApplicationBase.Common.Actions
{
    /// <summary>
    /// Action class to get more information about network/topology and connection 
    /// </summary>
    [ActionProvider("SoMove:\\Common\\EditConnectionAction")]
    public class EditConnectionAction : ActionBase
    {
        /// <summary>
        /// Displays the EditConnectionAction message. 
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public override bool Execute(object args)
        {
            // Placeholder that only echoes the action identifier in a message box; no connection
            // is edited.
            MessageService.Show("SoMove:\\Common\\EditConnectionAction");
            return true;
        }
    }
}
