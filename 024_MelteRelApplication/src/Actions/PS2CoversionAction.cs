/*
 * Turns a PS2 file into a new project. The event-handler Execute stores the file path, locks the
 * file and shows a warning dialog. It then loads a decoder, calls ExecuteWithProgress and records
 * the outcome on the incoming ActionEventArgs. Execute(object) reads the same ps2FileName and
 * decoderHelper fields, so the handler must set both first. That method decodes the file into a
 * DTM prog ID and project XML, finds the catalog device type with that prog ID, and imports the
 * XML as a DTM into a new temporary project. It then links the DTM under the default connection
 * point and fires ProjectActive.
 */
using System.IO;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Utility;
using Microsoft.Practices.CompositeUI.EventBroker;
using MelteRel.Application.Helpers;
using MelteRel.Application.Services;
using MelteRel.Infrastructure.Interface;
using MelteRel.Application.Views;
using MelteRel.ApplicationBase.Common.Actions;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Common.Helpers;
using System;
using System.Text.RegularExpressions;
using OEMFDTContainer.Runtime.Exceptions;
using System.Text;
using OEMFDTContainer.Runtime;
using DTMCatalogData = OEMFDTContainer.Runtime.DTMCatalogData;
using System.Xml;
using MelteRel.ApplicationBase.Common;
using MelteRel.Application.Properties;

namespace MelteRel.Application.Actions
{
    [ActionProvider(@"SoMove:\Common\PS2ConversionAction")]
    public class PS2CoversionAction : ProgressActionBase
    {
        /// <summary>
        /// Set from the handler's string argument or to null, read by Execute(object), and reset to
        /// empty only after a run that was not cancelled.
        /// </summary>
        string ps2FileName = string.Empty;
        /// <summary>
        /// Built and loaded in the handler; Execute(object) uses it without a null check, so it
        /// must not run before LoadDecoder has succeeded.
        /// </summary>
        DecoderHelper decoderHelper;

        #region Service Dependencies


        [ServiceDependency(Required=true,Type = typeof(MelteRel.ApplicationBase.Interface.Services.IProjectStorageService))]
        public IProjectStorageService StorageService { get; set; }

        [ServiceDependency]
        public IPS3DBService PS3DBService { get; set; }

        #endregion

        #region Public Methods

        public override bool Execute(object args2)
        {
            // File.Exists gives false for a null or missing path, so a handler call without string
            // args ends here.
            if (!File.Exists(ps2FileName))
            {
                return false;
            }

            // Cleared again on every later exit of this method.
            SetPropertyValue("ImportExportFormat", "PS2Import");

            string dTMProgID;
            string pS3ProjectXml;
            string errorMessage;

            string extension = Path.GetExtension(this.ps2FileName);
            this.ActionCatalog.Execute("SoMoveLite:\\CloseStartPageAction", this.WorkItem);
            bool returnResult = false;
            try 
            {
                // The handler's lock is lifted only for the decoder read and put back in finally,
                // even if GetDeviceInfo throws.
                this.StorageService.UnLockProject(ps2FileName);
                returnResult = decoderHelper.GetDeviceInfo(ps2FileName, extension, out dTMProgID, out pS3ProjectXml,out errorMessage);
            }              
            finally
            {
                this.StorageService.LockProject(ps2FileName);
            }
			
            // A decoder message is shown even on success; on failure the user gets this dialog and
            // then the generic one.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                DisplayErrorMessage(errorMessage);
            }

            if (!returnResult)
            {
                DisplayErrorMessage(Resources.PS2Conversion_ImpossibletoRetrieve);
                CloseSplashProgress();
                SetPropertyValue("ImportExportFormat", string.Empty);
                return returnResult;
            }

            string projectTempPath = FileHelper.CheckAndGetProjectTempPath();
                  
             

