/*
 * The constructor fills the base class's commandMappings table with one entry per command name,
 * each giving the resource key of that command's text. The resource manager is passed straight to
 * the base constructor. Only the command names assigned here get a mapping from this class.
 */
using System.Resources;
using MelteRel.ApplicationBase.Interface.Constants;

namespace MelteRel.ApplicationBase.Interface.Commands
{
    /// <summary>
    /// The application's command set: maps each command name that the menus and toolbar build
    /// automatically to its "Command_" text key in the given resources (tooltip and image keys
    /// follow from it).
    /// </summary>
    public class CommandSet : CommandResourceProvider
    {
        public CommandSet(ResourceManager resourceManager)
            : base(resourceManager)
        {
            // A key does not always repeat its command name: NewProject maps to
            // Command_CreateProject and Save to Command_SaveProject, so look the key up here
            // instead of deriving it.
            commandMappings[CommandNames.NewProject] = "Command_CreateProject";
            commandMappings[CommandNames.OpenProject] = "Command_OpenProject";
            commandMappings[CommandNames.CloseProject] = "Command_CloseProject";
            commandMappings[CommandNames.Save] = "Command_SaveProject";
            commandMappings[CommandNames.SaveAs] = "Command_SaveAsProject";
            commandMappings[CommandNames.PageSetup] = "Command_PageSetup";
            commandMappings[CommandNames.PrintPreview] = "Command_PrintPreview";
            commandMappings[CommandNames.Print] = "Command_Print";
            // PrinterSettings maps to Command_PrintSettings.
            commandMappings[CommandNames.PrinterSettings] = "Command_PrintSettings";
            commandMappings[CommandNames.ProjectProperties] = "Command_ProjectProperties";
            commandMappings[CommandNames.AttachEmbeddedFile] = "Command_AttachEmbeddedFile";
            commandMappings[CommandNames.AttachFileLink] = "Command_AttachFileLink";
            commandMappings[CommandNames.ManageAttachments] = "Command_ManageAttachments";
            commandMappings[CommandNames.ExportToPDF] = "Command_ExportToPDF";
            // ExportToTxtFile maps to the spelled-out key Command_ExportToTextFile.
            commandMappings[CommandNames.ExportToTxtFile] = "Command_ExportToTextFile";
            commandMappings[CommandNames.ExportToExcelFile] = "Command_ExportToExcelFile";
            commandMappings[CommandNames.ConfigurationCompare] = "Command_ConfigurationCompare";
            commandMappings[CommandNames.ToolPreferences] = "Command_ToolPreferences";
            commandMappings[CommandNames.ImportLoaderFile] = "Command_ImportLoaderFile";
            commandMappings[CommandNames.ExportLoaderFile] = "Command_ExportLoaderFile";
            commandMappings[CommandNames.DeviceConversion] = "Command_DeviceConversion";
            commandMappings[CommandNames.ExternalTools] = "Command_ExternalTools";
            commandMappings[CommandNames.ApplicationHelp] = "Command_ApplicationHelp";
            // UpdateSofware is used as CommandNames declares it; its key is
            // Command_UpdateSoftware.
            commandMappings[CommandNames.UpdateSofware] = "Command_UpdateSoftware";
        }
    }
}
