/*
 * Runs the helper host as a real service process and talks to it over WCF net.tcp the way a client
 * tool would. HelperHostService starts the host under mono-service, waits for its port and stops
 * it on disposal. xUnit builds a fresh IPv6ServiceTests per test, so each test gets its own
 * service process, tool process and channels. Discover registers with the tool's process id, takes
 * the first device the service reports through OnDeviceFoundCallback, then drops the callback
 * channel. Every later call goes through the second channel, using the address the service mapped
 * the device to.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using ModbusDevice;
using ModbusHelper;
using SoMoveIPV6Service;
using Xunit;

/// <summary>012 run under mono-service as the README says, stopped with SIGTERM (its OnStop).</summary>
public sealed class HelperHostService : IDisposable
{
    /// <summary>
    /// Must match the endpoint the hosted service opens; the constructor polls the same port 8523
    /// to tell when it is up.
    /// </summary>
    public const string Address = "net.tcp://127.0.0.1:8523/IPV6Gateway";
    private readonly Process service;
    /// <summary>
    /// A field initializer runs before the constructor, so the folder exists when it is passed as
    /// the -d and -l options; the Guid keeps each host's lock file apart.
    /// </summary>
    private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ipv6host-" + Guid.NewGuid())).FullName;

    public HelperHostService()
    {
        string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IPV6HelperHost.exe");
        // --no-daemon keeps mono-service in the foreground, so service.Id is the process that runs
        // the service and Dispose can signal it.
        service = Process.Start(new ProcessStartInfo("mono-service", $"--no-daemon -d:{dir} -l:{dir}/lock \"{exe}\"") { UseShellExecute = false });
        // Waits at most 100 × 200 ms = 20 s; if the port never opens, the constructor still
        // returns and the first WCF call fails instead.
        for (int i = 0; i < 100 && !Listens(8523); i++)
            Thread.Sleep(200);
    }

    public static bool Listens(int port)
    {
        // The TcpClient constructor connects at once, so any accepted connection counts as
        // listening and a refused one raises SocketException.
        try { new TcpClient("127.0.0.1", port).Close(); return true; }
        catch (SocketException) { return false; }
    }

    public void Dispose()
    {
        // kill with no signal option sends SIGTERM; its own exit is awaited before the wait on the
        // service starts.
        Process.Start("kill", service.Id.ToString()).WaitForExit();
        // Gives the service 10 s to stop cleanly, then kills it so the test run cannot hang.
        if (!service.WaitForExit(10000))
            service.Kill();
        try { Directory.Delete(dir, true); }
        catch (IOException) { } // the service's "C:\TCP\" folder: MONO_IOMAP maps its name, so it stays
    }
}

/// <summary>
/// Callbacks must not wait for the test thread, which is blocked in TryTake while they arrive, and
/// Multiple lets them run during another call.
/// </summary>
[CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
public class IPv6ServiceTests : INotifyDeviceFoundCallback, IDisposable
{
    /// <summary>
    /// Initialized before the constructor body, so the service is already listening when the
    /// channels are created.
    /// </summary>
    private readonly HelperHostService service = new HelperHostService();
    /// <summary>
    /// Hands devices from the WCF callback thread to Discover.
    /// </summary>
    private readonly BlockingCollection<DeviceInfo> found = new BlockingCollection<DeviceInfo>();
    private readonly DuplexChannelFactory<IIPV6Gateway> eventsFactory, factory;
    private readonly IIPV6Gateway events, gateway;
    /// <summary>
    /// Gives the test a live process id to register; the second test kills it.
    /// </summary>
    private readonly Process tool = Process.Start("sleep", "60"); // the tool process the service watches

    public IPv6ServiceTests()
    {
        // Under Mono the service's device-found callback waits for its reply until the channel that
        // registered closes: the callbacks come on their own channel, closed once a device is found;
        // the calls go on another.
        eventsFactory = Factory();
        factory = Factory();
        events = eventsFactory.CreateChannel();
        gateway = factory.CreateChannel();
    }

    private DuplexChannelFactory<IIPV6Gateway> Factory()
    {
        // Each factory wraps this same object in its own InstanceContext, so callbacks on either
        // channel reach OnDeviceFoundCallback; SecurityMode.None must match the service's binding.
        return new DuplexChannelFactory<IIPV6Gateway>(new InstanceContext(this), new NetTcpBinding(SecurityMode.None), HelperHostService.Address);
    }

    public bool OnDeviceFoundCallback(DeviceInfo device)
    {
        found.Add(device);
        // The returned true is the reply the service's callback waits for.
        return true;
    }

    private DeviceInfo Discover()
    {
        events.RegisterOperationContext(tool.Id);
        // Waits up to 20 s and takes only the first device reported.
        Assert.True(found.TryTake(out DeviceInfo info, 20000), "no device found");
        Thread.Sleep(500); // the callback's reply is sent
        // Abort drops the callback channel without a close handshake; all later calls use gateway.
        eventsFactory.Abort();
        return info;
    }

    [Fact]
    public void FindsTheDriveAndConfiguresItThroughTheService()
    {
        using (var drive = new DriveDevice(IPAddress.Parse("127.0.1.1")))
        {
            DeviceInfo info = Discover();
            // Every later gateway call and the Modbus relay below use this mapped address, not the
            // drive's own.
            string at = info.MappedIP;
            Assert.Equal(new object[] { "127.0.0.1", "ATV320", "3.2IE17", EStatus.READY, EIPMode.FIXED, "127.0.0.1", "255.0.0.0", true },
                new object[] { at, info.DeviceName, info.FirmwareVersion, info.Status, info.Emb_IPMode, info.Emb_IP, info.Emb_Mask, info.OptPresent });
            Assert.Equal("ATV320U07N4C", gateway.GetDeviceReference(at));

            Assert.True(gateway.SetDeviceName(at, "Pump 7"));
            Assert.Equal("Pump 7", gateway.GetDeviceName(at));
            // Exactly one EEPROM save after the first rename.
            Assert.Equal(1, drive.EepromSaves);
            drive.SavesEeprom = false; // a save that never ends: the rename still comes back
            Assert.True(gateway.SetDeviceName(at, "Pump 8"));
            Assert.Equal("Pump 8", gateway.GetDeviceName(at));
            drive.SavesEeprom = true;

            Assert.True(gateway.SetEmbIPAddress(at, EIPMode.FIXED, "127.0.0.5", "255.255.255.0", "127.0.0.1"));
            Assert.True(gateway.SetOptIPAddress(at, EIPMode.DHCP, "127.0.0.9", "255.255.0.0", "127.0.0.2"));
            Assert.Equal(new[] { "FIXED", "127.0.0.5", "255.255.255.0", "127.0.0.1" }, gateway.GetEmbDeviceInfo(at));
            Assert.Equal(new[] { "DHCP", "127.0.0.9", "255.255.0.0", "127.0.0.2" }, gateway.GetOptDeviceInfo(at));

            // Writing the drive's status register directly must change what the service reports.
            drive.Registers[DriveDevice.StatusRegister] = 0x8;
            Assert.Equal(EStatus.FAULTY, gateway.GetDeviceStatus(at));
            Assert.True(gateway.LocateDevice(at));
            Assert.True(gateway.RestartDevice(at));
            Assert.Equal(new[] { 1, 1 }, new[] { drive.LocalizeCount, drive.Restarts });

            // A plain Modbus read sent to the mapped address must reach the drive's firmware
            // register through the service's relay.
            var relay = new ModbusClient(at);
            var read = new ModbusRequestReadNWords(248, DriveDevice.FirmwareRegister, 1);
            Assert.Equal(0, relay.Open());
            Assert.Equal(ModbusRequest.EResult.E_OK, relay.SendRequest(read));
            relay.Close();
            Assert.Equal(0x3217, read.Values[0]);
        }
    }

    [Fact]
    public void ToolThatExitsIsDroppedWithItsDevices()
    {
        using (new DriveDevice(IPAddress.Parse("127.0.1.2")))
        {
            string at = Discover().MappedIP;
            // Ties the device to the tool process, so the service drops the device once that
            // process ends.
            gateway.SetConnectedDeviceAddres(at, tool.Id);
            Assert.Equal(2, gateway.Refresh());
            tool.Kill();
            tool.WaitForExit(); // reaped: no longer in /proc
            // Polls for at most 50 × 200 ms = 10 s until the count falls from 2 to 1.
            for (int i = 0; i < 50 && gateway.Refresh() != 1; i++) // the service polls its tools each second
                Thread.Sleep(200);
            Assert.Equal(1, gateway.Refresh());
            Assert.Null(gateway.GetDeviceInfo(at).MappedIP);
            // With the device dropped, its relay on port 502 must be closed too.
            Assert.False(HelperHostService.Listens(502));
        }
    }

    public void Dispose()
    {
        if (!tool.HasExited)
            tool.Kill();
        // The channels are aborted before the service stops, so nothing waits on a closing peer.
        eventsFactory.Abort();
        factory.Abort();
        service.Dispose();
    }
}
