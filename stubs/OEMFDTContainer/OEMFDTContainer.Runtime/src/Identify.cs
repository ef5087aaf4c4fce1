// Stands in for the user interface of a device DTM's "Identify information" function (part of the DTM's ActiveX user
// interface in the real container): the identification read from the device and whether the catalogue knows it.
using System.Linq;
using OEMFDTContainer.Runtime.Callbacks;

namespace OEMFDTContainer.Runtime
{
    public partial class DTMProxy
    {
        /// <summary>
        /// Shows the device's identification in a window or dialog the program's environment opens; the function finishes
        /// (successful when the catalogue holds the device's type exactly) when it is closed. False without a user interface.
        /// </summary>
        private bool ShowIdentification(string functionID, bool modal, bool known)
        {
            var gui = item.Project.Environment == null ? null : item.Project.Environment.EnvironmentGui;
            if (gui == null) return false;
            var callback = new IdentificationCallback(item, functionID, known);
            string title = gui.GetWindowCaption(item.DTMID, item.Tag + " - Identify information", false);
            IEnvironmentWindow window = modal ? gui.OpenDialog(item.DTMID, title, false, true, callback) : gui.OpenWindow(item.DTMID, title, false, true, callback);
            var host = window as IEnvironmentWindowEx;
            if (host == null) return false;
            callback.Window = window;
            item.OpenUserInterfaces.Add(callback);
            lock (openGuis) openGuis.Add(item.DTMID);
            host.AddControl(new DtmTableControl(new[] { "Identification", "Value" }, item.Device.Identification.Select(i => new[] { i.Name, i.Value })
                .Concat(new[] { new[] { "Catalogue", known ? "Exact match: " + item.DTMDeviceTypeInfo.Name : "No exact match" } })));
            if (modal)
            {
                ((IEnvironmentDialog)window).ShowModal();
                callback.CloseRequest(false);
            }
            return true;
        }

        private class IdentificationCallback : IEnvironmentWindowCallback
        {
            private readonly DTMListItem item;
            private readonly string functionID;
            private readonly bool known;
            private bool closed;
            public IdentificationCallback(DTMListItem item, string functionID, bool known) { this.item = item; this.functionID = functionID; this.known = known; }
            public IEnvironmentWindow Window { get; set; }

            public void CloseRequest(bool forced)
            {
                if (closed) return;
                closed = true;
                item.OpenUserInterfaces.Remove(this);
                lock (openGuis) openGuis.Remove(item.DTMID);
                Window.CloseWindow();
                item.RaiseFunctionFinished(functionID, known);
            }
        }
    }
}
