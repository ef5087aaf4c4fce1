//***************************************
// This file is used to implement the IEnvironmentGui interface and handle the call back methods that get invoked from FDT2.0 code
// To create the windows in which the DTM will be hosted and to display messages in the Message Panel
// The file uses the services layer 
// To implment the IEnvironmentGui interface 
//***************************************
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Services;
using Microsoft.Practices.CompositeUI.SmartParts;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime.Callbacks.DTMDialog;

using MelteRel.Infrastructure.Interface.Services;
using MelteRel.ApplicationBase.Interface;

using MelteRel.ApplicationBase.Interface.DeviceManagement;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.PropertyManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.ApplicationBase.Module.Views;
using Microsoft.Practices.ObjectBuilder;

namespace MelteRel.ApplicationBase.Module.FDT
{
    /// <summary>
    /// This class implements the call back methods that get invoked from the FDT Frame Applicaiton. 
    /// To create the windows in which the DTM will be hosted and to display a certain message in the Message Panel.
    /// </summary>
    public class EnvironmentGUICallBack : ServiceInjectionBase, IEnvironmentGui
    {       
        IProjectService projectService;
        [InjectionConstructor]
        public EnvironmentGUICallBack([ServiceDependency]IProjectService projectService)
        {
            this.projectService = projectService;
            // Registers itself as the default GUI callback only when the environment is an
            // EnvironmentCallBack. Otherwise nothing is registered.
            EnvironmentCallBack ec = projectService.Environment as EnvironmentCallBack;
            if (ec != null)
            {
                ec.SetDefaultEnviromentCallBack(this);
            }
        }

        #region Properties
        [ServiceDependency(Required = true, Type = typeof(IShellUIService))]
        public IShellUIService ShellService { get; set; }

        [ServiceDependency(Required = true, Type = typeof(IContextService))]
        public IContextService ContextService { get; set; }

        [ServiceDependency(Required = true)]
        public IMessageBoxService MessageService { get; set; }
       

        #endregion


        #region IEnvironmentGui Interface Methods
        /// <summary>
        /// Returns the complete window title
        /// </summary>
        /// <param name="dtmID">DTM within which the call was generated</param>
        /// <param name="defaultCaption">Current title of the window</param>
        /// <param name="defaultCaptionIsApplicationID"></param>
        /// <returns></returns>
        public string GetWindowCaption(string dtmID, string defaultCaption,
                                       bool defaultCaptionIsApplicationID)
        {

            // The DTM caption is always used unchanged; the DTM ID and the flag are ignored.
            return defaultCaption;
        }

        /// <summary>
        /// Opens a modal dialog for the specified DTM. Creates an instance of the ActiveXHostWindow form,
        /// centered on its parent and owned by the shell window.
        /// The border style is taken from the DTM's "PrivateDialogBorderStyle" property.
        /// </summary>
        /// <param name="dtmID">The DTM ID within which the call was generated</param>
        /// <param name="caption">The Caption of the window</param>
        /// <param name="captionIsApplicationID"></param>
        /// <param name="sizable">Indicates whether the window can be resized or not</param>
        /// <param name="callback">The call bac method defined in the IEnvironmentWindowCallBack</param>
        /// <returns></returns>
        public IEnvironmentDialog OpenDialog(string dtmID, string caption, bool captionIsApplicationID, bool sizable,
                                             IEnvironmentWindowCallback callback)
        {
            // The dialog is modal and owned by the shell handle. The border flag comes from the
            // DTM's property provider.
            return new ActiveXHostWindow(dtmID, caption, sizable, callback, true, GetBorderStyle(dtmID))
                       {
                           StartPosition = FormStartPosition.CenterParent,
                           ShellHandle = ShellService.GetShellHandle()
                       };

           
        }

