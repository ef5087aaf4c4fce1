using System;

namespace MelteRel.ApplicationBase.Interface.Constants
{
	/// <summary>
	/// Defines Events between various Tool modules.
	/// </summary>
   public class EventTopicNames : ZallanexElectric.Cet.Shell.EventConstants
	{
		/// <summary>
		/// Project is Open
		/// </summary>
		public const string ProjectActive = "ProjectActive";

		/// <summary>
		/// New Project is Opened 
		/// </summary>
		public const string ProjectOpen = "Project.ProjectOpen";
		
		/// <summary>
		/// This event is raised once a project has been closed. It differs from ProjectClosing
		/// below, whose topic string ends in "Closing" rather than "Closed".
		/// </summary>
		public const string ProjectClosed = "Project.ProjectClosed";

      /// <summary>
      /// This event is raised before a project closes, while its data can still be read.
      /// Subscribers have to tell it apart from ProjectClosed by the topic string.
      /// </summary>
      public const string ProjectClosing = "Project.ProjectClosing";

		/// <summary>
		/// New Project Created.
		/// </summary>
		public const string ProjectCreated = "Project.ProjectCreated";

		/// <summary>
		/// Project Data is Saved.
		/// </summary>
		public const string ProjectSaved = "Project.ProjectSaved";

		/// <summary>
		/// Project Data is Modified.
		/// </summary>
		public const string ProjectModified = "Project.ProjectModified";

		/// <summary>
		/// Project Data is clean
		/// 
		/// </summary>
		public const string ProjectIsClean = "Project.ProjectIsClean";
		
		/// <summary>
		/// This event reports progress on a project operation. Its topic uses the same "Project."
		/// prefix as the other project events.
		/// </summary>
		public const string ProjectProgress = "Project.ProjectProgress";

		/// <summary>
		/// New Device is Opened with same instance.
		/// </summary>
		public const string ProjectOpenInstance = "Project.ProjectOpenWithCurrentInstance";

		/// <summary>
		/// Device Parameters are Changed
		/// </summary>
		public const string DeviceParametersChanged = "Devices.DeviceParametersChanged";

		/// <summary>
		/// Device Upload is initiated
		/// </summary>
		public const string DeviceUploadInitiated = "Devices.DeviceUploadInitiated";
		
		/// <summary>
		/// Device Upload is Finished
		/// </summary>
		public const string DeviceUploadFinished = "Devices.DeviceUploadFinished";

		/// <summary>
		/// Device Download is initiated
		/// </summary>
		public const string DeviceDownloadInitiated = "Devices.DeviceDownloadInitiated";
		
		/// <summary>
		/// Device Download is Finished
		/// </summary>
		public const string DeviceDownloadFinished = "Devices.DeviceDownloadFinished";

		/// <summary>
		/// Device State is Changed
		/// </summary>
		public const string DeviceStateFinished = "Devices.DeviceStateChanged";
		
      /// <summary>
		/// Device Print is Requested 
		/// </summary>
		public const string DevicePrintRequested = "Devices.DevicePrintRequested";

		/// <summary>
		/// Device Data is Changed
		/// </summary>
		public const string DeviceDataChanged = "Devices.DeviceDataChanged";

		/// <summary>
		/// Device Error is Occured. 
		/// </summary>
		public const string DeviceErrorOccured = "Devices.DeviceErrorOccurred";
		
		/// <summary>
		/// Device is Added
		/// </summary>
		public const string DeviceAdded = "Devices.DeviceAdded";
		
		/// <summary>
		/// Device is Removed
		/// </summary>
		public const string DeviceRemoved = "Devices.DeviceRemoved";

		/// <summary>
		/// Device Synchronized State is Changed.
		/// </summary>
		public const string DeviceSynchronizedChanged = "DeviceSynchronizedChanged";
		
		/// <summary>
		/// Address used by Device is Changed.
		/// </summary>
		public const string AddressUsedByDTMChanged = "AddressUsedByDTMChanged";

		/// <summary>
		/// Device Catalog Update is Initiated.
		/// </summary>
		public const string CatalogUpdateInitiated = "CatalogUpdateInitiated";
		
		/// <summary>
		/// Device Catalog Update is finished.
		/// </summary>
		public const string CatalogUpdateFinish = "CatalogUpdateFinish";
		
		/// <summary>
		/// Device Catalog update is in Progress
		/// </summary>
		public const string CatalogUpdateProgress = "CatalogUpdateProgress";

		/// <summary>
		/// Device Catalog Data is Changed.
		/// </summary>
		public const string CatalogDataChanged = "CatalogDataChanged";

		/// <summary>
		/// Device Context is Added
		/// </summary>
		public const string DeviceContextAdded = "DeviceContextAdded";

		/// <summary>
		/// Device Context is Removed.
		/// </summary>
		public const string DeviceContextRemoving = "DeviceContextRemoving";
		
		/// <summary>
		/// Device Context is Removed
		/// </summary>
		public const string DeviceContextRemoved = "DeviceContextRemoved";
		
		/// <summary>
		/// Language is Changed
		/// </summary>
		public const string LanguageChanged = "LanguageChanged";

		/// <summary>
		/// RackView tab is activated
		/// </summary>
		public const string MainScreenActivated = "MainScreenActive";

		/// <summary>
		/// History tab is activated
		/// </summary>
		public const string HistoryItemSelected = "HistoryItemSelected";

        /// <summary>
        /// This event is triggered when a user double clicks a Device in the Device hierarchy PaneL
        /// </summary>
		public const string DeviceSelected = "DeviceSelected";

		/// <summary>
		/// This event tells subscribers that the connection status shown to the user has changed.
		/// Its topic carries no "Devices." prefix.
		/// </summary>
		public const string ConnectionStatusUpdate = "ConnectionStatusUpdate";

		/// <summary>
		/// Device Functions Requested.
		/// </summary>
		public const string DeviceFunctionsRequested = "DeviceFunctionsRequested";

		/// <summary>
		/// Device Functions Requested.
		/// </summary>
		public const string DeviceFunctionsChanged = "DeviceFunctionsChanged";

		/// <summary>
		/// Device Progress
		/// </summary>
		public const string DeviceProgress = "DeviceProgress";

		/// <summary>
		/// Device Information change request
		/// </summary>
		public const string  InformationChanged = "InformationChanged"; 

		/// <summary>
		/// Device Control Activated event in Item selection Tab
		/// </summary>
		public const string DeviceControlActivated = "DeviceControlActivated";

		/// <summary>
		/// Functions finished execution.
		/// </summary>
		public const string DeviceFunctionFinished = "DeviceFunctionFinished";
	}
}
