/*
 * Builds a white tab page with three titled sections stacked from top to bottom, each made of a
 * VersionGroup header over a panel. It fills the panels with VersionPanel entries built from
 * IVersionInfo objects. Callers set the titles through the write-only name properties, then add
 * entries with the three Set...VersionInfo methods. Sections two and three show a "none found"
 * label until their first entry arrives. ClearControls empties every panel and puts those labels
 * back, so the page can be filled again.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Microsoft.Practices.CompositeUI.SmartParts;

using MelteRel.Application.Properties;


namespace MelteRel.Application.Views
{
    public class AboutTabPage : TabPage
    {
        private System.ComponentModel.IContainer components;
        private VersionGroup versionGroupSection1;
        private System.Windows.Forms.Panel pnlSection1;
        private VersionGroup versionGroupSection2;
        private System.Windows.Forms.Panel pnlSection2;
        private VersionGroup versionGroupSection3;
        private System.Windows.Forms.Panel pnlSection3;

        /// <summary>
        /// Created once and reused. ClearControls removes them from their panels and
        /// InitializeLabels adds the same instances back, which is why the fields can be readonly.
        /// </summary>
        private readonly Label lblSection2Null = new Label();
        private readonly Label lblSection3Null = new Label();

        #region Constructor

        /// <summary>
        /// Constructor for the AboutTabPage
        /// </summary>
        public AboutTabPage()
        {
            this.InitializeComponent();

            // Runs after InitializeComponent because it reads the header built there. The designer
            // gives that header a height of 21, so the page Height becomes 21 instead of the
            // designer's 351.
            this.SetDefaultHeight();

            this.InitializeLabels();
        }

        /// <summary>
        /// Constructor for the AboutTabPage.
        /// This is for use e.g. from settings dialog.
        /// </summary>
        /// <param name="container">The container in which this control is placed</param>
        public AboutTabPage(IContainer container)
        {
            // Registers the page with the container so that disposing the container disposes the
            // page. Unlike the parameterless constructor, this one neither sets the height nor
            // adds the placeholder labels; they first appear once ClearControls runs.
            container.Add(this);
            this.InitializeComponent();
        }        

        #endregion
        
        #region Methods

        /// <summary>
        /// Sets the defaultheight based on space requirements of the first versionpanel
        /// </summary>
        private void SetDefaultHeight()
        {
            if (this.versionGroupSection1 != null)
            {
                this.Height = this.versionGroupSection1.Height;
            }
        }

        /// <summary>
        /// Initializes the labels
        /// </summary>
        private void InitializeLabels()
        {
            this.lblSection2Null.Text = Resources.Message_NoDeviceTypesFound;
            this.lblSection3Null.Text = Resources.Message_NoCommunicationModuleFound;
            // Visibility is reset here because SetDeviceVersionInfo and SetCommVersionInfo hide
            // the labels. ClearControls depends on this to show the messages again after a clear.
            this.lblSection2Null.Visible = true;
            this.lblSection3Null.Visible = true;
            this.lblSection2Null.AutoSize = true;
            this.lblSection3Null.AutoSize = true;

            this.pnlSection2.Controls.Add(this.lblSection2Null);
            // The label is not docked, so it keeps a fixed offset of 14,16 from the panel's corner
            // whatever entries the panel holds.
            this.lblSection2Null.Location = new Point(14, 16);

            this.pnlSection3.Controls.Add(this.lblSection3Null);
            this.lblSection3Null.Location = new Point(14, 16);
        }

        /// <summary>
        /// Sets the FDT provider group title
        /// </summary>
        public string FdtGroupName
        {
            // Each title setter writes to one header: FDT to section 1, device to section 2 and
            // communication to section 3. These match the panels that the Set...VersionInfo
            // methods fill, and none of the properties has a getter.
            set { this.versionGroupSection1.Title = value; }
        }

        /// <summary>
        /// Sets the communication driver group title
        /// </summary>
        public string CommunicationGroupName
        {
            set { this.versionGroupSection3.Title = value; }
        }

        /// <summary>
        /// Sets the device driver group title
        /// </summary>
        public string DeviceGroupName
        {
            set { this.versionGroupSection2.Title = value; }
        }

        /// <summary>
        /// Helper method to instantiate and populate a versionpanel
        /// </summary>
        /// <param name="versionInfo">The object containing version information</param>
        /// <returns>An instantiated versionPanel</returns>
        private static VersionPanel GetVersionPanel(IVersionInfo versionInfo)
        {
            // Every entry docks to the top of its panel. WinForms docks the most recently added
            // control first, so a newer entry sits above earlier ones in the same section.
            // versionInfo must not be null, because every property is read from it.
            VersionPanel versionPanel = new VersionPanel
                                            {
                                                Dock = DockStyle.Top,
                                                Description = versionInfo.Description,
                                                Title = versionInfo.Title,
                                                ButtonText = versionInfo.ButtonText,
                                                ButtonImage = versionInfo.Image,
                                                HelpPath = versionInfo.HelpPath
                                            };
            return versionPanel;
        }

        /// <summary>
        /// Sets version info in the FDT provider section
        /// </summary>
        /// <param name="versionInfo">The object containing version information</param>
        public void SetFDTVersionInfo(IVersionInfo versionInfo)
        {
            // Section one has no placeholder label, so nothing needs hiding before the entry is
            // added.
            VersionPanel versionPanel = GetVersionPanel(versionInfo);
            this.pnlSection1.Controls.Add(versionPanel);
        }

        /// <summary>
        /// Sets version info in the communication driver section
        /// </summary>
        /// <param name="versionInfo">The object containing version information</param>
        public void SetCommVersionInfo(IVersionInfo versionInfo)
        {
            VersionPanel versionPanel = GetVersionPanel(versionInfo);
            // Once any communication entry exists, the "none found" message is hidden. It stays
            // hidden for later entries until ClearControls shows it again.
            this.lblSection3Null.Visible = false;
            this.pnlSection3.Controls.Add(versionPanel);
        }

        /// <summary>
        /// Sets version info in the device driver section
        /// </summary>
        /// <param name="versionInfo">The object containing version information</param>
        public void SetDeviceVersionInfo(IVersionInfo versionInfo)
        {
            this.lblSection2Null.Visible = false;
            VersionPanel versionPanel = GetVersionPanel(versionInfo);
            this.pnlSection2.Controls.Add(versionPanel);
        }
        
        /// <summary>
        /// Clears all version information
        /// </summary>
        public void ClearControls()
        {
            // Controls.Clear removes the placeholder labels along with the entries.
            // InitializeLabels must follow to add them back and make them visible.
            this.pnlSection1.Controls.Clear();
            this.pnlSection2.Controls.Clear();
            this.pnlSection3.Controls.Clear();
            this.InitializeLabels();
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Children are added to the page in reverse of their visual order because docking runs
        /// from the last added control to the first. versionGroupSection1, added last, takes the
        /// top edge, and each Top item added before it stacks below. pnlSection3, added first with
        /// Dock Fill, gets whatever space remains. Padding of 10 insets all of them from the page
        /// edge.
        /// </summary>
        private void InitializeComponent()
        {
            this.versionGroupSection1 = new VersionGroup();
            this.pnlSection1 = new System.Windows.Forms.Panel();
            this.versionGroupSection2 = new VersionGroup();
            this.pnlSection2 = new System.Windows.Forms.Panel();
            this.versionGroupSection3 = new VersionGroup();
            this.pnlSection3 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // versionGroupSection1
            // 
            this.versionGroupSection1.Dock = System.Windows.Forms.DockStyle.Top;
            this.versionGroupSection1.Location = new System.Drawing.Point(10, 10);
            this.versionGroupSection1.Name = "versionGroupSection1";
            this.versionGroupSection1.Size = new System.Drawing.Size(548, 21);
            this.versionGroupSection1.TabIndex = 0;
            // 
            // pnlSection1
            // 
            this.pnlSection1.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSection1.Location = new System.Drawing.Point(10, 31);
            this.pnlSection1.Name = "pnlSection1";
            this.pnlSection1.Size = new System.Drawing.Size(548, 91);
            this.pnlSection1.TabIndex = 7;
            // 
            // versionGroupSection2
            // 
            this.versionGroupSection2.Dock = System.Windows.Forms.DockStyle.Top;
            this.versionGroupSection2.Location = new System.Drawing.Point(10, 122);
            this.versionGroupSection2.Name = "versionGroupSection2";
            this.versionGroupSection2.Size = new System.Drawing.Size(548, 21);
            this.versionGroupSection2.TabIndex = 8;
            // 
            // pnlSection2
            // 
            this.pnlSection2.AutoScroll = true;
            this.pnlSection2.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSection2.Location = new System.Drawing.Point(10, 143);
            this.pnlSection2.Name = "pnlSection2";
            this.pnlSection2.Size = new System.Drawing.Size(548, 89);
            this.pnlSection2.TabIndex = 9;
            // 
            // versionGroupSection3
            // 
            this.versionGroupSection3.Dock = System.Windows.Forms.DockStyle.Top;
            this.versionGroupSection3.Location = new System.Drawing.Point(10, 232);
            this.versionGroupSection3.Name = "versionGroupSection3";
            this.versionGroupSection3.Size = new System.Drawing.Size(548, 21);
            this.versionGroupSection3.TabIndex = 10;
            // 
            // pnlSection3
            // 
            this.pnlSection3.AutoScroll = true;
            this.pnlSection3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlSection3.Location = new System.Drawing.Point(10, 253);
            this.pnlSection3.Name = "pnlSection3";
            this.pnlSection3.Size = new System.Drawing.Size(548, 88);
            this.pnlSection3.TabIndex = 11;
            // 
            // AboutTabPage
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.pnlSection3);
            this.Controls.Add(this.versionGroupSection3);
            this.Controls.Add(this.pnlSection2);
            this.Controls.Add(this.versionGroupSection2);
            this.Controls.Add(this.pnlSection1);
            this.Controls.Add(this.versionGroupSection1);
            this.Name = "AboutTabPage";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.Size = new System.Drawing.Size(568, 351);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
