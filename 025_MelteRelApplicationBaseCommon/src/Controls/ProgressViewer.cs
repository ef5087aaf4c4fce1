using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Common.Properties;
using MelteRel.ApplicationBase.Interface.Actions;

namespace MelteRel.ApplicationBase.Common.Controls
{
    /// <summary>
    /// The modal progress window of a long action: a title, a status line, a progress bar (a moving
    /// bar when animated) and, for a cancellable action, a Cancel button that asks the action to stop.
    /// </summary>
    public class ProgressViewer : Form
    {
        private readonly ActionBase action;
        private readonly Label lblStatus = new Label { Dock = DockStyle.Top, Height = 40, TextAlign = ContentAlignment.MiddleLeft };
        private readonly ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Top, Height = 20 };
        private readonly Button btnCancel = new Button { Text = Resources.Buttons_Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Visible = false };

        /// <summary>Raised with Cancel set when the user asks to cancel.</summary>
        public event CancelEventHandler UserCancel;

        public ProgressViewer(ActionBase action)
        {
            this.action = action;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ControlBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(380, 100);
            Padding = new Padding(10);
            btnCancel.Location = new Point(ClientSize.Width - btnCancel.Width - 10, ClientSize.Height - btnCancel.Height - 6);
            btnCancel.Click += (s, e) => Cancel();
            Controls.Add(btnCancel);
            Controls.Add(progressBar);
            Controls.Add(lblStatus);
            Cancellable = action != null && action.IsCancellable;
        }

        public string Title
        {
            get { return Text; }
            set { Text = value ?? string.Empty; }
        }

        public string Status
        {
            get { return lblStatus.Text; }
            set { lblStatus.Text = value ?? string.Empty; lblStatus.Refresh(); }
        }

        /// <summary>Percentage shown by a non-animated bar.</summary>
        public int Progress
        {
            get { return progressBar.Value; }
            set { progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(progressBar.Maximum, value)); }
        }

        public bool Animated
        {
            get { return progressBar.Style == ProgressBarStyle.Marquee; }
            set { progressBar.Style = value ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous; }
        }

        public bool Cancellable
        {
            get { return btnCancel.Visible; }
            set { btnCancel.Visible = value; }
        }

        private void Cancel()
        {
            CancelEventArgs e = new CancelEventArgs(true);
            UserCancel?.Invoke(this, e);
            if (e.Cancel && action != null)
            {
                action.CancelAction(false);
            }
            btnCancel.Enabled = false;
        }
    }

    /// <summary>
    /// The splash shown while a PS2 (older software) configuration file is converted into a project.
    /// The converting action closes it when it is done.
    /// </summary>
    public class PS2CoversionSplash : Form
    {
        public PS2CoversionSplash()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            ClientSize = new Size(300, 60);
            Padding = new Padding(20);
            Controls.Add(new ProgressBar { Dock = DockStyle.Fill, Style = ProgressBarStyle.Marquee });
        }
    }
}
