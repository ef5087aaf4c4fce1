using System;
using System.IO;
using System.Globalization;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Practices.ObjectBuilder;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI;
using MelteRel.Infrastructure.Interface;
using MelteRel.Infrastructure.Interface.Services;
using MelteRel.Infrastructure.Libraries.UI.SmartPartInfos;
using MelteRel.ApplicationBase.Common.Properties;
using MelteRel.ApplicationBase.Interface.Services;

namespace MelteRel.ApplicationBase.Common.Views
{
    [SmartPart]
    public partial class ToolHostingView : UserControl, IToolHostingView, ISmartPartInfoProvider
    {
        private ToolHostPresenter presenter;
        private const int parentWidth = 550;
        private const int parentHeight = 310;
        private IMessageBoxService messageService;

        #region Private constants for storing data in special files
        // Used to restrict count of tools which can be added.
        private const int MAX_TOOLS = 5;

        // Represent index of selected tool in the list
        private int selectedItemIndex;

        private const string TOOL_HOST_SETTINGS_FILE = "ToolHostSettings.xml";
        private readonly string toolHostSettingsFilePath;
        #endregion

        /// <summary>
        /// Null until DisplayInfo runs. The event handlers use it without a null check, so
        /// DisplayInfo must run before the user can interact with the view.
        /// </summary>
        private ToolHostingData toolHostingData;

        #region Constructor
        public ToolHostingView()
        {
            InitializeComponent();

            // Application.LocalUserAppDataPath is a per-user folder, so each Windows user keeps a
            // separate tool list.
            this.toolHostSettingsFilePath = Path.Combine(Application.LocalUserAppDataPath, TOOL_HOST_SETTINGS_FILE);

            //textUpdate Event registration-begin
            this.txtBoxToolTip.Leave += new System.EventHandler(this.txtBox_Leave);
            this.txtBoxParameter.Leave += new System.EventHandler(this.txtBox_Leave);
            //textUpdate Event registration-end
        }

        /// <summary>
        /// DisplayInfo has already filled the list by this point, because the presenter calls it
        /// when the Presenter property is injected. Selecting the first item raises
        /// SelectedIndexChanged, which fills the text boxes.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (this.list_tool.Items.Count > 0)
            {
                this.selectedItemIndex = 0;
                this.list_tool.Items[this.selectedItemIndex].Selected = true;
            }
        }

        /// <summary>
        /// Parameter and tooltip edits reach the model only when focus leaves a text box. List view
        /// positions match ToolHostList positions because UpdateListView adds items in list order.
        /// </summary>
        private void txtBox_Leave(object sender, EventArgs e)
        {
            //If the index is -1 then it means that no item is selected in the list view. Dont do anything in that case.
            if (this.selectedItemIndex >= 0 && toolHostingData.ToolHostList.Count!=0)
            {
                toolHostingData.ToolHostList[this.selectedItemIndex].Parameter = txtBoxParameter.Text;
                toolHostingData.ToolHostList[this.selectedItemIndex].Tooltip = txtBoxToolTip.Text;
            }
        }
        #endregion

        #region Presenter Service

        /// Set Presenter using Dependency Injection.
        [CreateNew]
        public ToolHostPresenter Presenter
        {
            set
            {
                this.presenter = value;

                // Store off the view in the presenter.
                presenter.View = (IToolHostingView)this;
            }
        }

        #endregion

        #region Services Declaration

        [ServiceDependency]
        public IMessageBoxService MessageService
        {
            set
            {
                this.messageService = value;
            }
        }

        [ServiceDependency]
        public WorkItem WorkItem { get; set; }

        #endregion

        #region Event handlers

