/*
 * Fills the main menu and main tool strip with the application's default commands by walking named
 * UI extension sites and adding items through CommandHelper. BuildDefaultCommands runs the menu
 * pass before the toolbar pass. Each pass wraps a named site in a CommandHelper bound to the root
 * work item and a CommandSet built from the resource manager. AutoBuildCommand looks up text,
 * image and tooltip by command name, and falls back to the name itself and a not-found image when
 * no entry exists. Container commands and insertion points register new extension sites as they
 * are built, and later indexer lookups depend on them, so the order of calls matters.
 */
using System.Windows.Forms;
using MelteRel.ApplicationBase.Common.Properties;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Commands;
using MelteRel.Infrastructure.Interface.Services;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.UIElements;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.Commands;
using MelteRel.Infrastructure.Interface.UIElements;

namespace MelteRel.ApplicationBase.Common.Commands
{
    public class CommandBuilder : ServiceInjectionBase
    {
        /// <summary>
        /// Sets up all default commands
        /// </summary>
        public void BuildDefaultCommands()
        {
            //Command requests for the main menu
            BuildDefaultMenuCommands();

            //Command requests for the main toolbar
            BuildDefaultToolBarCommands();
        }

        /// <summary>
        /// Sets up command requests for the main tool strip
        /// </summary>
        private void BuildDefaultToolBarCommands()
        {
            // The indexer expects a site already registered under this name before this method
            // runs.
            UIExtensionSite toolbarSite = WorkItem.UIExtensionSites["MainToolStrip"];

            // The CommandSet serves as the resource provider that AutoBuildCommand queries by
            // command name for text, image and tooltip.
            var commandResources = new CommandSet(Resources.ResourceManager);
            // Binding to the root work item means command lookups and new site registrations all
            // go through the root's collections.
            var cmd = new CommandHelper<IToolBarItem>(toolbarSite, WorkItem.RootWorkItem, commandResources);

            //The insertion point where we want additional toolbar items to be inserted relative to
            cmd.CreateInsertionPoint("MainToolBarStart");

            cmd.AddSeperator();

            cmd.AutoBuildCommand("SoMove::File::NewProject");
            cmd.AutoBuildCommand("SoMove::File::OpenProject");

            cmd.AddSeperator();

            // Disabled keeps the item visible but greyed out, because BuildCommand hides an item
            // only for Unavailable and enables it only for Enabled.
            cmd.AutoBuildCommand("SoMove::File::Save", CommandStatus.Disabled);
            cmd.AutoBuildCommand("SoMove::File::SaveAs", CommandStatus.Disabled);

            cmd.AddSeperator();

            cmd.AutoBuildCommand("SoMove::File::PageSetup", CommandStatus.Disabled);
            cmd.AutoBuildCommand("SoMove::File::PrintPreview", CommandStatus.Disabled);
            cmd.AutoBuildCommand("SoMove::File::Print", CommandStatus.Disabled);

            // Passing true keeps this separator shown, and the AfterSeparatorUIAdapter receives
            // the inverse flag, false.
            cmd.CreateInsertionPoint("DeviceOptionsStart", true);

            // These items take their text and image directly from Resources instead of a lookup by
            // name. This overload defaults to Enabled with no tooltip or shortcut, which is why
            // only the disconnect item below starts disabled.
            cmd.BuildCommand(Resources.Command_ConnectToDevice, "SoMove::Device::ConnectToDevice", Resources.Image_Connect1);
            cmd.BuildCommand(Resources.Command_DisconnectFromDevice, "SoMove::Device::DisconnectFromDevice", Resources.Image_End_Connection1, CommandStatus.Disabled);
            cmd.BuildCommand(Resources.Command_LoadValuesFromDevice, "SoMove::Device::LoadValuesFromDevice", Resources.Image_Load_Values_From_Device1);
            cmd.BuildCommand(Resources.Command_StoreValuestoDevice, "SoMove::Device::StoreValuesToDevice", Resources.Image_Store_Values_To_Device1);

            cmd.AddSeperator();
        }

