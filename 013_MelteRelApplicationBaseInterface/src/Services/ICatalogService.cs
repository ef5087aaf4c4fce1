#region Using Directives
using System;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;
using DTMCatalogData = OEMFDTContainer.Runtime.DTMCatalogData;
#endregion

namespace MelteRel.ApplicationBase.Interface.Services
{
    /// <summary>
    /// Defines required properties to be exposed as a catalog service.
    /// </summary>
    public interface ICatalogService:IDisposable
    {
        /// <summary>
        /// Occurs on updating the catalog.
        /// </summary>
        event EventHandler CatalogueUpdated;

        /// <summary>
        /// Occurs when Catalogs are not up to date with file system.
        /// </summary>
        event EventHandler CatalogueChanged;

        /// <summary>
        /// Occurs when a progress is reported while building catalog.
        /// </summary>
        event EventHandler<ProgressEventArgs> CatalogueProgress;

        /// <summary>
        /// Updates the device catalog.
        /// </summary>
        void Update();

        /// <summary>
        /// Cancels catalog update while updating the catalog.
        /// </summary>
        void Cancel();

        /// <summary>
        /// Indicates if the Catalog has changed
        /// </summary>
        bool Changed { get; }

        /// <summary>
        /// Controls the environment behavior when trying to open the database
        /// </summary>
        DataAccessModeEnum AccessMode { get; set; }

        /// <summary>
        /// Indicates if the loaded catalog is empty
        /// </summary>
        bool IsEmpty { get; }

        #region Queries on DTMCatalog

        /// <summary>
        /// The query methods take a filter expression and a sort string, like a data view filter
        /// over the catalogue tables, and return matching rows as typed records.
        /// </summary>
        DTMCatalogData.DTMVendorInfo[] QueryForDTMVendor(string filterExpression, string sort);
        DTMCatalogData.DeviceVendorInfo[] QueryForDeviceVendor(string filterExpression, string sort);
        DTMCatalogData.DeviceClassificationInfo[] QueryForDeviceClassification(string filterExpression, string sort);
        DTMCatalogData.ProtocolInfo[] QueryForProtocol(string filterExpression, string sort);
        DTMCatalogData.DTMInfo[] QueryForDTMInfo(string filterExpression, string sort);
        /// <summary>
        /// An empty result means nothing matched; check IsEmpty first to tell that apart from an
        /// empty catalogue.
        /// </summary>
        DTMCatalogData.DeviceTypeInfo[] QueryForDeviceType(string filterExpression, string sort);
        /// <summary>
        /// Device types of the given DTM type, such as communication or device DTMs.
        /// </summary>
        DTMCatalogData.DeviceTypeInfo[] GetDeviceTypes(DTMType deviceType);
        /// <summary>
        /// Device types that need the protocol to connect upward, that is, children of a channel
        /// using it.
        /// </summary>
        DTMCatalogData.DeviceTypeInfo[] QueryForDeviceTypeRequiringProtocol(BusProtocolInfo requiredProtocol);
        /// <summary>
        /// Device types that offer the protocol, able to act as parents of devices requiring it.
        /// </summary>
        DTMCatalogData.DeviceTypeInfo[] QueryForDeviceTypeSupportingProtocol(BusProtocolInfo supportedProtocol);
        DTMCatalogData.DTMTypeInfo[] QueryForDTMType(string filterExpression, string sort);
        /// <summary>
        /// Device types that may fit the identification found by a bus scan.
        /// </summary>
        MatchingDeviceResult[] GetMatchingDeviceTypes(ScanIdentificationInfo scanIdentificationInfo);

        #endregion

        /// <summary>
        /// Gets the catalog object
        /// </summary>
        IDTMCatalog Catalog { get; }

    }
}
