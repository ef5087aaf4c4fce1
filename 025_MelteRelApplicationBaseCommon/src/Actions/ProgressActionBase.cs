/*
 * Lets derived actions run their Execute work while a modal progress or splash window is shown.
 * The ExecuteWithProgress overloads store the args in the timer's Tag, start a 1 ms Windows Forms
 * timer and show the window with ShowDialog. The first tick fires inside the dialog's message
 * loop, stops the timer and calls Run. Run executes Execute, keeps its result in
 * lastExecutionStatus and closes the progress viewer, which ends ShowDialog. Calls made off the
 * shell's UI thread are marshalled onto it with Invoke. While the viewer is alive, the progress
 * setters and IsCancellable update it, and a user cancel in the viewer is copied to
 * IsUserCancelled.
 */
namespace MelteRel.ApplicationBase.Common.Actions
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using MelteRel.ApplicationBase.Common.Controls;
    using MelteRel.ApplicationBase.Interface;
    using MelteRel.ApplicationBase.Interface.Actions;
    using MelteRel.Infrastructure.Interface.Services;
    using MelteRel.ApplicationBase.Interface.Commands;
    using MelteRel.Infrastructure.Interface;
    using Microsoft.Practices.CompositeUI;
    using MelteRel.ApplicationBase.Interface.Services;

    /// <summary>
    /// Abstract class responsible for handling progress messages
    /// </summary>
    public abstract class ProgressActionBase : ActionBase
    {
        /// <summary>
        /// The live progress window. It is null outside the ExecuteWithProgress calls, except that
        /// the timerDisabled overload leaves it assigned.
        /// </summary>
        private ProgressViewer viewer;
        private PS2CoversionSplash splashviewer;
        private bool animateProgress;
        /// <summary>
        /// Ticks on the UI thread; its Tag carries the args for the deferred Execute call.
        /// </summary>
        private readonly System.Windows.Forms.Timer tm = new System.Windows.Forms.Timer();

        #region Constructor

        protected ProgressActionBase(string taskID)
            : this(taskID, null)
        {
            
        }

        protected ProgressActionBase()
            : this(null, null)
        {

        }

        protected ProgressActionBase(string actionId, ICommand command)
            : base(actionId, command)
        {
            // A 1 ms interval makes the work start almost as soon as the modal window begins
            // pumping messages.
            tm.Interval = 1;
            tm.Tick += tm_Tick;
        }

        #endregion

        #region Private Methods

        void viewer_UserCancel(object sender, CancelEventArgs e)
        {
            // Copies the viewer's cancel request so Execute implementations can check
            // IsUserCancelled.
            IsUserCancelled = e.Cancel;
        }

        #endregion

        #region Protected Methods

        protected void CloseProgress()
        {
            if (viewer == null)
            {
                return;
            }
            else if (viewer.InvokeRequired)
            {
                viewer.Invoke(new MethodInvoker(CloseProgress));
                return;
            }

            if (viewer.Visible)
            {
                viewer.Opacity = 0;
                viewer.Close();
            }
        }

        protected void CloseSplashProgress()
        {
            if (splashviewer == null)
            {
                return;
            }
            else if (splashviewer.InvokeRequired)
            {
                splashviewer.Invoke(new MethodInvoker(CloseSplashProgress));
                return;
            }

            if (splashviewer.Visible)
            {
                splashviewer.Opacity = 0;
                splashviewer.Close();
            }
        }

        protected virtual void ExecuteWithProgress(object args, string status, string title)
        {
            ExecuteWithProgress(args, status, title, true);
            
        }


        protected virtual void ExecuteWithProgress(object args, string status, string title, bool animated)
        {
            Cursor currentCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                tm.Tag = args;
                viewer = new ProgressViewer(this);
                viewer.UserCancel += viewer_UserCancel;
                viewer.Status = status;
                viewer.Title = title;
                viewer.Animated = animateProgress = animated;

                // Invoke runs the delegate on the shell's thread and waits, so the caller still
                // blocks until the dialog closes.
                if (ShellService.GetShellHandle().InvokeRequired == true)
                {
                    ShellService.GetShellHandle().Invoke((MethodInvoker)delegate { tm.Start(); viewer.ShowDialog(ShellService.GetShellHandle()); });
                }
                else
                {
                    tm.Start();
                    viewer.ShowDialog(ShellService.GetShellHandle());
                }

            }
            finally
            {
                // Disposing and nulling the viewer turns the ProgressStatus, ProgressValue and
                // ProgressTitle setters into no-ops afterwards.
                if (viewer != null)
                    viewer.Dispose();

                viewer = null;
                Cursor.Current = currentCursor;
            }
        }

        /// <summary>
        /// Splash variant. It returns lastExecutionStatus, which Run sets from Execute during the
        /// dialog's message loop; if the tick never ran, the previous value is returned.
        /// </summary>
        protected virtual bool ExecuteWithProgress(object args)
        {
            Cursor currentCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                tm.Tag = args;
                splashviewer = new PS2CoversionSplash();

                if (ShellService.GetShellHandle().InvokeRequired == true)
                {
                    ShellService.GetShellHandle().Invoke((MethodInvoker)delegate { tm.Start(); splashviewer.ShowDialog(ShellService.GetShellHandle()); });
                }
                else
                {
                    tm.Start();
                    splashviewer.ShowDialog(ShellService.GetShellHandle());
                }

                return this.lastExecutionStatus;
            }
            finally
            {
                if (splashviewer != null)
                    splashviewer.Dispose();

                splashviewer = null;
                Cursor.Current = currentCursor;
            }
        }

        protected virtual void ExecuteWithProgress(object args, string status, string title, bool animated, bool timerDisabled)
        {
            Cursor currentCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                // With timerDisabled, the timer is neither given args nor started, so this call
                // does not run Execute. The caller drives the work and must close the viewer, for
                // example with CloseProgress, for ShowDialog to return.
                if(!timerDisabled)
                {
                    tm.Tag = args;
                }
                
                viewer = new ProgressViewer(this);
                viewer.UserCancel += viewer_UserCancel;
                viewer.Status = status;
                viewer.Title = title;
                viewer.Animated = animateProgress = animated;

                if (ShellService.GetShellHandle().InvokeRequired == true)
                {
                    ShellService.GetShellHandle().Invoke((MethodInvoker)delegate { if (!timerDisabled) tm.Start(); viewer.ShowDialog(ShellService.GetShellHandle()); });
                }
                else
                {
                    if (!timerDisabled) tm.Start();
                    viewer.ShowDialog(ShellService.GetShellHandle());
                }
            }
            finally
            {
                // Unlike the other overloads, the viewer is not disposed or nulled here, so the
                // five-argument overload can reuse it later.
                Cursor.Current = currentCursor;
            }
        }


        protected virtual void ExecuteWithProgress(object args, string status,bool animated, bool timerDisabled, bool isNew)
        {
            Cursor currentCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                if (!timerDisabled)
                {
                    tm.Tag = args;
                    tm.Start();
                }
                // The viewer must already exist, as left by the timerDisabled overload; when it is
                // null this line throws NullReferenceException.
                viewer.Status = status;
                viewer.Animated = animateProgress = animated;
          
            }
            finally
            {
                Cursor.Current = currentCursor;
            }
        }

        /// <summary>
        /// Runs Execute directly on the calling thread with only a wait cursor and no progress
        /// window. The cursor is restored even if Execute throws.
        /// </summary>
        protected virtual bool ExecuteWithBusyStatus(object args)
        {
            Cursor currentCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                return Execute(args);
            }
            finally
            {
                Cursor.Current = currentCursor;
            }
        }

        protected virtual DialogResult DisplayMessage(string message, string title, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // The progress viewer is closed first, which also ends its modal ShowDialog, before
            // the message box appears.
            CloseProgress();
            return MessageService.Show(message, title, buttons, icon);
        }

        public override DialogResult DisplayErrorMessage(string message, string title)
        {
            CloseProgress();
            return MessageService.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        private void Run(object args)
        {
            try
            {
                // The finally block closes the viewer even when Execute throws, so the modal
                // dialog is not left open; the exception then leaves the timer Tick handler.
                lastExecutionStatus = Execute(args);
            }
            finally
            {
                CloseProgress();
            }
        }

        #endregion

        #region Event Handler

        private void tm_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer fire once per start; otherwise the 1 ms timer would
            // tick again whenever Execute pumps messages.
            tm.Stop();
            Run(tm.Tag);
        }

        [ServiceDependency(Required = true, Type = typeof(MelteRel.ApplicationBase.Interface.Services.IShellUIService))]
        public MelteRel.ApplicationBase.Interface.Services.IShellUIService ShellService
        {
            get;
            set;
        }

        #endregion

        #region Protected Properties

        protected string ProgressStatus
        {
            set
            {
                // The value is ignored when no live viewer exists, and assigned only when it
                // differs from the current one.
                if ((viewer == null) || viewer.IsDisposed)
                {
                    return;
                }

                if (!viewer.Status.Equals(value))
                {
                    viewer.Status = value;
                }
            }
        }

        protected int ProgressValue
        {
            set
            {
                if ((viewer == null) || viewer.IsDisposed)
                {
                    return;
                }

                if (!viewer.Progress.Equals(value))
                {
                    viewer.Progress = value;
                }
            }
        }

        protected string ProgressTitle
        {
            set
            {
                if ((viewer == null) || viewer.IsDisposed)
                {
                    return;
                }

                if (!viewer.Title.Equals(value))
                {
                    viewer.Title = value;
                }
            }
        }

        /// <summary>
        /// Only stores the flag; it does not change a viewer that is already showing.
        /// </summary>
        protected bool AnimateProgress
        {
            get { return animateProgress; }
            set { animateProgress = value; }
        }


        #endregion

        #region Properties

        /// <summary>
        /// Indicates whether this Action can be cancelled, default value is false
        /// </summary>
        public override bool IsCancellable
        {
            get
            {
                return base.IsCancellable;
            }
            set
            {
                base.IsCancellable = value;

                // propagate the value to Progress Viewer
                if (viewer != null && !viewer.IsDisposed)
                {
                    viewer.Cancellable = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user has opted to cancel the action
        /// </summary>
        public bool IsUserCancelled { get; set; }

        #endregion
    }
}
