/*
 * Imports a loader file as a new temporary project. Any open project is closed first, and the
 * file's device is resolved against the DTM catalog. The XML content is then wrapped in
 * loader-format import data and imported as a logical device linked under the default connection
 * point. The command handler passes the file name through the shared fileName field into Execute
 * via the busy-status wrapper, and on failure closes the half-built project. Firing ProjectActive
 * at the end also reaches this class's own subscriber, which decides whether loader export is
 * enabled for the new active device.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.EventBroker;
using OEMFDTContainer.Runtime;
using DTMCatalogData = OEMFDTContainer.Runtime.DTMCatalogData;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Common.Actions;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Enumerations;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Application.Properties;
using System.Xml;
using MelteRel.Infrastructure.Interface;
using MelteRel.ApplicationBase.Common.Helpers;
using MelteRel.Application.Helpers;
using MelteRel.Application.Views;

namespace MelteRel.Application.Actions
{
    [ActionProvider("SoMoveLite:\\ImportLoaderSaveFileAction")]
    public class ImportLoaderSaveFileAction : ProgressActionBase
    {
        /// <summary>
        /// Set by the command handler from the incoming arguments before Execute runs; null or
        /// empty makes Execute prompt for the file.
        /// </summary>
        private string fileName;

        [ServiceDependency(Required = true)]
        public IPS3DBService PS3DBService { get; set; }

        public override bool Execute(object args2)
        {
            ActionEventArgs<string> eventArgs = args2 as ActionEventArgs<string> ?? new ActionEventArgs<string>(String.Empty);

            // Cancelling the prompt sets Cancel on the arguments, which the command handler checks
            // so that it returns without marking the action failed or closing a project.
            if (string.IsNullOrEmpty(fileName))
            {
                // prompt user for File
                fileName = ApplicationBase.Common.Utility.RequestUserForFile(ShellService.GetShellHandle(), Resources.DT_Setting_LoaderExtensionFilter);
                Cursor.Current = Cursors.WaitCursor;
                ShellService.RefreshMainClientArea();
                if (string.IsNullOrEmpty(fileName))
                {
                    eventArgs.Cancel = true;
                    return false;
                }
            }

            CancelEventArgs closeArgs = new CancelEventArgs(false);
            // The current project is closed before a new one is created later on; if the close
            // action sets Cancel, the import stops and is reported back as cancelled.
            ActionCatalog.Execute("SoMove:\\Common\\CloseProjectAction",  WorkItem, null, closeArgs);

            if (closeArgs.Cancel)
            {
                eventArgs.Cancel = true;
                return false;
            }
            
            string anybrdDevice;
            string drvName;
            bool anyDeviceFound;

            // A file that the validator does not recognise as a loader file is rejected here with
            // an error rather than being tried as another format.
            LoaderFileValidator.Validate(fileName, out anybrdDevice, out drvName, out anyDeviceFound);
            
            if (!anyDeviceFound)
            {
                DisplayErrorMessage(Resources.Message_LoaderFileImportError, Resources.Title_Loader);
                return false;
            }
            
            DTMCatalogData.DeviceTypeInfo[] deviceTypeInfos = CatalogService.GetDeviceTypes(DTMType.Device);
            string newAnybrdDevice;

            // Resolves a pipe-separated device name to a single ProgID; false means it was
            // rejected or the user cancelled the choice, and any message has already been shown.
            if (!ManageMultipleDtms(deviceTypeInfos, anybrdDevice, out newAnybrdDevice))
            {
                return false;
            }

            anybrdDevice = newAnybrdDevice;

            if (!PS3DBService.SupportsFdtSoMove(anybrdDevice))
            {
                string errMsg = String.Format(Resources.Message_LoaderFileNotSupported2, anybrdDevice);
                DisplayErrorMessage(errMsg, Resources.Title_Loader);
                return false;
            }

            // The new project is created at this temporary path rather than at a location chosen
            // by the user.
            string projectFilePath = FileHelper.CheckAndGetProjectTempPath();

            try
            {
                // Records the import format as Loader before the project is built.
                SetPropertyValue("ImportExportFormat", "Loader");

                DTMCatalogData.DeviceTypeInfo deviceInfo = null;
                foreach (DTMCatalogData.DeviceTypeInfo dtmInfo in deviceTypeInfos)
                {
                    if (dtmInfo.DTM.ProgID == anybrdDevice)
                    {
                        deviceInfo = dtmInfo;
                        break;
                    }
                }

                // A ProgID can pass the support check yet be absent from the device types returned
                // by the catalog; that case gets the same not-supported message.
                if(deviceInfo == null)
                {
                    string errMessage = String.Format(Resources.Message_LoaderFileNotSupported2, anybrdDevice);
                    DisplayErrorMessage(errMessage, Resources.Title_Loader);
                    return false;
                }

                DTMDeviceTypeInfo cdtminfo = new DTMDeviceTypeInfo(deviceInfo);
    
                XmlDocument importExportDoc = new XmlDocument();
                // With no resolver, external references in the file, such as a DTD or external
                // entities, are not fetched while the document loads.
                importExportDoc.XmlResolver = null;
                try
                {
                    importExportDoc.Load(fileName);
                }
                catch (System.Exception)
                {
                    // Any load failure, such as malformed XML, is reported as a generic loader
                    // import error and the action returns false.
                    DisplayErrorMessage(Resources.Message_LoaderFileImportError, Resources.Title_Loader);
                    return false;
                }
                // The DTM receives the loaded document re-serialised through OuterXml and encoded
                // as UTF-8 bytes, not the raw bytes of the file.
                byte[] importExportData = Encoding.UTF8.GetBytes(importExportDoc.OuterXml);
                DTMImportExportData fileData = new DTMImportExportData(cdtminfo, String.Empty, String.Empty, importExportData, DTMImportExportData.DTMExportFormatEnum.Loader);

                ProjectService.CreateProject(projectFilePath);

                Cursor.Current = Cursors.WaitCursor;

                // Failure to create the project is detected by Project still being null after
                // CreateProject.
                if (ProjectService.Project == null)
                {
                    DisplayErrorMessage(Resources.Message_ErrorCreatingProject, Resources.Title_Loader);
                    return false;
                }

                // The imported DTM becomes a logical device, and the new node is made the active
                // node that the topology and context steps below rely on.
                IDTMListItem dtm = ProjectService.Project.ProjectInternal.DTMs.ImportDTM(fileData);

                ProjectService.ActiveNode = ProjectService.Project.AddLogicalDevice(dtm);

                // The communication DTM of the default connection point is opened only to read the
                // ID of its first channel, and the using block disposes the proxy afterwards; the
                // new device is attached to that channel in the topology.
                using (IDTMProxy commDtmProxy = ((IDeviceBase)ProjectService.DefaultConnectionPoint).DTMListItem.OpenDTM())
                {
                    ProjectService.ActiveProject.ProjectInternal.Topology.AddDTM(((IDeviceBase)ProjectService.ActiveNode).DTMListItem.DTMID,
                                                                                  ((IDeviceBase)ProjectService.DefaultConnectionPoint).DTMListItem.DTMID,
                                                                                  commDtmProxy.CommChannels[0].ChannelID, true);
                }

                ProjectService.AssignContext(ProjectService.ActiveNode);

                // Published globally; ProjectOpenCreated in this class is one subscriber and
                // updates the loader command states for the new device.
                WorkItem.EventTopics["ProjectActive"].Fire(this, null, WorkItem, PublicationScope.Global);
            }
            catch (OEMFDTContainer.Runtime.Exceptions.DTMException)
            {
                // DTM-specific failures get their own message; every other exception falls through
                // to the generic loader import error below.
                DisplayErrorMessage(Resources.Message_LoaderFileImportError2);
                return false;
            }
            catch (System.Exception)
            {
                DisplayErrorMessage(Resources.Message_LoaderFileImportError);
                return false;
            }

            return true;
        }

        /// <summary>
        /// This method checks if the device from the loader file is supported in multiple DTM scenario.
        /// </summary>
        private bool ManageMultipleDtms(DTMCatalogData.DeviceTypeInfo[] deviceTypeInfos, string deviceName, out string newDeviceName)
        {
            bool foundDevice = false;
            newDeviceName = deviceName;

            // A null or empty name leaves foundDevice false, so the caller stops without any
            // message.
            if (!string.IsNullOrEmpty(deviceName))
            {
                // There can be a loader file with a name concatenation (DTM1|DTM2).
                // At this stage, DTM1 and DTM2 are handled like independant DTMs
                string[] dtmList = deviceName.Split('|');

                // Example: for "A|B" where only B passes SupportsFdtSoMove and has a catalog
                // entry, newDeviceName becomes "B" and true is returned. If both qualify, the user
                // picks one in a dialog; if neither does, an error is shown and false is returned.
                // A name that passes the support check but has no catalog entry is dropped.
                if (dtmList.Length > 1)
                {
                    List<DTMCatalogData.DeviceTypeInfo> supportedDtms = new List<DTMCatalogData.DeviceTypeInfo>();
                    foreach (string dtmName in dtmList)
                    {
                        if (PS3DBService.SupportsFdtSoMove(dtmName))
                        {
                            foreach (DTMCatalogData.DeviceTypeInfo deviceTypeInfo in deviceTypeInfos)
                            {
                                if (deviceTypeInfo.DTM.ProgID == dtmName)
                                {
                                    supportedDtms.Add(deviceTypeInfo);
                                    break;
                                }
                            }
                        }
                    }

                    if (supportedDtms.Count == 1)
                    {
                        newDeviceName = supportedDtms[0].DTM.ProgID;
                        foundDevice = true;
                    }
                    else if (supportedDtms.Count == 0)
                    {
                        string errMsg = String.Format(Resources.Message_LoaderFileNotSupported2, deviceName);
                        DisplayErrorMessage(errMsg, Resources.Title_Loader);
                    }
                    else
                    {
                        // Cancelling the selection dialog returns false with no message; the
                        // dialog is disposed either way.
                        using (LoaderDtmSelection dtmSelection = new LoaderDtmSelection(supportedDtms))
                        {
                            if (dtmSelection.ShowDialog(ShellService.GetShellHandle()) == DialogResult.OK)
                            {
                                newDeviceName = dtmSelection.SelectedDtm.DTM.ProgID;
                                foundDevice = true;
                            }
                        }
                    }
                }
                else
                {
                    // A single name with no pipe is accepted unchanged here; the caller checks its
                    // support afterwards.
                    foundDevice = true;
                }
            }

            return foundDevice;
        }

        /// <summary>
        /// One-argument overload used by the catch blocks in Execute; it uses the loader title and
        /// an error icon.
        /// </summary>
        private void DisplayErrorMessage(string errorMessage)
        {
            MessageService.Show(errorMessage, Resources.Title_Loader, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        }

        /// <summary>
        /// <see cref="Microsoft.Practices.CompositeUI.Commands.ICommandHandler.Execute"/>
        /// </summary>
        public override void Execute(object sender, object args)
        {
            // Anything other than ActionEventArgs<string> is replaced by fresh empty arguments
            // with a null file name, so Execute will prompt for the file.
            ActionEventArgs<string> eventArgs = args as ActionEventArgs<string>;
            if (eventArgs != null)
            {
                fileName = eventArgs.Data;    
            }
            else
            {
                fileName = null;
                eventArgs = new ActionEventArgs<string>(String.Empty);
            }

            // Execute writes Cancel into these same arguments, which is why an
            // ActionEventArgs<string> is passed down in both branches above.
            bool result = ExecuteWithBusyStatus(eventArgs);

            if (eventArgs.Cancel)
            {
                return;
            }

            if (!result)
            {
                // A project may already exist from CreateProject when a later step failed. IsDirty
                // and IsNew are cleared before closing it, so the close does not treat it as a new
                // or modified project.
                if (ProjectService.ActiveProject != null)
                {
                    ProjectService.IsDirty = false;
                    ProjectService.IsNew = false;
                    ActionCatalog.Execute("SoMove:\\Common\\CloseProjectAction", WorkItem, null, null);
                }
                // ActionState lets a caller that supplied its own arguments read the outcome back.
                eventArgs.ActionState = ActionState.Failed;
            }
            else
            {
                eventArgs.ActionState = ActionState.Success;
            }

            fileName = string.Empty;
        }

        /// <summary>
        /// Subscriber of the Project open or created event
        /// </summary>
        /// <param name="sender">source of this method call</param>
        /// <param name="args">event args</param>
        [EventSubscription("ProjectActive")]
        public void ProjectOpenCreated(object sender, ProjectEventArgs args)
        {
            bool supported = false;

            // The export command stays disabled when there is no project service or no active
            // node.
            if (ProjectService != null)
            {
                if (ProjectService.ActiveNode != null)
                {
                    supported = PS3DBService.SupportsLoader(((IDeviceBase)ProjectService.ActiveNode).DeviceTypeInformation.DTMProgID);

                    supported = supported || PS3DBService.SupportsLoaderEx(((IDeviceBase)ProjectService.ActiveNode).DeviceTypeInformation.DTMProgID);
                }                
            }
            // Import is always enabled; export is enabled only when SupportsLoader or
            // SupportsLoaderEx accepts the active device's DTM ProgID.
            WorkItem.Commands["SoMove::File::Loader::ImportLoaderFile"].Status = CommandStatus.Enabled;
            WorkItem.Commands["SoMove::File::Loader::ExportLoaderFile"].Status = (supported == true)? CommandStatus.Enabled : CommandStatus.Disabled;
        }
    }
}
