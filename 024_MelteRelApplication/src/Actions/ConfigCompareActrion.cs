/*
 * Compares the active device's configuration with a configuration stored in another project file
 * chosen by the user. Execute(sender, args) asks for the file, unlocks the active project when its
 * own file was picked, and starts a progress run. Execute(args) opens the chosen project, runs
 * CompareProject on a worker thread and waits for it while pumping UI messages. CompareProject
 * imports the matching device DTM from that project into the active project as a temporary item
 * and asks the active device DTM to compare against it through IDtmDiagnosis. The worker thread
 * and the waiting UI thread share isFinished and the outcome flags, and the temporary DTM and the
 * opened project are released before the run ends.
 */
namespace MelteRel.Application.Actions
{
    using System;
    using System.Diagnostics;
    using System.Threading;
    using System.Windows.Forms;
    using Jigfdt.Fdt100;
    using Microsoft.Practices.CompositeUI;
    using Microsoft.Practices.CompositeUI.EventBroker;
    using OEMFDTContainer.Runtime;
    using MelteRel.Application.Properties;
    using MelteRel.ApplicationBase.Common;
    using MelteRel.ApplicationBase.Common.Actions;
    using MelteRel.ApplicationBase.Interface;
    using MelteRel.ApplicationBase.Interface.Services;
    using MelteRel.ApplicationBase.Interface.Actions;
    using MelteRel.ApplicationBase.Interface.Exceptions;
    using MelteRel.ApplicationBase.Interface.ProjectManagement;
    using MelteRel.Infrastructure.Interface;
    using ResourcesUI = MelteRel.Application.Properties.Resources;
    using System.IO;
    using MelteRel.Interface.Services;

    /// <summary>
    /// Action to compare configuration with selected project and active project.
    /// </summary>
    [ActionProvider("SoMove:\\Common\\ConfigCompareAction")]
    public class ConfigCompareActrion : ProgressActionBase
    {
        /// <summary>
        /// Path picked by the user; Execute(args) does nothing while it is empty.
        /// </summary>
        private string filetoCompare = string.Empty;
        /// <summary>
        /// Set when the active project was unlocked because the user picked its own file; the
        /// finally block of Execute(args) locks it again and clears this flag.
        /// </summary>
        private bool isLocked;
        /// <summary>
        /// Temporary copy of the compared device DTM, imported into the active project and removed
        /// again in CompareProject's finally block.
        /// </summary>
        private IDTMListItem tempItem;
        /// <summary>
        /// Written by the worker thread when CompareProject ends and polled by the waiting loop in
        /// Execute(args).
        /// </summary>
        private bool isFinished;
        /// <summary>
        /// Set when the compare succeeds; CompareProject has then already shown its own message.
        /// </summary>
        private bool isCompareProjectsIdentical;
        /// <summary>
        /// Set inside the loop for each non-communication DTM whose device type name differs from
        /// the active node's, and each such DTM also shows a mismatch message.
        /// </summary>
        private bool isCompareProjectsDTMMismatch;
        /// <summary>
        /// CompareProject sets this to true first and clears it only when its try block runs to the
        /// end, so a swallowed exception keeps it set and suppresses the completion message.
        /// </summary>
        private bool isCompareFailed;

        /// <summary>
        /// Used to unlock the active project before the compare and lock it again afterwards.
        /// </summary>
        [ServiceDependency(Required = true, Type = typeof(IProjectStorageService))]
        public IProjectStorageService StorageService
        {
            get;
            set;
        }

