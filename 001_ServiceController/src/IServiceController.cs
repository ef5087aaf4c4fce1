namespace ServiceController
{
    /// <summary>
    /// Callers must call IsServiceAvailable first; until then StartService and IsServiceRunning
    /// return false.
    /// </summary>
    public interface IServiceController
    {
        /// <summary>
        /// service start
        /// </summary>
        /// <param name="timeout">timeout</param>
        bool StartService(int timeout);

        /// <summary>
        /// returns the availablity of service
        /// </summary>
        bool IsServiceAvailable();

        /// <summary>
        /// to check whether service is running are not?
        /// </summary>
        bool IsServiceRunning();

        /// <summary>
        /// dispose down all the resource
        /// </summary>
        void Dispose();
    }
}
