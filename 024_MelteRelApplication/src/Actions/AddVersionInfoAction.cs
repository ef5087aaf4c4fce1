using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Jigfdt.Fdt100;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.DTMCatalogData;
using MelteRel.Application.Properties;
using MelteRel.Application.Services;
using MelteRel.Application.Views;
using ZallanexElectric.Cet.LookAndFeel;
using ZallanexStyleCET;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.src.Services;
using MelteRel.Infrastructure.Interface;
using LookAndFeelService = ZallanexElectric.Cet.LookAndFeel.LookAndFeelService;
using MelteRel.ApplicationBase.Interface.Services;
using ResourcesUI = MelteRel.Application.Properties.Resources;

namespace MelteRel.Application.Actions
{
    /// <summary>
    /// Action to add the version information about ApplicationDTM , DeviceDTM and CommmDTMs
    /// </summary>
    [ActionProvider("SoMoveLite:\\AddVersionInfoAction")]
    public class AddVersionInfoAction : ActionBase
    {
        #region Private fields

        private AboutTabPage _aboutTabPage;
        private OneLicenseTabPage _oneLicenseTabPage;
        private LicenseAgreementTabPage _licenseAgreementTabPage;

        #endregion

        #region Public fields

        /// <summary>
        /// Get and ILookAndFeel service
        /// </summary>
        /// <remarks>
        /// ILookAndFeel is provided by CETShell at its root work item. It's meant for CETControl or CETForm or any other CET unrelated
        /// LookAndFeel influence. If SoMove gets ILookAndFeel from the CommandWorkItem CETShell will actually look for an
        /// CETWorkspaceView which could not be found derived from SoMoveApplication.cs's OnLoaded method is called only after this method 
        /// invocation.
        /// </remarks>
        [ServiceDependency]
        public ILookAndFeel LookAndFeel { private get; set; }

        /// <summary>
        /// Get and ICommunicationProtocolService service.
        /// </summary>
        [ServiceDependency]
        public ICommunicationProtocolService ProtocolService { private get; set; }

        /// <summary>
        /// Get and IPS3DBService service.
        /// </summary>
        [ServiceDependency]
        public IPS3DBService Ps3DbService { private get; set; }

        /// <summary>
        /// Gets and sets the LicenseManager.
        /// </summary>
        [ServiceDependency(Type = typeof(ILicenseManager), Required = true)]
        public ILicenseManager LicenseManager { get ; set ; }

        ///<summary>
        /// Gets the Silent Registration Scrvice instance
        /// </summary>
        [ServiceDependency(Required = true)]
        public ISilentRegistrationService SilentRegistrationService { private get; set; }

        #endregion

        /// <summary>
        /// Overrides the method Execute
        /// </summary>
        /// <param name="args">An object containing the event data</param>
        public override bool Execute(object args)
        {
            // The version tab is rebuilt on every run, while the licence tabs are only refreshed
            // when silent registration is off and a licence result exists.
            UpdateDeviceInformation();
            if (!HasSilentRegistrationEnabled() && LicenseManager.LicenseResult != null)
                UpdateOneLicensingInformation();
            return true;
        }


        /// <summary>
        /// Takes out any licence tabs already in the About box by key, so the tabs added afterwards
        /// do not appear twice; a null form is ignored.
        /// </summary>
        private void RemoveExistingLicenseTabFromAboutBox(AboutBox aboutForm)
        {
            if (aboutForm != null)
            {
                //Remove old tab from about box
                if (aboutForm.tabControlAboutBox.Controls.ContainsKey("tabPageLicenseV2"))
                {
                    aboutForm.tabControlAboutBox.Controls.RemoveByKey("tabPageLicenseV2");
                }

                //Remove old tab from about box
                if (aboutForm.tabControlAboutBox.Controls.ContainsKey("tabPageLicense"))
                {
                    aboutForm.tabControlAboutBox.Controls.RemoveByKey("tabPageLicense");
                }
                if (aboutForm.tabControlAboutBox.Controls.ContainsKey("tabPageLicenseAgreement"))
                {
                    aboutForm.tabControlAboutBox.Controls.RemoveByKey("tabPageLicenseAgreement");
                }
            }

        }



