using System;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;

namespace MelteRel.ApplicationBase.Common.Actions
{
    /// <summary>
    /// Action class to invoke downloadconfig.dtm.
    /// </summary>
    [ActionProvider("SoMove:\\Common\\DownloadConfigAction")]
    public class DownloadConfigAction : ActionBase
    {
        /// <summary>
        /// Displays the DownloadConfigAction message.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public override bool Execute(object args)
        {
            // Placeholder that only echoes the action identifier in a message box; nothing is
            // downloaded.
            MessageService.Show("SoMove:\\Common\\DownloadConfigAction");
            return true;
        }
    }
}
