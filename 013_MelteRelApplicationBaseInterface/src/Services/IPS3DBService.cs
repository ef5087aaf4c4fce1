namespace MelteRel.ApplicationBase.Interface.Services
{
    #region Using Directives
    using System.Collections.Generic;
    using OEMFDTContainer.Runtime;
    using DTMCatalogData = OEMFDTContainer.Runtime.DTMCatalogData;

    #endregion

    /// <summary>
    /// Defines the behaviour of PS3DB service.
    /// <remarks>On this service, string parameters takes names extracted from catalog.</remarks>
    /// <remarks>It holds information that is not available at custom catalog of FDT.</remarks>
    /// </summary>
    public interface IPS3DBService
    {
        /// <summary>
        /// Retrives the property of a device.
        /// </summary>
        /// <param name="propertyId">Property which is required.</param>
        /// <param name="dtmProgId">Devicename of the device.</param>
        /// <returns>Value of the property.</returns>
        string GetPropertyValue(string propertyId, string dtmProgId);

        /// <summary>
        /// Gets all the languages supported by a device.
        /// </summary>
        /// <param name="deviceName">Name of the device for which the languages to be retrieved.</param>
        /// <returns>Names of the languages.</returns>
        List<string> GetSupportedLanguages(string deviceName);

        /// <summary>
        /// Gets help associated for a language of a device.
        /// </summary>
        /// <param name="deviceName">Device Name</param>
        /// <param name="languageId">Language Id</param>
        /// <returns>Help</returns>
        string GetHelpXml(string deviceName, string languageId);

        /// <summary>
        /// Determines if fdt so move is supported by the device.
        /// </summary>
        /// <param name="deviceTypeInfo">Device whose support is to be determined.</param>
        /// <returns>True, if save move is supported, False otherwise.</returns>
        bool SupportsFdtSoMove( DTMCatalogData.DeviceTypeInfo deviceTypeInfo );

        /// <summary>
        /// Checks if given device supports FDT Save move.
        /// </summary>
        /// <param name="progId">ProgId of the Device to check for FDT Save move support.</param>
        /// <returns>True, if save move is supported, False otherwise.</returns>
        bool SupportsFdtSoMove(string progId);

        /// <summary>
        /// Determines if loader file is supported by the device.
        /// </summary>
        /// <param name="deviceProgId">ProgId device whose support is to be determined.</param>
        /// <returns>True, if loader file is supported, False otherwise.</returns>
        bool SupportsLoader(string deviceProgId);

        /// <summary>
        /// Determines if online save is supported by the device.
        /// </summary>
        /// <param name="deviceProgId">ProgId device whose support is to be determined.</param>
        /// <returns>True, if online save is supported, False otherwise.</returns>
        bool SupportsOnlineSave( string deviceProgId );

        /// <summary>
        /// Returns the root path of the device.
        /// </summary>
        /// <param name="device">Device whose root path is to be retrieved.</param>
        /// <returns>Root path of the device.</returns>
        string GetDeviceRootPath(string device);

        /// <summary>
        /// Get the target devices which can accept the FDT So move configuration of a source device.
        /// </summary>
        /// <param name="sourceDevice">Source Device.</param>
        /// <returns>
        /// Target devices accepting the FDT save move configuration from source device.
        /// <para>Key in the dictionary holds the device name.</para>
        /// <para>Values in the dictionary holds the properties of the device.</para>
        /// </returns>
        Dictionary<string, Dictionary<string, string>> GetTargetDevices(string sourceDevice);

        /// <summary>
        /// Gives the component data through the out parameter; the return value reports success.
        /// </summary>
        bool GetComponentsDatas(out string componentsData);

        /// <summary>
        /// An extended check of loader support, beside SupportsLoader.
        /// </summary>
        bool SupportsLoaderEx(string dtmProgId);

        /// <summary>
        /// Tells whether the device supports export to an Excel loader file.
        /// </summary>
        bool SupportsLoaderExcel(string dtmProgId);

    }
}
