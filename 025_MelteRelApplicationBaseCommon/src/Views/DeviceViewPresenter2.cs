using System;
using MelteRel.Infrastructure.Interface;
using OEMFDTContainer.Runtime.Callbacks;

namespace MelteRel.ApplicationBase.Common.Views
{
    /// <summary>
    /// Presenter of a DeviceView2: the FDT environment window handed back to a DTM that opens a
    /// window or dialog from the scan dialog or the project wizard.
    /// </summary>
    public class DeviceViewPresenter2 : Presenter<IDeviceView2>, IEnvironmentWindow, IEnvironmentWindowEx
    {
        private IEnvironmentWindowCallback closeCallBack;
        private bool sizable;

        /// <summary>Raised once the view is closed and disposed.</summary>
        public event EventHandler ViewClosed;

        public IEnvironmentWindowCallback CloseCallBack
        {
            set { closeCallBack = value; }
        }

        public object AddActiveXControl(string progID)
        {
            return View.AddActiveXControl(progID);
        }

        public void AddControl(object control)
        {
            DeviceView2 view = View as DeviceView2;
            if (view != null)
            {
                view.AddControl(control);
            }
        }

        /// <summary>
        /// The user closes the window: the DTM is asked to close it (it answers with CloseWindow);
        /// without a DTM callback the window closes at once.
        /// </summary>
        public void Close()
        {
            if (closeCallBack != null)
            {
                closeCallBack.CloseRequest(false);
            }
            else
            {
                CloseWindow();
            }
        }

        /// <summary>The DTM closes its window: the view leaves the work item and is disposed.</summary>
        public void CloseWindow()
        {
            closeCallBack = null;
            IDeviceView2 view = View;
            if (view == null)
            {
                return;
            }
            CloseView();
            if (WorkItem != null && WorkItem.Items.ContainsObject(view))
            {
                WorkItem.Items.Remove(view);
            }
            View = default(IDeviceView2);
            view.Dispose();
            if (ViewClosed != null)
            {
                ViewClosed(this, EventArgs.Empty);
            }
        }

        public void Resize(int length, int width)
        {
        }

        public bool Sizable
        {
            get { return sizable; }
            set { sizable = value; }
        }
    }
}
