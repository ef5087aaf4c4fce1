using System;

namespace MelteRel.ApplicationBase.Interface.Constants
{
	/// <summary>
   /// This class defines indices for LoaderStatusBarPanel component of the MainWindow.
   /// Any change in this list should be reflected in ShellSettings.xml file's LoaderStatusBarPanel element.
	/// </summary>
	public class StatusBarConstants
	{
		/// <summary>
		/// This is the key of the status bar area that shows the data source. Like the other area
		/// keys, it must match a LoaderStatusBarPanel entry in ShellSettings.xml.
		/// </summary>
		public const string DataSource = "DataSource";

		/// <summary>
		/// New signal to show the use of Communication in Progress
		/// </summary>
		public const string CommunicationInProgress = "CommunicationInProgress";

		/// <summary>
		/// This is the key of the status bar area that shows the instance data set.
		/// </summary>
		public const string InstanceDataSet = "InstanceDataSet";

		/// <summary>
		/// This is the key of the status bar area that shows the state of the instance data set.
		/// </summary>
		public const string InstanceDataSetStatus = "InstanceDataSetStatus";

		/// <summary>
		/// This is the key of the status bar area that shows the direct mode indicator.
		/// </summary>
		public const string DirectMode = "DirectMode";

		/// <summary>
		/// This is the key of the status bar area that holds the progress bar.
		/// </summary>
		public const string ProgressIndicator = "ProgressIndicator";

		/// <summary>
		/// This is the key of the status bar area that shows progress text.
		/// </summary>
		public const string ProgressStatus = "ProgressStatus";

		/// <summary>
		/// This is the key of the status bar area that shows device status.
		/// </summary>
		public const string DeviceStatus = "DeviceStatus";

		/// <summary>
		/// This is the key of the status bar area that shows warnings.
		/// </summary>
		public const string WarningStatus = "WarningStatus";

		/// <summary>
		/// This is the key of the status bar area that shows tool status.
		/// </summary>
		public const string ToolStatus = "ToolStatus";
		//For Indication of Active/Inactive status
		public const string ConnectionState = "ConnectionState";

		/// <summary>
		/// static string with path for Data Source area image
		/// </summary>
		public const string DataSource_IconPath = "Status.DataSource_Area.icon.Path";

		/// <summary>
		/// static string with path for Instance - DataSet Status area image.
		/// </summary>
		public const string DataSource_TooltipText = "Status.DataSource_Area.tooltip.Text";

		/// <summary>
		/// These are the icon and tooltip property paths for the instance data set status area.
		/// They follow the "Status.&lt;Area&gt;.&lt;element&gt;.&lt;property&gt;" pattern.
		/// </summary>
		public const string InstanceDataSetStatusArea_IconPath = "Status.InstanceDatasetState_Area.icon.Path";
		public const string InstanceDataSetStatusArea_TooltipText = "Status.InstanceDatasetState_Area.tooltip.Text";

		/// <summary>
		/// This is the property path for the label text of the data source area.
		/// </summary>
		public const string DataSource_LabelText = "Status.DataSource_Area.label.Text";
		
		/// <summary>
		/// static string with path for CommunicationInProgress Area.
		/// </summary>
		public const string CommunicationInProgress_IconPath = "Status.CommInProgress_Area.icon.Path";
		/// <summary>
		/// This is the property path for the tooltip text of the communication-in-progress area.
		/// </summary>
		public const string CommunicationInProgress_TooltipText = "Status.CommInProgress_Area.tooltip.Text";

		/// <summary>
		/// static string with path for DataSetStatusArea
		/// </summary>
		public const string DataSetStateArea_IconPath = "Status.DataSetState_Area.icon.Path";
		
		/// <summary>
		/// static string with path for DataSetStatusArea
		/// </summary>
		public const string DataSetStateArea_TooltipText = "Status.DataSetState_Area.tooltip.Text";

		/// <summary>
		/// static string with path for DirectMode Area.
		/// </summary>
		public const string DirectModeArea_IconPath = "Status.DirectMode_Area.icon.Path";
		
		/// <summary>
		/// static string with path for DirectMode Area.
		/// </summary>
		public const string DirectModeArea_TooltipText = "Status.DirectMode_Area.tooltip.Text";

		/// <summary>
		///  static value defined for Progress status.
		/// </summary>
		public const string Progress_Min = "Status.ProgressAction_Area.progressBar.Min";

		/// <summary>
		/// This is the property path for the maximum of the progress bar; Progress_Min above is its
		/// lower bound.
		/// </summary>
		public const string Progress_Max = "Status.ProgressAction_Area.progressBar.Max";

		/// <summary>
		/// This is the property path for the current value of the progress bar. It is expected to
		/// lie between Min and Max.
		/// </summary>
		public const string Progress_Value = "Status.ProgressAction_Area.progressBar.Value";

		/// <summary>
		/// This is the property path for the amount the progress bar moves on each step.
		/// </summary>
		public const string Progress_Step = "Status.ProgressAction_Area.progressBar.Step";

		/// <summary>
		/// This is the property path for the flag that switches the progress bar to rolling mode.
		/// </summary>
		public const string Progress_UseRollingMode = "Status.ProgressAction_Area.progressBar.UseRollingMode";

		/// <summary>
		/// This is the property path for the text of the current-operation label.
		/// </summary>
		public const string CurrentOperation_Text = "Status.CurrentOperation_Area.label.Text";

		/// <summary>
		/// This is the property path for the font color of the current-operation label.
		/// </summary>
		public const string CurrentOperation_FontColor = "Status.CurrentOperation_Area.label.Font.Color";

		/// <summary>
		/// These are the property paths for the icon, text, font color and tooltip of the device
		/// status area.
		/// </summary>
		public const string DeviceStatus_IconPath = "Status.DeviceStatus_Area.icon.Path";

		public const string DeviceStatus_Text = "Status.DeviceStatus_Area.label.Text";

		public const string DeviceStatus_FontColor = "Status.DeviceStatus_Area.label.Font.Color";

		public const string DeviceStatus_Tooltip = "Status.DeviceStatus_Area.tooltip.Text";

		/// <summary>
		/// static string with path for Warning Message Area.
		/// </summary>
		public const string WarningMessage_IconPath = "Status.WarningMessage_Area.icon.Path";

		/// <summary>
		/// These are the property paths for the text and font color of the warning message area.
		/// </summary>
		public const string WarningMessage_Text = "Status.WarningMessage_Area.label.Text";

		public const string WarningMessage_FontColor = "Status.WarningMessage_Area.label.Font.Color";

		/// <summary>
		/// The connection state paths use the spelling "ConnexionState_Area". That segment must
		/// match the settings file exactly, so it is kept as written here.
		/// </summary>
		public const string ConnectionState_IconPath = "Status.ConnexionState_Area.icon.Path";

		public const string ConnectionState_Text = "Status.ConnexionState_Area.label.Text";

		public const string ConnectionState_FontColor = "Status.ConnexionState_Area.label.Font.Color";

		#region Constants

        /// <summary>
        /// This is the key of the status bar area that shows connection information.
        /// </summary>
        public const string ConnectionInfo = "ConnectionInfo";

		#endregion Constants
	}
}
