/*
 * Registers a print settings action that only tells the user the function is not supported.
 */
using System;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using MelteRel.ApplicationBase.Common.Properties;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;

namespace MelteRel.ApplicationBase.Common.Actions
{
    /// <summary>
    /// Action class that reports that print settings are not supported
    /// </summary>
    [ActionProvider("SoMove:\\Common\\PrintSettingsAction")]
    public class PrintSettingsAction : ActionBase
    {
        public override bool Execute(object args)
        {
            // Returning false reports that no settings action was performed.
            MessageService.Show(Resources.Message_FunctionNotSupported, Resources.Title_Dialog_Print, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return false;
        }
    }
}
