/*
 * Returns the devices found for the active project, either from earlier results filtered by the
 * default connection point's protocol or from a fresh scan on the communication DTM. A fresh scan
 * opens the DTM, starts Scan with a progress callback and a result callback, and then busy-waits
 * while pumping Windows Forms messages until the scanFinished flag is set again. The result
 * handler stores the found devices in scanInfo, which the cache path and the
 * ScanIdentificationInfos property both read. The DTM proxy is kept in a field only while a scan
 * runs, so CancelScan can reach its channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.ObjectBuilder;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;
using MelteRel.Interface.Services;
using MelteRel.Modbus.Views;
using OEMFDTContainer.Runtime;

namespace MelteRel.Modbus.Services
{
    /// <summary>
    /// Handles the project scan
    /// </summary>
    [Service(typeof(IScannerService))]
    public class ScannerService : IScannerService
    {
        #region Members

        private WorkItem workItem;
        private readonly IProjectService projectService;
        private ScanIdentificationInfo[] scanInfo;
        /// <summary>
        /// True whenever no scan is running; GetCompatibleDeviceInfo clears it before scanning, and
        /// ScanResultHandler, CancelScan or the finally block set it again.
        /// </summary>
        private bool scanFinished = true;
        /// <summary>
        /// Holds a value only during a fresh scan; CancelScan returns false when it is null.
        /// </summary>
        private IDTMProxy dtmProxy;
        #endregion

        #region Events

        /// <summary>
        /// Raised when a scan is performed
        /// </summary>
        [EventPublication("SoMoveLite:\\ScanProgress")]
        public event System.EventHandler<EventArgs<string>> ScanProgress = delegate { };
        #endregion

        #region Ctor

        [InjectionConstructor]
        public ScannerService([ServiceDependency] WorkItem workItem, [ServiceDependency(Required = true)]IProjectService projectService)
        {
            this.workItem = workItem;
            this.projectService = projectService;
        }

        #endregion

        #region IScannerService Members

        /// <summary>
        /// Gets the list of device which are compatible with the project
        /// </summary>
        /// <returns></returns>
        public ScanIdentificationInfo[] GetCompatibleDeviceInfo()
        {
            // The cached path needs a project with at least one device and earlier scan results.
            // If either is missing, or if no cached entry matches, control falls through to a
            // fresh scan.
            if (projectService.Project != null)
            {
                //Get from saved information
                if (scanInfo != null)
                {
                    if (projectService.Project.Devices.Count > 0)
                    {
                        List<ScanIdentificationInfo> infoList = new List<ScanIdentificationInfo>();
                        foreach (ScanIdentificationInfo info in scanInfo)
                        {
                            if (!string.IsNullOrEmpty(projectService.DefaultConnectionPoint.Name))
                            {
                                // Keeps only entries whose protocol name, derived from ProtocolID,
                                // equals the default connection point's name ignoring case; when
                                // that name is empty, nothing is kept.
                                if (ScanDevicePersistanceUtility.GetProtocolName(info.ProtocolID.Value).Equals(projectService.DefaultConnectionPoint.Name, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    infoList.Add(info);
                                }
                            }

                        }
                        if (infoList.Count > 0)
                        {
                            return infoList.ToArray();
                        }

                    }
                }
            }

            //Do a fresh scan
            string protocolDTMID = string.Empty;
            // Without an active project, or in transient mode, no scan runs and null is returned.
            if (projectService.ActiveProject != null && !projectService.TransientMode)
            {
                scanFinished = false;
                try
                {
                    dtmProxy = projectService.DefaultConnectionPoint.DTMListItem.OpenDTM();
                    // Scans only when the DTM has exactly one channel; CancelScan relies on this
                    // when it uses channel 0.
                    if (dtmProxy.CommChannels.Count() == 1)
                    {

                        // Takes the DTM offline before its channel is scanned; the finally block
                        // calls GoOffline again with true after the scan.
                        dtmProxy.GoOffline(false);
                        ICommChannelProxy comchannelProxy = dtmProxy.CommChannels[0];

                        //Set protocol CLSID to ModbusTCP / CANopen / Serial. For now closedID limited to these 3 protocols. In furture if needed can be made generic.
                        if (projectService.DefaultConnectionPoint.Name == "Modbus TCP Communication DTM")// "ModbusTCP"
                        {
                            // The protocol ID is chosen by an exact, case-sensitive match on the
                            // connection point name, and any name other than the two checked here
                            // gets the third ID.
                            protocolDTMID = "59629A41-285F-11DB-A98B-0800200C9A66";
                        }
                        else if (projectService.DefaultConnectionPoint.Name == "CANopen CommunicationDTM")
                        {
                            protocolDTMID = "5ACF9421-8950-4D76-845D-0DBA019A4944";
                        }
                        else// Serial
                        {
                            protocolDTMID = "59629A40-285F-11DB-A98B-0800200C9A66";
                        }
                        ScanRequest request = new ScanRequest(protocolDTMID);

                        // Scan returns before the result arrives; the two handlers report progress
                        // and the final result later.
                        comchannelProxy.Scan(request, ScanProgressHandler, ScanResultHandler);
                        // Blocks the caller in 100 ms steps while DoEvents lets UI events such as
                        // a cancel be handled. The loop has no timeout, so it ends only once
                        // scanFinished is set.
                        while (!scanFinished)
                        {
                            Thread.Sleep(100);
                            System.Windows.Forms.Application.DoEvents();
                        }

                        // Returns what ScanResultHandler left in scanInfo: the found devices, or
                        // null after a cancel, a failure or an empty result. A result state the
                        // switch does not handle leaves the earlier value in place.
                        return scanInfo;
                    }
                    else
                    {
                        return null;
                    }

                }
                catch (System.Exception)
                {
                    // Any exception from opening the DTM or scanning yields null instead of
                    // propagating.
                    return null;
                }
                finally
                {
                    // Runs on every exit from the fresh-scan path: it resets scanFinished, takes
                    // the DTM offline with true, disposes it, and clears the field so CancelScan
                    // sees no running scan.
                    scanFinished = true;
                    if (dtmProxy != null)
                    {
                        dtmProxy.GoOffline(true);
                        dtmProxy.Dispose();
                    }
                    dtmProxy = null;
                }
            }
            return null;
        }

       
        /// <summary>
        /// Save the device information
        /// </summary>
        private void SaveScanDeviceInformation()
        {
            // Saves the current results under the default connection point's name, keeping only
            // devices with a valid ID and stamping the local time. Nothing is saved when there are
            // no results, and if no entry exists for that name, only the save call runs.
            ScanIdentificationInfo[] infoArray = this.ScanIdentificationInfos;
            if (!(infoArray == null || infoArray.Length == 0))
            {
                ScanDevicesPersistantInfo scannedDeviceInfo = ScanDevicePersistanceUtility.ScanDevicesPersistantInfoList.ScannedDeviceInfo(projectService.DefaultConnectionPoint.Name);
                if (scannedDeviceInfo != null)
                {
                    scannedDeviceInfo.ScanInfos = ScanDevicePersistanceUtility.GetDevicesWithValidId(ScanIdentificationInfos); ;
                    scannedDeviceInfo.ConnectionPoint = projectService.DefaultConnectionPoint.Name;
                    scannedDeviceInfo.LastScanDateTime = System.DateTime.Now.ToString();
                }
                ScanDevicePersistanceUtility.SaveLastScanDeviceInformation();
            }
        }

        /// <summary>
        /// Cancel the scan
        /// </summary>
        /// <returns></returns>
        public bool CancelScan()
        {
            // Acts only while a scan is running. It marks the scan finished even when the channel
            // refuses, which ends the wait loop, but returns true only when the channel reports
            // success.
            if (dtmProxy != null)
            {
                if (!scanFinished)
                {
                    bool cancelResult = dtmProxy.CommChannels[0].CancelScan();
                    scanFinished = true;
                    if (cancelResult)
                        return true;
                }
            }
            return false;
        }

        private void ScanProgressHandler(object sender, string dtmID, ScanResult result)
        {
            // Passes the result state's name as the event text; the empty delegate initializer
            // keeps this call from meeting a null event.
            ScanProgress(this, new EventArgs<string>(result.ResultState.ToString()));
        }
        private void ScanResultHandler(object sender, string dtmID, ScanResult result)
        {
            // A null result skips the switch but still sets scanFinished, so the wait loop ends
            // whenever this handler is called.
            if (result != null)
            {
                switch (result.ResultState)
                {
                    case ScanResult.resultStateEnum.cancel:
                        scanInfo = null;
                        break;
                    case ScanResult.resultStateEnum.fail:
                        scanInfo = null;
                        break;
                    case ScanResult.resultStateEnum.success:
                        if (result.ScanIdentificationInfos != null && result.ScanIdentificationInfos.Length > 0)
                        {
                            ScanIdentificationInfos = result.ScanIdentificationInfos;
                        }
                        else
                        {
                            //if no devices found, then clear the list
                            scanInfo = null;
                        }
                        break;
                    default:
                        break;
                }
            }
            scanFinished = true;
        }

        
        /// <summary>
        /// The scan info
        /// </summary>
        public ScanIdentificationInfo[] ScanIdentificationInfos
        {
            get
            {
                return scanInfo;
            }
            set
            {
                scanInfo = value;
            }
        }

        #endregion

    }
}