        private bool GetBorderStyle(string dtmID)
        {
            // Defaults to true when there is no context, the property is empty, or it does not
            // parse. A failed TryParse sets value to false. For example, "yes" yields false, while
            // a missing property yields true.
            bool value = true;
            IContext context = ContextService.GetContext(dtmID);
            if (context != null)
            {
                string prop = context.GetPropertyProvider().GetProperty("PrivateDialogBorderStyle");
                if (!string.IsNullOrEmpty( prop))
                {
                    bool.TryParse(prop, out value);
                }
            }
            return value;
        }

        /// <summary>
        /// Opens a modeless window for the specified DTM. Creates a DeviceView in the device workspace
        /// and returns its presenter, which receives the close callback defined in the IEnvironmentWindowCallBack.
        /// </summary>
        /// <param name="dtmID">The DTM ID within which the call was generated</param>
        /// <param name="caption">The Caption of the window</param>
        /// <param name="captionIsApplicationID"></param>
        /// <param name="sizable">Indicates whether the window can be resized or not</param>
        /// <param name="callback">The call bac method defined in the IEnvironmentWindowCallBack</param>
        /// <returns></returns>
        public IEnvironmentWindow OpenWindow(string dtmID, string caption, bool captionIsApplicationID, bool sizable, IEnvironmentWindowCallback callback)
        {
            // The "DeviceWorkSpace" workspace must be registered on the WorkItem, or this lookup
            // fails.
            IWorkspace devWorkSpace = WorkItem.Workspaces["DeviceWorkSpace"];

            SmartPartInfo smartPartInfo = new SmartPartInfo(caption, dtmID);
            DeviceView deviceView = WorkItem.SmartParts.AddNew<DeviceView>();

            // The view is shown before its presenter is wired, so the callback and workspace are
            // still unset while Show runs.
            devWorkSpace.Show(deviceView, smartPartInfo);

            deviceView.Presenter.CloseCallBack = callback;                         
            deviceView.Presenter.WorkSpace = devWorkSpace;

            return deviceView.Presenter;
        }


       

