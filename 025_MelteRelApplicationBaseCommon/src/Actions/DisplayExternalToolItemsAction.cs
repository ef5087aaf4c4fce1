/*
 * Builds a row of toolbar buttons, one per external tool, from a per-user XML settings file, and
 * wires each button to start that tool's program. Execute reads the file into a ToolHostingData
 * list. When the file is missing, unreadable or empty, it clears any existing tool site and hides
 * the host toolbar. Otherwise, on first use it creates the host toolbar, rebuilds the shell's top
 * panel around it and registers it as a UI extension site, then refills that site with fresh
 * buttons. Each button carries its ToolHostingInfo in Tag, which OnLinkClick reads back to launch
 * the program.
 */
namespace MelteRel.ApplicationBase.Common.Actions
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Serialization;

    using Microsoft.Practices.CompositeUI;
    using Microsoft.Practices.CompositeUI.UIElements;

    using MelteRel.ApplicationBase.Interface;
    using MelteRel.ApplicationBase.Interface.Actions;
    using MelteRel.Infrastructure.Interface;
    using MelteRel.Infrastructure.Interface.Services;
    using MelteRel.ApplicationBase.Common.Views;
    using MelteRel.ApplicationBase.Interface.Services;
    using ZallanexElectric.Cet.Shell;

    /// <summary>
    /// Registers the class under the action id that DisplayExternalToolsWindowAction runs after its
    /// dialog closes.
    /// </summary>
    [ActionProvider("SoMove:\\Common\\DisplayExternalToolItemsAction")]
    public class DisplayExternalToolItemsAction : ActionBase
    {
        #region Properties
        /// <summary>
        /// Its CreateToolBar supplies the host toolbar the first time any tools are shown.
        /// </summary>
        [ServiceDependency]
        public IUIElementCreationService UIElementService { get; set; }
        /// <summary>
        /// Gives access to the shell form whose top ToolStripPanel holds the tool buttons.
        /// </summary>
        [ServiceDependency]
        public IShellUIService ShellService { get; set; }
        #endregion
        
        #region Fields
        /// <summary>
        /// File name only; Execute combines it with the per-user local application data folder, so
        /// each user keeps a separate tool list.
        /// </summary>
        private const string TOOL_HOST_SETTINGS_FILE = @"ToolHostSettings.xml";
        /// <summary>
        /// Name given to the created host toolbar; FindAndEnableToolBar looks for this name among
        /// the top panel's controls to show or hide it.
        /// </summary>
        private const string HOSTTOOLBAR_ID = "HostToolBar";
        #endregion

        #region Action Methods
        /// <summary>
        /// Returns true when the tool list is empty or the buttons were built, and false only if
        /// building a button throws; args is not read.
        /// </summary>
        public override bool Execute(object args)
        {
            string strToolHostXmlFilePath = Path.Combine(Application.LocalUserAppDataPath, DisplayExternalToolItemsAction.TOOL_HOST_SETTINGS_FILE);
            ToolHostingData hostData = null;
            ShellForm shellForm = ShellService.GetShellHandle();
            ToolStripPanel hostPanel = shellForm.TopToolStripPanel;
            //Load from XML
            if (File.Exists(strToolHostXmlFilePath))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ToolHostingData));
                using (XmlTextReader reader = new XmlTextReader(strToolHostXmlFilePath))
                {
                    // With no resolver, the reader does not fetch external DTDs or entities that
                    // the file refers to.
                    reader.XmlResolver = null;
                    // A malformed file leaves hostData null, which the next check treats the same
                    // as a missing file.
                    try
                    {
                        hostData = serializer.Deserialize(reader) as ToolHostingData;
                    }
                    catch (Exception) 
                    {
                        /*Here no action was required. Even if load fails ideally we should create new file*/
                    }
                }
            }
            // With nothing to show, buttons left from an earlier run are cleared and the toolbar
            // is hidden, but only if the site was registered before; the action still reports
            // success.
            if (hostData == null || hostData.ToolHostList.Count == 0)
            {
                if (WorkItem.UIExtensionSites.Contains("ExternalToolsToolBar"))
                {
                    WorkItem.UIExtensionSites["ExternalToolsToolBar"].Clear();
                    FindAndEnableToolBar(hostPanel, HOSTTOOLBAR_ID, false);
                }
                return true;
            }

            // The extension site is registered once per work item; later runs reuse it and skip
            // rebuilding the panel.
            if (!WorkItem.UIExtensionSites.Contains("ExternalToolsToolBar"))
            {
                // Only a ToolStrip result is named, set up and registered as the site.
                ToolStrip host = UIElementService.CreateToolBar() as ToolStrip;
                if (host != null)
                {
                    host.Name = DisplayExternalToolItemsAction.HOSTTOOLBAR_ID;
                    host.GripStyle = ToolStripGripStyle.Hidden;
                    MenuStrip mainMenu = ((Form)shellForm).MainMenuStrip;
                    ToolStrip mainToolBar = shellForm.MainToolStrip;

                    // The panel is emptied and refilled in the order main toolbar, tool host, main
                    // menu, and that order decides how they are arranged in the panel.
                    hostPanel.Controls.Clear();
                    hostPanel.SuspendLayout();
                    hostPanel.Controls.Add(mainToolBar);
                    hostPanel.Controls.Add(host);
                    hostPanel.Controls.Add(mainMenu);
                    hostPanel.ResumeLayout();

                    // Registering under this site name lets later runs find the toolbar and clear
                    // it.
                    WorkItem.UIExtensionSites.RegisterSite("ExternalToolsToolBar", host);
                }
            }

            UIExtensionSite site = WorkItem.UIExtensionSites["ExternalToolsToolBar"];
            // Clearing first means each run replaces the buttons instead of adding duplicates.
            site.Clear();
            try
            {
                if (hostData.ToolHostList.Count != 0)
                {
                    FindAndEnableToolBar(hostPanel, HOSTTOOLBAR_ID, true);
                }

                foreach (ToolHostingInfo info in hostData.ToolHostList)
                {
                    // A tool whose icon cannot be extracted gets a generic not-found image
                    // instead.
                    Icon icon = Utility.ExtractIconFromFile(info.Path);
                    ToolStripButton button = new ToolStripButton(icon == null ? global::MelteRel.ApplicationBase.Common.Properties.Resources.Image_Command_ApplicationNotFound : Bitmap.FromHicon(icon.Handle)) { AllowDrop = false };
                    button.Click += OnLinkClick;
                    string fileName = Path.GetFileNameWithoutExtension(info.Path);
                    // Falls back to the program's file name; for example, a Path of
                    // C:\Tools\calc.exe with no tooltip shows "calc".
                    button.ToolTipText = string.IsNullOrEmpty(info.Tooltip) ? fileName : info.Tooltip;
                    // OnLinkClick reads the info back from Tag to know what to start.
                    button.Tag = info;
                    site.Add(button);
                }
            }
            catch (Exception)
            {
                // Any failure while building buttons reports failure, and buttons added before the
                // failing one stay in the site.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Hides or shows each direct child of the panel whose Name equals the host toolbar id;
        /// nested controls are not searched.
        /// </summary>
        private static void FindAndEnableToolBar(Control container, string ctlID, bool visible)
        {
            foreach (Control ctl in container.Controls)
            {
                if (ctl.Name == DisplayExternalToolItemsAction.HOSTTOOLBAR_ID)
                {
                    ctl.Visible = visible;
                }
            }
        }

        /// <summary>
        /// Starts the program stored in the clicked button's Tag with its optional parameter
        /// string. If the file no longer exists, it shows an error message. Exceptions from
        /// starting the process are caught and ignored.
        /// </summary>
        private void OnLinkClick(object sender, EventArgs e)
        {
            ToolStripButton button = sender as ToolStripButton;
            if (button != null)
            {
                ToolHostingInfo info = button.Tag as ToolHostingInfo;
                try
                {
                    if (info != null)
                    {
                        if (File.Exists(info.Path))
                        {
                            ProcessStartInfo processInfo = new ProcessStartInfo();
                            // Arguments keep their default when no parameter is set.
                            if (info.Parameter != null)
                            {
                                processInfo.Arguments = info.Parameter;
                            }
                            processInfo.FileName = info.Path;
                            processInfo.WindowStyle = ProcessWindowStyle.Normal;
                            System.Diagnostics.Process.Start(processInfo);
                        }
                        else
                        {
                            MessageService.Show(string.Format(Properties.Resources.Message_ExternalToolNotFound), Properties.Resources.Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
                catch (Exception)
                {
                    /*We should not handle this exception*/
                }
            }
        }
        #endregion
    }
}
