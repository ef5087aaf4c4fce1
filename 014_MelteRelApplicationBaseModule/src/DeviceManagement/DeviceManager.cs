/*
 * Acts as the container-side environment for device DTMs. It answers window and dialog requests by
 * looking up the device registered under the DTM ID and letting that device display its own view.
 * It shows message dialogs through WinForms and hands itself out as the GUI callback, along with a
 * device call interceptor.
 */
using System;
using System.Collections.Generic;

using MelteRel.ApplicationBase.Interface.DeviceManagement;

using OFDTContainer = OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;
using DTMDialog = OEMFDTContainer.Runtime.Callbacks.DTMDialog;
using System.Windows.Forms;
using MelteRel.Infrastructure.Interface;
using MelteRel.ApplicationBase.Module.FDT;
using MelteRel.ApplicationBase.Module.Views;

namespace MelteRel.ApplicationBase.Module.DeviceManagement
{
    public class DeviceManager : IDeviceManager, IEnvironmentGui, IEnvironment
    {
        /// <summary>
        /// Devices keyed by DTM ID; OpenDialog and OpenWindow read it and fail when the ID has no
        /// entry or maps to null.
        /// </summary>
        private readonly Dictionary<string, IDevice> devices = new Dictionary<string, IDevice>();
        #region IDeviceManager Members
        
        bool IDeviceManager.OpenDevice(IDeviceInformation deviceInfo)
        {
            throw new NotImplementedException();
        }
        
        bool IDeviceManager.CloseDevice(IDeviceInformation deviceInfo)
        {
            throw new NotImplementedException();
        }

        bool IDeviceManager.CloseAll()
        {
            throw new NotImplementedException();
        }

        bool IDeviceManager.ActionSupported(string actionName)
        {
            throw new NotImplementedException();
        }

        bool IDeviceManager.ExecuteAction(string ActionName)
        {
            throw new NotImplementedException();
        }

        IDeviceInformation[] IDeviceManager.GetDevices()
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IEnvironmentGui Members

        string IEnvironmentGui.GetWindowCaption(string dtmID, string defaultCaption, bool defaultCaptionIsApplicationID)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        IEnvironmentDialog IEnvironmentGui.OpenDialog(string dtmID, string caption, bool captionIsApplicationID, bool sizable, OFDTContainer.Callbacks.IEnvironmentWindowCallback callback)
        {
            // Throws a plain Exception both when the ID is missing and when its entry is null, so
            // callers cannot tell the two cases apart by type.
            if (!devices.ContainsKey(dtmID) || devices[dtmID] == null)
                throw new Exception("Requested DTM Not found !!");

            // The device builds and shows the dialog, and its result is passed back to the DTM
            // unchanged.
            return devices[dtmID].DisplayDialog(caption, captionIsApplicationID, sizable, callback);
        }

        OFDTContainer.Callbacks.IEnvironmentWindow IEnvironmentGui.OpenWindow(string dtmID, string caption, bool captionIsApplicationID, bool sizable, OFDTContainer.Callbacks.IEnvironmentWindowCallback callback)
        {
            if (!devices.ContainsKey(dtmID) || devices[dtmID] == null)
                throw new Exception("Requested DTM Not found !!");

            return devices[dtmID].DisplayWindow(caption, captionIsApplicationID, sizable, callback);

        }

        /// <summary>
        /// Shows the text and caption with the buttons, icon and default button asked for, and
        /// returns the button chosen. Help settings are not used.
        /// </summary>
        OFDTContainer.Callbacks.DTMDialog.ResultMessageEnum IEnvironmentGui.ShowDialog(string dtmID, string text, string caption, OFDTContainer.Callbacks.DTMDialog.MessageButtonsEnum buttons, OFDTContainer.Callbacks.DTMDialog.MessageTypeEnum icon, OFDTContainer.Callbacks.DTMDialog.DefaultMessageButtonsEnum defaultButton, string helpFile, string helpContext)
        {
            // MessageTranslator turns the container's button, icon and default-button enums into
            // WinForms values. Only those three values of the result are used; the text and
            // caption go to the message box as given.
            MessageInformation message = MessageTranslator.GetTranslatedMessage(text, buttons, icon, defaultButton);
            DialogResult result = MessageBox.Show(text, caption, message.Buttons, message.Icon, message.DefaultButton);
            // Maps the WinForms DialogResult back to the container's result enum.
            return MessageTranslator.TranslateResult(result);

        }

        #endregion

        #region IEnvironment Members

        public OFDTContainer.Callbacks.IDBAdapter Database
        {
            get { throw new NotImplementedException(); }
        }

        public OFDTContainer.Callbacks.IEnvironmentGui EnvironmentGui
        {
            // Returns this manager, so GUI callbacks a DTM makes through the environment land in
            // the explicit IEnvironmentGui members above.
            get { return (IEnvironmentGui)this; }
        }

        public OFDTContainer.Callbacks.IEnvironmentCommChannels EnvironmentCommChannels
        {
            get { return null; }
        }

        public OFDTContainer.Callbacks.IMultiUserEnvironment MultiUserEnvironment
        {
            get { return null; }
        }

        public OFDTContainer.Callbacks.IDTMCallbackInterceptor CallbackInterceptor
        {
            // A new interceptor is created on every read, so callers that read the property twice
            // get two distinct objects.
            get { return new DeviceCallInterceptor(); }
        }

        #endregion
    }
}
