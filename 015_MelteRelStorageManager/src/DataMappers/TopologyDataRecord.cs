/*
 * Generic data record type for machine topology entries, adding no members.
 */
namespace MelteRel.StorageManager.DataMappers
{
    public class TopologyDataRecord : GenericDataRecord
    {

        public TopologyDataRecord()
        {
        }

        public TopologyDataRecord(string id)
            : base(id)
        {
        }
    }
}
