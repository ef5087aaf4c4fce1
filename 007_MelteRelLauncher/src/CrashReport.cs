/*
 * Writes a plain-text crash report when an unhandled exception reaches the launcher.
 * UnhandledException opens a fixed log file in the per-user application data folder and passes the
 * writer to WriteCrashLog. WriteCrashLog collects application, OS, CPU, memory, locale and
 * loaded-assembly details one at a time, each inside its own try block, so a failure while probing
 * one item only replaces that item's text. It then writes the exception, plus any loader
 * exceptions. Revision and Type query the OS version structure on every read and fall back to
 * "Unknown" when the query fails.
 */
using System;
using System.IO;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Win32;
using MelteRel.Launcher.Properties;

namespace MelteRel.Launcher
{
    /// <summary>
    /// Provides crash reporting functionality.
    /// </summary>
    internal static class CrashReport
    {
        #region Helpers
        /// <summary>
        /// Fills a fresh OSVERSIONINFOEX on each read and returns its szCSDVersion text. If the
        /// call reports failure, it returns "Unknown".
        /// </summary>
        public static string Revision
        {
            get
            {
                Win32Types.OSVERSIONINFOEX osVersionInfo = new Win32Types.OSVERSIONINFOEX();
                // The size field has to be set to the structure's size before the call so the
                // native side knows which structure version it was given.
                osVersionInfo.dwOSVersionInfoSize = (uint)Win32Types.OSVERSIONINFOEX.SizeOf;
                bool success = NativeMethods.GetVersionEx(ref osVersionInfo);

                if (success)
                {
                    return osVersionInfo.szCSDVersion;
                }
                else
                {
                    return "Unknown";
                }
            }
        }

        /// <summary>
        /// Same query as Revision, but it maps the wProductType byte to the OSType enum.
        /// </summary>
        public static Win32Types.OSType Type
        {
            get
            {
                Win32Types.OSVERSIONINFOEX osVersionInfo = new Win32Types.OSVERSIONINFOEX();
                osVersionInfo.dwOSVersionInfoSize = (uint)Win32Types.OSVERSIONINFOEX.SizeOf;
                bool success = NativeMethods.GetVersionEx(ref osVersionInfo);
                Win32Types.OSType w32product_type;

                if (success)
                {
                    // A product type value that has no named member in OSType is reported as
                    // Unknown rather than as a bare number cast to the enum.
                    if (Enum.IsDefined(typeof(Win32Types.OSType), (Win32Types.OSType)osVersionInfo.wProductType))
                    {
                        w32product_type = (Win32Types.OSType)osVersionInfo.wProductType;
                    }
                    else
                    {
                        w32product_type = Win32Types.OSType.Unknown;
                    }
                }
                else
                {
                    w32product_type = Win32Types.OSType.Unknown;
                }

                return w32product_type;
            }
        }
        #endregion

        #region Code drumroll
        /// <summary>
        /// A null exception returns before any file is opened, so nothing is written.
        /// </summary>
        public static void UnhandledException(Exception ex)
        {
            if (ex == null)
            {
                return;
            }

            string path = Application.LocalUserAppDataPath;
            string filename = "somovecrash.log";
            string fullname = Path.Combine(path, filename);

            // The second argument is false, so the file is overwritten on each crash and only the
            // most recent report is kept.
            using (StreamWriter sw = new StreamWriter(fullname, false))
            {
                // With AutoFlush on, every line reaches the file as soon as it is written, so a
                // failure partway through still leaves the earlier lines on disk.
                sw.AutoFlush = true;
                WriteCrashLog(ex, sw);
            }
        }

