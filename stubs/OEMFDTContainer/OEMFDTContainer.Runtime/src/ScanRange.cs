// Stands in for the communication DTMs' scan settings (OEMFDTContainer.Runtime channel scan): which bus addresses a
// channel's scan reaches, from the communication DTM's parameters.
using System.Linq;

namespace OEMFDTContainer.Runtime
{
    public partial class CommChannelProxy
    {
        /// <summary>
        /// Whether the scan reaches the device: Modbus TCP scans the addresses of its target's network (213) that its scan
        /// configuration (214) names, Modbus serial the addresses its scan configuration (230) names. A configuration is
        /// "S;n;;" (one address, for TCP the last part), "R;a;b" (a to b; no b: a alone) or "A;;;" (all).
        /// </summary>
        private bool InScanRange(SimulatedDevice device)
        {
            string target = Value("213"), config = Value("230"), address = device.BusAddress;
            if (target != null)
            {
                int net = target.LastIndexOf('.'), at = address.LastIndexOf('.');
                if (net < 0 || at < 0 || target.Substring(0, net) != address.Substring(0, at)) return false;
                address = address.Substring(at + 1);
                config = Value("214");
            }
            int a, low, high;
            string[] f = (config ?? "A").Split(';');
            if (f[0] == "A" || !int.TryParse(address, out a) || f.Length < 2 || !int.TryParse(f[1], out low)) return true;
            if (f[0] == "S") return a == low;
            if (f.Length < 3 || !int.TryParse(f[2], out high)) high = low;
            return a >= low && a <= high;
        }

        private string Value(string id)
        {
            var p = owner.Parameters.FirstOrDefault(x => x.Id == id);
            return p == null ? null : p.Value;
        }
    }
}
