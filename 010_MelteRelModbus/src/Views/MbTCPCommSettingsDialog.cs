/*
 * A Windows Forms user control that edits a Modbus TCP target IP address and a scan mode (single
 * address, range or all), shown as a modal form through the smart part info it returns. On load,
 * if a ConnectionPoint is set, it reads the target IP and a semicolon-separated scan configuration
 * and checks the matching radio button. The radio handlers then adjust the fourth-octet field and
 * the range end text box. OK validates, writes both values back as exported DTM variable XML,
 * records DialogResult.OK and asks the presenter to close. SingleAddress and PersistedMAXRange
 * carry the fourth octet and the stored range end between these handlers.
 */
namespace MelteRel.Modbus.Views
{
    #region -Namespaces
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using Microsoft.Practices.CompositeUI;
    using Microsoft.Practices.CompositeUI.SmartParts;
    using Microsoft.Practices.ObjectBuilder;

    using MelteRel.ApplicationBase.Interface.ProjectManagement;
    using MelteRel.Infrastructure.Libraries.UI.SmartPartInfos;
    using MelteRel.Infrastructure.Interface;
    using MelteRel.Infrastructure.Interface.Services;

    #endregion

    /// <summary>
    /// Modbus Communication Settings Dialog
    /// </summary>
    public class MbTCPCommSettingsDialog : UserControl, ISmartPartInfoProvider, ICommSettingsDialog
    {
        #region -Fields

        /// <summary>
        /// Presenter
        /// </summary>
        private MbTCPCommSettingsPresenter presenter;

        /// <summary>
        /// Message Service
        /// </summary>
        private IMessageBoxService messageService;
        /// <summary>
        /// MIN_RANGE and MAX_RANGE are the fourth-octet bounds that All mode forces: the start
        /// becomes 1 and the end shows 255.
        /// </summary>
        private const string MIN_RANGE = "1";
        private const string MAX_RANGE = "255";
        /// <summary>
        /// Zero-based index of the fourth octet, used both for the IP control's field indexer and
        /// for the array from splitting Text on '.'.
        /// </summary>
        private const int FOURTH_PART = 3;
        /// <summary>
        /// Starts as Cancel and is set to OK only inside SaveCurrentSettings, after both parameter
        /// writes succeed.
        /// </summary>
        DialogResult dialogResult = DialogResult.Cancel;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label splitterLabel;
        private System.Windows.Forms.TableLayoutPanel tblLayoutContainer;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.GroupBox splitterGroup;
        private System.Windows.Forms.Button btnMoreSettings;
        private System.Windows.Forms.Label lblHeader;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton rbAll;
        private System.Windows.Forms.RadioButton rbRange;
        private System.Windows.Forms.RadioButton rbSingle;
        private System.Windows.Forms.TextBox txtRangeAddress;
        private System.Windows.Forms.Label lblRangeSeparator;
        private System.Windows.Forms.Label lblTargetAddress;
        private IPAddressControlLib.IPAddressControl ipAddressControl1;
        private System.Windows.Forms.Panel pnlIPRangeControl;
        private System.Windows.Forms.TableLayoutPanel tblLayoutButtonContainer;
        #endregion

        #region -Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public MbTCPCommSettingsDialog()
        {
            this.InitializeComponent();
        }

        #endregion

        #region -Properties

        /// <summary>
        /// Reports the outcome stored in dialogResult; it stays Cancel unless settings were written
        /// and not later cancelled.
        /// </summary>
        public DialogResult DialogResult
        {
            get
            {
                return dialogResult;
            }
        }

        /// <summary>
        /// Presenter of the form
        /// </summary>
        [CreateNew]
        public MbTCPCommSettingsPresenter Presenter
        {
            get
            {
                return presenter;
            }
            set
            {
                presenter = value;
                // Links the presenter back to this view so that its Close can close this control;
                // the assigned value must not be null.
                presenter.View = this;
            }
        }

        /// <summary>
        /// Fourth octet last captured by SetSingleAddress; it is saved as the single address and as
        /// the range start.
        /// </summary>
        private string SingleAddress
        {
            get; set;
        }

        /// <summary>
        /// Range end loaded from a stored "R" configuration; when Range is selected it is preferred
        /// over SingleAddress as the end value.
        /// </summary>
        private string PersistedMAXRange
        {
            get; set;
        }

        /// <summary>
        /// Message Service
        /// </summary>
        [ServiceDependency]
        public IMessageBoxService MessageService
        {
            get
            {
                return this.messageService;
            }
            set
            {
                this.messageService = value;
            }
        }
        #endregion

