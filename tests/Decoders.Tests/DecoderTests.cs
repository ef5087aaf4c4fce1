/*
 * Builds decoder input files in the temp folder and checks what each decoder reports. The Decode
 * helper calls CanDecodePS2File first and calls DecodePS2File only when that accepts. TeSys U byte
 * files come from the TeSysU builder, text files from the Write overloads, and the configuration
 * package from ConfPackage. Each case checks the device type given out and the returned text, or,
 * for a refused file, the null result and GetLastError.
 */
using System;
using System.IO;
using System.Text;
using Ionic.Zip;
using Tools.Decoders;
using Xunit;

namespace Decoders.Tests
{
    /// <summary>Each decoder as 024 DecoderHelper drives it: CanDecodePS2File, then DecodePS2File.</summary>
    public class DecoderTests
    {
        private static string Write(string extension, byte[] data)
        {
            // A GUID in "N" form keeps each file name unique in the shared temp folder, and the
            // test picks the extension.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
            File.WriteAllBytes(path, data);
            return path;
        }

        private static string Write(string extension, string text)
        {
            return Write(extension, Encoding.UTF8.GetBytes(text));
        }

        private static string Decode(IPS2FileDecoder decoder, string path, out string deviceType)
        {
            // Null means a refusal at either step. deviceType keeps whatever CanDecodePS2File set,
            // even when it refuses.
            return decoder.CanDecodePS2File(path, out deviceType) ? decoder.DecodePS2File(path) : null;
        }

        // TeSys U: version word, then one 32-bit value per register of the register set (addresses 0, 1, 2, ...).
        private static byte[] TeSysU(int version, int length, params int[] addressValuePairs)
        {
            // Unwritten registers stay zero. The array must hold the 4-byte version word and the
            // highest address given, or CopyTo throws.
            byte[] data = new byte[length];
            BitConverter.GetBytes(version).CopyTo(data, 0);
            for (int i = 0; i < addressValuePairs.Length; i += 2)
            {
                // Register a lands at byte 4 + 4a, so address 81 goes to offset 328. A 940-byte
                // file holds the version and 234 registers (addresses 0 to 233).
                BitConverter.GetBytes(addressValuePairs[i + 1]).CopyTo(data, 4 + 4 * addressValuePairs[i]);
            }

            return data;
        }

        [Fact]
        public void TeSysUFileDecodesToTopologyAndRegisters()
        {
            // Base LUB12 (80, 81), LUCM12BL from registers 64-67 (75 = 16), V3.3 (76), module LULC08 (50-52), V2.5 (62).
            string path = Write(".UB2", TeSysU(250, 940, 80, 8, 81, 120, 75, 16, 64, 0x4C55, 65, 0x434D, 66, 0x3132, 67, 0x424C,
                76, 33000, 50, 0x4C55, 51, 0x4C43, 52, 0x3038, 62, 25));
            string xml = Decode(new TeSysUPS2Decoder.TeSysUPS2FileDecoder(), path, out string deviceType);

            Assert.Equal("TeSysU", deviceType);
            // The topology is matched as a prefix, so its element order matters; the registers
            // after it are only sampled.
            Assert.StartsWith("<KCONApplication><MelteRelInfo><MelteRelVersion>250</MelteRelVersion></MelteRelInfo><Topology><Base>LUB12</Base>"
                + "<ControlUnitReference>LUCM12BL</ControlUnitReference><ControlUnitVersion>V3.3</ControlUnitVersion>"
                + "<ModelReference>LULC08</ModelReference><ModelVersion>V2.5</ModelVersion></Topology><Registerlist>", xml);
            Assert.Contains("<Register><Address>81</Address><LocalValue>120</LocalValue></Register>", xml);
        }

        [Fact]
        public void TeSysUVersion0FallsBackToTheFileTail()
        {
            byte[] data = TeSysU(0, 810);
            // The 8 bytes go 12 bytes before the end, at offset 798 of 810, and 4 zero bytes
            // follow them.
            Encoding.ASCII.GetBytes("LUCMX6BL").CopyTo(data, data.Length - 12);
            string xml = Decode(new TeSysUPS2Decoder.TeSysUPS2FileDecoder(), Write(".UB2", data), out string deviceType);

            Assert.Contains("<Base>Protector</Base><ControlUnitReference>LUCMX6BL</ControlUnitReference><ControlUnitVersion>V2</ControlUnitVersion><ModelReference>empty</ModelReference>", xml);
        }

        [Theory]
        [InlineData(250, 934)]
        [InlineData(210, 899)]
        [InlineData(0, 806)]
        [InlineData(0, 3)]
        public void TeSysUShortFileIsRefused(int version, int length)
        {
            TeSysUPS2Decoder.TeSysUPS2FileDecoder decoder = new TeSysUPS2Decoder.TeSysUPS2FileDecoder();
            // Under 4 bytes TeSysU would throw copying the version in, so a bare array is used.
            // The other cases stop just short of lengths that decode: 934 against 940 for version
            // 250, and 806 against 810 for version 0.
            byte[] data = length < 4 ? new byte[length] : TeSysU(version, length);

            Assert.Null(Decode(decoder, Write(".UB2", data), out string deviceType));
            Assert.Equal("Not a valid file", decoder.GetLastError());
        }

