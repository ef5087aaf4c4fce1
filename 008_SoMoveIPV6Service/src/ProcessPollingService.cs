/*
 * Watches one client process by ID on its own thread and raises OnProcessHasExited when watching
 * ends. Start spawns a thread named after the process ID that, once a second, looks the process up
 * and counts it as dead if the lookup throws or reports that the process has exited; a dead
 * process triggers Stop. Stop clears the loop flag and sets the wait handle so the loop wakes at
 * once. It then fires the event and waits up to two seconds for the thread. ServiceConsumerManager
 * subscribes to the event to drop the process from its table and to signal when no process is
 * left.
 */
using System;
using System.Linq;

namespace SoMoveIPV6Service
{
    public delegate void ProcessEventHandler(object sender, ProcessEventArgs e);

    public class ProcessPollingService : IPollingService
    {
        #region Private Members
        /// <summary>
        /// Starts true so IsProcessAlive reports alive before the first lookup has run.
        /// </summary>
        private bool m_isProcessAlive = true;
        private bool m_keepPolling = true;
        private int m_processId;

        System.Threading.Thread m_poolThread;
        /// <summary>
        /// Set by Stop. The poll loop waits on it instead of sleeping, so a stop ends the
        /// one-second wait early.
        /// </summary>
        System.Threading.ManualResetEvent m_endPolling = new System.Threading.ManualResetEvent(false);
        #endregion

        #region Constructor
        public ProcessPollingService(int processId)
        {
            this.m_processId = processId;
        }
        #endregion

        /// <summary>
        /// Invoked from Stop on whichever thread calls it, including the poll thread itself when
        /// the watched process dies.
        /// </summary>
        public ProcessEventHandler OnProcessHasExited;

        public void Pause()
        {
            
        }

        public bool Start()
        {
           m_poolThread = new System.Threading.Thread(()=>{
               PollProcessState();

               });
            if(m_poolThread == null)
            {
                this.Stop();
                return false;
            }
           m_poolThread.Name =  "PollThread-" + m_processId.ToString();
           m_poolThread.Start();
            return true;

        }

        private void PollProcessState()
        {
            while (this.m_keepPolling)
            {
                m_isProcessAlive = true;
                try
                {
                    // GetProcessById throws ArgumentException when no process has this ID, which
                    // the catch below treats as the process having exited.
                    System.Diagnostics.Process clientProcess = System.Diagnostics.Process.GetProcessById(m_processId);
                    if (clientProcess == null || clientProcess.HasExited)
                    {
                        m_isProcessAlive = false;
                    }
                }
                catch (ArgumentException ex)
                {
                    m_isProcessAlive = false;
                    
                }
                catch (InvalidOperationException ex1)
                {
                    m_isProcessAlive = false;

                }
                catch (Exception ex2)
                {
                    m_isProcessAlive = false;
                }
                if (m_isProcessAlive == false)
                {
                    this.Stop();
                }

                // WaitOne returns false after 1000 ms and true only once Stop has set the event,
                // which ends the loop.
                if (this.m_endPolling.WaitOne(1000) == true)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Raises OnProcessHasExited on every call, so subscribers are notified when a caller stops
        /// the watch as well as when the process actually ends.
        /// </summary>
        public void Stop()
        {
            this.m_keepPolling = false;
            this.m_endPolling.Set();
            if (OnProcessHasExited != null)
            {
                OnProcessHasExited(this, new ProcessEventArgs(this.m_processId));
            }
            // Waits up to two seconds for the poll thread to finish before aborting it.
            this.m_poolThread.Join(2000);
            this.m_poolThread.Abort();
        }

        public bool IsProcessAlive
        { 
            get 
            { return m_isProcessAlive; } 
        }
    }
}
