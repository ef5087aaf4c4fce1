/*
 * Decides at startup whether the application may keep running on licensing grounds. Execute
 * returns true at once when the silent registration service reports a valid key; otherwise
 * ExecuteOneLicense asks the license manager to validate. A failure whose error text holds the
 * trial-expired code offers registration, and any other failure ends the process. A valid trial
 * license with days left offers to register a full license and then continues. The injected
 * LicenseManager is copied into _licenseManager first, and every helper reads that copy, so the
 * helpers only work after ExecuteOneLicense has set it.
 */
using System;
using Microsoft.Practices.CompositeUI;
using MelteRel.Application.Services;
using MelteRel.Infrastructure.Interface;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Services;
using ZallanexElectric.Cet.LookAndFeel;
using ZallanexElectric.Cet.Registration;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Threading;
using System.Drawing;
using MelteRel.ApplicationBase.Interface;
using MelteRel.Application.Properties;
using MelteRel.ApplicationBase.Common.Views;
using MelteRel.ApplicationBase.Interface.src.Services;

namespace MelteRel.Application.Actions
{
    /// <summary>
    /// ShowStartPageAction.ShellFormLoaded runs this action by this key once the shell form has
    /// loaded.
    /// </summary>
    [ActionProvider(true, @"SoMoveLite:\RegisterAction")]
    public class RegisterAction : ActionBase
    {
        #region Constructor
        public RegisterAction()
            : base()
        {
        }

        #endregion
        /// <summary>
        /// Its shell form handle becomes the owner window of every prompt shown by
        /// ShowMessageDialog.
        /// </summary>
        [ServiceDependency(Required = true, Type = typeof(IShellUIService))]
        public IShellUIService ShellService { get; set; }

        #region Service Dependencies

        [ServiceDependency(Required = true, Type = typeof(ZallanexElectric.Cet.Registration.IRegistration))]
        public ZallanexElectric.Cet.Registration.IRegistration LicenseService { get; set; }

        /// <summary>
        /// Read only once, at the start of ExecuteOneLicense; all later licensing calls go through
        /// _licenseManager.
        /// </summary>
        [ServiceDependency(Required = true, Type = typeof(ILicenseManager))]
        public ILicenseManager LicenseManager { get; set; }

        [ServiceDependency(Required = true, Type = typeof(IToolIdentity))]
        public IToolIdentity ToolIdentityService { get; set; }

        /// <summary>
        /// Supplies the program name that ShowMessageDialog uses as the dialog title.
        /// </summary>
        [ServiceDependency]
        public ILookAndFeel LookAndFeel { get; set; }

        /// <summary>
        /// Source of the "ApplicationHelpPath" setting read by GetApplicationHelpPath.
        /// </summary>
        [ServiceDependency(Required = true)]
        public IApplicationSettingsService ApplicationSettingsService { private get; set; }

        /// <summary>
        /// Checked before any licensing, so a valid silent key skips validation and every dialog.
        /// </summary>
        [ServiceDependency(Required = true)]
        public ISilentRegistrationService SilentRegistrationService { private get; set; }

        #endregion

        #region Public Method
        /// <summary>
        /// A true result lets startup go on; every path that returns false ends the process through
        /// CloseSoMove first.
        /// </summary>
        public override bool Execute(object args)
        {
            if (HasSilentRegistrationEnabled())
            {
                return true;
            }

            return ExecuteOneLicense();
        }
        #endregion        

        #region Private Methods

