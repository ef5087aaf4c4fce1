using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace MelteRel.Application.src.Views
{
    public delegate void LinkClickedHandler(object sender);

    /// <summary>
    /// Start page link: an icon, a header link and a description. A click opens LinkLabelURL
    /// when it is set and raises LinkClicked.
    /// </summary>
    public class LinkControl : UserControl
    {
        private readonly PictureBox icon = new PictureBox { Dock = DockStyle.Left, Width = 40, SizeMode = PictureBoxSizeMode.Zoom };
        private readonly LinkLabel header = new LinkLabel { Dock = DockStyle.Top, Height = 22 };
        private readonly Label description = new Label { Dock = DockStyle.Fill, ForeColor = Color.Gray };

        public event LinkClickedHandler LinkClicked;

        public LinkControl()
        {
            Controls.Add(description);
            Controls.Add(header);
            Controls.Add(icon);
            header.LinkClicked += (s, e) =>
            {
                if (!string.IsNullOrEmpty(LinkLabelURL))
                {
                    try { Process.Start(LinkLabelURL); }
                    catch (Exception) { }
                }
                if (LinkClicked != null) LinkClicked(this);
            };
        }

        public string LinkHeader { get { return header.Text; } set { header.Text = value; } }
        public string LinkDescription { get { return description.Text; } set { description.Text = value; } }
        public Image LinkIcon { get { return icon.Image; } set { icon.Image = value; } }
        public string LinkLabelURL { get; set; }
    }

    /// <summary>Start page link to the motor control solutions.</summary>
    public class MultiLinkControl : LinkControl { }

    /// <summary>Start page link to the latest news.</summary>
    public class LatestNewsLinkControl : LinkControl { }

    /// <summary>Start page link to support.</summary>
    public class SupportLinkControl : LinkControl { }
}
