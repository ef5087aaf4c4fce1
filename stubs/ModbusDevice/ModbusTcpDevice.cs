// Stands in for a Modbus TCP device on the network (a drive or motor starter that 019's ModbusClient
// talks to): it listens on 127.0.0.1 and answers FC 03, FC 10 and the FC 0x33 network requests
// (read/write embedded or option-board IP settings, localize) from the registers and IP settings it
// holds in memory. Anything else, or a malformed request, gets a Modbus exception reply.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ModbusDevice
{
    /// <summary>How the device misbehaves, for trying a client's error paths.</summary>
    public enum Fault { None, ShortReply, NoAnswer }

    public class ModbusTcpDevice : IDisposable
    {
        public const byte IllegalFunction = 0x01, IllegalAddress = 0x02, IllegalValue = 0x03;
        public const byte EmbeddedIp = 0x01, OptionBoardIp = 0x02;

        private readonly TcpListener listener;
        private readonly List<TcpClient> clients = new List<TcpClient>();
        protected readonly object Sync = new object();

        /// <summary>Holding registers by address; an address not held answers IllegalAddress.</summary>
        public Dictionary<ushort, ushort> Registers { get; } = new Dictionary<ushort, ushort>();

        /// <summary>IP settings by selector (EmbeddedIp, OptionBoardIp): mode, IP, mask, gateway (13 bytes).</summary>
        public Dictionary<byte, byte[]> IpSettings { get; } = new Dictionary<byte, byte[]>
        {
            { EmbeddedIp, new byte[] { 0, 127, 0, 0, 1, 255, 0, 0, 0, 0, 0, 0, 0 } },
            { OptionBoardIp, new byte[13] },
        };

        public int LocalizeCount { get; private set; }
        public Fault Fault { get; set; }
        public int Port { get; }

        /// <summary>Starts listening on 127.0.0.1:port (0 = any free port, see Port).</summary>
        public ModbusTcpDevice(int port = 0) : this(IPAddress.Loopback, port) { }

        /// <summary>Starts listening on address:port (an address in 127.0.0.0/8).</summary>
        public ModbusTcpDevice(IPAddress address, int port)
        {
            listener = new TcpListener(address, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                lock (clients) clients.Add(client);
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        /// <summary>One MBAP frame at a time: transaction id, protocol id, length, unit id, then the PDU.</summary>
        private void Serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    NetworkStream stream = client.GetStream();
                    byte[] mbap;
                    while ((mbap = ReadExactly(stream, 7)) != null)
                    {
                        int length = (mbap[4] << 8) | mbap[5];
                        byte[] pdu = length >= 2 && length <= 254 ? ReadExactly(stream, length - 1) : null;
                        if (pdu == null)
                            return;
                        byte[] reply;
                        lock (Sync)
                            reply = Answer(pdu);
                        if (Fault == Fault.NoAnswer)
                            continue;
                        if (Fault == Fault.ShortReply)
                            reply = reply.Take(reply.Length - 1).ToArray();
                        byte[] frame = new byte[] { mbap[0], mbap[1], mbap[2], mbap[3], (byte)((reply.Length + 1) >> 8), (byte)(reply.Length + 1), mbap[6] }
                            .Concat(reply).ToArray();
                        stream.Write(frame, 0, frame.Length);
                    }
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buf = new byte[count];
            for (int got = 0, n; got < count; got += n)
                if ((n = stream.Read(buf, got, count - got)) <= 0)
                    return null;
            return buf;
        }

        /// <summary>The reply PDU to a request PDU (function code first); override to answer more.</summary>
        protected virtual byte[] Answer(byte[] pdu)
        {
            switch (pdu[0])
            {
                case 0x03: return ReadRegisters(pdu);
                case 0x10: return WriteRegisters(pdu);
                case 0x33: return Network(pdu);
                default: return Error(pdu[0], IllegalFunction);
            }
        }

        protected static byte[] Error(byte function, byte code)
        {
            return new byte[] { (byte)(function | 0x80), code };
        }

        private byte[] ReadRegisters(byte[] pdu)
        {
            int count = pdu.Length == 5 ? (pdu[3] << 8) | pdu[4] : 0;
            if (count < 1 || count > 125)
                return Error(pdu[0], IllegalValue);
            ushort start = (ushort)((pdu[1] << 8) | pdu[2]);
            var reply = new List<byte> { pdu[0], (byte)(count * 2) };
            for (int i = 0; i < count; i++)
            {
                if (!Registers.TryGetValue((ushort)(start + i), out ushort value))
                    return Error(pdu[0], IllegalAddress);
                reply.Add((byte)(value >> 8));
                reply.Add((byte)value);
            }
            return reply.ToArray();
        }

        private byte[] WriteRegisters(byte[] pdu)
        {
            int count = pdu.Length >= 6 ? (pdu[3] << 8) | pdu[4] : 0;
            if (count < 1 || count > 123 || pdu[5] != count * 2 || pdu.Length != 6 + count * 2)
                return Error(pdu[0], IllegalValue);
            ushort start = (ushort)((pdu[1] << 8) | pdu[2]);
            for (int i = 0; i < count; i++)
                if (!Registers.ContainsKey((ushort)(start + i)))
                    return Error(pdu[0], IllegalAddress);
            for (int i = 0; i < count; i++)
                Registers[(ushort)(start + i)] = (ushort)((pdu[6 + 2 * i] << 8) | pdu[7 + 2 * i]);
            return pdu.Take(5).ToArray();
        }

        /// <summary>
        /// FC 0x33: 13 header bytes (33, sub-function, 08 08 00 00 00, size, 00 01 00 03, selector)
        /// for read (04) and write (05, then 00 0D and 13 data bytes); localize (0B) is its own 13 bytes.
        /// </summary>
        private byte[] Network(byte[] pdu)
        {
            if (pdu.Length < 13 || !Has(pdu, 2, 0x08, 0x08, 0x00, 0x00, 0x00))
                return Error(pdu[0], IllegalValue);
            byte[] header = pdu.Take(13).ToArray();
            if (pdu[1] == 0x0B)
            {
                if (pdu.Length != 13 || !Has(pdu, 7, 0x04, 0x00, 0x04, 0x03, 0x00, 0x00))
                    return Error(pdu[0], IllegalValue);
                LocalizeCount++;
                return header;
            }
            if (pdu[1] != 0x04 && pdu[1] != 0x05)
                return Error(pdu[0], IllegalFunction);
            if (!Has(pdu, 8, 0x00, 0x01, 0x00, 0x03) || !IpSettings.TryGetValue(pdu[12], out byte[] settings))
                return Error(pdu[0], IllegalValue);
            if (pdu[1] == 0x04)
            {
                if (pdu.Length != 13)
                    return Error(pdu[0], IllegalValue);
                header[7] = 0x13;
                return header.Concat(new byte[] { 0x0D }).Concat(settings).ToArray();
            }
            if (pdu.Length != 28 || !Has(pdu, 13, 0x00, 0x0D))
                return Error(pdu[0], IllegalValue);
            IpSettings[pdu[12]] = pdu.Skip(15).ToArray();
            header[7] = 0x04;
            return header;
        }

        private static bool Has(byte[] data, int at, params byte[] expected)
        {
            return data.Length >= at + expected.Length && data.Skip(at).Take(expected.Length).SequenceEqual(expected);
        }

        public void Dispose()
        {
            listener.Stop();
            lock (clients)
                clients.ForEach(c => c.Close());
        }
    }
}
