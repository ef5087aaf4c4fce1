/*
 * A view that hosts one DTM user interface at a time in a scrolling panel. Its presenter is
 * created with the view and linked back to it. Adding a control replaces whatever the panel held.
 */
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.ObjectBuilder;
using OEMFDTContainer.Runtime.ActiveX;

namespace MelteRel.ApplicationBase.Common.Views
{
    /// <summary>
    /// View that hosts one DTM user interface (an ActiveX control, or a .NET control) for
    /// DeviceViewPresenter2.
    /// </summary>
    [SmartPart]
    public class DeviceView2 : UserControl, IDeviceView2
    {
        private DeviceViewPresenter2 presenter;
        /// <summary>
        /// Scrolls when the hosted interface is larger than the view.
        /// </summary>
        private readonly Panel hostPanel = new Panel { Dock = DockStyle.Fill, AutoScroll = true };

        public DeviceView2()
        {
            Size = new System.Drawing.Size(535, 393);
            Controls.Add(hostPanel);
        }

        [CreateNew]
        public DeviceViewPresenter2 Presenter
        {
            get { return presenter; }
            set
            {
                presenter = value;
                presenter.View = this;
            }
        }

        public object AddActiveXControl(string progID)
        {
            // The ProgID is resolved to its COM class GUID. An unregistered ProgID yields a null
            // type, so reading its GUID throws before anything is replaced.
            ActiveXHost activeXHost = new ActiveXHost(System.Type.GetTypeFromProgID(progID).GUID.ToString());
            ((System.ComponentModel.ISupportInitialize)activeXHost).BeginInit();
            try
            {
                // Earlier ActiveX hosts are disposed, because Clear only removes controls; other
                // hosted controls are removed without being disposed.
                for (int i = hostPanel.Controls.Count - 1; i >= 0; i--)
                    if (hostPanel.Controls[i] is ActiveXHost) hostPanel.Controls[i].Dispose();
                hostPanel.Controls.Clear();
                activeXHost.Dock = DockStyle.Fill;
                hostPanel.Controls.Add(activeXHost);
            }
            finally
            {
                ((System.ComponentModel.ISupportInitialize)activeXHost).EndInit();
            }
            // The COM object of the control, which the DTM's caller works with directly.
            return activeXHost.GetOcx();
        }

        /// <summary>Hosts a .NET control (objects that are not controls are ignored).</summary>
        public void AddControl(object control)
        {
            Control ctl = control as Control;
            // An object that is not a Control leaves the current content in place.
            if (ctl != null)
            {
                hostPanel.Controls.Clear();
                ctl.Dock = DockStyle.Fill;
                hostPanel.Controls.Add(ctl);
            }
        }

        bool IDeviceView2.Dispose()
        {
            // Returns IsDisposed so the caller learns whether disposal took effect.
            Dispose();
            return IsDisposed;
        }
    }
}