        /// <summary>
        /// Gathers all environment details first and writes them afterwards. Any string whose probe
        /// never ran, for example because the outer catch fired, still holds its "err" placeholder
        /// in the output.
        /// </summary>
        private static void WriteCrashLog(Exception ex, TextWriter stream)
        {
            stream.WriteLine("This text file was created because SoMove crashed.");

            // Every field starts as "err". A successful probe replaces it with the value, and a
            // failed probe replaces it with the exception text.
            string applicationInfo = "err";
            string timeOfCrash = "err";
            string appUptime = "err";
            string osVersion = "err";
            string osRevision = "err";
            string osType = "err";
            string processorNativeArchitecture = "err";
            string fxVersion = "err";
            string processorArchitecture = "err";
            string cpuName = "err";
            string cpuCount = "err";
            string cpuSpeed = "err";
            string cpuFeatures = "err";
            string totalPhysicalBytes = "err";
            string localeName = "err";
            string assembliesInfo = "err";

            // Each inner try catches its own failure and stores the exception text in that field.
            // The outer catch only sees exceptions raised outside those inner blocks, and it
            // writes them straight to the stream.
            try
            {
                try
                {
                    applicationInfo = Resources.DT_ApplicationName + " " + Application.ProductVersion;
                }

                catch (Exception ex2)
                {
                    applicationInfo = Application.ProductVersion + ", --- Exception while calling PdnInfo.GetFullAppName(): " + ex2.ToString() + Environment.NewLine;
                }

                try
                {
                    timeOfCrash = DateTime.Now.ToString();
                }

                catch (Exception ex2)
                {
                    timeOfCrash = "--- Exception while populating timeOfCrash: " + ex2.ToString() + Environment.NewLine;
                }

                try
                {
                    // Uptime is the TimeSpan between now and the process start time, written with
                    // TimeSpan.ToString.
                    appUptime = (DateTime.Now - System.Diagnostics.Process.GetCurrentProcess().StartTime).ToString();
                }

                catch (Exception ex2)
                {
                    appUptime = "--- Exception while populating appUptime: " + ex2.ToString() + Environment.NewLine;
                }

                try
                {
                    osVersion = Environment.OSVersion.Version.ToString();
                }

                catch (Exception ex2)
                {
                    osVersion = "--- Exception while populating osVersion: " + ex2.ToString() + Environment.NewLine;
                }

                try
                {
                    osRevision = CrashReport.Revision;
                }

                catch (Exception ex2)
                {
                    osRevision = "--- Exception while populating osRevision: " + ex2.ToString() + Environment.NewLine;
                }

                try
                {
                    osType = CrashReport.Type.ToString();
                }

                catch (Exception ex2)
                {
                    osType = "--- Exception while populating osType: " + ex2.ToString() + Environment.NewLine;
                }

                try
                {
                    processorNativeArchitecture = Processor.NativeArchitecture.ToString().ToLower();
                }

                catch (Exception ex2)
                {
                    processorNativeArchitecture = "--- Exception while populating processorNativeArchitecture: " + ex2.ToString() + Environment.NewLine;
                }

                try
                {
                    fxVersion = Environment.Version.ToString();
                }

                catch (Exception ex2)
                {
                    fxVersion = "--- Exception while populating fxVersion: " + ex2.ToString() + Environment.NewLine;
                }

                try
                {
                    processorArchitecture = Processor.Architecture.ToString().ToLower();
                }

                catch (Exception ex2)
                {
                    processorArchitecture = "--- Exception while populating processorArchitecture: " + ex2.ToString() + Environment.NewLine;
                }

                try
                {
                    cpuName = Processor.CpuName;
                }

                catch (Exception ex2)
                {
                    cpuName = "--- Exception while populating cpuName: " + ex2.ToString() + Environment.NewLine;
                }

                try
                {
                    // The count carries an "x" suffix so that the Processor line reads, for
                    // example, "4x" followed by the quoted CPU name.
                    cpuCount = Processor.LogicalCpuCount.ToString() + "x";
                }

                catch (Exception ex2)
                {
                    cpuCount = "--- Exception while populating cpuCount: " + ex2.ToString() + Environment.NewLine;
                }

                try
                {
                    // Produces text such as "@ ~2400MHz".
                    cpuSpeed = "@ ~" + Processor.ApproximateSpeedMhz.ToString() + "MHz";
                }

                catch (Exception ex2)
                {
                    cpuSpeed = "--- Exception while populating cpuSpeed: " + ex2.ToString() + Environment.NewLine;
                }

                try
                {
                    // Walks every named ProcessorFeature and lists the present ones in brackets.
                    // If only A and B are present, the result is "(A, B)". If none are present,
                    // the string stays empty and nothing is added to the Processor line.
                    cpuFeatures = string.Empty;

                    string[] names = Enum.GetNames(typeof(Win32Types.ProcessorFeature));
                    bool first = true;

                    foreach (string name in names)
                    {
                        Win32Types.ProcessorFeature procFeature = (Win32Types.ProcessorFeature)Enum.Parse(typeof(Win32Types.ProcessorFeature), name);

                        if (Processor.IsFeaturePresent(procFeature))
                        {
                            if (first)
                            {
                                cpuFeatures = "(";
                                first = false;
                            }
                            else
                            {
                                cpuFeatures += ", ";
                            }

                            cpuFeatures += name;
                        }
                    }

                    // The closing bracket is added only when the opening one was written, that is,
                    // when at least one feature was found.
                    if (cpuFeatures.Length > 0)
                    {
                        cpuFeatures += ")";
                    }
                }

                catch (Exception ex2)
                {
                    cpuFeatures = "--- Exception while populating cpuFeatures: " + ex2.ToString() + Environment.NewLine;
                }

                try
                {
                    // Divides the byte count by 1024 twice to get megabytes. For example,
                    // 8,589,934,592 bytes becomes "8192 MB".
                    totalPhysicalBytes = (Memory.TotalPhysicalBytes / 1024 / 1024).ToString() + " MB";
                }

                catch (Exception ex2)
                {
                    totalPhysicalBytes = "--- Exception while populating totalPhysicalBytes: " + ex2.ToString() + Environment.NewLine;
                }

                try
                {
                    localeName = "cc: " + CultureInfo.CurrentCulture.Name + ", cuic: " + CultureInfo.CurrentUICulture.Name;
                }

                catch (Exception ex2)
                {
                    localeName = "--- Exception while populating localeName: " + ex2.ToString() + Environment.NewLine;
                }

                try
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

                    foreach (Assembly asmb in assemblies)
                    {
                        // Each assembly goes on its own indented line as "full name @ location",
                        // so the list starts with a line break after the "Loaded assemblies:"
                        // label.
                        sb.AppendFormat("{0}    {1} @ {2}", Environment.NewLine, asmb.FullName, asmb.Location);
                    }

                    assembliesInfo = sb.ToString();
                }

                catch (Exception ex2)
                {
                    assembliesInfo = "--- Exception while populating assembliesInfo: " + ex2.ToString() + Environment.NewLine;
                }
            }