        /// <summary>
        /// Posts a message dialog with customer parameters on the screen.
        /// </summary>
        /// <param name="dtmID"></param>
        /// <param name="text"></param>
        /// <param name="caption"></param>
        /// <param name="buttons"></param>
        /// <param name="icon"></param>
        /// <param name="defaultButton"></param>
        /// <param name="helpFile"></param>
        /// <param name="helpContext"></param>
        /// <returns></returns>
        public ResultMessageEnum ShowDialog(string dtmID, string text, string caption,
                                            MessageButtonsEnum buttons, MessageTypeEnum icon,
                                            DefaultMessageButtonsEnum defaultButton, string helpFile,
                                            string helpContext)
        {
            // OK-only messages from a DTM other than the active node are answered with OK and
            // never shown. Messages with any other buttons are always shown.
            if (projectService != null  && 
                projectService.ActiveNode != null &&
                projectService.ActiveNode.Id != dtmID && 
                buttons == MessageButtonsEnum.MBOK)
                // This is a validation check for consistency checker if we are on the active DTM
                return ResultMessageEnum.RMOK;

            MessageBoxButtons fdtButtons;

            switch (buttons)
            {
                case MessageButtonsEnum.MBAbortRetryIgnore:
                    fdtButtons = MessageBoxButtons.AbortRetryIgnore;
                    break;
                case MessageButtonsEnum.MBOK:
                    fdtButtons = MessageBoxButtons.OK;
                    break;
                case MessageButtonsEnum.MBOKCancel:
                    fdtButtons = MessageBoxButtons.OKCancel;
                    break;
                case MessageButtonsEnum.MBRetryCancel:
                    fdtButtons = MessageBoxButtons.RetryCancel;
                    break;
                case MessageButtonsEnum.MBYesNo:
                    fdtButtons = MessageBoxButtons.YesNo;
                    break;
                case MessageButtonsEnum.MBYesNoCancel:
                    fdtButtons = MessageBoxButtons.YesNoCancel;
                    break;
                default:
                    throw new System.Exception("Unexpected value for button in dialog");    
            }

            
            MessageBoxIcon fdticon;

            switch (icon)
            {
                case MessageTypeEnum.IMGError:
                    // Errors use Hand and warnings use Exclamation. MessageTranslator uses the
                    // same mapping, so change both together.
                    fdticon = MessageBoxIcon.Hand;
                    break;
                case MessageTypeEnum.IMGInfo:
                    fdticon = MessageBoxIcon.Asterisk;
                    break;
                case MessageTypeEnum.IMGQuestion:
                    fdticon = MessageBoxIcon.Question;
                    break;
                case MessageTypeEnum.IMGWarning:
                    fdticon = MessageBoxIcon.Exclamation;
                    break;

                default:
                    throw new System.Exception("Unexpected value for icon in dialog");
               
            }

            MessageBoxDefaultButton fdtDefButton;
            switch (defaultButton)
            {
                case DefaultMessageButtonsEnum.DMfirst:
                    fdtDefButton = MessageBoxDefaultButton.Button1;
                    break;

                    
                case DefaultMessageButtonsEnum.DMsecond:
                    {
                        // For YesNoCancel, "second" selects the third button. For example, Yes=1,
                        // No=2, Cancel=3 gives Button3.
                        if (fdtButtons == MessageBoxButtons.YesNoCancel)
                            fdtDefButton = MessageBoxDefaultButton.Button3;
                        else
                            fdtDefButton = MessageBoxDefaultButton.Button2;

                        break;
                    }
                case DefaultMessageButtonsEnum.DMthird:
                {
                    fdtDefButton = MessageBoxDefaultButton.Button3;                        

                    break;
                }
                // DMbutton1 and DMbutton2 give Button1 and Button2; DMbutton3 and DMbutton4 map
                // to other positions than DMthird.
                case DefaultMessageButtonsEnum.DMbutton1:
                    {
                        fdtDefButton = MessageBoxDefaultButton.Button1;                               
                        break;
                    }
                case DefaultMessageButtonsEnum.DMbutton2:
                   {                       
                        fdtDefButton = MessageBoxDefaultButton.Button2;
                        break;
                    }
                case DefaultMessageButtonsEnum.DMbutton3:
                   {                       
                            // With RetryCancel, DMbutton3 selects Button1; with any other button
                            // set it selects Button2.
                            if (fdtButtons == MessageBoxButtons.RetryCancel)
                                fdtDefButton = MessageBoxDefaultButton.Button1;
                            else
                                fdtDefButton = MessageBoxDefaultButton.Button2;
                            break;
                    }
                case DefaultMessageButtonsEnum.DMbutton4:
                    {
                        
                        fdtDefButton = MessageBoxDefaultButton.Button1;
                        break;
                    }
                default:
                {
                    throw new System.Exception("Unexpected value for default button in dialog");                    
                }
            }

            // Each unknown enum value above throws instead of picking a default, unlike
            // MessageTranslator.
            DialogResult dialogResult = MessageService.Show(text, caption, fdtButtons, fdticon, fdtDefButton);

            switch (dialogResult)
            {
                case DialogResult.Abort:
                    return ResultMessageEnum.RMAbort;
                case DialogResult.Cancel:
                    return ResultMessageEnum.RMCancel;
                case DialogResult.Ignore:
                    return ResultMessageEnum.RMIgnore;
                case DialogResult.No:
                    return ResultMessageEnum.RMNo;
                case DialogResult.None:
                    return ResultMessageEnum.RMNone;
                case DialogResult.OK:
                    return ResultMessageEnum.RMOK;
                case DialogResult.Retry:
                    return ResultMessageEnum.RMRetry;
                case DialogResult.Yes:
                    return ResultMessageEnum.RMYes;

                // Any result outside these eight, such as a result from a custom service, throws.
                default:
                    throw new System.Exception("Unexpected return value of dialog");    
                
            }
        }
        #endregion
    }
}