        /// <summary>
        /// OneLicensing Implementation
        /// </summary>
        /// <returns></returns>
        private bool ExecuteOneLicense()
        {
            // Copied to the field so the helper methods can reach LicenseResult, ErrorResult and
            // RegisterProduct.
            _licenseManager = LicenseManager;

            if (_licenseManager != null)
            {
                try
                {
                    // When this returns false, the reason is only in ErrorResult, which may be
                    // null.
                    bool successfullLicenseCheckOut = _licenseManager.ValidateLicense();               
                            
                    if (!successfullLicenseCheckOut)                   
                    {
                        // If the error code matches then it's because trial license has expired.
                        if (_licenseManager.ErrorResult != null && _licenseManager.ErrorResult.Message.Contains(TrialLicenseAlreadyActivatedErrorCode))
                        {
                            // The trial-over flow either continues after a successful registration
                            // or closes the application.
                            return LaunchOneLicRegServiceWhenTrialOver();
                        }
                        
                            // Any other failure is logged with the error message, or with nothing
                            // appended when ErrorResult is null.
                            Trace.WriteLine("SoMove :::: License Checkout failed or trial license activation failed. Reason ::::" 
                                + (_licenseManager.ErrorResult != null ? _licenseManager.ErrorResult.Message : null));

                            // A dialog appears only when no error object exists; a failure with an
                            // unmatched error code closes the application after writing only the
                            // trace line.
                            if(_licenseManager.ErrorResult==null)
                            {
                                MessageBox.Show(Resources.Message_OneLic_Exception, Resources.Title_OneLic_Exception, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }                        
                        
                        return CloseSoMove();
                    }
                    else
                    {
                        // Only a trial license with ExpirationInDays of 0 or more prompts: 5 days
                        // left shows the prompt, -1 skips it. A full license or a null
                        // LicenseResult returns true silently.
                        if (_licenseManager.LicenseResult != null && _licenseManager.LicenseResult.IsTrialLicense)
                        {
                            if (_licenseManager.LicenseResult.ExpirationInDays >= 0)
                                return LaunchOneLicRegServiceForActivatingFullLicense();
                        }
                    }
                    
                    return true;
                }
                catch (Exception expObj)
                {
                    // Exceptions from validation and from the prompt and registration helpers are
                    // all caught here, logged with their stack trace and reported, and then the
                    // application closes.
                    Trace.WriteLine("SoMove :::: Exception occurred while executing One Licensing function ::: "
                        + expObj.Message + "::::" + expObj.StackTrace);
                    
                    MessageBox.Show(Resources.Message_OneLic_Exception, Resources.Title_OneLic_Exception,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return CloseSoMove();
                }
            }
            else
            {
                // A missing license manager gets its own message and also closes the application.
                MessageBox.Show(Resources.Message_OneLic_Object_Null, Resources.Title_OneLic_Exception,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return CloseSoMove();
            }
        }

        /// <summary>
        /// Formats the days left into the registration prompt; on Yes it calls RegisterProduct but
        /// ignores its result, so the application continues either way.
        /// </summary>
        private bool LaunchOneLicRegServiceForActivatingFullLicense()
        {
            Trace.WriteLine("SoMove :::: License Validated successfully and showing number of trial days left out");
            string trialLicenseMessage = string.Format(Resources.Message_OneLicensing_Registration, _licenseManager.LicenseResult.ExpirationInDays);
            if(ShowMessageDialog(trialLicenseMessage, Resources.Img_DPIWarning, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                LaunchOneLicRegistrationService();
            }
            return true;
        }

        /// <summary>
        /// Continues only if the user answers Yes and RegisterProduct returns true; a No or a
        /// failed registration closes the application.
        /// </summary>
        private bool LaunchOneLicRegServiceWhenTrialOver()
        {
            Trace.WriteLine("SoMove :::: License Checkout failed because trial period is over.");
            string trialOverMessage = Resources.Message_OneLicensing_Registration_Trial_Over;
            if (ShowMessageDialog(trialOverMessage, Resources.Img_Warning_64x64, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                if (LaunchOneLicRegistrationService())
                    return true;
                return CloseSoMove();
            }
            return CloseSoMove();
        }

        /// <summary>
        /// Kill ends the current process at once, without the normal form-closing sequence.
        /// </summary>
        private bool CloseSoMove()
        {
            Process.GetCurrentProcess().Kill();
            return false;
        }

        /// <summary>
        /// The help path may be null when no help setting exists; HELP_CONTEXT_URL is passed as the
        /// help topic.
        /// </summary>
        private DialogResult ShowMessageDialog(string message, Image messageIcon, MessageBoxButtons buttons)
        {
            string helpPath = GetApplicationHelpPath();
            return PSMessageBox.ShowDialog(message, this.LookAndFeel.ToolIdentity.ProgramName,
            buttons, messageIcon, helpPath, HELP_CONTEXT_URL, this.ShellService.GetShellHandle());
        }

        /// <summary>
        /// Ends the process only when LaunchRegistration returns 0 and killProcess is true.
        /// </summary>
        private void LaunchRegistrationService(bool killProcess)
        {
            if (licenseService.LaunchRegistration(false) == 0)
              if (killProcess)
                Process.GetCurrentProcess().Kill();               
        }

        /// <summary>
        /// Its bool decides, in the trial-over flow, between continuing and closing.
        /// </summary>
        private bool LaunchOneLicRegistrationService()
        {
            return _licenseManager.RegisterProduct(); 
        }

        private string GetApplicationHelpPath()
        {
            // The setting is a format string whose first placeholder receives a culture name,
            // first the current UI culture and then "en".
            var helpFileName = ApplicationSettingsService.GetInformation<string>("ApplicationHelpPath");

            // With no setting configured, dialogs get no help path.
            if (string.IsNullOrEmpty(helpFileName))
            {
                return null;
            }
            var localizedHelpFileName = string.Format(helpFileName, Thread.CurrentThread.CurrentUICulture.Name);

            // If the assembly location is unavailable this stays empty, and Path.Combine then
            // yields just the file name, relative to the working directory.
            string applicationPathName = string.Empty;
            string path = Assembly.GetExecutingAssembly().Location;

            if (!string.IsNullOrEmpty(path))
            {
                var applicationFileInfo = new FileInfo(path);
                if (applicationFileInfo.Directory != null)
                {
                    applicationPathName = applicationFileInfo.Directory.FullName;
                }
            }
            string pathToHelp = Path.Combine(applicationPathName, localizedHelpFileName);


            // if there is no help in Specific CutlURE then go for default helpfile in english(en) culture.
            if (!File.Exists(pathToHelp))
            {
                // The English fallback is returned without checking that it exists.
                pathToHelp = Path.Combine(applicationPathName, string.Format(helpFileName, "en"));
            }
            return pathToHelp;
        }

        private bool HasSilentRegistrationEnabled()
        {
            // A missing service counts as silent registration not being enabled.
            return (SilentRegistrationService != null && SilentRegistrationService.HasValidRegisterationKey());
        }

        #endregion

        #region private Members
        private ILicenseManager _licenseManager;

        private ZallanexElectric.Cet.Registration.ILicenseManagement licenseService;
        
        private const int TrialPeriod = 21;
        
        /// <summary>
        /// Help topic passed with every dialog this action shows.
        /// </summary>
        private const string HELP_CONTEXT_URL = "FDT_-_SoMove_Online_Help_D-SE-0103412.htm";

        /// <summary>
        /// We're assuming that if a trial license has already been activated and the trial period is not over,
        /// OneLicensing will *always* give the given error code.
        /// </summary>
        private const string TrialLicenseAlreadyActivatedErrorCode = "0x80000805";
        

        #endregion;

    }
}