        #region -Methods

        #region -Methods: ISmartPartInfoProvider Members

        /// <summary>
        /// Device connection used for every parameter read and write; when it is null, loading,
        /// More Settings and saving do nothing.
        /// </summary>
        public IConnectionPoint ConnectionPoint { get; set; }

        /// <summary>
        /// Gets the info
        /// </summary>
        /// <param name="smartPartInfoType">type</param>
        ///<returns>Isart Part Info</returns>
        public ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType)
        {
            // Ignores the requested type and describes a fixed 550 by 350, non-resizable modal
            // form with no control box, centred on its parent.
            FormSmartPartInfo formSpi = new FormSmartPartInfo();

            formSpi.Width = 550;
            formSpi.Height = 350;
            formSpi.ControlBox = false;
            formSpi.MaximizeBox = false;
            formSpi.MinimizeBox = false;
            formSpi.ShowModal = true;
            formSpi.Title = Properties.Resources.Title_AdvancedSettings;
            formSpi.ShowInTaskBar = false;
            formSpi.ShowIcon = false;
            formSpi.FormStartPostion = FormStartPosition.CenterParent;
            formSpi.AllowResize = false;

            return formSpi;
        }
        #endregion

        #region -Methods: Event handlers


        /// <summary>
        /// Hides the range end and re-enables the fourth octet, which All mode disables.
        /// </summary>
        private void rbSingle_CheckedChanged(object sender, EventArgs e)
        {
            txtRangeAddress.Visible = false;
            lblRangeSeparator.Visible = false;
            this.ipAddressControl1[FOURTH_PART].Enabled = true;

        }

        private void rbRange_CheckedChanged(object sender, EventArgs e)
        {
            // Captures the current fourth octet first so it can serve as the default range end.
            SetSingleAddress();

            lblRangeSeparator.Visible = true;
            txtRangeAddress.Visible = true;
            txtRangeAddress.Enabled = true;

            // Example: fourth octet 10 and no stored end shows "10"; after loading "R;5;20" the
            // box shows "20".
            txtRangeAddress.Text = !string.IsNullOrEmpty(PersistedMAXRange) ? PersistedMAXRange : SingleAddress;
            this.ipAddressControl1[FOURTH_PART].Enabled = true;
        }

        /// <summary>
        /// All mode sets the fourth octet to 1, shows a read-only end of 255 and locks the octet,
        /// so the span is 1 to 255.
        /// </summary>
        private void RbAll_CheckedChanged(object sender, EventArgs e)
        {
            lblRangeSeparator.Visible = true;
            txtRangeAddress.Visible = true;
            txtRangeAddress.Enabled = false;

            SetNewIPMinRange(MIN_RANGE);
            txtRangeAddress.Text = MAX_RANGE;
            this.ipAddressControl1[FOURTH_PART].Enabled = false;
        }