            catch (Exception ex2)
            {
                // This is reached only when an exception escapes the inner handlers. The remaining
                // fields keep whatever values they already had when the report lines below are
                // written.
                stream.WriteLine("Exception while gathering app and system info: " + ex2.ToString());
            }

            stream.WriteLine("Application version: " + applicationInfo);
            stream.WriteLine("Time of crash: " + timeOfCrash);
            stream.WriteLine("Application uptime: " + appUptime);
            // An empty or null service-pack revision is left out along with its separating space.
            // The OS type and native architecture always follow.
            stream.WriteLine("OS Version: " + osVersion + (string.IsNullOrEmpty(osRevision) ? "" : " " + osRevision) + " " + osType.ToString() + " " + processorNativeArchitecture);
            stream.WriteLine(".NET Framework version: " + fxVersion + " " + processorArchitecture);
            stream.WriteLine("Processor: " + cpuCount + " \"" + cpuName + "\" " + cpuSpeed + " " + cpuFeatures);
            stream.WriteLine("Physical memory: " + totalPhysicalBytes);
            stream.WriteLine("Locale: " + localeName);
            stream.WriteLine("------------------------------------------------------------------------------");
            stream.WriteLine("Loaded assemblies: " + assembliesInfo);
            stream.WriteLine("------------------------------------------------------------------------------");

            stream.WriteLine();
            stream.WriteLine("Exception details:");
            stream.WriteLine("------------------------------------------------------------------------------");

            // UnhandledException never passes null here, but WriteCrashLog itself writes "(null)"
            // if it is given one.
            if (ex == null)
            {
                stream.WriteLine("(null)");
            }
            else
            {
                stream.WriteLine(ex.ToString());

                // Enumerate LoaderExceptions if ex is a ReflectionTypeLoadException
                Exception[] loaderExs = null;

                // A ReflectionTypeLoadException keeps the underlying load failures in
                // LoaderExceptions. Each one is written as its own "Secondary exception details"
                // block, and null entries print "(null)".
                if (ex is ReflectionTypeLoadException)
                {
                    ReflectionTypeLoadException rex = (ReflectionTypeLoadException)ex;
                    loaderExs = rex.LoaderExceptions;
                }

                if (loaderExs != null)
                {
                    for (int i = 0; i < loaderExs.Length; ++i)
                    {
                        stream.WriteLine();
                        stream.WriteLine("Secondary exception details:");

                        if (loaderExs[i] == null)
                        {
                            stream.WriteLine("(null)");
                        }
                        else
                        {
                            stream.WriteLine(loaderExs[i].ToString());
                        }
                    }
                }
            }

            stream.WriteLine("------------------------------------------------------------------------------");

            // Flushes explicitly so that the output is written even when the caller's writer does
            // not have AutoFlush on.
            stream.Flush();
        }
        #endregion

    }
}
