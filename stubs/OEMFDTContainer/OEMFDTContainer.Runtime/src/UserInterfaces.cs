// Stands in for the FDT container's bookkeeping of a DTM's open user interfaces (OEMFDTContainer.Runtime): disposing a
// DTM closes the windows and dialogs it has open.
using System.Collections.Generic;
using OEMFDTContainer.Runtime.Callbacks;

namespace OEMFDTContainer.Runtime
{
    public partial class DTMListItem
    {
        /// <summary>The DTM's open windows and dialogs (their callbacks close them).</summary>
        internal readonly List<IEnvironmentWindowCallback> OpenUserInterfaces = new List<IEnvironmentWindowCallback>();

        internal void CloseUserInterfaces()
        {
            foreach (var ui in OpenUserInterfaces.ToArray()) ui.CloseRequest(true);
        }
    }
}
