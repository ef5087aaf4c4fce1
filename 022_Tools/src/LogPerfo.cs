/*
 * Records nested timing sequences in memory and writes them as a tab-separated text file when
 * logging ends. InitializeLog must run first: it reads the output path and the maximum level from
 * logConfig.xml and creates the shared list and dictionary. LogUCEntry starts a Sequence for an
 * Id, with a depth equal to the number of Ids still open. LogUCExit stops it and frees the Id, and
 * DisposeLog writes a header and one row per Sequence in start order. Every public method carries
 * Conditional("LOGPERFO"), so calls to them are dropped from callers compiled without that symbol.
 */
using CommonTools.Application;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;

namespace Tools
{
    public static class LogPerfo
    {
        /// <summary>
        /// Sequences in start order, kept after they stop so DisposeLog can write them; null before
        /// InitializeLog and again after DisposeLog.
        /// </summary>
        private static List<Sequence> dicoLogInProcess;
        /// <summary>
        /// Sequences still open, keyed by Id; its count at entry time becomes the depth of the new
        /// Sequence.
        /// </summary>
        private static Dictionary<string, Sequence> LogIdInProgress;
        private static StreamWriter writer;
        private static string filePath;
        /// <summary>
        /// Entries whose level is above this are ignored; it stays 0 if the configured value does
        /// not parse, so only level 0 entries are kept.
        /// </summary>
        private static ushort perfoLevelSupported;
        private static string appId;
        private static long initRamComsuption;
        private const string _APP_DATA_KEY = "Data";
        private const string _DEFAULT_VENDOR_NAME = "Zallanex Electric";

        [Conditional("LOGPERFO")]
        public static void InitializeLog(string dtmName)
        {
            appId = dtmName;
            // Stored in KB.
            initRamComsuption = Environment.WorkingSet / 1024;
            dicoLogInProcess = new List<Sequence>();
            LogIdInProgress = new Dictionary<string, Sequence>();
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver keeps the loader from fetching external resources that the config
            // file references.
            xmlDoc.XmlResolver = null;

            // The config file name is appended with no separator added, straight after the folder
            // string returned by GetAppInformation.
            xmlDoc.Load(string.Format("{0}logConfig.xml", ApplicationInformation.GetAppInformation(_DEFAULT_VENDOR_NAME, appId, _APP_DATA_KEY)));

            var confFile = xmlDoc.SelectSingleNode("Configuration");
            // The Configuration root needs a File element with a path attribute and a PerfoLevel
            // element with a level attribute; if either is missing, dereferencing the null node
            // throws here.
            filePath = confFile.SelectSingleNode("File").Attributes["path"].Value;
            ushort.TryParse(confFile.SelectSingleNode("PerfoLevel").Attributes["level"].Value, out perfoLevelSupported);
        }

        [Conditional("LOGPERFO")]
        public static void DisposeLog()
        {
            // The null check makes a repeated call, or a call made before InitializeLog, do
            // nothing, because the list is set to null below.
            if (dicoLogInProcess != null)
            {
                InitAndWriteHeader();
                WriteInFileNoDeep();
                dicoLogInProcess = null;
                writer.Close();
            }
        }

        /// <summary>
        /// The overloads without an Id record nothing.
        /// </summary>
        [Conditional("LOGPERFO")]
        public static void LogUCEntry(string UCName, ushort level, string remarks)
        {
        }
        [Conditional("LOGPERFO")]
        public static void LogUCEntry(string UCName, ushort level)
        {
        }


        [Conditional("LOGPERFO")]
        public static void LogUCEntry(string Id, string UCName, ushort level)
        {
            // Forwards with an empty remark.
            LogUCEntry(Id, UCName, level, string.Empty);
        }
		
