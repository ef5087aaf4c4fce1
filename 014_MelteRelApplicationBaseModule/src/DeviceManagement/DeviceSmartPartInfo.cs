/*
 * Declares an empty class with only a parameterless constructor; it holds no state and has no
 * behavior, so creating one does nothing beyond allocating the object.
 */
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.UIElements;

using MelteRel.ApplicationBase.Module.Views;
using MelteRel.ApplicationBase.Module.Services;

using MelteRel.Infrastructure.Interface;
using MelteRel.ApplicationBase.Interface;
using System.Windows.Forms;
using OEMFDTContainer.Runtime.Callbacks;

using OFDTContainer = OEMFDTContainer.Runtime.Callbacks;




namespace MelteRel.ApplicationBase.Module.DeviceManagement
{
    public class DeviceSmartPartInfo
    {
        public DeviceSmartPartInfo()
        { 
        }
    }
}
