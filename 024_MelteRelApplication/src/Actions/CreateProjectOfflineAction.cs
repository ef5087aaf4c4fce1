/*
 * Starts an offline project. The current project is closed first. If any installed device DTM is
 * recognised by Utility.IsZallanexDevice, a project wizard is shown in the ModalWindows workspace.
 * Afterwards, when a project is open, the start page is closed and the default function is
 * displayed. OnProjectAvailable handles both project-open and project-created events by
 * configuring the default connection point.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using MelteRel.Application.Properties;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Common.Views;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Enumerations;
using MelteRel.Infrastructure.Interface;
using OEMFDTContainer.Runtime.DTMCatalogData;
using OEMFDTContainer.Runtime;
using MelteRel.ApplicationBase.Common.DataObjects;
using System.Collections.Generic;

namespace MelteRel.Application.Actions
{
    [ActionProvider("SoMoveLite:\\CreateProjectOfflineAction")]
    public class CreateProjectOfflineAction : ActionBase
    {
        ProjectWizard wizard;
        public override bool Execute(object args)
        {
            // A set Cancel from the close action aborts before any device selection; otherwise
            // true is returned even when no device was found.
            var cargs = new CancelEventArgs(false);
            ActionCatalog.Execute( "SoMove:\\Common\\CloseProjectAction", WorkItem, null, cargs );

            if( cargs.Cancel )
            {
                return false;
            }

            ShowDeviceSelection();

            return true;
        }

        public override void Execute(object sender, object args)
        {
            try
            {
                // The active action id is set for the duration of the call and cleared in finally,
                // also when Execute throws.
                SetActiveAction("SoMoveLite:\\CreateProjectOfflineAction");
                Execute(args);
            }
            finally
            {
                SetActiveAction(String.Empty);
            }
        }

        [EventSubscription("Project.ProjectOpen")]
        [EventSubscription("Project.ProjectCreated")]
        public void OnProjectAvailable(object sender, ProjectEventArgs args)
        {
            // Pending window messages are processed before the default connection point is
            // configured for the newly opened or created project.
            System.Windows.Forms.Application.DoEvents();
            ActionCatalog.Execute( "SoMoveLite:\\ConfigureDefaultConnectionPointAction", WorkItem, null, null );
        }

        private void ShowDeviceSelection()
        {
            DeviceTypeInfo[] deviceTypes = CatalogService.GetDeviceTypes(DTMType.Device);
           
            bool zallanexDevicesFound = false;
            foreach (DeviceTypeInfo deviceType in deviceTypes)
            {
             
                // |= does not short-circuit, so every device type is checked; the flag ends true
                // if at least one matches.
                zallanexDevicesFound |= Utility.IsZallanexDevice(deviceType.FDTXml);
            }

            // An empty catalog never enters the loop and leaves the flag false, so both conditions
            // lead to the same message with no wizard.
            if (deviceTypes.Length == 0 || !zallanexDevicesFound)
            {
                MessageService.Show(Resources.Message_NoDevicesInstalled, Resources.Title_Warning, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            var workspace = WorkItem.Workspaces["ModalWindows"];
            wizard = WorkItem.SmartParts.AddNew<ProjectWizard>();
            workspace.Show(wizard,wizard.GetSmartPartInfo(null));
            // The follow-up actions run only when a project is open after the wizard has been
            // shown.
            if (ProjectService.Project != null)
            {
				ActionCatalog.Execute("SoMoveLite:\\CloseStartPageAction", WorkItem, null, null);
                ActionCatalog.Execute("DisplayDefaultFunctionAction", WorkItem);
            }
            // The wizard smart part is removed and the field is cleared, so each run creates a
            // fresh wizard.
            WorkItem.SmartParts.Remove(wizard);
            wizard = null;
        }
    }
}
