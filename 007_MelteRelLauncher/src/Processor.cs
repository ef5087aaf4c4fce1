// The processor and memory facts of the crash report (CrashReport names Processor and Memory; they
// were defined nowhere): from the runtime and, where it has no answer, from /proc (Mono on Linux).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using MelteRel.ApplicationBase.Win32;

namespace MelteRel.Launcher
{
    internal static class Processor
    {
        public static Architecture NativeArchitecture
        {
            get { return RuntimeInformation.OSArchitecture; }
        }

        public static Architecture Architecture
        {
            get { return RuntimeInformation.ProcessArchitecture; }
        }

        public static string CpuName
        {
            get { return Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? ProcInfo("/proc/cpuinfo", "model name"); }
        }

        public static int LogicalCpuCount
        {
            get { return Environment.ProcessorCount; }
        }

        public static int ApproximateSpeedMhz
        {
            get { return (int)double.Parse(ProcInfo("/proc/cpuinfo", "cpu MHz"), CultureInfo.InvariantCulture); }
        }

        public static bool IsFeaturePresent(Win32Types.ProcessorFeature feature)
        {
            return NativeMethods.IsProcessorFeaturePresent(feature);
        }

        /// <summary>The value of the first "key : value" line of a /proc file.</summary>
        internal static string ProcInfo(string file, string key)
        {
            string line = File.ReadLines(file).First(l => l.StartsWith(key, StringComparison.Ordinal));
            return line.Substring(line.IndexOf(':') + 1).Trim();
        }
    }

    internal static class Memory
    {
        /// <summary>MemTotal of /proc/meminfo, given there in kB.</summary>
        public static long TotalPhysicalBytes
        {
            get { return long.Parse(Processor.ProcInfo("/proc/meminfo", "MemTotal").Split(' ')[0], CultureInfo.InvariantCulture) * 1024; }
        }
    }
}
