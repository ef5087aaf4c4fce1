/*
 * Updates the device catalogue when the catalogue service reports a change or a caller forces it,
 * showing a progress dialog during the update. The two-argument Execute reads force and top-most
 * flags from its argument, blocks re-entry and calls the one-argument Execute. That method asks
 * the user first only for an unforced change. While the dialog is shown, the service's progress
 * event feeds it and its updated event cancels it. Both handlers are attached only for the time
 * the dialog is open, and a lock serializes runs on the same instance.
 */
namespace MelteRel.ApplicationBase.Common.Actions
{
    using System;
    using System.Windows.Forms;
    using Microsoft.Practices.CompositeUI;

    using MelteRel.ApplicationBase.Interface;
    using MelteRel.ApplicationBase.Interface.Actions;
    using MelteRel.Infrastructure.Interface;
    using MelteRel.ApplicationBase.Common.Views;
    using MelteRel.ApplicationBase.Interface.Services;

    [ActionProvider("SoMove:\\Common\\UpdateCatalogAction")]
    public class UpdateCatalogueAction : ActionBase
    {
        #region Service Dependencies
        [ServiceDependency]
        public IShellUIService ShellService { get; set; }
        #endregion
        
        #region Fields
        /// <summary>
        /// Progress dialog for the current update; both event handlers forward to it, so it is
        /// created before they are attached.
        /// </summary>
        private CatalogUpdater catalogUpdater;
        /// <summary>
        /// Set by the two-argument Execute and reset to false after each run; when true, the update
        /// runs without asking even if nothing changed.
        /// </summary>
        private bool forceUpdate;
        private bool topMost;
        private object lockObject = new object();
        #endregion

        #region Action Methods
        public override bool Execute(object args)
        {
            lock (this.lockObject)
            {
                // Without a catalogue service there is nothing to update, and this counts as
                // success.
                if (CatalogService == null)
                {
                    return true;
                }
                
                if (CatalogService.Changed || forceUpdate)
                {
                    DialogResult status = DialogResult.OK;

                    // The user is asked only about a change that was not forced; a forced update
                    // skips the question.
                    if (CatalogService.Changed && !forceUpdate)
                    {
                        //A dialog box could stay invisible until the main menu is ready to receive handles,
                        //so refresh the main client area first.
                        ShellService.RefreshMainClientArea();
                        status = MessageService.Show(Properties.Resources.Message_CatalogChanged, Properties.Resources.Title_UpdateCatalog, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);                        

                        ShellService.RefreshMainClientArea();
                    }

                    // Cancelling the question returns false and leaves the catalogue as it was.
                    if (status == DialogResult.OK)
                    {
                        catalogUpdater = new CatalogUpdater();
                        CatalogService.Update();

                        CatalogService.CatalogueUpdated += new EventHandler(this.CatalogueUpdated);
                        CatalogService.CatalogueProgress += this.CatalogueProgress;
                        
                        catalogUpdater.ShowDialog(this.ShellService.GetShellHandle());

                        // Handlers are detached once the dialog returns so later catalogue events
                        // do not reach this finished dialog.
                        CatalogService.CatalogueUpdated -= new EventHandler(this.CatalogueUpdated);
                        CatalogService.CatalogueProgress -= this.CatalogueProgress;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private void CatalogueProgress(object sender, OEMFDTContainer.Runtime.ProgressEventArgs e)
        {
            catalogUpdater.Update(sender, e);
        }

        private void CatalogueUpdated(object sender, EventArgs e)
        {
            catalogUpdater.Cancel();
        }


        /// <summary>
        /// args may be a bool force flag, or an object array whose first two slots hold the force
        /// and top-most flags. For example, new object[] { true, false } forces an update. Any
        /// other value, or an array shorter than two, leaves the flags unchanged.
        /// </summary>
        public override void Execute(object sender, object args)
        {
            if (isExecuting)
            {
                return;
            }
            try
            {
                isExecuting = true;
                if (args is bool)
                {
                    this.forceUpdate = (bool)args;
                    this.topMost = false;
                }
                else if (args is object[])
                {
                    object[] argArray = args as object[];
                    if (argArray != null && argArray.Length >= 2)
                    {
                        if (argArray[0] is bool)
                        {
                            this.forceUpdate = (bool)argArray[0];
                        }
                        if (argArray[1] is bool)
                        {
                            this.topMost = (bool)argArray[1];
                        }
                    }
                }
                this.Execute(args);
                // Reset so a later call without a flag does not force another update.
                this.forceUpdate = false;
            }
            finally
            {
                isExecuting = false;
            }
        }
        #endregion
    }
}
