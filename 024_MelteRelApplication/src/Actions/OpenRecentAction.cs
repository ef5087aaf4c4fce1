/*
 * Maintains the recent projects menu from a most-recently-used list. Opening or saving a project
 * re-adds its path to the list, saves the list, and rebuilds the menu in reverse list order. Each
 * menu item carries its path in Tag and opens it through OpenProjectLightModeAction, or offers to
 * drop the entry when the file no longer exists. A clear-list item empties and saves the list. The
 * recent items are disabled while the active device is online.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.UIElements;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.Application.Properties;
using MelteRel.Infrastructure.Interface;
using Image = System.Drawing.Image;


namespace MelteRel.Application.Actions
{
    [ActionProvider("SoMoveLite:\\OpenRecentAction")]
    public class OpenRecentAction : ActionBase
    {
        /// <summary>
        /// Created on first use by the MostRecentFiles property, so code should go through that
        /// property rather than this field.
        /// </summary>
        private MostRecentFiles _mostRecentFiles;

        [ServiceDependency(Required = true)]
        public IShellUIService ShellService { get; set; }

        public override bool Execute(object args)
        {
            LoadMenu();
            return true;
        }

        /// <summary>
        /// <see cref="Microsoft.Practices.CompositeUI.Commands.ICommandHandler.Execute"/>
        /// </summary>
        public override void Execute(object sender, object args)
        {
            try
            {
                // Exceptions while rebuilding the menu are logged under this action's id instead
                // of reaching the command caller.
                Execute(args);
            }
            catch (Exception exception)
            {
                Utility.LogException(ActionId, exception);
            }
        }

        internal MostRecentFiles MostRecentFiles
        {
            get { return (_mostRecentFiles ?? (_mostRecentFiles = new MostRecentFiles())); }
        }
        
        /// <summary>
        /// Subscribers of the recent project
        /// </summary>
        /// <param name="sender">event sender </param>
        /// <param name="args"> project event args</param>
        [EventSubscription("Project.ProjectOpen")]
        [EventSubscription("Project.ProjectSaved")]
        public void UpdateRecentProject(object sender, ProjectEventArgs args)
        {
            // AddToMruList ignores a null or empty path, but the menu is still rebuilt and its
            // enabled state reset.
            AddToMruList(args.Data);

            LoadMenu();

            // Recent items are disabled while a project whose active node is online is open, and
            // enabled in every other case.
            if (ProjectService.Project != null && ProjectService.ActiveNode != null)
            {
                if (((IDeviceBase)ProjectService.ActiveNode).IsOnline)
                {
                    SetRecentProjectMenuState(false);
                    return;
                }
            }

            SetRecentProjectMenuState(true);
        }

        /// <summary>
        /// Set the recent project menu state
        /// </summary>
        /// <param name="state"></param>
        private void SetRecentProjectMenuState(bool state)
        {
            UIExtensionSite recentProjectSite = WorkItem.UIExtensionSites["RecentProjects"];
            int siteCount = recentProjectSite.Count;
            // A count of one is the lone disabled "None" entry, which is left untouched.
            if (siteCount == 1)
            {
                return;
            }

            int loopcount = 0;
            // iterate to all recent project 
            foreach (object item in recentProjectSite)
            {
                if (item is ToolStripMenuItem)
                {
                    (item as ToolStripMenuItem).Enabled = state;
                }
                loopcount++;
                // The last two entries are the separator and the clear-list item and are not
                // toggled; for example, three files give five entries, and the loop returns after
                // the third item.
                if (loopcount == siteCount - 2)
                {
                    return;
                }
            }
        }

        private void LoadMenu()
        {
            UIExtensionSite recentProjectSite = WorkItem.UIExtensionSites["RecentProjects"];

            // Retrieve the MRU list
            MostRecentFile[] mnuList = MostRecentFiles.GetFileList();
            // As we reloaded from scratch the file list, we need to reverse them.
            MostRecentFile[] mnuListReversed = new MostRecentFile[mnuList.Length];
            for (int i = 0; i < mnuList.Length; i++)
            {
                // Index i goes to Length - i - 1: with three entries, entry 0 becomes menu item 3
                // and entry 2 becomes menu item 1.
                mnuListReversed[mnuListReversed.Length - i - 1] = mnuList[i];
            }

            // Remove hook
            foreach (ToolStripItem item in recentProjectSite)
            {
                // Handlers are detached from the old items before Clear, so the discarded items no
                // longer reference this action.
                item.Click -= MenuFileOpenRecentFileClick;
            }

            recentProjectSite.Clear();

            // Add as many menu as MRU ...
            int menuIndex = 0;
            foreach (MostRecentFile currentFile in mnuListReversed)
            {
                // Only the first nine items get an ampersand keyboard mnemonic, e.g. "&1 a.psx" up
                // to "&9 ...", while the tenth reads "10 ..." without one.
                System.Windows.Forms.ToolStripMenuItem newMenu = new ToolStripMenuItem((menuIndex<9?"&":"")+(1 + menuIndex).ToString() + " " + Path.GetFileName(currentFile.FilePath));

                newMenu.Tag = currentFile.FilePath;

                newMenu.Click += MenuFileOpenRecentFileClick;
                recentProjectSite.Add(newMenu);
                menuIndex++;
            }

            // An empty list gets a single disabled "None" item and no separator or clear item.
            if (recentProjectSite.Count == 0)
            {
                var mnuFileMRUMenu = new ToolStripMenuItem();
                mnuFileMRUMenu.Text = Resources.Menu_None;
                mnuFileMRUMenu.Enabled = false;

                recentProjectSite.Add(mnuFileMRUMenu);

                return;
            }

            // Add a menu separator
            var menuSeparator = new ToolStripSeparator();
            recentProjectSite.Add(menuSeparator);

            // Add a clear list menu
            var clearMenu = new System.Windows.Forms.ToolStripMenuItem()
            {
                Text = Resources.Menu_OpenRecent_ClearThisList, 
                Image = Resources.Img_Delete,
                ImageTransparentColor = System.Drawing.Color.FromArgb(192, 192, 192), ImageAlign = System.Drawing.ContentAlignment.MiddleCenter, ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None
            };

            recentProjectSite.Add(clearMenu);

            // Hook it.
            clearMenu.Click += ClearListClick;          
        }

        private void ClearListClick(object sender, EventArgs e)
        {
            // The list is cleared only after the user confirms, and the empty list is saved before
            // the menu is rebuilt.
            if (MessageService.Show(Resources.Message_OpenRecent_ClearTheOpenRecentList,
                            Resources.Title_OpenRecent, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                            MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                MostRecentFiles.Clear();
                MostRecentFiles.SaveMruList();

                LoadMenu();
            }
        }

        public void AddToMruList(String filePath)
        {
            if (String.IsNullOrEmpty(filePath))
            {
                return;
            }
            MostRecentFile mostRecentFile = new MostRecentFile(filePath);

            // Removing an existing entry before adding keeps each path in the list only once.
            if (MostRecentFiles.Contains(filePath))
            {
                MostRecentFiles.Remove(filePath);
            }
            MostRecentFiles.Add(mostRecentFile);

            // We always save the list each time we remove/add a MRU
            MostRecentFiles.SaveMruList();
        }

        private void MenuFileOpenRecentFileClick(object sender, EventArgs e)
        {
            ToolStripMenuItem menuClicked = sender as ToolStripMenuItem;

            if (menuClicked != null)
            {
                // Tag holds the full path set in LoadMenu; the menu text shows only the file name.
                string fileNameToLoad = menuClicked.Tag.ToString();

                if (File.Exists(fileNameToLoad))
                {
                    ShellService.RefreshMainClientArea();

                    // The path is passed as a plain string, which OpenProjectLightModeAction wraps
                    // in ActionEventArgs<string>.
                    ActionCatalog.Execute("SoMoveLite:\\OpenProjectLightModeAction", WorkItem, null, fileNameToLoad);

                    ShellService.RefreshMainClientArea();
                }
                else
                {
                    // Don't really know the exact error at this point, so just inform the user
                    if (MessageService.Show(
                        String.Format(Resources.Message_OpenRecent_RemoveMissingFileReference, fileNameToLoad),
                        Resources.Title_OpenRecent, MessageBoxButtons.YesNo, MessageBoxIcon.Question) ==
                        DialogResult.Yes)
                    {
                        // On confirmation the missing path is removed, the list saved and the menu
                        // rebuilt; otherwise the entry stays.
                        MostRecentFiles.Remove(fileNameToLoad);
                        MostRecentFiles.SaveMruList();
                        LoadMenu();
                    }
                }
            }
        }

    }
}