        /// <summary>
        /// Override the method Execute
        /// </summary>
        /// <param name="args">An object containing the event data</param>
        public override bool Execute(object args)
        {
            // Never changes, so the method returns true on every path except the cancelled
            // compatibility check, including after a caught exception.
            var bRetVal = true;

            try
            {
                if (!string.IsNullOrEmpty(filetoCompare))
                {
                    // CompareMode marks the compare as running and is set back to NONE when it
                    // completes or is cancelled.
                    this.SetPropertyValue( "CompareMode" , "PROJECT_COMPARE" );
                    this.SetPropertyValue( "ProjectCompareName" , Path.GetFileNameWithoutExtension(this.filetoCompare));

                    var actionEventArgs = new ActionEventArgs<string>(this.filetoCompare);
                    // The chosen file is first passed to another action; cancelling there ends the
                    // compare before the project is opened.
                    this.ActionCatalog.Execute("SoMove:\\Common\\FileProtectionCompatibilityAction", this.WorkItem, null, actionEventArgs);

                    if (actionEventArgs.Cancel || actionEventArgs.ActionState == ActionState.Cancelled)
                    {
                        this.SetPropertyValue("CompareMode", "NONE");
                        // The finally block still runs on this return, so a project unlocked
                        // earlier is locked again.
                        return false;
                    }

                    // A null project skips the worker thread, but the steps after this block still
                    // run.
                    IFrameProject frameProject = this.ProjectService.OpenProjectInternal(this.filetoCompare);

                    if (frameProject != null)
                    {
                        this.isFinished = false;
                        // The compare runs on a separate thread so the UI thread can keep
                        // processing messages while it waits.
                        Thread thread = new Thread(this.CompareProject);
                        var stopWatch = new System.Diagnostics.Stopwatch();
                        stopWatch.Start();

                        thread.Start(frameProject);
                        // Polls every 100 ms and pumps pending window messages with DoEvents; the
                        // loop ends only when CompareProject sets isFinished.
                        while (!this.isFinished)
                        {
                            Thread.Sleep(100);
                            System.Windows.Forms.Application.DoEvents();
                        }

                        stopWatch.Stop();

                        if (frameProject != null)
                        {
                            // The opened project is released only after the worker thread has
                            // finished with it.
                            frameProject.DisposeRequest(true);
                        }
                    }

                    this.CloseProgress();

                    // The generic completion message is shown only when the compare did not fail
                    // and neither the identical result nor a mismatch has already shown its own message.
                    if (!this.isCompareFailed && !this.isCompareProjectsIdentical && !this.isCompareProjectsDTMMismatch)
                    {
                        this.MessageService.Show(Resources.Message_Compare_Config_Completed, Resources.Title_Compare_Config_Completed);
                    }
                    this.SetPropertyValue("CompareMode", "NONE");

                }
            }
            catch (Exception ex)
            {
                // Exceptions are traced and not rethrown.
                Trace.WriteLine("Configuration Compare Failed --" + ex.Message);
            }
            finally
            {
                if (this.isLocked)
                {
                    // Re-locks the project that Execute(sender, args) unlocked.
                    this.StorageService.LockProject(this.ProjectService.Project.ProjectInternal.ProjectName);
                    this.isLocked = false;
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Override the method Execute
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="args">An object containing the event data</param>
        public override void Execute(object sender, object args)
        {
            // A second call while a compare is running returns at once.
            if (this.isExecuting)
            {
                return;
            }

            try
            {
                this.isExecuting = true;

                // The result is kept in the field for Execute(args); a null or empty result ends
                // without comparing.
                this.filetoCompare = Utility.RequestUserForFile(this.ShellService.GetShellHandle(), Resources.DT_Setting_OpenProjectFilter, Resources.Title_ConfigCompare);

                if (string.IsNullOrEmpty(this.filetoCompare))
                {
                    return;
                }

                // Case-insensitive match: picking the active project's own file, even in different
                // letter case, unlocks it and flags it for re-locking.
                if (string.Compare(this.filetoCompare, this.ProjectService.ActiveProject.ProjectInternal.ProjectName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    this.StorageService.UnLockProject(this.ProjectService.ActiveProject.ProjectInternal.ProjectName);
                    this.isLocked = true;
                }

                this.ExecuteWithProgress(null, "Configuration Compare in progress", Resources.Title_ConfigCompare_Progress, true);
            }
            finally
            {
                this.isExecuting = false;
                // Both values are reset on every exit, including the early return when no file was
                // chosen.
                this.ProjectService.IsDirty = false;
            }
        }

        /// <summary>
        /// Method to compare the project.
        /// </summary>
        /// <param name="obj"> active project object</param>
        private void CompareProject(object obj)
        {
            // Stays null unless a DTM in the compared project has the active node's device type
            // name; with several such DTMs the last one exported is used.
            DTMImportExportData exportData = null;
            var compareProject = obj as IFrameProject;
            this.isCompareProjectsIdentical = false;
            this.isCompareProjectsDTMMismatch = false;
            this.isCompareFailed = true;
            this.tempItem = null;
            try
            {
                if (compareProject != null)
                {
                    foreach (IDTMListItem compareItem in compareProject.DTMs)
                    {
                        // Communication DTMs are skipped; only device DTMs are matched against the
                        // active node by name.
                        if (compareItem.DTMDeviceTypeInfo.DTMType != OEMFDTContainer.Runtime.DTMType.Communication)
                        {
                           if (!String.Equals(compareItem.DTMDeviceTypeInfo.Name, this.ProjectService.ActiveNode.DeviceTypeInformation.Name))
                               {
                                   this.isCompareProjectsDTMMismatch = true;
                                   this.MessageService.Show(Resources.Message_Compare_Config_DTM_Mismatch, Resources.Title_ConfigCompare_Progress);
                               }
                            else
                               {
                                 // Exported from the compared project so that a copy can be
                                 // imported into the active project below.
                                 exportData = compareProject.DTMs.ExportDTM(compareItem.DTMID);  
                               }

                        }
                    }
                }

                if (exportData != null)
                {
                    // The copy joins the active project's DTM list, which is why the finally block
                    // removes it again.
                    this.tempItem = this.ProjectService.ActiveProject.ProjectInternal.DTMs.ImportDTM(exportData);
                }

                if (this.tempItem != null)
                {
                    using(IDTMProxy proxy = this.ProjectService.ActiveNode.DTMListItem.OpenDTM())
                    {
                        // A DTM without IDtmDiagnosis is not compared, and the run ends without
                        // the identical message.
                        IDtmDiagnosis dtmDiagnosis = proxy.FDTDTM as IDtmDiagnosis;

                        if (dtmDiagnosis != null)
                        {
                            // Compare runs only if InitCompare accepts the temporary DTM's id, so
                            // bret ends true only when both calls return true.
                            bool bret = dtmDiagnosis.InitCompare(this.tempItem.DTMID);
                            if (bret)
                            {
                                bret = dtmDiagnosis.Compare();
                            }

                            // The compare is released whether or not InitCompare or Compare
                            // succeeded.
                            dtmDiagnosis.ReleaseCompare();

                            // When either call returns false no message is shown here, so
                            // Execute(args) falls back to the generic completion message.
                            if (bret)
                            {
                                this.isCompareProjectsIdentical = true;
                                // The progress display is closed from the worker thread before the
                                // identical message is shown.
                                this.CloseProgress();
                                this.MessageService.Show(Resources.Message_ConfigCompare_Identical, Resources.Title_ConfigCompare);
                            }                           
                        }
                    }
                }

                this.isCompareFailed = false;
            }
            catch (Exception) 
            {            
            }
            finally
            {
                // The temporary DTM is removed and disposed whether or not the compare succeeded.
                try
                {
                    if (this.tempItem != null)
                    {
                        // Removes and disposes the temporary DTM; a failure during this cleanup is
                        // only traced.
                        this.ProjectService.Project.ProjectInternal.DTMs.RemoveDTM(this.tempItem.DTMID, true);
                        this.ProjectService.Project.ProjectInternal.DTMs.DisposeDTM(this.tempItem.DTMID, true);
                        this.tempItem = null;
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Configuration Compare cleanup failed --" + ex.Message);
                }

                // Set last in the finally block, so the polling loop in Execute(args) ends even
                // when the compare threw.
                this.isFinished = true;
            }
        }
    }
}
