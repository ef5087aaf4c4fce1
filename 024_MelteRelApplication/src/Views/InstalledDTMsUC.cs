/*
 * One row showing a device type's name in a fixed-width left label and its version in a label that
 * fills the rest of the row.
 */
using System.Windows.Forms;

namespace MelteRel.Application.Views
{
    public partial class InstalledDTMsUC : UserControl
    {
        public InstalledDTMsUC()
        {
            InitializeComponent();
        }

        public InstalledDTMsUC(string dtmName, string dtmVersion) : this()
        {
            lblDTMName.Text = dtmName;
            lblDTMVersion.Text = dtmVersion;
        }
    }
}
