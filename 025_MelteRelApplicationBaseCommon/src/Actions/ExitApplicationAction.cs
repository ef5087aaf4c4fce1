using System;
using System.ComponentModel;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;
using MelteRel.ApplicationBase.Common.Services;
using MelteRel.ApplicationBase.Common.Properties;
using Microsoft.Practices.CompositeUI;

namespace MelteRel.ApplicationBase.Common.Actions
{
    /// <summary>
    /// Action class to exit the application 
    /// </summary>
    [ActionProvider("SoMove:\\Common\\ExitApplicationAction")]
    public class ExitApplicationAction : ActionBase
    {

        #region Properties

        /// <summary>
        /// Device private properties for retrieving isSynchronized Value
        /// </summary>
        /// 
        [ServiceDependency(Required = true, Type = typeof(IDevicePrivatePropertyService))]
        public IDevicePrivatePropertyService DevicePrivatePropertyService
        {
            get;
            set;
        }
        #endregion Properties

        #region Action Method
        /// <summary>
        /// This function perform close project action to make sure whether or not project is saved, before exiting application. 
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public override bool Execute(object args)
        {
            //If subscribe to Property Serivce than dont allow to close the application.

            if (this.DevicePrivatePropertyService.GetProperty("isSynchronized").Equals("YES"))
            {
                // Exit is refused while the device is synchronized, so the user must disconnect
                // first.
                MessageService.Show(Resources.Message_DisconnectBeforeExit, Resources.Title_Dialog_Exit, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            CancelEventArgs eArgs = new CancelEventArgs();
            eArgs.Cancel = false;
            // CloseProjectAction gets the chance to prompt for saving; if the user cancels, exit
            // is aborted.
            this.ActionCatalog.Execute("SoMove:\\Common\\CloseProjectAction", this.WorkItem, null, eArgs);
            if (eArgs.Cancel)
            {
                return false;
            }
            return true;
        }

        public override void Execute(object sender, object args)
        {
            // The flag is set only while Execute runs, so code reached from CloseProjectAction can
            // tell this close is part of an exit.
            IsApplicationExiting = true;
            bool returnValue = Execute(args);
            CancelEventArgs cancelArgs = args as CancelEventArgs;
            if (cancelArgs != null)
            {
                // Passes the refusal back to the caller, for example a closing form, by setting
                // Cancel.
                cancelArgs.Cancel = !returnValue;
            }
            IsApplicationExiting = false;
        }
        #endregion  Action Method
    }
}