        private void btnMoreSettings_Click(object sender, EventArgs e)
        {
            if (ConnectionPoint != null)
            {
                // Saving first lets the called function see the current edits, and
                // SetScanSettingsFields then reloads values that may have changed.
                SaveCurrentSettings();
                ConnectionPoint.ExecuteFunction("10001", true);
                SetScanSettingsFields();
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Invalid input shows a message and leaves the dialog open.
            if (ValidateSettingsData())
            {
                SaveCurrentSettings();
                if (null != this.presenter)
                {
                    this.presenter.Close();
                }
            }
            else
            {
                MessageService.Show(Properties.Resources.DT_Message_InvalidInput, Properties.Resources.DT_Title_InvalidInput);
            }
        }

        /// <summary>
        /// Only Range mode is checked: the end text must parse as an Int32 no greater than 255, so
        /// "300" and "abc" fail. Single and All pass unchecked.
        /// </summary>
        private bool ValidateSettingsData()
        {
            bool ans = true;
            int value = 0;
            if (rbRange.Checked)
            {
                bool isvalid = Int32.TryParse(txtRangeAddress.Text, out value);

                if (string.IsNullOrEmpty(txtRangeAddress.Text) || !isvalid || value > 255)
                {
                    ans = false;
                }

            }

            return ans;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Resets to Cancel so that an earlier save through More Settings does not report OK.
            this.dialogResult = DialogResult.Cancel;
            presenter.Close();
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            if (null != this.presenter)
            {
                // The presenter itself skips the help call when it has no help service.
                presenter.ShowHelp(HelpNavigator.TopicId, "3043");
            }
        }

        private void MbTCPCommSettingsDialog_Load(object sender, EventArgs e)
        {
            // Without a connection point the fields keep their designer defaults.
            if (ConnectionPoint != null)
            {
                SetScanSettingsFields();
            }
        }

        // Restore scan settings in shape of manual, range or all
        private void SetScanSettingsFields()
        {
            // The target IP is put into the control before the scan configuration is parsed,
            // because SetNewIPMinRange rewrites that text.
            string targetIP = ModbusHelper.GetDeviceParameter2(ConnectionPoint, "213");
            ipAddressControl1.Text = targetIP;

            string scanConfig = ModbusHelper.GetDeviceParameter2(ConnectionPoint, "214");
            // Expected shape is type;start;end, for example "R;5;20". An entry with fewer than
            // three parts or an unknown type leaves the radio buttons unchanged.
            if (scanConfig != null)
            {
                string[] scanConfigArray = scanConfig.Split(';');
                {
                    if (scanConfigArray.Length > 2)
                    {
                        string scanType = scanConfigArray[0];
                        switch (scanType)
                        {
                            case "S":
                                {
                                    // Captures the loaded IP's fourth octet, then replaces it with
                                    // the stored start. Example: loaded octet 7 and "S;9;;" gives
                                    // SingleAddress "7" and a displayed octet of 9.
                                    SetSingleAddress();
                                    SetNewIPMinRange(scanConfigArray[1]);
                                    this.rbSingle.Checked = true;
                                    break;
                                }

                            case "R":
                                {                               
                                    // The stored start replaces the fourth octet. If checking
                                    // rbRange changes its state, its handler captures that octet
                                    // into SingleAddress and shows PersistedMAXRange.
                                    SetNewIPMinRange(scanConfigArray[1]);
                                    PersistedMAXRange = scanConfigArray[2];
                                    if (!string.IsNullOrEmpty(PersistedMAXRange))
                                    {
                                        txtRangeAddress.Text = PersistedMAXRange;
                                    }
                                   
                                    this.rbRange.Checked = true;
                                    break;
                                }
                            case "A":
                                {
                                    // Sets the fourth octet to 1. Checking rbAll then runs its
                                    // handler, which shows 255 and locks the octet.
                                    SetNewIPMinRange(MIN_RANGE);
                                    this.rbAll.Checked = true;
                                    break;
                                }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Captures a typed fourth octet when the control loses focus, so a later save uses the
        /// latest edit.
        /// </summary>
        private void IpAddressControl1_LostFocus(object sender, EventArgs e)
        {
            SetSingleAddress();
        }

        // Set the last address index which assumed to be the manual address.
        private void SetSingleAddress()
        {
            // Text needs at least four dot-separated parts for index 3. An empty fourth part
            // leaves SingleAddress unchanged.
            string[] ips = ipAddressControl1.Text?.Split('.');
            string myip = ips?[FOURTH_PART];

            if (!string.IsNullOrEmpty(myip))
            {
                SingleAddress = myip;
            }
        }

        // Set the minimum range on the IP which assumed to be the last address index.
        private void SetNewIPMinRange(string minRange)
        {
            string[] ips = ipAddressControl1.Text?.Split('.');

            // Example: fourth octet 10 with minRange "1" becomes 1; an empty minRange keeps 10.
            // The first three octets are copied unchanged.
            ipAddressControl1.Text = string.Format(@"{0}.{1}.{2}.{3}", ips[0], ips[1], ips[2], !string.IsNullOrEmpty(minRange) ? minRange : ips[FOURTH_PART]);
        }

        private void SaveCurrentSettings()
        {
            try
            {
                if (ConnectionPoint != null)
                {
                    // XPath to the Display value of the exported DTM variable with the given name;
                    // the scan configuration path differs only in that name.
                    string exportedPath = String.Format("./ns:FDT/ns:DtmDevice/ns:ExportedVariables/fdt:DtmVariables/fdt:DtmVariable[@name='{0}']/fdt:Value/fdt:Display", "P_TargetNetwork_ID");
                    ModbusHelper.WriteDeviceParameterXML(ConnectionPoint, exportedPath, ipAddressControl1.Text, "string");                

                    exportedPath = String.Format("./ns:FDT/ns:DtmDevice/ns:ExportedVariables/fdt:DtmVariables/fdt:DtmVariable[@name='{0}']/fdt:Value/fdt:Display", "P_ScanConfiguration_ID");
                    if (rbSingle.Checked)
                    {
                        // The three written formats, "S;octet;;", "R;start;end" and "A;;;", each
                        // have at least three parts, as SetScanSettingsFields requires when
                        // reading them back.
                        ModbusHelper.WriteDeviceParameterXML(ConnectionPoint, exportedPath, string.Format(@"S;{0};;", SingleAddress), "string");
                    }
                    else if (rbRange.Checked)
                    {
                        ModbusHelper.WriteDeviceParameterXML(ConnectionPoint, exportedPath, string.Format(@"R;{0};{1}", SingleAddress, txtRangeAddress.Text), "string");
                    }
                    else
                    {
                        ModbusHelper.WriteDeviceParameterXML(ConnectionPoint, exportedPath, @"A;;;", "string");
                    }

                    // Reached only when both writes complete. On an exception the message below is
                    // shown, dialogResult keeps its earlier value, and btnOK_Click still closes
                    // the presenter.
                    this.dialogResult = DialogResult.OK;
                }
            }
            catch (Exception)
            {
                MessageBox.Show(Properties.Resources.Message_CommSettings_Failed, Properties.Resources.Title_EditConnection);
            }
        }

        #endregion

        #region -Methods: Designer

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout, applies localized resources, and wires the radio CheckedChanged, IP
        /// LostFocus, button Click and Load handlers that drive the logic above.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MbTCPCommSettingsDialog));
            this.splitterLabel = new System.Windows.Forms.Label();
            this.tblLayoutContainer = new System.Windows.Forms.TableLayoutPanel();
            this.lblHeader = new System.Windows.Forms.Label();
            this.lblTargetAddress = new System.Windows.Forms.Label();
            this.splitterGroup = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.rbAll = new System.Windows.Forms.RadioButton();
            this.rbRange = new System.Windows.Forms.RadioButton();
            this.rbSingle = new System.Windows.Forms.RadioButton();
            this.pnlIPRangeControl = new System.Windows.Forms.Panel();
            this.txtRangeAddress = new System.Windows.Forms.TextBox();
            this.ipAddressControl1 = new IPAddressControlLib.IPAddressControl();
            this.lblRangeSeparator = new System.Windows.Forms.Label();
            this.tblLayoutButtonContainer = new System.Windows.Forms.TableLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnMoreSettings = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.tblLayoutContainer.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.pnlIPRangeControl.SuspendLayout();
            this.tblLayoutButtonContainer.SuspendLayout();
            this.SuspendLayout();

            resources.ApplyResources(this.splitterLabel, "splitterLabel");
            this.tblLayoutContainer.SetColumnSpan(this.splitterLabel, 5);
            this.splitterLabel.ForeColor = Color.FromArgb(51, 51, 51);
            this.splitterLabel.Name = "splitterLabel";

            this.tblLayoutContainer.BackColor = Color.White;
            resources.ApplyResources(this.tblLayoutContainer, "tblLayoutContainer");
            this.tblLayoutContainer.Controls.Add(this.lblHeader, 0, 0);
            this.tblLayoutContainer.Controls.Add(this.lblTargetAddress, 0, 2);
            this.tblLayoutContainer.Controls.Add(this.splitterGroup, 0, 5);
            this.tblLayoutContainer.Controls.Add(this.splitterLabel, 0, 3);
            this.tblLayoutContainer.Controls.Add(this.groupBox2, 0, 4);
            this.tblLayoutContainer.Controls.Add(this.pnlIPRangeControl, 1, 2);
            this.tblLayoutContainer.Controls.Add(this.tblLayoutButtonContainer, 0, 6);
            this.tblLayoutContainer.Name = "tblLayoutContainer";

            this.lblHeader.BackColor = Color.FromArgb(50, 173, 60);
            this.tblLayoutContainer.SetColumnSpan(this.lblHeader, 5);
            resources.ApplyResources(this.lblHeader, "lblHeader");
            this.lblHeader.ForeColor = Color.White;
            this.lblHeader.Name = "lblHeader";

            resources.ApplyResources(this.lblTargetAddress, "lblTargetAddress");
            this.lblTargetAddress.ForeColor = Color.FromArgb(51, 51, 51);
            this.lblTargetAddress.Name = "lblTargetAddress";

            this.splitterGroup.BackColor = SystemColors.AppWorkspace;
            this.tblLayoutContainer.SetColumnSpan(this.splitterGroup, 5);
            resources.ApplyResources(this.splitterGroup, "splitterGroup");
            this.splitterGroup.FlatStyle = FlatStyle.Flat;
            this.splitterGroup.Name = "splitterGroup";
            this.splitterGroup.TabStop = false;

            this.tblLayoutContainer.SetColumnSpan(this.groupBox2, 5);
            this.groupBox2.Controls.Add(this.rbAll);
            this.groupBox2.Controls.Add(this.rbRange);
            this.groupBox2.Controls.Add(this.rbSingle);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;

            resources.ApplyResources(this.rbAll, "rbAll");
            this.rbAll.Name = "rbAll";
            this.rbAll.UseVisualStyleBackColor = true;
            this.rbAll.CheckedChanged += new EventHandler(this.RbAll_CheckedChanged);

            resources.ApplyResources(this.rbRange, "rbRange");
            this.rbRange.Name = "rbRange";
            this.rbRange.UseVisualStyleBackColor = true;
            this.rbRange.CheckedChanged += new EventHandler(this.rbRange_CheckedChanged);

            resources.ApplyResources(this.rbSingle, "rbSingle");
            this.rbSingle.Name = "rbSingle";
            this.rbSingle.UseVisualStyleBackColor = true;
            this.rbSingle.CheckedChanged += new EventHandler(this.rbSingle_CheckedChanged);

            this.tblLayoutContainer.SetColumnSpan(this.pnlIPRangeControl, 4);
            this.pnlIPRangeControl.Controls.Add(this.txtRangeAddress);
            this.pnlIPRangeControl.Controls.Add(this.ipAddressControl1);
            this.pnlIPRangeControl.Controls.Add(this.lblRangeSeparator);
            resources.ApplyResources(this.pnlIPRangeControl, "pnlIPRangeControl");
            this.pnlIPRangeControl.Name = "pnlIPRangeControl";

            resources.ApplyResources(this.txtRangeAddress, "txtRangeAddress");
            this.txtRangeAddress.Name = "txtRangeAddress";

            this.ipAddressControl1.AllowInternalTab = false;
            resources.ApplyResources(this.ipAddressControl1, "ipAddressControl1");
            this.ipAddressControl1.AutoHeight = true;
            this.ipAddressControl1.BackColor = SystemColors.Window;
            this.ipAddressControl1.BorderStyle = BorderStyle.Fixed3D;
            this.ipAddressControl1.Cursor = Cursors.IBeam;
            this.ipAddressControl1.Name = "ipAddressControl1";
            this.ipAddressControl1.ReadOnly = false;
            this.ipAddressControl1.LostFocus += new EventHandler(this.IpAddressControl1_LostFocus);

            resources.ApplyResources(this.lblRangeSeparator, "lblRangeSeparator");
            this.lblRangeSeparator.Name = "lblRangeSeparator";

            resources.ApplyResources(this.tblLayoutButtonContainer, "tblLayoutButtonContainer");
            this.tblLayoutContainer.SetColumnSpan(this.tblLayoutButtonContainer, 5);
            this.tblLayoutButtonContainer.Controls.Add(this.btnOK, 3, 0);
            this.tblLayoutButtonContainer.Controls.Add(this.btnCancel, 4, 0);
            this.tblLayoutButtonContainer.Controls.Add(this.btnMoreSettings, 0, 0);
            this.tblLayoutButtonContainer.Controls.Add(this.btnHelp, 1, 0);
            this.tblLayoutButtonContainer.Name = "tblLayoutButtonContainer";

            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.ForeColor = Color.FromArgb(51, 51, 51);
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);

            this.btnCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.ForeColor = Color.FromArgb(51, 51, 51);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);

            resources.ApplyResources(this.btnMoreSettings, "btnMoreSettings");
            this.btnMoreSettings.ForeColor = Color.FromArgb(51, 51, 51);
            this.btnMoreSettings.Name = "btnMoreSettings";
            this.btnMoreSettings.UseVisualStyleBackColor = true;
            this.btnMoreSettings.Click += new EventHandler(this.btnMoreSettings_Click);

            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.ForeColor = Color.FromArgb(51, 51, 51);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new EventHandler(this.btnHelp_Click);

            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.tblLayoutContainer);
            this.Name = "MbTCPCommSettingsDialog";
            resources.ApplyResources(this, "$this");
            this.Load += new EventHandler(this.MbTCPCommSettingsDialog_Load);
            this.tblLayoutContainer.ResumeLayout(false);
            this.tblLayoutContainer.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.pnlIPRangeControl.ResumeLayout(false);
            this.pnlIPRangeControl.PerformLayout();
            this.tblLayoutButtonContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #endregion
    }
}
