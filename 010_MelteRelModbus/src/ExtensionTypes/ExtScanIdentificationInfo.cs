/*
 * Pairs a ScanIdentificationInfo with a Boolean DeviceMatchStatus flag; this class neither sets
 * nor checks either property.
 */
using System;
using OEMFDTContainer.Runtime;

namespace MelteRel.Modbus.ExtensionTypes
{
    public class ExtScanIdentificationInfo
    {
        #region Properties
        public ScanIdentificationInfo ScanIdentificationInfo
        { get; set; }

        public Boolean DeviceMatchStatus
        { get; set; }
        #endregion

    }
}
