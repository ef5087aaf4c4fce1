using System;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;

namespace MelteRel.ApplicationBase.Common.Actions
{
    /// <summary>
    /// Action class to Display Device Preference
    /// </summary>
    [ActionProvider("SoMove:\\Common\\DisplayToolPreferencesAction")]
    public class DisplayToolPreferencesAction : ActionBase
    {
        /// <summary>
        /// Displays the Tool Preferences message
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public override bool Execute(object args)
        {
            // Placeholder: it shows a message only and opens no preferences dialog.
            MessageService.Show("Tool Preferences");
            return true;
        }
    }
}
