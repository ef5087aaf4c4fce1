// Stands in for the user interface of a device DTM's "Identify information" function (part of the DTM's ActiveX user
// interface in the real container): the identification read from the device and whether the catalogue knows it.
using System.Linq;

namespace OEMFDTContainer.Runtime
{
    public partial class DTMProxy
    {
        /// <summary>
        /// The device's identification, and whether the catalogue holds its type exactly, as the function shows them (the
        /// function finishes, successful when the type is known, when its window or dialog is closed).
        /// </summary>
        private DtmTableControl IdentificationTable(bool known)
        {
            return new DtmTableControl(new[] { "Identification", "Value" }, item.Device.Identification.Select(i => new[] { i.Name, i.Value })
                .Concat(new[] { new[] { "Catalogue", known ? "Exact match: " + item.DTMDeviceTypeInfo.Name : "No exact match" } }));
        }
    }
}
