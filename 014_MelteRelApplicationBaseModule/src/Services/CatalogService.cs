using System;
using OEMFDTContainer.Runtime;
using DTMCatalogData = OEMFDTContainer.Runtime.DTMCatalogData;
using OEMFDTContainer.Runtime.ActiveX;
using OEMFDTContainer.Runtime.Callbacks;
using Microsoft.Practices.CompositeUI;
using System.Diagnostics;
using MelteRel.ApplicationBase.Interface.Services;
using Microsoft.Practices.CompositeUI.EventBroker;
using ZallanexElectric.Cet.Cet1.Core;
using System.IO;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Module;

namespace MelteRel.ApplicationBase.Module.Services
{
    /// <summary>
    /// Service to provide FDT catalog access to all composite application view
    /// </summary>
    // On demand: built when first asked for, once ApplicationModule.AddServices has added IPS3DBService.
    [Service(typeof(ICatalogService), AddOnDemand = true)]
    public sealed class CatalogService : ICatalogService, IDisposable
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CatalogService()
        {
            // The AccessMode setter never stores ReadOnly, so the catalog is always opened
            // ReadWrite.
            this.accessMode = DataAccessModeEnum.ReadWrite;
            this.changed = false;
            // Per-user catalog file under local application data. This replaces the relative name
            // the field initializer gives.
            this.catalogPath = Path.Combine(Application.LocalUserAppDataPath, "DTMCatalog.xml");
        }

        private bool changed;
        private DataAccessModeEnum accessMode;
        private IDTMCatalog catalog;
        private IfdtContainerService fdtService;

        private readonly string catalogPath = "DTMCatalog.xml";

        #region ServiceAttribute properties

        /// <summary>
        /// FDT service
        /// </summary>
        [ServiceDependency] //to trigger construction of the FDT service
        public IfdtContainerService FDTService { set { fdtService = value; } }
        /// <summary>
        /// Resolved by the container. OnBaseCatalogueFoundDtm uses it to decide which discovered
        /// DTMs enter the catalog.
        /// </summary>
        [ServiceDependency]
        public IPS3DBService PS3DBService { get; set; }

        #endregion

        #region catalogue update and other events (public)

        /// <summary>
        /// fire before catalogue update/refresh is executed
        /// </summary>
        [EventPublication("CatalogUpdateInitiated", PublicationScope.Global)]
        public event EventHandler CatalogueUpdateInitiated;

        /// <summary>
        /// fire after catalog update is completed
        /// </summary>
        [EventPublication("CatalogUpdateFinish", PublicationScope.Global)]
        public event EventHandler CatalogueUpdated;

        /// <summary>
        /// fire after catalog data changed (installation cleanedup, manual refresh, ...)
        /// </summary>
        [EventPublication("CatalogDataChanged", PublicationScope.Global)]
        public event EventHandler CatalogueChanged;

        /// <summary>
        /// fire to track progress while catalogue update
        /// </summary>
        [EventPublication("CatalogUpdateProgress", PublicationScope.Global)]
        public event EventHandler<ProgressEventArgs> CatalogueProgress;

        /// <summary>
        /// fire to update the catalog
        /// </summary>
        public void Update()
        {
            // Update handlers are attached before the update starts so that no progress or
            // completion event is missed. They are detached again in OnBaseCatalogueUpdated or
            // Cancel, so each update registers them exactly once.
            this.RegisterCatalogueUpdateEvents();

            // fire event to indicate catalog update/refresh is about to start
            this.CatalogueUpdateInitiated(this, EventArgs.Empty);

            // updating the catalog
            this.Catalog.Update();
            // After this, Changed depends only on the base catalog's DTMInstallationChanged.
            this.changed = false;
        }

        /// <summary>
        /// cancel a catalog update
        /// </summary>
        public void Cancel()
        {
            // Uses the field, not the Catalog property, so that cancelling never creates a catalog
            // just to stop it.
            if (this.catalog != null)
            {
                this.catalog.StopUpdate();
            }
            this.UnregisterCatalogueUpdateEvents();
        }

        #endregion

        #region Public Interface

