using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Collections;
using Microsoft.Practices.CompositeUI.WinForms;

using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.DTMCatalogData;

using MelteRel.ApplicationBase.Common.Properties;
using MelteRel.ApplicationBase.Common.Views;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Exceptions;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;
using MelteRel.ApplicationBase.Common.Helpers;

namespace MelteRel.ApplicationBase.Common.Actions
{
    /// <summary>
    /// Action Class to Create a New Pseudoconnect Project
    /// </summary>
    /// 
    [ActionProvider("SoMove:\\Common\\CreateProjectAction")]
    public class CreateProjectAction : ActionBase
    {
        #region Members

        /// <summary>
        /// Set when the wizard is shown or found in the WorkItem, and read in CreateOfflineProject
        /// to close it after success.
        /// </summary>
        ProjectWizard wizard;
        DeviceTypeInfo deviceTypeInfo;
        private const string VIEW_PROJECT_WIZARD = "ProjectWizard";

        #endregion Members

        #region Delegates
        /// <summary>
        /// Matches CreateOfflineProject's signature so the call can be marshalled onto the shell's
        /// UI thread through BeginInvoke.
        /// </summary>
        private delegate void InvokeCreateProject(DeviceTypeInfo args);

        #endregion Delegates


        #region Properties

        /// <summary>
        /// ShellUIService Dependency Property set by ServiceDependency Attribute
        /// </summary>
        /// 
        [ServiceDependency(Required = true, Type = typeof(IShellUIService))]
        public IShellUIService ShellService
        {
            get;
            set;
        }

        /// <summary>
        /// PropertyService Dependency Property set by ServiceDependency Attribute
        /// </summary>
        /// 
        [ServiceDependency(Required = true, Type = typeof(IPropertyService))]
        public IPropertyService PropertyService
        {
            get;
            set;
        }

        /// <summary>
        /// PS3DBService Dependency Property set by ServiceDependency Attribute
        /// </summary>
        /// 
        [ServiceDependency(Required = true, Type = typeof(IPS3DBService))]
        public IPS3DBService Ps3DbService
        {
            get;
            set;
        }

        #endregion Properties

        #region Action Method
        public override bool Execute(object args)
        {
            // CloseProjectAction sets Cancel to true when the user aborts or the close fails; in
            // either case no new project is started.
            CancelEventArgs eArgs = new CancelEventArgs();
            eArgs.Cancel = false;

            //Invoke Close Project Action to prompt dialog to save any changes that user does
            this.ActionCatalog.Execute("SoMove:\\Common\\CloseProjectAction", this.WorkItem, null, eArgs);

            System.Diagnostics.Debug.Assert(eArgs.Cancel == false, "Project closure may have encountered exception");
            if (eArgs.Cancel)
            {
                return false;
            }            
            else
            {
                // Device selection is shown only after the current project has closed cleanly.
                ShowDeviceSelection();
                return true;
            }



        }
        #endregion Action Method

        #region Event Handler


        /// <summary>
        /// Event Handler for DeviceSelected Event
        /// This method starts the creation of a project for the selected device
        /// </summary> 
        /// 
        [EventSubscription("DeviceSelected")]
        public void OnDeviceSelected(object sender, EventArgs<DeviceTypeInfo> args)
        {
            deviceTypeInfo = args.Data;
            if (deviceTypeInfo != null)
            {
                //Raise OK FDTEvent at KernelController, in order to hide Page Topology dialog. 
                ZallanexElectric.Cet.FrameDtm.ICetFrameActiveXPresenter presenter =
                       this.PropertyService as ZallanexElectric.Cet.FrameDtm.ICetFrameActiveXPresenter;

                // Stays false unless the device's TopologyDialogNotRequired property parses as
                // "true"; missing or unparsable values count as false.
                bool count = false;
                string topologyDialog = this.Ps3DbService.GetPropertyValue("\\TopologyDialogNotRequired", deviceTypeInfo.DTM.ProgID);
                bool.TryParse(topologyDialog, out count);

                //If Presenter is not null and count is not true then raise and OK event.
                if (presenter != null && !count)
                {
                    // Pressing OK on the FDT context hides the topology page; the project is not
                    // created on this path.
                    presenter.Event("FDT", "ButtonPressed", "OK");
                }
                else
                {
                    // BeginInvoke queues creation on the shell thread and returns right away, so
                    // the DeviceSelected handler finishes first.
                    InvokeCreateProject create = this.CreateOfflineProject;
                    ((Control)ShellService.GetShellHandle()).BeginInvoke(create, deviceTypeInfo);
                }
            }
        }