        [Conditional("LOGPERFO")]
        public static void LogUCEntry(string Id, string UCName, ushort level, string remarks)
        {
            // WARNING  LogIdInProgress : check thread concurrent access  List and Directionnary class are not thread safe !
            lock (Id)
            {
                // Any exception, such as null collections when InitializeLog was not called, is
                // swallowed so that logging does not interrupt the caller.
                try
                {
                    if (level <= LogPerfo.perfoLevelSupported)
                    {
                        // Depth is the number of Ids open before this one: with "A" still open,
                        // entering "B" gives depth 1.
                        Sequence seq = new Sequence(Id, UCName, level, remarks, (ushort)LogIdInProgress.Count);

                        // For a duplicate Id the first open Sequence is kept and the new one is
                        // added to neither collection.
                        if (!LogIdInProgress.ContainsKey(Id))
                        {
                            dicoLogInProcess.Add(seq);
                            LogIdInProgress.Add(Id, seq);

                            //Find out the deepest level :
                            if (deepMax < LogIdInProgress.Count)
                            {
                                // deepMax is the greatest number of Ids open at once;
                                // WriteInFileDeep uses it to pad columns.
                                deepMax = (ushort)LogIdInProgress.Count;
                            }
                        }
                        else
                        {
                            seq.remarks = "A timer with the same Id was already launch, conflict during stop may occurs";
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        [Conditional("LOGPERFO")]
        public static void LogUCExit(string Id)
        {
            // WARNING  LogIdInProgress : check thread concurrent access  List and Directionnary class are not thread safe !
            lock (Id)
            {
                try
                {
                    // Unknown Ids, and Ids that have already exited, are ignored.
                    if (LogIdInProgress.ContainsKey(Id))
                    {
                        // Removing the Id lets it be reused and lowers the depth given to later
                        // entries.
                        LogIdInProgress[Id].StopSequence();
                        LogIdInProgress.Remove(Id);
                    }
                }
                catch (Exception)
                {
                }
                    
            }
        }

        private static void InitAndWriteHeader()
        {
            try
            {
                // The StreamWriter overwrites any existing file at filePath; failures here are
                // swallowed.
                writer = new StreamWriter(filePath);
                writer.WriteLine("----------------------------------------");
                writer.WriteLine("    ");
                writer.WriteLine("Test Performance start at :" + DateTime.Now.ToString());
                writer.WriteLine("Machine Name : " + Environment.MachineName);
                writer.WriteLine("Number of Processors : " + Environment.ProcessorCount.ToString());
#warning This is not supported by mono
                writer.WriteLine("OS Version : " + Environment.OSVersion?.ToString());
                writer.WriteLine("DTM : " + appId);
                writer.WriteLine("    ");
                writer.WriteLine("Process RAM comsuption : " + initRamComsuption.ToString() + " KB");
                writer.WriteLine("    ");
                writer.WriteLine("----------------------------------------");
                writer.WriteLine("    ");
            }
            catch
            {

            }
        }

        private static ushort deepMax;
        /// <summary>
        /// Indents each name by its depth and pads after it with deepMax minus depth tabs so the
        /// remarks line up: with deepMax 3 and depth 1, two tabs come before the name and two after
        /// it.
        /// </summary>
        private static void WriteInFileDeep()
        {
            string headers = "\tFunction";
            for (ushort i = 0; i < deepMax; i++)
            {
                headers += "\t";
            }
            headers += "Remarks\tRAM Comsuption (KB)\tDuration (ms)";
            writer.WriteLine(headers);
            foreach (Sequence seq in dicoLogInProcess)
            {
                string tabName = "\t";
                string backWords = string.Empty;
                
                for (ushort i = 0; i < (deepMax - seq.deep); i++)
                {
                    backWords += "\t";
                }

                for (ushort i = 0; i < seq.deep; i++)
                {
                    tabName += "\t";
                }


                if (seq.state == State.Stop)
                {
                    // RAMComsuption holds bytes, so it is divided by 1024 for KB; the last field
                    // is the second of the start time.
                    writer.WriteLine(tabName + seq.name + backWords + seq.remarks + "\t" + (seq.RAMComsuption / 1024d).ToString() + "\t" + ((ulong)seq.duration).ToString() + "\t"+seq.time.Second);
                }
                else
                {
                    writer.WriteLine(tabName + seq.name + backWords + "Sequence started but never stopped");
                }
            }
        }
        /// <summary>
        /// Written by DisposeLog: each row starts with its depth number and indents the name by
        /// seven spaces per level.
        /// </summary>
        private static void WriteInFileNoDeep()
        {
            string headers = "\tFunction"+"\t";
            headers += "Remarks\tRAM Comsuption (KB)\tDuration (ms)";
            writer.WriteLine(headers);
            foreach (Sequence seq in dicoLogInProcess)
            {
                string tabName = "\t";

                for (ushort i = 0; i < seq.deep; i++)
                {
                    tabName += "       ";
                }

                if (seq.state == State.Stop)
                {
                    // The last field is the start time's second, then a dot, then its millisecond.
                    writer.WriteLine(seq.deep.ToString()+tabName + seq.name + "\t" + seq.remarks + "\t" + (seq.RAMComsuption / 1024d).ToString() + "\t" + ((ushort)seq.duration).ToString() + "\t" + seq.time.Second+"."+seq.time.Millisecond);
                }
                else
                {
                    // A Sequence that was never exited gets this marker instead of figures.
                    writer.WriteLine(seq.deep.ToString() + tabName + seq.name + "\tSequence started but never stopped");
                }
            }
        }
    }
}
