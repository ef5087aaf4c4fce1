using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.UIElements;

using MelteRel.Infrastructure.Interface.Services;
using MelteRel.Infrastructure.Libraries.UI;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.Commands;
using MelteRel.Infrastructure.Interface.UIElements;
using MelteRel.ApplicationBase.Interface.Commands;
using MelteRel.ApplicationBase.Common.Properties;

namespace MelteRel.ApplicationBase.Common.Commands
{
    /// <summary>
    /// Command Helper, used for visual command building.  The main work item passed in determines the main visual ui that toosl are added to
    /// and the ui service used to then build the appropriate set of commands by applications.
    /// </summary>
    public class CommandHelper<T>
    {
        /// <summary>
        /// Shared by every item this helper creates. It is taken from the work item's services when
        /// the helper is constructed.
        /// </summary>
        readonly IUIElementCreationService uiService;
        readonly UIExtensionSite activeSite;
        private readonly WorkItem activeWorkItem;
        private readonly ICommandResourceProvider resourceProvider;
        const string DEFAULT_COMMAND_INVOKER = "Click";

        /// <summary>
        /// Root work item for the application.  Used to build the core commands on.
        /// </summary>
        /// <param name="activeWorkItem"></param>
        public CommandHelper(WorkItem activeWorkItem)
            : this(null, activeWorkItem, null)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="activeSite"></param>
        /// <param name="activeWorkItem"></param>
        public CommandHelper(UIExtensionSite activeSite, WorkItem activeWorkItem)
            : this(activeSite, activeWorkItem, null)
        {
        }

        /// <summary>
        /// The main contrsuctor for the visual command helper.
        /// </summary>
        /// <param name="activeSite"></param>
        /// <param name="activeWorkItem"></param>
        public CommandHelper(UIExtensionSite activeSite, WorkItem activeWorkItem, ICommandResourceProvider resourceProvider)
        {
            // activeWorkItem must not be null, since the constructor dereferences it here. With
            // the one-argument constructor both site and resource provider stay null, so only
            // members that touch neither can be used.
            uiService = activeWorkItem.Services.Get<IUIElementCreationService>();

            this.activeWorkItem = activeWorkItem;
            this.activeSite = activeSite;
            this.resourceProvider = resourceProvider;
        }

        /// <summary>
        /// Used to access an extension site added previously through dynamic ui susbsystem
        /// </summary>
        /// <param name="uiSiteName"></param>
        /// <returns></returns>
        public CommandHelper<T> this[string uiSiteName]
        {
            // Each call builds a new helper over the named site, keeping this helper's work item
            // and resource provider.
            get
            {
                if (activeWorkItem.UIExtensionSites.Contains(uiSiteName))
                {
                    return new CommandHelper<T>(activeWorkItem.UIExtensionSites[uiSiteName], activeWorkItem, resourceProvider);
                }

                // Callers that chain off the result without checking will throw when the site name
                // is not registered.
                return null;
            }
        }

        /// <summary>
        /// Used to build a visual command based on associated text, image, tooltip and shortcut
        /// </summary>
        /// <param name="text"></param>
        /// <param name="commandName"></param>
        /// <param name="image"></param>
        /// <param name="tooltip"></param>
        /// <param name="shortCut"></param>
        /// <param name="commandStatus"></param>
        /// <returns></returns>
        public Command BuildCommand(string text, string commandName, Image image, string tooltip, Keys shortCut, CommandStatus commandStatus)
        {
            // The visual item is added to the site first. If no command with this name exists, the
            // item stays in the menu but is never wired and gets no focus handlers.
            T visualCommand = activeSite.Add<T>(uiService.CreateVisualCommand<T>(text, image, tooltip, shortCut));
            Command command = activeWorkItem.RootWorkItem.Commands[commandName];

            if (command != null)
            {
                command.AddInvoker(visualCommand, DEFAULT_COMMAND_INVOKER);
                command.Status = commandStatus;

                ToolStripItem menuItem = visualCommand as ToolStripItem;

                if (menuItem != null)
                {
                    // Unavailable hides the item outright. Any other status leaves it visible and
                    // enables it only for Enabled.
                    if (command.Status == CommandStatus.Unavailable)
                    {
                        menuItem.Visible = false;
                    }
                    else
                    {
                        menuItem.Enabled = (command.Status == CommandStatus.Enabled);
                    }

                    // We use the control's mouse down event, and attach it here.  We don't use the IMenuItem interface, though,
                    // because we're assigning the mouse down event over the entire set of tool strip items
                    menuItem.Click += new EventHandler(MenuItemClick);
                    // Pressing the mouse moves focus to the outermost owning control, so focus
                    // leaves the menuing system before the click runs.
                    menuItem.MouseDown += new MouseEventHandler(MenuItemMouseDown);
                }
            }

            return command;
        }

