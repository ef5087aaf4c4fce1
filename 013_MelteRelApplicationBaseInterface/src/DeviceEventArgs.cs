/*
 * Event-argument classes that carry device and project notifications between publishers and
 * subscribers. Every DeviceEventArgs constructor chains into the three-argument one, so a missing
 * value defaults to callback status true and state DTMStateNone. DeviceProgressEventArgs extends
 * DeviceEventArgs, so it reaches handlers typed for the base class. The other classes stand alone.
 */
using System;
using OEMFDTContainer.Runtime;

namespace MelteRel.ApplicationBase.Interface
{
    public class DeviceEventArgs : EventArgs
    {
        public DTMStateEnum DtmState { get; private set; }

        /// <summary>
        /// Gives an empty device id, not null, with callback status true and DTMStateNone.
        /// </summary>
        public DeviceEventArgs()
            : this(string.Empty, true, DTMStateEnum.DTMStateNone)
        {
        }

        public DeviceEventArgs(string deviceId)
            : this(deviceId, true, DTMStateEnum.DTMStateNone)
        {
        }

        /// <summary>
        /// The only constructor that assigns the properties. Their private setters keep them fixed
        /// once built.
        /// </summary>
        public DeviceEventArgs(string deviceId, bool callbackStatus, DTMStateEnum dtmState)
        {
            DeviceId = deviceId;
            DtmState = dtmState;
            CallbackStatus = callbackStatus;
        }

        public string DeviceId { get; private set; }

        public bool CallbackStatus { get; private set; }

    }

    public class DeviceSyncEventArgs : EventArgs
    {
        /// <summary>
        /// This flag is held as a string, not a bool, and is passed through unchanged.
        /// </summary>
        public string IsSync { get; private set; }

        public DeviceSyncEventArgs(string isSync)
        {
            this.IsSync = isSync;
        }
    }

    public class DevicePropertyEventArgs : EventArgs
    {
        public string Id { get; private set; }

        public string Value { get; private set; }

        public DevicePropertyEventArgs(string id, string value)
        {
            this.Id = id;
            this.Value = value;
        }
    }
    
    /// <summary>
    /// Does not derive from DeviceEventArgs, so handlers typed for DeviceEventArgs cannot receive
    /// it.
    /// </summary>
    public class DeviceFunctionEventArgs : EventArgs
    {
        public string FunctionId { get; private set; }

        public DeviceFunctionEventArgs(string deviceId, bool success, string functionId)
        {
            this.DeviceId = deviceId;
            this.FunctionId = functionId;
            this.Success = success;
        }

        public string DeviceId { get; private set; }
        public bool Success { get; private set; }
    }

    /// <summary>
    /// Progress and ProgressMessage have public setters, unlike the base properties. A handler can
    /// change them on the shared instance after construction.
    /// </summary>
    public class DeviceProgressEventArgs : DeviceEventArgs
    {
        public int Progress { get; set; }

        public string ProgressMessage { get; set; }

        public DeviceProgressEventArgs(string deviceId, int progress, string message)
            : base(deviceId)
        {
            Progress = progress;
            ProgressMessage = message;
        }
    }
}
