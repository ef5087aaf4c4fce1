#region File Scope Suppressions
using System;
using System.Collections.Generic;

#endregion

namespace MelteRel.ApplicationBase.Interface.Constants
{
   /// <summary>
   /// This class contains Command String Id's that can be used for commanding in
   /// ApplicationFramework
   /// </summary>
   public class CommandNames: ZallanexElectric.Cet.Shell.CommandConstants
   {
      #region Constants

        /// <summary>
        /// Command to create new Project.
        /// </summary>
      public const string NewProject = "SoMove::File::NewProject";
        
        /// <summary>
        /// Open an existing Project File.
        /// </summary>
      public const string OpenProject = "SoMove::File::OpenProject";

        /// <summary>
        /// Close the currently open project.
        /// </summary>
      public const string CloseProject = "SoMove::File::CloseProject";

        /// <summary>
        /// Saves Unsaved Changes to the existing Solution File.
        /// </summary>
      public const string Save = "SoMove::File::Save";

        /// <summary>
        /// Saves the Solution File with a different Name.
        /// </summary>
      public const string SaveAs = "SoMove::File::SaveAs";

        /// <summary>
        /// Displays the printer page setup form.
        /// </summary>
      public const string PageSetup = "SoMove::File::PageSetup";

        /// <summary>
        /// Displays a print preview for the selected node.
        /// </summary>
      public const string PrintPreview = "SoMove::File::PrintPreview";

        /// <summary>
        /// Print the selected node.
        /// </summary>
      public const string Print = "SoMove::File::Print";

        /// <summary>
        /// Displays general Information about project and Readme specified by user.
        /// </summary>
      public const string ProjectProperties = "SoMove::File::ProjectProperties";

        /// <summary>
        /// Closes the application.
        /// </summary>
      public const string Exit = "SoMove::File::Exit";

        /// <summary>
        /// For undue the user edits.
        /// </summary>
      public const string Undo = "SoMove::Edit::Undo";

        /// <summary>
        /// For Redo the user edits.
        /// </summary>
      public const string Redo = "SoMove::EditRedo";

        /// <summary>
        /// For Copy the user edits.
        /// </summary>
      public const string Cut = "SoMove::EditCut";

        /// <summary>
        /// For Cut the user edits.
        /// </summary>
      public const string Copy = "SoMove::EditCopy";

        /// <summary>
        /// For Paste the user edits.
        /// </summary>
      public const string Paste = "SoMove::EditPaste";

        /// <summary>
        /// For delete the user edits.
        /// </summary>
      public const string Delete = "SoMove::EditDelete";

        /// <summary>
        /// New Connection to be made.
        /// </summary>
      public const string AddConnection = "SoMove::Device::AddConnection";

        /// <summary>
        /// Connects to Target Device.
        /// </summary>
      public const string ConnectToDevice = "SoMove::Device::ConnectToDevice";

        /// <summary>
        /// Disconnect to Target Device.
        /// </summary>
      public const string DisconnectFromDevice = "SoMove::Device::DisconnectFromDevice";

        /// <summary>
        /// Edit Connection.
        /// </summary>
      public const string EditConnection = "SoMove::Device::EditConnection";

        /// <summary>
        /// Download Compare.
        /// </summary>
      public const string DownloadCompare = "SoMove::Device::DownloadCompare";

        /// <summary>
        /// Upload Compare.
        /// </summary>
      public const string UploadCompare = "SoMove::Device::UploadCompare";

        /// <summary>
        /// Displays Device catalog Window.
        /// </summary>
      public const string DeviceCatalog = "SoMove::Device::DeviceCatalog";

        /// <summary>
        /// Launches External Tools window.
        /// </summary>
      public const string ExternalTools = "SoMove::Tools::ExternalTools";

        /// <summary>
        /// Displays Language Selection form.
        /// </summary>
      public const string Language = "SoMove::Tools::Language";

        /// <summary>
        /// Displays ToolPreferences form.
        /// </summary>
      public const string UserPreferences = "SoMove::Tools::UserPreferences";

        /// <summary>
        /// For Arraging the Windows cascaded.
        /// </summary>
      public const string ArrangeWindows = "SoMove::Window::ArrangeWindows";

      /// <summary>
      /// Launches Help on Tool in Chm file.
      /// </summary>
      public const string HelpOnTool = "SoMove::Help::HelpOnTool";
     
      /// <summary>
        /// Launches Getting Started Guide.
        /// </summary>
      public const string GettingStarted = "SoMove::Help::GettingStarted";

        /// <summary>
        /// Loads values from device.
        /// </summary>
      public const string LoadValuesFromDevice = "SoMove::Device::LoadValuesFromDevice";

