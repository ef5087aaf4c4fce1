/*
 * Tab page that shows a product's name, version and license state, plus a Register button that is
 * hidden when the license manager reports a license that is not a trial. With a null license
 * manager the state reads "Registered", the button stays visible, and clicking it does nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using MelteRel.Application.Services;

namespace MelteRel.Application.Views
{
	public partial class OneLicenseTabPage : TabPage
	{
	    private readonly string _productName;
	    private readonly string _productVersion;
        private readonly ILicenseManager _licenseManager;

		public OneLicenseTabPage(string productName, string productVersion, ILicenseManager licenseManager)
		{
		    _productName = productName;
		    _productVersion = productVersion;
		    _licenseManager = licenseManager;
		    InitializeComponent();            
            InitializeLabels();
		}

		/// <summary>
		/// Only ever hides the button; calling it again never makes it visible.
		/// </summary>
		public void InitializeLabels()
		{
            //  We don't display the registration button for non-trial licenses
		    if (_licenseManager != null && !_licenseManager.LicenseResult.IsTrialLicense)
		    {
		        btnRegister.Visible = false;
		    }

		    lblApplicationName.Text = _productName;
            lblVersion.Text = _productVersion;
            lblLicenseState.Text = GetLicenseState();
        }

        private string GetLicenseState()
        {
            // A null manager or a non-trial result gives "Registered"; only a trial license gives
            // "Trial License".
            return _licenseManager == null || !_licenseManager.LicenseResult.IsTrialLicense ? "Registered" : "Trial License";
        }

        public void ClearControls()
        {
            // Removes every control from the panel, the labels and the button included, then sets
            // the label texts again.
            this.pnlLicense.Controls.Clear();
            InitializeLabels();
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            // On a true result the state is read again from LicenseResult, so the label shows
            // "Registered" only if that result no longer reports a trial.
            if (_licenseManager != null && _licenseManager.RegisterProduct())
            {
                lblLicenseState.Text = GetLicenseState();
                btnRegister.Visible = false;
            }
        }
    }
}
