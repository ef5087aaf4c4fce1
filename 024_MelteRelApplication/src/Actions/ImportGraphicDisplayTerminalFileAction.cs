/*
 * Imports a graphic display terminal file as a new project that holds a single device.
 * Execute(sender, args) stores the file path from the action arguments in the fileName field, runs
 * the import through ExecuteWithBusyStatus, and then either records success or closes the partly
 * built project and records failure. Execute(object) does the import itself in this order: obtain
 * a path, close the current project, decode the device type from the file, check support, find the
 * catalog entry, wrap the file in an XML import argument, create a temporary project, import and
 * wire the device, and fire ProjectActive. ProjectOpenCreated reacts to ProjectActive by setting
 * the loader import and export command states.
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
    /// Action class to import Graphic Display Terminal file, surrounded by a progress bar.
    /// </summary>
    [ActionProviderAttribute("SoMoveLite:\\ImportGraphicDisplayTerminalFileAction")]
    public class ImportGraphicDisplayTerminalFileAction : ProgressActionBase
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
            // If the argument is missing or of another type, an empty one is made so the Cancel
            // flag below always has an object to write to; its empty Data then leads to the file
            // prompt.
            ActionEventArgs<string> e = args2 as ActionEventArgs<string> ?? new ActionEventArgs<String>(string.Empty);
            // Replaces whatever path the field held, so the path in the arguments is the one that
            // counts here.
            this.fileName = e.Data;
            if (string.IsNullOrEmpty(this.fileName))
            {
                // The dialog uses the terminal file filter; closing it without a choice gives an
                // empty name, which the check below treats as a user cancel.
                this.fileName = ApplicationBase.Common.Utility.RequestUserForFile(this.ShellService.GetShellHandle(), Resources.DT_Setting_GraphicalDisplayTerminalExtensionFilter);
                // The wait cursor and the repaint come after the dialog closes, so the area it
                // covered is redrawn before the long import starts.
                Cursor.Current = Cursors.WaitCursor;
                this.ShellService.RefreshMainClientArea();
                if (string.IsNullOrEmpty(this.fileName))
                {
                    // This is a cancel, not a failure: the caller returns on Cancel without
                    // closing a project or marking the action as failed.
                    e.Cancel = true;
                    return false;
                }
            }

            //Close active project before the import
            CancelEventArgs args = new CancelEventArgs(false);
            // The current project is closed through the action catalog before anything new is
            // built. The CancelEventArgs lets that action stop the import, and a stop is passed on
            // as a user cancel.
            this.ActionCatalog.Execute("SoMove:\\Common\\CloseProjectAction", this.WorkItem, null, args);

            if (args.Cancel)
            {
                e.Cancel = true;
                return false;
            }

            string hardwareCatalogType;
            string logicalCatalogType;
            string dependentDevice;
            DecoderHelper decoderHelper = new DecoderHelper();
            // The decoder has to load before the file can be read; if it does not, the import ends
            // with an error rather than a cancel.
            if (!decoderHelper.LoadDecoder())
            {
                this.DisplayErrorMessage(Resources.Message_Import_GDT_Decoder_Not_Available, Resources.Title_Import_GDT);
                return false;
            }

            // The hardware catalog type read from the file drives every later lookup and support
            // check.
            if (!decoderHelper.GetDeviceInfo(this.fileName,".cfg", out hardwareCatalogType, out logicalCatalogType, out dependentDevice))
            {
                this.DisplayErrorMessage(Resources.Message_Import_GDT_Failed,Resources.Title_Import_GDT);
                return false;
            }

            // Two support checks run in order, loader first and then FDT; if either fails, the
            // message names the decoded hardware type.
            if (!this.PS3DBService.SupportsLoaderEx(hardwareCatalogType))
            {
                this.DisplayErrorMessage(string.Format(Resources.Message_Import_GDT_Not_Supported, hardwareCatalogType), 
                    Resources.Title_Import_GDT);
                return false;
            }
            DeviceTypeInfo[] deviceTypeInfos = this.CatalogService.GetDeviceTypes(DTMType.Device);
            string deviceName;
            if (!this.PS3DBService.SupportsFdtSoMove(hardwareCatalogType))
            {
                string errorMessage = string.Format(Resources.Message_LoaderFileNotSupported2, hardwareCatalogType);
                this.DisplayErrorMessage(errorMessage, Resources.Title_Import_GDT);
                return false;
            }

            // The decoded hardware type is used directly as the DTM ProgID to look up in the
            // catalog.
            deviceName = hardwareCatalogType;

            // The temporary project path is fetched outside the try, so an exception thrown here
            // is not handled by the catch blocks below.
            string workDir = FileHelper.CheckAndGetProjectTempPath();
            try
            {
                this.SetPropertyValue("ImportExportFormat", "GraphicalTerminal");
                DeviceTypeInfo info = null;
                // Linear search where the first catalog entry whose ProgID equals the name wins;
                // the == operator on strings is ordinal and case-sensitive.
                foreach (DeviceTypeInfo currentInfo in deviceTypeInfos)
                {
                    if (currentInfo.DTM.ProgID == deviceName)
                    {
                        info = currentInfo;
                        break;
                    }
                }

                // When no catalog entry matches, the same not-supported message is shown as for a
                // failed FDT check.
                if (info == null)
                {
                    string errorMessage = string.Format(Resources.Message_LoaderFileNotSupported2, deviceName);
                    this.DisplayErrorMessage(errorMessage, Resources.Title_Import_GDT);
                    return false;
                }

                DTMDeviceTypeInfo deviceTypeInfo = new DTMDeviceTypeInfo(info);

                // The whole file is read into memory and Base64-encoded so that binary content can
                // sit as XML text; for example, 3 bytes become 4 characters and 10 bytes become
                // 16.
                string fileContent = Convert.ToBase64String(File.ReadAllBytes(this.fileName));
                StringBuilder builder = new StringBuilder();
                // The writer targets a StringBuilder, so it produces a string; UTF-8 bytes are
                // made only at the GetBytes call below. The result looks like <ImportArg
                // formatId="GraphicalTerminal"><Data>…</Data></ImportArg> with no declaration.
                XmlWriterSettings settings = new XmlWriterSettings() { Encoding = Encoding.UTF8, Indent = true, OmitXmlDeclaration = true };
                using (XmlWriter writer = XmlWriter.Create(builder, settings))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("ImportArg");
                    writer.WriteAttributeString("formatId", "GraphicalTerminal");
                    writer.WriteElementString("Data", fileContent);
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    // The writer has to be closed before builder.ToString() is read, so that all
                    // of its buffered output is in the builder.
                    writer.Close();
                }

                byte[] input = Encoding.UTF8.GetBytes(builder.ToString());

                // The XML bytes are packed for the selected device type with the SERIALIZATION
                // format and both string arguments empty.
                DTMImportExportData savedData = new DTMImportExportData(deviceTypeInfo, string.Empty, string.Empty, input, DTMImportExportData.DTMExportFormatEnum.SERIALIZATION);
                this.ProjectService.CreateProject(workDir);

                Cursor.Current = Cursors.WaitCursor;

                // CreateProject can leave Project null, and everything below depends on it.
                if (this.ProjectService.Project == null)
                {
                    this.DisplayErrorMessage(Resources.Message_ErrorCreatingProject, Resources.Title_Import_GDT);
                    return false;
                }

                // The DTM is imported from the package and added as a logical device. The returned
                // node becomes ActiveNode, which the topology and context steps below read.
                IDTMListItem importedDtm = this.ProjectService.Project.ProjectInternal.DTMs.ImportDTM(savedData);
                this.ProjectService.ActiveNode = this.ProjectService.Project.AddLogicalDevice(importedDtm);

                // The default connection point's DTM is opened only long enough to read its
                // channels and is disposed at the end of the block; the new device is attached
                // under its first communication channel.
                using (IDTMProxy deviceProxy = this.ProjectService.DefaultConnectionPoint.DTMListItem.OpenDTM())
                {
                    this.ProjectService.ActiveProject.ProjectInternal.Topology.AddDTM(this.ProjectService.ActiveNode.DTMListItem.DTMID, this.ProjectService.DefaultConnectionPoint.DTMListItem.DTMID, deviceProxy.CommChannels[0].ChannelID, true);
                }

                // The context is assigned and the default function shown before ProjectActive
                // fires, so that subscribers such as ProjectOpenCreated see the new ActiveNode.
                this.ProjectService.AssignContext(this.ProjectService.ActiveNode);
                this.ActionCatalog.Execute("DisplayDefaultFunctionAction", this.WorkItem);                
                this.WorkItem.EventTopics["ProjectActive"].Fire(this, null, this.WorkItem, PublicationScope.Global);
            }
            catch (DTMException ex)
            {
                // DTM errors get their own message; both handlers return false, so the caller
                // closes any project created part-way.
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
        /// Displays error message
        /// </summary>
        /// <param name="errorMessage">error message to be displayed</param>
        private void DisplayErrorMessage(string errorMessage)
        {
            // The single-argument form always uses the graphic display terminal title.
            this.MessageService.Show(errorMessage, Resources.Title_Import_GDT, MessageBoxButtons.OK, MessageBoxIcon.Error);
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

            // The import result is a bool. The Cancel flag on the same arguments tells a user
            // cancel apart from a failure.
            bool actionState = this.ExecuteWithBusyStatus(eventArgs);
            // On a user cancel, nothing is closed, no ActionState is set and the field is left as
            // it was.
            if (eventArgs.Cancel)
            {
                return;
            }

            if (!actionState)
            {
                // A failure after CreateProject can leave a partial project open. Its dirty and
                // new flags are cleared first, so the close action sees it as neither modified nor
                // new.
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
            // Export stays disabled unless an active node exists and its device supports one of
            // the two loader kinds.
            bool enableExport = false;


            if ((this.ProjectService != null) && (this.ProjectService.ActiveNode != null))
            {
                // Either loader check is enough to enable export, and the ProgID comes from the
                // active node's device type information.
                enableExport = this.PS3DBService.SupportsLoader(this.ProjectService.ActiveNode.DeviceTypeInformation.DTMProgID) || this.PS3DBService.SupportsLoaderEx(this.ProjectService.ActiveNode.DeviceTypeInformation.DTMProgID);
            }

            // Import is always enabled once any project becomes active.
            this.WorkItem.Commands["SoMove::File::Loader::ImportLoaderFile"].Status = Microsoft.Practices.CompositeUI.Commands.CommandStatus.Enabled;
            this.WorkItem.Commands["SoMove::File::Loader::ExportLoaderFile"].Status = enableExport ? Microsoft.Practices.CompositeUI.Commands.CommandStatus.Enabled : Microsoft.Practices.CompositeUI.Commands.CommandStatus.Disabled;
         }

        #endregion
    }
}
