/*
 * Hosts a device view in a fixed dialog window whose presenter forwards dialog and window requests
 * to a child presenter. Assigning Presenter also points the presenter back at this form. Closing
 * the form calls the presenter's Close, which closes the child presenter, so Presenter and
 * ChildPresenter must be set before the form closes and before any forwarded call.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Common.Views;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.Infrastructure.Interface;
using OEMFDTContainer.Runtime.Callbacks;

namespace MelteRel.Modbus.Views
{
    public class SettingsHost : Form, ISettingsHost
    {
        private SettingsHostPresenter presenter;
        private IWin32Window owner;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The parameterless constructor is private, so callers use the owner overload, and
        /// DisplayModal and Display always have an owner to pass.
        /// </summary>
        private SettingsHost()
        {
            InitializeComponent();
            this.Closing += new CancelEventHandler(SettingsHost_Closing);
        }

        public SettingsHost(IWin32Window owner) : this()
        {
            this.owner = owner;
        }

        void SettingsHost_Closing(object sender, CancelEventArgs e)
        {
            presenter.Close();
        }

        #region ISettingHost Members

        public SettingsHostPresenter Presenter
        {
            get
            {
                return presenter;
            }
            // Setting the presenter links both directions, so the presenter's View refers to this
            // form from then on.
            set
            {
                presenter = value;
                presenter.View = this;
            }
        }

        public void AddControl(Control view)
        {
            this.Controls.Add(view);
            // The added view is docked to fill the form, so it resizes with the dialog.
            view.Dock = DockStyle.Fill;
        }

        public void DisplayModal()
        {
            // Scales the current size by Util.Factor on every call before showing the dialog
            // modally. Example: 400x300 with both factors at 1.25 becomes 500x375.
            this.Size = new Size(
                (int)Math.Round(Size.Width * Util.Factor.Width), 
                (int)Math.Round(Size.Height * Util.Factor.Height));
            ShowDialog(owner);
        }

        public void Display()
        {
            Show(owner);
        }

        #endregion

        private void SettingsHost_Load(object sender, EventArgs e)
        {
            this.Text = Properties.Resources.Title_AdvancedSettings;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsHost));
            this.SuspendLayout();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsHost";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.SettingsHost_Load);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Forwards every IEnvironmentDialog and IEnvironmentWindow member and Close to ChildPresenter.
    /// Only DisplayControl and ShowModal use the view instead.
    /// </summary>
    public class SettingsHostPresenter : Presenter<ISettingsHost>, IEnvironmentDialog, IEnvironmentWindow
    {
        private DeviceViewPresenter2 childPresenter;

        protected override void OnViewSet()
        {
            base.OnViewSet();
        }

        public void DisplayControl(DeviceView2 view)
        {
            this.View.AddControl(view);
        }

        public DeviceViewPresenter2 ChildPresenter
        {
            get
            {
                return childPresenter;
            }
            set
            {
                childPresenter = value;
            }
        }

        #region ISettingHost Members

        public void Close()
        {
            ChildPresenter.Close();
        }

        public void ShowModal()
        {
            View.DisplayModal();
        }

        #endregion

        #region IEnvironmentDialog Members

        public object AddActiveXControl(string progID)
        {
            return ChildPresenter.AddActiveXControl(progID);
        }

        public void CloseWindow()
        {
            ChildPresenter.CloseWindow();
        }

        public void Resize(int length, int width)
        {
            ChildPresenter.Resize(length, width);
        }

        #endregion

        #region IEnvironmentWindow Members

        public bool Sizable
        {
            get
            {
                return ChildPresenter.Sizable;
            }
            set
            {
                ChildPresenter.Sizable = value;
            }
        }

        #endregion
    }
}
