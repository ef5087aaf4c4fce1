using System.Drawing;
using System.Windows.Forms;
using MelteRel.Application.Properties;

namespace MelteRel.Application.Views
{
    /// <summary>
    /// Tells the user why the device found cannot be paired (no match in the catalogue, or a
    /// product reference that differs from the project's).
    /// </summary>
    public class DeviceMessage2 : Form
    {
        public DeviceMessage2(string message)
        {
            Text = Resources.Title_Identify;
            Controls.Add(new Label { Dock = DockStyle.Fill, Padding = new Padding(10), Text = message });
            Button ok = new Button { Text = Resources.Command_Button_OK, DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(ok);
            AcceptButton = CancelButton = ok;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(400, 140);
        }
    }
}
