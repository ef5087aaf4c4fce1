using System.Drawing;
using System.Windows.Forms;

namespace MelteRel.Application.Views
{
    public delegate void FAQHelpClickedHandler(object sender);

    /// <summary>
    /// Start page box of help entries. A click on an entry hands the entry's label to
    /// FAQ_Help_Clicked; the label's Tag holds the help topic, a URL or a file path.
    /// </summary>
    public class FAQContainer : UserControl
    {
        public event FAQHelpClickedHandler FAQ_Help_Clicked;

        public FAQContainer()
        {
            Label entry = new Label
            {
                Dock = DockStyle.Top,
                AutoSize = false,
                Height = 24,
                Cursor = Cursors.Hand,
                ForeColor = Color.FromArgb(50, 173, 60),
                Text = "Frequently asked questions",
                Tag = "FDT_-_SoMove_Online_Help_D-SE-0019013.htm"
            };
            entry.Click += (s, e) => { if (FAQ_Help_Clicked != null) FAQ_Help_Clicked(s); };
            Controls.Add(entry);
        }
    }
}