        /// <summary>
        /// Indicate if the catalogue needs to be updated.
        /// </summary>
        public bool Changed
        {
            get
            {
                // A catalog that cannot be obtained counts as changed, so callers are led to run
                // an update.
                if (this.Catalog == null || this.changed)
                {
                    return true;
                }

                return this.Catalog.DTMInstallationChanged;
            }
        }

        /// <summary>
        /// Indicate that how would we like to access from the catalog
        /// </summary>
        public DataAccessModeEnum AccessMode
        {
            get { return this.accessMode; }
            // ReadOnly is coerced to ReadWrite. Any other value is stored as given.
            set
            {
                //Readonly Access is not supported
                this.accessMode = value == DataAccessModeEnum.ReadOnly ? DataAccessModeEnum.ReadWrite : value;
            }
        }

        /// <summary>
        /// Gets an indicator whether the catalog is empty
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (null == this.Catalog)
                {
                    return true;
                }

                // Emptiness is judged by Gateway device types only. A catalog holding other device
                // types but no gateway still reports empty.
                DTMCatalogData.DeviceTypeInfo[] deviceTypes = this.GetDeviceTypes(DTMType.Communication);
                if (null == deviceTypes || deviceTypes.Length == 0)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Query for DTMs with a specified filter and sort order
        /// DTM filter expressions will evaluate attributes of fields in DTMCatalogData.DTMVendorInfoDataTable.
        /// </summary>
        /// <param name="filterExpression"></param>
        /// <param name="sort"></param>
        /// <returns></returns>
        public DTMCatalogData.DTMVendorInfo[] QueryForDTMVendor(string filterExpression, string sort)
        {
            return this.Catalog.DTMVendorQuery(filterExpression, sort);
        }

        /// <summary>
        /// Query for Devices with a specified filter expression and sort order
        /// Device filter expressions will evaluate attributes of fields in DTMCatalogData.DeviceVendorInfoDataTable
        /// </summary>
        /// <param name="filterExpression"></param>
        /// <param name="sort"></param>
        /// <returns></returns>
        public DTMCatalogData.DeviceVendorInfo[] QueryForDeviceVendor(string filterExpression, string sort)
        {
            return this.Catalog.DeviceVendorQuery(filterExpression, sort);
        }

        /// <summary>
        /// Query for Device Classifications with a specified filter expression and sort order
        /// Device Classification filter expressions will evaluate attributes of fields in DTMCatalogData.DeviceClassificationInfoDataTable.
        /// </summary>
        /// <param name="filterExpression"></param>
        /// <param name="sort"></param>
        /// <returns></returns>
        public DTMCatalogData.DeviceClassificationInfo[] QueryForDeviceClassification(string filterExpression, string sort)
        {
            return this.Catalog.DeviceClassificationQuery(filterExpression, sort);
        }

        /// <summary>
        /// Query for Protocols with a specified filter expression and sort order
        /// Protocol filter expresssions will evaluate attributes of fields in DTMCatalogData.ProtocolInfoDataTable.
        /// </summary>
        /// <param name="filterExpression"></param>
        /// <param name="sort"></param>
        /// <returns></returns>
        public DTMCatalogData.ProtocolInfo[] QueryForProtocol(string filterExpression, string sort)
        {
            return this.Catalog.ProtocolQuery(filterExpression, sort);
        }

        /// <summary>
        /// Query for DTMInfos with a specified filter expression and sort order
        /// DTMInfo filter expressions will evaluate attributes of fields in DTMCatalogData.DTMInfoDataTable.
        /// </summary>
        /// <param name="filterExpression"></param>
        /// <param name="sort"></param>
        /// <returns></returns>
        public DTMCatalogData.DTMInfo[] QueryForDTMInfo(string filterExpression, string sort)
        {
            return this.Catalog.DTMInfoQuery(filterExpression, sort);
        }

        /// <summary>
        /// Query for DeviceType with a specified filter expression and sort order
        /// DeviceType filter expresssions evaluate attributes of fields in DTMCatalogData.DeviceTypeInfoDataTable.
        /// </summary>
        /// <param name="filterExpression"></param>
        /// <param name="sort"></param>
        /// <returns></returns>
        public DTMCatalogData.DeviceTypeInfo[] QueryForDeviceType(string filterExpression, string sort)
        {
            return this.Catalog.DeviceTypeQuery(filterExpression, sort);
        }

