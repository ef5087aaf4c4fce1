using OEMFDTContainer.Runtime.DTMCatalogData;

namespace MelteRel.Modbus.Views
{
    /// <summary>
    /// List box of DTM installed to associate with the matched device
    /// </summary>
    public interface IInstalledDtmList
    {
        /// <summary>
        /// Gets or sets the selected dtm.
        /// </summary>
        /// <value>The selected dtm.</value>
        DeviceTypeInfo SelectedDtm { get; set; }
        /// <summary>
        /// Hook called when the view is set; it takes no arguments.
        /// </summary>
        void OnViewSet();
    }
}