            try
            {
      		
                // Linear search: the first device type whose DTM ProgID equals the decoded one,
                // compared case-sensitively, is used.
                DTMCatalogData.DeviceTypeInfo[] deviceTypes = this.CatalogService.GetDeviceTypes(OEMFDTContainer.Runtime.DTMType.Device);
                DTMCatalogData.DeviceTypeInfo matchingDevice = null;
                foreach (DTMCatalogData.DeviceTypeInfo dt in deviceTypes)
                {
                    if (dt.DTM.ProgID == dTMProgID)
                    {
                        matchingDevice = dt;
                        break;
                    }
                }
                // This return is inside the try, so the finally block still clears
                // ImportExportFormat.
                if (matchingDevice == null)
                {
                    CloseSplashProgress();
                    StringBuilder message = new StringBuilder();
                    message.AppendFormat(Resources.PS2Conversion_NoCompatibleDTM, dTMProgID);
                    message.AppendLine();
                    message.AppendFormat(Resources.PS2Conversion_NoCompatibleDTM_1, dTMProgID);
                    DisplayErrorMessage(message.ToString());
                    return false;
                }

                DTMDeviceTypeInfo dTMDeviceTypeForStorage = new DTMDeviceTypeInfo(matchingDevice);
                // No resolver: a document type that outlasts the strip below reads no outside file.
                XmlDocument pS3XmlDoc = new XmlDocument { XmlResolver = null };
                if (!string.IsNullOrWhiteSpace(pS3ProjectXml))
                {
                    // Singleline lets the lazy match run across line breaks up to the first '>'.
                    // Empty or whitespace-only XML leaves the document empty, so OuterXml is "".
                    pS3XmlDoc.LoadXml(Regex.Replace(pS3ProjectXml, "<!DOCTYPE.+?>", string.Empty, RegexOptions.Singleline));
                }

                // Example: XML "<Project/>" becomes "<ImportArg
                // formatId=\"PS2Import\"><Project/></ImportArg>", then UTF-8 bytes for an
                // XML-format import.
                string argsXML = "<ImportArg formatId=\"PS2Import\">" + pS3XmlDoc.OuterXml + "</ImportArg>";
                byte[] arrayFromFile = System.Text.Encoding.UTF8.GetBytes(argsXML);
                DTMImportExportData toImport = new DTMImportExportData(dTMDeviceTypeForStorage, string.Empty, string.Empty, arrayFromFile, DTMImportExportData.DTMExportFormatEnum.XML);

                // A null Project afterwards is the only sign of failure checked here.
                this.ProjectService.CreateProject(projectTempPath);
                Cursor.Current = Cursors.WaitCursor;
                if (this.ProjectService.Project == null)
                {
                    this.DisplayErrorMessage(Resources.Message_ErrorCreatingProject);
                    SetPropertyValue("ImportExportFormat", string.Empty);
                    CloseSplashProgress();
                    return false;
                }

                IDTMListItem dTMItem = this.ProjectService.Project.ProjectInternal.DTMs.ImportDTM(toImport);
                // ActiveNode set here is read back for the topology link and AssignContext, so
                // these steps must stay in this order.
                this.ProjectService.ActiveNode = this.ProjectService.Project.AddLogicalDevice(dTMItem);

                // The proxy only supplies the first comm channel ID. It is disposed once the link
                // is added, and an empty channel list throws into the catches below.
                using (IDTMProxy proxy = this.ProjectService.DefaultConnectionPoint.DTMListItem.OpenDTM())
                {
                    this.ProjectService.ActiveProject.ProjectInternal.Topology.AddDTM(this.ProjectService.ActiveNode.DTMListItem.DTMID, this.ProjectService.DefaultConnectionPoint.DTMListItem.DTMID, proxy.CommChannels[0].ChannelID, true);
                }
                this.ProjectService.AssignContext(this.ProjectService.ActiveNode);
                this.ActionCatalog.Execute("DisplayDefaultFunctionAction", this.WorkItem);
                this.WorkItem.EventTopics["ProjectActive"].Fire(this, null, this.WorkItem, PublicationScope.Global);

            }
            catch (DTMException)
            {
                // Both catches behave the same: any failure in the try is shown with the generic
                // message and the method returns false.
                CloseSplashProgress();
                DisplayErrorMessage(Resources.PS2Conversion_ImpossibletoRetrieve);
                returnResult = false;
            }
            catch (Exception)
            {
                CloseSplashProgress();
                DisplayErrorMessage(Resources.PS2Conversion_ImpossibletoRetrieve);
                returnResult = false;
            }
            finally
            {
                SetPropertyValue("ImportExportFormat", string.Empty);
            }

