using System.Drawing;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Interface.Helpers;

namespace MelteRel.ApplicationBase.Common.Controls
{
    /// <summary>
    /// A status strip label that shows a StatusInformation: its text, image, tooltip, colour and
    /// font style (the image shows beside the text when there is one).
    /// </summary>
    public class ImageAwareToolStripLabel : ToolStripStatusLabel
    {
        private StatusInformation statusInfo;

        public StatusInformation StatusInfo
        {
            get { return statusInfo; }
            set
            {
                statusInfo = value ?? new StatusInformation();
                Text = statusInfo.DisplayInformation;
                Image = statusInfo.Image;
                ToolTipText = statusInfo.TooltipInformation;
                ForeColor = statusInfo.ForegroundColor;
                if (Font != null && Font.Style != statusInfo.FontStyle)
                {
                    Font = new Font(Font, statusInfo.FontStyle);
                }
            }
        }

    }
}
