/*
 * Adapts a project's machine topology to the ITopologyTable callback interface, forwarding add,
 * remove, count and lookups to projectRecord.Machine. Add and both indexers wrap the returned data
 * record in a new TopologyRecordProxy, so each call yields a separate proxy over the shared
 * record.
 */
using System;
using System.Collections.Generic;
using OEMFDTContainer.Runtime.Callbacks;
using MelteRel.StorageManager.DataMappers;

namespace MelteRel.StorageManager.CallBackObjects {

    public sealed class TopologyTableProxy : ITopologyTable {
        private readonly ProjectRecord projectRecord;
        public TopologyTableProxy(ProjectRecord projectRecord) {
            this.projectRecord = projectRecord;
        }
        #region ITopologyTable Members

        ITopologyRecord ITopologyTable.Add(string nodeID) {
            // The proxy checks later save and load calls against this entry's Id, so callers must
            // pass the same nodeID back to it.
            return new TopologyRecordProxy(projectRecord.Machine.AddTopologyEntry(nodeID));
        }

        void ITopologyTable.Remove(string nodeID) {
            projectRecord.Machine.RemoveTopologyEntry(nodeID);
        }

        int ITopologyTable.Count() {
            return projectRecord.Machine.Topology.Count;
        }
        #endregion

        #region ITopologyTable Indexers

        ITopologyRecord ITopologyTable.this[string nodeID] {
            get { 
                return new TopologyRecordProxy(projectRecord.Machine.GetTopologyEntry(nodeID));
            }
        }
        #endregion

        #region ITopologyTable Indexers

        ITopologyRecord ITopologyTable.this[int index] {
            get { 
                return new TopologyRecordProxy(projectRecord.Machine.GetTopologyEntryByIndex(index));
            }
        }
        #endregion
    }
}
