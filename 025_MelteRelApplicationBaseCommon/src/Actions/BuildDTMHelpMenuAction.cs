/*
 * Keeps the device help links in step with the open project. When the ProjectActive event fires,
 * it reads the active device's DTM ProgID and has the help service build links for it. When
 * Project.ProjectClosed fires, it asks the same service to remove them. Both handlers rely on the
 * HelpService property being injected before any event arrives.
 */
using System;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.WinForms;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;

namespace MelteRel.ApplicationBase.Common.Actions
{
    /// <summary>
    /// Action Class to Build Device Help Links
    /// </summary>
    /// 
    [ActionProvider("SoMove:\\Common\\BuildDTMHelpMenuAction")]
    public class BuildDTMHelpMenuAction : ActionBase
    {
        #region Properties

        /// <summary>
        /// HelpService Dependency Property set by ServiceDependency Attribute
        /// </summary>
        /// 
        [ServiceDependency(Required = true, Type = typeof(IHelpService))]
        public IHelpService HelpService
        {
            get;
            set;
        }

        #endregion Properties

        #region Event Handler
        /// <summary>
        /// Event Handler for ProjectActive Event
        /// </summary> 
        /// 
        [EventSubscription("ProjectActive")]
        public void OnProjectOpen(object sender, ProjectEventArgs args)
        {
            // ProjectActive can fire with no active node, and returning early then leaves any
            // existing links as they are.
            if (ProjectService.ActiveNode == null) return;
            // The cast requires the active node to implement IDeviceBase; any other node type
            // throws here.
            string deviceProgId = ((IDeviceBase)ProjectService.ActiveNode).DTMListItem.DTMDeviceTypeInfo.DTMProgID;            
            HelpService.BuildDeviceHelpLinks(deviceProgId);
        }

        /// <summary>
        /// Event Handler for Project.ProjectClosed Event
        /// </summary> 
        /// 
        [EventSubscription("Project.ProjectClosed")]
        public void OnProjectClosed(object sender, ProjectEventArgs args)
        {
            // Passes null instead of a ProgID, so what gets removed is decided by the help
            // service.
            HelpService.RemoveDeviceHelpLinks(null);
        }

        #endregion Event Handler
    }
}
