/*
 * Groups device type entries under one library name and version, rejecting nulls and repeats, and
 * returns them ordered by name for display.
 */
using System.Collections.Generic;
using System.Linq;
using OEMFDTContainer.Runtime.DTMCatalogData;

namespace MelteRel.Application.Views
{
    public class DtmLibraryInfo
    {
        public string Name { get; private set; }

        public string Version { get; private set; }

        public List<DeviceTypeInfo> Dtms { get; private set; }

        public DtmLibraryInfo(string name, string version)
        {
            Name = name;
            Version = version;
            Dtms = new List<DeviceTypeInfo>();
        }

        /// <summary>
        /// Returns true only when the entry is appended. A null argument, or one that List.Contains
        /// finds under the type's own equality, leaves the list unchanged and returns false.
        /// </summary>
        public bool AddDtm(DeviceTypeInfo dtmInfo)
        {
            bool added = false;

            // The cast to object turns the null test into a plain reference comparison, so no
            // overloaded == on DeviceTypeInfo is used.
            if ((object)dtmInfo != null && !Dtms.Contains(dtmInfo))
            {
                Dtms.Add(dtmInfo);
                added = true;
            }

            return added;
        }

        public List<DeviceTypeInfo> GetSortedDtmList()
        {
            List<DeviceTypeInfo> sortedDtms = null;

            if (Dtms != null)
            {
                // Builds a new list and leaves Dtms in insertion order. OrderBy is stable, so
                // entries with the same Name keep their relative order.
                sortedDtms = Dtms.OrderBy(x => x.Name).ToList();
            }

            return sortedDtms;
        }
    }
}
