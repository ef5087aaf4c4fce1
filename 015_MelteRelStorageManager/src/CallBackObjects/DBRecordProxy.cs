/*
 * Implements the record callback contract without real locking. Lock always grants the lock and
 * names no holder, while Unlock and data-change triggering do nothing. IsLocked reports false and
 * Events is null, because the constructor fixes these readonly fields and nothing changes them.
 * DTMRecordProxy and ProjectRecordProxy derive from this class and add the data access.
 */
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;
using System;

namespace MelteRel.StorageManager.CallBackObjects
{
    public class DBRecordProxy : IDBRecord, IDisposable
    {
        private readonly bool isLocked;
        private readonly DBRecordEvents events;
        private readonly Guid lockId;

        public DBRecordProxy()
        {
            isLocked = false;
            lockId = Guid.Empty;
            events = null;
        }

        #region IDBRecord Members

        bool IDBRecord.Lock(UserInformation userInformation, out UserInformation lockedByUser)
        {
            // No other user can hold the record, so lockedByUser is null and the caller is told
            // the lock was granted.
            lockedByUser = null;
            return true;
        }

        void IDBRecord.Unlock()
        {
        }

        void IDBRecord.TriggerDataChangedEvent(string changedData, string changeInfo)
        {
        }

        bool IDBRecord.IsLocked
        {
            get { return isLocked; }
        }

        DBRecordEvents IDBRecord.Events
        {
            get { return events; }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            if (lockId != Guid.Empty)
            {
                ((IDBRecord) this).Unlock();
            }
        }

        #endregion
    }
}
