/*
 * Takes a service name and a numeric command from the command line, asks a ServiceController for
 * that service whether it is available, and if so passes the command to StartService, turning the
 * outcome into a process exit code.
 */
using ServiceController;

namespace SoMoveIPV6ServiceExecutor
{
    internal class Program
    {
        private static int Main(string[] args)
        {
            string serviceName = string.Empty;
            int command = 0;
            var exitCode = ExitCode.Success;

            // Both the name and the command are required, and any arguments after the first two
            // are ignored.
            if (args != null && args.Length > 1)
            {
                if (!string.IsNullOrEmpty(args[0]) && !string.IsNullOrEmpty(args[1]))
                {
                    serviceName = args[0].ToString();
                    // If the second argument is not an integer, TryParse leaves command at 0, so
                    // "abc" is passed on as command 0.
                    int.TryParse(args[1].ToString(), out command);

                    using (var serviceController = new ServiceController.ServiceController(serviceName))
                    {
                        if (serviceController != null)
                        {
                            if (serviceController.IsServiceAvailable())
                            {
                                exitCode = serviceController.StartService(command) ? ExitCode.Success : ExitCode.Failed;
                            }
                            else
                            {
                                exitCode = ExitCode.Unavailable;
                            }

                        }
                        else
                        {
                            exitCode = ExitCode.Unavailable;
                        }
                    }
                }
                else
                {
                    exitCode = ExitCode.InvalidArguments;
                }
            }
            else
            {
                exitCode = ExitCode.InvalidArguments;
            }

            // The enum value becomes the process exit code, for example Unavailable returns 2.
            return (int)exitCode;
        }
    }

    public enum ExitCode
    {
        Success = 0,
        Failed = 1,
        Unavailable = 2,
        InvalidArguments = 3,
        Error = -1
    }
}
