// Stands in for a drive on the network as 008's ATVDevice and the DiscoveryService stand-in see it:
// a ModbusTcpDevice holding the drive's registers (name, status, firmware, option board serial,
// commercial reference, restart and EEPROM-save commands) that also answers discovery probes sent
// to the loopback broadcast address 127.255.255.255:3702 with its address and identity.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ModbusDevice
{
    public class DriveDevice : ModbusTcpDevice, IDisposable
    {
        public const ushort NameRegister = 3340, StatusRegister = 3201, FirmwareRegister = 3403, OptionSerialRegister = 3601,
            CommercialRefRegister = 3320, RestartRegister = 1500, EepromRegister = 8504;
        public const ushort RestartCommand = 0x5250, EepromSaveCommand = 2;
        public const int DiscoveryPort = 3702;

        private readonly UdpClient discovery;
        private readonly string answer;

        public int Restarts { get; private set; }
        public int EepromSaves { get; private set; }
        /// <summary>False: an EEPROM-save command stays in its register, as on a drive whose save never ends.</summary>
        public bool SavesEeprom { get; set; } = true;

        /// <summary>A drive of the given family and reference listening on address:port (502 as drives do).</summary>
        public DriveDevice(IPAddress address, string family = "ATV320", string reference = "ATV320U07N4C", int port = 502)
            : base(address, port)
        {
            SetText(NameRegister, 8, family);
            SetText(CommercialRefRegister, 18, family + "\0" + reference);
            Registers[StatusRegister] = 0;
            Registers[FirmwareRegister] = 0x3217;
            Registers[OptionSerialRegister] = 1;
            Registers[RestartRegister] = 0;
            Registers[EepromRegister] = 0;
            answer = "Address=" + address.MapToIPv6() + "\nInterface=1\nCommRef=" + reference + "\nFriendlyName=" + family
                + "\nManufacturer=Drive stand-in\nModelName=" + family + "\nSerialNumber=" + BitConverter.ToUInt32(address.GetAddressBytes(), 0);
            discovery = new UdpClient();
            discovery.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            discovery.Client.Bind(new IPEndPoint(IPAddress.Parse("127.255.255.255"), DiscoveryPort));
            new Thread(AnswerProbes) { IsBackground = true }.Start();
        }

        /// <summary>Two characters per register, high byte first, zero-filled.</summary>
        public void SetText(ushort start, int count, string text)
        {
            lock (Sync)
                for (int i = 0; i < count; i++)
                    Registers[(ushort)(start + i)] = (ushort)((Char(text, 2 * i) << 8) | Char(text, 2 * i + 1));
        }

        private static byte Char(string text, int i) => i < text.Length ? (byte)text[i] : (byte)0;

        /// <summary>A restart or EEPROM-save command is carried out as soon as it is written.</summary>
        protected override byte[] Answer(byte[] pdu)
        {
            byte[] reply = base.Answer(pdu);
            if (Registers[RestartRegister] == RestartCommand)
            {
                Registers[RestartRegister] = 0;
                Restarts++;
            }
            if (SavesEeprom && Registers[EepromRegister] == EepromSaveCommand)
            {
                Registers[EepromRegister] = 0;
                EepromSaves++;
            }
            return reply;
        }

        private void AnswerProbes()
        {
            byte[] reply = Encoding.UTF8.GetBytes(answer);
            try
            {
                while (true)
                {
                    IPEndPoint from = null;
                    if (Encoding.ASCII.GetString(discovery.Receive(ref from)) == "Probe")
                        discovery.Send(reply, reply.Length, from);
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        public new void Dispose()
        {
            discovery.Close();
            base.Dispose();
        }
    }
}
