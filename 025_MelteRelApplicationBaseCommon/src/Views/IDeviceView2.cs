/*
 * Declares a device view that adds ActiveX controls by GUID, holds its presenter, and raises an
 * event when disposed.
 */
using System; 

namespace MelteRel.ApplicationBase.Common.Views
{
    public interface IDeviceView2
    {
        bool Dispose();

        DeviceViewPresenter2 Presenter
        {
            get; 
            set;
        }

        object AddActiveXControl(string GUID); 

        event EventHandler Disposed;
    }
}
