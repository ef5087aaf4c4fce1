/*
 * Provides IDeviceMenuService as an empty class: it holds no state, declares no members of its
 * own, and its constructor does nothing.
 */
using System.Windows.Forms;

using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.UIElements;

using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.ApplicationBase.Interface.PropertyManagement;
using MelteRel.ApplicationBase.Interface.Exceptions;

namespace MelteRel.ApplicationBase.Module.Services
{
    public class DeviceMenuService : IDeviceMenuService
    {
        public DeviceMenuService()
        { }
    }
}
