using System.ServiceProcess;

namespace IPV6HelperHost
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] 
			{ 
				new IPV6HelperHost() 
			};
            // Blocks until the service stops, and only works when launched by the service control
            // manager.
            ServiceBase.Run(ServicesToRun);       
        }
    }
}
