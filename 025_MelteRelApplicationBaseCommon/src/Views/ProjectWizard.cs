/*
 * Lets the user pick a device from the catalogue and create a project for it, and can swap the
 * device list for a control that the presenter supplies. The presenter, linked through Presenter,
 * fills the list with DisplayDevices and picks rows with SelectDevice and SetDeviceSelectionView.
 * Each row keeps its DeviceTypeInfo in Tag, which SelectedDevice reads back. Create, run from the
 * button or a double-click, has the presenter validate the device and may send it to the topology
 * page. ShowTopologyScreen hides the list and hosts the given control, and ReleaseTopologyScreen
 * removes that control and brings the list back; while it is shown, Create goes straight to
 * presenter.Create.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Common.Constants;
using MelteRel.ApplicationBase.Common.Properties;
using MelteRel.Infrastructure.Libraries.UI.SmartPartInfos;
using Microsoft.Practices.ObjectBuilder;
using Microsoft.Practices.CompositeUI.SmartParts;
using OEMFDTContainer.Runtime.DTMCatalogData;

namespace MelteRel.ApplicationBase.Common.Views
{
    /// <summary>
    /// The new-project wizard, shown modally: the catalogue's devices to choose from (Create makes
    /// the project for the chosen one, Update catalogue reloads the list) and, when a device's DTM
    /// opens its topology window, that window in place of the list.
    /// </summary>
    [SmartPart]
    public class ProjectWizard : UserControl, IProjectWizard, ISmartPartInfoProvider
    {
        private readonly ListView deviceList = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };
        /// <summary>
        /// Hidden until ShowTopologyScreen; Create reads its Visible flag to tell which screen is
        /// up.
        /// </summary>
        private readonly Panel topologyPanel = new Panel { Dock = DockStyle.Fill, Visible = false };
        private readonly Button btnCreate = new Button { Text = Resources.Command_Create, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
        private readonly Button btnCancel = new Button { Text = Resources.Buttons_Cancel, Anchor = AnchorStyles.Right | AnchorStyles.Bottom, DialogResult = DialogResult.Cancel };
        private readonly Button btnUpdate = new Button { Text = Resources.Title_UpdateCatalog, Anchor = AnchorStyles.Left | AnchorStyles.Bottom, AutoSize = true };
        private ProjectWizardPresenter presenter;

        public ProjectWizard()
        {
            Size = new Size(560, 400);
            deviceList.Columns.Add("Device", 220);
            deviceList.Columns.Add("Vendor", 160);
            deviceList.Columns.Add("Version", 120);
            // A double-click and the Create button share one path.
            deviceList.DoubleClick += (s, e) => Create();
            btnCreate.Click += (s, e) => Create();
            btnCancel.Click += (s, e) => presenter.Close();
            btnUpdate.Click += (s, e) => presenter.UpdateCatalogue();

            // Laid out like the property dialog: with width 560, Cancel starts at x 477 and Create
            // at 394, and the auto-sized Update button is pinned at the left.
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Size = new Size(Width, 40) };
            btnUpdate.Location = new Point(8, 8);
            btnCancel.Location = new Point(Width - btnCancel.Width - 8, 8);
            btnCreate.Location = new Point(btnCancel.Left - btnCreate.Width - 8, 8);
            buttons.Controls.AddRange(new Control[] { btnUpdate, btnCreate, btnCancel });
            // The bottom panel is added last, so it docks first; the list and the topology panel
            // fill the rest, and only one of them is visible at a time.
            Controls.Add(deviceList);
            Controls.Add(topologyPanel);
            Controls.Add(buttons);
        }

        [CreateNew]
        public ProjectWizardPresenter Presenter
        {
            get { return presenter; }
            set { presenter = value; presenter.View = this; }
        }

        /// <summary>The device chosen in the list, or null.</summary>
        public DeviceTypeInfo SelectedDevice
        {
            // MultiSelect is off, so the first selected row is the choice, and its Tag is the
            // DeviceTypeInfo that DisplayDevices stored.
            get { return deviceList.SelectedItems.Count == 0 ? null : (DeviceTypeInfo)deviceList.SelectedItems[0].Tag; }
        }

        /// <summary>
        /// Creates the project for the chosen device. A device whose DTM asks for its topology
        /// dialog first gets its project and that dialog (hosted here); Create then finishes.
        /// </summary>
        private void Create()
        {
            DeviceTypeInfo device = SelectedDevice;
            // Checks run only on the list screen with a device chosen; otherwise, including when
            // nothing is chosen, presenter.Create gets the device as it is, null in the last case.
            if (device != null && !topologyPanel.Visible)
            {
                // When the presenter rejects the device, Create stops here and the list stays as
                // it was.
                if (!presenter.ValidateInstance(device))
                {
                    return;
                }
                // A double negative: when the DTM does support a topology dialog, the presenter
                // moves to that page instead of creating the project.
                if (!presenter.IsTopologyDialogNotSupported(device.DTMProgID))
                {
                    presenter.NavigateScreen(WizardPageEnum.Topology, device);
                    return;
                }
            }
            presenter.Create(device);
        }

        public void DisplayDevices(List<DeviceTypeInfo> deviceTypeInfos)
        {
            // Repaint waits until all rows are in.
            deviceList.BeginUpdate();
            deviceList.Items.Clear();
            foreach (DeviceTypeInfo info in deviceTypeInfos)
            {
                // The row shows Device, Vendor and Version.
                deviceList.Items.Add(new ListViewItem(new string[] { info.Name, info.Vendor.Name, info.Version }) { Tag = info });
            }
            deviceList.EndUpdate();
        }

        public void SelectDevice(DeviceTypeInfo deviceTypeInfo)
        {
            foreach (ListViewItem item in deviceList.Items)
            {
                // A row matches by reference or else by Name, so an equal device from a reloaded
                // list is still found; every other row is deselected, and null clears the
                // selection.
                item.Selected = ReferenceEquals(item.Tag, deviceTypeInfo)
                    || (deviceTypeInfo != null && ((DeviceTypeInfo)item.Tag).Name == deviceTypeInfo.Name);
            }
        }

        public void ShowDeviceSelectionScreen()
        {
            topologyPanel.Visible = false;
            deviceList.Visible = true;
            // Update catalogue can be used only on the list screen.
            btnUpdate.Enabled = true;
        }

        public void ShowTopologyScreen(Control ctl, string caption)
        {
            ctl.Dock = DockStyle.Fill;
            // Controls added earlier are not removed here; ReleaseTopologyScreen clears them all.
            topologyPanel.Controls.Add(ctl);
            topologyPanel.Visible = true;
            deviceList.Visible = false;
            btnUpdate.Enabled = false;
            // The caption goes onto the hosting form only when there is one and a caption was
            // given.
            if (ParentForm != null && !string.IsNullOrEmpty(caption))
            {
                ParentForm.Text = caption;
            }
        }

        public void ReleaseTopologyScreen()
        {
            // Clear detaches the hosted controls without disposing them.
            topologyPanel.Controls.Clear();
            ShowDeviceSelectionScreen();
        }

        public void SetDeviceSelectionView()
        {
            // With nothing selected, the first row is chosen so that Create has a device; an empty
            // list stays with no selection.
            if (deviceList.SelectedItems.Count == 0 && deviceList.Items.Count > 0)
            {
                deviceList.Items[0].Selected = true;
            }
            // Gives the list keyboard focus.
            deviceList.Select();
        }

        public ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType)
        {
            // Sized from the control, 560 by 400 unless that size was changed.
            FormSmartPartInfo info = FormSmartPartInfo.CreateModalDialog(Resources.Title_Dialog_Select_Device_Configuration, string.Empty);
            info.Width = Width;
            info.Height = Height;
            info.AcceptButton = btnCreate;
            info.CancelButton = btnCancel;
            return info;
        }
    }
}
