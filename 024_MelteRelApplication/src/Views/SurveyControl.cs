/*
 * Presents two side-by-side promotions on a colored table layout, each with an image, a title, a
 * message and a WPF button hosted through ElementHost. The survey button opens a fixed web address
 * in the default browser. The learn-more button builds a help file path from a pattern supplied by
 * the injected settings service and opens a topic in that file. The settings service is a
 * Composite UI service dependency, so it must be injected before the learn-more button is clicked.
 */
using System;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;


using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI;
using System.Threading;

using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.ApplicationBase.Common.WPFControls;

namespace MelteRel.Application.src.Views
{
    [SmartPart]
	public class SurveyControl : UserControl
	{
		#region Members

		private IContainer components;
		private System.Windows.Forms.Label lblSurveyMessage;
		private System.Windows.Forms.Label lblSurveyTitle;
		private System.Windows.Forms.TableLayoutPanel tblLayoutSurveyPanel;
		private System.Windows.Forms.Integration.ElementHost hostSurveyButton;
		private System.Windows.Forms.PictureBox pctSurveyBox;
        private System.Windows.Forms.PictureBox pctBoxOneLicenseImage;
        private System.Windows.Forms.Label lblOneLicenseTitle;
        private System.Windows.Forms.Label lblOneLicenseRegistrationMessage;
        /// <summary>
        /// Public, like OneLicLearnMoreButton, so code outside the control can reach the learn-more
        /// button and its host directly.
        /// </summary>
        public System.Windows.Forms.Integration.ElementHost hostOneLicLearnMoreButton;

		/// <summary>
		/// Help Context for the survey control page
		/// </summary>
		private const string HelpContextUrl = "FDT_-_SoMove_Online_Help_D-SE-0103412.htm";

        ElipeButton surveyButton;
        public LearnMoreButton OneLicLearnMoreButton;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor for the SurveyControl Class.
		/// </summary>
		public SurveyControl()
		{
			InitializeComponent();

            // Subscriptions come after InitializeComponent because both WPF buttons are created
            // there.
            this.surveyButton.ButtonClicked += new ElipeButton.ButtonClickedEventHandler(this.SurveyButton_ButtonClicked);
            this.OneLicLearnMoreButton.ButtonClicked += new LearnMoreButton.ButtonClickedEventHandler(this.LearnMoreButton_ButtonClicked);
		}

		#endregion

		#region Events
        
        /// <summary>
        /// Survey Botton clicked event handler to open the Survey link in the default browser
        /// </summary>
        /// <param name="sender">SurveyControl</param>
        private void SurveyButton_ButtonClicked(object sender)
        {
            Process.Start("https://www.surveymonkey.com/r/SURVEY_ID");
        }


        /// <summary>
        /// Learn More button clicked event handler to open the One License help topic in the application help file
        /// </summary>
        /// <param name="sender">LearnMoreControl</param>
        private void LearnMoreButton_ButtonClicked(object sender)
        {
            // Gets null when the setting is missing, or otherwise a path that may still not exist
            // if neither the localized nor the English file is present.
            string appHelp = GetApplicationHelpPath();

            // add a check to ensure that the actual file exists
            // Check for non empty and null condition too to ensure nothing is being sent as a filename
            if (!File.Exists(appHelp) || String.IsNullOrEmpty(appHelp))
            {
                return;
            }

            // Pass the survey control context help string to referenced help file to open the required topic
            Help.ShowHelp(null, appHelp, HelpNavigator.Topic, HelpContextUrl);
        }

		#endregion

		#region Service Dependencies

		/// <summary>
		/// ApplicationSettingsService service
		/// </summary>
		[ServiceDependency(Required = true)]
        public IApplicationSettingsService ApplicationSettingsService
        {
            // Only this class reads the injected service; the container assigns it through the
            // public setter.
            private get; set;
        }

		#endregion
		
		#region Local Methods

