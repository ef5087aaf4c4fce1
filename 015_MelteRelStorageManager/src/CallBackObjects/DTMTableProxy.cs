/*
 * Presents the devices of a project's machine as a table of record proxies. Add, remove, count and
 * both lookups are forwarded to the MachineDataRecord. Each access builds a new DTMRecordProxy, so
 * two lookups of the same device return distinct proxies over one shared record.
 */
using MelteRel.StorageManager.DataMappers;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;

namespace MelteRel.StorageManager.CallBackObjects
{
    public sealed class DTMTableProxy : IDTMTable
    {
        private readonly ProjectRecord project;

        public DTMTableProxy(ProjectRecord project)
        {
            this.project = project;
        }

        #region IDTMTable Members

        IDTMRecord IDTMTable.Add(string dtmID)
        {
            return new DTMRecordProxy(project.Machine.AddDevice(dtmID));
        }

        void IDTMTable.RemoveDTM(string dtmID)
        {
            project.Machine.RemoveDevice(dtmID);
        }

        int IDTMTable.Count()
        {
            return (project.Machine.Devices.Count);
        }

        IDTMRecord IDTMTable.this[string dtmID]
        {
            // GetDevice returns null for an unknown id, and the proxy then wraps null, so the
            // error appears only when one of its members is used.
            get { return new DTMRecordProxy(project.Machine.GetDevice(dtmID)); }
        }

        IDTMRecord IDTMTable.this[int index]
        {
            get { return new DTMRecordProxy(project.Machine.GetDeviceByIndex(index)); }
        }

        #endregion
    }
}
