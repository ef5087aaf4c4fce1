/*
 * Shows a fixed-size modal confirmation before a PS2 conversion; the caller goes on on
 * DialogResult.OK and stops on Cancel.
 */
using System.Drawing;
using System.Windows.Forms;
using MelteRel.Application.Properties;

namespace MelteRel.Application.Views
{
    /// <summary>
    /// Asks before a .PS2 file is converted into a new project: OK goes on, Cancel stops.
    /// </summary>
    public class PS2ConversionWarning : Form
    {
        public PS2ConversionWarning()
        {
            Text = Resources.Title_PS2Conversion;
            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(10),
                Text = "The PS2 file is converted into a new project. Only the parameters the installed devices support are taken over."
            });
            // Right-to-left flow puts the first added button, Cancel, at the right edge with OK to
            // its left.
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button ok = new Button { Text = Resources.Command_Button_OK, DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(buttons);
            // Enter confirms and Escape cancels; closing the window with its close box also gives
            // Cancel.
            AcceptButton = ok;
            CancelButton = cancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 150);
        }
    }
}
