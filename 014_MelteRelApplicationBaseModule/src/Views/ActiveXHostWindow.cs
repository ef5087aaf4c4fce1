/*
 * Form that hosts a COM control created from a ProgID, or a .NET control, in a docked panel and
 * acts as the environment window or dialog for it. AddActiveXControl and AddControl size the form
 * to the control and pick border and caption buttons from the constructor's sizable, modal and
 * border flags; non-modal windows show themselves, modal ones use ShowModal. Closing runs through
 * m_closeRequested: a user close becomes a CloseRequest on the callback, while
 * IEnvironmentWindow.CloseWindow sets the flag so its own close passes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using MelteRel.ApplicationBase.Module;
using OEMFDTContainer.Runtime.Callbacks;
using ZallanexElectric.Cet.Shell;

namespace MelteRel.ApplicationBase.Module.Views
{
    public class ActiveXHostWindow : Form, IEnvironmentWindowEx, IEnvironmentDialog
    {
        private System.ComponentModel.Container components = null;
        private string m_dtmID;
        private string m_caption;
        private bool m_sizable = false;
        private IEnvironmentWindowCallback m_callback;
        private System.Windows.Forms.Panel m_activeXPanel;
        private ActiveXHostWindow.DTMActiveXHost m_activeXHost;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Set while a close is under way or was asked for by the environment; the Closing handler
        /// lets the form close only when it is set.
        /// </summary>
        private bool m_closeRequested;
        private bool m_modalDialog;
        /// <summary>
        /// False with the five-argument constructor; while false, a user close is always cancelled
        /// and AddControl shows no frame.
        /// </summary>
        private bool m_showBorder;
        private Control dotnetCtlHost;

        private ShellForm shellHandle;

        public ShellForm ShellHandle
        {
            get { return this.shellHandle; }
            set { this.shellHandle = value; }
        }

        public void ShowModal()
        {
            // Off the UI thread this re-enters itself through Invoke on the shell form, where
            // ShowDialog runs with the shell as owner; ShellHandle must be set first.
            if (!shellHandle.InvokeRequired)
                ShowDialog(shellHandle);
            else
                shellHandle.Invoke(new MethodInvoker(ShowModal));
        }

        public ActiveXHostWindow(string dtmID, string caption, bool sizable, IEnvironmentWindowCallback callback, bool modalDialog)
        {
            m_dtmID = dtmID;
            m_caption = caption;
            m_sizable = sizable;
            m_callback = callback;
            m_modalDialog = modalDialog;

            InitializeComponent();
            #region Header Image

            this.Icon = MelteRel.ApplicationBase.Module.Properties.Resources.SoMove_16x16;

            #endregion

            this.Text = m_caption;
        }

        /// <summary>
        /// Constructor for LicenceWindow
        /// </summary>
        /// <param name="dtmID"></param>
        /// <param name="caption"></param>
        /// <param name="sizable"></param>
        /// <param name="callback"></param>
        /// <param name="modalDialog"></param>
        /// <param name="showBorder"></param>
        public ActiveXHostWindow(string dtmID, string caption, bool sizable, IEnvironmentWindowCallback callback, bool modalDialog, bool showBorder)
            : this(dtmID, caption, sizable, callback, modalDialog)
        {
            m_showBorder = showBorder;
        }

        protected override void Dispose(bool disposing)
        {
            // Runs whether or not disposing is true, so the hosted control is released on both
            // paths.
            DisposeActiveXHost();

            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }  
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            #region Header Image

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActiveXHostWindow));

            #endregion

            this.m_activeXPanel = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.m_activeXPanel.SuspendLayout();
            this.SuspendLayout();

            // 
            // m_activeXPanel
            // 
            this.m_activeXPanel.AutoScroll = true;
            this.m_activeXPanel.Controls.Add(this.label1);
            this.m_activeXPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_activeXPanel.Location = new System.Drawing.Point(0, 0);
            this.m_activeXPanel.Name = "m_activeXPanel";
            this.m_activeXPanel.Size = new System.Drawing.Size(217, 108);
            this.m_activeXPanel.TabIndex = 0;
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(217, 108);
            this.label1.TabIndex = 0;
            this.label1.Text = "*********************************** Don\'t resize this window.  Resizing results to in" +
                "correct default size of non-resizable DTM-ActiveX controls !!! ***********************************";
            this.label1.Visible = false;

            #region Header Image 

            // 
            // frmActiveXWindow
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(217, 108);

            #endregion
            this.Controls.Add(this.m_activeXPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ActiveXHostWindow";
            this.ShowInTaskbar = false;
            this.Text = "frmActiveXWindow";

            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmActiveXWindow_Closing);
            this.m_activeXPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private void frmActiveXWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Without a border, a close not requested by the environment is cancelled outright.
            if (!m_showBorder)
            {
                if (!m_closeRequested)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // A close requested through IEnvironmentWindow.CloseWindow passes without asking the
            // callback again.
            if (m_closeRequested)
            {
                return;
            }

            // Cancelled by default; CloseWindow clears this only if the callback's CloseRequest
            // returns without throwing.
            e.Cancel = true;

            try
            {
                m_closeRequested = true;
                this.CloseWindow(false, ref e);
            }
            catch (System.Exception ex)
            {
                // If CloseRequest throws, the user is asked: Yes repeats the request as forced and
                // lets the form close, No leaves the window open.
                DialogResult dr = MessageBox.Show(this, string.Format("{0}\n{1}",ex.Message.ToString(),"Device"), "Device", MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                if (dr == DialogResult.Yes)
                {
                    this.CloseWindow(true, ref e);
                }
            }
            finally
            {
                // Reset on every outcome so the next user close asks the callback again; the early
                // return above is outside the try and skips this reset.
                m_closeRequested = false;
            }
        }

        #region IEnvironmentWindow Members

        object IEnvironmentWindow.AddActiveXControl(string progID)
        {
            //This Method can be called more than once if user selects another vendor  
            this.SuspendLayout();

            #region Header Image

            // Frame size outside the panel, which fills the client area; e.g. a 233x147 form
            // around a 217x108 panel gives 16x39.
            Size borderSize = this.Size - m_activeXPanel.Size;

            #endregion

            if (m_activeXHost != null)
            {
                m_activeXHost.Dispose();
                m_activeXHost = null;
            }

            // The ProgID must be registered: otherwise GetTypeFromProgID returns null and reading
            // GUID throws.
            System.Guid guid = System.Type.GetTypeFromProgID(progID).GUID;
            m_activeXHost = new DTMActiveXHost(guid.ToString());
            ((ISupportInitialize)(m_activeXHost)).BeginInit();
            m_activeXHost.TabIndex = 0;
            m_activeXPanel.Controls.AddRange(new Control[] { m_activeXHost });
            ((ISupportInitialize)(m_activeXHost)).EndInit();

            // Read before docking, because DockStyle.Fill would make the control take the panel's
            // size.
            Size size = new Size(m_activeXHost.Size.Width, m_activeXHost.Size.Height);
            m_activeXHost.Dock = DockStyle.Fill;

            #region Header Image

            // Control size plus frame size; a 400x300 control with a 16x39 frame gives 416x339.
            this.ClientSize = size + borderSize;

            #endregion

            if (m_sizable)
            {
                this.SetStyle(
                    (System.Windows.Forms.ControlStyles.FixedWidth
                    | System.Windows.Forms.ControlStyles.FixedHeight), 
                    false);
                this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            }
            else
            {
                this.SetStyle(
                    (System.Windows.Forms.ControlStyles.FixedWidth 
                    | System.Windows.Forms.ControlStyles.FixedHeight), 
                    true);
                this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            }

            //Hide maximize and minimize button if modalDialog
            if (m_modalDialog) 
            {
                this.MaximizeBox = false;
                this.MinimizeBox = false;
            }
            else
            {
                // Non-modal windows get these buttons exactly when sizable.
                this.MaximizeBox = m_sizable;
                this.MinimizeBox = m_sizable;
            }
           
            this.ResumeLayout();
            
            //Show only if it is not modalDialog
            if (!m_modalDialog)
            {
                this.Show();
            }

            #region Header Image

            if (m_sizable)
            {
                // Sizable windows get the computed size applied again after Show, so it holds once
                // the window is visible.
                this.ClientSize = size + borderSize;
            }

            #endregion

            return m_activeXHost.GetOcx();
        }

        void IEnvironmentWindow.CloseWindow()
        {
            // Repeated calls do nothing; the flag also makes the Closing handler pass this close
            // without calling back into the environment.
            if (!m_closeRequested)
            {
                m_closeRequested = true;
                DisposeActiveXHost();
              
                //if modal dialog, just set dialog result to OK. User has to close this window.
                if (!m_modalDialog)
                {
                    this.Close();
                }
                else
                {
                    // Setting DialogResult on a form shown with ShowDialog ends the dialog, and
                    // Closing passes it because the flag is set.
                    this.DialogResult = DialogResult.OK;
                }
                    
            }
        }

        /// <summary>
        /// Sets the outer size, frame included; height comes first in the arguments.
        /// </summary>
        void IEnvironmentWindow.Resize(int height, int width)
        {
            this.Height = height;
            this.Width = width;
        }

        bool IEnvironmentWindow.Sizable
        {
            get
            {
                return m_sizable;
            }

            // Only stores the flag; it takes effect on the next AddActiveXControl or AddControl.
            set
            {
                m_sizable = value;
            }
        }

        #endregion

        private void CloseWindow(bool forced, ref System.ComponentModel.CancelEventArgs e)
        {
            // CloseRequest runs first: if it throws, e.Cancel stays true and the host is kept, so
            // the Closing handler can offer a forced retry.
            m_callback.CloseRequest(forced);
            e.Cancel = false;
            DisposeActiveXHost();  
        }

        /// <summary>
        /// Disposes the .NET control if there is one and returns; otherwise the COM host, so one
        /// call releases at most one of them.
        /// </summary>
        private void DisposeActiveXHost()
        {
            if (dotnetCtlHost != null)
            {
                dotnetCtlHost.Dispose();
                dotnetCtlHost = null;
                return;
            }
            if (m_activeXHost != null) 
            {
                m_activeXHost.Dispose();
                m_activeXHost = null;
            }
        }

        #region IEnvironmentWindow Members

        /// <summary>
        /// Non-Control arguments are ignored. The control joins the panel's existing content and
        /// the client size is set to its size with no frame allowance, unlike AddActiveXControl.
        /// </summary>
        public void AddControl(object control)
        {
            // allow only .net controls to be added to the host for exception cases like License Window.
            dotnetCtlHost = control as Control;

            if (dotnetCtlHost != null)
            {
                this.m_activeXPanel.Controls.Add(dotnetCtlHost);
                this.m_activeXPanel.Dock = DockStyle.Fill;
                Size size = new Size(dotnetCtlHost.Size.Width, dotnetCtlHost.Size.Height);
                this.ClientSize = size;

                if (this.m_sizable)
                {
                    this.SetStyle(
                        (System.Windows.Forms.ControlStyles.FixedWidth
                        | System.Windows.Forms.ControlStyles.FixedHeight),
                        false);
                }
                else
                {
                    this.SetStyle(
                        (System.Windows.Forms.ControlStyles.FixedWidth
                        | System.Windows.Forms.ControlStyles.FixedHeight),
                        true);
                }

                if (this.m_showBorder)
                {
                    if (this.m_sizable)
                        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
                    else
                        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
                }
                else
                {
                    //Licence Window - no Maximize, Minimize buttons should be shown [Vista - RadioButtons not fullyvisible]
                    //This should be set "None" here. Otherwise if sizable it will show buttons [Minimize, Maximize, Close]
                    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
                }

                //Show only if it is not modalDialog
                if (!m_modalDialog)
                {
                    this.Show();
                }

                if (this.m_sizable)
                {
                    this.ClientSize = size;
                }
            }
        }

        #endregion

        #region Internal classes (DTMActiveX Host)

        /// <summary>
        /// AxHost that raises AttachingInterfaces, when subscribed, right after the base class
        /// attaches its interfaces, giving a subscriber a point to attach its own.
        /// </summary>
        internal class DTMActiveXHost : System.Windows.Forms.AxHost
        {
            /// <summary>
            /// Custom activex host implementation notifies the frame when it is time to attach the FDTDevice and FDTChannel
            /// containter interfaces to the ActiveX control
            /// </summary>
            /// <param name="guid">Guid of the ActiveX control</param>
            public DTMActiveXHost(string guid) : base(guid) { }
            
            protected override void AttachInterfaces()
            {
                base.AttachInterfaces();

                if (this.AttachingInterfaces != null)
                {
                    AttachingInterfaces(this, EventArgs.Empty);
                }
            }
         
            public event EventHandler AttachingInterfaces;
        }
  
        #endregion
    }
}
