using OEMFDTContainer.Runtime;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.PropertyManagement;
using Jigfdt.Fdt100;

namespace MelteRel.ApplicationBase.Module.ProjectManagement
{
    /// <summary>
    /// A device (slave or client) which has a physical and a clear 
    /// owner which will be connected via the connection to plc.
    /// There are some member which can be set by the blower. These members
    /// must replaced with JIGFDT methods.
    /// </summary>
    public class ZallanexLogicalDevice : GenericLogicalDevice
    {
        #region Fields
        private readonly IDTMProxy proxy;
        #endregion

        #region Constructor/Destructor

        public ZallanexLogicalDevice(IDTMListItem dtmListItem)
            : base(dtmListItem)
        {
            // The DTM is opened as soon as the object is built, and the proxy lives as long as
            // this object.
            proxy = dtmListItem.OpenDTM();
            IFdtDTM dtm = proxy.FDTDTM;
        }
        #endregion        

        public override IPropertyProvider GetPropertyProvider()
        {
            // Properties are read through the implementation proxy of the base class, not through
            // the opened DTM proxy.
            return GetImplementationProxy<IPropertyProvider>() as IPropertyProvider;
            
        }
    }
}
