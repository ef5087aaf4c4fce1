/*
 * Shows a small progress window whose background worker only idles until it is cancelled. Progress
 * comes from outside through Update, which stores the message and reports the percentage so
 * ProgressChanged updates the bar and label on the UI thread. Cancel stops the worker, and its
 * completion handler closes the form. A close request from the system menu or taskbar is
 * cancelled, while Close calls from code still go through.
 */
namespace MelteRel.ApplicationBase.Common.Views
{
	using System;
	using System.ComponentModel;
	using System.Security.Permissions;
	using System.Windows.Forms;    

    public class CatalogUpdater : Form
    {
        #region Fields

        private string message = string.Empty;
	    private bool _closeClick;
	    private readonly BackgroundWorker worker = new BackgroundWorker();
	    private IContainer components;
	    private Label lblStatus;
	    private ProgressBar progressBar;

	    #endregion

        #region Constructors

        public CatalogUpdater()
        {
			InitializeComponent();

			worker.WorkerReportsProgress = true;
			worker.WorkerSupportsCancellation = true;

			worker.DoWork += new DoWorkEventHandler(DoWork);
			worker.ProgressChanged += new ProgressChangedEventHandler(ProgressChanged);
			worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkCompleted);

			FormClosing += new FormClosingEventHandler(CatalogUpdater_FormClosing);
        }

        #endregion

        #region Protected Methods

	    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
	    protected override void WndProc(ref Message m)
	    {
		    const int WM_SYSCOMMAND = 0x112;
		    const int SC_CLOSE = 0xF060;

		    if (m.Msg == WM_SYSCOMMAND
		        && (int) m.WParam == SC_CLOSE)
		    {
				// This flag is being used to prevent form from closing when 
				// user clicks on the close via X on the task bar.
			    _closeClick = true;    
		    }
		    base.WndProc(ref m);
	    }

	    protected override void Dispose(bool disposing)
	    {
		    if (disposing && components != null)
		    {
			    components.Dispose();
		    }
		    base.Dispose(disposing);
	    }

	    #endregion

        #region Private Methods

	    private void CatalogUpdater_FormClosing(object sender, FormClosingEventArgs e)
	    {
		    // The flag is used up here: it is reset before cancelling, so a later Close from code
		    // is not blocked.
		    if (_closeClick)
		    {
			    _closeClick = false;
			    e.Cancel = true;
		    }
	    }

	    private void CatalogUpdater_Load(object sender, EventArgs e)
        {
			// Starts the idle worker as soon as the form loads.
			worker.RunWorkerAsync(100);
        }

        private void DoWork(object sender, DoWorkEventArgs e)
        {
			// Polls every 100 ms and ends only after CancelAsync, so the form stays open until
			// Cancel is called.
			while (!worker.CancellationPending)
			{
				System.Threading.Thread.Sleep(100);
			}

			e.Cancel = true;
        }

		private void ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// ProgressBar.Value throws if set outside Minimum..Maximum, so the progress values
			// passed to Update must fall within the bar's range.
			progressBar.Value = e.ProgressPercentage;
			if (!string.IsNullOrEmpty(message))
			{
				lblStatus.Text = message;
			}
		}

		private void WorkCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			this.Close();
		}

	    private void InitializeComponent()
	    {
		    ComponentResourceManager resources = new ComponentResourceManager(typeof(CatalogUpdater));
		    lblStatus = new Label();
		    progressBar = new ProgressBar();
		    this.SuspendLayout();

		    resources.ApplyResources(lblStatus, "lblStatus");
		    lblStatus.Name = "lblStatus";

		    resources.ApplyResources(progressBar, "progressBar");
		    progressBar.Name = "progressBar";

		    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
		    resources.ApplyResources(this, "$this");
		    this.ControlBox = false;
		    this.Controls.Add(progressBar);
		    this.Controls.Add(lblStatus);
		    this.DoubleBuffered = true;
		    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
		    this.MaximizeBox = false;
		    this.MinimizeBox = false;
		    this.Name = "CatalogUpdater";
		    this.ShowInTaskbar = false;
		    this.Load += new EventHandler(CatalogUpdater_Load);
		    this.ResumeLayout(false);
		    this.PerformLayout();
	    }

	    #endregion

        #region Public Methods

		public void Update(object sender, OEMFDTContainer.Runtime.ProgressEventArgs e)
		{
			// The message is stored before the progress is reported so the handler picks up the
			// new text; a null or empty message leaves the previous label text in place.
			message = e.Message;
			worker.ReportProgress(e.Progress);
		}

		public void Cancel()
		{
			worker.CancelAsync();
		}

        #endregion
    }
}
