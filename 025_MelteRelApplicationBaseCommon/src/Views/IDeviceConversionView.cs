/*
 * Declares what a device conversion view exposes: a setup call, the target DTM and application
 * type IDs, the device data bytes, the services it uses, and the source device info.
 */
using MelteRel.ApplicationBase.Common.DataObjects;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface.Services;

namespace MelteRel.ApplicationBase.Common.Views
{
    public interface IDeviceConversionView
    {
        void InitializeView();
        string TargetDtmID { get; }
        string TargetApplicationTypeID { get; }
        byte[] DeviceData { get; }
        IShellUIService ShellService { get; }
        IActionCatalogService ActionCatalog { get; }
        IProjectService ProjectService { get; }
        IPS3DBService Ps3DbService { get; }
        ICatalogService CatalogService { get; }
        IProjectStorageService StorageService { get; }
        IMessageBoxService MessageService { get; }
        /// <summary>
        /// The only member here that callers can also set; all the others are read-only.
        /// </summary>
        DeviceConversionInfo SourceDeviceInfo { get; set; }
    }
}