        [Fact]
        public void AtvPs2FileDecodesThroughDecypher()
        {
            // The reported device type is ATV31, while the XML names ATV312.
            string xml = Decode(new ATVPS2Decoder.ATVPS2FileDecoder(), Write(".312", "ACC=3.0\nDEC=2.5\n"), out string deviceType);

            Assert.Equal("ATV31", deviceType);
            Assert.Contains("<Device DeviceType=\"ATV312\">", xml);
            Assert.Contains("<Parameter Code=\"DEC\" Value=\"2.5\" />", xml);
        }

        [Theory]
        [InlineData(".61c", "not a parameter line")]
        [InlineData(".lxm", "ACC=3.0")]
        public void AtvPs2WrongFileGivesNoDeviceTypeNorOutput(string extension, string text)
        {
            ATVPS2Decoder.ATVPS2FileDecoder decoder = new ATVPS2Decoder.ATVPS2FileDecoder();
            string path = Write(extension, text);

            // decypher exits -1 (255 under Mono); any nonzero exit is a refusal, so no device type
            // and no output, as DecoderHelper checks.
            decoder.CanDecodePS2File(path, out string deviceType);
            // Only the out value is checked here, not what CanDecodePS2File returns.
            Assert.True(string.IsNullOrEmpty(deviceType));
            Assert.Null(decoder.DecodePS2File(path));
            Assert.False(string.IsNullOrEmpty(decoder.GetLastError()));
        }

        private static string ConfPackage(bool withConfPck, int compatLength)
        {
            byte[] compat = new byte[compatLength];
            // Bytes 27 and 28 exist only from length 29 on. With them set, the decoder reports
            // ATV6xx.
            if (compatLength >= 29)
            {
                compat[27] = 0x41;
                compat[28] = 0x69;
            }

            // Conf.pck: name length, name, big-endian size, data.
            MemoryStream pck = new MemoryStream();
            byte[] name = Encoding.ASCII.GetBytes("/PrdConfigPackCompat.cfg");
            pck.WriteByte((byte)name.Length);
            pck.Write(name, 0, name.Length);
            // The size is big-endian with only the low byte filled, so compatLength must stay
            // under 256; 29 gives 00 00 00 1D.
            pck.Write(new byte[] { 0, 0, 0, (byte)compat.Length }, 0, 4);
            pck.Write(compat, 0, compat.Length);

            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".cfg");
            using (ZipFile zip = new ZipFile())
            {
                // Only the name of this entry differs between the accepted and refused cases.
                zip.AddEntry(withConfPck ? "Conf.pck" : "Other.pck", pck.ToArray());
                zip.AddEntry("Info.txt", "info");
                zip.AddEntry("Data/Param.bin", new byte[] { 1, 2, 3 });
                zip.Save(path);
            }

            return path;
        }

        [Fact]
        public void ConfigurationPackageGivesItsDeviceFamily()
        {
            string output = Decode(new ATVProcessDecoder.ATVProcessDecoder(), ConfPackage(true, 29), out string deviceType);

            Assert.Equal("ATV6xx", deviceType);
            Assert.Equal(" ", output);
        }

        [Fact]
        public void ConfigurationPackageWithoutConfPckIsRefused()
        {
            Assert.Null(Decode(new ATVProcessDecoder.ATVProcessDecoder(), ConfPackage(false, 29), out string deviceType));
            // Without Conf.pck the out value is an empty string, not null.
            Assert.Equal(string.Empty, deviceType);
        }

        [Fact]
        public void PcSoftFileBecomesAtv212RecoveryXml()
        {
            string xml = Decode(new ATV212PCSoftConfRecovery.ATV212PCSoftRecovery(), Write(".pcm", "ACC 3<0>"), out string deviceType);

            Assert.Equal("ATV212", deviceType);
            // The text is XML-escaped inside the ATV212 element. CRLF becomes Environment.NewLine
            // so the comparison holds on any platform.
            Assert.Equal("<!DOCTYPE PCSoftFileRecovery >\r\n<ATV212>ACC 3&lt;0&gt;</ATV212>".Replace("\r\n", Environment.NewLine), xml);
            Assert.False(new ATV212PCSoftConfRecovery.ATV212PCSoftRecovery().CanDecodePS2File(Path.Combine(Path.GetTempPath(), "missing.pcm"), out deviceType));
        }

        [Fact]
        public void TeSysTFileValidatedAgainstSchemaIsPassedOn()
        {
            string xml = Decode(new TeSysTPS2Decoder.TeSysTPS2FileDecoder(), Write(".psd", "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<TeSysT Version=\"1\"><Param Id=\"5\" /></TeSysT>"), out string deviceType);

            Assert.Equal("TeSysT", deviceType);
            // The XML declaration is dropped, and the root element comes back unchanged.
            Assert.Equal("<TeSysT Version=\"1\"><Param Id=\"5\" /></TeSysT>", xml);
        }

        /// <summary>
        /// A wrong root, an unclosed element and an empty file all get the same error text.
        /// </summary>
        [Theory]
        [InlineData("<KCONApplication />")]
        [InlineData("<TeSysT>")]
        [InlineData("")]
        public void TeSysTWrongFileIsRefused(string text)
        {
            TeSysTPS2Decoder.TeSysTPS2FileDecoder decoder = new TeSysTPS2Decoder.TeSysTPS2FileDecoder();

            Assert.Null(Decode(decoder, Write(".psd", text), out string deviceType));
            Assert.Equal("Not a valid file", decoder.GetLastError());
        }
    }
}
