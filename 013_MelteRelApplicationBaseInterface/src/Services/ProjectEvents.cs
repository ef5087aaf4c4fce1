/*
 * Central hub that raises project and device notifications through the CompositeUI event broker.
 * Each event has an explicit private delegate field. Its add and remove accessors combine handlers
 * into that field, and a matching Invoke method calls the field only when it is non-null. The
 * EventPublication attributes name the topic strings that subscribers must match exactly, with
 * Global scope. Every Invoke method passes this instance as the sender.
 */
using Microsoft.Practices.CompositeUI.EventBroker;
using System;

namespace MelteRel.ApplicationBase.Interface.Services
{
    /// <summary>
    /// Contains all events in general for the project and the devices inside the project
    /// Any register class can push events on specified event names. Any subscriber can use 
    /// the specified event name to catch event notifications.
    /// </summary>
    public class ProjectEvents
    {
        #region Eventdebdeclaration

        /// <summary>
        /// Backing delegates for the project events. Each stays null until a handler is attached,
        /// which is why every Invoke method checks for null before calling.
        /// </summary>
        private EventHandler<ProjectEventArgs> projectOpenEvent;
        private EventHandler<ProjectEventArgs> projectClosingEvent;
        private EventHandler<ProjectEventArgs> projectClosedEvent;
        private EventHandler<ProjectEventArgs> projectCreatedEvent;
        private EventHandler<ProjectEventArgs> projectSavedEvent;
        /// <summary>
        /// Backs ProjectModified, which InvokeProjectDirty raises.
        /// </summary>
        private EventHandler<ProjectEventArgs> projectModifedEvent;
        private EventHandler<ProjectEventArgs> projectCleanEvent;
        /// <summary>
        /// Project progress uses plain ProjectEventArgs, so any progress detail must be encoded in
        /// its Data string.
        /// </summary>
        private EventHandler<ProjectEventArgs> projectProgressEvent;

        /// <summary>
        /// Backing delegates for the device events. Most carry DeviceEventArgs, but the progress,
        /// error and function-finished events use derived or separate argument types.
        /// </summary>
        private EventHandler<DeviceEventArgs> deviceParametersChangedEvent;
        private EventHandler<DeviceProgressEventArgs> deviceProgressEvent;
        private EventHandler<DeviceEventArgs> deviceUploadFinishedEvent;
        private EventHandler<DeviceEventArgs> deviceDownloadFinishedEvent;
        private EventHandler<DeviceEventArgs> deviceStateChangedEvent;
        private EventHandler<DeviceEventArgs> devicePrintRequestedEvent;
        private EventHandler<DeviceEventArgs> deviceDataChangedEvent;
        private EventHandler<DeviceEventArgs> deviceAddedEvent;
        private EventHandler<DeviceEventArgs> deviceRemovedEvent;
        /// <summary>
        /// Errors are typed as DeviceProgressEventArgs. An error report can therefore carry
        /// Progress and ProgressMessage alongside the device id.
        /// </summary>
        private EventHandler<DeviceProgressEventArgs> deviceErrorEvent;
        /// <summary>
        /// Uses DeviceFunctionEventArgs, which has its own DeviceId and Success rather than
        /// inheriting DeviceEventArgs.
        /// </summary>
        private EventHandler<DeviceFunctionEventArgs> deviceFunctionFinishedEvent;
        private EventHandler<DeviceEventArgs> deviceFunctionChangedEvent;
        
        #endregion

        #region ProjectRelated

        /// <summary>
        /// Topic "Project.ProjectOpen" in Global scope reaches subscribers to that exact string
        /// anywhere in the WorkItem hierarchy. Renaming the string silently disconnects them.
        /// </summary>
        [EventPublication("Project.ProjectOpen", PublicationScope.Global)]
        public event EventHandler<ProjectEventArgs> ProjectOpen
        {
            // The add accessor is what the event broker uses to attach its handler, so it must
            // keep combining into the backing field.
            add
            {
                this.projectOpenEvent += value;
            }
            remove
            {
                this.projectOpenEvent -= value;
            }
        }

        /// <summary>
        /// Raised only by InvokeProjectClosed.
        /// </summary>
        [EventPublication("Project.ProjectClosed", PublicationScope.Global)]
        public event EventHandler<ProjectEventArgs> ProjectClosed
        {
            add
            {
                this.projectClosedEvent += value;
            }
            remove
            {
                this.projectClosedEvent -= value;
            }
        }

