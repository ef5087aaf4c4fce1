// Stand-in for the maker's ZallanexElectric.Cet.LookAndFeel library: the tool's identity (name,
// version, brand images and colours, which the tool supplies), the splash screen that reports
// start-up progress, and the About box the tool adds its pages to.
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using ZallanexStyleCET;

namespace ZallanexElectric.Cet.LookAndFeel
{
    public enum PrgQualityLevel
    {
        OFFICIAL
    }

    /// <summary>What the tool says about itself; the shell's splash and About box show it.</summary>
    public interface IToolIdentity
    {
        string ProgramName { get; }
        string ProgramVersion { get; }
        string Determinant { get; }
        Icon MainIcon { get; }
        string ToolDataPath { get; }
        string Copyright { get; }
        Image AboutBrandLogoImage { get; }
        Image SplashBrandLogoImage { get; }
        Color SplashBackground { get; }
        Color TitleForegroundColor { get; }
        Color TextForegroundColor { get; }
    }

    /// <summary>One start-up step for the splash screen: its message and how far it moves the bar.</summary>
    public class SplashProgressEventArgs : EventArgs
    {
        /// <param name="message">Text shown under the title.</param>
        /// <param name="progress">Percent added to the bar (or the bar's new value when absolute).</param>
        /// <param name="absolute">True when progress is the bar's new value rather than a step.</param>
        public SplashProgressEventArgs(string message, int progress, bool absolute)
        {
            Message = message;
            Progress = progress;
            Absolute = absolute;
        }

        public string Message { get; private set; }
        public int Progress { get; private set; }
        public bool Absolute { get; private set; }
    }

    public interface ILookAndFeel
    {
        /// <summary>The shell's main window.</summary>
        Form MainForm { get; }
        IToolIdentity ToolIdentity { get; }
        void AddTabInAboutBox(TabPage page);
        void CloseSplash();
    }

    /// <summary>
    /// The shell's look-and-feel service. The splash shown by ShowSplash follows the
    /// "topic://SplashScreenProgress" topic until CloseSplash, which fires
    /// "topic://SplashScreenClosed". The About box is kept as the work item's "AboutBox" item.
    /// </summary>
    public class LookAndFeelService : ILookAndFeel
    {
        public const string SplashScreenProgressTopic = "topic://SplashScreenProgress";
        public const string SplashScreenClosedTopic = "topic://SplashScreenClosed";
        public const string AboutBoxId = "AboutBox";

        private SplashForm splash;

        [ServiceDependency]
        public WorkItem WorkItem { get; set; }

        public Form MainForm { get; set; }

        /// <summary>The IToolIdentity service the tool registers (null until it does).</summary>
        public IToolIdentity ToolIdentity
        {
            get { return WorkItem == null ? null : WorkItem.Services.Get<IToolIdentity>(); }
        }

        public void ShowSplash()
        {
            if (splash == null)
            {
                splash = new SplashForm(ToolIdentity);
                splash.Show();
                splash.Update();
            }
        }

        [EventSubscription(SplashScreenProgressTopic)]
        public void OnSplashScreenProgress(object sender, SplashProgressEventArgs e)
        {
            if (splash != null && e != null)
            {
                splash.Report(e);
            }
        }

        public void CloseSplash()
        {
            if (splash == null)
            {
                return;
            }
            splash.Close();
            splash.Dispose();
            splash = null;
            if (WorkItem != null)
            {
                WorkItem.EventTopics[SplashScreenClosedTopic].Fire(this, EventArgs.Empty, WorkItem, PublicationScope.Global);
            }
        }

        public AboutBox AboutBox
        {
            get
            {
                var box = WorkItem.Items[AboutBoxId] as AboutBox;
                if (box == null)
                {
                    IToolIdentity id = ToolIdentity;
                    box = id == null
                        ? new AboutBox(Application.ProductName, string.Empty, null, null)
                        : new AboutBox(id.ProgramName + " " + id.ProgramVersion, id.Copyright, id.AboutBrandLogoImage, id.MainIcon);
                    WorkItem.Items.Add(box, AboutBoxId);
                }
                return box;
            }
        }

        public void AddTabInAboutBox(TabPage page)
        {
            AboutBox.tabControlAboutBox.TabPages.Add(page);
        }

        public void ShowAboutBox(IWin32Window owner)
        {
            AboutBox.ShowDialog(owner);
        }
    }

    /// <summary>The start-up splash: brand logo, program name and version, step message and progress bar.</summary>
    internal class SplashForm : Form
    {
        private readonly Label message = new Label { Dock = DockStyle.Bottom, Height = 24 };
        private readonly ProgressBar bar = new ProgressBar { Dock = DockStyle.Bottom, Height = 10 };

        public SplashForm(IToolIdentity identity)
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            ClientSize = new Size(480, 260);
            var title = new Label { Dock = DockStyle.Top, Height = 40, Font = new Font(Font.FontFamily, 14f, FontStyle.Bold) };
            title.Text = identity == null ? Application.ProductName : identity.ProgramName + " " + identity.ProgramVersion;
            if (identity != null)
            {
                BackColor = identity.SplashBackground;
                title.ForeColor = identity.TitleForegroundColor;
                message.ForeColor = identity.TextForegroundColor;
                if (identity.SplashBrandLogoImage != null)
                {
                    Controls.Add(new PictureBox { Image = identity.SplashBrandLogoImage, Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.CenterImage });
                }
            }
            Controls.Add(title);
            Controls.Add(message);
            Controls.Add(bar);
        }

        public void Report(SplashProgressEventArgs e)
        {
            int value = e.Absolute ? e.Progress : bar.Value + e.Progress;
            bar.Value = Math.Max(bar.Minimum, Math.Min(bar.Maximum, value));
            message.Text = e.Message;
            Update();
        }
    }
}
