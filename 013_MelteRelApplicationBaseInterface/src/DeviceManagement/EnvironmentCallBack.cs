using OEMFDTContainer.Runtime.Callbacks;

namespace MelteRel.ApplicationBase.Interface.DeviceManagement
{
    public class EnvironmentCallBack : IEnvironment
    {
        private readonly IDBAdapter storageAdapter;
        private IEnvironmentGui environmentGui;
        private IEnvironmentGui defaultEnvironmentGui;

        public EnvironmentCallBack(IDBAdapter storageAdapter, IEnvironmentGui environmentGui)
        {
            this.storageAdapter = storageAdapter;
            this.environmentGui = environmentGui;
        }

        /// <summary>
        /// The GUI callback stays null until one of the setters supplies it.
        /// </summary>
        public EnvironmentCallBack(IDBAdapter storageAdapter) :this(storageAdapter, null)
        {
        }

        #region IEnvironment Members

        public IDBAdapter Database
        {
            get { return storageAdapter; }
        }

        public IEnvironmentGui EnvironmentGui
        {
            get { return environmentGui; }
        }

        /// <summary>
        /// These optional environment services are not provided, and always return null.
        /// </summary>
        public IEnvironmentCommChannels EnvironmentCommChannels
        {
            get { return null; }
        }

        public IMultiUserEnvironment MultiUserEnvironment
        {
            get { return null; }
        }

        public IDTMCallbackInterceptor CallbackInterceptor
        {
            get { return null; }
        }
        // Sets the IEnvironmentGui callback to be used, when it is known in advance
        // which IEnvironmentGui will be used prior to creation of the DTMListFactory and DTM
        public void SetEnviromentGUICallback(IEnvironmentGui callback)
        {
            environmentGui = callback;
        }

        /// <summary>
        /// Sets both the default and the current callback. RevertToDefaultCallback returns to this
        /// value.
        /// </summary>
        public void SetDefaultEnviromentCallBack(IEnvironmentGui callback)
        {
            defaultEnvironmentGui = callback;
            environmentGui = defaultEnvironmentGui;
        }

        /// <summary>
        /// used if the device has been opened with initializeGUI, the GUI will stop using the current IEnvironmentGUI object
        /// and fall back to the default.
        /// </summary>
        public void RevertToDefaultCallback()
        {
            // If SetDefaultEnviromentCallBack was never called, the GUI callback becomes null.
            environmentGui = defaultEnvironmentGui;
        }
        #endregion
    }
}