        /// <summary>
        /// Nothing here orders Closing before Closed. The sequence of InvokeProjectClosing and
        /// InvokeProjectClosed calls made by callers decides it.
        /// </summary>
        [EventPublication("Project.ProjectClosing", PublicationScope.Global)]
        public event EventHandler<ProjectEventArgs> ProjectClosing
        {
            add
            {
                this.projectClosingEvent += value;
            }
            remove
            {
                this.projectClosingEvent -= value;

            }
        }

        /// <summary>
        /// Raised only by InvokeProjectCreated, with the ProjectEventArgs passed in.
        /// </summary>
        [EventPublication("Project.ProjectCreated", PublicationScope.Global)]
        public event EventHandler<ProjectEventArgs> ProjectCreated
        {
            add
            {
                this.projectCreatedEvent += value;
            }
            remove
            {
                this.projectCreatedEvent -= value;
            }
        }

        /// <summary>
        /// Raised only by InvokeProjectSaved.
        /// </summary>
        [EventPublication("Project.ProjectSaved", PublicationScope.Global)]
        public event EventHandler<ProjectEventArgs> ProjectSaved
        {
            add
            {
                this.projectSavedEvent += value;
            }
            remove
            {
                this.projectSavedEvent -= value;
            }
        }

        /// <summary>
        /// The topic uses "Modified", but the raising method is InvokeProjectDirty. Search for both
        /// names when tracing this notification.
        /// </summary>
        [EventPublication("Project.ProjectModified", PublicationScope.Global)]
        public event EventHandler<ProjectEventArgs> ProjectModified
        {
            add
            {
                this.projectModifedEvent += value;
            }
            remove
            {
                this.projectModifedEvent -= value;
            }
        }

        /// <summary>
        /// The topic string is "Project.ProjectIsClean", not the event name. Subscribers must use
        /// the topic string.
        /// </summary>
        [EventPublication("Project.ProjectIsClean", PublicationScope.Global)]
        public event EventHandler<ProjectEventArgs> ProjectClean
        {
            add
            {
                this.projectCleanEvent += value;
            }
            remove
            {
                this.projectCleanEvent -= value;
            }
        }

        /// <summary>
        /// Raised by InvokeProjectProgress. Callers decide how often; nothing here throttles
        /// repeated calls.
        /// </summary>
        [EventPublication("Project.ProjectProgress", PublicationScope.Global)]
        public event EventHandler<ProjectEventArgs> ProjectProgress
        {
            add
            {
                this.projectProgressEvent += value;
            }
            remove
            {
                this.projectProgressEvent -= value;
            }
        }


        #endregion ProjectRelated

        #region DevicesRelated

        /// <summary>
        /// Raised by InvokeDeviceParametersChanged, the only Invoke method that also takes a sender
        /// argument.
        /// </summary>
        [EventPublication("Devices.DeviceParametersChanged", PublicationScope.Global)]
        public event EventHandler<DeviceEventArgs> DeviceParametersChanged
        {
            add
            {
                this.deviceParametersChangedEvent += value;
            }
            remove
            {
                this.deviceParametersChangedEvent -= value;
            }
        }

        /// <summary>
        /// Uses the "Devices." prefix like most device topics.
        /// </summary>
        [EventPublication("Devices.DeviceUploadFinished", PublicationScope.Global)]
        public event EventHandler<DeviceEventArgs> DeviceUploadFinished
        {
            add
            {
                this.deviceUploadFinishedEvent += value;
            }
            remove
            {
                this.deviceUploadFinishedEvent -= value;
            }
        }

        /// <summary>
        /// Raised only by InvokeDeviceDownloadFinished.
        /// </summary>
        [EventPublication("Devices.DeviceDownloadFinished", PublicationScope.Global)]
        public event EventHandler<DeviceEventArgs> DeviceDownloadFinished
        {
            add
            {
                this.deviceDownloadFinishedEvent += value;
            }
            remove
            {
                this.deviceDownloadFinishedEvent -= value;
            }
        }

        /// <summary>
        /// This topic has no "Devices." prefix, unlike most device topics, so subscribers must use
        /// "DeviceFunctionFinished" exactly.
        /// </summary>
        [EventPublication("DeviceFunctionFinished", PublicationScope.Global)]
        public event EventHandler<DeviceFunctionEventArgs> DeviceFunctionFinished
        {
            add
            {
                deviceFunctionFinishedEvent += value;
            }
            remove
            {
                deviceFunctionFinishedEvent -= value;
            }
        }