        /// <summary>
        /// Gets the DeviceTypes of a specific DeviceType
        /// </summary>
        public DTMCatalogData.DeviceTypeInfo[] GetDeviceTypes(DTMType deviceType)
        {
            // Filter on the Type column by enum name. For example, DTMType.Gateway gives "Type =
            // 'Gateway'". An empty sort string leaves the order to the catalog.
            string filterExpression = "Type = '" + deviceType.ToString() + "'";
            return this.QueryForDeviceType(filterExpression, string.Empty);
        }

        /// <summary>
        /// Query for DeviceTypes that REQUIRE the specified communication protocol (these are devices which must use the specified protocol to communicate).
        /// </summary>
        public DTMCatalogData.DeviceTypeInfo[] QueryForDeviceTypeRequiringProtocol(BusProtocolInfo requiredProtocol)
        {
            return this.Catalog.DeviceTypeRequiringProtocolQuery(requiredProtocol);
        }

        /// <summary>
        /// Query for DeviceTypes that support the specified protocol.
        /// Bridge devices such as G3 and GSM modems support multiple communication protocols. HART modems are a typical example of this case.
        /// </summary>
        public DTMCatalogData.DeviceTypeInfo[] QueryForDeviceTypeSupportingProtocol(BusProtocolInfo supportedProtocol)
        {
            return this.Catalog.DeviceTypeSupportingProtocolQuery(supportedProtocol);
        }

        /// <summary>
        /// Query for Dtm Types with a specified filter expression and sort order
        /// Device Type filter expresssions will evaluate attributes of fields in DTMCatalogData.DTMTypeInfoDataTable.
        /// </summary>
        /// <param name="filterExpression"></param>
        /// <param name="sort"></param>
        /// <returns></returns>
        public DTMCatalogData.DTMTypeInfo[] QueryForDTMType(string filterExpression, string sort)
        {
            return this.Catalog.DTMTypeQuery(filterExpression, sort);
        }

        /// <summary>
        /// Query for Device Types that match specified scan identification data
        /// On return, the ReplicationDegreeMatched, BusAddressMatched and DTMSelectionRequired members of returned objects indicate the degree of identification match
        /// </summary>
        /// <param name="scanIdentificationInfo"></param>
        /// <returns></returns>
        public MatchingDeviceResult[] GetMatchingDeviceTypes(ScanIdentificationInfo scanIdentificationInfo)
        {
            return this.Catalog.DeviceTypesMatchingDeviceIdentQuery(scanIdentificationInfo);
        }

        #endregion

        #region private properties and methods

        /// <summary>
        /// Gets the Base layer DTM catalog object
        /// </summary>
        public IDTMCatalog Catalog
        {
            get
            {
                // The FDT container is read on every access. The catalog, however, is fetched once
                // and cached until the base catalog raises Disposed.
                IRuntimeFrame rtFrame = this.fdtService.FdtContainer;

                if (null == this.catalog)
                {
                    ILogEventListener logListener = null;

                    // No log listener is passed to the base catalog.
                    this.catalog = rtFrame.GetDTMCatalog(this.AccessMode, logListener);
                   
                    // Changed and Disposed handlers are attached once for each catalog instance
                    // the property fetches.
                    this.RegisterCatalogueEvents();
                }

                return this.catalog;
            }
        }

        /// <summary>
        ///IDisposable release
        /// </summary>
        public void Dispose()
        {
            // Update handlers are detached before the catalog is disposed, so no update callback
            // reaches this service afterwards.
            this.UnregisterCatalogueUpdateEvents();
            if (null != this.catalog)
            {
                this.UnRegisterCatalogueEvents();
                this.catalog.Dispose();
            }
        }

