using System;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceProcess;
using LogManager;
using SoMoveIPV6Service;

namespace IPV6HelperHost
{
    public class IPV6HelperHost : ServiceBase
    {
        ServiceHost serviceHost;
        IPV6Gateway ipv6Service;
        private IContainer components;
        private const string IPV6 = "IPV6HelperHost";
        private const string IPV6EVENTLOGNAME = "IPV6ServiceLog";
        public IPV6HelperHost()
        {
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            try
            {
                  ipv6Service = new IPV6Gateway();

                ipv6Service.Start(Process.GetCurrentProcess().Id);
                // Hosting the already started instance makes it a singleton, and WCF requires its
                // type to use InstanceContextMode.Single for this constructor.
                serviceHost = new ServiceHost(ipv6Service);
                // Open throws if it cannot finish within 25 seconds, and that failure lands in the
                // catch below.
                serviceHost.Open(TimeSpan.FromSeconds(25));
            }
            catch (Exception ex)
            {

                // The exception is logged and rethrown, so the service does not report as
                // started. Start failures use event ID 10001.
                EventLogManager.Write(IPV6, IPV6EVENTLOGNAME, ex.Message, EventLogEntryType.Error, 10001);
                throw;
            }
        }

        protected override void OnStop()
        {
            try
            {
                if (ipv6Service != null)
                {
                    ipv6Service.StopAll();           
                }
                serviceHost.Close(TimeSpan.FromSeconds(25));
            }
            catch (Exception ex)
            {
                // Stop failures use event ID 10002, kept apart from start failures.
                EventLogManager.Write(IPV6, IPV6EVENTLOGNAME, ex.Message, EventLogEntryType.Error, 10002);
            }            
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            this.ServiceName = "IPV6HelperHost";
        }

        #endregion
    }
}
