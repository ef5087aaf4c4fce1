/*
 * Shows application help files and builds device-specific help menus. GetApplicationHelpPath turns
 * a format string from application settings into a culture-specific file path, and the DisplayHelp
 * and DisplayMessageBoxWithHelp overloads either open that file or report that it is missing
 * through the message box service. For devices, GetHelpMenu fetches XML from the IPS3DBService,
 * deserializes it into HelpProviders, and ConstructMenu turns it into nested menu items whose tags
 * hold file paths. BuildDeviceHelpLinks moves those items into the "DeviceHelpMenuHolder" site,
 * RemoveDeviceHelpLinks takes them out again, and the menuBuilt flag keeps to one build between
 * the two calls. Clicking a file item opens it through the shell, and launched process ids are
 * tracked per path.
 */
namespace MelteRel.ApplicationBase.Common.Services
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    using Microsoft.Practices.CompositeUI;
    using Microsoft.Practices.ObjectBuilder;

    using MelteRel.ApplicationBase.Common.DataObjects.DeviceHelpData;
    using MelteRel.ApplicationBase.Common.Properties;
    using MelteRel.ApplicationBase.Interface.Services;
    using MelteRel.Infrastructure.Interface.Services;

    /// <summary>
    /// Custom class for managing help, about, changelog, read me, etc windows
    /// </summary>
    [Service(typeof(IHelpService))]
    public class HelpService : IHelpService
    {
        private readonly IApplicationSettingsService appSettingsService;
        /// <summary>
        /// This is looked up in GetHelpMenu instead of being injected, and CreateToolStripMenu
        /// reads it, so menu items can only be created after GetHelpMenu has set it.
        /// </summary>
        private IPS3DBService pS3DbService;

        private readonly IMessageBoxService messageService;

        /// <summary>
        /// This settings key holds a format string with a {0} placeholder for a culture name.
        /// </summary>
        private const string APP_HELP_PATH = "ApplicationHelpPath";

        private readonly WorkItem workItem;

        /// <summary>
        /// This is set to true before the menu is built, even if the menu or the site turns out to
        /// be missing, so a failed build is not retried until RemoveDeviceHelpLinks resets it.
        /// </summary>
        private bool menuBuilt = false;

        /// <summary>
        /// Maps each opened file path to the id of the last process started for it, so a click can
        /// tell whether that file is still open.
        /// </summary>
        private Dictionary<string, int> processIdDict = new Dictionary<string, int>();

        [InjectionConstructor]
        public HelpService([ServiceDependency(Required = true)]WorkItem workItem, [ServiceDependency(Required = true)] IApplicationSettingsService appSettingsService, [ServiceDependency(Required = true)]IMessageBoxService messageService)
        {
            this.appSettingsService = appSettingsService;
            this.messageService = messageService;
            this.workItem = workItem;
        }

        /// <summary>
        /// Displays the message box with help.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="caption">The caption.</param>
        /// <param name="buttons">The buttons.</param>
        /// <param name="icon">The icon.</param>
        /// <param name="defaultButton">The default button.</param>
        /// <param name="helpNavigator">The help navigator.</param>
        /// <param name="helpTopic">The help keyword.</param>
        public void DisplayMessageBoxWithHelp(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, HelpNavigator helpNavigator, string helpTopic)
        {
            string strFile = this.GetApplicationHelpPath();
            // GetApplicationHelpPath returns null when no help file name is configured, and
            // File.Exists returns false for null, so that case also ends in the not-found message.
            if (!File.Exists(strFile))
            {
                this.messageService.Show(
                    string.Format(Resources.Message_HelpFileNotFound, strFile),
                    Resources.Title_Help,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                return;
            }

            // The help file path, navigator and topic are passed along so the message box can
            // offer help for this message.
            this.messageService.Show(text, caption, buttons, icon, defaultButton, strFile, helpNavigator, helpTopic);            
        }

        /// <summary>
        /// Displays the help.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="helpNavigator">The help navigator.</param>
        /// <param name="helpTopic">The help keyword.</param>
        public void DisplayHelp(Control parent, HelpNavigator helpNavigator, string helpTopic)
        {
            string strFile = this.GetApplicationHelpPath();
            if (!File.Exists(strFile))
            {
                this.messageService.Show(
                    string.Format(Resources.Message_HelpFileNotFound, strFile),
                    Resources.Title_Help,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                return;
            }

            Help.ShowHelp(parent, strFile, helpNavigator, helpTopic); 
        }

        /// <summary>
        /// Displays the help.
        /// </summary>
        /// <param name="helpNavigator">The help navigator.</param>
        /// <param name="helpTopic">The help keyword.</param>
        public void DisplayHelp(HelpNavigator helpNavigator, string helpTopic)
        {
            string strFile = this.GetApplicationHelpPath();
            if (!File.Exists(strFile))
            {
                this.messageService.Show(
                    string.Format(Resources.Message_HelpFileNotFound, strFile),
                    Resources.Title_Help,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                return;
            }

            Help.ShowHelp(null, strFile, helpNavigator, helpTopic);
        }

        /// <summary>
        /// Displays the help.
        /// </summary>
        /// <param name="contextId">The contextId.</param>
        /// <param name="helpTopic">The help keyword.</param>
        public void DisplayHelp(string contextId, string helpTopic)
        {
            string strFile = this.GetApplicationHelpPath();

            // Unlike the overloads above, this one also checks for an empty path before
            // File.Exists.
            if (!string.IsNullOrEmpty(strFile) && File.Exists(strFile))
            {
                // The context id takes precedence and is used as a topic id, a help topic is used
                // only when there is no context id, and the default page is used when neither is
                // given.
                if (!string.IsNullOrEmpty(contextId))
                {
                    Help.ShowHelp(null, strFile, HelpNavigator.TopicId, contextId);
                }
                else if (!string.IsNullOrEmpty(helpTopic))
                {
                    Help.ShowHelp(null, strFile, (helpTopic));
                }
                else
                {
                    // This is the same default topic that KeyBoardListener requests on its help
                    // key.
                    Help.ShowHelp(null, strFile, HelpNavigator.Topic, "FDT_-_SoMove_Online_Help_D-SE-0019013.htm");
                }
            }
            else
            {
                this.messageService.Show(
                    string.Format(Resources.Message_HelpFileNotFound, strFile),
                    Resources.Title_Help,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Displays the help.
        /// </summary>
        /// <param name="contextId">The contextId.</param>
        public void DisplayHelp(string contextId)
        {
            // Passing null for the topic means an empty context id falls through to the default
            // page.
            this.DisplayHelp(contextId, null);
        }

        /// <summary>
        /// Displays the help.
        /// </summary>
        public void DisplayHelp()
        {
            // With both arguments null, this always shows the default topic page.
            this.DisplayHelp(null, null);
        }

        /// <summary>
        /// This method should be called from the FullPanel when 
        /// the dtm is connected, this builds the help links
        /// </summary>
        /// <param name="dtmProgId">The DTM program identifier.</param>
        public void BuildDeviceHelpLinks(string dtmProgId)
        {
            if (this.menuBuilt)
            {
                return;
            }

            this.menuBuilt = true;
            // The returned item is only a container; its drop-down children are what get placed in
            // the site.
            ToolStripMenuItem menu = this.GetHelpMenu(dtmProgId);

            if (menu != null)
            {
                ToolStripItemCollection items = menu.DropDownItems;

                // If the site is missing, the items stay in the detached menu and menuBuilt stays
                // true.
                if (!workItem.UIExtensionSites.Contains("DeviceHelpMenuHolder"))
                {
                    return;
                }

                // The loop always takes index 0 and relies on each Add removing that item from the
                // drop-down collection, which happens because a ToolStripItem moves to a new owner
                // when it is added to another ToolStrip collection.
                while (items.Count > 0)
                {
                    workItem.UIExtensionSites["DeviceHelpMenuHolder"].Add(items[0]);
                }
            }
        }

        /// <summary>
        /// This method should be called from the full panel when the dtm
        /// is disconnected, this removes the help links created with BuildDeviceHelpLinks
        /// </summary>
        /// <param name="dtmProgId">The program identifier.</param>
        public void RemoveDeviceHelpLinks(string dtmProgId)
        {
            // The flag is reset before the site check, so the next BuildDeviceHelpLinks call can
            // run even if nothing was removed here.
            this.menuBuilt = false;
            // find the help links
            if (!workItem.UIExtensionSites.Contains("DeviceHelpMenuHolder"))
            {
                return;
            }

            // Matches are collected first and removed in a second loop, so the site collection is
            // not changed while it is being enumerated.
            List<object> foundHelpLinks = new List<object>();
            // Only items with a Tag are removed; file items and sub-menu headers created by
            // CreateToolStripMenu always carry one.
            foreach (object item in workItem.UIExtensionSites["DeviceHelpMenuHolder"])
            {
                ToolStripMenuItem menuItem = item as ToolStripMenuItem;
                if (menuItem != null && menuItem.Tag != null)
                {
                    foundHelpLinks.Add(menuItem);
                }
            }

            // remove the help links
            foreach (var link in foundHelpLinks)
            {
                workItem.UIExtensionSites["DeviceHelpMenuHolder"].Remove(link);
            }
        }

        /// <summary>
        /// Gets the application help path.
        /// </summary>
        /// <returns></returns>
        private string GetApplicationHelpPath()
        {
            // For example, a value of "Help_{0}.chm" is later filled in with a culture name.
            string helpFileName = this.appSettingsService.GetInformation<string>(APP_HELP_PATH); ////SoMoveHelp_{0}.chm
            if (string.IsNullOrEmpty(helpFileName))
            {
                // no help file name avaliable so no help available
                return null;
            }

            // If the assembly location is empty, appDir stays empty, and Path.Combine returns only
            // the file name, which is then resolved against the current directory.
            string appDir = string.Empty;
            string location = Assembly.GetExecutingAssembly().Location;

            if (string.IsNullOrEmpty(location) == false)
            {
                FileInfo file = new FileInfo(location);

                // Get the Parent Directory
                appDir = file.Directory.FullName;
            }

            // build try to find the file
            //  SoMoveHelp_{0}.chm // file to find
            //  SoMoveHelp_CurrentCultureName.chm
            //  SoMoveHelp_CurrentCultureParentName.chm
            //  SoMoveHelp_en.chm
            string fileName = string.Format(helpFileName, Thread.CurrentThread.CurrentUICulture.Name);
            // For example, with "Help_{0}.chm" and the UI culture "de-DE", the lookup tries
            // Help_de-DE.chm, then Help_de.chm, and finally Help_en.chm.
            string pathName = Path.Combine(appDir, fileName);

            if (!File.Exists(pathName))
            {
                fileName = string.Format(helpFileName, Thread.CurrentThread.CurrentUICulture.Parent.Name);
                pathName = Path.Combine(appDir, fileName);
            }

            if (!File.Exists(pathName))
            {
                // The English path is returned even if that file does not exist either, so every
                // caller checks File.Exists itself.
                pathName = Path.Combine(appDir, string.Format(helpFileName, "en"));
            }

            return pathName;
        }

        /// <summary>
        /// Gets the help menu.
        /// </summary>
        /// <param name="dtmName">The DTM identifier.</param>
        /// <returns></returns>
        public ToolStripMenuItem GetHelpMenu(string dtmName)
        {
            // Try finding the help xml using the Current Culture LCID first
            int lcid = System.Threading.Thread.CurrentThread.CurrentCulture.LCID;
            // The service is resolved from the work item on every call, and if it is absent there
            // is no device help menu.
            this.pS3DbService = this.workItem.Services.Get<IPS3DBService>();

            if (this.pS3DbService == null) 
            {
                return null;
            }

            // The LCID is passed as a decimal string, for example "1031".
            string xml = this.pS3DbService.GetHelpXml(dtmName, lcid.ToString());
            
            // if not found....
            if (string.IsNullOrEmpty(xml))
            {
                // try finding using current UI Culture LCID
                lcid = System.Threading.Thread.CurrentThread.CurrentUICulture.LCID;
                xml = this.pS3DbService.GetHelpXml(dtmName, lcid.ToString());

                if (string.IsNullOrEmpty(xml)) 
                {
                    // try the default en-US 1033 LCID
                    xml = this.pS3DbService.GetHelpXml(dtmName, "1033");
                }

                // This check covers the result of the UI-culture attempt and of the "1033"
                // fallback, so null is returned only after all three lookups come back empty.
                if (string.IsNullOrEmpty(xml)) 
                {
                    // no help menu
                    return null;
                }
            }

            ToolStripMenuItem menu = null;
            StringReader sr = new StringReader(xml);       

            // If Deserialize throws, menu is still null and null is returned; if ConstructMenu
            // throws partway through, the menu is returned with the items added so far.
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(HelpProviders));

                // Now read the resulting values into the class
                HelpProviders helpProviders = xmlSerializer.Deserialize(sr) as HelpProviders;

                // The as cast gives null when the XML root does not deserialize to HelpProviders,
                // and then null is returned.
                if (helpProviders != null)
                {
                    menu = new ToolStripMenuItem();
                    this.ConstructMenu(helpProviders.HelpItem, menu, dtmName);
                }
            }
            catch (Exception)
            {
                return menu;
            }

            return menu;
        }

        /// <summary>
        /// Walks the help items recursively: menu entries become sub-menus that are filled from
        /// their own HelpItem lists, and file entries become clickable leaves, so the menu depth
        /// follows the XML nesting.
        /// </summary>
        private void ConstructMenu(IEnumerable<HelpItemType> helpItemType, ToolStripDropDownItem parentMenu, string dtmName)
        {
            foreach (var item in helpItemType)
            {
                if (item.Item is HelpItemTypeMenuItem)
                {
                    HelpItemTypeMenuItem localItem = item.Item as HelpItemTypeMenuItem;
                    if (localItem != null)
                    {
                        ToolStripMenuItem menu = this.CreateToolStripMenu(localItem, dtmName);

                        parentMenu.DropDownItems.Add(menu);

                        // The sub-menu is added to its parent before it is filled, and the
                        // recursion then adds its children.
                        this.ConstructMenu(localItem.HelpItem, menu, dtmName);
                    }
                }
                else if (item.Item is HelpItemTypeFileItem)
                {
                    HelpItemTypeFileItem localItem = item.Item as HelpItemTypeFileItem;

                    ToolStripMenuItem menu = this.CreateToolStripMenu(localItem, dtmName);

                    parentMenu.DropDownItems.Add(menu);
                }
            }
        }

        /// <summary>
        /// The device root path is queried again for every item created, including sub-menu
        /// headers.
        /// </summary>
        private ToolStripMenuItem CreateToolStripMenu(object menuType, string dtmName) 
		{
			// get the pathname
			string strPath = this.pS3DbService.GetDeviceRootPath(dtmName);

            ToolStripMenuItem newMenu = new ToolStripMenuItem();

            if (menuType is HelpItemTypeMenuItem)
            {
                HelpItemTypeMenuItem localMenu = menuType as HelpItemTypeMenuItem;
                newMenu.Text = localMenu.displayedMenuName;
                // A non-null empty Tag marks sub-menu headers, so RemoveDeviceHelpLinks removes
                // them too; no click handler is attached to them.
                newMenu.Tag = string.Empty;
            }
            else if (menuType is HelpItemTypeFileItem)
            {
                HelpItemTypeFileItem localMenu = menuType as HelpItemTypeFileItem;
                newMenu.Text = localMenu.displayedName;

				// don't set the local path if there is no initial path
				if (string.IsNullOrEmpty(strPath) == false)
				{
					// For example, a root path of "docs" and a file name of "a.pdf" give the tag
					// "docs\a.pdf".
					newMenu.Tag = Path.Combine(strPath, localMenu.fileName);
				}
				else
				{
					newMenu.Tag = localMenu.fileName;
				}
				
				// Only file items get the click handler, and it opens the path stored in Tag.
				newMenu.Click += this.DeviceMenuItemClick;
            }

            return newMenu;
        }

        private void DeviceMenuItemClick(object sender, EventArgs e)
        {
            ToolStripMenuItem mnu = sender as ToolStripMenuItem;
            if (mnu == null)
            {
                return;
            }

            // A missing or non-string Tag gives null, File.Exists returns false, and the click
            // does nothing.
            string path = mnu.Tag as string;

            if (File.Exists(path))
            {
                try
                {
                    bool found = false;
                    // A file counts as already open only when a running process named "hh" has the
                    // id last recorded for this exact path.
                    Process[] processes = Process.GetProcessesByName("hh"); 

                    foreach (Process myProcess in processes)
                    {
                        foreach (var item in processIdDict)
                        {
                            if (myProcess.Id == item.Value)
                            {
                                if (path == item.Key)
                                {
                                    found = true;
                                }
                            }
                        }
                    }

                    if (!found)
                    {
                        // open the help file
                        ProcessStartInfo startInfo = new ProcessStartInfo(path);
                        // The file is opened through its associated application, and that
                        // application is asked to start maximized.
                        startInfo.WindowStyle = ProcessWindowStyle.Maximized;

                        // Start a new process
                        Process process = new Process();
                        process.StartInfo = startInfo;

                        // Start returns false when no new process is started, and then no id is
                        // recorded, so a later click will try to open the file again.
                        if (process.Start())
                        {
                            // Together with the check below, this leaves processIdDict[path] equal
                            // to the new process id, whether or not the path was already present.
                            if (processIdDict.ContainsKey(path) && processIdDict[path] != process.Id)
                            {
                                processIdDict[path] = process.Id;
                            }

                            if (!processIdDict.ContainsKey(path))
                            {
                                processIdDict.Add(path, process.Id);
                            }
                        }
                        found = false;
                    }
                }
                catch (Win32Exception)
                {
                    // A Win32Exception is reported as no application being associated with the
                    // file.
                    this.messageService.Show(
                        Resources.Message_NoApplicationIsAssociated,
                        Resources.Title_Help,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
                catch (Exception)
                {
                    // Any other failure is reported with the not-found message for this path.
                    this.messageService.Show(
                        string.Format(Resources.Message_HelpFileNotFound, path),
                        Resources.Title_Help,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                }
            }
        }
    }

}
