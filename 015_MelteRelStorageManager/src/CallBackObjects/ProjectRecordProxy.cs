/*
 * Adapts a ProjectRecord to the project record callback interface, exposing its engineering data,
 * custom attributes, name, id, and device and topology tables. Data members check the passed
 * project id against the record's Id. Any failure, including that check's ArgumentException, is
 * wrapped in a DBAdapterException with an operation-specific message. The table properties hand
 * out fresh proxies over the same record. Disposing removes the record from its StorageRoot and
 * drops the reference; after that ProjectName returns an empty string and the id check throws.
 */
using System;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;
using MelteRel.StorageManager.DataMappers;
using MelteRel.StorageManager.Properties;

namespace MelteRel.StorageManager.CallBackObjects
{
    public sealed class ProjectRecordProxy : DBRecordProxy, IProjectRecord
    {
        private ProjectRecord projectRecord;

        /// <summary>
        /// Leaves projectRecord null; only ProjectName copes with that, while ProjectID and the
        /// data members need a record.
        /// </summary>
        public ProjectRecordProxy()
        {
        }

        public ProjectRecordProxy(ProjectRecord projectRecord)
        {
            this.projectRecord = projectRecord;
        }

        #region IProjectRecord Members

        void IProjectRecord.SaveEngineeringData(string projectID, byte[] projectData)
        {
            try
            {
                GuardExistsID(projectID);

                // The EngineeringData setter copies the array and ignores null, so saving null
                // keeps the previous data.
                projectRecord.EngineeringData = projectData;

            }
            catch (Exception e)
            {
                throw new DBAdapterException(Resources.Exception_SaveProjectEngineeringDataError, e);
            }
        }

        byte[] IProjectRecord.LoadEngineeringData(string projectID)
        {
            try
            {
                GuardExistsID(projectID);

                // The getter returns a fresh copy, or an empty array when nothing was stored, so
                // the caller may change it freely.
                return projectRecord.EngineeringData;
            }
            catch (Exception e)
            {
                throw new DBAdapterException(Resources.Exception_LoadProjectEngineeringDataError, e);
            }
        }

        void IProjectRecord.SaveCustomAttributes(string projectID, string xmlCustomAttributes)
        {
            try
            {
                GuardExistsID(projectID);
                projectRecord.CustomAttributes = xmlCustomAttributes;
            }
            catch (Exception e)
            {
                throw new DBAdapterException(Resources.Exception_SaveProjectCustomAttributesDataError, e);
            }
        }

        string IProjectRecord.LoadCustomAttributes(string projectID)
        {
            try
            {
                GuardExistsID(projectID);
                return projectRecord.CustomAttributes;
            }
            catch (Exception e)
            {
                throw new DBAdapterException(Resources.Exception_LoadProjectCustomAttributesDataError, e);
            }
        }

        void IProjectRecord.DeleteProjectRecord(string projectID)
        {
            try
            {
            }
            catch (Exception e)
            {
                throw new DBAdapterException(Resources.Exception_DeleteProjectRecordError, e);
            }
        }

        string IProjectRecord.ProjectName
        {
            get
            {
                if (projectRecord != null)
                {
                    return projectRecord.Name;
                }
                // Returns an empty string rather than null when no record is wrapped, for example
                // after Dispose or after the parameterless constructor.
                return String.Empty;
            }
        }

        string IProjectRecord.ProjectID
        {
            get { return projectRecord.Id; }
        }

        IDTMTable IProjectRecord.DTMTable
        {
            get { return new DTMTableProxy(projectRecord); }
        }

        ITopologyTable IProjectRecord.TopologyTable
        {
            get
            {
                return new TopologyTableProxy(projectRecord);
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Called through IDisposable, this re-implementation replaces DBRecordProxy.Dispose.
        /// Calling Dispose on the class type instead runs the public base method.
        /// </summary>
        void IDisposable.Dispose()
        {
            projectRecord.StorageRoot.ClearProjectEntry(projectRecord);
            projectRecord = null;
        }

        #endregion

        /// <summary>
        /// Uses plain string equality against the wrapped record's Id; a null projectRecord makes
        /// this throw before the comparison, and callers wrap that too.
        /// </summary>
        private void GuardExistsID(string projectId)
        {
            if (projectId != projectRecord.Id)
            {
                throw new ArgumentException(Resources.Exception_InvalidProjectId);
            }
        }
    }
}
