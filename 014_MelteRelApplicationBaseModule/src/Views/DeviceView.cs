/*
 * User control that shows a device's interface, either a COM control created from a ProgID or a
 * .NET control, inside a docked panel, and links itself to the presenter injected through
 * Presenter. AddActiveXControl replaces the panel's content with a new host and lays it out
 * through UpdateLayout, which setting ReSizable also triggers; Dispose releases whichever hosted
 * control is held.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.ObjectBuilder;
using OEMFDTContainer.Runtime.ActiveX;
using MelteRel.ApplicationBase.Module.DeviceManagement;



namespace MelteRel.ApplicationBase.Module.Views
{
    /// <summary>
    /// View component that unifies and controls the compoisite app elements (ie presentation)
    /// </summary>
    [SmartPart]
    public class DeviceView :
        System.Windows.Forms.UserControl,
        IDeviceView,
        System.IDisposable
    {
        public DeviceView()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }

        DeviceViewPresenter presenter;
        /// <summary>
        /// The presenter attached to this view
        /// </summary>
        [CreateNew]
        public DeviceViewPresenter Presenter
        {
            get
            {
                return this.presenter;
            }
            set
            {
                this.presenter = value;
                // The setter links the presenter back to this view, so a null value throws; with
                // CreateNew the builder supplies a fresh presenter.
                this.presenter.View = this;
            }
        }

        private bool reSizable;
        public bool ReSizable
        {
            get
            {
                return this.reSizable;
            }
            set
            {
                this.reSizable = value;
                // Changing the flag re-lays out any hosted control at once.
                this.UpdateLayout();
            }
        }

        ActiveXHost activeXHost;
        private System.Windows.Forms.Control dotnetCtlHost;

        protected override void Dispose(bool disposing)
        {
            // A .NET control, when present, is disposed instead of the COM host.
            if (dotnetCtlHost != null)
            {
                dotnetCtlHost.Dispose();
                dotnetCtlHost = null;
            }
            else if (activeXHost != null)
            {
                activeXHost.Dispose(); // shouldn't dispose Guid used IDtmXxxx interfaces
                activeXHost = null;
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void UpdateLayout()
        {
            if (activeXHost != null)
            {
                Size size = activeXHost.Size;
                // The panel scrolls when it is smaller than the hosted control's size; scrolling
                // is on only when the view is not resizable.
                activeXHostPanel.AutoScrollMinSize = size;
                if (reSizable)
                {
                    activeXHost.Dock = DockStyle.Fill;
                }
            }

            activeXHostPanel.AutoScroll = !reSizable;

            this.Update();
        }

        #region IDeviceView Members
        /// <summary>
        /// Display the ActiveX control
        /// </summary>
        /// <param name="progID">The ProgID of the ActiveX control</param>
        public object AddActiveXControl(string progID)
        {
            // The ProgID must be registered, since GetTypeFromProgID returns null otherwise and
            // the GUID read throws.
            string guid = System.Type.GetTypeFromProgID(progID).GUID.ToString();
            if (activeXHost != null)
            {
                activeXHost.Dispose();
            }
            activeXHost = new ActiveXHost(guid);
            ((System.ComponentModel.ISupportInitialize)(activeXHost)).BeginInit();
            // EndInit runs in finally so the BeginInit and EndInit pair is completed even if
            // attaching the host throws.
            try
            {
                // attach to view                
                activeXHostPanel.Controls.Clear();
                // The panel is cleared first, so the new host is its only child; a .NET control
                // from AddControl is removed but not disposed by the clear, and stays referenced
                // for Dispose.
                activeXHostPanel.Controls.AddRange(new Control[] {activeXHost});
                activeXHost.Top = 0;
                activeXHost.Left = 0;
                activeXHost.Dock = DockStyle.Fill; // enough space to fill for panel = num tabs required - never scroll horizontally
            }
            finally
            {
                ((System.ComponentModel.ISupportInitialize)(activeXHost)).EndInit();
            }

            UpdateLayout();

            // Returns the COM object behind the host.
            return activeXHost.GetOcx();
        }

        public void AddControl(object control)
        {
            // allow only .net controls to be added to the host for exception cases like Calibrate (Gain).
            dotnetCtlHost = control as Control;

            // Non-Control arguments are ignored; a Control is filled into the panel beside
            // existing content, with layout suspended while it is added.
            if (dotnetCtlHost != null)
            {
                this.activeXHostPanel.SuspendLayout();
                this.activeXHostPanel.Dock = DockStyle.Fill;
                dotnetCtlHost.Dock = DockStyle.Fill;
                this.activeXHostPanel.Controls.Add(dotnetCtlHost);
                this.activeXHostPanel.ResumeLayout(true);
            }
        }
        #endregion

        private System.Windows.Forms.Panel activeXHostPanel;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.activeXHostPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // activeXHostPanel
            // 
            this.activeXHostPanel.BackColor = System.Drawing.SystemColors.Control;
            this.activeXHostPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.activeXHostPanel.Location = new System.Drawing.Point(0, 0);
            this.activeXHostPanel.Name = "activeXHostPanel";
            this.activeXHostPanel.Size = new System.Drawing.Size(535, 393);
            this.activeXHostPanel.TabIndex = 0;
            // 
            // DeviceView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.Controls.Add(this.activeXHostPanel);
            this.Name = "DeviceView";
            this.Size = new System.Drawing.Size(535, 393);
            this.ResumeLayout(false);

        }
    }
}
