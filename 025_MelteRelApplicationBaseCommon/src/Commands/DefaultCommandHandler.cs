using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.UIElements;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.EventBroker;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.PropertyManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.ApplicationBase.Module.Commands;
using ZallanexElectric.Cet.LookAndFeel;
using ZallanexElectric.Cet.Shell;
using OEMFDTContainer.Runtime;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace MelteRel.ApplicationBase.Common.Commands
{
	#region DefaultCommandHandler  - Class

	/// <summary>
	/// Class that contains the implementation of all commands signalled by
	/// the main menu strip and explorer tab
	/// </summary>
	public class DefaultCommandHandler : ServiceInjectionBase
	{
		#region Private Member variables

		private const string MENU_TEMPLATE_PATH = @"\Data\Xml\DTMMenuTemplate.xml";
		IPropertyService propertyService;
		IContextService contextService;
		ToolStripMenuItem menu;
		/// <summary>
		/// This is set by the Disconnect command and cleared by the next "NO" sync update.
		/// </summary>
		bool isDisconnectCalled = false;
		#endregion

		#region Service Dependencies

		/// <summary>
		/// Project service instance to fetch a reference to the active project
		/// </summary>
		[ServiceDependency]
		public IProjectService ProjectService { get; set; }

		/// <summary>
		/// Shell UI service instance to access the main shell window
		/// </summary>
		[ServiceDependency]
		public IShellUIService ShellUIService { get; set; }

		/// <summary>
		/// Tool Identity
		/// This tool identity
		/// </summary>
		[ServiceDependency]
		public IToolIdentity ToolIdentity { get; set; }

		/// <summary>
		/// Property service
		/// Property service singleton
		/// </summary>
		[ServiceDependency]
		public IPropertyService PropertyService
		{
			set { this.propertyService = value; }
		}

		/// <summary>
		/// Context service
		/// </summary>
		[ServiceDependency]
		public IContextService ContextService
		{
			get
			{
				return this.contextService;
			}
			set
			{
				this.contextService = value;
			}
		}

		#endregion

		#region Private Members

		/// <summary>
		/// Executes the specified action with a null value for the action parameter
		/// </summary>
		/// <param name="actionName">Name of the action to execute</param>
		private void ExecuteNullParamAction(string actionName)
		{
			// Every menu action runs with no target and no parameter, in this WorkItem.
			ActionCatalog.Execute(actionName, WorkItem, null, null);
		}

		#endregion

		#region File Menu Command Handlers

		//Device functions command to be executed when the Device Menu Selector command is invoked
		[CommandHandler("SoMove::File::Loader::DeviceFunctionsCommand")]
		public void CommandHandler(object sender, EventArgs e)
		{
			EventTopic et = WorkItem.EventTopics["DeviceFunctionsRequested"];
			if (et != null)
			{
				// The topic is fired before the menu is rebuilt, so subscribers can react while
				// the old items are still in place.
				et.Fire(this, EventArgs.Empty, WorkItem, PublicationScope.Global);
			}
			// Empties the menu built on the last call before it is replaced, so items from the
			// previously active device are let go rather than kept alive by the old drop-down.
			if (menu != null)
			{
				menu.DropDownItems.Clear();
			}
			this.menu = this.GetActiveDeviceMenus();
			// The site is cleared even when no new menu can be built, so a missing template or a
			// missing active project leaves the Device Functions site empty instead of showing the
			// last device's items.
			this.WorkItem.UIExtensionSites["SoMove::File::Loader::DeviceFunctionsCommand"].Clear();
			if (menu != null)
			{
				// The loop ends only because adding an item to the extension site takes it out of
				// this drop-down, so the count drops by one each pass. If the site ever copied
				// items instead of moving them, this loop would never end.
				while (this.menu.DropDownItems.Count != 0)
				{
					// Always index 0, because the previous item has just left the collection and
					// the next one has moved to the front.
					this.WorkItem.UIExtensionSites["SoMove::File::Loader::DeviceFunctionsCommand"].Add<ToolStripItem>(this.menu.DropDownItems[0]);  //add device function menus in the device functions site.
				}
			}
		}


		//Create Project Online command to be executed when the "Create Online Project" menu item is clicked.
		[CommandHandler("SoMove::File::CreateProjectOnline")]
		public void CreateProjectOnlineCommandHandler(Object sender, EventArgs e)
		{
			ExecuteNullParamAction("SoMove:\\Common\\CreateProjectOnlineAction");
		}

		//Edit connection command to be executed when the "Edit Connection" menu item is clicked.
		[CommandHandler("SoMove::Device::EditConnection")]
		public void EditConnectionCommandHandler(Object sender, EventArgs e)
		{
			// Many handlers repaint the client area first so that a pending wait message is
			// cleared before the action opens its own window.
			this.RefreshMainClientArea();
			ExecuteNullParamAction("SoMove:\\Common\\EditConnectionAction");
		}

		[CommandHandler("SoMove::Tools::ExternalTools")]
		public void ExternalToolsCommandHandler(Object sender, EventArgs e)
		{
			this.RefreshMainClientArea();
			ExecuteNullParamAction("SoMove:\\Common\\DisplayExternalToolsWindowAction");
		}

		//Close Project command to be executed when the "Close Project" menu item is clicked.
		[CommandHandler("SoMove::File::CloseProject")]
		public void CloseProjectCommandHandler(Object sender, EventArgs e)
		{
			this.RefreshMainClientArea();
			ExecuteNullParamAction("SoMove:\\Common\\CloseProjectAction");
		}

		//Save Project command to be executed when the "Save Project" menu item is clicked.
		[CommandHandler("SoMove::File::Save")]
		public void SaveProjectCommandHandler(Object sender, EventArgs e)
		{
			this.RefreshMainClientArea();
			ExecuteNullParamAction("SoMove:\\Common\\SaveProjectAction");
		}

		//Save As  command to be executed when the "SaveAs" menu item is clicked.
		[CommandHandler("SoMove::File::SaveAs")]
		public void SaveAsProjectCommandHandler(Object sender, EventArgs e)
		{
			this.RefreshMainClientArea();
			ExecuteNullParamAction("SoMove:\\Common\\SaveAsProjectAction");
		}

		//Project Properties command to be executed when the "Project Properties" menu item is clicked.
		[CommandHandler("SoMove::File::ProjectProperties")]
		public void ProjectPropertiesCommandHandler(Object sender, EventArgs e)
		{
			ExecuteNullParamAction("SoMove:\\Common\\DisplayProjectPropertiesAction");
		}

		//Device Catalog command to be executed when the "Show DeviceCatalog" menu item is clicked.
		[CommandHandler("SoMove::Device::DeviceCatalog")]
		public void ShowDeviceCatalogCommandHandler(Object sender, EventArgs e)
		{
			ExecuteNullParamAction("SoMove:\\Common\\DisplayDeviceCatalogAction");
		}

		//Print command to be executed when the "Print" menu item is clicked.
		[CommandHandler("SoMove::File::Print")]
		public void PrintCommandHandler(Object sender, EventArgs e)
		{
			this.RefreshMainClientArea();
			ExecuteNullParamAction("SoMove:\\Common\\PrintAction");
		}

		//Print preview command to be executed when the "Print Preview" menu item is clicked.
		[CommandHandler("SoMove::File::PrintPreview")]
		public void PrintPreviewCommandHandler(Object sender, EventArgs e)
		{
			this.RefreshMainClientArea();
			ExecuteNullParamAction("SoMove:\\Common\\PrintPreviewAction");
		}

		//Page setup command to be executed when the "Page Setup" menu item is clicked.
		[CommandHandler("SoMove::File::PageSetup")]
		public void PageSetupCommandHandler(Object sender, EventArgs e)
		{
			this.RefreshMainClientArea();
			ExecuteNullParamAction("SoMove:\\Common\\PrintPageSetupAction");
		}

		//Printer settings command to be executed when the "Printer Settings" menu item is clicked.
		[CommandHandler("SoMove::File::PrinterSettings")]
		public void PrintSettingsCommandHandler(Object sender, EventArgs e)
		{
			ExecuteNullParamAction("SoMove:\\Common\\PrintSettingsAction");
		}

		//Print card command to be executed when the "PrintCard" menu item is clicked.
		[CommandHandler("SoMove::File::PrintCard")]
		public void PrintCardCommandHandler(Object sender, EventArgs e)
		{
			ExecuteNullParamAction("SoMove:\\Common\\PrintCardAction");
		}


		#region PDF export command handlers to be executed when the "ExportToPDF" menu item is clicked.
		//Export command to be executed when the "ExportToPDF" menu item is clicked.
		[CommandHandler("SoMove::File::ExportToPDF")]
		public void ExportToPdfCommandHandler(Object sender, EventArgs e)
		{
			this.RefreshMainClientArea();

			ExecuteNullParamAction("SoMove:\\Common\\ExportToPdfAction");
		}
		#endregion

		#region Text command handlers to be executed when the "Export to text file" menu item is clicked.
		//Export command to be executed when the "Export To Text" menu item is clicked.

		[CommandHandler("SoMove::File::ExportToTextFile")]
		public void ExportToTextCommandHandler(Object sender, EventArgs e)
		{
			this.RefreshMainClientArea();
			ExecuteNullParamAction("SoMove:\\Common\\ExportToTextFileAction");
		}
		#endregion

		#region Excel export command handlers to be executed when the "Excel" menu item is clicked
		//Export command to be executed when the "FileExportToExcel" menu item is clicked.
		[CommandHandler("SoMove::File::ExportToExcelFile")]
		public void FileExportToExcelCommandHandler(Object sender, EventArgs e)
		{
			this.RefreshMainClientArea();
			ExecuteNullParamAction("SoMove:\\Common\\ExportToExcelFileAction");
		}
		#endregion

		#region XHTML export command handlers to be executed when the "Exportto XHTML" menu item is clicked.
		[CommandHandler("SoMove::File::ExportToXHTMLFile")]
		public void ExportToXHTMLCommandHandler(Object sender, EventArgs e)
		{
			ExecuteNullParamAction("SoMove:\\Common\\ExportToXHTMLAction");
		}
		#endregion

		#endregion

		#region Tools Menu Command Handlers

		//Tool Preferences command to be executed when the "ToolPreferences" menu item is clicked.
		[CommandHandler("SoMove::File::Loader::ToolPreferences")]
		public void ToolPreferencesCommandHandler(Object sender, EventArgs e)
		{
			this.RefreshMainClientArea();
			ExecuteNullParamAction("SoMove:\\Common\\DisplayToolPreferencesAction");
		}

		//Device conversion command to be executed when the "Device Conversion" menu item is clicked.
		[CommandHandler("SoMove::File::Loader::DeviceConversion")]
		public void DeviceConvertionCommandHandler(Object sender, EventArgs e)
		{
			this.RefreshMainClientArea();
			ExecuteNullParamAction("SoMove:\\Common\\DeviceConversionAction");
		}
		#endregion

		#region Help Menu Command Handlers

		//Application help command to be executed when the "Help" menu item is clicked.
		[CommandHandler("SoMove::Help::ApplicationHelp")]
		public void DisplayApplicationHelpCommandHandler(object sender, EventArgs e)
		{
			ExecuteNullParamAction("SoMove:\\Common\\DisplayApplicationHelpAction");
		}

		//Tutorials command to be executed when the "Show Tutorials" menu item is clicked.
		[CommandHandler("SoMove::Help::ShowTutorials")]
		public void ShowTutorialsCommandHandler(object sender, EventArgs e)
		{
			this.RefreshMainClientArea();
			ExecuteNullParamAction("SoMove:\\Common\\DisplayTutorialsAction");
		}

		//Getting started command to be executed when the "Getting Started" menu item is clicked.
		[CommandHandler("SoMove::Help::GettingStarted")]
		public void GettingStartedCommandHandler(object sender, EventArgs e)
		{
			ExecuteNullParamAction("SoMove:\\Common\\DisplayGettingStartedAction");
		}

		//Update sofware handler is executed when we clicked Update Software menu of Help.
		[CommandHandler("SoMove::Help::UpdateSoftware")]
		public void UpdateSofwareCommandHandler(object sender, EventArgs e)
		{
			this.RefreshMainClientArea();
			ExecuteNullParamAction("SoMove:\\Common\\SoftwareUpdateAction");
		}
		#endregion

		#region other event handlers
		/// <summary>
		/// Handler for application exit command.
		/// </summary>
		[EventSubscription("topic://Tool/Exit")]
		public void ApplicationExitHandler(object sender, EventArgs e)
		{
			FormClosingEventArgs closingEvtArgs = e as FormClosingEventArgs;

			if (closingEvtArgs != null)
			{
				// Only a window-closing exit is forwarded, so the exit action can cancel the close
				// through these args. Other argument types are ignored.
				ActionCatalog.Execute("SoMove:\\Common\\ExitApplicationAction", WorkItem, null, closingEvtArgs);
			}

		}

		/// <summary>
		/// Project modified event handler
		/// </summary>
		/// <param name="sender"> event producer</param>
		/// <param name="args">Event args</param>
		[EventSubscription("Project.ProjectModified")]
		public void OnProjectModified(object sender, ProjectEventArgs args)
		{
			if (ProjectService.ActiveNode != null)
			{
				// Save stays untouched when there is no active node, but the title is still
				// refreshed.
				WorkItem.Commands["SoMove::File::Save"].Status = CommandStatus.Enabled;
				WorkItem.Commands["SoMove::File::SaveAs"].Status = CommandStatus.Enabled;
			}
			this.UpdateTitle(args.Data);
		}

		/// <summary>
		/// Project clean event handler
		/// </summary>
		/// <param name="sender"> event producer</param>
		/// <param name="args">Event args</param>
		[EventSubscription("Project.ProjectIsClean")]
		public void OnProjectClean(object sender, ProjectEventArgs args)
		{
			//Refresh application title with project name
			this.UpdateTitle(args.Data);

		}

		//Handler functionality for config compare
		[CommandHandler("SoMove::File::ConfigurationCompare")]
		public void ConfigurationCompareHandler(object sender, EventArgs e)
		{
			this.RefreshMainClientArea();
			ExecuteNullParamAction("SoMove:\\Common\\ConfigCompareAction");
		}


		//Handler functionality for download compare
		[CommandHandler("SoMove::Device::DownloadCompare")]
		public void DownloadCompareHandler(object sender, EventArgs e)
		{
			this.RefreshMainClientArea();
			ExecuteNullParamAction("SoMove:\\Common\\DownloadCompareAction");
		}


		//Handler functionality for device upload compare
		[CommandHandler("SoMove::Device::UploadCompare")]
		public void UploadCompareHandler(object sender, EventArgs e)
		{
			this.RefreshMainClientArea();
			ExecuteNullParamAction("SoMove:\\Common\\UploadCompareAction");
		}

		/// <summary>
		/// Updates the application title with the specified file
		/// </summary>
		/// <param name="fileName">File name in full path</param>
		private void UpdateTitle(string fileName)
		{
			// When any of these services is missing, the title is left unchanged without an error.
			if (this.ToolIdentity != null && ShellUIService != null && ProjectService != null)
			{
				string titleName = string.Empty;
				string readOnly = string.Empty;
				// With a null or empty file name, the title shows only the program name and
				// version, which is what happens after a project is closed.
				if (!string.IsNullOrEmpty(fileName))
				{
					titleName = fileName;
					FileInfo info = new FileInfo(titleName);
					// For example, "C:\Projects\Drive1.psx" with unsaved changes gives " -
					// Drive1.psx*".
					titleName = " - " + info.Name + (ProjectService.IsDirty ? "*" : "");

					// The File.Exists check stops a path with no file behind it from being tagged
					// read-only, since FileInfo reports a missing file as read-only.
					if (info.IsReadOnly && File.Exists(fileName))
					{
						readOnly = string.Format(" {0}", Common.Properties.Resources.Title_ReadOnly);
					}
				}
				titleName += readOnly;

				//Set application title according to major and minor parameters of product
				Version assemblyVersion;
				Assembly assembly = Assembly.GetExecutingAssembly();
				assemblyVersion = assembly.GetName().Version;
				// The ProgramVersion fallback is used only when the assembly has no version.
				if (assemblyVersion != null)
					ShellUIService.Title = this.ToolIdentity.ProgramName + @" " + assemblyVersion.Major.ToString() + @"." + assemblyVersion.Minor.ToString() + titleName;
				else
					ShellUIService.Title = this.ToolIdentity.ProgramName + @" " + this.ToolIdentity.ProgramVersion + titleName;

				//Set the application title according to specific version
				ShellUIService.Title = ShellUIService.Title + " " + Common.Properties.Resources.SPECIFIC_VERSION_INFO;
			}
		}


		/// <summary>
		/// Project Open event handler
		/// </summary>
		[EventSubscription("Project.ProjectOpen")]
		[EventSubscription("Project.ProjectCreated")]
		public void OnProjectAvailable(object sender, ProjectEventArgs args)
		{
			this.UpdateTitle(args.Data);

			// The Device Functions command may not be registered in every tool, so it is looked up
			// first. The other commands below are indexed directly and are expected to exist.
			if (WorkItem.Commands.Contains("SoMove::File::Loader::DeviceFunctionsCommand"))
				WorkItem.Commands["SoMove::File::Loader::DeviceFunctionsCommand"].Status = CommandStatus.Enabled;
			WorkItem.Commands["SoMove::File::CloseProject"].Status = CommandStatus.Enabled;
			WorkItem.Commands["SoMove::File::Save"].Status = CommandStatus.Enabled;
			WorkItem.Commands["SoMove::File::SaveAs"].Status = CommandStatus.Enabled;
			WorkItem.Commands["SoMove::Device::ConnectToDevice"].Status = CommandStatus.Enabled;
			WorkItem.Commands["SoMove::Device::StoreValuesToDevice"].Status = CommandStatus.Enabled;
			WorkItem.Commands["SoMove::Device::LoadValuesFromDevice"].Status = CommandStatus.Enabled;
			// A newly opened project always starts disconnected. Connect is enabled and Disconnect
			// is disabled until a sync notification arrives.
			WorkItem.Commands["SoMove::Device::DisconnectFromDevice"].Status = CommandStatus.Disabled;
			WorkItem.Commands["SoMove::File::PrintPreview"].Status = CommandStatus.Enabled;
			WorkItem.Commands["SoMove::File::Print"].Status = CommandStatus.Enabled;
			WorkItem.Commands["SoMove::File::PageSetup"].Status = CommandStatus.Enabled;
			WorkItem.Commands["SoMove::File::ExportToPDF"].Status = CommandStatus.Enabled;
			WorkItem.Commands["SoMove::File::ExportToTextFile"].Status = CommandStatus.Enabled;
			WorkItem.Commands["SoMove::File::ExportToExcelFile"].Status = CommandStatus.Enabled;
		}

		/// <summary>
		/// Project active event handler
		/// Enable/disable commands based on the active project.
		/// </summary>
		/// <param name="sender"> event producer</param>
		/// <param name="args">Event args</param>
		[EventSubscription("Project.ProjectOpen")]
		[EventSubscription("ProjectActive")]
		public void OnProjectActive(object sender, ProjectEventArgs args)
		{
			// Device conversion is disabled whenever a project is active. It is turned back on
			// only when the project is closed.
			WorkItem.Commands["SoMove::File::Loader::DeviceConversion"].Status = CommandStatus.Disabled;
			// Both the help flag and the compare menus depend on an active node, because
			// UpdateCompareMenus casts it to IContext and reads its properties.
			if (ProjectService.ActiveNode != null)
			{
				SetAction("ShowDTMHelp", "true");
				UpdateCompareMenus();
			}

		}

		/// <summary>
		/// Enable/disable compare options based on active project DTM's(this is based on DTM capabilities).
		/// </summary>
		private void UpdateCompareMenus()
		{
			// When SupportCompareEx is present it takes precedence, and the older boolean
			// SupportCompare property is not read at all.
			string mask = this.propertyService.GetProperty(((IContext)ProjectService.ActiveNode).ContextId, "SupportCompareEx");

			if (mask != null)
			{
				UInt16 intMask = 0;
				// TryParse fails on non-numeric text and on values above 65535. In that case all
				// three compare commands keep their current status.
				if (UInt16.TryParse(mask, out intMask))
				{
					// Enum.ToObject accepts bits that have no named member. Only the three flags
					// tested below have any effect.
					SupportsCompareEx supportFlags = ((SupportsCompareEx)Enum.ToObject(typeof(SupportsCompareEx), intMask));
					// Each command is enabled only when all bits of its flag are set in the mask.
					WorkItem.Commands["SoMove::File::ConfigurationCompare"].Status = (supportFlags & SupportsCompareEx.ProjectCompare) == SupportsCompareEx.ProjectCompare ? CommandStatus.Enabled : CommandStatus.Disabled;
					WorkItem.Commands["SoMove::Device::DownloadCompare"].Status = (supportFlags & SupportsCompareEx.DownloadCompare) == SupportsCompareEx.DownloadCompare ? CommandStatus.Enabled : CommandStatus.Disabled;
					WorkItem.Commands["SoMove::Device::UploadCompare"].Status = (supportFlags & SupportsCompareEx.UploadCompare) == SupportsCompareEx.UploadCompare ? CommandStatus.Enabled : CommandStatus.Disabled;
				}
			}
			else
			{
				bool caps;
				// A missing or unparsable SupportCompare value fails TryParse and disables all
				// three compare commands.
				if (bool.TryParse(this.propertyService.GetProperty(((IContext)ProjectService.ActiveNode).ContextId, "SupportCompare"), out caps))
				{
					if (caps)
					{
						// For the "ATV6xx" ProgID, configuration compare and download compare stay
						// disabled, while upload compare is still enabled.
						bool CompatibleDevice = !((IDeviceBase)ProjectService.ActiveNode).DTMListItem.DTMDeviceTypeInfo.DTMProgID.Equals("ATV6xx");
						WorkItem.Commands["SoMove::File::ConfigurationCompare"].Status = CompatibleDevice ? CommandStatus.Enabled : CommandStatus.Disabled;
						WorkItem.Commands["SoMove::Device::DownloadCompare"].Status = CompatibleDevice ? CommandStatus.Enabled : CommandStatus.Disabled;
						WorkItem.Commands["SoMove::Device::UploadCompare"].Status = CommandStatus.Enabled;
					}
					else
					{
						WorkItem.Commands["SoMove::File::ConfigurationCompare"].Status = CommandStatus.Disabled;
						WorkItem.Commands["SoMove::Device::DownloadCompare"].Status = CommandStatus.Disabled;
						WorkItem.Commands["SoMove::Device::UploadCompare"].Status = CommandStatus.Disabled;
					}
				}
				else
				{
					WorkItem.Commands["SoMove::File::ConfigurationCompare"].Status = CommandStatus.Disabled;
					WorkItem.Commands["SoMove::Device::DownloadCompare"].Status = CommandStatus.Disabled;
					WorkItem.Commands["SoMove::Device::UploadCompare"].Status = CommandStatus.Disabled;
				}
			}
		}

		/// <summary>
		/// Project closed event handler
		/// Enable/disable commands once no project is open.
		/// </summary>
		/// <param name="sender"> event producer</param>
		/// <param name="args">Event args</param>
		[EventSubscription("Project.ProjectClosed")]
		public void OnProjectClosed(object sender, ProjectEventArgs args)
		{
			this.UpdateTitle(args.Data);
			if (WorkItem.Commands.Contains("SoMove::File::Loader::DeviceFunctionsCommand"))
				WorkItem.Commands["SoMove::File::Loader::DeviceFunctionsCommand"].Status = CommandStatus.Unavailable;
			WorkItem.Commands["SoMove::File::CloseProject"].Status = CommandStatus.Disabled;
			WorkItem.Commands["SoMove::File::Save"].Status = CommandStatus.Disabled;
			WorkItem.Commands["SoMove::File::SaveAs"].Status = CommandStatus.Disabled;
			WorkItem.Commands["SoMove::Device::DisconnectFromDevice"].Status = CommandStatus.Disabled;
			WorkItem.Commands["SoMove::File::PageSetup"].Status = CommandStatus.Disabled;
			WorkItem.Commands["SoMove::File::PrintPreview"].Status = CommandStatus.Disabled;
			WorkItem.Commands["SoMove::File::Print"].Status = CommandStatus.Disabled;
			WorkItem.Commands["SoMove::File::ExportToPDF"].Status = CommandStatus.Disabled;
			WorkItem.Commands["SoMove::File::ExportToTextFile"].Status = CommandStatus.Disabled;
			WorkItem.Commands["SoMove::File::ExportToExcelFile"].Status = CommandStatus.Disabled;
			// This is the only command that closing a project enables.
			WorkItem.Commands["SoMove::File::Loader::DeviceConversion"].Status = CommandStatus.Enabled;
			WorkItem.Commands["SoMove::File::ConfigurationCompare"].Status = CommandStatus.Disabled;
			WorkItem.Commands["SoMove::Device::DownloadCompare"].Status = CommandStatus.Disabled;
			WorkItem.Commands["SoMove::Device::UploadCompare"].Status = CommandStatus.Disabled;
		}

		/// <summary>
		/// Gets the dynamic menu bar for Device tab
		/// </summary>
		/// <returns></returns>
		public ToolStripMenuItem GetActiveDeviceMenus()
		{
			// MENU_TEMPLATE_PATH begins with a backslash, so TOOL_EXE_DIR must not end with one.
			string FilePath = ShellConstants.TOOL_EXE_DIR + MENU_TEMPLATE_PATH;
			string XmlTemplate;
			if (File.Exists(FilePath))
			{
				XmlTemplate = System.IO.File.ReadAllText(FilePath);
			}
			else
			{
				// Without the template file, no device menu is offered, and the caller clears the
				// site.
				return null;
			}
			ToolStripMenuItem dummyDeviceMenu;
			if (ProjectService.ActiveNode != null)
			{
				// The DTM proxy is open only while the menu is built, and it is disposed on
				// return.
				using (IDTMProxy dtmObj = ((IDeviceBase)ProjectService.ActiveNode).DTMListItem.OpenDTM())
				{
					dummyDeviceMenu = new DevicemenuBuilder(Common.Properties.Resources.Command_Device, XmlTemplate, ProjectService).GetMenuFromDTM(dtmObj);

					ToolStripMenuItem deviceMenu = new ToolStripMenuItem(Common.Properties.Resources.Command_Device);

					if (dummyDeviceMenu != null)
					{
						// The built drop-down is moved onto a fresh item with the localized Device
						// caption. When the builder returns null, the caller receives an empty
						// menu rather than null.
						deviceMenu.DropDown = dummyDeviceMenu.DropDown;
					}

					return deviceMenu;
				}
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Handle the Device Synchronize
		/// In this case, change commands status regarding the sync status
		/// </summary>
		/// <param name="sender">event publisher</param>
		/// <param name="e">event arguments</param>
		[EventSubscription("DeviceSynchronizedChanged", ThreadOption.Background)]
		public void OnDeviceSynchronizedChanged(object sender, DeviceSyncEventArgs e)
		{
			//Transfer to GUI thread if required
			UpdateDeviceSyncState updateState = new UpdateDeviceSyncState(UpdateMenuSyncStates);
			// The shell handle is taken as the marshalling target for all sync updates.
			ShellForm handleShell = ShellUIService.GetShellHandle();
			if (handleShell.InvokeRequired)
			{
				// The subscription runs on a background thread, and command status and menu items
				// belong to the UI thread. BeginInvoke queues the update without blocking the
				// publisher, so it may run after this handler has returned.
				handleShell.BeginInvoke(updateState, new Object[] { e });
			}
			else
			{
				UpdateMenuSyncStates(e);
			}
		}

		/// <summary>
		/// delegate to update the sync status
		/// </summary>
		/// <param name="state"></param>
		private delegate void UpdateDeviceSyncState(DeviceSyncEventArgs state);
		/// <summary>
		/// update Device status in menu bar
		/// </summary>
		/// <param name="dtmStateInfo"></param>
		private void UpdateMenuSyncStates(DeviceSyncEventArgs dtmStateInfo)
		{
			// The comparison is exact and case-sensitive. Any value other than "YES" or "NO"
			// leaves every command as it was.
			if (dtmStateInfo.IsSync.Equals("YES"))
			{
				WorkItem.Commands["SoMove::Device::ConnectToDevice"].Status = CommandStatus.Disabled;
				WorkItem.Commands["SoMove::Device::StoreValuesToDevice"].Status = CommandStatus.Disabled;
				WorkItem.Commands["SoMove::Device::LoadValuesFromDevice"].Status = CommandStatus.Disabled;
				WorkItem.Commands["SoMove::Device::DisconnectFromDevice"].Status = CommandStatus.Enabled;
				// This blocks opening another project while the device is synchronized. It is
				// re-enabled only by a later "NO" notification.
				this.SetRecentProjectMenuState(false);
				WorkItem.Commands["SoMove::File::Print"].Status = CommandStatus.Disabled;
				WorkItem.Commands["SoMove::File::PrintPreview"].Status = CommandStatus.Disabled;
				WorkItem.Commands["SoMove::File::ExportToPDF"].Status = CommandStatus.Disabled;
				WorkItem.Commands["SoMove::File::ExportToTextFile"].Status = CommandStatus.Disabled;
				WorkItem.Commands["SoMove::File::ExportToExcelFile"].Status = CommandStatus.Disabled;
				WorkItem.Commands["SoMove::File::ConfigurationCompare"].Status = CommandStatus.Disabled;
				WorkItem.Commands["SoMove::Device::DownloadCompare"].Status = CommandStatus.Disabled;
				WorkItem.Commands["SoMove::Device::UploadCompare"].Status = CommandStatus.Disabled;

			}
			else
				if (dtmStateInfo.IsSync.Equals("NO"))
			{
				WorkItem.Commands["SoMove::Device::StoreValuesToDevice"].Status = CommandStatus.Enabled;
				WorkItem.Commands["SoMove::Device::LoadValuesFromDevice"].Status = CommandStatus.Enabled;
				WorkItem.Commands["SoMove::Device::ConnectToDevice"].Status = CommandStatus.Enabled;
				WorkItem.Commands["SoMove::Device::DisconnectFromDevice"].Status = CommandStatus.Disabled;
				WorkItem.Commands["SoMove::File::RecentProjects"].Status = CommandStatus.Enabled;
				this.SetRecentProjectMenuState(true);
				WorkItem.Commands["SoMove::File::Print"].Status = CommandStatus.Enabled;
				WorkItem.Commands["SoMove::File::PrintPreview"].Status = CommandStatus.Enabled;
				WorkItem.Commands["SoMove::File::ExportToPDF"].Status = CommandStatus.Enabled;
				WorkItem.Commands["SoMove::File::ExportToTextFile"].Status = CommandStatus.Enabled;
				WorkItem.Commands["SoMove::File::ExportToExcelFile"].Status = CommandStatus.Enabled;
				if (ProjectService.ActiveNode != null)
					UpdateCompareMenus();
				// This takes the device offline only when the loss of sync was not started by the
				// user.
				if (ProjectService.ActiveNode != null && ProjectService.DisconnectByUser == false)
				{
					((IDeviceBase)ProjectService.ActiveNode).GoOffline(true);
				}
				// A disconnect the user started through the menu sets isDisconnectCalled, which
				// skips this second DisConnect. The flag is cleared afterwards, so it only covers
				// one "NO" notification.
				if (!isDisconnectCalled && ProjectService.DefaultConnectionPoint != null && ProjectService.DisconnectByUser == false)
				{
					ProjectService.DefaultConnectionPoint.DisConnect(true);
				}
				// This is reset on every "NO" notification, whether or not DisConnect was skipped,
				// so a later device loss will disconnect again.
				isDisconnectCalled = false;
			}
		}

		/// <summary>
		/// Disable/Enable Open Project Menu instances based on the device state
		/// Updates only if the tool uses this build-up customization
		/// </summary>
		/// <param name="state"></param>
		private void SetRecentProjectMenuState(bool state)
		{
			UIExtensionSite recentProjSite = WorkItem.UIExtensionSites["RecentProjects"];
			int recentProjectsCount = recentProjSite.Count;
			// A count of exactly one means only the fixed entry is present. In that case there are
			// no recent project entries to toggle.
			if (recentProjectsCount == 1) //Means RecentProject addin is not present
			{
				return;
			}
			int itemCount = 0;
			foreach (Object item in recentProjSite)
			{
				if (item is ToolStripMenuItem)
				{
					(item as ToolStripMenuItem).Enabled = state;
				}
				itemCount++;
				// Stops before the last two entries of the site, so those two keep their state.
				// For example, with 6 entries, items 0 to 3 are toggled and items 4 and 5 are left
				// alone. Entries that are not menu items still count toward the limit.
				if (itemCount == recentProjectsCount - 2)
				{
					return;
				}
			}
		}

		/// <summary>
		/// Refresh the main client area in case of an waiting message
		/// </summary>
		private void RefreshMainClientArea()
		{
			if (ShellUIService != null)
			{
				ShellUIService.RefreshMainClientArea();
			}
		}

		/// <summary>
		/// Handler if we get modbus DTM error while connecting to Synchronize
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		[EventSubscription(@"SoMoveLite:\ModbusDtmError")]
		public void OnModbusDtmError(object sender, EventArgs args)
		{
			// A connection error during sync leaves recent projects disabled. The code shown here
			// has no matching re-enable.
			this.SetRecentProjectMenuState(false);
		}

		/// <summary>
		/// Flag to confirm that DisconnectCommand was called by user.
		/// </summary>
		[CommandHandler("SoMove::Device::DisconnectFromDevice")]
		public void Onisconnect(object sender, EventArgs args)
		{
			// The flag is consumed by the next "NO" sync notification, which then skips its own
			// DisConnect call.
			isDisconnectCalled = true;
		}

		/// <summary>
		/// Keys off the FDT context service to access the store properties and set the
		/// specified value.
		/// </summary>
		/// <param name="actionName">The key under context service to set the property</param>
		/// <param name="actionValue">The value to set for the specified property</param>
		private void SetAction(string actionName, string actionValue)
		{
			// When there is no FDT context or property provider, nothing is stored and no error is
			// raised.
			if (!this.contextService.ContextExists("FDT"))
				return;
			IContext context = contextService.GetContext("FDT");
			if (context == null)
				return;
			IPropertyProvider propertyProvider = context.GetPropertyProvider();
			if (propertyProvider != null)
				propertyProvider.SetProperty(actionName, actionValue);
		}
		#endregion

	}
	#endregion

}