        // register and un-register events related to catalog update
        private void RegisterCatalogueUpdateEvents()
        {
            // Goes through the Catalog property, so registering can create the catalog.
            // Unregistering uses the field and never does.
            if (null != this.Catalog)
            {
                this.Catalog.Events.Progress += this.OnBaseCatalogueUpdateProgress;
                this.Catalog.Events.Updated += this.OnBaseCatalogueUpdated;
                this.Catalog.Events.FoundDtm += this.OnBaseCatalogueFoundDtm;
                this.Catalog.Events.FoundDtmLoaded += this.OnBaseCatalogueFoundDtmLoaded;
                this.Catalog.Events.DtmError += this.OnBaseCatalogueDtmError;
            }
        }
        private void UnregisterCatalogueUpdateEvents()
        {
            if (null != this.catalog)
            {
                this.catalog.Events.Progress -= this.OnBaseCatalogueUpdateProgress;
                this.catalog.Events.Updated -= this.OnBaseCatalogueUpdated;
                this.catalog.Events.FoundDtm -= this.OnBaseCatalogueFoundDtm;
                this.catalog.Events.FoundDtmLoaded -= this.OnBaseCatalogueFoundDtmLoaded;
                this.catalog.Events.DtmError -= this.OnBaseCatalogueDtmError;
            }
        }

        /// <summary>
        /// Register catalog read-write event
        /// </summary>
        private void RegisterCatalogueEvents()
        {
            if (null != this.catalog)
            {
                this.catalog.Events.Changed += this.OnBaseCatalogueChanged;
                this.catalog.Events.Disposed += this.OnBaseCatalogDisposed;
            }
        }

        /// <summary>
        /// Revoke event registration
        /// </summary>
        private void UnRegisterCatalogueEvents()
        {
            if (null != this.catalog)
            {
                this.catalog.Events.Changed -= this.OnBaseCatalogueChanged;
                this.catalog.Events.Disposed -= this.OnBaseCatalogDisposed;
            }
        }

        //call back methods
        private void OnBaseCatalogueChanged(object sender)
        {
            this.CatalogueChanged(sender, EventArgs.Empty);
        }

        private void OnBaseCatalogDisposed(object sender)
        {
            // Dropping the reference makes the next Catalog access fetch a new catalog and
            // register its events again.
            this.catalog = null;
        }

        //update call backs
        private void OnBaseCatalogueUpdateProgress(object sender, ProgressEventArgs args)
        {
            this.CatalogueProgress(sender, args);
            Trace.WriteLine("Catalog progress " + args.Message);

        }

        private void OnBaseCatalogueUpdated(object sender, string resultMessage)
        {
            // The catalog is saved before subscribers hear that the update finished, so they see
            // the persisted data. The handlers are then detached so the next Update attaches them
            // without duplicates.
            this.catalog.Save();
            this.CatalogueUpdated(sender, EventArgs.Empty);
            this.UnregisterCatalogueUpdateEvents();
        }

        private void OnBaseCatalogueFoundDtm(object sender, FoundDtmEventArgs args)
        {
            // Only DTMs accepted by PS3DBService, or one of the three ProgIDs below (compared
            // case-insensitively), are kept. Setting UseForDtmCatalogue to false leaves a found
            // DTM out of the catalog.
            bool supportsSoMove = this.PS3DBService.SupportsFdtSoMove(args.ProgID);
            supportsSoMove |= args.ProgID.Equals("MBSLCommDTM0_6.ModbusSLCommuni000.1", StringComparison.OrdinalIgnoreCase);
            supportsSoMove |= args.ProgID.Equals("0_6MBTCPCommDT.ModbusTCPCommun000.1", StringComparison.OrdinalIgnoreCase);
            supportsSoMove |= args.ProgID.Equals("0_2CANopenComm.USB_to_CANopenC000.1", StringComparison.OrdinalIgnoreCase);
            args.UseForDtmCatalogue = supportsSoMove;

            Trace.WriteLine("SoMove::CatalogService::FoundDTM::ProgID=" + args.ProgID + " Supported=" + supportsSoMove.ToString());
        }

        private void OnBaseCatalogueFoundDtmLoaded(object sender, FoundDtmLoadedEventArgs args)
        {
           Trace.WriteLine("SoMove::CatalogService::FoundDtmLoaded::ProgID=" + args.ProgID);
        }

        private void OnBaseCatalogueDtmError(object sender, string dtmID, string message)
        {
           Trace.WriteLine("SoMove::Catalog Error DtmId=" + dtmID + " Message=" + message);
        }

        #endregion
    }
}