        /// <summary>
        /// This method returns the path of the help file for the current UI language, falling back to English
        /// </summary>
        /// <returns>Returns the help file path</returns>
        private String GetApplicationHelpPath()
        {
            // The setting is a format pattern in which {0} stands for a culture name. Any other
            // braces in it would make string.Format throw a FormatException.
            string helpFilePattern = ApplicationSettingsService.GetInformation<string>("ApplicationHelpPath");
            if (string.IsNullOrEmpty(helpFilePattern))
            {
                return null;
            }

            // Example: the pattern Help_{0}.chm under UI culture de-DE gives Help_de-DE.chm. Under
            // the invariant culture the name is empty, giving Help_.chm.
            string helpFileName = string.Format(helpFilePattern, Thread.CurrentThread.CurrentUICulture.Name);
            string applicationFolder = string.Empty;
            // The folder of the executing assembly anchors the lookup. If Location is empty, as
            // for an assembly loaded from bytes, applicationFolder stays empty and Path.Combine
            // yields a name relative to the current directory.
            string applicationLibraryFilePath = Assembly.GetExecutingAssembly().Location;
            if (!string.IsNullOrEmpty(applicationLibraryFilePath))
            {
                FileInfo applicationLibraryData = new FileInfo(applicationLibraryFilePath);
                if (applicationLibraryData.Directory != null)
                {
                    applicationFolder = applicationLibraryData.Directory.FullName;
                }
            }

            string applicationHelpFilePath = Path.Combine(applicationFolder, helpFileName);
            // Only the localized file is checked here. If Help_de-DE.chm is missing, Help_en.chm
            // is returned without a check, and the caller's File.Exists decides whether help
            // opens.
            if (!File.Exists(applicationHelpFilePath))
            {
                applicationHelpFilePath = Path.Combine(applicationFolder, string.Format(helpFilePattern, "en")); // Help Language Id
            }

            return applicationHelpFilePath;
        }
		#endregion
		
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // Making sure that the object is unsubscribed from the survey button click event.
                if (this.surveyButton != null)
                {
                    // Removes the delegate from the WPF button, so the button no longer holds a
                    // reference back to this control.
                    this.surveyButton.ButtonClicked -= new ElipeButton.ButtonClickedEventHandler(this.SurveyButton_ButtonClicked);
                }
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// ApplyResources fills in size, position, text and table layout from resource entries
        /// keyed by each control's name, with $this for the control itself. Columns 0 and 2 hold
        /// the images, each spanning all three rows. Columns 1 and 3 hold title, message and button
        /// in rows 0 to 2, with the survey on the left and the license on the right.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SurveyControl));
            this.lblSurveyMessage = new System.Windows.Forms.Label();
            this.lblSurveyTitle = new System.Windows.Forms.Label();
            this.tblLayoutSurveyPanel = new System.Windows.Forms.TableLayoutPanel();
            this.lblOneLicenseRegistrationMessage = new System.Windows.Forms.Label();
            this.lblOneLicenseTitle = new System.Windows.Forms.Label();
            this.pctSurveyBox = new System.Windows.Forms.PictureBox();
            this.pctBoxOneLicenseImage = new System.Windows.Forms.PictureBox();
            this.hostOneLicLearnMoreButton = new System.Windows.Forms.Integration.ElementHost();
            this.OneLicLearnMoreButton = new MelteRel.ApplicationBase.Common.WPFControls.LearnMoreButton();
            this.hostSurveyButton = new System.Windows.Forms.Integration.ElementHost();
            this.surveyButton = new MelteRel.ApplicationBase.Common.WPFControls.ElipeButton();
            this.tblLayoutSurveyPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctSurveyBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctBoxOneLicenseImage)).BeginInit();
            this.SuspendLayout();
            // 
            // lblSurveyMessage
            // 
            resources.ApplyResources(this.lblSurveyMessage, "lblSurveyMessage");
            this.lblSurveyMessage.ForeColor = System.Drawing.Color.White;
            this.lblSurveyMessage.Name = "lblSurveyMessage";
            // 
            // lblSurveyTitle
            // 
            resources.ApplyResources(this.lblSurveyTitle, "lblSurveyTitle");
            this.lblSurveyTitle.ForeColor = System.Drawing.Color.White;
            this.lblSurveyTitle.Name = "lblSurveyTitle";
            // 
            // tblLayoutSurveyPanel
            // 
            resources.ApplyResources(this.tblLayoutSurveyPanel, "tblLayoutSurveyPanel");
            this.tblLayoutSurveyPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(173)))), ((int)(((byte)(60)))));
            this.tblLayoutSurveyPanel.Controls.Add(this.hostOneLicLearnMoreButton, 3, 2);
            this.tblLayoutSurveyPanel.Controls.Add(this.lblOneLicenseRegistrationMessage, 3, 1);
            this.tblLayoutSurveyPanel.Controls.Add(this.lblOneLicenseTitle, 3, 0);
            this.tblLayoutSurveyPanel.Controls.Add(this.lblSurveyTitle, 1, 0);
            this.tblLayoutSurveyPanel.Controls.Add(this.lblSurveyMessage, 1, 1);
            this.tblLayoutSurveyPanel.Controls.Add(this.pctSurveyBox, 0, 0);
            this.tblLayoutSurveyPanel.Controls.Add(this.pctBoxOneLicenseImage, 2, 0);
            this.tblLayoutSurveyPanel.Controls.Add(this.hostSurveyButton, 1, 2);
            this.tblLayoutSurveyPanel.Name = "tblLayoutSurveyPanel";
            // 
            // lblOneLicenseRegistrationMessage
            // 
            resources.ApplyResources(this.lblOneLicenseRegistrationMessage, "lblOneLicenseRegistrationMessage");
            this.lblOneLicenseRegistrationMessage.ForeColor = System.Drawing.Color.White;
            this.lblOneLicenseRegistrationMessage.Name = "lblOneLicenseRegistrationMessage";
            // 
            // lblOneLicenseTitle
            // 
            resources.ApplyResources(this.lblOneLicenseTitle, "lblOneLicenseTitle");
            this.lblOneLicenseTitle.ForeColor = System.Drawing.Color.White;
            this.lblOneLicenseTitle.Name = "lblOneLicenseTitle";
            // 
            // pctSurveyBox
            // 
            resources.ApplyResources(this.pctSurveyBox, "pctSurveyBox");
            this.pctSurveyBox.Image = global::MelteRel.Application.Properties.Resources.Img_Survey;
            this.pctSurveyBox.Name = "pctSurveyBox";
            this.tblLayoutSurveyPanel.SetRowSpan(this.pctSurveyBox, 3);
            this.pctSurveyBox.TabStop = false;
            // 
            // pctBoxOneLicenseImage
            // 
            resources.ApplyResources(this.pctBoxOneLicenseImage, "pctBoxOneLicenseImage");
            this.pctBoxOneLicenseImage.Image = global::MelteRel.Application.Properties.Resources.Img_OneLicenseRegistration;
            this.pctBoxOneLicenseImage.Name = "pctBoxOneLicenseImage";
            this.tblLayoutSurveyPanel.SetRowSpan(this.pctBoxOneLicenseImage, 3);
            this.pctBoxOneLicenseImage.TabStop = false;
            // 
            // hostOneLicLearnMoreButton
            // 
            resources.ApplyResources(this.hostOneLicLearnMoreButton, "hostOneLicLearnMoreButton");
            this.hostOneLicLearnMoreButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(173)))), ((int)(((byte)(60)))));
            this.hostOneLicLearnMoreButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.hostOneLicLearnMoreButton.Name = "hostOneLicLearnMoreButton";
            this.hostOneLicLearnMoreButton.Child = this.OneLicLearnMoreButton;
            // 
            // hostSurveyButton
            // 
            resources.ApplyResources(this.hostSurveyButton, "hostSurveyButton");
            this.hostSurveyButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.hostSurveyButton.Name = "hostSurveyButton";
            this.hostSurveyButton.Child = this.surveyButton;
            // 
            // SurveyControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tblLayoutSurveyPanel);
            this.Name = "SurveyControl";
            this.tblLayoutSurveyPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pctSurveyBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctBoxOneLicenseImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

		#endregion
	}
}
