/*
 * Builds the application's main status strip and keeps it in step with per-device property values.
 * Initialize configures a fixed set of labels and one progress bar, adds them to the
 * "MainStatusStrip" UI extension site in display order, and records each one, except a placeholder
 * label, in a name-keyed dictionary. When a device context is added, its current property values
 * are read and applied, and callbacks for the same property keys are registered with the property
 * service; they are unregistered when the context is removed. "InformationChanged" events are
 * queued onto the shell control's thread and routed to UpdateStatusInformation, which maps each
 * property key to one status item and sets its colour, icon, text, tooltip or progress-bar
 * settings. Project open and close events switch the tool status text and clear the device-related
 * items, and lookups return null until Initialize has filled the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.EventBroker;
using MelteRel.ApplicationBase.Common.Controls;
using MelteRel.ApplicationBase.Common.Properties;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Helpers;
using MelteRel.ApplicationBase.Interface.PropertyManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;

namespace MelteRel.ApplicationBase.Common.Services
{
    using Microsoft.Practices.CompositeUI;

    using MelteRel.ApplicationBase.Interface;

    /// <summary>
    /// Registered as the IStatusBarService implementation, so consumers reach the status strip
    /// through that interface and GetStatusItem rather than through these fields.
    /// </summary>
    [Service(typeof(IStatusBarService))]
    public class StatusBarService : ServiceInjectionBase, IStatusBarService
    {
        #region Private Members

        /// <summary>
        /// Stored under "ConnectionState" and fed by the ConnexionState_Area colour, icon and text
        /// keys; it is the first item added to the strip.
        /// </summary>
        private readonly ImageAwareToolStripLabel ctlConnectionState = new ImageAwareToolStripLabel();

        /// <summary>
        /// Stored under "CommunicationInProgress"; only its icon and tooltip are driven by property
        /// keys, so it is sized narrow for an icon.
        /// </summary>
        private readonly ImageAwareToolStripLabel ctlCommunicationInProgress = new ImageAwareToolStripLabel();

        /// <summary>
        /// Stored under "DataSource"; the one icon item that also shows text, hence the wider
        /// 150-pixel size and ImageAndText style.
        /// </summary>
        private readonly ImageAwareToolStripLabel ctlDataSource = new ImageAwareToolStripLabel();

        /// <summary>
        /// Stored under "InstanceDataSetStatus" and driven by the InstanceDatasetState_Area keys,
        /// not by the DataSetState_Area keys.
        /// </summary>
        private readonly ImageAwareToolStripLabel ctlInstanceDatasetStatus = new ImageAwareToolStripLabel();

        /// <summary>
        /// Stored under "InstanceDataSet" and driven by the DataSetState_Area keys; keep this
        /// pairing in mind when editing the switch cases.
        /// </summary>
        private readonly ImageAwareToolStripLabel ctlInstanceDataset = new ImageAwareToolStripLabel();

        /// <summary>
        /// Stored under "DirectMode"; icon and tooltip only.
        /// </summary>
        private readonly ImageAwareToolStripLabel ctlDirectMode = new ImageAwareToolStripLabel();

        /// <summary>
        /// Stored under "DeviceStatus"; unlike the other icon items, a missing icon file makes it
        /// show Resources.Image_EmptyIcon instead of no image.
        /// </summary>
        private readonly ImageAwareToolStripLabel ctlDeviceStatus = new ImageAwareToolStripLabel();

        /// <summary>
        /// Stored under "ProgressIndicator" and driven by the ProgressAction_Area keys; its
        /// visibility is always set together with the placeholder label below so that only one of
        /// the two is shown at a time.
        /// </summary>
        private readonly ToolStripProgressBar ctlProgressIndicator = new ToolStripProgressBar(
            "ProgressIndicator");

        /// <summary>
        /// Placeholder occupying the progress bar's slot while the bar is hidden; it is never put
        /// in statusItems, so GetStatusItem cannot return it and only this class toggles it.
        /// </summary>
        private readonly ImageAwareToolStripLabel ctlProgressDummyLabel = new ImageAwareToolStripLabel();

        /// <summary>
        /// Stored under "ProgressStatus" and driven by the CurrentOperation_Area keys, despite its
        /// name.
        /// </summary>
        private readonly ImageAwareToolStripLabel ctlProgressStatus = new ImageAwareToolStripLabel();

        /// <summary>
        /// Stored under "WarningStatus"; it springs to fill the free width of the strip, and
        /// AlignWarningMessage decides its tooltip and image layout from that width.
        /// </summary>
        private readonly ImageAwareToolStripLabel ctlWarningStatus = new ImageAwareToolStripLabel();

        /// <summary>
        /// Stored under "ToolStatus"; shows whether a project is open and is written directly by
        /// the project event handlers, not by property keys.
        /// </summary>
        private readonly ImageAwareToolStripLabel ctlToolStatus = new ImageAwareToolStripLabel();

        /// <summary>
        /// Stored under "ConnectionInfo"; set only by ConnectionStatusUpdate, which writes its text
        /// and tooltip directly.
        /// </summary>
        private readonly ImageAwareToolStripLabel ctlConnectionInfo = new ImageAwareToolStripLabel();

        /// <summary>
        /// Dictionary containing property, current information
        /// </summary>
        private readonly Dictionary<string, ToolStripItem> statusItems =
            new Dictionary<string, ToolStripItem>();
        #endregion

        #region Public Members
        /// <summary>
        /// Delegate declaration
        /// </summary>
        /// <param name="keyValPair"></param>
        private delegate void UpdateStatusData(KeyValuePair<string, string> keyValPair);

        /// <summary>
        /// Gets or sets the context service.
        /// </summary>
        /// <value>The context service.</value>
        [ServiceDependency(Required = true, Type = typeof(IContextService))]
        public IContextService ContextService { get; set; }

        /// <summary>
        /// Gets or sets the property service.
        /// </summary>
        /// <value>The property service.</value>
        [ServiceDependency(Required = true, Type = typeof(IPropertyService))]
        public IPropertyService PropertyService { get; set; }

        /// <summary>
        /// Gets or sets the catalog service.
        /// </summary>
        /// <value>The catalog service.</value>
        [ServiceDependency(Required = true, Type = typeof(ICatalogService))]
        public ICatalogService CatalogService { get; set; }

        /// <summary>
        /// Gets or sets the shell service.
        /// </summary>
        /// <value>The shell service.</value>
        [ServiceDependency(Required = true, Type = typeof(IShellUIService))]
        public IShellUIService ShellService { get; set; }

        /// <summary>
        /// Gets or sets the project service.
        /// </summary>
        /// <value>The project service.</value>
        [ServiceDependency(Required = true, Type = typeof(IProjectService))]
        public IProjectService ProjectService { get; set; }

        /// <summary>
        /// Gets the status item with the specified item name.
        /// </summary>
        /// <param name="itemName"> The item Name.</param>
        /// <returns> A ToolStripItem representing the status Item. </returns>
        public ToolStripItem GetStatusItem(string itemName)
        {
            // Lookup is case-sensitive with the default comparer, so names must match the exact
            // keys used in Initialize, such as "InstanceDataSetStatus"; an unknown name, or any
            // name before Initialize has run, yields null, while a null name makes Dictionary
            // throw ArgumentNullException.
            if (statusItems.ContainsKey(itemName))
            {
                return statusItems[itemName];
            }

            return null;
        }

        #region IService Members

        /// <summary>
        /// Intialize the service with the instance of Workitem
        /// </summary>
        public void Initialize()
        {
            // Fixed sizes in pixels: 25 wide for icon-only items, wider for items that carry text.
            ctlDataSource.Size = new Size(150, 16);
            ctlCommunicationInProgress.Size = new Size(25, 16);
            ctlInstanceDatasetStatus.Size = new Size(25, 16);
            ctlInstanceDataset.Size = new Size(25, 16);
            ctlDirectMode.Size = new Size(25, 16);
            ctlDeviceStatus.Size = new Size(120, 16);
            ctlProgressIndicator.Size = new Size(100, 16);
            ctlProgressDummyLabel.Size = new Size(
                100,
                16);
            ctlProgressStatus.Size = new Size(160, 16);
            ctlConnectionState.Size = new Size(120, 16);
            // The right-hand border on each item draws the separators between blocks of the strip.
            ctlConnectionState.BorderSides = ToolStripStatusLabelBorderSides.Right;

            // Source labels
            ctlDataSource.AutoToolTip = false;
            // DataSource gets AutoToolTip off because its tooltip is set explicitly from the
            // DataSource_Area tooltip key.
            ctlDataSource.BorderSides = ToolStripStatusLabelBorderSides.Right;
            ctlDataSource.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            // The icon-only items likewise have AutoToolTip off so only the tooltip supplied by
            // their property key is shown.
            ctlCommunicationInProgress.AutoToolTip = false;
            ctlCommunicationInProgress.BorderSides = ToolStripStatusLabelBorderSides.Right;
            ctlInstanceDataset.AutoToolTip = false;
            ctlInstanceDataset.BorderSides = ToolStripStatusLabelBorderSides.Right;
            ctlInstanceDatasetStatus.AutoToolTip = false;
            ctlInstanceDatasetStatus.BorderSides = ToolStripStatusLabelBorderSides.Right;
            ctlDirectMode.AutoToolTip = false;
            ctlDirectMode.BorderSides = ToolStripStatusLabelBorderSides.Right;

            // Communication in Progress Indicator
            // Show progress bar only is the communication is opened. 
            ctlProgressIndicator.Visible = false;
            // With AutoSize off, the bar keeps the 100 by 16 size assigned above instead of being
            // resized by the strip.
            ctlProgressIndicator.AutoSize = false;

            // Show the empty in the cases that no other item is shown. 
            // This is to delimit blocks of status bar. 
            ctlProgressDummyLabel.Visible = !ctlProgressIndicator.Visible;
            // The placeholder shares the bar's width, margin and fixed sizing, so swapping one for
            // the other leaves the items to its right where they were.
            ctlProgressDummyLabel.AutoSize = false;
            ctlProgressDummyLabel.Margin = ctlProgressIndicator.Margin;
            ctlProgressStatus.Visible = false;
            // ProgressStatus is left-aligned, and its right border separates it from the warning
            // area.
            ctlProgressStatus.TextAlign = ContentAlignment.MiddleLeft;
            ctlProgressStatus.BorderSides = ToolStripStatusLabelBorderSides.Right;
            ctlProgressStatus.DisplayStyle = ToolStripItemDisplayStyle.Text;
            // Auto-sizing lets the width follow the current operation text; the CurrentOperation
            // text case compares the measured text against item.Width to decide whether a tooltip
            // is needed.
            ctlProgressStatus.AutoSize = true;

            // DeviceStatus
            ctlDeviceStatus.Text = string.Empty;
            // DeviceStatus starts with empty text and grows with whatever the DeviceStatus_Area
            // text key supplies.
            ctlDeviceStatus.AutoSize = true;
            ctlDeviceStatus.BorderSides = ToolStripStatusLabelBorderSides.Right;

            // Warning Status
            ctlWarningStatus.TextAlign = ContentAlignment.MiddleLeft;
            ctlWarningStatus.BorderSides = ToolStripStatusLabelBorderSides.Right;
            ctlWarningStatus.TextAlign = ContentAlignment.MiddleLeft;
            ctlWarningStatus.ImageAlign = ContentAlignment.MiddleLeft;
            // Spring makes this label take whatever width the other items leave, so its usable
            // width changes with the window size.
            ctlWarningStatus.Spring = true;

            // To the right
            ctlConnectionInfo.DisplayStyle = ToolStripItemDisplayStyle.Text;
            // Initial status information for the connection label; ConnectionStatusUpdate later
            // overwrites its Text and ToolTipText directly.
            ctlConnectionInfo.StatusInfo = new StatusInformation(
                "ConnectionInfo",
                null,
                string.Empty,
                Color.Black);
            ctlConnectionInfo.AutoSize = true;
            ctlConnectionInfo.BorderSides = ToolStripStatusLabelBorderSides.Right;
            ctlToolStatus.DisplayStyle = ToolStripItemDisplayStyle.Text;
            // Starts with the same "no project open" resource text that OnProjectCloseEvent sets,
            // so start-up and closed states look alike.
            ctlToolStatus.StatusInfo = new StatusInformation(
                Resources.Status_NoProjectOpen,
                null,
                string.Empty,
                Color.Black);
            ctlToolStatus.Image = null;
            ctlToolStatus.AutoSize = true;

            ctlToolStatus.BorderSides = ToolStripStatusLabelBorderSides.Right;

            // The extension site must already be registered by the shell under this exact name;
            // items appear in the order of the Add calls below, from left to right.
            var uiextSite = WorkItem.UIExtensionSites["MainStatusStrip"];
            uiextSite.Add(ctlConnectionState);
            // Dictionary.Add throws ArgumentException on a duplicate key, so Initialize can run
            // only once per instance.
            statusItems.Add("ConnectionState", ctlConnectionState);

            uiextSite.Add(ctlCommunicationInProgress);
            statusItems.Add("CommunicationInProgress", ctlCommunicationInProgress);
            uiextSite.Add(ctlDataSource);
            statusItems.Add("DataSource", ctlDataSource);
            uiextSite.Add(ctlInstanceDatasetStatus);
            // The key casing "InstanceDataSetStatus" differs from the field name and is what
            // UpdateStatusInformation looks up.
            statusItems.Add("InstanceDataSetStatus", ctlInstanceDatasetStatus);
            uiextSite.Add(ctlInstanceDataset);
            statusItems.Add("InstanceDataSet", ctlInstanceDataset);
            uiextSite.Add(ctlDirectMode);
            statusItems.Add("DirectMode", ctlDirectMode);
            uiextSite.Add(ctlDeviceStatus);
            statusItems.Add("DeviceStatus", ctlDeviceStatus);
            // The bar and its placeholder are added next to each other so they occupy the same
            // position whichever is visible.
            uiextSite.Add(ctlProgressIndicator);
            uiextSite.Add(ctlProgressDummyLabel);
            // Only the bar itself is registered; the placeholder added just before it stays
            // private.
            statusItems.Add("ProgressIndicator", ctlProgressIndicator);
            uiextSite.Add(ctlProgressStatus);
            statusItems.Add("ProgressStatus", ctlProgressStatus);
            uiextSite.Add(ctlWarningStatus);
            statusItems.Add("WarningStatus", ctlWarningStatus);
            uiextSite.Add(ctlConnectionInfo);
            statusItems.Add("ConnectionInfo", ctlConnectionInfo);
            uiextSite.Add(ctlToolStatus);
            statusItems.Add("ToolStatus", ctlToolStatus);
        }
        #endregion

        #endregion

        #region Private Members

        /// <summary>
        /// Runs on project close: clears the icons, tooltips and texts of the connection,
        /// communication, data source, direct mode and data set items, and hides the progress bar.
        /// DeviceStatus, WarningStatus, ProgressStatus's tooltip and the tooltips of DirectMode and
        /// the data set items are left as they were.
        /// </summary>
        private void DisableZallanexDeviceStatusItems()
        {
            ctlDataSource.Image = null;
            ctlDataSource.ToolTipText = string.Empty;
            ctlDataSource.Text = string.Empty;

            ctlCommunicationInProgress.Image = null;
            ctlCommunicationInProgress.ToolTipText = string.Empty;

            ctlDirectMode.Image = null;

            ctlInstanceDatasetStatus.Image = null;
            ctlInstanceDataset.Image = null;

            ctlProgressIndicator.Visible = false;
            // Recomputed after hiding the bar, so the placeholder becomes visible and the layout
            // keeps its gap.
            ctlProgressDummyLabel.Visible = !ctlProgressIndicator.Visible;
            // Text is cleared while the progress status label keeps its tooltip and colour.
            ctlProgressStatus.Text = string.Empty;
            ctlConnectionState.Text = string.Empty;
            ctlConnectionState.Image = null;            
        }

        /// <summary>
        /// Only re-syncs the placeholder with the bar's current visibility; it does not restore
        /// anything that DisableZallanexDeviceStatusItems cleared.
        /// </summary>
        private void EnableZallanexDeviceStatusItems()
        {
            ctlProgressDummyLabel.Visible = !ctlProgressIndicator.Visible;
        }

        /// <summary>
        /// Reads the current value of each key from the context's property provider and applies it
        /// at once, so a new device's items reflect its state before any change notification
        /// arrives. If the context cannot be found, each call yields a pair with a null key, which
        /// matches no case in UpdateStatusInformation and changes nothing.
        /// </summary>
        private void LoadIntialData(string contextId)
        {
            // Colour, then icon, then text for the connection label; each key updates a separate
            // property of the same item, so the order only matters where a case depends on another
            // property.
            UpdateStatusInformation(GetStatusItemInfo("Status.ConnexionState_Area.label.Font.Color", contextId));
            UpdateStatusInformation(GetStatusItemInfo("Status.ConnexionState_Area.icon.Path", contextId));
            UpdateStatusInformation(GetStatusItemInfo("Status.ConnexionState_Area.label.Text", contextId));
            UpdateStatusInformation(GetStatusItemInfo("Status.CommInProgress_Area.icon.Path", contextId));
            UpdateStatusInformation(GetStatusItemInfo("Status.CommInProgress_Area.tooltip.Text", contextId));
            UpdateStatusInformation(GetStatusItemInfo("Status.DataSource_Area.icon.Path", contextId));
            UpdateStatusInformation(GetStatusItemInfo("Status.DataSource_Area.tooltip.Text", contextId));
            UpdateStatusInformation(GetStatusItemInfo("Status.InstanceDatasetState_Area.icon.Path", contextId));
            UpdateStatusInformation(GetStatusItemInfo("Status.InstanceDatasetState_Area.tooltip.Text", contextId));
            UpdateStatusInformation(GetStatusItemInfo("Status.DataSetState_Area.icon.Path", contextId));
            UpdateStatusInformation(GetStatusItemInfo("Status.DataSetState_Area.tooltip.Text", contextId));
            UpdateStatusInformation(GetStatusItemInfo("Status.DirectMode_Area.icon.Path", contextId));
            UpdateStatusInformation(GetStatusItemInfo("Status.DirectMode_Area.tooltip.Text", contextId));
            UpdateStatusInformation(GetStatusItemInfo("Status.DeviceStatus_Area.label.Font.Color", contextId));
            UpdateStatusInformation(GetStatusItemInfo("Status.DeviceStatus_Area.icon.Path", contextId));
            UpdateStatusInformation(GetStatusItemInfo("Status.DeviceStatus_Area.label.Text", contextId));
            UpdateStatusInformation(GetStatusItemInfo("Status.DeviceStatus_Area.tooltip.Text", contextId));
            UpdateStatusInformation(GetStatusItemInfo("Status.CurrentOperation_Area.label.Font.Color", contextId));
            UpdateStatusInformation(GetStatusItemInfo("Status.CurrentOperation_Area.label.Text", contextId));
            // The range is loaded before Value: ProgressBar throws ArgumentOutOfRangeException
            // when Value falls outside Minimum..Maximum, so setting Max and Min first lets the
            // loaded Value be checked against the loaded range.
            UpdateStatusInformation(GetStatusItemInfo("Status.ProgressAction_Area.progressBar.Max", contextId));
            UpdateStatusInformation(GetStatusItemInfo("Status.ProgressAction_Area.progressBar.Min", contextId));
            UpdateStatusInformation(GetStatusItemInfo("Status.ProgressAction_Area.progressBar.Step", contextId));
            // Rolling mode and Value both set the bar's visibility, and whichever runs last wins;
            // with this order a zero Value hides the bar even in rolling mode.
            UpdateStatusInformation(GetStatusItemInfo("Status.ProgressAction_Area.progressBar.UseRollingMode", contextId));
            UpdateStatusInformation(GetStatusItemInfo("Status.ProgressAction_Area.progressBar.Value", contextId));
            // Colour and icon precede the text so that the final AlignWarningMessage call, made
            // with the text, sees the new image.
            UpdateStatusInformation(GetStatusItemInfo("Status.WarningMessage_Area.label.Font.Color", contextId));
            UpdateStatusInformation(GetStatusItemInfo("Status.WarningMessage_Area.icon.Path", contextId));
            UpdateStatusInformation(GetStatusItemInfo("Status.WarningMessage_Area.label.Text", contextId));
        }

        /// <summary>
        /// Registers every key under the "FDT" first argument and the device's context id. The list
        /// must match UnRegisterCallbacks key for key, and the status keys here are the ones
        /// UpdateStatusInformation handles.
        /// </summary>
        private void RegisterCallbacks(string contextId)
        {
            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "Status.ConnexionState_Area.label.Font.Color");
            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "Status.ConnexionState_Area.icon.Path");
            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "Status.ConnexionState_Area.label.Text");

            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "Status.CurrentOperation_Area.label.Font.Color");
            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "Status.CurrentOperation_Area.label.Text");

            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "Status.DataSetState_Area.icon.Path");
            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "Status.DataSetState_Area.tooltip.Text");
            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "Status.DataSource_Area.icon.Path");
            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "Status.DataSource_Area.tooltip.Text");
            // DataSource_Area.label.Text is registered here although LoadIntialData does not read
            // it at start-up.
            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "Status.DataSource_Area.label.Text");

            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "Status.CommInProgress_Area.icon.Path");
            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "Status.CommInProgress_Area.tooltip.Text");

            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "Status.DirectMode_Area.icon.Path");
            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "Status.DirectMode_Area.tooltip.Text");

            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "Status.InstanceDatasetState_Area.icon.Path");
            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "Status.InstanceDatasetState_Area.tooltip.Text");

            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "Status.DeviceStatus_Area.label.Font.Color");
            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "Status.DeviceStatus_Area.icon.Path");
            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "Status.DeviceStatus_Area.label.Text");
            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "Status.DeviceStatus_Area.tooltip.Text");

            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "Status.ProgressAction_Area.progressBar.Max");
            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "Status.ProgressAction_Area.progressBar.Min");
            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "Status.ProgressAction_Area.progressBar.Step");
            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "Status.ProgressAction_Area.progressBar.UseRollingMode");
            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "Status.ProgressAction_Area.progressBar.Value");

            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "Status.WarningMessage_Area.label.Font.Color");
            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "Status.WarningMessage_Area.icon.Path");
            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "Status.WarningMessage_Area.label.Text");
            // Enable_OK_Button and CompareMode have no case in UpdateStatusInformation, so values
            // for them that reach that method change nothing on the strip.
            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "Enable_OK_Button");
            PropertyService.RegisterCallback(
                "FDT",
                contextId,
                "CompareMode");
        }

        /// <summary>
        /// Mirrors RegisterCallbacks exactly, with the same "FDT" first argument and key list; a
        /// key added to one method must be added to the other.
        /// </summary>
        private void UnRegisterCallbacks(string contextId)
        {
            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "Status.ConnexionState_Area.label.Font.Color");
            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "Status.ConnexionState_Area.icon.Path");
            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "Status.ConnexionState_Area.label.Text");

            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "Status.CurrentOperation_Area.label.Font.Color");
            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "Status.CurrentOperation_Area.label.Text");

            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "Status.DataSetState_Area.icon.Path");
            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "Status.DataSetState_Area.tooltip.Text");
            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "Status.DataSource_Area.icon.Path");
            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "Status.DataSource_Area.tooltip.Text");
            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "Status.DataSource_Area.label.Text");

            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "Status.CommInProgress_Area.icon.Path");
            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "Status.CommInProgress_Area.tooltip.Text");

            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "Status.DirectMode_Area.icon.Path");
            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "Status.DirectMode_Area.tooltip.Text");

            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "Status.InstanceDatasetState_Area.icon.Path");
            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "Status.InstanceDatasetState_Area.tooltip.Text");

            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "Status.DeviceStatus_Area.label.Font.Color");
            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "Status.DeviceStatus_Area.icon.Path");
            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "Status.DeviceStatus_Area.label.Text");
            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "Status.DeviceStatus_Area.tooltip.Text");

            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "Status.ProgressAction_Area.progressBar.Max");
            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "Status.ProgressAction_Area.progressBar.Min");
            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "Status.ProgressAction_Area.progressBar.Step");
            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "Status.ProgressAction_Area.progressBar.UseRollingMode");
            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "Status.ProgressAction_Area.progressBar.Value");

            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "Status.WarningMessage_Area.label.Font.Color");
            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "Status.WarningMessage_Area.icon.Path");
            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "Status.WarningMessage_Area.label.Text");
            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "Enable_OK_Button");
            PropertyService.UnRegisterCallback(
                "FDT",
                contextId,
                "CompareMode");
        }

        /// <summary>
        /// Pairs the property key with its current value so the result can go straight into
        /// UpdateStatusInformation, the same shape that InformationChanged delivers.
        /// </summary>
        private KeyValuePair<string, string> GetStatusItemInfo(string statusItem, string contextID)
        {
            var context = ContextService.GetContext(contextID);

            if (context != null)
            {
                // Each device context has its own property provider, so the same key can read
                // different values for different contexts.
                var value = context.GetPropertyProvider().GetProperty(statusItem);

                return new KeyValuePair<string, string>(statusItem, value);
            }

            // The default pair has a null Key and Value; switching on a null string matches no
            // case, so an unknown context id is ignored instead of throwing.
            return new KeyValuePair<string, string>();
        }

        /// <summary>
        /// Dispatches on the full property key, and each case looks up its target item by the
        /// dictionary name used in Initialize. Colour and icon cases skip null or empty values, so
        /// the current colour or image stays; text and tooltip cases turn null into an empty string
        /// and so clear the item. Progress cases ignore values that do not parse. Keys with no case
        /// do nothing. Reached directly from LoadIntialData, and via BeginInvoke on the shell
        /// control from InformationChanged.
        /// </summary>
        private void UpdateStatusInformation(KeyValuePair<string, string> data)
        {
            switch (data.Key)
            {
                case "Status.ConnexionState_Area.label.Font.Color":
                    {
                        // Set.ConnexionState_Area.label.Font.Color
                        var item = GetStatusItem("ConnectionState");
                        if ((item != null) && !string.IsNullOrEmpty(data.Value))
                        {
                            // The colour value is expected as "r,g,b"; GetValidColor falls back to
                            // black for any other shape.
                            item.ForeColor = GetValidColor(data.Value);
                        }
                        break;
                    }

                case "Status.ConnexionState_Area.icon.Path":
                    {
                        // Status.ConnexionState_Area.icon.Path
                        var item = GetStatusItem("ConnectionState");
                        if ((item != null) && !string.IsNullOrEmpty(data.Value))
                        {
                            // CheckAndGetImage returns null for a missing or unreadable file,
                            // which removes the current icon here.
                            item.Image = CheckAndGetImage(data.Value);
                        }
                        break;
                    }

                case "Status.ConnexionState_Area.label.Text":
                    {
                        // Status.ConnexionState_Area.label.Text
                        var item = GetStatusItem("ConnectionState");
                        if (item != null)
                        {
                            // A null value clears the label instead of being skipped, unlike the
                            // colour and icon cases.
                            item.Text = data.Value ?? string.Empty;
                        }
                        break;
                    }

                case "Status.CommInProgress_Area.icon.Path":
                    {
                        // Status.CommInProgress_Area.icon.Path
                        var item = GetStatusItem("CommunicationInProgress");
                        if ((item != null) && !string.IsNullOrEmpty(data.Value))
                        {
                            item.Image = CheckAndGetImage(data.Value);
                        }
                        break;
                    }

                case "Status.CommInProgress_Area.tooltip.Text":
                    {
                        // Status.CommInProgress_Area.tooltip.Text
                        var item = GetStatusItem("CommunicationInProgress");
                        // The value replaces the tooltip, with null becoming an empty tooltip.
                        item.ToolTipText = data.Value ?? string.Empty;
                        break;
                    }

                case "Status.DataSource_Area.icon.Path":
                    {
                        // Status.DataSource_Area.icon.Path
                        var item = GetStatusItem("DataSource");
                        if ((item != null) && !string.IsNullOrEmpty(data.Value))
                        {
                            item.Image = CheckAndGetImage(data.Value);
                        }
                        break;
                    }

                case "Status.DataSource_Area.tooltip.Text":
                    {
                        // Status.DataSource_Area.tooltip.Text
                        var item = GetStatusItem("DataSource");
                        item.ToolTipText = data.Value ?? string.Empty;
                        break;
                    }

                case "Status.DataSource_Area.label.Text":
                    {
                        // Status.DataSource_Area.label.Text
                        var item = GetStatusItem("DataSource");
                        if (item != null)
                        {
                            item.Text = data.Value ?? string.Empty;
                        }
                        break;
                    }

                case "Status.InstanceDatasetState_Area.icon.Path":
                    {
                        // Status.InstanceDatasetState_Area.icon.Path
                        var item = GetStatusItem("InstanceDataSetStatus");
                        if ((item != null) && !string.IsNullOrEmpty(data.Value))
                        {
                            item.Image = CheckAndGetImage(data.Value);
                        }
                        break;
                    }

                case "Status.InstanceDatasetState_Area.tooltip.Text":
                    {
                        // Status.InstanceDatasetState_Area.tooltip.Text
                        var item = GetStatusItem("InstanceDataSetStatus");
                        if (item != null)
                        {
                            item.ToolTipText = data.Value ?? string.Empty;
                        }
                        break;
                    }

                case "Status.CurrentOperation_Area.label.Font.Color":
                    {
                        // Status.CurrentOperation_Area.label.Font.Color
                        var item = GetStatusItem("ProgressStatus");
                        if ((item != null) && !string.IsNullOrEmpty(data.Value))
                        {
                            item.ForeColor = GetValidColor(data.Value);
                        }
                        break;
                    }

                case "Status.CurrentOperation_Area.label.Text":
                    {
                        // Status.CurrentOperation_Area.label.Text
                        // Set the tooltip to full text
                        var item = GetStatusItem("ProgressStatus");
                        if (item != null)
                        {
                            item.Text = data.Value ?? string.Empty;
                            // Shows the full text as a tooltip only when it is wider than the
                            // label. For example, text measuring 210 pixels in a label 160 pixels
                            // wide gets a tooltip, while text measuring 90 pixels clears it.
                            var sz = TextRenderer.MeasureText(item.Text, item.Font);
                            if (sz.Width > item.Width)
                            {
                                item.ToolTipText = item.Text;
                            }
                            else
                            {
                                item.ToolTipText = string.Empty;
                            }
                        }
                        break;
                    }

                case "Status.DataSetState_Area.icon.Path":
                    {
                        // Status.DataSetState_Area.icon.Path
                        var item = GetStatusItem("InstanceDataSet");
                        if ((item != null) && !string.IsNullOrEmpty(data.Value))
                        {
                            item.Image = CheckAndGetImage(data.Value);
                        }
                        break;
                    }

                case "Status.DataSetState_Area.tooltip.Text":
                    {
                        // Status.DataSetState_Area.tooltip.Text
                        var item = GetStatusItem("InstanceDataSet");
                        if (item != null)
                        {
                            item.ToolTipText = data.Value ?? string.Empty;
                        }
                        break;
                    }

                case "Status.DirectMode_Area.icon.Path":
                    {
                        // Status.DirectMode_Area.icon.Path
                        var item = GetStatusItem("DirectMode");
                        if ((item != null) && !string.IsNullOrEmpty(data.Value))
                        {
                            item.Image = CheckAndGetImage(data.Value);
                        }
                        break;
                    }

                case "Status.DirectMode_Area.tooltip.Text":
                    {
                        // Status.DirectMode_Area.tooltip.Text
                        var item = GetStatusItem("DirectMode");
                        if (item != null)
                        {
                            item.ToolTipText = data.Value ?? string.Empty;
                        }
                        break;
                    }

                case "Status.DeviceStatus_Area.label.Font.Color":
                    {
                        // Status.DeviceStatus_Area.label.Font.Color
                        var item = GetStatusItem("DeviceStatus");
                        if ((item != null) && !string.IsNullOrEmpty(data.Value))
                        {
                            // This key expects a colour name such as "Red" rather than "r,g,b";
                            // Color.FromName returns a colour with all ARGB components zero for a
                            // name it does not know.
                            item.ForeColor = Color.FromName(data.Value);
                        }
                        break;
                    }

                case "Status.DeviceStatus_Area.icon.Path":
                    {
                        // Status.DeviceStatus_Area.icon.Path
                        var item = GetStatusItem("DeviceStatus");
                        if ((item != null) && !string.IsNullOrEmpty(data.Value))
                        {
                            // Falls back to the empty-icon resource when the file is missing or
                            // cannot be loaded, instead of removing the image as the other icon
                            // cases do.
                            var image = CheckAndGetImage(data.Value);
                            if (image != null)
                            {
                                item.Image = image;
                            }
                            else
                            {
                                item.Image = Resources.Image_EmptyIcon;
                            }
                        }
                        break;
                    }

                case "Status.DeviceStatus_Area.label.Text":
                    {
                        // Status.DeviceStatus_Area.label.Text
                        var item = GetStatusItem("DeviceStatus");
                        if (item != null)
                        {
                            item.Text = data.Value ?? string.Empty;
                        }
                        break;
                    }

                case "Status.DeviceStatus_Area.tooltip.Text":
                    {
                        // Status.DeviceStatus_Area.tooltip.Text
                        var item = GetStatusItem("DeviceStatus");
                        if (item != null)
                        {
                            item.ToolTipText = data.Value ?? string.Empty;
                        }
                        break;
                    }

                case "Status.ProgressAction_Area.progressBar.Max":
                    {
                        // Status.ProgressAction_Area.progressBar.Max
                        var item = GetStatusItem("ProgressIndicator") as ToolStripProgressBar;
                        // A null or non-numeric value leaves Maximum unchanged. ProgressBar throws
                        // for a negative Maximum and lowers Minimum to a new Maximum below it.
                        if ((data.Value != null) && (item != null))
                        {
                            var value = 1;
                            // TryParse always assigns its out argument, so the initial 1 is
                            // overwritten and is only used in the branch that parsed.
                            if (int.TryParse(data.Value, out value))
                            {
                                item.Maximum = value;
                            }
                        }
                        break;
                    }

                case "Status.ProgressAction_Area.progressBar.Min":
                    {
                        // Status.ProgressAction_Area.progressBar.Min
                        var item = GetStatusItem("ProgressIndicator") as ToolStripProgressBar;
                        if ((data.Value != null) && (item != null))
                        {
                            var value = 1;
                            // ProgressBar throws for a negative Minimum and raises Maximum to a
                            // new Minimum above it.
                            if (int.TryParse(data.Value, out value))
                            {
                                item.Minimum = value;
                            }
                        }
                        break;
                    }

                case "Status.ProgressAction_Area.progressBar.Step":
                    {
                        // Status.ProgressAction_Area.progressBar.Step
                        var item = GetStatusItem("ProgressIndicator") as ToolStripProgressBar;
                        if ((data.Value != null) && (item != null))
                        {
                            int value;
                            if (int.TryParse(data.Value, out value))
                            {
                                // Step is the increment ProgressBar uses in PerformStep; it does
                                // not change the displayed value by itself.
                                item.Step = value;
                            }
                        }
                        break;
                    }

                case "Status.ProgressAction_Area.progressBar.UseRollingMode":
                    {
                        // Status.ProgressAction_Area.progressBar.UseRollingMode
                        var item = GetStatusItem("ProgressIndicator") as ToolStripProgressBar;
                        if ((data.Value != null) && (item != null))
                        {
                            var rollMode = false;
                            // bool.TryParse accepts "true" or "false" in any letter case; anything
                            // else leaves rollMode false. For example, "TRUE" gives Marquee with
                            // the bar shown, while "yes" gives Blocks with the bar hidden.
                            bool.TryParse(data.Value, out rollMode);
                            if (rollMode)
                            {
                                item.Style = ProgressBarStyle.Marquee;
                            }
                            else
                            {
                                item.Style = ProgressBarStyle.Blocks;
                            }

                            // Rolling mode also decides visibility, so turning it on shows the bar
                            // even before any Value arrives.
                            UpdateProgressBarVisibility = rollMode;
                        }
                        break;
                    }

                case "Status.ProgressAction_Area.progressBar.Value":
                    {
                        // Status.ProgressAction_Area.progressBar.Value
                        var item = GetStatusItem("ProgressIndicator") as ToolStripProgressBar;
                        // A null value changes neither the bar nor its visibility.
                        if (data.Value != null)
                        {
                            int val;
                            var parsed = int.TryParse(data.Value, out val);
                            // Value is set only when parsing succeeded and the bar exists; a
                            // parsed value outside Minimum..Maximum makes ProgressBar throw.
                            if ((item != null) && parsed)
                            {
                                item.Value = val;
                            }

                            // Visibility follows the number, not the parse result: "45" shows the
                            // bar, while "0" or a non-numeric value (which leaves val at 0) hides
                            // it and shows the placeholder.
                            UpdateProgressBarVisibility = val != 0;
                        }
                        break;
                    }

                case "Status.WarningMessage_Area.label.Font.Color":
                    {
                        // Status.WarningMessage_Area.label.Font.Color
                        var item = GetStatusItem("WarningStatus");
                        if ((item != null) && !string.IsNullOrEmpty(data.Value))
                        {
                            item.ForeColor = GetValidColor(data.Value);
                        }
                        break;
                    }

                case "Status.WarningMessage_Area.icon.Path":
                    {
                        // Status.WarningMessage_Area.icon.Path
                        var item = GetStatusItem("WarningStatus");
                        if ((item != null) && !string.IsNullOrEmpty(data.Value))
                        {
                            // The image is set before realigning, because AlignWarningMessage
                            // overlays the text on the image only when an image is present.
                            item.Image = CheckAndGetImage(data.Value);
                            AlignWarningMessage(item);
                        }
                        break;
                    }

                case "Status.WarningMessage_Area.label.Text":
                    {
                        // Status.WarningMessage_Area.label.Text
                        var item = GetStatusItem("WarningStatus");
                        // Null clears the warning; realigning afterwards recomputes the tooltip
                        // and image layout for the new text.
                        item.Text = data.Value ?? string.Empty;
                        AlignWarningMessage(item);
                        break;
                    }
            }
        }

        /// <summary>
        /// When the text is wider than the label, the full text goes into the tooltip and, if there
        /// is also an image, the image is overlaid and the text padded with five spaces so it
        /// starts past the icon. Otherwise the tooltip is cleared and the image goes before the
        /// text. For example, in a 300-pixel label, text measuring 420 pixels becomes "     " plus
        /// the trimmed text, with a tooltip.
        /// </summary>
        private void AlignWarningMessage(ToolStripItem item)
        {
            var sz = TextRenderer.MeasureText(item.Text, item.Font);
            if (sz.Width > item.Width)
            {
                item.ToolTipText = item.Text;
                if (item.Image != null && !string.IsNullOrEmpty(item.Text))
                {
                    item.TextImageRelation = TextImageRelation.Overlay;
                    // Trimming before padding stops repeated calls, such as a text update followed
                    // by an icon update, from stacking more leading spaces.
                    item.Text = "     " + item.Text.Trim();
                }
            }
            else
            {
                item.ToolTipText = string.Empty;
                item.TextImageRelation = TextImageRelation.ImageBeforeText;
            }
        }

        /// <summary>
        /// Sets the progress bar visibility.
        /// </summary>
        /// <value>The update progress bar visibility.</value>
        private bool UpdateProgressBarVisibility
        {
            // Write-only switch that keeps the bar and its placeholder mutually exclusive; true
            // shows the bar and hides the placeholder.
            set
            {
                ctlProgressIndicator.Visible = value;
                ctlProgressDummyLabel.Visible = !value;
            }
        }

        /// <summary>
        /// This helper method checks the given path has image or not if exists returns the image.
        /// </summary>
        /// <param name="path"> The image path.</param>
        /// <returns> Returns the Valid image.</returns>
        private static Image CheckAndGetImage(string path)
        {
            // File.Exists returns false rather than throwing for a null, empty or malformed path,
            // and any load failure is swallowed, so callers get either an image or null.
            Image image = null;
            if (File.Exists(path))
            {
                try
                {
                    image = Image.FromFile(path);
                }
                catch (Exception)
                {
                }
            }

            return image;
        }

        /// <summary>
        /// Gets in  put is valid or not.
        /// </summary>
        /// <param name="input"> The color string.</param>
        /// <returns> Return the valid / default Color.</returns>
        private static Color GetValidColor(string input)
        {
            // Expects exactly three comma-separated integers; int.TryParse tolerates surrounding
            // spaces, so "255, 128, 0" works. A part that fails to parse becomes 0, and any shape
            // other than three parts gives black.
            var color = Color.Black;
            var colorArray = input.Split(',');
            if (colorArray.Length == 3)
            {
                var red = 255;
                int green = 0, blue = 0;
                // The out argument overwrites the 255 start value, so "a,10,10" yields (0,10,10).
                int.TryParse(colorArray[0], out red);
                int.TryParse(colorArray[1], out green);
                int.TryParse(colorArray[2], out blue);
                // Any component outside 0..255 keeps the black default; for example "300,0,0"
                // returns black rather than a clamped red.
                if ((red <= 255) && (red >= 0) && (green <= 255) && (green >= 0) && (blue <= 255)
                    && (blue >= 0))
                {
                    color = Color.FromArgb(red, green, blue);
                }
            }

            return color;
        }
        #endregion

        #region Event Subscribers
        /// <summary>
        /// Called when [project load event].
        /// </summary>
        /// <param name="sender"> The sender.</param>
        /// <param name="args"> The ProjectEventArgs</param>
        [EventSubscription("Project.ProjectCreated")]
        [EventSubscription("Project.ProjectOpen")]
        public void OnProjectLoadEvent(object sender, ProjectEventArgs args)
        {
            // Set the UI properties for load
            EnableZallanexDeviceStatusItems();
            // The placeholder is re-synced before the loaded text is shown; icons and texts
            // cleared at close are not restored here.
            ctlToolStatus.Text = Resources.Status_ProjectLoaded;
        }

        /// <summary>
        /// Called when [project close event].
        /// </summary>
        /// <param name="sender"> The sender.</param>
        /// <param name="args"> The ProjectEventArgs</param>
        [EventSubscription("Project.ProjectClosed")]
        public void OnProjectCloseEvent(object sender, ProjectEventArgs args)
        {
            // Set the UI properties to close
            ctlToolStatus.Text = Resources.Status_NoProjectOpen;
            // The tool status text is reset first, and then the device-related items are cleared
            // and the progress bar hidden.
            DisableZallanexDeviceStatusItems();
        }

        /// <summary>
        /// Informations the changed.
        /// </summary>
        /// <param name="sender"> The sender.</param>
        /// <param name="args">
        /// The <see cref="MelteRel.Infrastructure.Interface.EventArgs{T}"/>instance containing the event data.
        /// </param>
        [EventSubscription("InformationChanged")]
        public void InformationChanged(object sender, EventArgs<KeyValuePair<string, string>> args)
        {
            // BeginInvoke queues UpdateStatusInformation on the thread that owns the shell
            // control, which Windows Forms requires before status items are touched, and returns
            // without waiting. The shell handle must be a Control whose window handle already
            // exists, otherwise the cast or BeginInvoke throws. args.Data is passed as the single
            // argument the delegate expects.
            var delObj = new UpdateStatusData(UpdateStatusInformation);
            ((Control)ShellService.GetShellHandle()).BeginInvoke(delObj, new object[] { args.Data });
        }

        /// <summary>
        /// It handles the context Added event
        /// </summary>
        /// <param name="sender">sender as an object reference</param>
        /// <param name="e">Instance of ContextEventArgs</param>
        [EventSubscription("DeviceContextAdded")]
        public void ContextAdded(object sender, ContextEventArgs e)
        {
            // Don't see why some of the properties should be requested for the System context
            // and it actually adds lots of dummy entries on startup.
            if (e.Context.ContextId == "FDT")
            {
                return;
            }

            // Current values are applied before callbacks are registered, so the items show the
            // device's state when it is added.
            LoadIntialData(e.Context.ContextId);
            RegisterCallbacks(e.Context.ContextId);
        }

        /// <summary>
        /// It handles the context Removing event
        /// </summary>
        /// <param name="sender">sender as an object reference</param>
        /// <param name="e">Instance of ContextEventArgs</param>
        [EventSubscription("DeviceContextRemoving")]
        public void ContextRemoving(object sender, ContextEventArgs e)
        {
            // A null argument or null context is ignored instead of throwing.
            if (e != null)
            {
                // The "FDT" context is skipped here just as in ContextAdded, so unregistering
                // mirrors what was registered.
                if ((e.Context != null) && e.Context.ContextId == "FDT")
                {
                    return;
                }

                if (e.Context != null)
                {
                    // Only the callbacks are removed; the values this context last wrote to the
                    // status items stay until something overwrites or clears them.
                    UnRegisterCallbacks(e.Context.ContextId);
                }
            }
        }

        /// <summary>
        /// Connections the status update.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MelteRel.Infrastructure.Interface.EventArgs{T}"/> instance containing the event data.</param>
        [EventSubscription("ConnectionStatusUpdate")]
        public void ConnectionStatusUpdate(object sender, EventArgs<KeyValuePair<string, string>> e)
        {
            if (e != null)
            {
                // The pair's key becomes the visible text and its value the tooltip; KeyValuePair
                // is a struct, so e.Data itself cannot be null.
                ctlConnectionInfo.Text = e.Data.Key;
                ctlConnectionInfo.ToolTipText = e.Data.Value;
            }
        }
        #endregion
    }
}
