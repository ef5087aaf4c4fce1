namespace MelteRel.ApplicationBase.Interface.PropertyManagement
{
    /// <summary>
    /// Defines the behaviour of an execution provider
    /// </summary>
    public interface IExecutionProvider
    {
        /// <summary>
        /// Executes a service
        /// </summary>
        /// <param name="serviceID">ID of the service to be executed</param>
        /// <param name="arguments">Arguments that the service expects</param>
        void Execute(string serviceID, string arguments);
    }
}
