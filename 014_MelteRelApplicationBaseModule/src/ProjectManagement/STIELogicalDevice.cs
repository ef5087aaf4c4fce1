using OEMFDTContainer.Runtime;
using MelteRel.ApplicationBase.Interface.ProjectManagement;

namespace MelteRel.ApplicationBase.Module.ProjectManagement
{
    /// <summary>
    /// A device (slave or client) which has a physical and a clear 
    /// owner which will be connected via the connection to plc.
    /// There are some member which can be set by the blower. These members
    /// must replaced with JIGFDT methods.
    /// </summary>
    public class STIELogicalDevice : LogicalDevice
    {
        /// <summary>
        /// Constructor for the STIELogicalDevice
        /// </summary>
        /// <param name="dtmListItem">An instance of the IDTMListItem which is to be loaded</param>
        public STIELogicalDevice(IDTMListItem dtmListItem)
            : base(dtmListItem)
        { }
    }
}
