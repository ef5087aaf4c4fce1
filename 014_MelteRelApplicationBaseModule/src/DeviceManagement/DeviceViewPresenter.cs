/*
 * Presents one device view to a DTM as its environment window. Initialize applies the caption from
 * the GUI options, and the WorkSpace and CloseCallBack setters wire the presenter to the hosting
 * workspace and to the DTM's close callback. A close the user starts in the workspace is forwarded
 * to the DTM, while CloseWindow, called when the DTM closes the window, tears the view down
 * itself.
 */
using System;
using System.Collections.Generic;

using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.UIElements;
// application base module 
using MelteRel.ApplicationBase.Module.Views;
using MelteRel.ApplicationBase.Module.Services;
using MelteRel.Infrastructure.Interface;
using System.Drawing.Drawing2D;
using OFDTContainer = OEMFDTContainer.Runtime.Callbacks;
using MelteRel.ApplicationBase.Interface;
using System.Windows.Forms;
using OEMFDTContainer.Runtime.Callbacks;

namespace MelteRel.ApplicationBase.Module.DeviceManagement
{
    public class DeviceViewPresenter : Presenter<IDeviceView>, IEnvironmentWindowEx, IEnvironmentWindow
    {
        private EnvironmentGUIOptions options;
        private Microsoft.Practices.CompositeUI.SmartParts.IWorkspace workSpace;
        private OEMFDTContainer.Runtime.Callbacks.IEnvironmentWindowCallback closeCallBack;
        /// <summary>
        /// Set once CloseWindow starts, so the workspace closing handler stops forwarding closes to
        /// the DTM.
        /// </summary>
        private bool closeRequestfromDTM = false;



        public void Initialize(EnvironmentGUIOptions envOptions)
        {
            // Options are required because Initialize reads the caption from them at once and the
            // Sizable setter later writes into them.
            if (envOptions == null)
                throw new ArgumentNullException("envOptions");

            this.options = envOptions;
            View.Text = options.Caption;
        }

        public Microsoft.Practices.CompositeUI.SmartParts.IWorkspace WorkSpace
        {
            set
            {
                workSpace = value;                
                workSpace.SmartPartClosing += new EventHandler<Microsoft.Practices.CompositeUI.SmartParts.WorkspaceCancelEventArgs>(workSpace_SmartPartClosing);
            }
        }

        public OEMFDTContainer.Runtime.Callbacks.IEnvironmentWindowCallback CloseCallBack
        {
            set
            {
                closeCallBack = value;
            }
        }

        private void workSpace_SmartPartClosing(object sender, WorkspaceCancelEventArgs e)
        {
            // Reacts only to the closing of this presenter's own view, and only while the DTM has
            // not asked to close it.
            if (e.SmartPart == View && closeRequestfromDTM == false)
                CloseView();
        }
        
        #region IEnvironmentWindowEx Members

        public object AddActiveXControl(string progID)
        {        
           return View.AddActiveXControl(progID);
        }

        #endregion

        #region IEnvironmentWindow Members

        protected override void CloseView()
        {
            // Passes false to the DTM's CloseRequest; with no callback set, a user close is not
            // reported anywhere.
            if (closeCallBack != null)
                closeCallBack.CloseRequest(false);
        }

        public void CloseWindow()
        {                        
            // The flag is raised before the base close so that closing events raised for this view
            // from here on are not sent back to the DTM.
            closeRequestfromDTM = true;
            base.CloseView();
            View.Dispose();
            if (WorkItem.SmartParts.ContainsObject(View))
                WorkItem.SmartParts.Remove(View);
            if (WorkItem.Items.ContainsObject(View))
                WorkItem.Items.Remove(View);
            // After this the presenter holds neither a view nor a callback, so it cannot be reused
            // for another window.
            closeCallBack = null;
            View = null;
        }

        public void Resize(int length, int width)
        {
        }

        public bool Sizable
        {
            get
            {
                return false;
            }
            set
            {
                this.options.IsSizable = value;
            }
        }

        public void AddControl(object control)
        {
            View.AddControl(control);
        }

        #endregion
    }
}