        /// <summary>
        /// Updates UI with license agreement and License information
        /// </summary>
        private void UpdateOneLicensingInformation()
        {
            // The About box is looked up through the concrete LookAndFeelService work item; if the
            // service is of another type or the item is missing, aboutForm is null and the tab
            // additions below are skipped.
            var aboutForm = (LookAndFeel as LookAndFeelService)?.WorkItem.Items["AboutBox"] as AboutBox;
            RemoveExistingLicenseTabFromAboutBox(aboutForm);
            // The licence tab is created once and kept in a field; later runs only reload its
            // labels instead of adding a second page.
            bool tabChange = false;
            if (_oneLicenseTabPage == null)
            {
                tabChange = true;
                if (LookAndFeel != null)
                    _oneLicenseTabPage = new OneLicenseTabPage(LookAndFeel.ToolIdentity.ProgramName,
                        LookAndFeel.ToolIdentity.ProgramVersion, LicenseManager);
            }
            if (_oneLicenseTabPage != null)
            {
                _oneLicenseTabPage.Text = ResourcesUI.Message_TabText_License;

                if (tabChange)
                {
                    // The tab is added only on the run that created it, and only if the About box
                    // was found.
                    aboutForm?.tabControlAboutBox?.Controls.Add(_oneLicenseTabPage);
                }
                else
                    _oneLicenseTabPage.InitializeLabels();
            }
               
            UpdateOneLicensingAgreement(aboutForm);
        }


        /// <summary>
        /// Set up Multiple license EULA tab
        /// </summary>
        private void UpdateOneLicensingAgreement(AboutBox aboutForm)
        {

            // Same create-once pattern as the licence tab: the agreement page is added and filled
            // only on the run that creates it.
            bool tabChange = false;
            if (_licenseAgreementTabPage == null)
            {
                tabChange = true;
                if (LookAndFeel != null)
                    _licenseAgreementTabPage = new LicenseAgreementTabPage(LookAndFeel.ToolIdentity.ProgramName,
                        LookAndFeel.ToolIdentity.Determinant);
            }
            if (_licenseAgreementTabPage != null)
            {
                _licenseAgreementTabPage.Text = ResourcesUI.Message_TabText_LicenseAgreement;
                if (tabChange)
                {
                    aboutForm?.tabControlAboutBox?.Controls.Add(_licenseAgreementTabPage);

                    // BeginUpdate and EndUpdate wrap the data binding so the combo box does not
                    // redraw while its source and members are set.
                    _licenseAgreementTabPage.cbLanguage.BeginUpdate();
                    if (_licenseAgreementTabPage.LangList != null)
                    {
                        _licenseAgreementTabPage.cbLanguage.DataSource = _licenseAgreementTabPage.LangList;
                        _licenseAgreementTabPage.cbLanguage.DisplayMember = "Value";
                        _licenseAgreementTabPage.cbLanguage.ValueMember = "Key";
                        var language = _licenseAgreementTabPage.ActiveLanguage;
                        // Falls back to "EN" when no active language is set, so the combo box
                        // always has a selected key before the EULA text loads.
                        _licenseAgreementTabPage.cbLanguage.SelectedValue = string.IsNullOrEmpty(language) ? "EN" : language;
                        _licenseAgreementTabPage.LoadEulaContent();
                    }
                    _licenseAgreementTabPage.cbLanguage.EndUpdate();

                }
            }

          
        }

        /// <summary>
        /// Updates SoMove with Xpr and Device Version information's
        /// </summary>
        private void UpdateDeviceInformation()
        {
            // The page is cleared and refilled on every call, which also happens after each
            // catalog update; it is added to the About box only when first created.
            var tabChanged = false;
            if (_aboutTabPage == null)
            {
                tabChanged = true;
                _aboutTabPage = new AboutTabPage();
            }
            _aboutTabPage.ClearControls();
            _aboutTabPage.Text = Resources.Message_TabText_Version;
            if (tabChanged)
                LookAndFeel.AddTabInAboutBox(_aboutTabPage);

            _aboutTabPage.FdtGroupName = string.Format("{0}  {1}", Resources.Message_Version_Title_FDT,
                Resources.DT_FDT_JIG_VERSION);
            _aboutTabPage.CommunicationGroupName = Resources.Message_Version_Title_CommunicationModule;
            _aboutTabPage.DeviceGroupName = Resources.Message_Version_Title_DeviceTypes;

            _aboutTabPage.SetFDTVersionInfo(AddFDTVersionInfo());
            var devices = GetDevicesFromCatalog();
            foreach (var deviceTypeInfo in devices)
            {
                // Only device types that the database service reports as supported are listed.
                if ((Ps3DbService.SupportsFdtSoMove(deviceTypeInfo)))
                    _aboutTabPage.SetDeviceVersionInfo(AddDtmVersionInfo(deviceTypeInfo, string.Empty, false));
            }
            var communicationModules = GetCommunicationModules();
            foreach (var deviceTypeInfo in communicationModules)
            {
                // Communication modules are matched by exact catalog name; a module whose name
                // differs in any character is not listed.
                if (deviceTypeInfo.Name == "Modbus Serial Communication DTM")
                {
                    _aboutTabPage.SetCommVersionInfo(AddDtmVersionInfo(deviceTypeInfo, "ModBus serial protocol", true));
                }

                if (deviceTypeInfo.Name == "Modbus TCP Communication DTM")
                {
                    _aboutTabPage.SetCommVersionInfo(AddDtmVersionInfo(deviceTypeInfo, "ModBus TCP protocol", true));
                }

                if (deviceTypeInfo.Name == "CANopen CommunicationDTM")
                {
                    _aboutTabPage.SetCommVersionInfo(AddDtmVersionInfo(deviceTypeInfo, "CANopen protocol", true));
                }
            }
        }