        /// <summary>
        /// The "Mouse down" event handler, registered through CommandHelper
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItemMouseDown(object sender, MouseEventArgs e)
        {
            var toolItem = sender as ToolStripItem;

            if (toolItem == null)
            {
                return;
            }

            Control owner = this.GetOwnerControl(toolItem);
            if (owner != null && owner.CanFocus)
                owner.Focus();
        }

        /// <summary>
        /// Gets the ultimate control to focus when a tool strip item is clicked.
        /// This is useful when wanting a tool strip item to receive focus away from
        /// the main menuing system.
        /// </summary>
        /// <param name="toolStrip"></param>
        /// <returns></returns>
        internal Control GetOwnerControl(ToolStripItem toolStrip)
        {
            // Walks up OwnerItem links until it reaches a top-level item, then returns the
            // ToolStrip that hosts it. For example, a submenu entry resolves to the main menu
            // strip.
            if (toolStrip.OwnerItem == null)
            {
                return toolStrip.Owner;
            }
            else
            {
                return GetOwnerControl(toolStrip.OwnerItem);
            }
        }
        
        /// <summary>
        /// Generic Menu Item Click Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItemClick(object sender, EventArgs e)
        {
            ToolStripItem menu = sender as ToolStripItem;
            
            if (menu == null)
            {
                return;
            }

            // Focuses the strip that currently shows the item, which can be a drop-down, so the
            // focus cue is cleared.
            ToolStrip parent = menu.GetCurrentParent();

            if (parent != null && parent.CanFocus)
            {
                // We're doing this to get rid of the focus cue.
                parent.Focus(); 
            }
        }

        /// <summary>
        /// Used to build a visual seperator
        /// </summary>
        public void AddSeperator()
        {
            ToolStripSeparator seperator = new ToolStripSeparator();
            activeSite.Add(seperator);
        }

        /// <summary>
        /// Used to insert an identifier that is hidden and can be referred directly to, this is for
        /// cases that an extensible programming model is provided and additional menu items will be added
        /// </summary>
        /// <param name="insertionPointName"></param>
        public void CreateInsertionPoint(string insertionPointName, bool visible)
        {
            // An insertion point is a separator used as an anchor. Items registered under its name
            // are placed after it by the adapter.
            ToolStripSeparator uiSeparator = new ToolStripSeparator();
            activeSite.Add(uiSeparator);

            uiSeparator.Visible = visible;

            // The second argument is the inverse of visible, so the adapter receives true exactly
            // when the marker separator is hidden.
            activeWorkItem.UIExtensionSites.RegisterSite(insertionPointName, new AfterSeparatorUIAdapter(uiSeparator, !visible));
        }

        public void CreateInsertionPoint(string insertionPointName)
        {
            CreateInsertionPoint(insertionPointName, false); // Newly inserted bits are inserted after the separator.
        }

        /// <summary>
        /// Used to build a visual dropdown/container command by name and text associated with it
        /// </summary>
        /// <param name="extensionName"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        public T BuildContainerCommand(string extensionName, string text)
        {
            return BuildContainerCommand(extensionName, text, string.Empty, null, null);
        }

