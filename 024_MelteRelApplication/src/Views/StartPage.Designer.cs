namespace MelteRel.Application.Views
{
    partial class StartPage
    {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StartPage));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.pnlCommandsHolder = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel8 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.imgConnectionState = new System.Windows.Forms.PictureBox();
            this.cbLanguages = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.panel5 = new System.Windows.Forms.Panel();
            this.btnDeviceConversion = new MelteRel.ApplicationBase.Common.Controls.ThumbNail();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.btnEditConnection = new MelteRel.ApplicationBase.Common.Controls.ThumbNail();
            this.btnMultiloader = new MelteRel.ApplicationBase.Common.Controls.ThumbNail();
            this.btnHelp = new MelteRel.ApplicationBase.Common.Controls.ThumbNail();
            this.btnSavetoDevice = new MelteRel.ApplicationBase.Common.Controls.ThumbNail();
            this.btnLoadfromDevice = new MelteRel.ApplicationBase.Common.Controls.ThumbNail();
            this.btnOpenExistingProject = new MelteRel.ApplicationBase.Common.Controls.ThumbNail();
            this.btnCreateProjecdtOffline = new MelteRel.ApplicationBase.Common.Controls.ThumbNail();
            this.btnCreateProjectOnline = new MelteRel.ApplicationBase.Common.Controls.ThumbNail();
            this.tblLayoutAdditionalInformation = new System.Windows.Forms.TableLayoutPanel();
            this.pnlLicenseInformation = new System.Windows.Forms.Panel();
            this.btnRegister = new MelteRel.ApplicationBase.Common.Controls.ThumbNail();
            this.tblLayoutLicenseInfo = new System.Windows.Forms.TableLayoutPanel();
            this.pctBoxLicenseKey = new System.Windows.Forms.PictureBox();
            this.lblLicenseText = new System.Windows.Forms.Label();
            this.lblSoMoveVersion = new System.Windows.Forms.Label();
            this.lblRemainingDays = new System.Windows.Forms.Label();
            this.lblLicenseType = new System.Windows.Forms.Label();
            this.latestNewsLinkControl1 = new MelteRel.Application.src.Views.LatestNewsLinkControl();
            this.supportLinkControl1 = new MelteRel.Application.src.Views.SupportLinkControl();
            this.pnlMessageHolder = new System.Windows.Forms.Panel();
            this.connectedDeviceInfo = new ConnectedDeviceInfo();
            this.tbllayoutProductLogoPanel = new System.Windows.Forms.TableLayoutPanel();
            this.pctBoxProductLogo = new System.Windows.Forms.PictureBox();
            this.tblLayoutProductNamePanel = new System.Windows.Forms.TableLayoutPanel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.lnkLabelDownloadInformation = new MelteRel.Application.src.Views.LinkControl();
            this.lnkLabelInstalledDeviceInformation = new MelteRel.Application.src.Views.LinkControl();
            this.pnlNoDeviceSoftwareFoundContainer = new System.Windows.Forms.Panel();
            this.surveyControl = CreateSurveyControl();
            this.pnlLifeIsOnContainer = new System.Windows.Forms.Panel();
            this.pctLifeIsOn = new System.Windows.Forms.PictureBox();
            this.pnlQRCodeContainer = new System.Windows.Forms.Panel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.pbQRCode = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pnlHeader_Middle = new System.Windows.Forms.Panel();
            this.pnlFaqContainer = new System.Windows.Forms.Panel();
            this.faqContainer = new FAQContainer();
            this.noDtmsInstalledWarning = new NoDtmsInstalledWarning();
            this.multiLinkControl1 = new MelteRel.Application.src.Views.MultiLinkControl();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.pnlCommandsHolder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgConnectionState)).BeginInit();
            this.tblLayoutAdditionalInformation.SuspendLayout();
            this.pnlLicenseInformation.SuspendLayout();
            this.tblLayoutLicenseInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctBoxLicenseKey)).BeginInit();
            this.pnlMessageHolder.SuspendLayout();
            this.tbllayoutProductLogoPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctBoxProductLogo)).BeginInit();
            this.tblLayoutProductNamePanel.SuspendLayout();
            this.pnlNoDeviceSoftwareFoundContainer.SuspendLayout();
            this.pnlLifeIsOnContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctLifeIsOn)).BeginInit();
            this.pnlQRCodeContainer.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbQRCode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.pnlFaqContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.White;
            this.tableLayoutPanel1.Controls.Add(this.pnlCommandsHolder, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tblLayoutAdditionalInformation, 2, 5);
            this.tableLayoutPanel1.Controls.Add(this.pnlMessageHolder, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.tbllayoutProductLogoPanel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lnkLabelDownloadInformation, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.lnkLabelInstalledDeviceInformation, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.pnlNoDeviceSoftwareFoundContainer, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.pnlLifeIsOnContainer, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.pnlQRCodeContainer, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.pnlHeader_Middle, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.pnlFaqContainer, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.multiLinkControl1, 2, 4);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // pnlCommandsHolder
            // 
            resources.ApplyResources(this.pnlCommandsHolder, "pnlCommandsHolder");
            this.pnlCommandsHolder.BackColor = System.Drawing.Color.White;
            this.pnlCommandsHolder.Controls.Add(this.panel2);
            this.pnlCommandsHolder.Controls.Add(this.panel8);
            this.pnlCommandsHolder.Controls.Add(this.label1);
            this.pnlCommandsHolder.Controls.Add(this.imgConnectionState);
            this.pnlCommandsHolder.Controls.Add(this.cbLanguages);
            this.pnlCommandsHolder.Controls.Add(this.label4);
            this.pnlCommandsHolder.Controls.Add(this.panel5);
            this.pnlCommandsHolder.Controls.Add(this.btnDeviceConversion);
            this.pnlCommandsHolder.Controls.Add(this.panel1);
            this.pnlCommandsHolder.Controls.Add(this.label3);
            this.pnlCommandsHolder.Controls.Add(this.panel4);
            this.pnlCommandsHolder.Controls.Add(this.label2);
            this.pnlCommandsHolder.Controls.Add(this.panel3);
            this.pnlCommandsHolder.Controls.Add(this.btnEditConnection);
            this.pnlCommandsHolder.Controls.Add(this.btnMultiloader);
            this.pnlCommandsHolder.Controls.Add(this.btnHelp);
            this.pnlCommandsHolder.Controls.Add(this.btnSavetoDevice);
            this.pnlCommandsHolder.Controls.Add(this.btnLoadfromDevice);
            this.pnlCommandsHolder.Controls.Add(this.btnOpenExistingProject);
            this.pnlCommandsHolder.Controls.Add(this.btnCreateProjecdtOffline);
            this.pnlCommandsHolder.Controls.Add(this.btnCreateProjectOnline);
            this.pnlCommandsHolder.Name = "pnlCommandsHolder";
            this.tableLayoutPanel1.SetRowSpan(this.pnlCommandsHolder, 5);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(61, 205, 88);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // panel8
            // 
            this.panel8.BackColor = System.Drawing.Color.FromArgb(61, 205, 88);
            resources.ApplyResources(this.panel8, "panel8");
            this.panel8.Name = "panel8";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.Gray;
            this.label1.Name = "label1";
            // 
            // imgConnectionState
            // 
            resources.ApplyResources(this.imgConnectionState, "imgConnectionState");
            this.imgConnectionState.Name = "imgConnectionState";
            this.imgConnectionState.TabStop = false;
            // 
            // cbLanguages
            // 
            this.cbLanguages.BackColor = System.Drawing.Color.White;
            this.cbLanguages.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbLanguages, "cbLanguages");
            this.cbLanguages.FormattingEnabled = true;
            this.cbLanguages.Name = "cbLanguages";
            this.cbLanguages.SelectionChangeCommitted += new System.EventHandler(this.cbLanguages_SelectionChangeCommitted);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.Color.Gray;
            this.label4.Name = "label4";
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.FromArgb(61, 205, 88);
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // btnDeviceConversion
            // 
            this.btnDeviceConversion.AllowDrop = true;
            this.btnDeviceConversion.BackColor = System.Drawing.Color.FromArgb(237, 237, 237);
            this.btnDeviceConversion.ExtendedTag = null;
            resources.ApplyResources(this.btnDeviceConversion, "btnDeviceConversion");
            this.btnDeviceConversion.ForeColor = System.Drawing.Color.Black;
            this.btnDeviceConversion.ImageList = this.imageList1;
            this.btnDeviceConversion.InnerBorderColor = System.Drawing.Color.FromArgb(159, 160, 164);
            this.btnDeviceConversion.Name = "btnDeviceConversion";
            this.btnDeviceConversion.Selected = false;
            this.btnDeviceConversion.Tag = "FDT_-_SoMove_Online_Help_D-SE-0019013.htm";
            this.btnDeviceConversion.Click += new System.EventHandler(this.btnDeviceConversion_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "connect_RTk_icon.ico");
            this.imageList1.Images.SetKeyName(1, "device_conversion_KYW_icon.ico");
            this.imageList1.Images.SetKeyName(2, "edit_connection_tmR_icon.ico");
            this.imageList1.Images.SetKeyName(3, "help_BIA_icon.ico");
            this.imageList1.Images.SetKeyName(4, "import_export_xOn_icon.ico");
            this.imageList1.Images.SetKeyName(5, "load_from_device_geV_icon.ico");
            this.imageList1.Images.SetKeyName(6, "new_file_8mD_icon.ico");
            this.imageList1.Images.SetKeyName(7, "open_file_KJ1_icon.ico");
            this.imageList1.Images.SetKeyName(8, "store_to_device_P2w_icon.ico");
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(61, 205, 88);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.Gray;
            this.label3.Name = "label3";
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.FromArgb(61, 205, 88);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.Gray;
            this.label2.Name = "label2";
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.FromArgb(61, 205, 88);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // btnEditConnection
            // 
            this.btnEditConnection.AllowDrop = true;
            this.btnEditConnection.BackColor = System.Drawing.Color.FromArgb(237, 237, 237);
            this.btnEditConnection.ExtendedTag = null;
            resources.ApplyResources(this.btnEditConnection, "btnEditConnection");
            this.btnEditConnection.ForeColor = System.Drawing.Color.Black;
            this.btnEditConnection.ImageList = this.imageList1;
            this.btnEditConnection.InnerBorderColor = System.Drawing.Color.FromArgb(159, 160, 164);
            this.btnEditConnection.Name = "btnEditConnection";
            this.btnEditConnection.Selected = false;
            this.btnEditConnection.Click += new System.EventHandler(this.btnEditConnection_Click);
            // 
            // btnMultiloader
            // 
            this.btnMultiloader.AllowDrop = true;
            this.btnMultiloader.BackColor = System.Drawing.Color.FromArgb(237, 237, 237);
            this.btnMultiloader.ExtendedTag = null;
            resources.ApplyResources(this.btnMultiloader, "btnMultiloader");
            this.btnMultiloader.ForeColor = System.Drawing.Color.Black;
            this.btnMultiloader.ImageList = this.imageList1;
            this.btnMultiloader.InnerBorderColor = System.Drawing.Color.FromArgb(159, 160, 164);
            this.btnMultiloader.Name = "btnMultiloader";
            this.btnMultiloader.Selected = false;
            this.btnMultiloader.Click += new System.EventHandler(this.btnMultiloader_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.AllowDrop = true;
            this.btnHelp.BackColor = System.Drawing.Color.FromArgb(237, 237, 237);
            this.btnHelp.ExtendedTag = null;
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.ForeColor = System.Drawing.Color.Black;
            this.btnHelp.ImageList = this.imageList1;
            this.btnHelp.InnerBorderColor = System.Drawing.Color.FromArgb(159, 160, 164);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Selected = false;
            this.btnHelp.Tag = "FDT_-_SoMove_Online_Help_D-SE-0019013.htm";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnSavetoDevice
            // 
            this.btnSavetoDevice.AllowDrop = true;
            this.btnSavetoDevice.BackColor = System.Drawing.Color.FromArgb(237, 237, 237);
            this.btnSavetoDevice.ExtendedTag = null;
            resources.ApplyResources(this.btnSavetoDevice, "btnSavetoDevice");
            this.btnSavetoDevice.ForeColor = System.Drawing.Color.Black;
            this.btnSavetoDevice.ImageList = this.imageList1;
            this.btnSavetoDevice.InnerBorderColor = System.Drawing.Color.FromArgb(159, 160, 164);
            this.btnSavetoDevice.Name = "btnSavetoDevice";
            this.btnSavetoDevice.Selected = false;
            this.btnSavetoDevice.Click += new System.EventHandler(this.btnStoreToDevice_Click);
            // 
            // btnLoadfromDevice
            // 
            this.btnLoadfromDevice.AllowDrop = true;
            this.btnLoadfromDevice.BackColor = System.Drawing.Color.FromArgb(237, 237, 237);
            this.btnLoadfromDevice.ExtendedTag = null;
            resources.ApplyResources(this.btnLoadfromDevice, "btnLoadfromDevice");
            this.btnLoadfromDevice.ForeColor = System.Drawing.Color.Black;
            this.btnLoadfromDevice.ImageList = this.imageList1;
            this.btnLoadfromDevice.InnerBorderColor = System.Drawing.Color.FromArgb(159, 160, 164);
            this.btnLoadfromDevice.Name = "btnLoadfromDevice";
            this.btnLoadfromDevice.Selected = false;
            this.btnLoadfromDevice.Click += new System.EventHandler(this.btnLoadFromDevice_Click);
            // 
            // btnOpenExistingProject
            // 
            this.btnOpenExistingProject.AllowDrop = true;
            this.btnOpenExistingProject.BackColor = System.Drawing.Color.FromArgb(237, 237, 237);
            this.btnOpenExistingProject.ExtendedTag = null;
            resources.ApplyResources(this.btnOpenExistingProject, "btnOpenExistingProject");
            this.btnOpenExistingProject.ForeColor = System.Drawing.Color.Black;
            this.btnOpenExistingProject.ImageList = this.imageList1;
            this.btnOpenExistingProject.InnerBorderColor = System.Drawing.Color.FromArgb(159, 160, 164);
            this.btnOpenExistingProject.Name = "btnOpenExistingProject";
            this.btnOpenExistingProject.Selected = false;
            this.btnOpenExistingProject.Click += new System.EventHandler(this.btnOpenProj_Click);
            // 
            // btnCreateProjecdtOffline
            // 
            this.btnCreateProjecdtOffline.AllowDrop = true;
            this.btnCreateProjecdtOffline.BackColor = System.Drawing.Color.FromArgb(237, 237, 237);
            this.btnCreateProjecdtOffline.ExtendedTag = null;
            resources.ApplyResources(this.btnCreateProjecdtOffline, "btnCreateProjecdtOffline");
            this.btnCreateProjecdtOffline.ForeColor = System.Drawing.Color.Black;
            this.btnCreateProjecdtOffline.ImageList = this.imageList1;
            this.btnCreateProjecdtOffline.InnerBorderColor = System.Drawing.Color.FromArgb(159, 160, 164);
            this.btnCreateProjecdtOffline.Name = "btnCreateProjecdtOffline";
            this.btnCreateProjecdtOffline.Selected = false;
            this.btnCreateProjecdtOffline.Click += new System.EventHandler(this.btnNewProjOffline_Click);
            // 
            // btnCreateProjectOnline
            // 
            this.btnCreateProjectOnline.AllowDrop = true;
            this.btnCreateProjectOnline.BackColor = System.Drawing.Color.FromArgb(237, 237, 237);
            this.btnCreateProjectOnline.ExtendedTag = null;
            resources.ApplyResources(this.btnCreateProjectOnline, "btnCreateProjectOnline");
            this.btnCreateProjectOnline.ForeColor = System.Drawing.Color.Black;
            this.btnCreateProjectOnline.ImageList = this.imageList1;
            this.btnCreateProjectOnline.InnerBorderColor = System.Drawing.Color.FromArgb(159, 160, 164);
            this.btnCreateProjectOnline.Name = "btnCreateProjectOnline";
            this.btnCreateProjectOnline.Selected = false;
            this.btnCreateProjectOnline.UseCompatibleTextRendering = true;
            this.btnCreateProjectOnline.Click += new System.EventHandler(this.btnNewProjOnline_Click);
            // 
            // tblLayoutAdditionalInformation
            // 
            resources.ApplyResources(this.tblLayoutAdditionalInformation, "tblLayoutAdditionalInformation");
            this.tblLayoutAdditionalInformation.Controls.Add(this.pnlLicenseInformation, 0, 2);
            this.tblLayoutAdditionalInformation.Controls.Add(this.latestNewsLinkControl1, 0, 1);
            this.tblLayoutAdditionalInformation.Controls.Add(this.supportLinkControl1, 0, 0);
            this.tblLayoutAdditionalInformation.Name = "tblLayoutAdditionalInformation";
            this.tableLayoutPanel1.SetRowSpan(this.tblLayoutAdditionalInformation, 2);
            // 
            // pnlLicenseInformation
            // 
            this.pnlLicenseInformation.Controls.Add(this.btnRegister);
            this.pnlLicenseInformation.Controls.Add(this.tblLayoutLicenseInfo);
            this.pnlLicenseInformation.Controls.Add(this.lblSoMoveVersion);
            this.pnlLicenseInformation.Controls.Add(this.lblRemainingDays);
            this.pnlLicenseInformation.Controls.Add(this.lblLicenseType);
            resources.ApplyResources(this.pnlLicenseInformation, "pnlLicenseInformation");
            this.pnlLicenseInformation.Name = "pnlLicenseInformation";
            // 
            // btnRegister
            // 
            this.btnRegister.AllowDrop = true;
            this.btnRegister.BackColor = System.Drawing.Color.FromArgb(237, 237, 237);
            this.btnRegister.ExtendedTag = null;
            resources.ApplyResources(this.btnRegister, "btnRegister");
            this.btnRegister.ForeColor = System.Drawing.Color.Black;
            this.btnRegister.ImageList = this.imageList1;
            this.btnRegister.InnerBorderColor = System.Drawing.Color.FromArgb(159, 160, 164);
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Selected = false;
            this.btnRegister.Tag = "";
            this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
            // 
            // tblLayoutLicenseInfo
            // 
            resources.ApplyResources(this.tblLayoutLicenseInfo, "tblLayoutLicenseInfo");
            this.tblLayoutLicenseInfo.Controls.Add(this.pctBoxLicenseKey, 0, 0);
            this.tblLayoutLicenseInfo.Controls.Add(this.lblLicenseText, 1, 0);
            this.tblLayoutLicenseInfo.Name = "tblLayoutLicenseInfo";
            // 
            // pctBoxLicenseKey
            // 
            resources.ApplyResources(this.pctBoxLicenseKey, "pctBoxLicenseKey");
            this.pctBoxLicenseKey.Image = global::MelteRel.Application.Properties.Resources.Img_LicenseKey;
            this.pctBoxLicenseKey.Name = "pctBoxLicenseKey";
            this.pctBoxLicenseKey.TabStop = false;
            // 
            // lblLicenseText
            // 
            resources.ApplyResources(this.lblLicenseText, "lblLicenseText");
            this.lblLicenseText.ForeColor = System.Drawing.Color.FromArgb(50, 173, 60);
            this.lblLicenseText.Name = "lblLicenseText";
            // 
            // lblSoMoveVersion
            // 
            resources.ApplyResources(this.lblSoMoveVersion, "lblSoMoveVersion");
            this.lblSoMoveVersion.Name = "lblSoMoveVersion";
            // 
            // lblRemainingDays
            // 
            resources.ApplyResources(this.lblRemainingDays, "lblRemainingDays");
            this.lblRemainingDays.Name = "lblRemainingDays";
            // 
            // lblLicenseType
            // 
            resources.ApplyResources(this.lblLicenseType, "lblLicenseType");
            this.lblLicenseType.Name = "lblLicenseType";
            // 
            // latestNewsLinkControl1
            // 
            resources.ApplyResources(this.latestNewsLinkControl1, "latestNewsLinkControl1");
            this.latestNewsLinkControl1.LinkHeader = "Latest News";
            this.latestNewsLinkControl1.LinkIcon = ((System.Drawing.Image)(resources.GetObject("latestNewsLinkControl1.LinkIcon")));
            this.latestNewsLinkControl1.Name = "latestNewsLinkControl1";
            // 
            // supportLinkControl1
            // 
            resources.ApplyResources(this.supportLinkControl1, "supportLinkControl1");
            this.supportLinkControl1.LinkHeader = "Support";
            this.supportLinkControl1.LinkIcon = global::MelteRel.Application.Properties.Resources.img_Support1;
            this.supportLinkControl1.Name = "supportLinkControl1";
            // 
            // pnlMessageHolder
            // 
            this.pnlMessageHolder.BackColor = System.Drawing.Color.FromArgb(247, 247, 247);
            this.pnlMessageHolder.Controls.Add(this.connectedDeviceInfo);
            resources.ApplyResources(this.pnlMessageHolder, "pnlMessageHolder");
            this.pnlMessageHolder.Name = "pnlMessageHolder";
            this.tableLayoutPanel1.SetRowSpan(this.pnlMessageHolder, 3);
            // 
            // connectedDeviceInfo
            // 
            resources.ApplyResources(this.connectedDeviceInfo, "connectedDeviceInfo");
            this.connectedDeviceInfo.BackColor = System.Drawing.Color.FromArgb(247, 247, 247);
            this.connectedDeviceInfo.Name = "connectedDeviceInfo";
            // 
            // tbllayoutProductLogoPanel
            // 
            this.tbllayoutProductLogoPanel.BackColor = System.Drawing.Color.FromArgb(50, 173, 60);
            resources.ApplyResources(this.tbllayoutProductLogoPanel, "tbllayoutProductLogoPanel");
            this.tbllayoutProductLogoPanel.Controls.Add(this.pctBoxProductLogo, 0, 0);
            this.tbllayoutProductLogoPanel.Controls.Add(this.tblLayoutProductNamePanel, 1, 0);
            this.tbllayoutProductLogoPanel.Name = "tbllayoutProductLogoPanel";
            // 
            // pctBoxProductLogo
            // 
            this.pctBoxProductLogo.BackColor = System.Drawing.Color.FromArgb(50, 173, 60);
            resources.ApplyResources(this.pctBoxProductLogo, "pctBoxProductLogo");
            this.pctBoxProductLogo.Image = global::MelteRel.Application.Properties.Resources.Img_SoMove_Logo;
            this.pctBoxProductLogo.Name = "pctBoxProductLogo";
            this.pctBoxProductLogo.TabStop = false;
            // 
            // tblLayoutProductNamePanel
            // 
            this.tblLayoutProductNamePanel.BackColor = System.Drawing.Color.FromArgb(50, 173, 60);
            resources.ApplyResources(this.tblLayoutProductNamePanel, "tblLayoutProductNamePanel");
            this.tblLayoutProductNamePanel.Controls.Add(this.lblTitle, 0, 0);
            this.tblLayoutProductNamePanel.Controls.Add(this.lblVersion, 0, 1);
            this.tblLayoutProductNamePanel.Name = "tblLayoutProductNamePanel";
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.ForeColor = System.Drawing.Color.White;
            this.lblTitle.Name = "lblTitle";
            this.tblLayoutProductNamePanel.SetRowSpan(this.lblTitle, 2);
            // 
            // lblVersion
            // 
            resources.ApplyResources(this.lblVersion, "lblVersion");
            this.lblVersion.ForeColor = System.Drawing.Color.White;
            this.lblVersion.Name = "lblVersion";
            // 
            // lnkLabelDownloadInformation
            // 
            resources.ApplyResources(this.lnkLabelDownloadInformation, "lnkLabelDownloadInformation");
            this.lnkLabelDownloadInformation.LinkDescription = "Download device software and documents";
            this.lnkLabelDownloadInformation.LinkHeader = "Device Software Downloads";
            this.lnkLabelDownloadInformation.LinkIcon = global::MelteRel.Application.Properties.Resources.Img_Download;
            this.lnkLabelDownloadInformation.LinkLabelURL = "https://downloads.vendor.example/range/drive-software/?sortByField=Document_Date_New&itemsPerPage=10";
            this.lnkLabelDownloadInformation.Name = "lnkLabelDownloadInformation";
            // 
            // lnkLabelInstalledDeviceInformation
            // 
            resources.ApplyResources(this.lnkLabelInstalledDeviceInformation, "lnkLabelInstalledDeviceInformation");
            this.lnkLabelInstalledDeviceInformation.LinkDescription = "List the device software installed on this PC";
            this.lnkLabelInstalledDeviceInformation.LinkHeader = "Installed Device Information";
            this.lnkLabelInstalledDeviceInformation.LinkIcon = global::MelteRel.Application.Properties.Resources.Img_List_of_devices;
            this.lnkLabelInstalledDeviceInformation.LinkLabelURL = "";
            this.lnkLabelInstalledDeviceInformation.Name = "lnkLabelInstalledDeviceInformation";
            // 
            // pnlNoDeviceSoftwareFoundContainer
            // 
            this.pnlNoDeviceSoftwareFoundContainer.BackColor = System.Drawing.Color.FromArgb(247, 247, 247);
            this.pnlNoDeviceSoftwareFoundContainer.Controls.Add(this.surveyControl);
            resources.ApplyResources(this.pnlNoDeviceSoftwareFoundContainer, "pnlNoDeviceSoftwareFoundContainer");
            this.pnlNoDeviceSoftwareFoundContainer.Name = "pnlNoDeviceSoftwareFoundContainer";
            this.tableLayoutPanel1.SetRowSpan(this.pnlNoDeviceSoftwareFoundContainer, 2);
            // 
            // surveyControl
            // 
            resources.ApplyResources(this.surveyControl, "surveyControl");
            this.surveyControl.Name = "surveyControl";
            // 
            // pnlLifeIsOnContainer
            // 
            resources.ApplyResources(this.pnlLifeIsOnContainer, "pnlLifeIsOnContainer");
            this.pnlLifeIsOnContainer.BackColor = System.Drawing.Color.FromArgb(50, 173, 60);
            this.pnlLifeIsOnContainer.Controls.Add(this.pctLifeIsOn);
            this.pnlLifeIsOnContainer.Name = "pnlLifeIsOnContainer";
            // 
            // pctLifeIsOn
            // 
            resources.ApplyResources(this.pctLifeIsOn, "pctLifeIsOn");
            this.pctLifeIsOn.Image = global::MelteRel.Application.Properties.Resources.Img_Life_is_ON;
            this.pctLifeIsOn.Name = "pctLifeIsOn";
            this.pctLifeIsOn.TabStop = false;
            // 
            // pnlQRCodeContainer
            // 
            this.pnlQRCodeContainer.Controls.Add(this.tableLayoutPanel2);
            resources.ApplyResources(this.pnlQRCodeContainer, "pnlQRCodeContainer");
            this.pnlQRCodeContainer.Name = "pnlQRCodeContainer";
            this.tableLayoutPanel1.SetRowSpan(this.pnlQRCodeContainer, 2);
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.pbQRCode, 2, 1);
            this.tableLayoutPanel2.Controls.Add(this.pictureBox1, 1, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // pbQRCode
            // 
            this.pbQRCode.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.pbQRCode, "pbQRCode");
            this.pbQRCode.Image = global::MelteRel.Application.Properties.Resources.Img_QRC1;
            this.pbQRCode.Name = "pbQRCode";
            this.pbQRCode.TabStop = false;
            this.pbQRCode.Tag = "https://support.vendor.example/mobile-app/ ";
            this.pbQRCode.Click += new System.EventHandler(this.pbQRCode_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Image = global::MelteRel.Application.Properties.Resources.Img_SE_App1;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // pnlHeader_Middle
            // 
            this.pnlHeader_Middle.BackColor = System.Drawing.Color.FromArgb(50, 173, 60);
            resources.ApplyResources(this.pnlHeader_Middle, "pnlHeader_Middle");
            this.pnlHeader_Middle.Name = "pnlHeader_Middle";
            // 
            // pnlFaqContainer
            // 
            this.pnlFaqContainer.BackColor = System.Drawing.Color.FromArgb(247, 247, 247);
            this.pnlFaqContainer.Controls.Add(this.faqContainer);
            this.pnlFaqContainer.Controls.Add(this.noDtmsInstalledWarning);
            resources.ApplyResources(this.pnlFaqContainer, "pnlFaqContainer");
            this.pnlFaqContainer.Name = "pnlFaqContainer";
            this.tableLayoutPanel1.SetRowSpan(this.pnlFaqContainer, 2);
            // 
            // faqContainer
            // 
            this.faqContainer.BackColor = System.Drawing.Color.FromArgb(247, 247, 247);
            resources.ApplyResources(this.faqContainer, "faqContainer");
            this.faqContainer.Name = "faqContainer";
            // 
            // noDtmsInstalledWarning
            // 
            this.noDtmsInstalledWarning.BackColor = System.Drawing.Color.FromArgb(247, 247, 247);
            resources.ApplyResources(this.noDtmsInstalledWarning, "noDtmsInstalledWarning");
            this.noDtmsInstalledWarning.Name = "noDtmsInstalledWarning";
            // 
            // multiLinkControl1
            // 
            resources.ApplyResources(this.multiLinkControl1, "multiLinkControl1");
            this.multiLinkControl1.LinkHeader = "Motor Control Solutions";
            this.multiLinkControl1.LinkIcon = global::MelteRel.Application.Properties.Resources.Img_MotorControlSolutions;
            this.multiLinkControl1.Name = "multiLinkControl1";
            // 
            // StartPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.FromArgb(50, 173, 60);
            this.Controls.Add(this.tableLayoutPanel1);
            this.DoubleBuffered = true;
            this.Name = "StartPage";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.pnlCommandsHolder.ResumeLayout(false);
            this.pnlCommandsHolder.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgConnectionState)).EndInit();
            this.tblLayoutAdditionalInformation.ResumeLayout(false);
            this.tblLayoutAdditionalInformation.PerformLayout();
            this.pnlLicenseInformation.ResumeLayout(false);
            this.pnlLicenseInformation.PerformLayout();
            this.tblLayoutLicenseInfo.ResumeLayout(false);
            this.tblLayoutLicenseInfo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctBoxLicenseKey)).EndInit();
            this.pnlMessageHolder.ResumeLayout(false);
            this.pnlMessageHolder.PerformLayout();
            this.tbllayoutProductLogoPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pctBoxProductLogo)).EndInit();
            this.tblLayoutProductNamePanel.ResumeLayout(false);
            this.tblLayoutProductNamePanel.PerformLayout();
            this.pnlNoDeviceSoftwareFoundContainer.ResumeLayout(false);
            this.pnlNoDeviceSoftwareFoundContainer.PerformLayout();
            this.pnlLifeIsOnContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pctLifeIsOn)).EndInit();
            this.pnlQRCodeContainer.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbQRCode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.pnlFaqContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.Panel pnlCommandsHolder;
        private MelteRel.ApplicationBase.Common.Controls.ThumbNail btnCreateProjectOnline;
        private MelteRel.ApplicationBase.Common.Controls.ThumbNail btnOpenExistingProject;
        private MelteRel.ApplicationBase.Common.Controls.ThumbNail btnCreateProjecdtOffline;
        private MelteRel.ApplicationBase.Common.Controls.ThumbNail btnSavetoDevice;
        private MelteRel.ApplicationBase.Common.Controls.ThumbNail btnLoadfromDevice;
        private MelteRel.ApplicationBase.Common.Controls.ThumbNail btnHelp;
        private MelteRel.ApplicationBase.Common.Controls.ThumbNail btnMultiloader;
        private System.Windows.Forms.PictureBox imgConnectionState;
        private MelteRel.ApplicationBase.Common.Controls.ThumbNail btnEditConnection;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private MelteRel.ApplicationBase.Common.Controls.ThumbNail btnDeviceConversion;
        private System.Windows.Forms.ComboBox cbLanguages;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.TableLayoutPanel tbllayoutProductLogoPanel;
        private System.Windows.Forms.PictureBox pctBoxProductLogo;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.TableLayoutPanel tblLayoutProductNamePanel;
        private MelteRel.Application.src.Views.LinkControl lnkLabelInstalledDeviceInformation;
        private MelteRel.Application.src.Views.LinkControl lnkLabelDownloadInformation;
        private System.Windows.Forms.Panel pnlMessageHolder;
        private ConnectedDeviceInfo connectedDeviceInfo;
        private System.Windows.Forms.Panel pnlNoDeviceSoftwareFoundContainer;
        private System.Windows.Forms.Panel pnlQRCodeContainer;
        private System.Windows.Forms.Panel pnlLifeIsOnContainer;
        private System.Windows.Forms.PictureBox pctLifeIsOn;
        private System.Windows.Forms.Control surveyControl;
        private System.Windows.Forms.Panel pnlHeader_Middle;
        private System.Windows.Forms.Panel pnlFaqContainer;
        private FAQContainer faqContainer;
        private NoDtmsInstalledWarning noDtmsInstalledWarning;
        private System.Windows.Forms.TableLayoutPanel tblLayoutAdditionalInformation;
        private System.Windows.Forms.PictureBox pbQRCode;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private MelteRel.Application.src.Views.MultiLinkControl multiLinkControl1;
        private MelteRel.Application.src.Views.LatestNewsLinkControl latestNewsLinkControl1;
        private MelteRel.Application.src.Views.SupportLinkControl supportLinkControl1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel pnlLicenseInformation;
        private System.Windows.Forms.TableLayoutPanel tblLayoutLicenseInfo;
        private System.Windows.Forms.PictureBox pctBoxLicenseKey;
        private System.Windows.Forms.Label lblLicenseText;
        private System.Windows.Forms.Label lblSoMoveVersion;
        private System.Windows.Forms.Label lblRemainingDays;
        private System.Windows.Forms.Label lblLicenseType;
        private MelteRel.ApplicationBase.Common.Controls.ThumbNail btnRegister;
    }
}