        /// <summary>
        /// The topic is plural, "DeviceFunctionsChanged", although the event and its Invoke method
        /// are singular.
        /// </summary>
        [EventPublication("DeviceFunctionsChanged", PublicationScope.Global)]
        public event EventHandler<DeviceEventArgs> DeviceFunctionChanged
        {
            add
            {
                deviceFunctionChangedEvent += value;
            }
            remove
            {
                deviceFunctionChangedEvent -= value;
            }
        }

        /// <summary>
        /// The topic "DeviceProgress" also lacks the "Devices." prefix.
        /// </summary>
        [EventPublication("DeviceProgress", PublicationScope.Global)]
        public event EventHandler<DeviceProgressEventArgs> DeviceProgress
        {
            add
            {
                this.deviceProgressEvent += value;
            }
            remove
            {
                this.deviceProgressEvent -= value;
            }
        }

        /// <summary>
        /// Subscribers read DtmState from the arguments to learn the new state. The constructors
        /// that omit it supply DTMStateNone.
        /// </summary>
        [EventPublication("Devices.DeviceStateChanged", PublicationScope.Global)]
        public event EventHandler<DeviceEventArgs> DeviceStateChanged
        {
            add
            {
                this.deviceStateChangedEvent += value;
            }

            remove
            {
                this.deviceStateChangedEvent -= value;
            }
        }

        /// <summary>
        /// Raised only by InvokeDevicePrintRequested.
        /// </summary>
        [EventPublication("Devices.DevicePrintRequested", PublicationScope.Global)]
        public event EventHandler<DeviceEventArgs> DevicePrintRequested
        {
            add
            {
                this.devicePrintRequestedEvent += value;
            }
            remove
            {
                this.devicePrintRequestedEvent -= value;
            }
        }

        /// <summary>
        /// Raised only by InvokeDeviceDataChanged.
        /// </summary>
        [EventPublication("Devices.DeviceDataChanged", PublicationScope.Global)]
        public event EventHandler<DeviceEventArgs> DeviceDataChanged
        {
            add
            {
                this.deviceDataChangedEvent += value;
            }
            remove
            {
                this.deviceDataChangedEvent -= value;
            }
        }

        /// <summary>
        /// Raised by InvokeDeviceAdded.
        /// </summary>
        [EventPublication("Devices.DeviceAdded", PublicationScope.Global)]
        public event EventHandler<DeviceEventArgs> DeviceAdded
        {
            add
            {
                this.deviceAddedEvent += value;
            }
            remove
            {
                this.deviceAddedEvent -= value;
            }
        }

        /// <summary>
        /// Raised by InvokeDeviceRemoved.
        /// </summary>
        [EventPublication("Devices.DeviceRemoved", PublicationScope.Global)]
        public event EventHandler<DeviceEventArgs> DeviceRemoved
        {
            add
            {
                this.deviceRemovedEvent += value;
            }
            remove
            {
                this.deviceRemovedEvent -= value;
            }
        }

        /// <summary>
        /// The topic is "Devices.DeviceErrorOccurred", while the event is DeviceError.
        /// </summary>
        [EventPublication("Devices.DeviceErrorOccurred", PublicationScope.Global)]
        public event EventHandler<DeviceProgressEventArgs> DeviceError
        {
            add
            {
                this.deviceErrorEvent += value;
            }
            remove
            {
                this.deviceErrorEvent -= value;
            }
        }

        #endregion DevicesRelated
        #region InvokeEvent

        /// <summary>
        /// Passes projectData through as given, so a null argument reaches handlers as null. With
        /// no handler attached, the call does nothing.
        /// </summary>
        public void InvokeProjectOpen(ProjectEventArgs projectData)
        {
            if (projectOpenEvent != null)
            {
                projectOpenEvent(this, projectData);
            }
        }

        /// <summary>
        /// Same pattern as InvokeProjectOpen for the closed topic.
        /// </summary>
        public void InvokeProjectClosed(ProjectEventArgs projectData)
        {
            if (projectClosedEvent != null)
            {
                projectClosedEvent(this, projectData);
            }
        }

        public void InvokeProjectSaved(ProjectEventArgs projectData)
        {
            if (projectSavedEvent != null)
            {
                projectSavedEvent(this, projectData);
            }
        }

