/*
 * Acts as a pass-through DTM callback interceptor that keeps no state: the state machine
 * manipulator passed in is ignored, and each DTM is handed back the very container it was given.
 */
using MelteRel.ApplicationBase.Interface.DeviceManagement;
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime;
using Jigfdt.Fdt100;

namespace MelteRel.ApplicationBase.Module.DeviceManagement
{
    public class DeviceCallInterceptor : IDTMCallbackInterceptor
    {
        #region IDTMCallbackInterceptor Members

        public void SetStatemachine(IDTMStatemachineManipulator stateMachineManipulator)
        {
            
        }

        public IFdtContainer GetEnvironment(string dtmID, IFdtContainer container)
        {
            return container;
        }

        #endregion
    }
}
