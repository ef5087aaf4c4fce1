/*
 * Builds a fixed-size modal dialog that shows a device's identification answer as text beside its
 * picture, closed through a single OK button.
 */
using System.Drawing;
using System.Windows.Forms;
using MelteRel.Application.Properties;

namespace MelteRel.Application.Views
{
    /// <summary>
    /// Shows the identification a physical device answered with (type, software and hardware
    /// revision, manufacturer) beside the catalogue picture of its device type, if any.
    /// </summary>
    public class DeviceIdentificationView : Form
    {
        public DeviceIdentificationView(string type, string softwareRevision, string hardwareRevision, string manufacturer, Image image)
        {
            Text = Resources.Title_Identify;
            // The type comes first, then a blank line, then software revision, hardware revision
            // and manufacturer, one per line; a null argument shows as an empty line.
            Label info = new Label
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(10),
                Text = string.Format("{0}\r\n\r\n{1}\r\n{2}\r\n{3}", type, softwareRevision, hardwareRevision, manufacturer)
            };
            Controls.Add(info);
            Controls.Add(new PictureBox { Dock = DockStyle.Left, Width = 120, Image = image, SizeMode = PictureBoxSizeMode.Zoom });
            Button ok = new Button { Text = Resources.Command_Button_OK, DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(ok);
            // Enter and Escape both press OK, so either key closes the dialog with
            // DialogResult.OK.
            AcceptButton = CancelButton = ok;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 180);
        }
    }
}