        /// <summary>
        /// Stores values to the device.
        /// </summary>
      public const string StoreValuesToDevice = "SoMove::Device::StoreValuesToDevice";

        /// <summary>
        /// Launch Attachment Options.
        /// </summary>
      public const string Attachments = "SoMove::File::Attachments";

        /// <summary>
        /// Launch Manage Attachment.
        /// </summary>
      public const string ManageAttachments = "SoMove::File::ManageAttachments";

        /// <summary>
        /// Attach file link.
        /// </summary>
      public const string AttachFileLink = "SoMove::File::AttachFileLink";
       
        /// <summary>
        /// Attach Embedded file.
        /// </summary>
      public const string AttachEmbeddedFile = "AttachEmbeddedFile";

        /// <summary>
        /// Initiates Device Download Operation.
        /// </summary>
      public const string DownloadConfiguration = "SoMove::Device::DownloadConfiguration";

        /// <summary>
        /// Initiates Device Upload Operaion.
        /// </summary>
      public const string UploadConfiguration = "SoMove::Device::UploadConfiguration";

        /// <summary>
        /// Opens the configuration editor.
        /// </summary>
      public const string EditConfiguration = "SoMove::Device::EditConfiguration";

      /// <summary>
      /// This command starts project creation from a connected device. It is the counterpart of
      /// CreateProjectOnlineAction in ActionConstants.
      /// </summary>
      public const string CreateProjectOnline = "SoMove::File::CreateProjectOnline";

        /// <summary>
        /// New line for Print Settings  : Directly launches PrinterSettings dialog box 
        /// </summary>
      public const string PrinterSettings = "SoMove::File::PrinterSettings";

        /// <summary>
        /// New line for Print Card
        /// </summary>
      public const string PrintCard = "SoMove::File::PrintCard";

        /// <summary>
        /// Export Current Project Data.
        /// </summary>
      public const string ExportFiles = "SoMove::File::ExportFiles";

        /// <summary>
        /// Export Current Project to PDF.
        /// </summary>
      public const string ExportToPDF = "SoMove::File::ExportToPDF";

        /// <summary>
        /// Export Current Project to Excel.
        /// </summary>
      public const string ExportToExcelFile = "SoMove::File::ExportToExcelFile";

        /// <summary>
        /// Export current project to .htm or .xhtml file.
        /// </summary>
      public const string ExportToXHTMLFile = "SoMove::File::ExportToXHTMLFile";

        /// <summary>
        /// Export Current Project to Text File.
        /// </summary>
      public const string ExportToTxtFile = "SoMove::File::ExportToTextFile";

        /// <summary>
        /// New Recent Project List
        /// </summary>
      public const string RecentProjects = "SoMove::File::RecentProjects";

        /// <summary>
        /// Launches TOC of the help
        /// </summary>
      public const string ApplicationHelp = "SoMove::Help::ApplicationHelp";

        /// <summary>
        /// New Line added for Register ( as a separate New Right Click Menu ) 
        /// </summary>
      public const string RegisterProduct = "SoMove::Help::RegisterProduct";

        /// <summary>
        /// New Item 
        /// </summary>
      public const string ShowTutorials = "SoMove::Help::ShowTutorials";
      
        /// <summary>
        /// Tool Preferences
        /// </summary>
      public const string ToolPreferences = "SoMove::File::Loader::ToolPreferences";

        /// <summary>
        /// Loader - Import
        /// </summary>
      public const string ImportLoaderFile = "SoMove::File::Loader::ImportLoaderFile";

        /// <summary>
        /// Loader - Export
        /// </summary>
      public const string ExportLoaderFile = "SoMove::File::Loader::ExportLoaderFile";
      
        /// <summary>
        /// Command for Loader to shift to DVP.
        /// </summary>
      public const string DeviceFunctions = "SoMove::File::Loader::DeviceFunctionsCommand";

        /// <summary>
        /// Command for Device Conversion tool.
        /// </summary>
      public const string DeviceConversion = "SoMove::File::Loader::DeviceConversion";

        /// <summary>
        /// Command for Configuration Compare
        /// </summary>
      public const string ConfigurationCompare = "SoMove::File::ConfigurationCompare";

        /// <summary>
        /// Command for Configuration Recovery
        /// </summary>
      public const string ConfigurationRecovery = "SoMove::File::RecoverPS2File";

        /// <summary>
        /// Contant name to launch Compatibility AppStore
        /// </summary>
      public const string AppSotre = "SoMove::Help::AppStore";

        /// <summary>
        /// Contant name to launch Check for Updates
        /// </summary>
      public const string UpdateSofware = "SoMove::Help::UpdateSoftware";

      
      #endregion Constants
   }
}
