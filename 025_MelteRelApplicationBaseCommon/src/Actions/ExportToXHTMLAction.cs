using System;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;

namespace MelteRel.ApplicationBase.Common.Actions
{
    /// <summary>
    /// Action class to export the data into XHTML document
    /// </summary>
    [ActionProvider("SoMove:\\Common\\ExportToXHTMLAction")]
    public class ExportToXHTMLAction : ActionBase
    {

        #region Action Method

        /// <summary>
        /// Display ExportToXHTMLAction Message
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public override bool Execute(object args)
        {
            // Placeholder that only shows the action identifier in a message box; no XHTML export
            // is done.
            MessageService.Show("SoMove:\\Common\\ExportToXHTMLAction");
            return true;
        }
        
        #endregion Action Method

    }
}