        /// <summary>
        /// Get all DeviceTypes from Catalog
        /// </summary>
        /// <returns>All devices in SoMove</returns>
        private List<DeviceTypeInfo> GetDevicesFromCatalog()
        {
            // Copies the catalog result into a new list so the caller can enumerate it
            // independently of the catalog.
            return new List<DeviceTypeInfo>(CatalogService.GetDeviceTypes(DTMType.Device));

        }

        /// <summary>
        /// Gets the communication modules from the catalog
        /// </summary>
        /// <returns>List of CommDTM's in SoMove</returns>
        private List<DeviceTypeInfo> GetCommunicationModules()
        {
            var communicationModules = new List<DeviceTypeInfo>();

            // A communication DTM that supports several bus protocols is added once per protocol,
            // so it can appear more than once in the result.
            foreach (var busProtocol in ProtocolService.BusProtocols)
            {
                var typeInfo = CatalogService.QueryForDeviceTypeSupportingProtocol(busProtocol);
                foreach (var deviceTypeInfo in typeInfo)
                {
                    if (deviceTypeInfo.DTMType == DTMType.Communication)
                        communicationModules.Add(deviceTypeInfo);
                }
            }
            return communicationModules;
        }

        /// <summary>
        /// Takes info from XPR
        /// </summary>
        /// <returns>Project info that includes, title, name image (return in that order)</returns>
        private IVersionInfo AddFDTVersionInfo()
        {
            var strings = new List<string> {"Based on the FDT Specification 1.2.1"};

            IVersionInfo versionInfo = new VersionInfo();
            versionInfo.Description = strings;
            versionInfo.Title = string.Format("{0}   {1}", LookAndFeel.ToolIdentity.ProgramName, LookAndFeel.ToolIdentity.ProgramVersion);
            versionInfo.ButtonIcon = LookAndFeel.ToolIdentity.MainIcon;

            return versionInfo;
        }

        /// <summary>
        /// Takes info from DeviceDTMs and CommDTMs
        /// </summary>
        /// <param name="deviceTypeInfo"></param>
        /// <param name="description"></param>
        /// <param name="isCommDtm">True for a communication DTM</param>
        /// <returns>Catalog info that includes, title, name image (return in that order)</returns>
        private static IVersionInfo AddDtmVersionInfo(DeviceTypeInfo deviceTypeInfo, string description, bool isCommDtm)
        {
            IVersionInfo versionInfo = new VersionInfo();
            var strings = new List<string> {description};

            versionInfo.Description = strings;
            if (isCommDtm)
                versionInfo.Title = string.Format("{0}  {1}", deviceTypeInfo.Name, deviceTypeInfo.Version);
            else
                versionInfo.Title = string.Format("{0} {1}  {2}", Resources.Title_DTM, deviceTypeInfo.Name,
                    deviceTypeInfo.Version);
            // The catalog icon path is used only if the file exists; otherwise the built-in
            // default device image is shown.
            if (System.IO.File.Exists(deviceTypeInfo.DeviceIcon))
                versionInfo.ButtonImage = deviceTypeInfo.DeviceIcon;
            else
                versionInfo.Image = Resources.Img_DefaultPhysicalDevice;

            return versionInfo;
        }

        /// <summary>
        /// Subscribes to the event CatalogUpdated
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="args">An object containing the event data</param>
        [EventSubscription("CatalogUpdateFinish")]
        public void CatalogUpdated(object sender, EventArgs args)
        {
            // Keeps the version tab in step with the catalog after it has been updated.
            UpdateDeviceInformation();
        }


        #region Silent Registration Licensing Service

        /// <summary>
        /// Checks if the Silent Registration is Enabled or not
        /// </summary>
        /// <returns></returns>
        private bool HasSilentRegistrationEnabled()
        {
            // A null registration service counts as not enabled.
            return SilentRegistrationService != null && SilentRegistrationService.HasValidRegisterationKey();
        }

        #endregion
    }
}
