/*
 * Imports a loader file as a new project that holds a single device. Execute(sender, args) fills
 * the fileName field from the action arguments, or clears it, and runs the import through
 * ExecuteWithBusyStatus; on failure it closes any partial project. Execute(object) prompts for a
 * file when the field is empty and closes the current project. It then validates the file to get
 * its hardware type, resolves that type to one DTM ProgID with ManageMultipleDtms (which may ask
 * the user to choose), loads the file as XML, imports it into a new temporary project and fires
 * ProjectActive. ProjectOpenCreated then sets the loader command states for the active device.
 */
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Common.Actions;
using MelteRel.ApplicationBase.Common.Helpers;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Application.Helpers;
using MelteRel.Application.Properties;
using MelteRel.Application.Views;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Commands;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Exceptions;
using MelteRel.Infrastructure.Interface;
using OEMFDTContainer.Runtime.DTMCatalogData;
using System.ComponentModel;

namespace MelteRel.Application.Actions
{
    /// <summary>
    /// Action class to import Loader File, surrounded by a progress bar.
    /// </summary>
    [ActionProviderAttribute("SoMoveLite:\\ImportLoaderFileAction")]
    public class ImportLoaderFileAction : ProgressActionBase
    {

        #region Fields

        /// <summary>
        /// File name.
        /// </summary>
        private string fileName;

        #endregion

        #region Action callback

        /// <summary>
        /// Sets PS3DB service
        /// </summary>
        [ServiceDependency]
        public IPS3DBService PS3DBService { get; set; }

