/*
 * Exposes one topology data record through the ITopologyRecord callback interface, reading and
 * writing its engineering data and custom attribute XML directly on that record. Every load and
 * save first passes its node ID to GuardValidID, so an ID that differs from the record's own Id
 * throws ArgumentException before any read or write.
 */
using System;
using OEMFDTContainer.Runtime.Callbacks;
using MelteRel.StorageManager.Properties;
using MelteRel.StorageManager.DataMappers;


namespace MelteRel.StorageManager.CallBackObjects {

    public sealed class TopologyRecordProxy : DBRecordProxy, ITopologyRecord {
        private readonly TopologyDataRecord topologyRecord;
        public TopologyRecordProxy(TopologyDataRecord topologyRecord) {
            this.topologyRecord = topologyRecord;
        }
        #region ITopologyRecord Members

        void ITopologyRecord.SaveEngineeringData(string nodeID, byte[] engineeringData) {
            GuardValidID(nodeID);
            topologyRecord.EngineeringData = engineeringData;
        }

        byte[] ITopologyRecord.LoadEngineeringData(string nodeID) {
            GuardValidID(nodeID);
            return topologyRecord.EngineeringData;
        }

        void ITopologyRecord.SaveCustomAttributes(string nodeID, string xmlCustomAttributes) {
            GuardValidID(nodeID);
            topologyRecord.CustomAttributes = xmlCustomAttributes;
        }

        string ITopologyRecord.LoadCustomAttributes(string nodeID) {
            GuardValidID(nodeID);
            return topologyRecord.CustomAttributes;
        }

        string ITopologyRecord.NodeID {
            get { return topologyRecord.Id; }
        }

        #endregion

        private void GuardValidID(String id) {
            // Plain string equality, so the match is case-sensitive; a null id passes only if the
            // record's Id is also null.
            if (id != topologyRecord.Id) {
                throw new ArgumentException(Resources.Exception_InvalidTopologyId);
            }
        }


    }
}
