// Stand-in for the maker's app-store control (AutomationStoreBrick.WinForms.StoreLauncher). There is
// no store to reach here: every item the user asks for is answered "not paid", so nothing is
// downloaded to ItemsDownloadPath.
using System.Windows.Forms;

namespace AutomationStoreBrick.WinForms
{
    public class StoreLauncher : UserControl
    {
        private readonly TextBox item = new TextBox { Dock = DockStyle.Top };
        private readonly Label answer = new Label { Dock = DockStyle.Fill };

        public StoreLauncher()
        {
            var get = new Button { Text = "Get", Dock = DockStyle.Top };
            get.Click += (s, e) => answer.Text = Request(item.Text);
            Controls.Add(answer);
            Controls.Add(get);
            Controls.Add(item);
        }

        /// <summary>The application whose store items are offered.</summary>
        public string ApplicationName { get; set; }

        /// <summary>Where paid items would be downloaded to.</summary>
        public string ItemsDownloadPath { get; set; }

        /// <summary>Asks the store for an item; the answer is always that it is not paid for.</summary>
        public string Request(string itemName)
        {
            return string.Format("{0} store: '{1}' is not paid for; nothing is downloaded to {2}.",
                ApplicationName, itemName, ItemsDownloadPath);
        }
    }
}
