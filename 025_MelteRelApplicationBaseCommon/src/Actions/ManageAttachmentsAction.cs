using System;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.WinForms;
using MelteRel.ApplicationBase.Common.Properties;

namespace MelteRel.ApplicationBase.Common.Actions
{
    /// <summary>
    /// Action Class for Manage Attachments.
    /// </summary>
    [ActionProvider("SoMove:\\Common\\ManageAttachmentAction")]
    public class ManageAttachmentsAction : ActionBase
    {
        #region Properties

        /// <summary>
        /// ShellUIService Dependency Property set by ServiceDependency Attribute
        /// </summary>
        /// 
        [ServiceDependency]
        public IShellUIService ShellService
        {
            get;
            set;
        }

        #endregion Properties

        #region Event Handler


        /// <summary>
        /// Command Handler for "SoMove::File::ManageAttachments"
        /// This method will be invoked by Command Manager when 
        /// Source/Project/Manage Attachments Menu Item is selected.
        /// </summary>
        /// <param name="sender">Invoker of this method</param>
        /// <param name="e">EventsArgs</param>
        /// 
        [CommandHandler("SoMove::File::ManageAttachments")]
        public void ManageAttachmentsCommandHandler(object sender, EventArgs e)
        {

            // ShellService is an optional dependency here, so it may be null.
            if (ShellService != null)
            {
                ShellService.RefreshMainClientArea();
            }
            Execute(null);
        }

        #endregion Event Handler

        #region Action Execution Method

        /// <summary>
        /// Plugin Component Method for Manage Attachment
        ///  Displays Project Attachment Dialog
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public override bool Execute(object args)
        {
            // Without an open project nothing happens, yet Execute still returns true.
            if (ProjectService.Project != null)
            {
                //Display Manage Attachment Tab in Project Properties Dialog
                this.ActionCatalog.Execute("SoMove:\\Common\\DisplayProjectPropertiesAction", WorkItem, null, 3);
            }            
            return true;
        }

        #endregion

    }
}
