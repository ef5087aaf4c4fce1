using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System;
using System.IO;

namespace MelteRel.Application.Views
{
    /// <summary>
    /// Version panel
    /// </summary>
    public partial class VersionPanel : UserControl
    {
        #region ### Variables / Properties ###

        /// <summary>
        /// The user guide path
        /// </summary>
        string helpPath = string.Empty;

        /// <summary>
        /// Set Button image
        /// </summary>
        public Image ButtonImage
        {
            set
            {
                // Null leaves the current image in place.
                if (value != null)
                {
                    helpButton.Image = value;
                    // An image 58 pixels or less on either side is centred. Larger images are
                    // pushed to the top, which leaves room for the text.
                    if (helpButton.Image.Height <= 58 || helpButton.Image.Width <= 58)
                    {
                        helpButton.ImageAlign = ContentAlignment.MiddleCenter;
                    }
                    else
                    {
                        helpButton.ImageAlign = ContentAlignment.TopCenter;
                    }
                }
            }
        }

        /// <summary>
        /// Set Description of the device
        /// </summary>
        public List<string> Description
        {
            set
            {
                // Each value becomes a new label after the title. Setting the list again adds
                // labels without removing earlier ones.
                foreach (string descp in value)
                {
                    SetDescriptionLabel(descp);
                }
            }
        }

        /// <summary>
        /// Set Title
        /// </summary>
        public string Title
        {
            set
            {
                lblTitle.Text = value;
            }
        }

        /// <summary>
        /// Set ButtonText
        /// </summary>
        public string ButtonText
        {
            set
            {
                helpButton.Text = value;
                // Text stays at the top whatever alignment ButtonImage picks for the image.
                helpButton.TextAlign = ContentAlignment.TopCenter;
               
            }
        }

        /// <summary>
        /// Set help path from the application
        /// </summary>
        public string HelpPath
        {
            set
            {
                helpPath = value;
            }
        }

        #endregion ### Variables / Properties ###

        #region ### Constructors ###

        /// <summary>
        /// Version panel constructor
        /// </summary>
        public VersionPanel()
        {
            InitializeComponent();
        }

        #endregion ### Constructors ###

        #region ### Private method ###

        /// <summary>
        /// Sets value to description label
        /// </summary>
        /// <param name="value">Display text in description label</param>
        private void SetDescriptionLabel(string value)
        {
            Label lblDescription = new Label()
            {
                Text = value
            };

            lblDescription.AutoSize = true;
            // Same 11-pixel Arial as the title, without the bold.
            lblDescription.Font = new Font("Arial", 11, GraphicsUnit.Pixel);
            this.pnlDescription.Controls.Add(lblDescription);
        }

        #endregion ### Private method ###

        #region ### Events ###

        /// <summary>
        /// Paint event for button panel
        /// </summary>
        /// <param name="sender">The Person who raises this event</param>
        /// <param name="e">Paint event argument </param>
        private void pnlButton_Paint(object sender, PaintEventArgs e)
        {
            using (Graphics graphicsObj = e.Graphics)
            {
                Pen borderPen = new Pen(Color.LightGray, 1);
                // Only the right edge is drawn, as a separator between the button column and the
                // description.
                graphicsObj.DrawLine(borderPen, this.pnlButton.Width - 1, 0, this.pnlButton.Width - 1, this.Height - 1);
            }
        }

        /// <summary>
        /// Paint event for VersionPanel
        /// </summary>
        /// <param name="sender">The Person who raises this event</param>
        /// <param name="e">Paint event argument </param>
        private void VersionPanel_Paint(object sender, PaintEventArgs e)
        {
            using (Graphics graphicsObj = e.Graphics)
            {
                Pen borderpen = new Pen(Color.LightGray, 1);
                // Width - 1 and Height - 1 keep the one-pixel border inside the client area.
                graphicsObj.DrawRectangle(borderpen, 0, 0, this.Width - 1, this.Height - 1);
            }
        }

        /// <summary>
        /// VersionPanel resize event
        /// </summary>
        /// <param name="sender">The Person who raises this event</param>
        /// <param name="e">Resize event argument</param>
        private void VersionPanel_Resize(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Button Click event
        /// </summary>
        /// <param name="sender">The Person who raises this event</param>
        /// <param name="e">Event argument</param>
        private void helpButton_Click(object sender, EventArgs e)
        {
            // Checked first because Path.GetFullPath throws on an empty string.
            if (helpPath.Length == 0)
                return;

            string fileName = Path.GetFullPath(helpPath);
            if (!File.Exists(fileName))
                return;
        }

        /// <summary>
        /// VersionPanel size change event
        /// </summary>
        /// <param name="sender">The Person who raises this event</param>
        /// <param name="e">Event Arguments</param>
        private void VersionPanel_SizeChanged(object sender, EventArgs e)
        {
            // The height is pinned at 80, the designer size. Setting it raises SizeChanged again,
            // and this check ends that second pass.
            if (this.Height != 80)
                this.Height = 80;
        }

        /// <summary>
        /// Button size changed
        /// </summary>
        /// <param name="sender">The Person who raises this event</param>
        /// <param name="e">Event Arguments</param>
        private void helpButton_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the button square by following its width. The re-raised event stops once both
            // sides are equal.
            if (helpButton.Height != helpButton.Width)
                helpButton.Height = helpButton.Width;
        }

        #endregion ### Events ###
    }
}
