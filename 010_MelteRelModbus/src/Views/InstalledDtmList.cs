/*
 * Dialog that shows the device types returned by the presenter as thumbnails and lets the user
 * pick one. Setting Presenter links the presenter back to this view, and OnViewSet then fills
 * deviceHolder with one ThumbNail per entry, tagged with its DeviceTypeInfo. Click and focus on a
 * thumbnail both go through OnDeviceSelect, which keeps one highlighted thumbnail in
 * selectedDevice. OK copies that thumbnail's tag into SelectedDtm and closes through the
 * presenter.
 */
using System;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.ObjectBuilder;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Common.Controls;
using MelteRel.Infrastructure.Libraries.UI.SmartPartInfos;
using OEMFDTContainer.Runtime.DTMCatalogData;

namespace MelteRel.Modbus.Views
{
    public partial class InstalledDtmList : UserControl, IInstalledDtmList, ISmartPartInfoProvider
    {
        /// <summary>
        /// Thumbnail currently highlighted; stays null until one is clicked or focused.
        /// </summary>
        ThumbNail selectedDevice;
        private InstalledDtmListPresenter presenter;

        public InstalledDtmList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// gets or sets the presenter for this view
        /// </summary>
        [CreateNew]
        public InstalledDtmListPresenter Presenter
        {
            get { return presenter;}
            set
            {
                presenter = value;
                // The back-reference lets the presenter call View.OnViewSet and this view call
                // GetDtmList and Close.
                presenter.View = this;
            }
        }

        /// <summary>
        /// gets or sets the dtm
        /// </summary>
        public DeviceTypeInfo SelectedDtm
        { get; set; }

        /// <summary>
        /// gets the information about the view that can be used by the control collection
        /// </summary>
        /// <param name="smartPartInfoType"></param>
        /// <returns></returns>
        public ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType)
        {
            FormSmartPartInfo spInfo = null;

            // Dialog settings are built only when asked for this view's own type; any other type
            // gets null.
            if (smartPartInfoType == this.GetType())
            {
                spInfo = FormSmartPartInfo.CreateModalDialog("Installed Dtm List", "Installed Dtm List");

                spInfo.CancelButton = btnCancel;
                spInfo.AcceptButton = btnOK;
                spInfo.Width = 520;
                spInfo.Height = 290;
                spInfo.AllowResize = false;
            }

            return spInfo;
        }

        /// <summary>
        /// render the view after the view is set in the presenter
        /// </summary>
        public void OnViewSet()
        {
            //Clear Data
            deviceHolder.Controls.Clear();
            DeviceTypeInfo[] dtmList = presenter.GetDtmList();
            // GetDtmList returns null when there is no project service or default connection
            // point, which leaves the holder empty.
            if (dtmList != null)
            {
                foreach (var dtm in dtmList)
                {
                    ThumbNail visual = CreateDeviceVisual(dtm);
                    if (visual == null)
                    {
                        continue;
                    }

                    visual.Tag = dtm;
                    deviceHolder.Controls.Add(visual);
                    // Handling GotFocus as well means moving focus onto a thumbnail with the
                    // keyboard also selects it.
                    visual.Click += OnDeviceSelect;
                    visual.GotFocus += OnDeviceSelect;
                }
            }
        }


        private ThumbNail CreateDeviceVisual(DeviceTypeInfo deviceInfo)
        {
            ThumbNail deviceVisual = new ThumbNail();
            // The tooltip shows the name, vendor and version on three lines, while the label shows
            // the name cut to 25 characters.
            string toolTipText = deviceInfo.Name + Environment.NewLine + deviceInfo.Vendor.Name + Environment.NewLine + deviceInfo.Version;
            toolTip.SetToolTip(deviceVisual, toolTipText);
            deviceVisual.Text = Utility.GetTruncatedText(deviceInfo.Name, 25);
            deviceVisual.Image = Utility.GetThumbnailImage(deviceInfo.DeviceIcon);
            return deviceVisual;
        }

        private void OnDeviceSelect(object sender, EventArgs e)
        {
            // Clearing the old highlight first keeps at most one thumbnail marked as selected.
            if (selectedDevice != null)
            {
                selectedDevice.Selected = false;
            }
            ThumbNail ctl = sender as ThumbNail;
            if (ctl != null)
            {
                ctl.Selected = true;
                selectedDevice = ctl;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The tag holds the DeviceTypeInfo set in OnViewSet; with nothing selected,
            // SelectedDtm becomes null.
            SelectedDtm = selectedDevice != null ? selectedDevice.Tag as DeviceTypeInfo : null;
            Presenter.Close();
        }

        /// <summary>
        /// Leaves SelectedDtm unchanged.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
        }
    }
}
