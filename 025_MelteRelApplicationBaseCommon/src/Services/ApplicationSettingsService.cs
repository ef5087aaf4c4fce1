namespace MelteRel.ApplicationBase.Common.Services
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.IO;
    using System.Windows.Forms;
    using Microsoft.Practices.CompositeUI;
    using Microsoft.Practices.CompositeUI.EventBroker;
    using Microsoft.Practices.CompositeUI.UIElements;
    using Microsoft.Practices.ObjectBuilder;
    using ZallanexElectric.Cet.LookAndFeel;

    /// <summary>
    ///     A service that maintains application settings and controls persistence
    /// </summary>
    public class ApplicationSettingsService : MelteRel.ApplicationBase.Interface.Services.IApplicationSettingsService
    {
        /// <summary>
        /// Providers are searched in the order they were added, so the first registered provider
        /// that holds a property of a given name wins in GetInformation.
        /// </summary>
        private readonly List<SettingsBase> settingsProviders = new List<SettingsBase>();

        private ILookAndFeel lookandFeelService;

        private WorkItem rootWorkItem;

        private List<string> historyList;
        /// <summary>
        /// The history file lives in the user's own application data folder, which that user can
        /// write, so each user keeps one recent-projects list.
        /// </summary>
        private readonly string historyPath = Path.Combine(Application.LocalUserAppDataPath, "History.txt");
        private const int maxHistoryEntries = 10;
        private readonly Dictionary<string, string> customInformationList;

        /// <summary>
        /// This is the entity holds the generic tool settings information.
        /// </summary>
        private MelteRel.ApplicationBase.Common.DataObjects.ToolHostSettings ser = new MelteRel.ApplicationBase.Common.DataObjects.ToolHostSettings();

        /// <summary>
        /// Published with global scope, so subscribers anywhere in the WorkItem tree receive
        /// history selections; the empty default handler lets it be raised with no null check.
        /// </summary>
        [EventPublicationAttribute("HistoryItemSelected", PublicationScope.Global)]
        public event EventHandler FileHistorySelect = (d, e) => { };

        [InjectionConstructor]
        public ApplicationSettingsService()
        {
            customInformationList = new Dictionary<string, string>();
        }

        ///<summary>
        ///Root WorkItem instance
        ///</summary>
        [ServiceDependency(Required = true)]
        public WorkItem RootWorkItem
        {
            set { rootWorkItem = value; }
        }

        public ILookAndFeel LookandFeelService
        {
            set { lookandFeelService = value; }
        }

        /// <summary>
        /// Registers settings providers (typically user setting classes)
        /// </summary>
        /// <param name="settings"></param>
        public void AddProvider(SettingsBase settings)
        {
            settingsProviders.Add(settings);
        }

        /// <summary>
        /// Saves UI layout using <see cref="Microsoft.Practices.CompositeUI.WinForms.UIExtensionSiteWithLayout.SaveLayout()"/>.
        /// </summary>
        public void SaveUILayout()
        {
            // ToolStripManager.SaveSettings needs a live form; before the look-and-feel service or
            // its main form exists there is nothing to save.
            if (lookandFeelService != null && lookandFeelService.MainForm != null)
            {
                ToolStripManager.SaveSettings(lookandFeelService.MainForm);
            }
        }

        /// <summary>
        /// Restore the saved UI layout.
        /// </summary>
        public void LoadUILayout()
        {
            if (lookandFeelService != null)
            {
                Form mainForm = lookandFeelService.MainForm;
            }
        }

        /// <summary>
        /// Checks if there exists at least one persistent control
        /// that has changes not yet saved.
        /// </summary>
        /// <returns>
        /// true if some settings weren't saved and auto save is off for the registers control.
        /// false if all settings were stored already
        /// </returns>
        public bool SaveRequired()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Adds a key/control pair to the persistence.  Designers
        /// can call this at design time and that way it's easy to
        /// write a service to persist any changes in the data set
        /// handled by a certain control
        /// </summary>
        /// <param name="ctrl">the persistent control</param>
        /// <param name="key">the key for retrieving data from this control again</param>
        /// <returns>if control was added successfully or not</returns>
        public bool AddPersistentEntry(Control ctrl, string key)
        {
            throw new NotImplementedException();
        }

        public bool AddInformation(string key, string data)
        {
            // Adds the key when new and then overwrites it either way, so a repeated key keeps
            // only the latest data and the call always returns true.
            if (customInformationList.ContainsKey(key) == false)
            {
                customInformationList.Add(key, data);
            }
            customInformationList[key] = data;

            return true;
        }

        public T GetInformation<T>(string key)
        {
            if (customInformationList.ContainsKey(key))
            {
            }

            // Values come only from the registered settings providers, matched by exact property
            // name; with no provider or no match the result is default(T), for example null for
            // string.
            if (settingsProviders.Count != 0)
            {
                foreach (SettingsBase settingBase in settingsProviders)
                {
                    foreach (SettingsPropertyValue settingValue in settingBase.PropertyValues)
                    {
                        if (settingValue.Name == key)
                        {
                            // A direct cast, so asking for a type that differs from the stored
                            // property type throws InvalidCastException.
                            return (T)settingValue.PropertyValue;
                        }
                    }
                }
            }

            return default(T);
        }

        public bool ConsistsInformation(string key)
        {
            // Reports only keys stored through AddInformation, not names held by the settings
            // providers.
            return customInformationList.ContainsKey(key);
        }

        [EventSubscriptionAttribute("MainScreenActive")]
        public void ShellLoaded(object sender, EventArgs args)
        {
            if (lookandFeelService != null)
            {
                Form mainForm = lookandFeelService.MainForm;
            }
        }

        /// <summary>
        /// (events) When tool is about to shutdown, store the UI layout
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        [EventSubscriptionAttribute("topic://Tool/Exit")]
        public void ToolExit(object sender, EventArgs args)
        {
            if (lookandFeelService != null)
            {
                Form mainForm = lookandFeelService.MainForm;
                if (mainForm != null)
                {
                    // Toolbar layout is stored on exit only when a main form exists.
                    ToolStripManager.SaveSettings(mainForm);
                }
            }
        }

        /// <summary>
        /// (events) When a project is opened
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [EventSubscriptionAttribute("Project.ProjectOpen")]
        public void HistoryUpdate(object sender, MelteRel.ApplicationBase.Interface.ProjectEventArgs e)
        {
        }

        #region History

        /// <summary>
        /// Reads data from the Hsitory.txt file and populates the history list
        /// </summary>
        public void LoadHistory()
        {
            List<string> history = new List<string>();
            // With no history file, the history menus are left as they are.
            if (!File.Exists(historyPath))
            {
                return;
            }

            // Blank lines are skipped, so empty entries in the file never reach the list.
            using (StreamReader sr = new StreamReader(historyPath))
            {
                while (sr.Peek() >= 0)
                {
                    string historyString = sr.ReadLine();
                    if (!string.IsNullOrEmpty(historyString))
                    {
                        history.Add(historyString);
                    }
                }
            }

            // The lines just read become historyList, and the menu is rebuilt from it.
            historyList = history;
            RefreshHistoryMenus();
        }

        /// <summary>
        /// Saves the entire history list to the Hsitory.txt file
        /// </summary>
        public void SaveHistoryToFile()
        {
            // Opened without append, so the file is always overwritten; a null or empty list
            // leaves an empty file.
            using (StreamWriter sw = new StreamWriter(historyPath, false))
            {
                if (historyList != null)
                {
                    if (historyList.Count > 0)
                    {
                        foreach (var item in historyList)
                        {
                            sw.WriteLine(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds an item to the history list. Performs logic to make sure that the list never exceeds maximum entries
        /// </summary>
        /// <param name="historyItem"></param>
        public void AddItemToHistoryList(string historyItem)
        {
            if (historyList == null)
            {
                historyList = new List<string>();
            }

            if (!string.IsNullOrEmpty(historyItem))
            {
                // Every existing copy of the item is removed first, so a project appears at most
                // once and reopening it moves it to the top.
                while (historyList.Contains(historyItem))
                {
                    historyList.RemoveAt(historyList.IndexOf(historyItem));
                }

                // Move down the rest if current number of history items exceeding overall history items amount
                if (historyList.Count >= maxHistoryEntries)
                {
                    // Trimming starts at index maxHistoryEntries - 1, dropping the oldest entries so
                    // the insert below leaves exactly maxHistoryEntries.
                    historyList.RemoveRange(maxHistoryEntries - 1, (historyList.Count - maxHistoryEntries + 1));
                }

                // Add new history item to first position
                historyList.Insert(0, historyItem);
            }
        }

        /// <summary>
        /// Removes all of the history menus in the CSE Base Shel and rebuilds it using the history list
        /// </summary>
        private void RefreshHistoryMenus()
        {
            UIExtensionSite uiSite = rootWorkItem.UIExtensionSites["History"];
            // The History site is cleared before items are added, so a refresh replaces the menu
            // instead of appending duplicates; rootWorkItem must already be injected.
            uiSite.Clear();

            if (historyList != null)
            {
                foreach (var item in historyList)
                {
                    var recentHistoryItem = new ToolStripMenuItem(item);
                    uiSite.Add(recentHistoryItem);
                    recentHistoryItem.Click += this.OnHistoryItemSelected;
                }
            }
        }

        private void OnHistoryItemSelected(object sender, EventArgs args)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            if (menuItem != null)
            {
                // The menu text is the stored history string, passed on as the project identifier
                // for subscribers.
                FileHistorySelect(sender, new MelteRel.ApplicationBase.Interface.ProjectEventArgs(menuItem.Text));
            }
        }

        #endregion
    }
}
