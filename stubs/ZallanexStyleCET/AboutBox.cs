// Stand-in for the maker's ZallanexStyleCET library: the About box, a dialog with a header (logo,
// title, copyright) above the tab control that the tool fills with its own pages.
using System.Drawing;
using System.Windows.Forms;

namespace ZallanexStyleCET
{
    public class AboutBox : Form
    {
        /// <summary>The tab control holding the pages the tool adds (version, licence...).</summary>
        public TabControl tabControlAboutBox;

        public AboutBox(string title, string copyright, Image logo, Icon icon)
        {
            Text = title;
            Icon = icon;
            ShowIcon = icon != null;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(560, 480);

            tabControlAboutBox = new TabControl { Name = "tabControlAboutBox", Dock = DockStyle.Fill };
            var header = new Panel { Dock = DockStyle.Top, Height = 70 };
            header.Controls.Add(new Label { Text = title + "\n" + copyright, AutoSize = false, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft });
            if (logo != null)
            {
                header.Controls.Add(new PictureBox { Image = logo, Dock = DockStyle.Left, Width = 95, SizeMode = PictureBoxSizeMode.Zoom });
            }
            var close = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            AcceptButton = close;
            CancelButton = close;

            Controls.Add(tabControlAboutBox);
            Controls.Add(header);
            Controls.Add(close);
        }
    }
}
