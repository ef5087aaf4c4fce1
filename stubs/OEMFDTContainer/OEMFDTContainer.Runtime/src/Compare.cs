// Stands in for a DTM's compare user interface (part of the DTM's ActiveX user interface in the real container): the
// parameters whose values differ between the DTM and the DTM it is compared with, in a plain WinForms grid.
using System.Collections.Generic;
using System.Linq;
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime.Xml;

namespace OEMFDTContainer.Runtime
{
    internal partial class DtmObject
    {
        /// <summary>Shows the differing parameters in a dialog the program's environment opens; returns when it is closed.</summary>
        private void ShowDifferences(List<DTMParameter> differing)
        {
            var gui = item.Project.Environment == null ? null : item.Project.Environment.EnvironmentGui;
            if (gui == null) return;
            var callback = new CompareCallback();
            var dialog = gui.OpenDialog(item.DTMID, gui.GetWindowCaption(item.DTMID, item.Tag + " - Compare", false), false, true, callback);
            var window = dialog as IEnvironmentWindowEx;
            if (window == null) return;
            window.AddControl(new DtmTableControl(new[] { "Parameter", "Value", "Compared value" }, differing.Select(p => new[] { p.Name, p.Value, compareWith.Parameters.Where(o => o.Id == p.Id).Select(o => o.Value).FirstOrDefault() })));
            dialog.ShowModal();
        }

        /// <summary>The compare dialog closes itself; nothing else is to be done then.</summary>
        private class CompareCallback : IEnvironmentWindowCallback
        {
            public void CloseRequest(bool forced) { }
        }
    }

}
