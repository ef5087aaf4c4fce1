/*
 * User control that shows one library heading, made of the name and the version, with one row
 * control per device type stacked beneath it in a top-down flow panel.
 */
using System;
using System.Collections.Generic;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.DTMCatalogData;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

namespace MelteRel.Application.Views
{
    public partial class InstalledDTMLibrary : UserControl
    {
        public InstalledDTMLibrary()
        {
            InitializeComponent();
        }

        public InstalledDTMLibrary(string dtmName, string dtmVersion):this()
        {
            // Joins the name and version with a single space, so "Lib" and "2.1" give "Lib 2.1".
            lblDTMName.Text = dtmName + " " + dtmVersion;
        }

        /// <summary>
        /// Appends one row per entry, in list order. Earlier rows are never removed, so a second
        /// call adds its rows after the existing ones.
        /// </summary>
        public void AddDtms(List<DeviceTypeInfo> dtms)
        {
            foreach(DeviceTypeInfo dtm in dtms)
            {
                InstalledDTMsUC dtmInfo = new InstalledDTMsUC(dtm.Name, dtm.Version);
                flowLayoutPanel.Controls.Add(dtmInfo);
            }
        }
    }
}
