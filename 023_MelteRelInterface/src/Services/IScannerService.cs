/*
 * Contract for scanning: it gets compatible device identification results, cancels a scan, and
 * exposes a settable array of results.
 */
using System;
using OEMFDTContainer.Runtime;

namespace MelteRel.Interface.Services
{
    public interface IScannerService
    {
        ScanIdentificationInfo[] GetCompatibleDeviceInfo();

        Boolean CancelScan();

        ScanIdentificationInfo[] ScanIdentificationInfos { get; set; }

    }
}
