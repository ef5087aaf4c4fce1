/*
 * Carries the settings a DTM gives when it asks for a window: its DTM ID, its caption, whether it
 * may be resized and the callback to use. All four come from the constructor and stay writable;
 * the presenter reads the caption and writes IsSizable. The constructor replaces the string
 * defaults, so null arguments stay null.
 */
using OEMFDTContainer.Runtime.Callbacks;

namespace MelteRel.ApplicationBase.Module.DeviceManagement
{
    public class EnvironmentGUIOptions
    {
        private string dtmID=string.Empty;
        private string caption=string.Empty;
        private bool isSizable;
        private IEnvironmentWindowCallback callBack;

        public EnvironmentGUIOptions(string dtmID, string caption, bool isSizable, IEnvironmentWindowCallback callBack)
        {
            this.dtmID = dtmID;
            this.caption = caption;
            this.isSizable = isSizable;
            this.callBack = callBack;
        }

        public string DtmID
        {
            get { return dtmID; }
            set { dtmID = value; }
        }

        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }

        public bool IsSizable
        {
            get { return isSizable; }
            set { isSizable = value; }
        }

        public IEnvironmentWindowCallback CallBack
        {
            get { return callBack; }
            set { callBack = value; }
        }
    }
}
