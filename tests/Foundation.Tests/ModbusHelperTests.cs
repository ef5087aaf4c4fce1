/*
 * Sends Modbus requests over TCP to a ModbusTcpDevice on the loopback address and checks each
 * request's EResult and the values it reads back. Every request opens its own ModbusClient
 * connection and closes it again. The device's registers and Fault setting give each test its
 * starting state and failure case.
 */
using ModbusDevice;
using ModbusHelper;
using Xunit;
using EResult = ModbusHelper.ModbusRequest.EResult;

public class ModbusHelperTests
{
    private static EResult Send(ModbusTcpDevice device, ModbusRequest request)
    {
        // A fresh client per request, on the port the device listens on; Open must return 0 before
        // anything is sent.
        var client = new ModbusClient("127.0.0.1", (ushort)device.Port);
        Assert.Equal(0, client.Open());
        EResult result = client.SendRequest(request);
        client.Close();
        return result;
    }

    [Fact]
    public void ReadsAndWritesWords()
    {
        using (var device = new ModbusTcpDevice())
        {
            device.Registers[3201] = 0x1234;
            device.Registers[3202] = 0;
            // Writes one word at 3202 with unit 248. The two-word read from 3201 then returns the
            // preset 0x1234 followed by 0xBEEF.
            Assert.Equal(EResult.E_OK, Send(device, new ModbusRequestWriteNWords(248, 3202, 1, new ushort[] { 0xBEEF })));
            var read = new ModbusRequestReadNWords(248, 3201, 2);
            Assert.Equal(EResult.E_OK, Send(device, read));
            Assert.Equal(new ushort[] { 0x1234, 0xBEEF }, read.Values);
        }
    }

    [Fact]
    public void WritesAndReadsBackEmbeddedAndOptionBoardIpSettings()
    {
        using (var device = new ModbusTcpDevice())
        {
            // Mode 0 is the embedded port and mode 2 the option board. Each read returns the mode
            // and addresses stored by its own write.
            Assert.Equal(EResult.E_OK, Send(device, new ModbusRequestWriteIP(248, 0, "127.0.0.5", "255.255.255.0", "127.0.0.1")));
            Assert.Equal(EResult.E_OK, Send(device, new ModbusRequestWriteOptIP(248, 2, "127.0.0.9", "255.255.0.0", "127.0.0.2")));
            var emb = new ModbusRequestReadIP(248, 0);
            var opt = new ModbusRequestReadOptIP(248, 0);
            Assert.Equal(EResult.E_OK, Send(device, emb));
            Assert.Equal(EResult.E_OK, Send(device, opt));
            Assert.Equal(new object[] { (byte)0, "127.0.0.5", "255.255.255.0", "127.0.0.1" }, new object[] { emb.Mode, emb.IP, emb.Mask, emb.Gateway });
            Assert.Equal(new object[] { (byte)2, "127.0.0.9", "255.255.0.0", "127.0.0.2" }, new object[] { opt.Mode, opt.IP, opt.Mask, opt.Gateway });
        }
    }

    [Fact]
    public void LocalizeReachesTheDevice()
    {
        using (var device = new ModbusTcpDevice())
        {
            device.Registers[0x2137] = 0;
            Assert.Equal(EResult.E_OK, Send(device, new ModbusRequestLocalize(248)));
            // The two localize requests act differently on the device: one raises LocalizeCount
            // once, the other writes 8 into register 0x2137.
            Assert.Equal(EResult.E_OK, Send(device, new ModbusTeSysRequestLocalize(0xFF)));
            Assert.Equal(1, device.LocalizeCount);
            Assert.Equal(8, device.Registers[0x2137]);
        }
    }

    [Fact]
    public void ExceptionReplyGivesItsCode()
    {
        using (var device = new ModbusTcpDevice())
        {
            var read = new ModbusRequestReadNWords(248, 100, 1);
            Assert.Equal(EResult.E_EXCEPTION, Send(device, read));
            // Register 100 was never set, so the device answers with an exception, and its code
            // lands in ErroCode.
            Assert.Equal(ModbusTcpDevice.IllegalAddress, read.ErroCode);
        }
    }

    [Fact]
    public void ShortReplyIsInvalidSize()
    {
        using (var device = new ModbusTcpDevice { Fault = Fault.ShortReply })
        {
            device.Registers[1] = 1;
            Assert.Equal(EResult.E_INVALIDSIZE, Send(device, new ModbusRequestReadNWords(248, 1, 1)));
        }
    }

    [Fact]
    public void NoAnswerTimesOut()
    {
        using (var device = new ModbusTcpDevice { Fault = Fault.NoAnswer })
        {
            device.Registers[1] = 1;
            Assert.Equal(EResult.E_TIMEOUT, Send(device, new ModbusRequestReadNWords(248, 1, 1)));
        }
    }

    [Fact]
    public void BadAddressIsNotSent()
    {
        using (var device = new ModbusTcpDevice())
        {
            Assert.Equal(EResult.E_TIMEOUT, Send(device, new ModbusRequestWriteIP(248, 0, "127.0.0", "255.0.0.0", "0.0.0.0")));
            var emb = new ModbusRequestReadIP(248, 0);
            Assert.Equal(EResult.E_OK, Send(device, emb));
            Assert.Equal("127.0.0.1", emb.IP);
        }
    }
}
