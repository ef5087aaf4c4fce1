// Stands in for the DiscoveryService library (DPWS discovery of drives on the network, IDPWSDevice):
// only what 008's IPV6Gateway and Device use. It finds devices on this machine only: a probe datagram
// to the loopback broadcast address 127.255.255.255:3702, answered by each device stand-in
// (stubs/ModbusDevice DriveDevice) with "key=value" lines; each answering device is made through
// the caller's DelCreateDevice, filled from its answer and reported once per Start.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DiscoveryService
{
    /// <summary>A device found by discovery; the IPv6 address and interface (scope) id reach it.</summary>
    public interface IDPWSDevice : IDisposable
    {
        string IPV6Address { get; set; }
        string InterfaceID { get; set; }
        string FriendlyName { get; set; }
        string Manufacturer { get; set; }
        string ModelName { get; set; }
        string SerialNumber { get; set; }
        void CloseConnection();
    }

    public class DiscoveryClient
    {
        public const int ProbePort = 3702;
        public static readonly IPAddress ProbeAddress = IPAddress.Parse("127.255.255.255");
        private static readonly byte[] Probe = Encoding.ASCII.GetBytes("Probe");

        public delegate IDPWSDevice DelCreateDevice(string CommRef);
        public delegate void NotifyNewItemClbk(IDPWSDevice item, int processId);

        private readonly DelCreateDevice createDevice;
        private readonly NotifyNewItemClbk notify;
        private UdpClient socket;
        private Thread thread;

        public int ProcessId { get; set; }
        public UnhandledExceptionEventHandler ErrorHandler { get; set; }

        public DiscoveryClient(DelCreateDevice createDevice, NotifyNewItemClbk notify)
        {
            this.createDevice = createDevice;
            this.notify = notify;
        }

        /// <summary>(Re)starts probing every 2 s on a background thread; devices are reported anew.</summary>
        public void Start()
        {
            Stop();
            UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)) { EnableBroadcast = true };
            udp.Client.ReceiveTimeout = 500;
            socket = udp;
            thread = new Thread(() => Run(udp)) { IsBackground = true, Name = "Discovery-" + ProcessId };
            thread.Start();
        }

        public void Stop()
        {
            UdpClient udp = socket;
            if (udp == null)
                return;
            socket = null;
            udp.Close();
            thread.Join(2000);
        }

        private void Run(UdpClient udp)
        {
            var seen = new HashSet<string>();
            DateTime nextProbe = DateTime.MinValue;
            while (udp == socket)
            {
                try
                {
                    if (DateTime.UtcNow >= nextProbe)
                    {
                        nextProbe = DateTime.UtcNow.AddSeconds(2);
                        udp.Send(Probe, Probe.Length, new IPEndPoint(ProbeAddress, ProbePort));
                    }
                    IPEndPoint from = null;
                    Dictionary<string, string> answer = Encoding.UTF8.GetString(udp.Receive(ref from))
                        .Split('\n').Select(l => l.Split(new[] { '=' }, 2)).Where(p => p.Length == 2)
                        .ToDictionary(p => p[0], p => p[1]);
                    if (!answer.TryGetValue("Address", out string address) || !seen.Add(address))
                        continue;
                    IDPWSDevice device = createDevice(Field(answer, "CommRef"));
                    device.IPV6Address = address;
                    device.InterfaceID = Field(answer, "Interface");
                    device.FriendlyName = Field(answer, "FriendlyName");
                    device.Manufacturer = Field(answer, "Manufacturer");
                    device.ModelName = Field(answer, "ModelName");
                    device.SerialNumber = Field(answer, "SerialNumber");
                    notify(device, ProcessId);
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
                catch (Exception ex)
                {
                    ErrorHandler?.Invoke(this, new UnhandledExceptionEventArgs(ex, false));
                }
            }
        }

        private static string Field(Dictionary<string, string> answer, string key)
        {
            return answer.TryGetValue(key, out string value) ? value : string.Empty;
        }
    }
}
