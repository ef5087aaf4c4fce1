/*
 * A modal dialog for converting a device. The user browses for a project file, and the presenter
 * reads its device into DeviceData. The presenter then supplies SourceDeviceInfo, which fills the
 * list of target DTMs. OK is enabled only once device data exists and a target is selected. OK
 * sets Accepted before the presenter closes the dialog, so the caller can read Accepted and the
 * chosen target ids afterwards, while Cancel closes it with Accepted left false.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.ObjectBuilder;
using MelteRel.ApplicationBase.Common.DataObjects;
using MelteRel.ApplicationBase.Common.Properties;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface.Services;
using MelteRel.Infrastructure.Libraries.UI.SmartPartInfos;

namespace MelteRel.ApplicationBase.Common.Views
{
    /// <summary>
    /// Device conversion: the user picks a project file, its device is read (DeviceData) with the
    /// targets it converts to, and the user picks one target. Accepted tells whether OK was chosen.
    /// </summary>
    [SmartPart]
    public class DeviceConversionView : UserControl, IDeviceConversionView, ISmartPartInfoProvider
    {
        /// <summary>
        /// Shows the source project file and the device ProgID on two lines.
        /// </summary>
        private readonly Label source = new Label { Dock = DockStyle.Top, Height = 40 };
        /// <summary>
        /// Items are MyObject instances; TargetDtmID and TargetApplicationTypeID cast the selected
        /// item back to that type.
        /// </summary>
        private readonly ListBox targets = new ListBox { Dock = DockStyle.Fill };
        /// <summary>
        /// Starts disabled; the selection handler in InitializeView enables it.
        /// </summary>
        private readonly Button ok = new Button { Text = "OK", Enabled = false };
        private DeviceConversionPresenter presenter;
        private DeviceConversionInfo sourceInfo;

        /// <summary>
        /// ObjectBuilder creates a new presenter when the view is built, and the setter links the
        /// presenter back to this view.
        /// </summary>
        [CreateNew]
        public DeviceConversionPresenter Presenter
        {
            set { presenter = value; presenter.View = this; }
        }

        [ServiceDependency] public IShellUIService ShellService { get; set; }
        [ServiceDependency] public IActionCatalogService ActionCatalog { get; set; }
        [ServiceDependency] public IProjectService ProjectService { get; set; }
        [ServiceDependency] public IPS3DBService Ps3DbService { get; set; }
        [ServiceDependency] public ICatalogService CatalogService { get; set; }
        [ServiceDependency] public IProjectStorageService StorageService { get; set; }
        [ServiceDependency] public IMessageBoxService MessageService { get; set; }

        /// <summary>
        /// Null until a file has been picked and PrepareFileForConversion has returned.
        /// </summary>
        public byte[] DeviceData { get; private set; }
        public bool Accepted { get; private set; }

        public string TargetDtmID
        {
            // Null when no target is selected.
            get { return targets.SelectedItem == null ? null : ((MyObject)targets.SelectedItem).TargetDtmID; }
        }

        public string TargetApplicationTypeID
        {
            get { return targets.SelectedItem == null ? null : ((MyObject)targets.SelectedItem).ApplicationTypeID; }
        }

        public DeviceConversionInfo SourceDeviceInfo
        {
            get { return sourceInfo; }
            set
            {
                sourceInfo = value;
                // The value must not be null. Every element of TargetDtms is cast to MyObject, so
                // an element of another type throws.
                source.Text = value.SourceProjectFile + "\r\n" + value.DeviceProgID;
                targets.Items.Clear();
                foreach (MyObject target in value.TargetDtms) targets.Items.Add(target);
            }
        }

        /// <summary>
        /// Builds the controls and wires their handlers. The Fill list is added first and docked
        /// last, so it takes the space left by the bottom buttons and the two top controls.
        /// </summary>
        public void InitializeView()
        {
            Button browse = new Button { Text = Resources.Command_DeviceConversion, Dock = DockStyle.Top };
            browse.Click += (s, e) =>
            {
                string file = presenter.SelectFileForConversion("MelteRel project (*.psx)|*.psx", Resources.Title_Dialog_DeviceConversion);
                // Cancelling the file dialog leaves any earlier DeviceData in place.
                if (!string.IsNullOrEmpty(file)) DeviceData = presenter.PrepareFileForConversion(file);
            };
            // Rechecked only when the selection changes, so reading a file after a target was
            // already selected leaves OK disabled until the selection changes again.
            targets.SelectedIndexChanged += (s, e) => ok.Enabled = DeviceData != null && targets.SelectedItem != null;
            // Accepted is set before Close so that it is already true when the caller regains
            // control.
            ok.Click += (s, e) => { Accepted = true; presenter.Close(); };
            Button cancel = new Button { Text = "Cancel" };
            cancel.Click += (s, e) => presenter.Close();
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(targets);
            Controls.Add(source);
            Controls.Add(browse);
            Controls.Add(buttons);
        }

        public ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType)
        {
            // Always a modal dialog of 420 by 300 with no taskbar entry; the requested info type
            // is not consulted.
            FormSmartPartInfo info = FormSmartPartInfo.CreateModalDialog(Resources.Title_Dialog_DeviceConversion, string.Empty);
            info.Width = 420;
            info.Height = 300;
            info.ShowInTaskBar = false;
            return info;
        }
    }
}
