/*
 * Turns UI operations on for a configuration view while this object lives: the constructor enables
 * UIOperationEnabled and Dispose disables it.
 */
using System;
using MelteRel.Modbus.Views;

namespace MelteRel.Modbus.src.Views.IPV6
{
    public class IPV6ScanUIQueryResolver : IDisposable
    {
        private IConfigurationView_WPF currentView;

        public IPV6ScanUIQueryResolver(IConfigurationView_WPF view_WPF)
        {
            currentView = view_WPF;
            currentView.UIOperationEnabled = true;
        }
        public void Dispose()
        {
            currentView.UIOperationEnabled = false;
        }
    }
}
