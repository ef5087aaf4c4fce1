#region File Scope Suppressions
using System;

#endregion

namespace MelteRel.ApplicationBase.Interface.Constants
{
   /// <summary>
   /// Each value is the key an action is registered and run under in the action catalog, so two
   /// constants must never share a string. The existing names all follow the
   /// "SoMove:\\Common\\&lt;Name&gt;" pattern, and a value that is renamed stops matching any
   /// handler already registered under the old string.
   /// </summary>
   public class ActionConstants
   {
      /// <summary>
      /// The comment under each constant describes the constant above it, not the one below.
      /// </summary>
      public const string FileProtectionCompatibilityAction = "SoMove:\\Common\\FileProtectionCompatibilityAction";
        // Command name defined to check the Compatibility of the file to be imported with the file in Workspaces.
      public const string UpdateCatalogAction = "SoMove:\\Common\\UpdateCatalogAction";
        // Command name defined in ApplicationInterface for the command UpdateCatalog
      public const string CreateProjectAction = "SoMove:\\Common\\CreateProjectAction";
        // Command name defined in ApplicationInterface for the command CreateProject
      public const string OpenProjectAction = "SoMove:\\Common\\OpenProjectAction";
        // Command name defined in ApplicationInterface for the command OpenProject
      public const string CloseProjectAction = "SoMove:\\Common\\CloseProjectAction";
        // Command name defined in ApplicationInterface for the command CloseProject
      public const string SaveProjectAction = "SoMove:\\Common\\SaveProjectAction";
        // Command name defined in ApplicationInterface for the command Save
      public const string SaveAsProjectAction = "SoMove:\\Common\\SaveAsProjectAction";
        // Command name defined in ApplicationInterface for the command SaveAs
      public const string PrintAction = "SoMove:\\Common\\PrintAction";
        // Command name defined in ApplicationInterface for the command Print
      public const string PrintPreviewAction = "SoMove:\\Common\\PrintPreviewAction";
        // Command name defined in ApplicationInterface for the command PrintPreview
      public const string ExitApplicationAction = "SoMove:\\Common\\ExitApplicationAction";
        // Command name defined in ApplicationInterface for the command Exit
      public const string DisplayDeviceCatalogAction = "SoMove:\\Common\\DisplayDeviceCatalogAction";
        // Action that causes the Device Catalog Window to be opened.
      public const string DragDropAction = "SoMove:\\Common\\DragDropAction";
        // Action name defined in ApplicationInterface to drag/drop device in   MainForm Tree
      public const string DisplayProjectPropertiesAction = "SoMove:\\Common\\DisplayProjectPropertiesAction";
        // Command name defined in ApplicationInterface for the command ProjectProperties (Project information with User Comments)
      public const string ManageAttachmentAction = "SoMove:\\Common\\ManageAttachmentAction";
        // Command name defined in ApplicationInterface for the command ManageAttachments
      public const string AttachFileLinkAction = "SoMove:\\Common\\AttachFileLinkAction";
        // Command name defined in ApplicationInterface for the command AttachFileLink
      public const string AttachEmbeddedFileAction = "SoMove:\\Common\\AttachEmbeddedFileAction";
        // Command name defined in ApplicationInterface for the command AttachEmbeddedFile
      public const string DisplayAttachmentAction = "SoMove:\\Common\\DisplayAttachmentAction";
        // Command name defined to display an Attachment
      public const string DisplayExternalToolsWindowAction = "SoMove:\\Common\\DisplayExternalToolsWindowAction";
        // Command name defined in ApplicationInterface for the command ExternalTools
      public const string DisplayExternalToolItemsAction = "SoMove:\\Common\\DisplayExternalToolItemsAction";
        // Command name defined in ApplicationInterface for the command DisplayExternalToolItemsAction
      public const string CreateProjectOnlineAction = "SoMove:\\Common\\CreateProjectOnlineAction";
        // (For the first time) Creates a new project by getting information from selected device (which is the only online device now) 
      public const string EditConnectionAction = "SoMove:\\Common\\EditConnectionAction";
        // Edit The Selected Connection
      public const string IdentifyPhyscialDeviceAction = "SoMove:\\Common\\IdentifyPhyscialDeviceAction";
        // Identifies selected physical device instance
      public const string UploadConfigAction = "SoMove:\\Common\\UploadConfigAction";
        // Uploads Configuration File from the device
      public const string DownloadConfigAction = "SoMove:\\Common\\DownloadConfigAction";
        // Downloads Configuration File to Target Device
      public const string ConnectAction = "SoMove:\\Common\\ConnectAction";
        // Action to connect to device
      public const string SwitchToConnectedModeAction = "SoMove:\\Common\\SwitchToConnectedModeAction"; 
        // Switch To Connected mode
      public const string DisconnectAction = "SoMove:\\Common\\DisconnectAction";
        // Disconnect from Device
      public const string ConnectUploadAction = "SoMove:\\Common\\ConnectUploadAction";
        // Connect to the device and upload the configuration file.
      public const string ConnectDownloadAction = "SoMove:\\Common\\ConnectDownloadAction";
        // Connect to the device and download the configuration file.
      public const string DisplayApplicationHelpAction = "SoMove:\\Common\\DisplayApplicationHelpAction";
        // Command name defined in ApplicationInterface for the command ApplicationHelp
      public const string DisplayTutorialsAction = "SoMove:\\Common\\DisplayTutorialsAction";
        // Command name defined in ApplicationInterface for the command ShowTutorials
      public const string DisplayGettingStartedAction = "SoMove:\\Common\\DisplayGettingStartedAction";
        // Command name to launch Getting Started Wizard
      public const string ExportToPdfAction = "SoMove:\\Common\\ExportToPdfAction";
        // Command name defined in ApplicationInterface for the command ExportToPdf
      public const string ExportToTextFileAction = "SoMove:\\Common\\ExportToTextFileAction";
        // Command name defined in ApplicationInterface for the command ExportToTextFile
      public const string ExportToXHTMLAction = "SoMove:\\Common\\ExportToXHTMLAction";
        // Command name defined in ApplicationInterface for the command ExportToXHTML
      public const string ExportToExcelFileAction = "SoMove:\\Common\\ExportToExcelFileAction";
        // Command name defined in ApplicationInterface for the command ExportToExcelFile
      public const string PrintSettingsAction = "SoMove:\\Common\\PrintSettingsAction";
        // Command name defined in ApplicationInterface for the command PrinterSettings
      public const string PrintCardAction = "SoMove:\\Common\\PrintCardAction";
        // Command name defined in ApplicationInterface for the command PrintCard
      public const string PrintPageSetupAction = "SoMove:\\Common\\PrintPageSetupAction";
        // Command name defined in ApplicationInterface for the command PageSetup
      public const string GenericRegisterAction = "SoMove:\\Common\\GenericRegisterAction";
        // Command name defined in ApplicationInterface for the command RegisterProduct
      public const string DisplayToolPreferencesAction = "SoMove:\\Common\\DisplayToolPreferencesAction";
        // Command name defined in ApplicationInterface for the command ToolsPreferences
      public const string BuildDTMHelpMenuAction = "SoMove:\\Common\\BuildDTMHelpMenuAction";
        // Build selected device DTM help menu
      public const string DeviceConversionAction = "SoMove:\\Common\\DeviceConversionAction";
        // Command name defined in ApplicationInterface for the command DeviceConversionn
      public const string ConfigCompareAction = "SoMove:\\Common\\ConfigCompareAction";
        // Command name defined in ApplicationInterface for the command ConfigurationCompare
      public const string DownloadCompareAction = "SoMove:\\Common\\DownloadCompareAction";
        // Command name defined in ApplicationInterface for the command DownloadCompare
      public const string UploadCompareAction = "SoMove:\\Common\\UploadCompareAction";
        // Command name defined in ApplicationInterface for the command UploadCompare
      public const string PS2ConversionAction = "SoMove:\\Common\\PS2ConversionAction";
        // Action that  will call convert project data to DTMs
      public const string SoftwareUpdateAction = "SoMove:\\Common\\SoftwareUpdateAction";
        // Action that calls for software update from internet
        // Update Software
      public const string AppStoreAction = "SoMove:\\Common\\AppStoreLaunchAction";
            // Command name defined in ApplicationInterface for the command AppStore
   }
}
