/*
 * Keeps a list of up to ten recently used file paths and stores it as XML in the program data
 * directory. Each public member except Files, MaxCount and SaveMruList first reads the stored list
 * if it has not been read yet, so the file is read only once per instance. Entries are matched by
 * path, ordinally and ignoring case. SaveMruList writes the current list back and does nothing
 * until the list has been read.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using MelteRel.ApplicationBase.Common;
using System.Collections.Generic;
using System.Diagnostics;

namespace MelteRel.Application.Actions
{
    
    class MostRecentFiles
    {
        const int MAX_COUNT = 10;
        const string RECENT_FILE = "recentfiles.xml";
        readonly string recentFilePath;
        
        /// <summary>
        /// The head of the queue is the oldest entry added, so Dequeue always drops the least
        /// recently added path.
        /// </summary>
        Queue<MostRecentFile> _files = new Queue<MostRecentFile>();
        public MostRecentFiles()
        {
            recentFilePath = Path.Combine(Utility.ProgramDataDirectory, RECENT_FILE);
        }

        public Queue<MostRecentFile> Files
        {
            get { return _files; }
            set { _files = value; }
        }
        public bool Loaded { get; private set; }

        public int Count
        {
            get
            {
                if (!Loaded)
                {
                    LoadMruList();
                }
                return _files.Count;
            }
        }

        public int MaxCount
        {
            get { return MAX_COUNT; }
        }

        public MostRecentFile[] GetFileList()
        {
            if (!Loaded)
            {
                LoadMruList();
            }
            MostRecentFile[] files;
            // Copying to an array gives callers a snapshot in oldest-first order that they can
            // change without touching the queue.
            object[] objFiles = _files.ToArray();

            files = new MostRecentFile[objFiles.Length];
            objFiles.CopyTo(files, 0);

            return files;
        }

        public void Remove(string filePath)
        {
            if (!Loaded)
            {
                LoadMruList();
            }

            if (!Contains(filePath))
            {
                return;
            }

            // Building a new queue keeps the remaining entries in their original order and drops
            // every entry that matches the path.
            Queue<MostRecentFile> newFiles = new Queue<MostRecentFile>();            
            foreach (MostRecentFile file in _files)
            {
                if (String.Compare(file.FilePath, filePath, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    newFiles.Enqueue(file);
                }
            }
            _files = newFiles; 
        }

        public bool Contains(string filePath)
        {
            if (!Loaded)
            {
                LoadMruList();
            }
            foreach (MostRecentFile file in _files)
            {
                if (String.Compare(file.FilePath, filePath, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        public void Add(MostRecentFile mrf)
        {
            if (!Loaded)
            {
                LoadMruList();
            }

            // A path already in the list is neither added again nor moved. Example: with ten
            // entries, adding a new path makes eleven, and one Dequeue drops the oldest, leaving
            // ten.
            if (!Contains(mrf.FilePath))
            {
                _files.Enqueue(mrf);
                while (_files.Count > MAX_COUNT)
                {
                    _files.Dequeue();
                }
            }                
        }        

        public void Clear()
        {
            if (!Loaded)
            {
                LoadMruList();
            }
            // The loop runs over a snapshot because Remove replaces _files on each call.
            MostRecentFile[] files = GetFileList();
            foreach (MostRecentFile file in files)
            {
                Remove(file.FilePath);
            }
        }

        public void SaveMruList()
        {
            try
            {
                // Writing only after a read means a list that was never loaded cannot overwrite
                // the stored file.
                if (Loaded)
                {
                    List<MostRecentFile> files = new List<MostRecentFile>();
                    files.AddRange(_files);

                    XmlSerializer serializer = new XmlSerializer(files.GetType());

                    using (StreamWriter sw = new StreamWriter(recentFilePath))
                    {
                        serializer.Serialize(sw, files);
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("Exception when saving the recent project list: " + e.Message);
            }
        }

        void LoadMruList()
        {
            try
            {
                // Loaded must be set before Clear, because Clear and the methods it calls check
                // Loaded and would otherwise call LoadMruList again without end.
                Loaded = true;

                Clear(); 

                if (!File.Exists(recentFilePath))
                {
                    return;
                }
                
                List <MostRecentFile> files = new List<MostRecentFile>();
                XmlSerializer serializer = new XmlSerializer(files.GetType());

                using (StreamReader sr = new StreamReader(recentFilePath, Encoding.UTF8))
                using (XmlReader reader = XmlReader.Create(sr, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    // If the root is not a list of entries, the cast gives null and the queue
                    // stays empty.
                    files = serializer.Deserialize(reader) as List<MostRecentFile>;
                    if (files != null)
                    {
                        foreach (var file in files)
                        {
                            _files.Enqueue(file);                                                    
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("Exception when loading recent project list: " + e.Message);
                // After a failure the list is left empty, and Loaded stays true, so this instance
                // does not try to read the file again.
                Clear();
            }
        }
    }



    public class MostRecentFile
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create each entry while
        /// reading.
        /// </summary>
        public MostRecentFile()
        {}

        public MostRecentFile(string filePath)
        {
            this.FilePath = filePath;
        }
        public string FilePath{ get; set; }
    }
}
