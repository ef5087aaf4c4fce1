/*
 * Adapts a DTM list item into a logical device through the LogicalDevice base; Machine creates one
 * for each DTM of type Device.
 */
namespace MelteRel.ApplicationBase.Module.ProjectManagement
{
    using MelteRel.ApplicationBase.Interface.ProjectManagement;
    using MelteRel.ApplicationBase.Interface.Services;
    using OEMFDTContainer.Runtime;

    public class GenericLogicalDevice : LogicalDevice
    {
        private const string FDT_DATA_TYPES_SCHEMA = "x-schema:FDTDataTypesSchema.xml";
        private const string FDT_ROOTNODE_NAME = "fdt";
        private const string TOPOLOGY_FUNCTION_ID = "0";
        private const string PARAMETER_FUNCTION_ID = "2";
		
        public GenericLogicalDevice(IDTMListItem dtmListItem) : base(dtmListItem)
        {

        }

        /// <summary>
        /// Overrides the base check with an unconditional true, so every device built from this
        /// class counts as a Zallanex device.
        /// </summary>
        public override bool IsZallanexDevice()
        {
            return true;
        }
    }
}
