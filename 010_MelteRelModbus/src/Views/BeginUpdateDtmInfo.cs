/*
 * Delegate signature that produces a DtmInfo from an existing DtmInfo and scan identification
 * info.
 */
using OEMFDTContainer.Runtime;
using MelteRel.ApplicationBase.Common.DataObjects;

namespace MelteRel.Modbus.Views
{
    public delegate DtmInfo BeginUpdateDtmInfo(DtmInfo dtmInfo, ScanIdentificationInfo scanInfo);
}
