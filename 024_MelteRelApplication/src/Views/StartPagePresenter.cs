/*
 * Drives the start page view. On view set it fills in the build text and the title, registers the
 * product version and caches the view's state update delegate. Its button handlers mostly forward
 * to named actions in the shell's action catalog, together with the current work item. Its event
 * subscriptions turn device, project, scan and synchronization events into a connection state
 * shown by the view; off the UI thread they go through the shell form's BeginInvoke with the
 * cached delegate, so OnViewSet must run first. GetToolSupportedLanguages fills the table that
 * SetToolNextLanguage checks, so it must be called before a language is chosen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.Utility;
using Microsoft.Win32;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.DTMCatalogData;
using MelteRel.Application.Helpers;
using MelteRel.Application.Services;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Common.Services;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.PropertyManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Interface.Services;
using MelteRel.Infrastructure.Interface;
using MelteRel.Infrastructure.Interface.Services;
using MelteRel.Modbus.Views;
using MelteRel.SUT;
using ZallanexElectric.Cet.LookAndFeel;
using ZallanexElectric.Cet.Shell;
using ZallanexElectric.Cet.Shell.Resources;

namespace MelteRel.Application.Views
{
	public class StartPagePresenter : Presenter<IStartPage>
	{
		/// <summary>
		/// update state
		/// </summary>
		/// <param name="state">connection state</param>
		delegate void UpdateState(ConnectionState state);

		/// <summary>
		/// Set in OnViewSet to the view's UpdateConnectionState and null until then; the event
		/// handlers pass it to BeginInvoke when they are called off the UI thread.
		/// </summary>
		private UpdateState updateState;

		[ServiceDependency]
		public IMessageBoxService MessageService
		{
			get;
			set;
		}

		[ServiceDependency]
		public IProjectService ProjectService
		{
			get;
			set;
		}

		[ServiceDependency]
		public IShellUIService ShellUiService
		{
			get;
			set;
		}

		/// <summary>
		/// Access the action catalog service.
		/// </summary>
		/// <value>Action catalog service from the shell.</value>
		[ServiceDependency]
		public IActionCatalogService ActionCatalog
		{
			get;
			set;
		}

		[ServiceDependency]
		public ICatalogService CatalogService
		{
			get;
			set;
		}

		[ServiceDependency]
		public IToolIdentity ApplicationInfo
		{
			get;
			set;
		}

		[ServiceDependency]
		public IHelpService HelpService
		{
			get;
			set;
		}

		[ServiceDependency]
		public ILookAndFeel LookAndFeelService
		{
			get;
			set;
		}

		/// <summary>
		/// Marked Required, so creating the presenter depends on a registered license manager; the
		/// license methods below still check it for null before use.
		/// </summary>
		[ServiceDependency(Required = true, Type = typeof(ILicenseManager))]
		public ILicenseManager LicenseManager
		{
			get;
			set;
		}

		[ServiceDependency]
		public ICommunicationProtocolService ProtocolService
		{
			get;
			set;
		}

		[ServiceDependency]
		public IPS3DBService Ps3DbService
		{
			get;
			set;
		}

		[ServiceDependency(Required = true, Type = typeof(IDevicePrivatePropertyService))]
		public IDevicePrivatePropertyService DevicePrivatePropertyService
		{
			get;
			set;
		}

		/// <summary>
		/// Runs once the view is attached: writes the build string and the window title, and caches
		/// the delegate that the event handlers need.
		/// </summary>
		protected override void OnViewSet()
		{
			base.OnViewSet();

			// Update version information.
			Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
			string versionString = string.Empty;
			string productVersion = string.Empty;
			if (version != null)
			{
				versionString = version.Major.ToString() + "." + version.Minor.ToString() + "." + version.Build.ToString() + " " + Properties.Resources.SPECIFIC_VERSION_INFO;
				this.View.VersionInfo = "Build " + versionString;
				productVersion = version.Major.ToString() + "." + version.Minor.ToString() + "." + version.Build.ToString();
				SutService.SetProductVersion(productVersion);
			}
			else
			{
				this.View.VersionInfo = "Build " + this.ApplicationInfo.ProgramVersion;
				string[] versioInfo = null;
				if (this.ApplicationInfo.ProgramVersion.Contains("."))
				{
					versioInfo = this.ApplicationInfo.ProgramVersion.Split('.');
				}
				if (versioInfo != null && versioInfo.Length > 3)
				{
					productVersion = versioInfo[0] + "." + versioInfo[1] + "." + versioInfo[2];
				}
				SutService.SetProductVersion(productVersion);
			}

			this.View.Title = this.ApplicationInfo.ProgramName;

			// Cached so that handlers running on another thread can marshal the view update
			// through BeginInvoke.
			this.updateState = this.View.UpdateConnectionState;
		}

		/// <summary>
		/// Create offline project action
		/// </summary>
		public void CreateProjectOffline()
		{
			// Guard throws if the action catalog was not injected, before any action is executed.
			Guard.ArgumentNotNull(this.ActionCatalog, "ActionCatalogService");
			this.ActionCatalog.Execute("SoMoveLite:\\CreateProjectOfflineAction", this.WorkItem);
		}

		/// <summary>
		/// Create online project action
		/// </summary>
		public void CreateProjectOnLine()
		{
			Guard.ArgumentNotNull(this.ActionCatalog, "ActionCatalogService");

			// The start page is closed before the online project action runs, and is shown again
			// below if that action is cancelled.
			this.ActionCatalog.Execute("SoMoveLite:\\CloseStartPageAction", this.WorkItem);

			CancelEventArgs args = new CancelEventArgs();
			// The online action reports cancellation through args.Cancel; only a creation that was
			// not cancelled goes on to the default function and to connected mode.
			this.ActionCatalog.Execute("SoMove:\\Common\\CreateProjectOnlineAction", this.WorkItem, null, args);
			// Show start page again, if action is canceled
			if (args.Cancel == false)
			{
				// Lets the UI process queued messages before the follow-up actions run.
				System.Windows.Forms.Application.DoEvents();
				this.ActionCatalog.Execute("DisplayDefaultFunctionAction", this.WorkItem);
				this.ActionCatalog.Execute("SoMove:\\Common\\SwitchToConnectedModeAction", this.WorkItem);

				EventTopic topic = null;
				// ProjectActive is fired with global scope only when the lookup returns a topic;
				// if no topic is returned, nothing is published.
				topic = this.WorkItem.EventTopics["ProjectActive"];

				if (topic != null)
				{
					topic.Fire(this, new ProjectEventArgs(), this.WorkItem, PublicationScope.Global);
				}
			}
			else
			{
				this.ActionCatalog.Execute("SoMoveLite:\\ShowLightStartPageAction", this.WorkItem);
			}
		}

		/// <summary>
		/// Runs on the publisher's thread. If the finished function is the Connect function of the
		/// active node, the FDT context's ActiveAction property is cleared to an empty string. Any
		/// other function leaves it untouched, and so does a missing context service, context or
		/// property provider.
		/// </summary>
		[EventSubscription("DeviceFunctionFinished", ThreadOption.Publisher)]
		public void DTMFunctionFinished(object sender, DeviceFunctionEventArgs eventArgs)
		{
			if (eventArgs != null)
			{
				Trace.WriteLine("DTMFunctionFinished : " + eventArgs.DeviceId + " " + eventArgs.FunctionId + " " + eventArgs.Success.ToString());
				string connectFunctionId = ApplicationBase.Common.Utility.GetFunctionId(ProjectService.ActiveNode, "Connect");
				Trace.WriteLine("connectFunctionId  = " + connectFunctionId);
				if (eventArgs.FunctionId.Equals(connectFunctionId))
				{
					IContextService contextService = base.WorkItem.Services.Get<IContextService>();

					if (contextService != null)
					{
						if (contextService.ContextExists("FDT"))
						{
							IContext context = contextService.GetContext("FDT");
							if (context != null)
							{
								IPropertyProvider provider = context.GetPropertyProvider();
								if (provider != null)
								{
									Trace.WriteLine("ActiveAction Before : " + string.Empty);
									provider.SetProperty("ActiveAction", string.Empty);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Exit application
		/// </summary>
		internal void Exit()
		{
			// The exit action receives a FormClosingEventArgs with reason ApplicationExitCall and
			// Cancel set to false.
			this.ActionCatalog.Execute("SoMove:\\Common\\ExitApplicationAction", this.WorkItem, null, new FormClosingEventArgs(CloseReason.ApplicationExitCall, false));
		}

		/// <summary>
		/// Fetches the active running cultre
		/// </summary>
		internal string ActiveLanguage
		{
			get
			{
				string activeLanguage = string.Empty;
				// Each link of the chain is checked, so a missing work item, root, state or
				// ToolLanguage value yields an empty string instead of throwing.
				if (this.WorkItem != null && this.WorkItem.RootWorkItem != null && this.WorkItem.RootWorkItem.State != null && this.WorkItem.RootWorkItem.State["ToolLanguage"] != null)
				{
					activeLanguage = this.WorkItem.RootWorkItem.State["ToolLanguage"].ToString();
				}
				return activeLanguage;
			}
		}

		/// <summary>
		/// Maps culture names to title-cased native names. SetToolNextLanguage accepts only keys
		/// found here, so it stays empty until GetToolSupportedLanguages has run.
		/// </summary>
		IDictionary<string, string> supportedLanguages = new Dictionary<string, string>();

		/// <summary>
		/// Returns all the Supported languages by the tool
		/// </summary>
		internal IDictionary<string, string> GetToolSupportedLanguages()
		{
			// Replaced on every call, so languages that were removed from the registry drop out of
			// the table.
			supportedLanguages = new Dictionary<string, string>();

			// Reads the "All" language subkey under the HKEY_USERS default profile, keyed by the
			// tool's program name and determinant.
			string keyLanguageAll = string.Format(@".DEFAULT\Software\Zallanex Electric\{0}\{1}\Language\{2}",
													this.LookAndFeelService.ToolIdentity.ProgramName, this.LookAndFeelService.ToolIdentity.Determinant, "All");

			RegistryKey languageRegKey = Registry.Users.OpenSubKey(keyLanguageAll);
			// A missing key leaves the returned table empty.
			if (languageRegKey != null)
			{
				string[] lVal = languageRegKey.GetValueNames();
				// The value names are sorted so that entries are visited in name order; a culture
				// already added from an earlier name is skipped.
				Array.Sort<string>(lVal);
				foreach (string languageSupportedKey in lVal)
				{
					if (languageSupportedKey.Contains("Value"))
					{
						string cultureName = (string)languageRegKey.GetValue(languageSupportedKey);
						// A value that is not a valid culture name makes CultureInfo throw; the
						// empty catch drops that entry and carries on with the next one.
						try
						{
							CultureInfo culture = new CultureInfo(cultureName);
							if (!supportedLanguages.ContainsKey(cultureName))
							{
								// For "de-DE" the stored text is the culture's native name in
								// title case, such as "Deutsch (Deutschland)".
								supportedLanguages.Add(cultureName, culture.TextInfo.ToTitleCase(culture.NativeName));
							}
						}
						catch
						{
						}
					}
				}
			}
			return supportedLanguages;
		}

		/// <summary>
		/// Open existing project action
		/// </summary>
		public void OpenExistingDevice()
		{
			Guard.ArgumentNotNull(this.MessageService, "MessageService");
			this.ActionCatalog.Execute("SoMove:\\Common\\OpenProjectAction", this.WorkItem);
		}

		/// <summary>
		/// Show help topic action.
		/// </summary>
		/// <param name="helpNavigator">help navigator.</param>
		/// <param name="topic">help topic.</param>
		public void ShowHelp(HelpNavigator helpNavigator, string topic)
		{
			Guard.ArgumentNotNull(this.MessageService, "MessageService");
			this.HelpService.DisplayHelp(helpNavigator, topic);
		}

		/// <summary>
		/// Loads the project from device.
		/// </summary>
		public void LoadFromDevice()
		{
			Guard.ArgumentNotNull(this.MessageService, "MessageService");
			this.ActionCatalog.Execute("SoMoveLite:\\LoadFromDeviceCreateProjectAction", this.WorkItem);
		}

		/// <summary>
		/// Loads the project from file.
		/// </summary>
		public void OpenExistingProject()
		{
			Guard.ArgumentNotNull(this.MessageService, "MessageService");
			this.ActionCatalog.Execute("SoMoveLite:\\OpenProjectLightModeAction", this.WorkItem);
		}

		/// <summary>
		/// Stores the project to device.
		/// </summary>
		public void StoreToDevice()
		{
			Guard.ArgumentNotNull(this.MessageService, "MessageService");
			this.ActionCatalog.Execute("SoMoveLite:\\StoreToDeviceFromProjectAction", this.WorkItem);
		}

		/// <summary>
		/// Edits the Connection on Page without the overhead of DTM bringing up
		/// </summary>
		public void EditConnection()
		{
			Guard.ArgumentNotNull(this.MessageService, "MessageService");
			this.ActionCatalog.Execute("SoMoveLite:\\EditMonoDropConnectionAction", this.WorkItem);
		}

		/// <summary>
		/// Close start page
		/// </summary>
		public void Close()
		{
			this.ActionCatalog.Execute("SoMoveLite:\\CloseStartPageAction", this.WorkItem);
		}

		/// <summary>
		/// Show manage loader files action
		/// </summary>
		public void ManageLoaderFiles()
		{
			// ManageLoaderFiles and ManageMobileFiles run the same import/export action and differ
			// only in the loader file type passed to it.
			this.ActionCatalog.Execute("SoMoveLite:\\ImportExportLoaderFileAction", this.WorkItem, null, MelteRel.ApplicationBase.Interface.Enumerations.LoaderFileType.MultiLoader);
		}

		/// <summary>
		/// Show manage mobile files action
		/// </summary>
		public void ManageMobileFiles()
		{
			this.ActionCatalog.Execute("SoMoveLite:\\ImportExportLoaderFileAction", this.WorkItem, null, MelteRel.ApplicationBase.Interface.Enumerations.LoaderFileType.SoMoveMobile);
		}

		/// <summary>
		/// Prepares a mail to product support team
		/// </summary>
		/// <param name="mailID">mailID of product support team</param>
		public void MailFeedback(string mailID)
		{
			// Builds a mailto URI from the recipient, a subject formatted with the program version
			// and a fixed body, then starts it as a process so the system's mail handler opens it.
			string mailProtocol = "mailto:{0}?subject={1}&body={2}";
			string mailSubject = string.Format(Properties.Resources.Message_FeedbackMailSubject, this.ApplicationInfo.ProgramVersion);
			string mailBody = Properties.Resources.Message_FeedbackMailBody;
			string mail = string.Format(mailProtocol, mailID, mailSubject, mailBody);

			Process mailProcess = new Process();
			ProcessStartInfo procInfo = new ProcessStartInfo(mail);
			mailProcess.StartInfo = procInfo;
			// Any failure to start, such as no registered mail handler, is swallowed; the Process
			// object is disposed either way.
			try
			{
				mailProcess.Start();
			}
			catch (Exception)
			{
				//ignore the exception
			}
			finally
			{
				mailProcess.Dispose();
			}
		}

		/// <summary>
		/// Event handler for scan progress. Updates progress on MainForm
		/// </summary>
		/// <param name="sender">sender object</param>
		/// <param name="args">event argument of string type</param>
		[EventSubscription("SoMoveLite:\\ScanProgress", ThreadOption.UserInterface)]
		public void OnScanProgress(object sender, MelteRel.Infrastructure.Interface.EventArgs<string> args)
		{
			// Any scan progress moves the view to Connecting. Off the UI thread the cached
			// delegate is queued with BeginInvoke; otherwise the view is updated directly.
			ShellForm shellForm = this.ShellUiService.GetShellHandle();
			if (shellForm.InvokeRequired)
			{
				shellForm.BeginInvoke(this.updateState, ConnectionState.Connecting);
			}
			else
			{
				base.View.UpdateConnectionState(ConnectionState.Connecting);
			}
		}

		/// <summary>
		/// Set the next language to the tool.
		/// </summary>
		/// <param name="selectedLanguage">Selected language</param>
		internal void SetToolNextLanguage(string selectedLanguage)
		{
			// The current language is read first so that its menu item can be unchecked.
			string activeLanguage = string.Empty;

			if (this.WorkItem.RootWorkItem.State["ToolLanguage"] != null)
			{
				activeLanguage = this.WorkItem.RootWorkItem.State["ToolLanguage"].ToString();
			}

			if (this.WorkItem != null && this.WorkItem.RootWorkItem != null && this.WorkItem.RootWorkItem.State != null)
			{
				// A language not returned by the last GetToolSupportedLanguages call is ignored
				// without any message.
				if (supportedLanguages.ContainsKey(selectedLanguage))
				{
					// Only ToolNextLanguage is written; the active ToolLanguage is left as it is.
					this.WorkItem.RootWorkItem.State["ToolNextLanguage"] = selectedLanguage;

					ShellWorkItem shellWorkItem = this.WorkItem.RootWorkItem as ShellWorkItem;
					if (shellWorkItem != null)
					{
						Form shellForm = shellWorkItem.SmartParts["ShellForm"] as Form;
						if (shellForm != null)
						{
							// The shell's Tools > Languages menu items are looked up by culture
							// name: the active one is unchecked, then the selected one is selected
							// and checked. Choosing the active language again unchecks the same
							// item and then checks it again.
							if (!string.IsNullOrEmpty(activeLanguage))
							{
								((ToolStripMenuItem)(((ToolStripMenuItem)((ToolStripMenuItem)shellForm.MainMenuStrip.Items["ToolsToolStripMenuItem"]).DropDownItems["LanguagesToolStripMenuItem"]).DropDownItems[activeLanguage])).Checked = false;
							}

							((ToolStripMenuItem)(((ToolStripMenuItem)((ToolStripMenuItem)shellForm.MainMenuStrip.Items["ToolsToolStripMenuItem"]).DropDownItems["LanguagesToolStripMenuItem"]).DropDownItems[selectedLanguage])).Select();
							((ToolStripMenuItem)(((ToolStripMenuItem)((ToolStripMenuItem)shellForm.MainMenuStrip.Items["ToolsToolStripMenuItem"]).DropDownItems["LanguagesToolStripMenuItem"]).DropDownItems[selectedLanguage])).Checked = true;
						}

						// Dynamic culture change is switched off. The language switch message is
						// shown only when the selection differs from the active language.
						shellWorkItem.EnableDynamicCultureChange = false;
						if (this.ActiveLanguage != selectedLanguage)
						{
							this.MessageService.Show(CetShellRes.LanguageSwitch, CetShellRes.LanguageSwitchTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
						}
					}
				}
			}
		}

		/// <summary>
		/// This event handler will be called to subscribe device state change
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		[EventSubscription("Devices.DeviceStateChanged", ThreadOption.UserInterface)]
		public void OnDeviceStateChanged(object sender, MelteRel.ApplicationBase.Interface.DeviceEventArgs args)
		{
			// The event is ignored unless an active project, a default connection point and an
			// active node all exist. The state is Online if either the connection point or the
			// node reports online, and Offline otherwise.
			if (this.ProjectService.ActiveProject != null && this.ProjectService.DefaultConnectionPoint != null && this.ProjectService.ActiveNode != null)
			{
				ShellForm shellForm = this.ShellUiService.GetShellHandle();
				ConnectionState state = ConnectionState.Offline;
				if (this.ProjectService.DefaultConnectionPoint.IsOnline || this.ProjectService.ActiveNode.IsOnline)
				{
					state = ConnectionState.Online;
				}
				if (shellForm.InvokeRequired)
				{
					shellForm.BeginInvoke(this.updateState, state);
				}
				else
				{
					base.View.UpdateConnectionState(state);
				}
			}
		}

		/// <summary>
		///	Device synchronized changed
		///	</summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event argument</param>
		[EventSubscription("DeviceSynchronizedChanged", ThreadOption.UserInterface)]
		public void OnDeviceSynchronizedChanged(object sender, DeviceSyncEventArgs e)
		{
			// set isSynchronized private property
			// set connectionstate
			ShellForm shellForm = this.ShellUiService.GetShellHandle();
			ConnectionState lConnectionState = ConnectionState.Offline;
			// Online only when the private property isSynchronized equals "YES" exactly, with case
			// counting; any other value gives Offline.
			if (this.DevicePrivatePropertyService.GetProperty("isSynchronized").Equals("YES"))
			{
				lConnectionState = ConnectionState.Online;
			}
			if (shellForm.InvokeRequired)
			{
				shellForm.BeginInvoke(this.updateState, lConnectionState);
			}
			else
			{
				base.View.UpdateConnectionState(lConnectionState);
			}
		}

		/// <summary>
		/// On project closed
		/// </summary>
		/// <param name="sender">sender object</param>
		/// <param name="args">event argument</param>
		[EventSubscription("Project.ProjectClosed", ThreadOption.UserInterface)]
		public void OnProjectClosed(object sender, ProjectEventArgs args)
		{
            // Closing a project always resets the view to Offline, marshalled to the UI thread
            // when needed.
            ShellForm shellForm = this.ShellUiService.GetShellHandle();
            if (shellForm.InvokeRequired)
            {
                shellForm.BeginInvoke(this.updateState, ConnectionState.Offline);
            }
            else
            {
                base.View.UpdateConnectionState(ConnectionState.Offline);
            }
		}

		[EventSubscription("SoMoveLite:\\ModbusDtmError")]
		public void OnModbusDtmError(object sender, EventArgs args)
		{
			// A Modbus DTM error disables the start page buttons.
			base.View.DisableButtons();

			// Set the tool language back to EN to ensure consistency between
			// the started tool language and the enabled language switching
			base.WorkItem.RootWorkItem.State["ToolNextLanguage"] = "EN";
		}

		/// <summary>
		/// This event handler will be called when the Catalog will notify the end of the Catalog update process
		/// </summary>
		/// <param name="sender">Indicates the sender of the event </param>
		/// <param name="args">Indicates the arguments of the event</param>
		[EventSubscription("CatalogUpdateFinish", ThreadOption.Background)]
		public void CatalogUpdated(object sender, EventArgs args)
		{
			// Refreshes the view's installed DTM information once the catalog reports that its
			// update has finished.
			base.View.ShowInstalledDtmInfo();
		}

		/// <summary>
		/// This event handler will be called when the last connected Device affiliated with the device's Dtm is existing in Catalog (1 to 1)
		/// </summary>
		/// <param name="sender">Indicates the sender of the event </param>
		/// <param name="e">Indicates the arguments of the event</param>
		[EventSubscription("SoMoveLite:\\LastConnectedDevice", ThreadOption.Publisher)]
		public void OnLastConnectedDeviceChanged(object sender, EventArgs e)
		{
			// Asks the view to refresh its last connected device information.
			base.View.UpdateLastConnectedDeviceInfo();
		}

		/// <summary>
		/// Get Device list
		/// </summary>
		/// <returns>Returns list of device</returns>
		public List<DeviceTypeInfo> GetDeviceList(bool filterNonSupportedDevices)
		{
			// Collects device-type DTMs for every bus protocol, keeping only those that
			// Ps3DbService.SupportsFdtSoMove accepts. A device type offered through several
			// protocols is kept once: matching is by Name, and the first protocol in which it
			// appears wins.
			List<DeviceTypeInfo> deviceTypeList = new List<DeviceTypeInfo>();

			foreach (BusProtocolInfo protocol in this.ProtocolService.BusProtocols)
			{
				DeviceTypeInfo[] devices = this.CatalogService.QueryForDeviceTypeRequiringProtocol(protocol);
				foreach (DeviceTypeInfo info in devices)
				{
					if (info.DTMType == DTMType.Device && this.Ps3DbService.SupportsFdtSoMove(info))
					{
						if (!deviceTypeList.Exists(delegate(DeviceTypeInfo device)
						{
							return info.Name == device.Name;
						}))
						{
							deviceTypeList.Add(info);
						}
					}
				}
			}
			return deviceTypeList;
		}

		public List<DeviceTypeInfo> GetGroupWiseDTM()
		{
			// Orders the installed DTMs by classification: motor control centers first, then
			// protection starters and soft starters, then everything else, each group keeping
			// GetDeviceList order. For example, [drive A, MCC B, soft starter C] becomes [B, C,
			// A]. The result stays null only if the device list is null.
			List<DeviceTypeInfo> allInstalledDtms = null;
			List<DeviceTypeInfo> singleDevices = new List<DeviceTypeInfo>();
			List<DeviceTypeInfo> mccs = new List<DeviceTypeInfo>();
			List<DeviceTypeInfo> protectionStarters = new List<DeviceTypeInfo>();
			List<DeviceTypeInfo> installedDtms = this.GetDeviceList(true);
			if (installedDtms != null)
			{
				foreach (DeviceTypeInfo dtm in installedDtms)
				{
					if (dtm != null)
					{
						switch (dtm.Classification.ClassificationID)
						{
							case "motorControlCenter":
								mccs.Add(dtm);
								break;
							case "protectionStarter":
							case "softStarter":
								protectionStarters.Add(dtm);
								break;
							default:
								singleDevices.Add(dtm);
								break;
                        }
					}
				}
				// Capacity is preset to the total of the three groups, so adding the groups causes
				// no regrowth.
				allInstalledDtms = new List<DeviceTypeInfo>(singleDevices.Count + mccs.Count+protectionStarters.Count);
				mccs.ForEach(p => allInstalledDtms.Add(p));
				protectionStarters.ForEach(p =>allInstalledDtms.Add(p));
				singleDevices.ForEach(p => allInstalledDtms.Add(p));
			}

			return allInstalledDtms;
		}

		/// <summary>
		/// Reads the persisted last scanned device and its fieldbus type, then asks the catalog for
		/// matching device types. Returns true if at least one result is an exact match; if several
		/// are, deviceInfoFromCatalog holds the last one. With no persisted device it returns false
		/// and deviceInfoFromCatalog stays null.
		/// </summary>
		public bool GetLastConnectedDeviceInfo(out string filedBusType, out ScanIdentificationInfo lastConnectedDevice, out CatalogDeviceIdentificationInfo deviceInfoFromCatalog)
		{
			bool foundDevice = false;
			deviceInfoFromCatalog = null;
			lastConnectedDevice = ScanDevicePersistanceUtility.GetLastConnectedDeviceInfo(out filedBusType);

			if (lastConnectedDevice != null)
			{
				MatchingDeviceResult[] searchResultList = CatalogService.GetMatchingDeviceTypes(lastConnectedDevice);

				foreach (MatchingDeviceResult oResultItem in searchResultList)
				{
					if (oResultItem.ResultRating == ResultRatingEnum.ExactMatch)
					{
						deviceInfoFromCatalog = oResultItem.IdentificationFromCatalog;
						foundDevice = true;
					}
				}
			}

			return foundDevice;
		}

		public void ShowInstalledDtms()
		{
			// Reuses the registered InstalledDtmInfo smart part or creates it, then shows it in
			// the ModalWindows workspace using its own smart part info. After that, the item of
			// the same name is removed from the work item's items.
			IWorkspace modalWindowWorkspace = this.WorkItem.Workspaces["ModalWindows"];
			InstalledDtmInfo smartPartInstance = this.WorkItem.SmartParts.Get<InstalledDtmInfo>("InstalledDtmInfo");
			if (smartPartInstance == null)
			{
				smartPartInstance = this.WorkItem.SmartParts.AddNew(typeof(InstalledDtmInfo), "InstalledDtmInfo") as InstalledDtmInfo;
			}
			if (smartPartInstance != null)
			{
				modalWindowWorkspace.Show(smartPartInstance, ((ISmartPartInfoProvider)smartPartInstance).GetSmartPartInfo(null));
				this.WorkItem.Items.Remove(this.WorkItem.Items.Get("InstalledDtmInfo"));
			}
		}

		public bool NoDeviceDtmInstalled()
		{
			// True when GetDeviceList finds no supported device DTM for any protocol.
			return GetDeviceList(true).Count == 0;
		}

		public void InitiateDeviceConversion()
		{
			this.ActionCatalog.Execute("SoMove:\\Common\\DeviceConversionAction", base.WorkItem);
		}

		public string GetRemainingDays()
		{
			// Days left are returned only for a trial license; a registered license, or a missing
			// license manager or result, gives an empty string.
			if (LicenseManager?.LicenseResult?.IsTrialLicense == true)
			{
				return LicenseManager.LicenseResult.ExpirationInDays.ToString();
			}

			return string.Empty;
		}

		public string GetLicenseState()
		{
			if (LicenseManager?.LicenseResult != null)
			{
				// Maps the license result to "Trial License" or "Registered"; an unavailable
				// result gives an empty string.
				return LicenseManager.LicenseResult.IsTrialLicense ? "Trial License" : "Registered";
			}

			return string.Empty;
		}

		public string GetVersionInfo()
		{
			return ApplicationInfo.ProgramVersion;
		}

		public bool CheckIfTrial()
		{
			return LicenseManager?.LicenseResult?.IsTrialLicense == true;
		}

		public bool RegisterUser()
		{
			// Registration is attempted only when a license manager exists; on success the version
			// info action runs before true is returned.
			var registered = LicenseManager != null && LicenseManager.RegisterProduct();

			if (registered)
				ActionCatalog.Execute("SoMoveLite:\\AddVersionInfoAction", base.WorkItem);

			return registered;
		}
	}
}
