/*
 * Keeps the in-memory list of open ProjectRecords, identified by Id, and passes create, load and
 * save on to ProjectAssembler. It also holds locked FileStreams per file path, so a project file
 * can stay held while it is open. ClearProjectEntry undoes all of this: it drops the record,
 * releases its lock and deletes its extraction folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MelteRel.ApplicationBase.Interface.Exceptions;
using MelteRel.StorageManager.DataMappers;
using MelteRel.StorageManager.Properties;

namespace MelteRel.StorageManager
{
    public class StorageRoot
    {
        /// <summary>
        /// Holds at most one record per Id, because Add ignores a record whose Id is already
        /// listed.
        /// </summary>
        private readonly List<ProjectRecord> projectRecordList = new List<ProjectRecord>();

        /// <summary>
        /// Open, locked streams keyed by the exact path string given to LockProjectFile.
        /// UnLockProjectFile finds an entry only when passed that same string.
        /// </summary>
        private readonly Dictionary<string, FileStream> fileStreamList =
            new Dictionary<string, FileStream>();

        /// <summary>
        /// Creates the folder and creates or truncates the file, then registers a new record named
        /// by the path. IOExceptions are wrapped in DBAdapterException; other exceptions, such as
        /// UnauthorizedAccessException, pass through unchanged.
        /// </summary>
        public ProjectRecord CreateNewProjectRecord(string projectName)
        {
            FileInfo fileInfo = new FileInfo(projectName);
            try
            {
                if (fileInfo.DirectoryName != null)
                {
                    Directory.CreateDirectory(fileInfo.DirectoryName);
                }
                // Create returns an open FileStream, which is disposed at once so the file handle
                // is released.
                fileInfo.Create().Dispose();
            }
            catch (IOException storageExn)
            {
                throw new DBAdapterException(Resources.Exception_CreateProjectError, storageExn);
            }
            ProjectRecord projectRecord = new ProjectRecord(this);
            projectRecord.Name = projectName;
            Add(projectRecord);

            return projectRecord;
        }

        private void Add(ProjectRecord projectRecord)
        {
            foreach (ProjectRecord p in projectRecordList)
            {
                if (p.Id.Equals(projectRecord.Id))
                {
                    return;
                }
            }
            projectRecordList.Add(projectRecord);
        }

        /// <summary>
        /// The Id scan only decides whether List.Remove is called. List.Remove then removes the
        /// first entry equal to the given record under its Equals.
        /// </summary>
        private void Remove(ProjectRecord projectRecord)
        {
            bool bFound = false;
            foreach (ProjectRecord p in projectRecordList)
            {
                if (p.Id.Equals(projectRecord.Id))
                {
                    bFound = true;
                    break;
                }
            }
            if (bFound)
            {
                projectRecordList.Remove(projectRecord);
            }
        }

        /// <summary>
        /// A null result from LoadProject, which covers a missing file or failed validation,
        /// becomes ProjectFileFormatException. A loaded record is attached to this root and listed
        /// unless its Id is already present.
        /// </summary>
        public ProjectRecord LoadProjectRecord(string fileName)
        {
            ProjectRecord record = ProjectAssembler.LoadProject(fileName);
            // LoadProject returns null for a missing file or a failed validation: refused as an
            // invalid project file.
            if (record == null)
            {
                throw new ProjectFileFormatException("Invalid project file");
            }
            record.StorageRoot = this;
            Add(record);
            return record;
        }

        /// <summary>
        /// Linear search by Id. Returns null when no listed record has that Id.
        /// </summary>
        public ProjectRecord GetProjectRecord(string projectId)
        {
            foreach (ProjectRecord p in projectRecordList)
            {
                if (p.Id.Equals(projectId))
                {
                    return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Saves to the record's Name. An Id that is not listed gives a null record, and
        /// dereferencing it throws NullReferenceException.
        /// </summary>
        public void SaveProject(string projectID)
        {
            ProjectRecord projectRecord = GetProjectRecord(projectID);
            ProjectAssembler.SaveProject(projectRecord, projectRecord.Name);
        }

        /// <summary>
        /// The record is renamed first, so later SaveProject calls and the unlock in
        /// ClearProjectEntry use the new path.
        /// </summary>
        public void SaveProjectAs(string projectID, string fileName)
        {
            ProjectRecord projectRecord = GetProjectRecord(projectID);
            projectRecord.Name = fileName;
            ProjectAssembler.SaveProject(projectRecord, fileName);
        }

        /// <summary>
        /// The order of steps is: remove the record from the list, release the lock held under its
        /// Name, then delete its extraction folder.
        /// </summary>
        internal void ClearProjectEntry(ProjectRecord projectRecord)
        {
            Remove(projectRecord);
            UnLockProjectFile(projectRecord.Name);
            ProjectAssembler.CleanTemp(projectRecord.ProjectTempPath);
            GC.Collect();
        }

        /// <summary>
        /// Opens the file and locks its whole length through a FileStream kept in fileStreamList,
        /// replacing any entry for that path. A missing file is skipped, any exception is ignored,
        /// and the method always returns true.
        /// </summary>
        internal bool LockProjectFile(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    FileStream fStream = new FileStream(filePath, FileMode.Open);
                    fStream.Lock(0, fStream.Length);
                    fileStreamList[filePath] = fStream;
                }
            }
            catch(Exception )
            {
                
            }
            return true;
        }
        /// <summary>
        /// Unlocks and disposes the stream stored for this exact path and removes the entry. Errors
        /// are swallowed and the result is always true.
        /// </summary>
        internal bool UnLockProjectFile(string fileName)
        {
            if ( fileStreamList != null && fileStreamList.ContainsKey(fileName))
            {
               
                try
                {
                    FileStream fStream = fileStreamList[fileName];
                    fStream.Unlock(0, fStream.Length);
                    fStream.Dispose();
                    fStream = null;
                    fileStreamList.Remove(fileName);
                }
                catch (Exception )
                {
                    
                }
            }
            return true;
        }
    }
}
