/*
 * Declares a disposable device view that holds a DeviceViewPresenter and text, and accepts added
 * controls.
 */
using System;
using MelteRel.ApplicationBase.Module.DeviceManagement;
using System.Windows.Forms;

namespace MelteRel.ApplicationBase.Module.Views
{
    public interface IDeviceView:IDisposable
    {
        object AddActiveXControl(string GUID);

        DeviceViewPresenter Presenter { get; set; }

        string Text { get; set; }

        /// <summary>
        /// The control is typed as object, so the compiler checks no control type.
        /// </summary>
        void AddControl(object control);
    }
}
