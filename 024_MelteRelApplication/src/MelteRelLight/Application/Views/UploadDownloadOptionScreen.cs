using System;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.SmartParts;
using MelteRel.Application.Properties;
using MelteRel.Infrastructure.Libraries.UI.SmartPartInfos;

namespace MelteRelLight.Application.Views
{
    /// <summary>
    /// Asked when connecting with a project open: load the device's configuration into the
    /// project ("Upload and Connect") or store the project's into the device ("Download and
    /// Connect"). SelectedOption stays empty when the screen is closed another way.
    /// </summary>
    [SmartPart]
    public class UploadDownloadOptionScreen : UserControl, IUploadDownloadOptionScreen, ISmartPartInfoProvider
    {
        public const string UploadAndConnect = "Upload and Connect";
        public const string DownloadAndConnect = "Download and Connect";

        public UploadDownloadOptionScreen()
        {
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            foreach (string option in new[] { UploadAndConnect, DownloadAndConnect })
            {
                Button button = new Button { Text = option, Width = 260, Height = 32 };
                button.Click += (s, e) => Choose(((Button)s).Text);
                buttons.Controls.Add(button);
            }
            Controls.Add(buttons);
        }

        public string SelectedOption { get; set; }

        private void Choose(string option)
        {
            SelectedOption = option;
            Form window = FindForm();
            if (window != null) window.Close();
        }

        public ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType)
        {
            FormSmartPartInfo info = FormSmartPartInfo.CreateModalDialog(Resources.Title_Connect, string.Empty);
            info.Width = 290;
            info.Height = 90;
            info.ShowInTaskBar = false;
            return info;
        }
    }
}
