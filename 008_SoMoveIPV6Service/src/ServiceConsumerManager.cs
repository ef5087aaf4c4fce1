using System;
using System.Collections.Generic;
using System.Linq;

using System.ServiceModel;

namespace SoMoveIPV6Service
{
    /// <summary>
    /// Keeps one polling service per client process ID and raises NoMoveInstanceOnIPV6 when none
    /// are left.
    /// </summary>
    public class ServiceConsumerManager : IServiceConsumerManager 
    {
        private IDictionary<int, IPollingService> processBeingPolled = new Dictionary<int,IPollingService>();
        private IPollingService m_pollingService;
        public ProcessEventHandler OnProcessExited;

        /// <summary>
        /// Methods of interface for <see cref="IServiceConsumerManager"/>
        /// </summary>
        /// <param name="processId"></param>
        /// 
        public void PollForProcessState(int processId)
        {
            // A duplicate ID is ignored, so each process is polled by at most one thread.
            if( !this.processBeingPolled.ContainsKey(processId)) 
            {
                
                // Holds only the most recently created poller; the dictionary is what tracks all
                // of them.
                m_pollingService = new ProcessPollingService(processId);
                //remove process has exited handler, avoid double event on multiple attaches.
                ((ProcessPollingService)m_pollingService).OnProcessHasExited -= new ProcessEventHandler(ServiceConsumerManager_OnProcessHasExited);
                ((ProcessPollingService)m_pollingService).OnProcessHasExited += new ProcessEventHandler(ServiceConsumerManager_OnProcessHasExited);
                if (m_pollingService.Start() == true)
                {
                             
                 // Added only after Start succeeds, so a poller that failed to start is never
                 // counted as a live consumer.
                 this.processBeingPolled.Add(processId, m_pollingService);

                }

            }
        }

        void ServiceConsumerManager_OnProcessHasExited(object sender, ProcessEventArgs e)
        {
            if (this.OnProcessExited != null)
            {
                OnProcessExited(sender, e);
            }
            // Checks first because Remove on a KeyValuePair needs the exact pair, and a second
            // exit notice may find it gone.
            if (this.processBeingPolled.Any(itm => itm.Key == e.ProcessId))
            {
                this.processBeingPolled.Remove(this.processBeingPolled.First(itm => itm.Key == e.ProcessId));
            }
            //if no process is attached to the service any more, notify
            if (this.processBeingPolled.Count == 0)
            {
                // The sender is the poller of the last process to leave, and the event arguments
                // are null.
                if (this.NoMoveInstanceOnIPV6 != null)
                {
                    this.NoMoveInstanceOnIPV6(sender, null);
                }
            }
        }

        public bool IsProcessAlive(int processId)
        {
            var res = true;
            try
            {
                // First throws when the ID is not polled, and the catch turns that into false.
                res = this.processBeingPolled.First(a => a.Key == processId).Value.IsProcessAlive;
            }
            catch { res = false; }
            return res;
        }

        /// <summary>
        /// Stoping the process that is being monitored based on <param name="processId"></param>
        ///  <remarks>There is no Unset, this method is called when process send a stop for discovery </remarks>
        /// </summary>
        /// <param name="processId"></param>
        public void StopPollingForProcessState(int processId)
        {
            // An unknown ID is ignored; Stop raises the exit event, which also removes the entry
            // from the dictionary.
            if (this.processBeingPolled.ContainsKey(processId))
            {
                var processInfo = this.processBeingPolled.First(a => a.Key == processId).Value;
                if( processInfo != null)
                    processInfo.Stop();
            }
        }

        public event EventHandler NoMoveInstanceOnIPV6;
    }
    
}
