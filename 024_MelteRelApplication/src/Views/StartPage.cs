/*
 * Hosts the start page: a user control whose buttons, links and language box forward user actions
 * to a presenter, and which the presenter drives back through the view members. Loading scales the
 * page, checks the primary screen's DPI and resolution against semicolon-separated application
 * settings, and offers to exit when either fails. It then fills the language list and the version
 * label. The last-connected-device display builds status text and tooltip from the connection
 * protocol, sets the shared Modbus mode selection, and broadcasts the pair on a global event
 * topic. License labels and the register button show or hide from the presenter's trial state.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.ObjectBuilder;
using OEMFDTContainer.Runtime;
using DTMCatalogData = OEMFDTContainer.Runtime.DTMCatalogData;
using MelteRel.ApplicationBase.Common.Controls;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Win32;
using MelteRel.Application.Helpers;
using MelteRel.Application.Properties;
using MelteRel.Application.src.Views;
using MelteRel.Modbus;
using MelteRel.Modbus.Views;

namespace MelteRel.Application.Views
{
    [SmartPart]
    public partial class StartPage : UserControl, IStartPage
    {
        /// <summary>
        /// Set only through the Presenter property, which also hooks this view into it; every
        /// handler below calls it without a null check, so it must be injected before any button or
        /// link fires.
        /// </summary>
        private StartPagePresenter presenter;
        /// <summary>
        /// Starts as Offline, so a first UpdateConnectionState(Offline) returns early and the
        /// designer's connection image stays in place.
        /// </summary>
        private ConnectionState deviceState = ConnectionState.Offline;
        /// <summary>
        /// Gets or sets the presenter.
        /// </summary>
        /// <value>The presenter.</value>
        [CreateNew]
        public StartPagePresenter Presenter
        {
            get
            {
                return presenter;
            }
            set
            {
                presenter = value;
                // The presenter gets this view as its View; assigning null here throws before the
                // field is usable.
                presenter.View = this;
            }
        }



        public StartPage()
        {
            InitializeComponent();
            // Sizes the page to the primary screen's working area, which leaves out the taskbar.
            Size = Screen.PrimaryScreen.WorkingArea.Size;
            // Both subscriptions are removed again in Dispose.
            lnkLabelInstalledDeviceInformation.LinkClicked += LnkLabelInstalledDeviceInformation_LinkClicked;
            faqContainer.FAQ_Help_Clicked += FaqContainer_FAQ_Help_Clicked;
        }        

        /// <summary>
        /// Reads a path from the clicked label's Tag and picks one of three routes: an absolute URI
        /// is opened by the shell, a rooted path goes to the branch below, and anything else,
        /// including a missing Tag that becomes an empty string, is passed as a help topic id.
        /// Senders that are not labels are ignored.
        /// </summary>
        void FaqContainer_FAQ_Help_Clicked(object sender)
        {
            if (sender != null && sender is Label)
            {
                object s = (sender as Label).Tag;
                string path = s != null ? s.ToString() : string.Empty;
                if (System.Uri.IsWellFormedUriString(path, UriKind.Absolute))
                {
                    System.Diagnostics.Process.Start(path);

                }
                else if (Path.IsPathRooted(path))
                {
                    // rooted path is resolved relative to the application folder
                    System.Diagnostics.ProcessModule module = System.Diagnostics.Process.GetCurrentProcess().MainModule;
                    if (module != null)
                        System.Diagnostics.Process.Start(Path.GetDirectoryName(module.FileName) + path);
                }
                else
                {
                    presenter.ShowHelp(HelpNavigator.TopicId, path);
                }
                
                
            }            
        }

        /// <summary>
        /// Fired by the installed-device link; the presenter decides what to display.
        /// </summary>
        private void LnkLabelInstalledDeviceInformation_LinkClicked(object sender)
        {
            presenter.ShowInstalledDtms();
        }

        private void btnNewProjOffline_Click(object sender, EventArgs e)
        {
            presenter.CreateProjectOffline();
        }
        private void btnNewProjOnline_Click(object sender, EventArgs e)
        {
            presenter.CreateProjectOnLine();
        }
        private void btnOpenProj_Click(object sender, EventArgs e)
        {
            presenter.OpenExistingProject();
        }
        private void btnLoadFromDevice_Click(object sender, EventArgs e)
        {
            presenter.LoadFromDevice();
        }
        private void btnStoreToDevice_Click(object sender, EventArgs e)
        {
            presenter.StoreToDevice();
        }        
        /// <summary>
        /// The designer sets Tag to a help page name; a null Tag makes the click do nothing.
        /// </summary>
        private void btnHelp_Click(object sender, EventArgs e)
        {         
            if (btnHelp.Tag != null)
                presenter.ShowHelp(HelpNavigator.Topic, btnHelp.Tag.ToString());
        }

        #region IStartPage Members

        public string Title
        {
            get { return lblTitle.Text; }
            set { lblTitle.Text = value; }
        }

        public string VersionInfo
        {
            get { return lblVersion.Text; }
            set { lblVersion.Text = value; }
        }

        public Image BrandLogo
        {
            get { return pctBoxProductLogo.Image; }
            set { pctBoxProductLogo.Image = value; }
        }

        #endregion

        private void btnMultiloader_Click(object sender, EventArgs e)
        {
            this.presenter.ManageLoaderFiles();
        }

        private void btnMobile_Click(object sender, EventArgs e)
        {
        }

        #region IStartPage Members


        /// <summary>
        /// Repeated states are ignored so the image is not reset on every poll. Connecting and
        /// Online each get their own image; any other state, Offline included, shows the
        /// not-connected image.
        /// </summary>
        public void UpdateConnectionState(ConnectionState state)
        {
            if (deviceState == state)
                return;

            deviceState = state;

            if (state == ConnectionState.Connecting)
            {
                imgConnectionState.Image = global::MelteRel.Application.Properties.Resources.Img_StartPage_Connecting;
            }
            else  if (state == ConnectionState.Online)
            {
                imgConnectionState.Image = global::MelteRel.Application.Properties.Resources.Img_StartPage_Connected;
            }
            else
            {
                imgConnectionState.Image = global::MelteRel.Application.Properties.Resources.Img_StartPage_NotConnected;
            }
        }

        #endregion

        /// <summary>
        /// Turns off the project and device commands; help, device conversion and register stay
        /// enabled, and no member of this control turns any of these buttons back on.
        /// </summary>
        public void DisableButtons()
        {
            btnSavetoDevice.Enabled = false;            
            btnOpenExistingProject.Enabled = false;            
            btnMultiloader.Enabled = false;           
            btnLoadfromDevice.Enabled = false;           
            btnCreateProjectOnline.Enabled = false;           
            btnCreateProjecdtOffline.Enabled = false;
            btnEditConnection.Enabled = false;
        }
        public void UpdateLastConnectedDeviceInfo()
        {            
            DisplayLastConnectedInfo();
        }

        /// <summary>
        /// Order matters: the scale factor is applied before the checks, the checks may end the
        /// application before the language list is filled, and the version label is set last from
        /// the presenter.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);            
            // Scales every child control by the shared factor, on top of the designer's Inherit
            // auto-scale mode.
            this.Scale(MelteRel.ApplicationBase.Interface.Util.Factor);

            bool isDPISupported = ValidateAppDPISupport();
            bool isResolutionSupported = ValidateAppResolution();
            if (!isDPISupported || !isResolutionSupported)
            {
                DialogBoxHelper dBoxhelper = new DialogBoxHelper();
                DialogResult res = dBoxhelper.Show(Properties.Resources.Title_UnsupportedDPIOrResolution,
                                                        Properties.Resources.Message_UnsupportedDPIOrResolution,
                                                        Properties.Resources.Message_DontShowAgain);
                // Only No exits; the presenter is told to exit before the WinForms loop is
                // stopped. Any other answer continues loading on the unsupported setup.
                if (res == DialogResult.No)
                {
                    this.presenter.Exit();
                    System.Windows.Forms.Application.Exit();
                }                    
            }
            this.InitializeLanguageDropdown();

            //Load version information 
            lblSoMoveVersion.Text = Properties.Resources.labelVersion + this.presenter.GetVersionInfo();
        }

        #region Validations

        /// <summary>
        /// Validates application resolution supported.
        /// </summary>
        private bool ValidateAppResolution()
        {
            // Uses the full screen bounds, not the working area used for the page size. A
            // 1920x1080 monitor gives "1920:1080", which must appear exactly in the setting.
            Size monitorSize = Screen.PrimaryScreen.Bounds.Size;
            var resolution = string.Format("{0}:{1}", monitorSize.Width, monitorSize.Height);
            return GetSupportedResolution().Contains(resolution);
        }

        /// <summary>
        /// Returns supported resolution.
        /// </summary>
        private IList<string> GetSupportedResolution()
        {
            // "1920:1080;;1280:1024;" yields two entries, because empty pieces from doubled or
            // trailing separators are dropped.
            string[] resolutions = ConfigurationManager.AppSettings["SupportedResolution"].Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            return resolutions;
        }

        /// <summary>
        /// Validates application's dpi supported.
        /// </summary>
        private bool ValidateAppDPISupport()
        {
            // The DPI is read from a Graphics of this control and disposed at once.
            float dpi = 0f;
            using (Graphics g = this.CreateGraphics())
            {
                dpi = g.DpiX;
            }
            // The comparison is by text: a horizontal DPI of 96 becomes "96" and matches only a
            // setting entry written exactly that way, such as "96;120".
            return GetSupportedDPI().ToList().Contains(dpi.ToString());
        }

        /// <summary>
        /// Returns supported DPI.
        /// </summary>
        private string[] GetSupportedDPI()
        {
            string[] dpis = ConfigurationManager.AppSettings["SupportedDPI"].Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            return dpis;
        }

        #endregion


        /// <summary>
        /// Skips the whole setup when there is no presenter or no language dictionary, leaving the
        /// box empty.
        /// </summary>
        private void InitializeLanguageDropdown()
        {
            if (this.presenter != null)
            {
                IDictionary<string, string> languagesDictionary = this.presenter.GetToolSupportedLanguages();
                if (languagesDictionary != null)
                {
                    cbLanguages.BeginUpdate();
                    // Keeps the dictionary's enumeration order; no sorting happens here.
                    var sortedLanguages = languagesDictionary.ToList();
                    // Each list item shows the dictionary value while its key serves as the
                    // selected value.
                    cbLanguages.DisplayMember = "value";
                    cbLanguages.ValueMember = "key";
                    cbLanguages.DataSource = sortedLanguages;

                    // An empty or null active language selects the "EN" key.
                    string currentLanguage = this.presenter.ActiveLanguage;
                    if (string.IsNullOrEmpty(currentLanguage))
                    {
                        cbLanguages.SelectedValue = "EN";
                    }
                    else
                    {
                        cbLanguages.SelectedValue = currentLanguage;
                    }
                    // Paired with BeginUpdate above so the box repaints once after binding and
                    // selection.
                    cbLanguages.EndUpdate();
                }
            }
        }
        public void ShowInstalledDtmInfo()
        { 
          // May be called from a worker thread; the call is re-posted to the UI thread without
          // waiting and the current call ends.
          if (this.InvokeRequired) 
          { 
            this.BeginInvoke((MethodInvoker)ShowInstalledDtmInfo); 
            return; 
          } 

          // The warning panel is visible exactly when the presenter reports no device DTM
          // installed.
          noDtmsInstalledWarning.Visible = presenter.NoDeviceDtmInstalled(); 
        }

        /// <summary>
        /// The survey panel hosts WPF buttons (ElementHost). Where WPF is missing (Mono) its type
        /// does not load; the start page then keeps an empty panel in its place.
        /// </summary>
        private static Control CreateSurveyControl()
        {
            // Any exception while building the survey control yields an empty Panel, so the
            // designer code can still add and lay out a control.
            try { return NewSurveyControl(); }
            catch (Exception) { return new Panel(); }
        }

        /// <summary>
        /// Keeping the survey type inside a separate non-inlined method means its type is resolved
        /// when this method is compiled at its first call, which happens inside the try above
        /// rather than when CreateSurveyControl itself is compiled.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static Control NewSurveyControl()
        {
            return new SurveyControl();
        }

        private void btnEditConnection_Click(object sender, EventArgs e)
        {
            presenter.EditConnection();
        }        

        /// <summary>
        /// Gets the last connection from the presenter through three out values, hands them
        /// unchanged to the device info panel, then derives status text and tooltip for the status
        /// bar.
        /// </summary>
        public void DisplayLastConnectedInfo()
        {
            string fieldBusProtocol;
            ScanIdentificationInfo lastConnectedDevice;
            DTMCatalogData.CatalogDeviceIdentificationInfo lastConnectedDeviceCatalogInfo;

            bool isFieldBusConnection = presenter.GetLastConnectedDeviceInfo(out fieldBusProtocol, out lastConnectedDevice, out lastConnectedDeviceCatalogInfo);
            connectedDeviceInfo.SetInfo(isFieldBusConnection,
                fieldBusProtocol,
                lastConnectedDevice,
                lastConnectedDeviceCatalogInfo);

            string statusText, statusTooltip;
            GetStatusTextTooltip(lastConnectedDevice, fieldBusProtocol, out statusText, out statusTooltip);
            // Published with global scope on the presenter's WorkItem; when there is no last
            // device both strings are empty.
            this.presenter.WorkItem.EventTopics["ConnectionStatusUpdate"].Fire(this,
                        new MelteRel.Infrastructure.Interface.EventArgs<KeyValuePair<string, string>>(new KeyValuePair<string, string>(statusText, statusTooltip)),
                        presenter.WorkItem, PublicationScope.Global);
        }

        /// <summary>
        /// The license-type label is only made visible and filled when the state text is non-empty;
        /// otherwise it keeps its previous visibility and text. Trial mode shows remaining days and
        /// the register button, any other mode hides both.
        /// </summary>
        public void LoadLicenseInfo()
        {
            if (!string.IsNullOrEmpty(presenter.GetLicenseState()))
            {
                lblLicenseType.Visible = true;
                lblLicenseType.Text = Resources.labelLicenseState + presenter.GetLicenseState();
            }
            if (presenter.CheckIfTrial())
            {
                lblRemainingDays.Visible = true;
                btnRegister.Visible = true;
                lblRemainingDays.Text = Resources.labelRemainingDays + presenter.GetRemainingDays();
            }
            else
            {
                lblRemainingDays.Visible = false;
                btnRegister.Visible = false;
            }
        }        

        /// <summary>
        /// On successful registration the license text is refreshed and the trial-only controls are
        /// hidden; a failed registration leaves the page unchanged.
        /// </summary>
        private void btnRegister_Click(object sender, EventArgs e)
        {
            if (presenter.RegisterUser())
            {
                lblLicenseType.Text = Resources.labelLicenseState + presenter.GetLicenseState();
                lblRemainingDays.Visible = false;
                btnRegister.Visible = false;
            }
        }

        /// <summary>
        /// Picks a branch by comparing the device's protocol ID text, ignoring case, against three
        /// fixed IDs; an unmatched ID or null device leaves both outputs empty. Every branch that
        /// builds text also sets the static ModbusHelper.SelectedMonoDropType, so other code
        /// reading that value sees the last status refresh.
        /// </summary>
        private void GetStatusTextTooltip(ScanIdentificationInfo lastConnectedDevice, string fieldBusType, out string statusText, out string statusTooltip)
        {
            statusText = string.Empty;
            statusTooltip = string.Empty;
            if (lastConnectedDevice != null)
            {
                if ("59629A40-285F-11DB-A98B-0800200C9A66".Equals(lastConnectedDevice.ProtocolID.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    // The mode is read from the project's default connection point; a mode other
                    // than the three handled leaves the outputs empty and the shared mode
                    // selection unchanged.
                    MonoDropType mode = ModbusHelper.GetCommunicationMode(this.presenter.ProjectService.DefaultConnectionPoint);
                    if (mode == MonoDropType.RemoteGateway)
                    {
                        // Overwrites only the local parameter, so the caller's protocol string is
                        // unchanged.
                        fieldBusType = Properties.Resources.Remote_Gateway;
                        string description = ModbusHelper.GetDeviceParameter2(this.presenter.ProjectService.DefaultConnectionPoint, "207");
                        statusText = string.Format("{0}:{1}:{2}", fieldBusType, description, lastConnectedDevice.BusAddress);
                        ModbusHelper.SelectedMonoDropType = MonoDropType.RemoteGateway;
                    }
                    else if (mode == MonoDropType.ModbusSerial)
                    {
                        string description = ModbusHelper.GetDeviceParameter2(this.presenter.ProjectService.DefaultConnectionPoint, "201");
                        string channel = ModbusHelper.GetDeviceParameter2(this.presenter.ProjectService.DefaultConnectionPoint, "200");
                        string port =  ModbusHelper.GetDeviceParameter(this.presenter.ProjectService.DefaultConnectionPoint, "202");
                        string driver =  ModbusHelper.GetDeviceParameter(this.presenter.ProjectService.DefaultConnectionPoint, "203") ;

                        // Only this serial branch fills the tooltip; the other branches leave it
                        // empty.
                        statusTooltip = string.Format(Properties.Resources.Statusbar_ConnectionInfo_Tooltip, description, driver, port);

                        // Keeps the protocol name from the caller, then the channel and bus
                        // address, separated by colons.
                        statusText = string.Format("{0}:{1}:{2}", fieldBusType, channel, lastConnectedDevice.BusAddress);
                        ModbusHelper.SelectedMonoDropType = MonoDropType.ModbusSerial;
                    }
                    else if (mode == MonoDropType.Bluetooth)
                    {
                        fieldBusType = Properties.Resources.Bluetooth;
                        string btBus = ModbusHelper.GetDeviceParameter2(this.presenter.ProjectService.DefaultConnectionPoint,  "200");
                        statusText = string.Format("{0}:{1}:{2}", fieldBusType, btBus, lastConnectedDevice.BusAddress);
                        ModbusHelper.SelectedMonoDropType = MonoDropType.Bluetooth;
                    }
                }
                else if ("59629A41-285F-11DB-A98B-0800200C9A66".Equals(lastConnectedDevice.ProtocolID.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    // Addresses longer than four characters starting with "127." get the first
                    // label with nothing after the colon; any other address is shown after the TCP
                    // label.
                    if (lastConnectedDevice.BusAddress.Length > 4 && lastConnectedDevice.BusAddress.Substring(0, 4).Equals("127."))
                    {
                        statusText = String.Format("{0}:{1}", Resources.ModbusIPV6, string.Empty);
                        ModbusHelper.SelectedMonoDropType = MonoDropType.Ethernet;
                    }
                    else
                    {
                        statusText = String.Format("{0}:{1}", Resources.ModbusTCP, lastConnectedDevice.BusAddress);
                        ModbusHelper.SelectedMonoDropType = MonoDropType.MBTCP;
                    }
                }
                else if ("5ACF9421-8950-4D76-845D-0DBA019A4944".Equals(lastConnectedDevice.ProtocolID.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    // Shows the CANopen label with the bus address.
                    statusText = String.Format("{0}:{1}", Resources.CanOpen, lastConnectedDevice.BusAddress);
                    ModbusHelper.SelectedMonoDropType = MonoDropType.Canopen;
                }
            }
        }

        /// <summary>
        /// Opens the link label's string Tag through the shell; any exception from the start is
        /// swallowed so a bad target never reaches the user.
        /// </summary>
        private void SEWebLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var linkLabel = sender as System.Windows.Forms.LinkLabel;
            if (linkLabel != null && linkLabel.Tag is string)
            {
                try
                {
                    System.Diagnostics.Process.Start(linkLabel.Tag.ToString());
                }
                catch (Exception) { }
            }
        }

        private void btnDeviceConversion_Click(object sender, EventArgs e)
        {
            presenter.InitiateDeviceConversion();
        }

        private void cbLanguages_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Passes the key of the chosen item, not its display text, as the next tool language.
            presenter.SetToolNextLanguage(cbLanguages.SelectedValue.ToString());
        }

        /// <summary>
        /// Same pattern as the web link handler: a string Tag is opened by the shell and failures
        /// are swallowed.
        /// </summary>
        private void pbQRCode_Click(object sender, EventArgs e)
        {
            var pictureBox = sender as PictureBox;
            if (pictureBox != null && pictureBox.Tag is string)
            {
                try
                {
                    System.Diagnostics.Process.Start(pictureBox.Tag.ToString());
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Detaches the two handlers added in the constructor before disposing the designer
        /// components; both steps run only when disposing and the components container exists.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                if (faqContainer != null)
                {
                    faqContainer.FAQ_Help_Clicked -= FaqContainer_FAQ_Help_Clicked;
                }
                if (lnkLabelInstalledDeviceInformation != null)
                {
                    lnkLabelInstalledDeviceInformation.LinkClicked -= LnkLabelInstalledDeviceInformation_LinkClicked;
                }
                
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