        /// <summary>
        /// This function creates a offline project for the specified device, by invoking create project command of shell layout.
        /// </summary>
        private void CreateOfflineProject(DeviceTypeInfo deviceTypeInfo)
        {


            //To get same name across multiple project
            string projectFolderpath = FileHelper.CheckAndGetProjectTempPath();

            if (deviceTypeInfo != null)
            {
                bool offlineProjectCreated = false;
                try
                {
                    //Check if there is project wizard in the workitem
                    ICollection<object> smartpartCollection = WorkItem.SmartParts.FindByType(typeof(ProjectWizard));
                    // If a wizard is already registered, the first one found is reused so it can
                    // be closed after creation.
                    if (smartpartCollection.Count > 0)
                    {
                        ProjectWizard[] wizardCollection = new ProjectWizard[smartpartCollection.Count];
                        smartpartCollection.CopyTo(wizardCollection, 0);
                        wizard = wizardCollection[0];
                    }
                    DTMDeviceTypeInfo currentDTMDeviceType = new DTMDeviceTypeInfo(deviceTypeInfo);


                    // The DTM is registered on the transient project before CreateProject runs.
                    this.ProjectService.TransientProject.ProjectInternal.DTMs.AddDTM(currentDTMDeviceType);
                    if (!this.ProjectService.CreateProject(projectFolderpath, deviceTypeInfo))
                    {
                        // A false result returns without a message, and the wizard is left open
                        // because offlineProjectCreated stays false.
                        return;
                    }
                    offlineProjectCreated = true;
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e.Message);
                    // Any exception is traced and reported, and ProjectActive is not fired.
                    this.MessageService.Show(Resources.Message_ProjectCreationFailed, Resources.Title_Project, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    //If Project wizard exists
                    if (wizard != null)
                    {
                        if (offlineProjectCreated)
                        {
                            // The wizard is hidden, closed and removed only on success, so it
                            // stays open for a retry after a failure.
                            this.WorkItem.Workspaces["ModalWindows"].Hide(wizard);
                            this.WorkItem.Workspaces["ModalWindows"].Close(wizard);
                            this.WorkItem.SmartParts.Remove(wizard);
                        }
                    }
                }

                //Firing Project Active only if Project Creation is Successful.
                if (offlineProjectCreated)
                {
                    // ProjectActive is fired globally so subscribers such as the help-link builder
                    // see the new project.
                    WorkItem.EventTopics["ProjectActive"].Fire(this, null, WorkItem, PublicationScope.Global);
                }
            }
        }

        /// <summary>
        /// This method checks whether or not any Device exists in the 
        /// DTMCatalog.xml which is synchronised and updated with PS4 database.
        /// terminates the execution path if no Device found in Catalog.xml.
        /// </summary>
        private void ShowDeviceSelection()
        {
            //Geting the DTMInfoList of all the installed device
            if (CatalogService.GetDeviceTypes
                (DTMType.Device).Length == 0)
            {
                // Without any XML DTM device types there is nothing to select, so the wizard is
                // never shown.
                MessageService.Show(Resources.Message_NoDevicesFound,
                    Resources.Title_Warning, MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                return;
            }


            #region Show Project Wizard

            IWorkspace workspace = this.WorkItem.Workspaces["ModalWindows"];
            wizard = this.WorkItem.SmartParts.AddNew<ProjectWizard>();
            workspace.Show(wizard, wizard.GetSmartPartInfo(null));

            // Workspace.Show returns while the project and active node are still set only if a
            // project was created during the dialog; otherwise the wizard is discarded.
            if (this.ProjectService.Project != null && this.ProjectService.ActiveNode != null)
            {
                //paint active node with the first DF in default catalog only when after project creation step is show.
                this.ActionCatalog.Execute("DisplayDefaultFunctionAction", this.WorkItem);
            }
            else
            {
                // Dropping the reference keeps a stale wizard from being reused by
                // CreateOfflineProject.
                this.WorkItem.SmartParts.Remove(wizard);
                this.wizard = null;
            }

            #endregion
        }

        /// <summary>
        ///  This event will unsubscribe the button pressed event.
        /// </summary>
        /// <param name="sender">
        /// the sender of the event
        /// </param>
        /// <param name="e">
        /// event argument
        /// </param>
        [EventSubscription("DeviceContextRemoving")]
        public void ContextRemoving(object sender, MelteRel.ApplicationBase.Interface.PropertyManagement.ContextEventArgs e)
        {
            // The FDT context keeps its ButtonPressed callback registered, because the presenter
            // raises OK through it. A null Context has nothing to unregister.
            if (e.Context == null || e.Context.ContextId == "FDT")
            {
                return;
            }
            try
            {
                this.PropertyService.UnRegisterCallback(e.Context.ContextId, "ButtonPressed");
            }
            catch (ContextNotRegisteredException)
            {
                //as long as the context has been unregistered, all is well
            }
        }

        #endregion Event Handler
    }
}
