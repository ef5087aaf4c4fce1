using System;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;

namespace MelteRel.ApplicationBase.Common.Actions
{
    /// <summary>
    /// Action class to Start with device
    /// </summary>
    [ActionProvider("SoMove:\\Common\\DisplayGettingStartedAction")]
    public class DisplayGettingStartedAction : ActionBase
    {
        /// <summary>
        /// This function displays  messages to get the device to start
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public override bool Execute(object args)
        {
            // Placeholder that only echoes the action identifier in a message box.
            MessageService.Show("SoMove:\\Common\\DisplayGettingStartedAction");
            return true;
        }
    }
}
