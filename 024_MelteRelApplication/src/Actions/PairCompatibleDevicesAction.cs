/*
 * Finds a device on the project's default connection point, has the user confirm or pick it, then
 * adds a matching device DTM to the project topology and gives its bus address to the
 * connection-point DTM. Execute(object) routes by argument type: a DtmInfo, or a
 * CancelEventArgsWithData carrying one, goes straight to ConnectToMatchedDevice. Otherwise a
 * ScanIdentificationInfo is taken from the args or produced by ScanDevices, then passed to
 * ConnectToTheScannedDevice. ScanDevices reuses scan results persisted per connection mode and
 * re-checks a remembered device through CheckCurrentConnectDeviceMatch before falling back to a
 * selection view. The fields scanInfo and lastExecutionStatus carry state between these methods,
 * the retry path that re-runs this same action, and the background address-change handler.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;

using OEMFDTContainer.Runtime;
using DTMCatalogData = OEMFDTContainer.Runtime.DTMCatalogData;
using MelteRel.ApplicationBase.Common.Actions;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.Infrastructure.Interface;
using MelteRel.Interface.Services;
using MelteRel.Modbus;
using MelteRel.Modbus.Views;
using MelteRel.Application;
using MelteRel.Application.Helpers;
using MelteRel.Application.Properties;
using MelteRel.Application.Views;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Common.Helpers;
using MelteRel.SUT;
using System.IO.Ports;

namespace MelteRel.Application.Actions
{
  /// <summary>
  /// ShowRetryDialog uses this same action id to run the action again, so the two strings must stay
  /// equal.
  /// </summary>
  [ActionProvider("SoMoveLite:\\PairCompatibleDevicesAction")]
  public class PairCompatibleDevicesAction : ProgressActionBase
  {
    /// <summary>
    /// The getter is private, so the scanner is only reachable inside this class. ScanDevices
    /// throws if it was never injected.
    /// </summary>
    [ServiceDependency(Required = true, Type = typeof(IScannerService))]
    public IScannerService ScannerService {
      private get;
      set;
    }

    /// <summary>
    /// Used only by SaveConnectionSettings to persist the connection point's settings after an
    /// address change.
    /// </summary>
    [ServiceDependency(Required = true)]
    public IConnectionSettingsPersistanceService ConnSettingsPersistanceService {
      get;
      set;
    }

    /// <summary>
    /// Returns lastExecutionStatus. The one exception is a failed ScanDevices call (user cancel):
    /// it returns false directly and leaves lastExecutionStatus as it was.
    /// </summary>
    public override bool Execute(object args)
    {
      ActionEventArgs<ScanIdentificationInfo> actionArgs = args as ActionEventArgs<ScanIdentificationInfo>;
      ActionEventArgs<MelteRel.ApplicationBase.Common.DataObjects.DtmInfo> allowEmptyActionArgs = args as ActionEventArgs<MelteRel.ApplicationBase.Common.DataObjects.DtmInfo>;
      CancelEventArgsWithData cancelEventArgs = args as CancelEventArgsWithData;
      // The DtmInfo and CancelEventArgsWithData branches are the re-entry paths used by
      // ShowRetryDialog. If the cancel args carry anything other than a DtmInfo, the as-cast
      // yields null and ConnectToMatchedDevice returns false.
      if (allowEmptyActionArgs != null)
      {
        lastExecutionStatus = ConnectToMatchedDevice(allowEmptyActionArgs.Data);
      }
      else if (cancelEventArgs != null)
      {
        lastExecutionStatus = ConnectToMatchedDevice(cancelEventArgs.Data as MelteRel.ApplicationBase.Common.DataObjects.DtmInfo);
      }
      else
      {
        // Cleared first so that OnDevicePropertyChanged never updates a device left over from an
        // earlier run.
        scanInfo = null;
        if (actionArgs != null)
        {
          scanInfo = actionArgs.Data;
        }
        if (scanInfo == null)
        {
          // ScanDevices can return true and still leave scanInfo null, for example when the user
          // answers No or closes the selection view. ConnectToTheScannedDevice treats a null
          // scanInfo as a request to show the retry dialog.
          bool result = ScanDevices(out scanInfo);
          if (!result)
          {
            return result;
          }
        }
        lastExecutionStatus = ConnectToTheScannedDevice(scanInfo);
      }
      return lastExecutionStatus;
    }

    /// <summary>
    /// Adds a device of the DTM type the user already matched, at the scanned bus address, and
    /// makes it the active node. It returns false only when data or its ScanIdentificationInfo is
    /// null.
    /// </summary>
    private bool ConnectToMatchedDevice (MelteRel.ApplicationBase.Common.DataObjects.DtmInfo data)
    {
      bool localExecutionStatus = false;
      if (data != null && data.ScanIdentificationInfo != null)
      {
        DTMCatalogData.DeviceTypeInfo dtmDevice = data.MatchedDeviceDtm;
        // The connection-point proxy is disposed when the using block ends. Channel 0 is used, so
        // the connection point needs at least one communication channel.
        using (IDTMProxy connectionPointDTM = ProjectService.DefaultConnectionPoint.DTMListItem.OpenDTM()) {
          ILogicalDevice deviceDtm = ProjectService.AddDevice (dtmDevice);
          deviceDtm.FieldBusAddress = data.ScanIdentificationInfo.BusAddress;
          // Links the new device under the default connection point. This must happen before
          // SetChildBusAddresses, which refers to the device by its DTMID.
          ProjectService.Project.ProjectInternal.Topology.AddDTM (deviceDtm.DTMListItem.DTMID, ProjectService.DefaultConnectionPoint.DTMListItem.DTMID, connectionPointDTM.CommChannels [0].ChannelID, true);
          ProjectService.ActiveNode = deviceDtm;

          // A single ChildBusAddress pairs the scanned address with the new device's DTMID, so the
          // connection point addresses that child there.
          ChildBusAddress childBusAdd = new ChildBusAddress (data.ScanIdentificationInfo.BusAddress, deviceDtm.DTMListItem.DTMID);
          ChildBusAddress [] childBusAddresses = new [] { childBusAdd };
          connectionPointDTM.SetChildBusAddresses (childBusAddresses, ChildBusAddress.ShowUserInterfaceEnum.ShowScanProgress);
          localExecutionStatus = true;
        }
      }
      return localExecutionStatus;
    }

    /// <summary>
    /// Resolves the scanned identification against the catalog. It then either reuses the current
    /// active node, when its DTM ProgID matches, or adds a new device node. If nothing usable is
    /// found it shows a message; a null scanInfo leads to the retry dialog instead.
    /// </summary>
    private bool ConnectToTheScannedDevice(ScanIdentificationInfo scanInfo)
    {
      // DoEvents lets the shell repaint the progress text before the blocking catalog and DTM
      // calls that follow.
      ProgressStatus = Resources.Message_InitializingDevice;
      ProgressTitle = Resources.Title_Dialog_Initializing;
      ShellService.RefreshMainClientArea();
      System.Windows.Forms.Application.DoEvents();
      bool localExecutionStatus;
      string lastActiveConnectionPoint = string.Empty;

      // Maps the connection point's name to the mode string used as the persistence key; any other
      // name leaves the key empty. ScanDevices uses the same mapping, so the two must stay in
      // step.
      if ((ProjectService.DefaultConnectionPoint).Name == "Modbus Serial Communication DTM")
      {
        // For serial, the current mode is read and written back to the connection point, and its
        // enum name becomes the key.
        MonoDropType communicationModeSerial = ModbusHelper.GetCommunicationMode(ProjectService.DefaultConnectionPoint);
        ModbusHelper.SetCommunicationMode(ProjectService.DefaultConnectionPoint, communicationModeSerial);
        lastActiveConnectionPoint = communicationModeSerial.ToString();
      }
      else if ((ProjectService.DefaultConnectionPoint).Name == "Modbus TCP Communication DTM")
      {
        if (ProjectService.DefaultConnectionPoint.IsIPV6)
        {
          lastActiveConnectionPoint = MonoDropType.Ethernet.ToString ();
        }
        else
        {
          lastActiveConnectionPoint = MonoDropType.MBTCP.ToString ();
        }
      }
      else if ((ProjectService.DefaultConnectionPoint).Name == "CANopen CommunicationDTM")
      {
        lastActiveConnectionPoint = MonoDropType.Canopen.ToString ();
      }



      if (scanInfo != null)
      {
        // Records the device as last communicated for this mode and tells global subscribers the
        // last connected device changed, before any connection attempt.
        ScanDevicePersistanceUtility.SaveLastCommunicatedDeviceInfo (lastActiveConnectionPoint, scanInfo);
        WorkItem.EventTopics["SoMoveLite:\\LastConnectedDevice"].Fire (this, null, WorkItem, PublicationScope.Global);
        SetPropertyValue ("DtmScanInfo", ProtocolHelper.GetProductReference (scanInfo));
      }

      try
      {
        if (scanInfo != null)
        {
          DTMCatalogData.CatalogDeviceIdentificationInfo catalogInfo = null;
          MatchingDeviceResult [] resultScanInfo;
          // Each MatchingDeviceResult pairs the scanned identification with a catalog candidate
          // and a rating.
          resultScanInfo = CatalogService.GetMatchingDeviceTypes (scanInfo);
          bool isAloneDevice = false;
          // For scans whose ProtocolID equals this literal and which have several candidates, only
          // an ExactMatch is taken. If there is none, catalogInfo stays null and the no-match
          // message follows.
          if (resultScanInfo.Length > 1 && scanInfo.ProtocolID.Value.Equals ("5ACF9421-8950-4D76-845D-0DBA019A4944", StringComparison.OrdinalIgnoreCase))
          {
            foreach (MatchingDeviceResult matchDevice in resultScanInfo)
            {
              if (matchDevice.ResultRating == ResultRatingEnum.ExactMatch)
              {
                catalogInfo = matchDevice.IdentificationFromCatalog;
                break;
              }
            }
          }
          else
          {
            // Walks the candidates and stops at the first whose DeviceTypeID differs, ignoring
            // case, from the two literal patterns. Example: ["MATCH:*", "X"] ends with catalogInfo
            // = X and isAloneDevice false. ["match:.*"] alone ends with that candidate and
            // isAloneDevice true.
            foreach (MatchingDeviceResult matchDevice in resultScanInfo)
            {
              catalogInfo = matchDevice.IdentificationFromCatalog;
              if (catalogInfo != null)
              {
                string deviceID = catalogInfo.DeviceTypeID.ToString ();
                var matchWildCastPattern = String.Compare (deviceID, "match:.*", StringComparison.OrdinalIgnoreCase);
                var matchStarKeyWord = String.Compare (deviceID, "match:*", StringComparison.OrdinalIgnoreCase);
                isAloneDevice = (matchWildCastPattern == 0 || matchStarKeyWord == 0);
                if (!isAloneDevice)
                {
                  break;
                }
              }
            }
          }

          // With an active node already in the project, the scan is accepted only if the catalog's
          // DTM ProgID equals the node's ProgID. The node's bus address is overwritten either way.
          if (ProjectService.ActiveNode != null)
          {
            string activeDTMProgID = ProjectService.ActiveNode.DTMListItem.DTMDeviceTypeInfo.DTMProgID;
            ProjectService.ActiveNode.FieldBusAddress = scanInfo.BusAddress;
            bool dtmmatch = false;
            if (catalogInfo != null)
            {
              if (catalogInfo.DeviceTypes.DTM.ProgID == activeDTMProgID)
              {
                dtmmatch = true;
              }

              // The product counters go up whenever a catalog entry exists, even when the ProgID
              // check below fails.
              SutService.IncreaseProductCounter (ModbusHelper.SelectedMonoDropType);
              SutService.VerifyDrivesDeviceTypeAndIncreaseProductCounter (catalogInfo.DeviceTypes.DTM.ProgID);
            }
            if (dtmmatch)
            {
              using (IDTMProxy connectionPointDTM = ProjectService.DefaultConnectionPoint.DTMListItem.OpenDTM())
              {
                connectionPointDTM.CommChannels.Count();

                // Example: with one connection point the limit is 2, so a topology holding only
                // the connection point gets the active node linked, and one already holding two
                // nodes is left alone. Exceptions from linking and from setting the address are
                // caught, and the result is still true.
                if (ProjectService.Project.ProjectInternal.Topology.AllNodes.Count() < ProjectService.Project.ConnectionPoints.Count + 1)
                {
                  try
                  {
                    ProjectService.Project.ProjectInternal.Topology.AddDTM(ProjectService.ActiveNode.DTMListItem.DTMID, ProjectService.DefaultConnectionPoint.DTMListItem.DTMID, connectionPointDTM.CommChannels[0].ChannelID, true);
                  }
                  catch (Exception)
                  {

                  }
                }
                try
                {
                  ChildBusAddress childBusAdd = new ChildBusAddress(scanInfo.BusAddress, ProjectService.ActiveNode.DTMListItem.DTMID);
                  ChildBusAddress[] childBusAddresses = new[] { childBusAdd };
                  connectionPointDTM.SetChildBusAddresses(childBusAddresses, ChildBusAddress.ShowUserInterfaceEnum.ShowScanProgress);
                }
                catch (Exception)
                {

                }
              }
              localExecutionStatus = true;
            }
            else
            {
              // No catalog entry gives the "no match" message; a catalog entry for a different DTM
              // gives the reference-mismatch message. Both show the product reference of the scan
              // and return false immediately.
              if(catalogInfo == null)
              {
                DeviceMessage2 deviceMsg = new DeviceMessage2 (string.Format (Resources.Message_DeviceNoMatchFound, ProtocolHelper.GetProductReference (scanInfo)));
                deviceMsg.ShowDialog (ShellService.GetShellHandle());
               
              }
              else
              {
                DeviceMessage2 deviceMsg = new DeviceMessage2(string.Format(Resources.Message_Reference_Mismatch, ProtocolHelper.GetProductReference(scanInfo)));
                deviceMsg.ShowDialog(ShellService.GetShellHandle());
              }

              return false;
            }
          }
          else if (catalogInfo != null)
          {
            // No active node yet: a new device node is created from the catalog entry, unless only
            // a wildcard pattern matched.
            SutService.IncreaseProductCounter (ModbusHelper.SelectedMonoDropType);
            SutService.VerifyDrivesDeviceTypeAndIncreaseProductCounter (catalogInfo.DeviceTypes.DTM.ProgID);

            if (!isAloneDevice)
            {
              // Same sequence as ConnectToMatchedDevice, with the DTM type coming from the catalog
              // entry instead of a user choice.
              DTMCatalogData.DeviceTypeInfo deviceInfo = catalogInfo.DeviceTypes;
              using (IDTMProxy connectionPointDTM = ProjectService.DefaultConnectionPoint.DTMListItem.OpenDTM()) {
                ILogicalDevice deviceDtm = ProjectService.AddDevice (deviceInfo);
                deviceDtm.FieldBusAddress = scanInfo.BusAddress;
                ProjectService.Project.ProjectInternal.Topology.AddDTM (deviceDtm.DTMListItem.DTMID, ProjectService.DefaultConnectionPoint.DTMListItem.DTMID, connectionPointDTM.CommChannels [0].ChannelID, true);
                ProjectService.ActiveNode = deviceDtm;
                localExecutionStatus = true;
                ChildBusAddress childBusAdd = new ChildBusAddress (scanInfo.BusAddress, deviceDtm.DTMListItem.DTMID);
                ChildBusAddress [] childBusAddresses = new [] { childBusAdd };
                connectionPointDTM.SetChildBusAddresses (childBusAddresses, ChildBusAddress.ShowUserInterfaceEnum.ShowScanProgress);
              }
            }
            else
            {
              // Wildcard-only match: no node is added. resultScanInfo[0] exists here because a
              // non-null catalogInfo needs at least one result. The message appears only when the
              // scanned IdType is non-empty.
              localExecutionStatus = false;
              CloseProgress();
              {
                string Idtype = string.Empty;

                if (resultScanInfo[0].IdentificationFromScanning != null)
                {
                  Idtype = resultScanInfo [0].IdentificationFromScanning.IdType.Value;
                }
                if (!string.IsNullOrEmpty (Idtype))
                {
                  DeviceMessage2 deviceMsg = new DeviceMessage2 (string.Format (Resources.Message_DeviceNoMatchFound, Idtype));
                  deviceMsg.ShowDialog (ShellService.GetShellHandle ());
                }
              }
            }

          }
          else
          {
            var Idtype = string.Empty;
            // The Length check is needed because an empty result array also reaches this branch.
            // With no IdType the method returns false without a message.
            if (resultScanInfo.Length > 0 &&  resultScanInfo[0].IdentificationFromScanning != null)
            {
              Idtype = resultScanInfo[0].IdentificationFromScanning.IdType.Value;
            }

            localExecutionStatus = false;
            CloseProgress();
            if (!string.IsNullOrEmpty(Idtype))
            {
              DeviceMessage2 deviceMsg = new DeviceMessage2(string.Format(Resources.Message_DeviceNoMatchFound, Idtype));
              deviceMsg.ShowDialog(ShellService.GetShellHandle());
            }
          }
        }
        else
        {
          // ShowRetryDialog may run this action again, and it stores that outcome in
          // lastExecutionStatus, which becomes this call's result.
          CloseProgress ();
          ShowRetryDialog ();
          localExecutionStatus = lastExecutionStatus;
        }
      }
      catch(OEMFDTContainer.Runtime.Exceptions.DTMNotInstalledException)
      {
        // A DTMNotInstalledException thrown anywhere in the try block closes the project after the
        // error box and returns false.
        MessageService.Show(Resources.Message_DTMInstallationError, Resources.Title_Error,  MessageBoxButtons.OK, MessageBoxIcon.Error);
        ProjectService.CloseProject(true);
        return false;
      }
      return localExecutionStatus;
    }

    /// <summary>
    /// Returns false only when IsUserCancelled is set, as the Cancel button of the confirmation box
    /// does. Otherwise it returns true, with scanInfo either chosen or null.
    /// </summary>
    private bool ScanDevices (out ScanIdentificationInfo scanInfo)
    {
      scanInfo = null;
      bool retVal = true;
      if (ScannerService == null)
      {
        throw new Exception (Resources.DT_Exception_ScannerServiceIsNull);
      }
      // Cancellation is enabled while scanning so CancelAction can stop the scanner; it is always
      // switched off again below.
      IsCancellable = true;
      ScanIdentificationInfo [] scannedDeviceInfos = null;
      // When the persisted scan data cannot be loaded, no scan or view runs and scanInfo stays
      // null.
      if (ScanDevicePersistanceUtility.LoadLastScanDeviceInformation ())
      {
        string lastActiveConnectionPoint = string.Empty;
        if ((ProjectService.DefaultConnectionPoint).Name == "Modbus Serial Communication DTM")
        {
            MonoDropType communicationModeSerial = ModbusHelper.GetCommunicationMode(ProjectService.DefaultConnectionPoint);
            ModbusHelper.SetCommunicationMode(ProjectService.DefaultConnectionPoint, communicationModeSerial);
            lastActiveConnectionPoint = communicationModeSerial.ToString();

        }
        else if ((ProjectService.DefaultConnectionPoint).Name == "Modbus TCP Communication DTM")
        {
          if (ProjectService.DefaultConnectionPoint.IsIPV6)
          {
            lastActiveConnectionPoint = MonoDropType.Ethernet.ToString();
          }
          else
          {
            lastActiveConnectionPoint = MonoDropType.MBTCP.ToString();
          }

        }
        else if ((ProjectService.DefaultConnectionPoint).Name == "CANopen CommunicationDTM")
        {
          lastActiveConnectionPoint = MonoDropType.Canopen.ToString();
        }

        // Fetches the persisted entry for the current connection mode, using the same key as
        // ConnectToTheScannedDevice.
        scanDevicesPersistant = ScanDevicePersistanceUtility.ScanDevicesPersistantInfoList.ScannedDeviceInfo (lastActiveConnectionPoint);

        if (scanDevicesPersistant != null)
        {
          // A remembered device triggers a targeted re-scan of its address instead of a full scan
          // and selection view.
          scanInfo = scanDevicesPersistant.LastSelectedDevice;
          if (scanInfo != null)
          {

            bool isDeviceFound;
            ScanIdentificationInfo currentMatch = CheckCurrentConnectDeviceMatch(scanInfo, out isDeviceFound);
            // Found with a null currentMatch means the remembered device answered, so scanInfo
            // keeps it. Found with a non-null currentMatch means some other device answered at
            // that address.
            if (isDeviceFound)
            {
              // The other device is offered only if it has an IdType and its DTM is in the
              // catalog. The box shows the remembered and the current product references.
              if (currentMatch != null && !string.IsNullOrEmpty(currentMatch.IdType.Value) && Application.Helpers.Utility.DtmIsInCatalog(CatalogService, currentMatch))
              {
                StringBuilder sb = new StringBuilder(Resources.CONNECT_TO_DEVICE_CONFIRM_1);
                sb.AppendLine();
                sb.AppendLine();
                sb.Append(Resources.CONNECT_TO_DEVICE_CONFIRM_2 + ProtocolHelper.GetProductReference(scanInfo));
                sb.AppendLine();
                sb.AppendLine();
                sb.Append(Resources.CONNECT_TO_DEVICE_CONFIRM_3 + ProtocolHelper.GetProductReference(currentMatch));
                sb.AppendLine();
                sb.AppendLine();
                sb.Append(Resources.CONNECT_TO_DEVICE_CONFIRM_4);

                var result = MessageService.Show(sb.ToString(), Resources.Title_Connecting, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Information);
                if (result == DialogResult.Yes)
                {
                  // Yes adopts the new device and persists it at once as the last connected device
                  // for this mode.
                  scanInfo = currentMatch;
                  ScanDevicePersistanceUtility.SetLastConnectedDeviceInformation (lastActiveConnectionPoint, scanInfo);
                  ScanDevicePersistanceUtility.SaveLastScanDeviceInformation ();
                }
                else if (result == DialogResult.No)
                {
                  // No clears the scanner's cached results and scanInfo, so the caller falls
                  // through to the retry dialog.
                  ScannerService.ScanIdentificationInfos = null;
                  scanInfo = null;
                }
                else
                {
                  // Cancel makes ScanDevices return false, which ends Execute without touching
                  // lastExecutionStatus.
                  IsUserCancelled = true;
                }
              }
              else if ((currentMatch != null && (string.IsNullOrEmpty(currentMatch.IdType.Value) || !Application.Helpers.Utility.DtmIsInCatalog(CatalogService, currentMatch))))
              {
                // An unidentified or uncatalogued device is dropped without asking.
                ScannerService.ScanIdentificationInfos = null;
                scanInfo = null;
              }
            }
            else
            {
              scanInfo = null;
            }
          }
          else
          {
            // With no remembered device, a cached list is preferred over a new scan. A new scan
            // caches only entries with a valid id, but this run's view still receives the
            // unfiltered list.
            if (scanDevicesPersistant.ScanInfos != null)
            {
              scannedDeviceInfos = scanDevicesPersistant.ScanInfos;
            }
            else
            {
              scannedDeviceInfos = ScannerService.GetCompatibleDeviceInfo ();
              scanDevicesPersistant.ScanInfos = ScanDevicePersistanceUtility.GetDevicesWithValidId (scannedDeviceInfos);
            }
          }
        }
      }
      if (scannedDeviceInfos != null)
      {
        // The view is fetched or created under a fixed key, shown modally, and removed from the
        // WorkItem afterwards, so each run starts with a new instance.
        IWorkspace modalWorkspace = WorkItem.Workspaces["ModalWindows"];
        ScanDeviceView_WPF scanDeviceView = WorkItem.SmartParts.Get<ScanDeviceView_WPF> ("ScanDeviceView_WPF");
        if (scanDeviceView == null)
        {
          scanDeviceView = WorkItem.SmartParts.AddNew (typeof (ScanDeviceView_WPF), "ScanDeviceView_WPF") as ScanDeviceView_WPF;
        }
        if (scanDeviceView != null)
        {
          if (scanDevicesPersistant.ScanInfos != null && scanDevicesPersistant.LastSelectedDevice != null)
          {
            scanDeviceView.SetDeviceInfo (scannedDeviceInfos, scanDevicesPersistant.LastSelectedDevice);
          }
          else
          {
            scanDeviceView.SetDeviceInfo (scannedDeviceInfos, null);
          }
          scanDeviceView.SetDeviceSelection ();
          scanDeviceView.AllowMatchDtm = MelteRel.ApplicationBase.Common.Utility.AllowMatchDtm (ActionCatalog, ProjectService);
          // When the view reports it should not be shown, no dialog appears and scanInfo stays
          // null.
          if (!scanDeviceView.ShowScanDeviceView)
          {
            IsCancellable = true;
          }
          else if (scanDeviceView != null)
          {
            modalWorkspace.Show (scanDeviceView, (scanDeviceView as ISmartPartInfoProvider).GetSmartPartInfo (null));
            // Any result other than OK clears the scanner cache, leaving scanInfo null for the
            // retry path.
            if (scanDeviceView.DialogResult == DialogResult.OK)
            {
              scanInfo = scanDeviceView.LastSelectedScanDevice;
            }
            else
            {
              ScannerService.ScanIdentificationInfos = null;
            }

            WorkItem.Items.Remove (WorkItem.Items.Get ("ScanDeviceView_WPF"));
          }
        }
      }
      IsCancellable = false;
      if (IsUserCancelled)
      {
        CloseProgress();
        retVal = false;
      }
      return retVal;
    }

    
    /// <summary>
    /// Narrows the connection point's scan to the remembered address, runs one scan, restores the
    /// scan parameter, and compares the results. It returns found and null when the remembered
    /// device answered, found and the first result when others answered, and not found and null
    /// when nothing answered or the COM port is missing.
    /// </summary>
    private ScanIdentificationInfo CheckCurrentConnectDeviceMatch (ScanIdentificationInfo scanIdentificationInfo, out bool isDeviceFound)
    {
      isDeviceFound = false;
      string oldParameterValue = string.Empty;
      string paramId = string.Empty;
      if (ProjectService.DefaultConnectionPoint.Name == "Modbus Serial Communication DTM")
      {
       
          // Outside ModbusSerial mode, the port name read from parameter "200" must exist among
          // the system's serial ports. Otherwise a warning is shown and the method returns with
          // isDeviceFound false.
          if (ModbusHelper.GetCommunicationMode(ProjectService.DefaultConnectionPoint) != MonoDropType.ModbusSerial)
          {
            string currentPort = ModbusHelper.GetDeviceParameter2(ProjectService.DefaultConnectionPoint, "200");
            if (!SerialPort.GetPortNames().Contains(currentPort))
            {
              MessageService.Show(string.Format(Resources.Message_ComPortNotExist, currentPort), Resources.Title_Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
              return null;
            }
          }
        // The address parameter is written only when it differs, and it is not restored
        // afterwards. The scan parameter's old value is saved before being overwritten.
        if (ModbusHelper.GetDeviceParameter2 (ProjectService.DefaultConnectionPoint, modbusSerialParameterId) != scanIdentificationInfo.BusAddress)
        {
          ModbusHelper.WriteDeviceParameter2 (ProjectService.DefaultConnectionPoint, modbusSerialParameterId, scanIdentificationInfo.BusAddress);
          paramId = scanSerialParameterId;
          oldParameterValue = ModbusHelper.GetDeviceParameter2(ProjectService.DefaultConnectionPoint, scanSerialParameterId);
          ModbusHelper.WriteDeviceParameter2 (ProjectService.DefaultConnectionPoint, scanSerialParameterId, string.Format (singleScanParameterFormat, scanIdentificationInfo.BusAddress));
        }
      }
      else if ((ProjectService.DefaultConnectionPoint).Name == "Modbus TCP Communication DTM")
      {
        if (ModbusHelper.GetDeviceParameter2 (ProjectService.DefaultConnectionPoint, modbusTCPParameterId) != scanIdentificationInfo.BusAddress)
        {
          ModbusHelper.WriteDeviceParameter2 (ProjectService.DefaultConnectionPoint, modbusTCPParameterId, scanIdentificationInfo.BusAddress);
        }

        string[] addressParts = scanIdentificationInfo.BusAddress?.Split('.');
        string deviceIPid = addressParts != null && addressParts.Length > 3 ? addressParts[3] : null;
        if (!string.IsNullOrEmpty(deviceIPid))
        {
          paramId = scanTCPParameterId;
          oldParameterValue = ModbusHelper.GetDeviceParameter2(ProjectService.DefaultConnectionPoint, scanTCPParameterId);
          ModbusHelper.WriteDeviceParameter2(ProjectService.DefaultConnectionPoint, scanTCPParameterId, string.Format(singleScanParameterFormat, deviceIPid));
        }
      }
      ScanIdentificationInfo [] scannedDeviceInfos = ScannerService.GetCompatibleDeviceInfo ();
      // Restores the saved scan parameter right after the scan, so the narrowed range applies only
      // to this one scan.
      ModbusHelper.WriteDeviceParameter2 (ProjectService.DefaultConnectionPoint, paramId, oldParameterValue);
      if (scannedDeviceInfos != null && scannedDeviceInfos.Length > 0)
      {
        // For the literal ProtocolID the device tag identifies the device; for any other protocol
        // the IdType does. The first match ends the search.
        foreach (var item in scannedDeviceInfos)
        {
          if (string.Equals("5ACF9421-8950-4D76-845D-0DBA019A4944", item.ProtocolID.Value, StringComparison.InvariantCultureIgnoreCase))
          {
            if (item.IdDeviceTag.Value == scanIdentificationInfo.IdDeviceTag.Value)
            {
              isDeviceFound = true;
              return null;
            }
          }
          else if (item.IdType.Value == scanIdentificationInfo.IdType.Value)
          {
            isDeviceFound = true;
            return null;
          }
        }
        isDeviceFound = true;
        return scannedDeviceInfos[0];
      }
      isDeviceFound = false;
      return null;
    }

    /// <summary>
    /// Returns the first cached scan result whose BusAddress equals the active node's field bus
    /// address, or null if none does. It needs ScanIdentificationInfos and ActiveNode to be set.
    /// </summary>
    private ScanIdentificationInfo GetCorrectScanneDeviceInfo ()
    {
      foreach (var item in ScannerService.ScanIdentificationInfos)
      {
        if (ProjectService.ActiveNode.FieldBusAddress == item.BusAddress)
        {
          return item;
        }
      }
      return null;
    }

    private void ShowRetryDialog ()
    {
      CancelEventArgsWithData cancelEventArgs = new CancelEventArgsWithData ();
      ActionCatalog.Execute ("SoMoveLite:\\EditMonoDropConnectionAction", WorkItem, "ClearPersistedDevice", cancelEventArgs);
      MelteRel.ApplicationBase.Common.DataObjects.DtmInfo dtmInfo = cancelEventArgs.Data as MelteRel.ApplicationBase.Common.DataObjects.DtmInfo;
      // The edit-connection action runs with "ClearPersistedDevice" and reports back through the
      // same args. With a DtmInfo, the rerun goes to ConnectToMatchedDevice through Execute; a
      // cancel sets the status to false.
      if (!cancelEventArgs.Cancel && dtmInfo == null)
      {
        //connection page may have changed
        lastExecutionStatus = ExecuteActionWithStatus ("SoMoveLite:\\PairCompatibleDevicesAction");
      }
      else if (!cancelEventArgs.Cancel && dtmInfo != null)
      {
        lastExecutionStatus = ExecuteActionWithStatus ("SoMoveLite:\\PairCompatibleDevicesAction", cancelEventArgs);
      }
      else
      {
        lastExecutionStatus = false;
      }
    }

    /// <summary>
    /// isExecuting brackets the run. After ExecuteWithProgress, a false lastExecutionStatus is
    /// passed back to callers that supplied CancelEventArgs by setting Cancel.
    /// </summary>
    public override void Execute (object sender, object args)
    {
      isExecuting = true;
      using (IDTMProxy connectionPointDTM = ProjectService.DefaultConnectionPoint.DTMListItem.OpenDTM())
      {
        try
        {
          CancelEventArgs cancelArgs = args as CancelEventArgs;
          // The connection-point proxy stays open for the whole run, so its DTM progress reports
          // can feed the progress display.
          connectionPointDTM.Events.DTMProgress += new DTMProgressEventHandler (Events_DTMProgress);

          ExecuteWithProgress (args, Resources.Message_IdentiifcationInProgress, Resources.Title_Scanning, true);
          if (!lastExecutionStatus && cancelArgs != null)
          {
            cancelArgs.Cancel = true;
          }
        }
        finally
        {
          // Removing with a new delegate instance works because delegates compare equal by target
          // and method. IsUserCancelled is reset so a cancel does not carry over to the next run.
          connectionPointDTM.Events.DTMProgress -= new DTMProgressEventHandler (Events_DTMProgress);
          IsUserCancelled = false;
        }
      }
      isExecuting = false;
    }

    /// <summary>
    /// Copies the DTM's message and progress value into the progress display; the DTM id and the
    /// show flag are not used.
    /// </summary>
    void Events_DTMProgress (object sender, string dtmID, int progress, string message, bool show)
    {
      ProgressStatus = message;
      ProgressValue = progress;
    }

    /// <summary>
    /// Cancellation is handed to the scanner, whose result is returned.
    /// </summary>
    public override bool CancelAction (bool force)
    {
      return ScannerService.CancelScan ();
    }

    /// <summary>
    /// Runs on a background thread when a DTM reports a new address. It acts only while scanInfo is
    /// set, moves the remembered device to that address in IPv4 TCP mode, and persists and
    /// announces the change.
    /// </summary>
    [EventSubscription ("AddressUsedByDTMChanged", ThreadOption.Background)]
    public void OnDevicePropertyChanged (object sender, DevicePropertyEventArgs e)
    {
      if (scanInfo != null && e != null && !string.IsNullOrEmpty (e.Value))
      {
        scanInfo.BusAddress = e.Value;
        scanInfo.IdAddress.Value = e.Value;
        // Relies on GetLastConnectedDevice returning an entry, which
        // SaveLastCommunicatedDeviceInfo in ConnectToTheScannedDevice creates earlier.
        ScanDevicePersistanceUtility.ScanDevicesPersistantInfoList.GetLastConnectedDevice().ConnectionPoint = MonoDropType.MBTCP.ToString ();
        ProjectService.DefaultConnectionPoint.IsIPV6 = false;
        Application.Helpers.Utility.UpdateCommSettings (ProjectService.DefaultConnectionPoint, e.Value);
        ScanDevicePersistanceUtility.SaveLastCommunicatedDeviceInfo (ScanDevicePersistanceUtility.ScanDevicesPersistantInfoList.GetLastConnectedDevice().ConnectionPoint, scanInfo);     
        ScanDevicePersistanceUtility.SaveLastScanDeviceInformation ();
        SaveConnectionSettings ();
        WorkItem.EventTopics["SoMoveLite:\\LastConnectedDevice"].Fire (this, null, WorkItem, PublicationScope.Global);
      }
    }

    /// <summary>
    /// Persists the default, protocol-specific and additional settings in that order. A
    /// DTMException from any step skips the remaining steps and is not passed on.
    /// </summary>
    public void SaveConnectionSettings ()
    {
      try
      {
        if (ProjectService.DefaultConnectionPoint != null)
        {
          ConnSettingsPersistanceService.PersistDefaultConnectionSettings ();
          ConnSettingsPersistanceService.PersistProtocolSepcificSettings ();
          ConnSettingsPersistanceService.PersistAdditionalConnectionSettings ();
        }
      }
      catch (OEMFDTContainer.Runtime.Exceptions.DTMException )
      {
      }
    }

    /// <summary>
    /// Starts with an empty delegate, so raising it needs no null check.
    /// </summary>
    [EventPublication ("SoMoveLite:\\ScanProgress", PublicationScope.Global)]
    public event EventHandler<MelteRel.Infrastructure.Interface.EventArgs<string>> ScanProgress = delegate { };
    /// <summary>
    /// Set by ScanDevices to the persisted entry of the current connection mode; its ScanInfos is
    /// also filled there.
    /// </summary>
    private MelteRel.Modbus.Views.ScanDevicesPersistantInfo scanDevicesPersistant;
    /// <summary>
    /// The device being connected. It is shared with OnDevicePropertyChanged, which rewrites its
    /// address.
    /// </summary>
    private ScanIdentificationInfo scanInfo;
    /// <summary>
    /// Filled with one bus address or address part and written to a scan parameter to limit the
    /// scan to that device.
    /// </summary>
    private const string singleScanParameterFormat = "S;{0};;";
    /// <summary>
    /// Parameters "213" and "241" receive the device's bus address; "214" and "230" receive the
    /// single-scan value and are restored after the scan.
    /// </summary>
    private const string modbusTCPParameterId = "213";
    private const string scanTCPParameterId = "214";
    private const string modbusSerialParameterId = "241";
    private const string scanSerialParameterId = "230";
  }
}
