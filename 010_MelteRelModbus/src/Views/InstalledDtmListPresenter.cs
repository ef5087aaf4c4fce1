using Microsoft.Practices.CompositeUI;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.DTMCatalogData;
using MelteRel.ApplicationBase.Interface.ProjectManagement;

namespace MelteRel.Modbus.Views
{
    /// <summary>
    /// Interaction logic between the presenter and underlying objects
    /// </summary>
    public class InstalledDtmListPresenter : Presenter<IInstalledDtmList>
    {
        /// <summary>
        /// gets or sets the catalog service.
        /// </summary>
        /// <value>The catalog service.</value>
        [ServiceDependency]
        public ICatalogService CatalogService
        { get; set; }

        /// <summary>
        /// gets or sets the project service.
        /// </summary>
        /// <value>The project service.</value>
        [ServiceDependency]
        public IProjectService ProjectService
        { get; set; }

        /// <summary>
        /// gets or sets the protocol service
        /// </summary>
        [ServiceDependency]
        public ICommunicationProtocolService ProtocolService
        { get; set; }

        /// <summary>
        /// renders the while setting the view
        /// </summary>
        protected override void OnViewSet()
        {
            base.OnViewSet();
            View.OnViewSet();
        }

        internal void Close()
        {
            this.CloseView();
        }

        /// <summary>
        /// gets the list
        /// </summary>
        /// <returns></returns>
        public DeviceTypeInfo[] GetDtmList()
        {
            //It is not expected to run with out configured DTM
            DeviceTypeInfo[] dtmList = null;
            // Null is returned when there is no project service or no default connection point,
            // and the view treats that as an empty list.
            if (ProjectService != null && ProjectService.DefaultConnectionPoint != null)
            {
                //Although there is a provision for multi port one protocol will support only one 
                BusProtocolInfo protocol = ((IDeviceBase)ProjectService.DefaultConnectionPoint).DeviceTypeInformation.SupportedProtocols[0];

                // CatalogService is not null-checked, unlike ProjectService.
                dtmList = CatalogService.QueryForDeviceTypeRequiringProtocol(protocol);
            }

            return dtmList;
        }

    }
}