        /// <summary>
        /// Execute action
        /// </summary>
        /// <param name="args2">arguments</param>
        /// <returns>true if successful</returns>
        /// <remarks>
        /// ActionCatalog will invoke this method for all actions defined by this action provider,
        /// depending on how ActionAttributes are set up as well as how many menu/toolbar items are referencing
        /// the actions defined by this action provider
        /// </remarks>
        public override bool Execute(object args2)
        {
            // The arguments are used only to report a cancel; a missing or mistyped argument is
            // replaced so that the flag can still be set.
            ActionEventArgs<string> e = args2 as ActionEventArgs<string> ?? new ActionEventArgs<String>(string.Empty);
            // The path comes from the field that Execute(sender, args) sets, and an empty field
            // leads to a prompt with the loader file filter.
            if (string.IsNullOrEmpty(this.fileName))
            {
                this.fileName = ApplicationBase.Common.Utility.RequestUserForFile(this.ShellService.GetShellHandle(), Resources.DT_Setting_LoaderExtensionFilter);
                // The wait cursor and repaint come after the dialog closes, so its area is redrawn
                // before the import.
                Cursor.Current = Cursors.WaitCursor;
                this.ShellService.RefreshMainClientArea();
                if (string.IsNullOrEmpty(this.fileName))
                {
                    // An empty choice counts as a user cancel, so the caller skips its failure
                    // handling.
                    e.Cancel = true;
                    return false;
                }
            }


            //Close active project before the import
            CancelEventArgs args = new CancelEventArgs(false);
            // The current project is closed before the import, and a Cancel set by the close
            // action stops the import as a user cancel.
            this.ActionCatalog.Execute("SoMove:\\Common\\CloseProjectAction", this.WorkItem, null, args);        

            if (args.Cancel)
            {
                e.Cancel = true;
                return false;
            }
            string hardwareCatalogType;
            bool result;
            string logicalCatalogType;
            // The validator reports through out parameters only; when result is false, the import
            // ends with the general import error.
            LoaderFileValidator.Validate(this.fileName, out hardwareCatalogType, out logicalCatalogType, out result);

            if (!result)
            {
                this.DisplayErrorMessage(Resources.Message_LoaderFileImportError, Resources.Title_Loader);
                return false;
            }

            DeviceTypeInfo[] deviceTypeInfos = this.CatalogService.GetDeviceTypes(DTMType.Device);
            string deviceName;
            // The hardware type may list several DTM ProgIDs separated by '|'. This narrows them
            // to one name, and any message or choice is handled inside, so a false result here
            // returns without another message.
            if (!this.ManageMultipleDtms(deviceTypeInfos, hardwareCatalogType, out deviceName))
            {
                return false;
            }

            // The FDT check runs on the resolved name. A single-name type reaches this check
            // unfiltered, while names from a list were already filtered for FDT support.
            if (!this.PS3DBService.SupportsFdtSoMove(deviceName))
            {
                string errorMessage = string.Format(Resources.Message_LoaderFileNotSupported2, deviceName);
                this.DisplayErrorMessage(errorMessage, Resources.Title_Loader);
                return false;
            }

            // Because this call is outside the try, an exception from it is not handled by the
            // catch blocks.
            string workDir = FileHelper.CheckAndGetProjectTempPath();
            try
            {
                this.SetPropertyValue("ImportExportFormat", "Loader");
                DeviceTypeInfo info = null;
                // The first catalog entry whose ProgID exactly equals the resolved name is used.
                foreach (DeviceTypeInfo currentInfo in deviceTypeInfos)
                {
                    if (currentInfo.DTM.ProgID == deviceName)
                    {
                        info = currentInfo;
                        break;
                    }
                }

                // When no entry matches, the import ends with the not-supported message.
                if (info == null)
                {
                    string errorMessage = string.Format(Resources.Message_LoaderFileNotSupported2, deviceName);
                    this.DisplayErrorMessage(errorMessage, Resources.Title_Loader);
                    return false;
                }

                DTMDeviceTypeInfo deviceTypeInfo = new DTMDeviceTypeInfo(info);
                XmlDocument doc = new XmlDocument();
                // With the resolver set to null, no external DTD or entity referenced by the file
                // is fetched during loading.
                doc.XmlResolver = null;
                try
                {
                    // A file that is not well-formed XML ends the import here with the general
                    // import error.
                    doc.Load(this.fileName);
                }
                catch (Exception ex)
                {
                    this.DisplayErrorMessage(Resources.Message_LoaderFileImportError, Resources.Title_Loader);
                    return false;
                }

                // The loaded document is serialized again and its text encoded as UTF-8, so the
                // bytes passed on follow the document's OuterXml rather than the raw file.
                byte[] input = Encoding.UTF8.GetBytes(doc.OuterXml);

                // The XML bytes are packed for the matched device type in the SERIALIZATION
                // format.
                DTMImportExportData savedData = new DTMImportExportData(deviceTypeInfo, string.Empty, string.Empty, input, DTMImportExportData.DTMExportFormatEnum.SERIALIZATION);
                this.ProjectService.CreateProject(workDir);

                Cursor.Current = Cursors.WaitCursor;

                // CreateProject can leave Project null, and everything after this point needs it.
                if (this.ProjectService.Project == null)
                {
                    this.DisplayErrorMessage(Resources.Message_ErrorCreatingProject, Resources.Title_Loader);
                    return false;
                }

                // The DTM is imported and added as a logical device, and the new node becomes
                // ActiveNode for the steps below.
                IDTMListItem importedDtm = this.ProjectService.Project.ProjectInternal.DTMs.ImportDTM(savedData);
                this.ProjectService.ActiveNode = this.ProjectService.Project.AddLogicalDevice(importedDtm);

                // The connection point DTM is opened just to read its first channel ID and is then
                // disposed; the new device is attached under that channel.
                using (IDTMProxy deviceProxy = this.ProjectService.DefaultConnectionPoint.DTMListItem.OpenDTM())
                {
                    this.ProjectService.ActiveProject.ProjectInternal.Topology.AddDTM(this.ProjectService.ActiveNode.DTMListItem.DTMID, this.ProjectService.DefaultConnectionPoint.DTMListItem.DTMID, deviceProxy.CommChannels[0].ChannelID, true);
                }

                // The context is assigned and the default function shown before ProjectActive
                // fires, so subscribers see the new active node.
                this.ProjectService.AssignContext(this.ProjectService.ActiveNode);
                this.ActionCatalog.Execute("DisplayDefaultFunctionAction", this.WorkItem);
                this.WorkItem.EventTopics["ProjectActive"].Fire(this, null, this.WorkItem, PublicationScope.Global);
            }
            catch (DTMException ex)
            {
                // DTM errors and other errors get different messages; both return false, so the
                // caller closes the partial project.
                this.DisplayErrorMessage(Resources.Message_LoaderFileImportError2);
                return false;
            }
            catch (Exception ex2)
            {
                this.DisplayErrorMessage(Resources.Message_LoaderFileImportError);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Process Multiple DTMS
        /// </summary>
        /// <param name="deviceTypeInfos">List of DTMs</param>
        /// <param name="deviceName">Hardware Device Name</param>
        /// <param name="newDeviceName">New Harware Device Name</param>
        /// <returns>true if continue</returns>
        private bool ManageMultipleDtms(DeviceTypeInfo[] deviceTypeInfos, string deviceName, out string newDeviceName)
        {
            // The result stays false for an empty or null name, and no message is shown in that
            // case.
            bool result = false;
            // The input name is returned unchanged unless a list is narrowed below.
            newDeviceName = deviceName;
            if (!string.IsNullOrEmpty(deviceName))
            {
                // For example, "A|B|C" splits into three names, while "A" gives one name and takes
                // the else branch.
                string[] dtmNames = deviceName.Split(new char[] { '|' });
                if (dtmNames.Length > 1)
                {
                    //Filtering the DTMS
                    List<DeviceTypeInfo> foundDeviceTypes = new List<DeviceTypeInfo>();
                    foreach (string dtmName in dtmNames)
                    {
                        // Only names that pass the FDT check and have a catalog entry are kept;
                        // each name adds at most one entry because of the break.
                        if (this.PS3DBService.SupportsFdtSoMove(dtmName))
                        {
                            foreach (DeviceTypeInfo deviceTypeInfo in deviceTypeInfos)
                            {
                                if (deviceTypeInfo.DTM.ProgID == dtmName)
                                {
                                    foundDeviceTypes.Add(deviceTypeInfo);
                                    break;
                                }
                            }
                        }
                    }

                    // If exactly one name is left it is chosen without asking; for "A|B" where
                    // only B passes, the result is B.
                    if (foundDeviceTypes.Count == 1)
                    {
                        newDeviceName = foundDeviceTypes[0].DTM.ProgID;
                        result = true;
                    }
                    else if (foundDeviceTypes.Count == 0)
                    {
                        // When nothing is left, the message names the whole original list.
                        string errorMessage = string.Format(Resources.Message_LoaderFileNotSupported2, deviceName);
                        this.DisplayErrorMessage(errorMessage, Resources.Title_Loader);
                    }
                    else
                    {
                        //Request User
                        using (LoaderDtmSelection loaderDtmSelectionView = new LoaderDtmSelection(foundDeviceTypes))
                        {
                            // With two or more candidates the user picks one, and closing the
                            // dialog without OK leaves the result false, which ends the import.
                            if (loaderDtmSelectionView.ShowDialog(this.ShellService.GetShellHandle()) == DialogResult.OK)
                            {
                                newDeviceName = loaderDtmSelectionView.SelectedDtm.DTM.ProgID;
                                result = true;
                            }
                        }
                    }
                }
                else
                {
                    // A single name is accepted as it is, and its support is checked by the
                    // caller.
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Displays error message
        /// </summary>
        /// <param name="errorMessage">error message to be displayed</param>
        private void DisplayErrorMessage(string errorMessage)
        {
            // The single-argument form always uses the loader title.
            this.MessageService.Show(errorMessage, Resources.Title_Loader, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Execute action
        /// </summary>
        /// <param name="sender">associated sender</param>
        /// <param name="args">arguments</param>
        /// <remarks>
        /// ActionCatalog will invoke this method for all actions defined by this action provider,
        /// depending on how ActionAttributes are set up as well as how many menu/toolbar items are referencing
        /// the actions defined by this action provider
        /// </remarks>
        public override void Execute(object sender, object args)
        {
            // The typed argument's Data becomes the path, and any other argument clears the field
            // so that the import prompts.
            ActionEventArgs<string> eventArgs = args as ActionEventArgs<string>;
            if (eventArgs != null)
            {
                this.fileName = eventArgs.Data;
            }
            else
            {
                this.fileName = null;
                eventArgs = new ActionEventArgs<string>(string.Empty);
            }

            // The bool result reports success, and the Cancel flag on the same arguments marks a
            // user cancel.
            bool actionState = this.ExecuteWithBusyStatus(eventArgs);
            if (eventArgs.Cancel)
            {
                // A cancel returns without setting an ActionState or clearing the field.
                return;
            }

            if (!actionState)
            {
                // On failure, a project created part-way is closed with its dirty and new flags
                // cleared first, so the close action sees it as neither modified nor new.
                if (this.ProjectService.ActiveProject != null)
                {
                    this.ProjectService.IsDirty = false;
                    this.ProjectService.IsNew = false;
                    this.ActionCatalog.Execute("SoMove:\\Common\\CloseProjectAction", this.WorkItem, null, null);
                }

                eventArgs.ActionState = ActionState.Failed;
            }
            else
            {
                eventArgs.ActionState = ActionState.Success;
            }

            // The field is cleared so that the next call starts without a path.
            this.fileName = string.Empty;
        }

        #endregion

        #region Event Subscriptions

        /// <summary>
        /// Event subscription for project open event ProjectActive
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="args">project event arguments</param>
        [EventSubscription("ProjectActive")]
        public void ProjectOpenCreated(object sender, ProjectEventArgs args)
        {
            // Export stays disabled unless there is an active node whose device supports a loader.
            bool enableExport = false;


            if ((this.ProjectService != null) && (this.ProjectService.ActiveNode != null))
            {
                // Either the plain or the extended loader check is enough to enable export.
                enableExport = this.PS3DBService.SupportsLoader(this.ProjectService.ActiveNode.DeviceTypeInformation.DTMProgID) || this.PS3DBService.SupportsLoaderEx(this.ProjectService.ActiveNode.DeviceTypeInformation.DTMProgID);
            }

            // Import is enabled each time a project becomes active.
            this.WorkItem.Commands["SoMove::File::Loader::ImportLoaderFile"].Status = Microsoft.Practices.CompositeUI.Commands.CommandStatus.Enabled;
            this.WorkItem.Commands["SoMove::File::Loader::ExportLoaderFile"].Status = enableExport ? Microsoft.Practices.CompositeUI.Commands.CommandStatus.Enabled : Microsoft.Practices.CompositeUI.Commands.CommandStatus.Disabled;
         }

        #endregion
    }
}
