/*
 * Windows Forms shell for the restart confirmation. It hosts the WPF RestartDeviceWarning content
 * and exposes the user's choice as DialogResult. When its presenter is injected, the presenter is
 * linked to both this view and the WPF content, and the WPF buttons use it to set the result and
 * close the view.
 */
using System;
using System.Windows.Forms;
using Microsoft.Practices.ObjectBuilder;
using Microsoft.Practices.CompositeUI.SmartParts;
using MelteRel.Infrastructure.Libraries.UI.SmartPartInfos;
using MelteRel.Modbus.Properties;



namespace MelteRel.Modbus.Views
{
    public partial class RestartWarningDialog : UserControl, ISmartPartInfoProvider, IWarningDialog 
    {
        #region Nested Types
        #endregion

        #region Fields
        /// <summary>
        /// Starts as Cancel, so a caller reads Cancel unless the Continue button sets OK.
        /// </summary>
        DialogResult dialogResult = DialogResult.Cancel;
        RestartWarningDialogPresenter warningDialogPresenter;
        #endregion

        #region Properties
        /// <summary>
        /// Links the presenter in both directions. restartDeviceWarning1 already exists from
        /// InitializeComponent in the constructor, so it can receive the presenter here.
        /// </summary>
        [CreateNew]
        public RestartWarningDialogPresenter presenter
        {
            get { return warningDialogPresenter; }
            set
            {
                warningDialogPresenter = value;
                warningDialogPresenter.View = this;
                restartDeviceWarning1.presenter = warningDialogPresenter;
            }
        }

        public DialogResult DialogResult
        {
            get
            {
                return dialogResult;
            }
            set
            {
                dialogResult = value;
            }
        }

        #endregion

        #region Events
        #endregion

        #region Constructors
        public RestartWarningDialog()
        {
            InitializeComponent();
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Describes a modal window, 600 by 420, centred on its parent and not resizable. It has no
        /// control box, so the caption offers no close button and the window is normally left
        /// through its two buttons.
        /// </summary>
        public ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType)
        {
            FormSmartPartInfo smartPartInfo = new FormSmartPartInfo();
            smartPartInfo.Width = 600;
            smartPartInfo.Height = 420;
            smartPartInfo.ControlBox = false;
            smartPartInfo.MaximizeBox = false;
            smartPartInfo.MinimizeBox = false;
            smartPartInfo.ShowModal = true;
            smartPartInfo.ShowInTaskBar = false;
            smartPartInfo.FormStartPostion = FormStartPosition.CenterParent;
            smartPartInfo.AllowResize = false;
            smartPartInfo.Title = Resources.Title_Restart_Device_Warning;
            smartPartInfo.ShowIcon = false;
            return smartPartInfo;
        }
        #endregion

        #region Event Handlers
        #endregion


    }
}