        /// <summary>
        /// Invokes Add tool to add the chosen tools.
        /// </summary>
        /// <param name="sender">The parameter is not used</param>
        /// <param name="e">The parameter is not used</param>
        private void btn_add_Click(object sender, EventArgs e)
        {
            // The limit is checked on the list view's count, which always mirrors ToolHostList
            // after UpdateListView.
            if (this.list_tool.Items.Count < ToolHostingView.MAX_TOOLS)
            {
                // open file dialog box for browsing the tool to be added
                string filePath = Utility.RequestUserForFile(this,Resources.DT_Setting_ToolHost_Filter, Resources.Title_Dialog_ToolHost);
                // A cancelled file dialog returns here, before the button state is refreshed.
                if (string.IsNullOrEmpty(filePath)) return;
                                    
                // check the file extension whether it is .exe or .lnk
                if (Path.GetExtension(filePath).ToLower(System.Globalization.CultureInfo.InvariantCulture).Equals(".exe")
                    || (Path.GetExtension(filePath).ToLower(System.Globalization.CultureInfo.InvariantCulture).Equals(".lnk")))
                {
                    // create temporary tool object
                    ToolHostingInfo toolHostingInfo = new ToolHostingInfo();
                    toolHostingInfo.Path = filePath;
                    // Name is the file name with its extension, for example "C:\Tools\calc.exe"
                    // gives "calc.exe".
                    toolHostingInfo.Name = Path.GetFileName(filePath);
                    // Add only tools which have valid extension and path
                    if (!GetPathList().Contains(filePath))
                    {
                        this.selectedItemIndex = -1;
                        txtBoxParameter.Text = string.Empty;
                        // The duplicate check uses List<string>.Contains, an exact, case-sensitive
                        // string comparison. The same file picked with different casing counts as
                        // a new tool.
                        toolHostingData.ToolHostList.Add(toolHostingInfo);
                        this.UpdateListView();
                    }
                    else
                    {
                        // User alerted that same tool can not be added
                        messageService.Show(Resources.Message_ToolAlreadyPresent, Resources.Title_Dialog_ToolHost, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    }
                }
            }
            else
            {
                // user tried to add more than prescribed tools
                messageService.Show(Resources.Message_ToolHostingMaximum_Allowed, Resources.Title_Dialog_ToolHost, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            }

            this.UpdateButtonStatus();
        }
      
        /// <summary>
        /// Provides list of tools already loaded into the List
        /// </summary>
        /// <returns>List of tools</returns>
        private List<string> GetPathList()
        {
            List<string> pathList = new List<string>();
            foreach (ToolHostingInfo toolHostingInfo in toolHostingData.ToolHostList)
            {
                pathList.Add(toolHostingInfo.Path);
            }
            return pathList;
        }

        /// <summary>
        /// Update tools list view
        /// </summary>
        private void UpdateListView()
        {
            // Icons are rebuilt together with the items because each item finds its icon by the
            // tool's Id key.
            this.list_tool.Items.Clear();
            this.imageList1.Images.Clear();
            if (toolHostingData != null)
            {
                foreach (ToolHostingInfo toolHostingInfo in toolHostingData.ToolHostList)
                {
                    // Add item (tool) in the tools list view
                    ListViewItem lvItem = this.list_tool.Items.Add(new ListViewItem(toolHostingInfo.Name));
                    // A tool whose file no longer exists keeps a placeholder icon, so it can still
                    // be selected and removed.
                    if(System.IO.File.Exists(toolHostingInfo.Path))
                    {
                        // If application file is available extract it from the file
                        System.Drawing.Icon exeIcon = Utility.ExtractIconFromFile(toolHostingInfo.Path);
                        if (exeIcon != null)
                            this.imageList1.Images.Add(toolHostingInfo.Id, exeIcon);
                        else
                            this.imageList1.Images.Add(toolHostingInfo.Id, Resources.Image_Command_ApplicationNotFound);
                    }
                    else
                    {
                        // if not available on disk show default application [ .exe] icon
                        this.imageList1.Images.Add(toolHostingInfo.Id, Resources.Image_Command_ApplicationNotFound);
                    }
                    lvItem.ImageKey = toolHostingInfo.Id;
                    // Remove uses the stored path to find the matching model entry.
                    lvItem.Tag = toolHostingInfo.Path;
                }

                if (toolHostingData.ToolHostList.Count == 0)
                {
                    //List empty.Clear all text boxes
                    this.txtBoxToolTip.Text = String.Empty;
                    this.txtBoxPath.Text = String.Empty;
                    this.txtBoxParameter.Text = String.Empty;
                    this.txtBoxName.Text = String.Empty;
                }
            }
            this.UpdateButtonStatus();
        }

        /// <summary>
        /// Update Remove and Add buttons
        /// </summary>
        private void UpdateButtonStatus()
        {
            // Remove needs at least one item. Add is disabled once MAX_TOOLS (5) entries exist.
            this.btn_remove.Enabled = this.list_tool.Items.Count != 0;
            this.btn_add.Enabled = this.list_tool.Items.Count < ToolHostingView.MAX_TOOLS;
        }

        /// <summary>
        /// Removes tool from the list view
        /// </summary>
        /// <param name="sender">The parameter is not used</param>
        /// <param name="e">the parameter is not used</param>
        private void btn_remove_Click(object sender, EventArgs e)
        {
            try
            {
                // If items exist but none is selected, SelectedItems[0] throws
                // ArgumentOutOfRangeException. The catch below turns that into a prompt to select
                // a tool.
                DialogResult result = DialogResult.None;
                //Checks for empty list to avoid EXCEPTION during removal of tool
                if ((list_tool.Items.Count != 0) && (list_tool.SelectedItems[0] != null))
                {
                    // Ask the user before removing tool from the list view
                    result = messageService.Show(Resources.Message_RemoveToolHost, Resources.Title_Dialog_ToolHost, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
                }
                if (result == DialogResult.Yes)
                {
                    // Remove selected tool from the list view
                    string path = this.list_tool.SelectedItems[0].Tag.ToString();
                    // Adding rejects duplicate paths, so the first entry whose path matches is the
                    // selected tool.
                    int index= -1;
                    foreach (ToolHostingInfo toolHostingInfo in toolHostingData.ToolHostList)
                    {
                        index++;
                        if (toolHostingInfo.Path.Equals(path)) break;
                    }
                    if (index > -1)
                    {
                        this.toolHostingData.ToolHostList.RemoveAt(index);
                        this.selectedItemIndex = -1;
                        this.UpdateListView();
                    }
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                // Reached when Remove is clicked with no item selected.
                messageService.Show(Resources.Message_ToolHost_Select_Tool_Remove, Resources.Title_Dialog_ToolHost, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            }

            this.UpdateButtonStatus();
        }
       
        /// <summary>
        /// Save button click method
        /// </summary>
        /// <param name="sender">The parameter is not used</param>
        /// <param name="e">The parameter is not used</param>
        private void btn_ok_Click(object sender, EventArgs e)
        {
            // Only OK writes to disk. The whole list is serialized and the settings file is
            // created or overwritten.
            XmlSerializer serializer = new XmlSerializer(typeof(ToolHostingData));
            using (StreamWriter writer = new StreamWriter(this.toolHostSettingsFilePath))
            {
                serializer.Serialize(writer, this.toolHostingData);
            }
            // If serialization throws, the view is not closed.
            this.presenter.Close();
        }

        /// <summary>
        /// List item click event
        /// </summary>
        /// <param name="sender">The parameter is not used</param>
        /// <param name="e">The parameter is not used</param>
        private void list_tool_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The event also fires when the selection is cleared. The index then keeps its
            // previous value.
            if (this.list_tool.SelectedIndices.Count > 0)
            {
                this.selectedItemIndex = this.list_tool.SelectedIndices[0];
            }
            // Guards against an index left pointing past the end after a removal.
            if (this.selectedItemIndex < 0 || this.selectedItemIndex >= this.toolHostingData.ToolHostList.Count)
            {
                return;
            }
            this.txtBoxName.Text = this.toolHostingData.ToolHostList[this.selectedItemIndex].Name;
            this.txtBoxParameter.Text = this.toolHostingData.ToolHostList[this.selectedItemIndex].Parameter;
            this.txtBoxPath.Text = this.toolHostingData.ToolHostList[this.selectedItemIndex].Path;
            this.txtBoxToolTip.Text = this.toolHostingData.ToolHostList[this.selectedItemIndex].Tooltip;
        }
        #endregion

        #region ISmartPartInfoProvider Members

        public ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType)
        {
            // We check the type to know what kind of SmartPartInfo to 
            // return.
            FormSmartPartInfo info = null;
            // Dialog settings are returned only when the request is for this view's own type; any
            // other type gets null.
            if (smartPartInfoType == GetType())
            {
                info = FormSmartPartInfo.CreateModalDialog(Resources.Title_Dialog_ToolHost, "Host External Tool");
                info.CancelButton = this.btn_cancel;
                info.AcceptButton = this.btn_ok;
                // Fixed 550 x 310 size, with resizing disabled below.
                info.Width = ToolHostingView.parentWidth;
                info.Height = ToolHostingView.parentHeight;
                info.AllowResize = false;
            }
            return info;
        }
        #endregion
     
        /// <summary>
        /// Method that shows the saved info if the saved info already exsits .
        /// </summary>
        public void DisplayInfo()
        {
            // Without a saved file the view starts with an empty list, and no list refresh
            // happens.
            if (File.Exists(this.toolHostSettingsFilePath))
            {
                {
                    // Settings exists in LocalApplicationData
                    XmlSerializer serializer = new XmlSerializer(typeof(ToolHostingData));
                    using (XmlTextReader xmlReader = new XmlTextReader(this.toolHostSettingsFilePath))
                    {
                        // With no resolver, DTDs and external entities referenced by the file are
                        // not fetched.
                        xmlReader.XmlResolver = null;
                        this.toolHostingData = serializer.Deserialize(xmlReader) as ToolHostingData;
                    }
                    // Fills the list before OnLoad selects the first item.
                    this.UpdateListView();
                }
            }
            else
            {
                // Nothing saved previouslt
                toolHostingData = new ToolHostingData();
            }
        }

        #region Declare help service

        private IHelpService helpService;

        [ServiceDependency]
        public IHelpService HelpService
        {
            get
            {
                return this.helpService;
            }
            set
            {
                this.helpService = value;
            }
        }

        #endregion

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Tag holds the help topic name. Nothing happens when it is null.
            if (linkLabel1.Tag != null)
                helpService.DisplayHelp(HelpNavigator.Topic, linkLabel1.Tag.ToString());
        }    
    }
}
