/*
 * Lays out a message label, a check box and a Yes/No button row in a fixed dialog centred on its
 * parent. MessageBox only fills in the title, the text and the check box label; the caller shows
 * the form and then reads the result and IsChecked. Each button carries its own DialogResult, so
 * clicking either one closes a modally shown form with Yes or No.
 */
using System.Drawing;
using System.Windows.Forms;
using MelteRel.Application.Properties;

namespace MelteRel.Application.Views
{
    /// <summary>
    /// Yes/No message window of DialogBoxHelper, with an optional "do not show again" check box
    /// whose state the helper reads through IsChecked.
    /// </summary>
    public class CustomDialogBox : Form
    {
        private readonly Label message = new Label { Dock = DockStyle.Fill, Padding = new Padding(10) };
        private readonly CheckBox check = new CheckBox { Dock = DockStyle.Bottom, Padding = new Padding(10, 0, 0, 0) };
        private readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };

        public CustomDialogBox()
        {
            Button no = new Button { Text = Resources.Command_Button_No, DialogResult = DialogResult.No };
            Button yes = new Button { Text = Resources.Command_Button_Yes, DialogResult = DialogResult.Yes };
            buttons.Controls.Add(no);
            buttons.Controls.Add(yes);
            Controls.Add(message);
            Controls.Add(check);
            Controls.Add(buttons);
            // Enter answers Yes and Escape answers No.
            AcceptButton = yes;
            CancelButton = no;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            // Client size and maximum size are both 460 by 200.
            ClientSize = MaximumSize = new Size(460, 200);
        }

        public bool IsChecked
        {
            get { return check.Checked; }
        }

        public void MessageBox(string title, string text)
        {
            MessageBox(title, text, null);
        }

        public void MessageBox(string title, string text, string checkText)
        {
            Text = title;
            message.Text = text;
            check.Text = checkText;
            // A null or empty check text hides the check box, and IsChecked then keeps its current
            // state, which is false for a new dialog.
            check.Visible = !string.IsNullOrEmpty(checkText);
        }
    }
}
