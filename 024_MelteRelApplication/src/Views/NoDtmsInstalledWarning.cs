using System.Drawing;
using System.Windows.Forms;
using MelteRel.Application.Properties;

namespace MelteRel.Application.Views
{
    /// <summary>
    /// Start page notice shown while no device DTM is installed.
    /// </summary>
    public class NoDtmsInstalledWarning : UserControl
    {
        public NoDtmsInstalledWarning()
        {
            Controls.Add(new Label { Dock = DockStyle.Fill, ForeColor = Color.DarkRed, Text = Resources.Message_NoDevicesInstalled });
        }
    }
}