        /// <summary>
        /// Used to build a visual dropdown/container command by name and text associated with it
        /// </summary>
        /// <param name="extensionName"></param>
        /// <param name="text"></param>
        /// <param name="tooltipText"></param>
        /// <returns></returns>
        public T BuildContainerCommand(string extensionName, string text, string tooltipText)
        {
            return BuildContainerCommand(extensionName, text, tooltipText, null, null);
        }

        /// <summary>
        /// Used to build a visual dropdown/container command by name and text associated with it
        /// </summary>
        /// <param name="extensionName"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        public T BuildContainerCommand(string extensionName, string text, string tooltipText, Image image, string commandInvoker)
        {
            // Containers get no image, even when the overload with an image argument is used; that
            // argument is ignored.
            T visualSubMenu = activeSite.Add(uiService.CreateVisualCommand<T>(text, null, tooltipText, Keys.None));

            ToolStripMenuItem visualMenu = visualSubMenu as ToolStripMenuItem;

            // Wiring happens only when the created element is a ToolStripMenuItem. For other
            // element types the container is added but no command or site is registered.
            if (visualMenu != null)
            {
                // No null check is made here, unlike BuildCommand. A missing command named
                // extensionName would throw, so the command must exist before this call.
                Command command = activeWorkItem.RootWorkItem.Commands[extensionName];

                string command_invoker = string.IsNullOrEmpty(commandInvoker) ? DEFAULT_COMMAND_INVOKER : commandInvoker;

                command.AddInvoker(visualMenu, command_invoker);
                command.Status = CommandStatus.Enabled;

                // The drop-down item collection becomes an extension site under extensionName, and
                // that is what the indexer later looks up.
                activeWorkItem.UIExtensionSites.RegisterSite(extensionName, visualMenu.DropDownItems);
            }

            return visualSubMenu;
        }

        public Command BuildCommand(string text, string commandName, Image image)
        {
            return BuildCommand(text, commandName, image, string.Empty, Keys.None, CommandStatus.Enabled);
        }

        public Command BuildCommand(string text, string commandName, Image image, CommandStatus commandStatus)
        {
            return BuildCommand(text, commandName, image, string.Empty, Keys.None, commandStatus);
        }

        public Command BuildCommand(string text, string commandName, Image image, Keys shortCut, CommandStatus commandStatus)
        {
            return BuildCommand(text, commandName, image, string.Empty, shortCut, commandStatus);
        }

        public Command BuildCommand(string text, string commandName, Image image, Keys shortCut)
        {
            return BuildCommand(text, commandName, image, string.Empty, shortCut, CommandStatus.Enabled);
        }

        public Command BuildCommand(string text, string commandName, Image image, string tooltip)
        {
            return BuildCommand(text, commandName, image, tooltip, Keys.None, CommandStatus.Enabled);
        }

        public Command AutoBuildCommand(string commandName, Keys shortCut, CommandStatus status)
        {
            // This method requires the three-argument constructor with a non-null provider.
            CommandItemInfo resourceData = resourceProvider[commandName];

            Command command;

            // When the name has no resource entry, the raw command name is used as text, with a
            // placeholder image. The caller's shortcut and status are dropped and the command is
            // forced to Enabled.
            if (resourceData == null)
            {
                command = BuildCommand(commandName, commandName, Resources.Image_Command_ApplicationNotFound);
            }
            else
            {
                command = BuildCommand(resourceData.Text, commandName, resourceData.Image, resourceData.ToolTipText, shortCut, status);
            }

            return command;
        }

        public Command AutoBuildCommand(string commandName, CommandStatus status)
        {
            return AutoBuildCommand(commandName, Keys.None, status);
        }

        public Command AutoBuildCommand(string commandName)
        {
            return AutoBuildCommand(commandName, Keys.None, CommandStatus.Enabled);
        }

        public Command AutoBuildCommand(string commandName, Keys shortCut)
        {
            return AutoBuildCommand(commandName, shortCut, CommandStatus.Enabled);
        }
    }
}
