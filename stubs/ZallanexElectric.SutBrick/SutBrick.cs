// Stand-in for the maker's ZallanexElectric.SutBrick library: usage counters that count only while
// the user allows the improvement programme. The counters stay in a file on this machine; nothing
// is sent anywhere.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using ZallanexElectric.SutContracts;

namespace ZallanexElectric.SutBrick
{
    public class SutUploadAllowedChangedEventArgs : EventArgs
    {
        public SutUploadAllowedChangedEventArgs(bool uploadAllowed)
        {
            UploadAllowed = uploadAllowed;
        }

        public bool UploadAllowed { get; private set; }
    }

    /// <summary>
    /// Watches the user's choice about the improvement programme: the DWORD value
    /// "SutUploadAllowed" under HKCU\Software\Zallanex Electric\ImprovementProgram (absent = not
    /// allowed). Subscribers are told when the choice changes; it is looked at every five seconds.
    /// </summary>
    public static class ImprovementProgramWatcher
    {
        private const string KeyPath = @"Software\Zallanex Electric\ImprovementProgram";
        private const string ValueName = "SutUploadAllowed";
        private static EventHandler<SutUploadAllowedChangedEventArgs> changed;
        private static Timer timer;
        private static bool lastSeen;

        public static bool IsSutUploadAllowed
        {
            get
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath))
                {
                    object value = key == null ? null : key.GetValue(ValueName);
                    return value is int && (int)value != 0;
                }
            }
        }

        public static event EventHandler<SutUploadAllowedChangedEventArgs> SutUploadAllowedChanged
        {
            add
            {
                lock (KeyPath)
                {
                    changed += value;
                    if (timer == null)
                    {
                        lastSeen = IsSutUploadAllowed;
                        timer = new Timer(Poll, null, 5000, 5000);
                    }
                }
            }
            remove
            {
                lock (KeyPath)
                {
                    changed -= value;
                }
            }
        }

        private static void Poll(object state)
        {
            bool now = IsSutUploadAllowed;
            EventHandler<SutUploadAllowedChangedEventArgs> handlers;
            lock (KeyPath)
            {
                if (now == lastSeen)
                {
                    return;
                }
                lastSeen = now;
                handlers = changed;
            }
            if (handlers != null)
            {
                handlers(null, new SutUploadAllowedChangedEventArgs(now));
            }
        }
    }

    /// <summary>
    /// Adds to named usage counters, one file per counter group in the user's local application
    /// data folder ("name=value" lines). Calls made while the improvement programme is not allowed
    /// are dropped.
    /// </summary>
    public class SutConnect
    {
        private readonly object sync = new object();

        public string CounterFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    @"Zallanex Electric", "UsageCounters");
            }
        }

        public void IncreaseProductCounter(GroupSelector group, string counterName, double increment)
        {
            if (group == null || string.IsNullOrEmpty(counterName) || !ImprovementProgramWatcher.IsSutUploadAllowed)
            {
                return;
            }

            lock (sync)
            {
                Directory.CreateDirectory(CounterFolder);
                string file = Path.Combine(CounterFolder, group + ".txt");
                var counters = new SortedDictionary<string, double>(StringComparer.Ordinal);
                if (File.Exists(file))
                {
                    foreach (string line in File.ReadAllLines(file))
                    {
                        int eq = line.LastIndexOf('=');
                        double value;
                        if (eq > 0 && double.TryParse(line.Substring(eq + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                        {
                            counters[line.Substring(0, eq)] = value;
                        }
                    }
                }

                double current;
                counters.TryGetValue(counterName, out current);
                counters[counterName] = current + increment;

                var lines = new List<string>();
                foreach (KeyValuePair<string, double> pair in counters)
                {
                    lines.Add(pair.Key + "=" + pair.Value.ToString(CultureInfo.InvariantCulture));
                }
                File.WriteAllLines(file, lines.ToArray());
            }
        }
    }
}
