/*
 * Wraps one DeviceDataRecord so the container runtime can read and write its engineering data,
 * configuration stream and custom-attribute XML through the record interface. Loads and most saves
 * first check the caller's id against the wrapped record's Id and throw ArgumentException on a
 * mismatch. Values pass straight to the record's properties, whose getters and setters copy byte
 * arrays.
 */
using System;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;
using MelteRel.StorageManager.Properties;
using MelteRel.StorageManager.DataMappers;

namespace MelteRel.StorageManager.CallBackObjects
{
    public sealed class DTMRecordProxy : DBRecordProxy, IDTMRecord
    {
        private readonly DeviceDataRecord deviceRecord;

        public DTMRecordProxy(DeviceDataRecord deviceRecord)
        {
            this.deviceRecord = deviceRecord;
        }


        public void SaveEngineeringData(string dtmID, byte[] engineeringData)
        {
            GuardValidID(dtmID);
            // The record's setter ignores null, so passing null leaves the earlier engineering
            // data in place.
            deviceRecord.EngineeringData = engineeringData;
        }

        public byte[] LoadEngineeringData(string dtmID)
        {
            GuardValidID(dtmID);
            return deviceRecord.EngineeringData;
        }

        public void SaveDTMData(string dtmID, byte[] configData)
        {
            deviceRecord.DataStream = configData;
        }

        public byte[] LoadDTMData(string dtmID)
        {
            GuardValidID(dtmID);
            return deviceRecord.DataStream;
        }

        public void SaveCustomAttributes(string dtmID, string xmlCustomAttributes)
        {
            GuardValidID(dtmID);
            deviceRecord.CustomAttributes = xmlCustomAttributes;
        }

        public string LoadCustomAttributes(string dtmID)
        {
            GuardValidID(dtmID);
            return deviceRecord.CustomAttributes;
        }

        public string DTMID
        {
            get { return deviceRecord.Id; }
        }

        /// <summary>
        /// Uses plain string equality, so an id that differs only in case, or a null id against a
        /// set Id, throws.
        /// </summary>
        private void GuardValidID(string id)
        {
            if (id != deviceRecord.Id)
            {
                throw new ArgumentException(Resources.Exception_InvalidDTMId);
            }
        }
    }
}
