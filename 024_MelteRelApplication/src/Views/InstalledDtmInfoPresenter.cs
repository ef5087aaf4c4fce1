/*
 * Collects installed device DTMs from the catalog, groups them by library and pushes the
 * libraries, sorted by name, to the view. The list is built when the view is attached and rebuilt
 * on each "CatalogUpdateFinish" event, which is delivered on the UI thread. GetDTMByLibrary calls
 * GetDeviceList, which queries the catalog once per bus protocol and filters the results. It then
 * finds each DTM's library through the app settings, falling back to a PS3DB property, and reads
 * each library's version from the registry. The services are injected properties that OnViewSet
 * already uses, so they must be set before the view is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelteRel.Application.Views;
using MelteRel.Infrastructure.Interface;
using MelteRel.Infrastructure.Interface.Services;
using MelteRel.ApplicationBase.Interface.Services;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.EventBroker;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.DTMCatalogData;
using Microsoft.Win32;
using MelteRel.Application.Services;
using System.Configuration;

namespace MelteRel.Application.Views
{
    public class InstalledDtmInfoPresenter : Presenter<IInstalledDtmInfo>
    {
        [ServiceDependency]
        public IActionCatalogService ActionCatalog { get; set; }

        [ServiceDependency]
        public ICatalogService CatalogService { get; set; }

        [ServiceDependency]
        public ICommunicationProtocolService ProtocolService { get; set; }

        [ServiceDependency]
        public IPS3DBService Ps3DbService { get; set; }

        /// <summary>
        /// Fills the view as soon as it is attached, so it shows data before any catalog update
        /// finishes.
        /// </summary>
        protected override void OnViewSet()
        {
            base.OnViewSet();
            List<DtmLibraryInfo> dtmLibraryInfo = GetDTMByLibrary();
            View.ShowInstalledDtmInfo(dtmLibraryInfo);
        }

        [EventSubscription("CatalogUpdateFinish", ThreadOption.UserInterface)]
        public void CatalogUpdated(object sender, EventArgs args)
        {
            // The subscription can fire while no view is set; in that case nothing is rebuilt.
            if (View != null)
            {
                List<DtmLibraryInfo> dtmLibraryInfo = GetDTMByLibrary();
                View.ShowInstalledDtmInfo(dtmLibraryInfo);
            }
        }

        /// <summary>
        /// Get the device type list
        /// </summary>
        /// <param name="filterNonSupportedDevices">whether or not to filter all non supported device types</param>
        /// <returns>a collection of device types, which is unique (e.g. a specific device is not listed more than once)</returns>
        public List<DeviceTypeInfo> GetDeviceList(bool filterNonSupportedDevices)
        {
            List<DeviceTypeInfo> resultSet = new List<DeviceTypeInfo>();

            // Queries per bus protocol, so a device type that several buses support can come back
            // once for each bus.
            foreach (BusProtocolInfo bus in ProtocolService.BusProtocols)
            {
                DeviceTypeInfo[] devices = CatalogService.QueryForDeviceTypeRequiringProtocol(bus);
                for (int i = 0; i < devices.Length; ++i)
                {
                    DeviceTypeInfo device = devices[i];
                    // Keeps only Device-type entries that the PS3DB service supports and whose
                    // Name is not already listed. Deduplication is by Name, so the first bus to
                    // return a name wins: if "X" comes from bus A and again from bus B, A's
                    // instance is kept. Exists scans the whole result each time.
                    if (device.DTMType == DTMType.Device
                        && Ps3DbService.SupportsFdtSoMove(device)
                        && resultSet.Exists(d => device.Name == d.Name) == false)
                    {
                        resultSet.Add(device);
                    }
                }
            }

            return resultSet;
        }

        public List<DtmLibraryInfo> GetDTMByLibrary()
        {
            //Create the list of Libraries
            Dictionary<string, DtmLibraryInfo> libraryInfo = new Dictionary<string, DtmLibraryInfo>();
            // The dictionary finds a library by name; the list is the collection that gets sorted
            // and returned. Both hold the same instances.
            List<DtmLibraryInfo> dtmInstalledLibraryList = new List<DtmLibraryInfo>();

            //Get list of installed Dtm from catalog
            List<DeviceTypeInfo> dtmList = GetDeviceList(true);

            //Get list of Dtm by library from SoMove.exe.config file
            Dictionary<string, List<string>> dtmNameLibraryListFromConfig = GetDtmByLibraryFromConfiguration();

            //Create list of LibrarysInfo by using Catalog and Registery
            if (dtmList != null)
            {
                // DTMs whose lookup returns the same string, an empty one included, share a single
                // library entry.
                foreach (DeviceTypeInfo dtmInfo in dtmList)
                {
                    if (dtmInfo != null)
                    {
                        //Get Library name
                        string libraryName = GetLibraryNameForDtm(dtmNameLibraryListFromConfig, dtmInfo.DTM.ProgID);

                        //Create the library object (and add it to the list) only if it doesn't already exists
                        if (!libraryInfo.ContainsKey(libraryName))
                        {
                            // Reads the version only once per distinct library, when that library
                            // is first seen.
                            string libraryVersion = GetDtmLibraryVersion(libraryName);
                            DtmLibraryInfo dtmLibrary = new DtmLibraryInfo(libraryName, libraryVersion);

                            // The same instance goes into both collections, so AddDtm calls made
                            // through the dictionary show up in the returned list.
                            dtmInstalledLibraryList.Add(dtmLibrary);
                            libraryInfo.Add(libraryName, dtmLibrary);                            
                        }

                        //Add the Dtm to the specific library
                        libraryInfo[libraryName].AddDtm(dtmInfo);
                    }
                }
            }

            // Sorts only the libraries. The DTMs inside each library stay in catalog order until
            // GetSortedDtmList is called.
            return dtmInstalledLibraryList.OrderBy(x => x.Name).ToList();
        }

        /// <summary>
        /// Opens the library's key under the vendor key in HKEY_LOCAL_MACHINE and reads "Version"
        /// from the first subkey that opens; for "Lib" the path ends in "\Lib". The result stays
        /// empty when the key is missing or no subkey opens.
        /// </summary>
        private string GetDtmLibraryVersion(string libraryName)
        {
            string version=string.Empty;
                        
            // Any exception, such as a permission error, is swallowed and the version stays empty.
            try
            {
                string registryNamePath = @"SOFTWARE\Zallanex Electric\" + libraryName;
                RegistryKey libraryReg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(registryNamePath, RegistryKeyPermissionCheck.ReadSubTree);

                if (libraryReg != null)
                {
                    // Subkeys are tried in the order the registry returns them; break stops at the
                    // first one that opens.
                    var subkeys = libraryReg.GetSubKeyNames(); //Normally should have a single subKey

                    foreach (string subkey in subkeys)
                    {                        
                        RegistryKey versionReg = libraryReg.OpenSubKey(subkey, RegistryKeyPermissionCheck.ReadSubTree);

                        if (versionReg != null)
                        {
                            // The as cast yields null when the value is missing or not a string,
                            // so the version can be null as well as empty.
                            version = versionReg.GetValue("Version") as string;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                //Do nothing, nothing log, and return empty string
            }

            return version;
        }

        /// <summary>
        /// Get the Library of a Dtm trough its name
        /// Get Dtm name by serching in the Config file, in case of not founding the name by searching in registery
        /// </summary>
        /// <param name="dtmNameLibraryListFromConfiguration"></param>
        /// <param name="dtmProgId"></param>
        /// <returns></returns>
        private string GetLibraryNameForDtm(Dictionary<string, List<string>> dtmNameLibraryListFromConfiguration, string dtmProgId)
        {
            // Scans the configured libraries in dictionary order and uses the first one whose list
            // holds the exact ProgID. The match is case-sensitive, and a ProgID listed under two
            // libraries goes to whichever comes first.
            bool dtmInConfigFile = false;
            string libraryName=string.Empty;

            foreach(KeyValuePair<string, List<string>> keyValuePair in dtmNameLibraryListFromConfiguration)
            {
                if (keyValuePair.Value.Contains(dtmProgId))
                {
                    libraryName = keyValuePair.Key;
                    dtmInConfigFile = true; 
                    break;
                }
            }

            if(!dtmInConfigFile)
            {
                // Only consulted when no configured library lists the ProgID; the service property
                // "\DtmLibrary" is read for that ProgID.
                libraryName = Ps3DbService.GetPropertyValue(@"\DtmLibrary", dtmProgId);
            }
          
            return libraryName;
        }
        /// <summary>
        /// Get the Dtm by library from the configuration file
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, List<string>> GetDtmByLibraryFromConfiguration()
        {
            // Reads the semicolon-separated "DtmLibrarys" setting, then a setting named after each
            // library that lists its ProgIDs. For example, "A;B;" gives keys A and B, and A =
            // "p1;p2;p1" gives A → [p1, p2]. The "DtmLibrarys" setting has to exist, because Split
            // is called on what Get returns.
            Dictionary<string, List<string>> dtmNameLibraryList = new Dictionary<string, List<string>>();
            
            // RemoveEmptyEntries drops the blanks left by trailing or doubled semicolons.
            string[] dtmLibraryList = ConfigurationManager.AppSettings.Get("DtmLibrarys").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string dtmLibraryName in dtmLibraryList)
            {
                // A library name listed twice merges into one entry.
                if (!dtmNameLibraryList.ContainsKey(dtmLibraryName))
                {
                    dtmNameLibraryList[dtmLibraryName] = new List<string>();
                }

                string dtmNames = ConfigurationManager.AppSettings.Get(dtmLibraryName);
                // A library with no setting of its own keeps an empty list, so it matches no
                // ProgID.
                if (dtmNames!=null)
                {
                    string[] dtmNamesList = dtmNames.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string dtmNameInfo in dtmNamesList)
                    {
                        // Exact-match check, so a ProgID repeated in one setting is stored only
                        // once.
                        if (!dtmNameLibraryList[dtmLibraryName].Contains(dtmNameInfo))
                        {
                            dtmNameLibraryList[dtmLibraryName].Add(dtmNameInfo);
                        }
                    }
                }                
            }

            return dtmNameLibraryList;
        }
        /// <summary>
        /// Only runs the catalog update action in this presenter's WorkItem. The view is rebuilt
        /// only in OnViewSet and CatalogUpdated.
        /// </summary>
        public void UpdateCatalog()
        {
            ActionCatalog.Execute("SoMove:\\Common\\UpdateCatalogAction", WorkItem, null, true);
        }

        public void Close()
        {
            CloseView();
        }
    }
}