        /// <summary>
        /// Sets up command requests for the main menu
        /// </summary>
        private void BuildDefaultMenuCommands()
        {
            UIExtensionSite fileToolStripMenuItemSite = WorkItem.UIExtensionSites["FileToolStripMenuItemTOPSUBMENU"];

            var commandResources = new CommandSet(Resources.ResourceManager);

            var fileMenu = new CommandHelper<IMenuItem>(fileToolStripMenuItemSite, WorkItem.RootWorkItem, commandResources);

            fileMenu.AddSeperator();

            // With no visibility argument, the insertion point is a hidden separator, and items
            // registered against it are placed after it.
            fileMenu.CreateInsertionPoint("FileMenuBottom");

            //Attachments submenu
            fileMenu.BuildContainerCommand("Attachments", Resources.Command_Attachments, Resources.Tooltip_Command_Attachments);
            // The indexer returns a helper only because BuildContainerCommand has just registered
            // the drop-down items under this name. For an unknown name it returns null, and the
            // calls below would then throw.
            CommandHelper<IMenuItem> cmdAttachmentsGroup = fileMenu["Attachments"];

            cmdAttachmentsGroup.AutoBuildCommand("AttachEmbeddedFile", CommandStatus.Disabled);
            cmdAttachmentsGroup.AutoBuildCommand("SoMove::File::AttachFileLink", CommandStatus.Disabled);
            cmdAttachmentsGroup.AutoBuildCommand("SoMove::File::ManageAttachments", CommandStatus.Disabled);

            cmdAttachmentsGroup.AddSeperator();
            cmdAttachmentsGroup.CreateInsertionPoint("AttachmentList");

            fileMenu.AutoBuildCommand("SoMove::File::ProjectProperties", CommandStatus.Disabled);
            fileMenu.AddSeperator();

            //Export submenu
            fileMenu.BuildContainerCommand("ExportToFiles", Resources.Command_Export);
            // This helper adds to the Export drop-down's item collection, not to the File menu
            // itself.
            CommandHelper<IMenuItem> expotMenu = fileMenu["ExportToFiles"];

            expotMenu.AutoBuildCommand("SoMove::File::ExportToPDF", CommandStatus.Disabled);
            expotMenu.AutoBuildCommand("SoMove::File::ExportToTextFile", CommandStatus.Disabled);
            expotMenu.AutoBuildCommand("SoMove::File::ExportToExcelFile", CommandStatus.Disabled);

            fileMenu.AddSeperator();

            fileMenu.AutoBuildCommand("SoMove::File::ConfigurationCompare", CommandStatus.Disabled);

            fileMenu.AddSeperator();

            // The shortcut is handed to CreateVisualCommand, so Ctrl+P belongs to this menu item
            // and not to the toolbar Print button.
            fileMenu.AutoBuildCommand("SoMove::File::Print", Keys.Control | Keys.P, CommandStatus.Disabled);
            fileMenu.AutoBuildCommand("SoMove::File::PrintPreview", CommandStatus.Disabled);
            fileMenu.AutoBuildCommand("SoMove::File::PrinterSettings", CommandStatus.Disabled);
            fileMenu.AutoBuildCommand("SoMove::File::PageSetup", CommandStatus.Disabled);

            fileMenu.AddSeperator();

            fileMenu.AutoBuildCommand("SoMove::File::SaveAs", Keys.F12, CommandStatus.Disabled);
            fileMenu.AutoBuildCommand("SoMove::File::Save", Keys.Control | Keys.S, CommandStatus.Disabled);

            fileMenu.AddSeperator();

            fileMenu.BuildContainerCommand("MultiLoader", Resources.Command_MultiLoader_SoMoveMobile);
            CommandHelper<IMenuItem> loaderFileMenu = fileMenu["MultiLoader"];
            loaderFileMenu.AutoBuildCommand("SoMove::File::Loader::ImportLoaderFile", CommandStatus.Enabled);
            loaderFileMenu.AutoBuildCommand("SoMove::File::Loader::ExportLoaderFile", CommandStatus.Disabled);

            fileMenu.AddSeperator();
           
            fileMenu.AutoBuildCommand("SoMove::File::Loader::DeviceConversion", CommandStatus.Enabled);

            fileMenu.AddSeperator();

            fileMenu.AutoBuildCommand("SoMove::File::CloseProject", CommandStatus.Disabled);

            // No children are added here; the container's registered site "RecentProjects" is left
            // for other code to fill.
            fileMenu.BuildContainerCommand("RecentProjects", Resources.Command_OpenRecent);

            fileMenu.AutoBuildCommand("SoMove::File::OpenProject", Keys.Control | Keys.O);
            fileMenu.AutoBuildCommand("SoMove::File::NewProject", Keys.Control | Keys.N);

            // Build the communication options
            CommandHelper<IMenuItem> viewMenuItem = fileMenu["ViewToolStripMenuItem"];
            // The returned item is registered again under a second name, "CommunicationMenu",
            // which the context-sensitive step at the end looks up through the indexer.
            IMenuItem deviceFunctions = viewMenuItem.BuildContainerCommand("CommunicationDropDown", Resources.Command_CommunicationOptions);
            WorkItem.RootWorkItem.UIExtensionSites.RegisterSite("CommunicationMenu", deviceFunctions);

            // Any helper would do as the receiver, because the indexer reads the work item's site
            // collection and ignores the helper's own site.
            CommandHelper<IMenuItem> communication = fileMenu["CommunicationDropDown"];

            communication.CreateInsertionPoint("CommunicationOptionsStart");
            communication.BuildCommand(Resources.Command_ConnectToDevice, "SoMove::Device::ConnectToDevice", Resources.Image_Connect1, CommandStatus.Disabled);
            communication.BuildCommand(Resources.Command_DisconnectFromDevice, "SoMove::Device::DisconnectFromDevice", Resources.Image_End_Connection1, CommandStatus.Disabled);
            communication.BuildCommand(Resources.Command_LoadValuesFromDevice, "SoMove::Device::LoadValuesFromDevice", Resources.Image_Load_Values_From_Device1, CommandStatus.Disabled);
            communication.BuildCommand(Resources.Command_StoreValuestoDevice, "SoMove::Device::StoreValuesToDevice", Resources.Image_Store_Values_To_Device1, CommandStatus.Disabled);
            // Download-compare reuses the store image, and upload-compare below reuses the load
            // image.
            communication.BuildCommand(Resources.Command_DownloadnCompare, "SoMove::Device::DownloadCompare", Resources.Image_Store_Values_To_Device1, CommandStatus.Disabled);
            communication.BuildCommand(Resources.Command_UploadnCompare, "SoMove::Device::UploadCompare", Resources.Image_Load_Values_From_Device1, CommandStatus.Disabled);
            // The two insertion points bracket the communication items, so other code can add
            // entries before or after them.
            communication.CreateInsertionPoint("CommunicationOptionsEnd");

            // Add External Tools
            var toolsMenu = fileMenu["ToolsToolStripMenuItemDROPDOWN"];
            // This lookup depends on a site under this name being registered outside this method;
            // otherwise the helper is null.
            toolsMenu.AddSeperator();

            toolsMenu.AutoBuildCommand("SoMove::Tools::ExternalTools");

            toolsMenu.AutoBuildCommand("SoMove::File::Loader::ToolPreferences", CommandStatus.Disabled);

            // Allows the client app to add some client plugins that are loaded prior to the help section
            // The help section is required to be specified last by all accounts.
            toolsMenu.CreateInsertionPoint("Plugins", false);

            // Build the help section
            CommandHelper<IMenuItem> help = fileMenu["HelpToolStripMenuItemTOPSUBMENU"];
            // The insertion point comes first, so items added to it appear ahead of update and
            // application help.
            help.CreateInsertionPoint("DeviceHelpMenuHolder"); 

            help.AutoBuildCommand("SoMove::Help::UpdateSoftware", CommandStatus.Enabled);
            help.AddSeperator();

            help.AutoBuildCommand("SoMove::Help::ApplicationHelp", CommandStatus.Enabled);

            // Build the context sensitive menu.
            CommandHelper<IMenuItem> dropDownMenu = fileMenu["CommunicationMenu"];

            // "DropDownOpening" replaces the default Click invoker, so the command fires when this
            // drop-down opens. The empty tooltip and null image are passed through, but the image
            // is not used by BuildContainerCommand.
            dropDownMenu.BuildContainerCommand("SoMove::File::Loader::DeviceFunctionsCommand", Resources.Command_Device, string.Empty, null, "DropDownOpening");
            
            // Hide Device Functions
            WorkItem.Commands["SoMove::File::Loader::DeviceFunctionsCommand"].Status = CommandStatus.Unavailable;
        }
    }
}