        /// <summary>
        /// Call this before InvokeProjectClosed if subscribers should see closing first.
        /// </summary>
        public void InvokeProjectClosing(ProjectEventArgs projectData)
        {
            if (projectClosingEvent != null)
            {
                projectClosingEvent(this, projectData);
            }
        }

        public void InvokeProjectCreated(ProjectEventArgs projectData)
        {
            if (projectCreatedEvent != null)
            {
                projectCreatedEvent(this, projectData);
            }
        }

        /// <summary>
        /// Raises the ProjectModified event and its "Project.ProjectModified" topic.
        /// </summary>
        public void InvokeProjectDirty(ProjectEventArgs projectData)
        {
            if (projectModifedEvent != null)
            {
                projectModifedEvent(this, projectData);
            }
        }

        /// <summary>
        /// Raises the "Project.ProjectIsClean" topic.
        /// </summary>
        public void InvokeProjectClean(ProjectEventArgs projectData)
        {
            if (projectCleanEvent != null)
            {
                projectCleanEvent(this, projectData);
            }
        }

        public void InvokeProjectProgress(ProjectEventArgs projectData)
        {
            if (projectProgressEvent != null)
            {
                projectProgressEvent(this, projectData);
            }
        }

        /// <summary>
        /// Subscribers receive this ProjectEvents instance as the sender, as with every Invoke
        /// method here.
        /// </summary>
        public void InvokeDeviceParametersChanged(object sender, DeviceEventArgs deviceData)
        {
            if (deviceParametersChangedEvent != null)
            {
                deviceParametersChangedEvent(this, deviceData);
            }
        }

        public void InvokeDeviceUploadFinished(DeviceEventArgs deviceData)
        {
            if (deviceUploadFinishedEvent != null)
            {
                deviceUploadFinishedEvent(this, deviceData);
            }
        }

        public void InvokeDeviceDownloadFinished(DeviceEventArgs deviceData)
        {
            if (deviceDownloadFinishedEvent != null)
            {
                deviceDownloadFinishedEvent(this, deviceData);
            }
        }

        /// <summary>
        /// Handlers read Success and FunctionId from the arguments to learn the outcome.
        /// </summary>
        public void InvokeDeviceFunctionFinished(DeviceFunctionEventArgs deviceData)
        {
            if (deviceFunctionFinishedEvent != null)
            {
                deviceFunctionFinishedEvent(this, deviceData);
            }
        }

        public void InvokeDeviceFunctionChanged(DeviceEventArgs deviceData)
        {
            if (deviceFunctionChangedEvent != null)
            {
                deviceFunctionChangedEvent(this, deviceData);
            }
        }

        /// <summary>
        /// Both Progress and ProgressMessage can be changed by a handler before later handlers see
        /// them, since all share the one instance.
        /// </summary>
        public void InvokeDeviceProgress(DeviceProgressEventArgs deviceData)
        {
            if (deviceProgressEvent != null)
            {
                deviceProgressEvent(this, deviceData);
            }
        }

        public void InvokeDeviceStateChanged(DeviceEventArgs deviceData)
        {
            if (deviceStateChangedEvent != null)
            {
                deviceStateChangedEvent(this, deviceData);
            }
        }

        public void InvokeDevicePrintRequested(DeviceEventArgs deviceData)
        {
            if (devicePrintRequestedEvent != null)
            {
                devicePrintRequestedEvent(this, deviceData);
            }
        }

        public void InvokeDeviceDataChanged(DeviceEventArgs deviceData)
        {
            if (deviceDataChangedEvent != null)
            {
                deviceDataChangedEvent(this, deviceData);
            }
        }

        /// <summary>
        /// Raises "Devices.DeviceAdded".
        /// </summary>
        public void InvokeDeviceAdded(DeviceEventArgs deviceData)
        {
            if (deviceAddedEvent != null)
            {
                deviceAddedEvent(this, deviceData);
            }
        }

        public void InvokeDeviceRemoved(DeviceEventArgs deviceData)
        {
            if (deviceRemovedEvent != null)
            {
                deviceRemovedEvent(this, deviceData);
            }
        }

        /// <summary>
        /// Raises "Devices.DeviceErrorOccurred" with the progress-style arguments.
        /// </summary>
        public void InvokeDeviceError(DeviceProgressEventArgs deviceData)
        {
            if (deviceErrorEvent != null)
            {
                deviceErrorEvent(this, deviceData);
            }
        }

        #endregion InvokeEvent
    }

}