            // Reached after success or after a catch, which already closed the splash, so it may
            // close twice.
            CloseSplashProgress();   
            return returnResult;
        }

        private void DisplayErrorMessage(string errorMessage)
        {
            // Calls from a non-UI thread are marshalled to the shell; Invoke blocks until the
            // dialog is dismissed.
            if (this.ShellService.GetShellHandle().InvokeRequired)
            {
                this.ShellService.GetShellHandle().Invoke((MethodInvoker)delegate
                {
                    this.MessageService.Show(errorMessage, Resources.Title_PS2Conversion, MessageBoxButtons.OK, MessageBoxIcon.Error);
                });
            }
            else
            {
                this.MessageService.Show(errorMessage, Resources.Title_PS2Conversion, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion


        #region Action
        public override void Execute(object sender, object args)
        {
            // Non-string args give a null file name and a placeholder args object, so the later
            // Cancel and ActionState accesses still work but reach no caller.
            ActionEventArgs<string> actionEventArgs = args as ActionEventArgs<String>;
            if (actionEventArgs != null)
            {
                this.ps2FileName = actionEventArgs.Data;
            }
            else
            {
                ps2FileName = null;
                actionEventArgs = new MelteRel.ApplicationBase.Interface.Actions.ActionEventArgs<string>(string.Empty);
            }

            StorageService.LockProject(ps2FileName);

            var warning = new PS2ConversionWarning();
            // Cancelling here releases the lock and returns before any decoder or progress work.
            if (warning.ShowDialog(this.ShellService.GetShellHandle()) == DialogResult.Cancel)
            {
                actionEventArgs = new ActionEventArgs<string>(string.Empty);
                StorageService.UnLockProject(ps2FileName);
                return;
            }
            decoderHelper = new DecoderHelper();
            // If no decoder can be loaded, the file is unlocked and nothing is converted.
            bool loadDecoderSuccessful = decoderHelper.LoadDecoder();
            if (!loadDecoderSuccessful)
            {
                DisplayErrorMessage(Resources.PS2_Coversion_Decoder_Not_Available);
                StorageService.UnLockProject(ps2FileName);
                return;
            }

            // Cancel is read from the same args object, so a cancel flagged during the run skips
            // result handling and leaves ps2FileName set.
            bool successfulExeuction = this.ExecuteWithProgress(args);
            if (actionEventArgs.Cancel)
            {
                StorageService.UnLockProject(ps2FileName);
                return;
            }

            if (!successfulExeuction)
            {
                // A partly built project has its dirty and new flags cleared before
                // CloseProjectAction is run on it.
                if (this.ProjectService.ActiveProject != null)
                {
                    this.ProjectService.IsDirty = false;
                    this.ProjectService.IsNew = false;

                    this.ActionCatalog.Execute("SoMove:\\Common\\CloseProjectAction", this.WorkItem, null, null);
                }
                actionEventArgs.ActionState = ActionState.Failed;
            }
            else
            {
                actionEventArgs.ActionState = ActionState.Success;
            }
            // Releases the lock taken at the start and clears the path for the next run.
            StorageService.UnLockProject(ps2FileName);
            this.ps2FileName = string.Empty;
        }
        #endregion
    }
}
