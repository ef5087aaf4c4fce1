/*
 * Offers the given device types in a list and closes with OK once one is chosen; the caller reads
 * the choice from SelectedDtm.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using OEMFDTContainer.Runtime.DTMCatalogData;
using MelteRel.Application.Properties;

namespace MelteRel.Application.Views
{
    /// <summary>
    /// Lets the user pick the device type a loader file is imported into when several installed
    /// device types match the file.
    /// </summary>
    public class LoaderDtmSelection : Form
    {
        /// <summary>
        /// Each item is shown by its Name property.
        /// </summary>
        private readonly ListBox list = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Name" };

        public LoaderDtmSelection(List<DeviceTypeInfo> deviceTypes)
        {
            Text = Resources.Title_Loader;
            Button ok = new Button { Text = Resources.Command_Button_OK, DialogResult = DialogResult.OK, Dock = DockStyle.Bottom, Enabled = false };
            foreach (DeviceTypeInfo deviceType in deviceTypes) list.Items.Add(deviceType);
            // OK stays disabled until an item is selected, so with an empty list the only way out
            // is closing the window.
            list.SelectedIndexChanged += (s, e) => ok.Enabled = list.SelectedItem != null;
            list.DoubleClick += (s, e) => { if (list.SelectedItem != null) DialogResult = DialogResult.OK; };
            Controls.Add(list);
            Controls.Add(ok);
            AcceptButton = ok;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 240);
        }

        public DeviceTypeInfo SelectedDtm
        {
            // This is null when no item is selected.
            get { return list.SelectedItem as DeviceTypeInfo; }
        }
    }
}
