/*
 * Starts a WinForms shell application after setting up crash reporting, visual styles and optional
 * single-instance handling. The static constructor runs an authenticity initialization before
 * Main's body runs. Main builds a launcher that holds the command-line arguments and calls Start.
 * Startup failures reach Main's catch, which reports them, turns three known failure kinds into
 * messages (two of which also delete the saved shell work item state file) and rethrows anything
 * else. Start reads SINGLE_INSTANCE from appSettings to decide whether a later copy hands off to a
 * running copy, or whether ManageDormantProcess kills an older process or makes this copy exit.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using Microsoft.Practices.CompositeUI.WinForms;
using MelteRel.ApplicationBase.Common;
using MelteRel.Infrastructure.Libraries;
using MelteRel.Launcher.Properties;
using System.Security;
using MelteRel.ApplicationBase.Module;
using ZallanexElectric.Cet.Exceptions;
using System.Diagnostics;

using System.Threading;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using MelteRel.Infrastructure.Libraries.Helpers;
using System.Configuration;
using System.ComponentModel;
using System.Security.Permissions;
using Microsoft.Practices.CompositeUI.Services;

using SoMoveCyberSecurityVerifier;

namespace MelteRel.Launcher
{
    /// <summary>
    /// Entry point and startup sequence for the launcher, with only private construction through
    /// Main.
    /// </summary>
    public class ShellLauncher
    {
        #region Class Members
     	private readonly byte[]  authenticatorKey = 
                                                        { 0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,
                                                            0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,
                                                            0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00 
                                                        };

      	/// <summary>
      	/// Created once by the static constructor and kept in a static field for the life of the
      	/// process.
      	/// </summary>
      	private static VerifyAssemblyAuthenticity _verifyAssemblyAuthencity;


        /// <summary>
        /// The single launcher built by Main; it holds the arguments that Start reads.
        /// </summary>
        private static ShellLauncher shellLauncher;
        /// <summary>
        /// Set only while the shell application is running, and cleared to null once Run returns.
        /// </summary>
        private MelteRelLightApplication melteRelLightApplication;

        /// <summary>
        /// Raw command-line arguments; only the first is used, and only when it names an existing
        /// file that can be forwarded to a running instance.
        /// </summary>
        private string[] _args; 
        #endregion

        #region Constructors
        /// <summary>
        /// The runtime calls a static constructor before the static Main runs, so an exception
        /// thrown here escapes as a TypeInitializationException that Main's try block never sees.
        /// </summary>
        static ShellLauncher()
        {
	          _verifyAssemblyAuthencity = new VerifyAssemblyAuthenticity();
	          _verifyAssemblyAuthencity.InitializeAuthenticity();
        }
        #endregion        

        #region Private Constructors
        private ShellLauncher(string[] args)
        {
	         _args = args;
	    }
        #endregion		

        [STAThread]
        public static void Main(string[] args)
        {
            // Catches failures from the whole startup path, including ones thrown out of Start and
            // the shell's Run.
            try
            {
                UnhandledExceptionDlg exDlg;
                exDlg = new UnhandledExceptionDlg();
                exDlg.OnShowErrorReport += new UnhandledExceptionDlg.ShowErrorReportHandler(exDlg.exDlg_OnShowErrorReport);
              
                //Creating ShellLauncher Instance
                shellLauncher = new ShellLauncher(args);
                shellLauncher.Start();

            }
            catch (Exception ex)
            {
                // Wrapped on its own so that a failure while reporting cannot replace the original
                // exception, which the branches below still need.
                try
                {
                    CrashReport.UnhandledException(ex);
                }
                catch (Exception)
                { 
                }
                // Uses an exact type comparison plus a message substring, so subclasses of
                // ConfigurationErrorsException or other wording fall through to the later
                // branches.
                bool configurationError = (ex != null && ex.GetType() == typeof(ConfigurationErrorsException) &&
                    ex.Message.Contains("Configuration system failed to initialize"));

                if (configurationError)
                {
                    MessageBox.Show(Resources.DT_Exception_DotNETFrameworkNotInitialized, Resources.DT_Title_SoMoveStoppedWorking, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if ((ex != null) && (ex.InnerException != null) && (ex.InnerException.GetType() == typeof(StatePersistenceException)))
                {
                    // Only the inner exception's exact type is checked here; a
                    // StatePersistenceException thrown directly does not match this branch.
                    MessageBox.Show(Form.ActiveForm, Resources.DT_Message_ShellWorkItemState_Serialization_Failure, Resources.DT_Title_ShellWorkItemState_Serialization_Failure, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    CleanupShellWorkItemStateFile();
                }
                else if((ex != null) && (ex.GetType()== typeof(Win32Exception)))
                {
                    MessageBox.Show(Form.ActiveForm, Resources.DT_Message_ShellWorkItemState_Access_Failure, Resources.DT_Title_ShellWorkItemState_Access_Failure, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    CleanupShellWorkItemStateFile();
                }                
                else
                {
                    // Any exception not matched above propagates out of Main after it has been
                    // reported.
                    throw ex;
                }
            }
        }

        private static void CleanupShellWorkItemStateFile()
        {
            // Declared before the try block so that every catch block can put the path into its
            // message.
            string shellWorkItemStateFile = string.Empty;
            try
            {
                string basePath = Utility.ProgramDataDirectory;
                Assembly entryAssembly = Assembly.GetEntryAssembly();
                if (entryAssembly != null)
                {
                    // A null version skips the deletion through the check below, rather than
                    // building a path without a version folder.
                    string entryAssemblyVersion = entryAssembly.GetName().Version== null ? null :entryAssembly.GetName().Version.ToString();

                    if (!string.IsNullOrEmpty(basePath) && entryAssembly != null && !string.IsNullOrEmpty(entryAssemblyVersion))
                    {
                        shellWorkItemStateFile = Path.Combine(Path.Combine(basePath, entryAssemblyVersion), "ShellWorkItem.state");
                        // Demand throws SecurityException if write access to this path is not
                        // granted, which is caught below before any delete is tried.
                        FileIOPermission fileIoPermission = new FileIOPermission(PermissionState.None);
                        fileIoPermission.AddPathList(FileIOPermissionAccess.Write, shellWorkItemStateFile);
                        fileIoPermission.Demand();

                        // File.Delete does not throw when the file itself is absent, so running
                        // the cleanup twice is harmless.
                        File.Delete(shellWorkItemStateFile);
                    }
                }
            }
            catch (SecurityException)
            {
                MessageBox.Show(Form.ActiveForm, string.Format(Resources.DT_Message_FileAccessPermission_Denied, shellWorkItemStateFile), Resources.DT_Title_FileAccessPermission_Denied, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            catch (UnauthorizedAccessException)
            {
                MessageBox.Show(Form.ActiveForm, string.Format(Resources.DT_Message_FileAccessPermission_Denied, shellWorkItemStateFile), Resources.DT_Title_FileAccessPermission_Denied, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            catch (IOException)
            {
                // IOException covers a file held open by another process and is reported as a
                // file-in-use message.
                MessageBox.Show(Form.ActiveForm, string.Format(Resources.DT_Message_FileInUse, shellWorkItemStateFile), Resources.DT_Title_FileInUse, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            catch (Exception)
            { 
            //Do nothing since we do not want to crash the Application just because of an exception while cleaning the state file.
            }
        }

        /// <summary>
        /// SetUnhandledExceptionMode and SetCompatibleTextRenderingDefault must run before the
        /// first window is created, otherwise WinForms throws InvalidOperationException, so they
        /// come before the application instance is built.
        /// </summary>
        private void Start()
        {
            Control.CheckForIllegalCrossThreadCalls = false;

            //Unhandled Exception Handling
            System.Windows.Forms.Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            UnhandledExceptionDlg exDlg;
            exDlg = new UnhandledExceptionDlg();
            exDlg.OnShowErrorReport += new UnhandledExceptionDlg.ShowErrorReportHandler(exDlg.exDlg_OnShowErrorReport);
                //Event to catch general exceptions (such as exceptions raised in the UI thread)           
            System.Windows.Forms.Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(ClrApplication_ThreadException);

            //Catch General unhandled exceptions
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
         

            //Setup Visual Appearance
            SetupVisualAppearance();

            //Creating Application Instance
            SingleInstanceManager singleInstanceManager = null;
         
            bool isSingleInstance = false;
            // A missing or unparsable value leaves isSingleInstance false; TryParse accepts "true"
            // in any letter case.
            string mode = ConfigurationManager.AppSettings.Get("SINGLE_INSTANCE");
            Boolean.TryParse(mode, out isSingleInstance);

            try
            {
                if (isSingleInstance == true)
                {
                    singleInstanceManager = new SingleInstanceManager("LAUNCHERINSTANCE");

                    // In this branch another copy already owns the LAUNCHERINSTANCE manager.
                    if (!singleInstanceManager.IsFirstInstance)
                    {
                        // On success, this copy does only the hand-off and exits without starting
                        // a shell.
                        bool retval = singleInstanceManager.FocusFirstInstance();
                        if (retval == true)
                        {                                                    
                            // The argument is sent only if it names an existing file; other
                            // arguments are dropped.
                            if (_args.Length != 0 && File.Exists(_args[0]))
                            {
                                singleInstanceManager.SendInstanceMessage(_args[0]);                               
                            }                          
                            return;
                        }
                        else
                        {
                            //There is a dormant instance of the launcher. Kill it if it has been running for more than 20 seconds
                            if (ManageDormantProcess())
                                return;
                        }
                    }
                }
                else
                {
                    //Single Instance mode is set to false. Hence kill the Dormant process.
                    ManageDormantProcess();
                }
                // Reached by the first copy, after a dormant process was killed, or in
                // multi-instance mode; in that last case no manager is passed, so the field is
                // null.
                melteRelLightApplication = new MelteRelLightApplication();
                melteRelLightApplication.SingleInstanceManager = singleInstanceManager;
                melteRelLightApplication.Run();
                melteRelLightApplication = null;
            }
            finally
            {
                // This runs on the early returns too, so the manager is disposed when this copy
                // exits, and the first copy holds it until its shell has closed.
                if (singleInstanceManager != null)
                    singleInstanceManager.Dispose();
            }
        }

        /// <summary>
        /// Returns true when this copy should exit and false when startup should continue.
        /// </summary>
        private static bool ManageDormantProcess()
        {
            Process[] processes = Process.GetProcesses();

            // Matches processes by the current process name and skips the current process by Id.
            foreach (Process p in processes)
            {
                if (p.ProcessName.Equals(Process.GetCurrentProcess().ProcessName))
                {
                    if (!p.Id.Equals(Process.GetCurrentProcess().Id))
                    {

                        // For example, a process started 30 seconds ago that has no main window is
                        // killed, while one started 5 seconds ago makes this copy exit.
                        TimeSpan timeSpan = DateTime.Now - p.StartTime;
                        //if the process is running for more than 20 seconds, it must be dormant process
                        if ((timeSpan > new TimeSpan(0, 0, 20)) && p.MainWindowHandle == IntPtr.Zero)
                        {
                            //Kill dormant process
                            p.Kill();
                            // The loop stops after one kill, so at most one other process is ended
                            // per call, and the method then returns false.
                            break;
                        }
                        else //it could be slow launch of first instance, exit the second 
                        {
                            // The first other match that is young or already has a window decides
                            // the result, and the remaining processes are not checked.
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reports every UI-thread exception; the font case below is also turned into a new
        /// exception with a resource message.
        /// </summary>
        private static void ClrApplication_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
            // Matches only an exact TypeInitializationException whose message mentions
            // System.Windows.Media.FontFamily.
            bool fontDefaultExceptionContext = ((e.Exception != null) && (e.Exception.GetType() == typeof(TypeInitializationException)) && (e.Exception.Message.Contains("System.Windows.Media.FontFamily")));
            CrashReport.UnhandledException(e.Exception);
            if (fontDefaultExceptionContext)
            {
                // The inner exception of the type-initialization failure is kept as the inner
                // exception of the new one.
                throw new Exception(Resources.DT_Exception_FontNotInitialized, e.Exception.InnerException);
            }
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The 'as' cast yields null when a non-Exception object was thrown, and that null is
            // passed on to the crash report.
            Exception ex = e.ExceptionObject as Exception;
            CrashReport.UnhandledException(ex);
        }

      
        private static void SetupVisualAppearance()
        {
            Application.SetCompatibleTextRenderingDefault(false);
            Application.EnableVisualStyles();
            // The renderer takes its colors from the system so that tool strips follow the Windows
            // theme.
            ToolStripProfessionalRenderer renderer = new ToolStripProfessionalRenderer();
            renderer.ColorTable.UseSystemColors = true;
            ToolStripManager.Renderer = renderer;
        }
     
		#region PrivateBytes Array Comparer
        /// <summary>
        /// Compares two byte sequences element by element in lockstep; for example, {1,2} against
        /// {1,2,3} runs the loop to its end, then finds the extra 3 and returns false.
        /// </summary>
        private bool SequenceEqual(IEnumerable<byte> first, IEnumerable<byte> second, IEqualityComparer<byte> comparer)
        {
           // A null comparer falls back to the default byte equality.
           if (comparer == null)
           {
              comparer = EqualityComparer<byte>.Default;
           }

           // Two null sequences, or one null and one not, give false rather than an exception.
           if (first != null && second != null)
           {
              using (var enumerator1 = first.GetEnumerator())
              using (var enumerator2 = second.GetEnumerator())
              {
                 while (enumerator1.MoveNext())
                 {
                    // Fails as soon as the second sequence runs out first or a pair of elements
                    // differs.
                    if (!(enumerator2.MoveNext() && comparer.Equals(enumerator1.Current, enumerator2.Current)))
                    {
                       return false;
                    }
                 }
                 // After the first sequence ends, any element left in the second means the lengths
                 // differ.
                 if (enumerator2.MoveNext())
                 {
                    return false;
                 }
              }
              return true;
           }
           return false;
        }
        #endregion
    }
}
