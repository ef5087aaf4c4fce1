// This program's own infrastructure layer: tells the user about an error nothing handled.
using System;
using System.Windows.Forms;

namespace MelteRel.Infrastructure.Libraries
{
    /// <summary>
    /// On an exception that nothing handled (AppDomain.UnhandledException) raises OnShowErrorReport
    /// once for the process; exDlg_OnShowErrorReport is the handler that shows the error.
    /// </summary>
    public class UnhandledExceptionDlg
    {
        static bool reported;

        public delegate void ShowErrorReportHandler(object sender, UnhandledExceptionEventArgs args);

        public event ShowErrorReportHandler OnShowErrorReport;

        public UnhandledExceptionDlg()
        {
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            ShowErrorReportHandler handler = OnShowErrorReport;
            if (handler == null || reported) return;
            reported = true;
            handler(this, e);
        }

        public void exDlg_OnShowErrorReport(object sender, UnhandledExceptionEventArgs args)
        {
            Exception ex = args.ExceptionObject as Exception;
            string text = ex == null ? Convert.ToString(args.ExceptionObject) : ex.GetType().Name + ": " + ex.Message + Environment.NewLine + Environment.NewLine + ex.StackTrace;
            MessageBox.Show(text, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
