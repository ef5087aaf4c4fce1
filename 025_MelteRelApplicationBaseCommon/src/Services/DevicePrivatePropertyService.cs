/*
 * Keeps a small table of device properties (a synchronization state and an address), keeps
 * property-service callbacks for those keys registered on device contexts, and republishes changes
 * as global events. When a context other than "FDT" is added, each key in the table is registered
 * through PropertyService.RegisterCallback with "FDT" as the first argument and the new context
 * id, and removing that context unregisters the same keys. InformationChanged stores reported
 * values for known keys and fires a matching topic. GetProperty reads the current table.
 */
namespace MelteRel.ApplicationBase.Common.Services
{
    using System;
    using System.Collections.Generic;

    using Microsoft.Practices.CompositeUI;
    using Microsoft.Practices.CompositeUI.EventBroker;
    using MelteRel.ApplicationBase.Interface;
    using MelteRel.ApplicationBase.Interface.PropertyManagement;
    using MelteRel.ApplicationBase.Interface.Services;

    [Service(typeof(IDevicePrivatePropertyService))]
    public class DevicePrivatePropertyService : ServiceInjectionBase, IDevicePrivatePropertyService
    {
        /// <summary>
        /// The keys are set once in the constructor, and InformationChanged only updates existing
        /// keys, so the key set stays fixed and drives both callback loops.
        /// </summary>
        private Dictionary<string, string> deviceProperty = new Dictionary<string, string>();

        public DevicePrivatePropertyService()
        {
            // A device starts out as not synchronized with an empty address until an
            // InformationChanged event reports otherwise.
            this.deviceProperty.Add(DevicePropertyConstants.IsSynchronized, DevicePropertyConstants.IsSynchronized_No);
            this.deviceProperty.Add(DevicePropertyConstants.AddressUsedByDTM, string.Empty);
        }

        [ServiceDependency(Required = true, Type = typeof(IContextService))]
        public IContextService ContextService
        {
            get;
            set;
        }

        [ServiceDependency(Required = true, Type = typeof(IPropertyService))]
        public IPropertyService PropertyService
        {
            get;
            set;
        }

        [EventSubscriptionAttribute("DeviceContextAdded")]
        public void ContextAdded(object sender, ContextEventArgs e)
        {
            // Contexts with id "FDT" are skipped, so callbacks are only registered for other
            // contexts.
            if (e.Context.ContextId == "FDT")
            {
                return;
            }

            this.RegisterCallbacks(e.Context.ContextId);
        }

        [EventSubscriptionAttribute("DeviceContextRemoving")]
        public void ContextRemoving(object sender, ContextEventArgs e)
        {
            // Unlike ContextAdded, this checks for a null context, and a null context returns
            // before e.Context.ContextId is read below.
            if (e.Context == null || e.Context.ContextId == "FDT")
            {
                return;
            }

            this.UnRegisterCallbacks(e.Context.ContextId);
        }

        private void RegisterCallbacks(string contextId)
        {
            // There is one registration per table key, so with the two keys each added context
            // gets two callbacks.
            foreach (var item in this.deviceProperty)
            {
                this.PropertyService.RegisterCallback("FDT", contextId, item.Key);
            }
        }

        private void UnRegisterCallbacks(string contextId)
        {
            // This mirrors RegisterCallbacks with the same source, context and keys, so the two
            // loops must stay in step for every registration to be undone.
            foreach (var item in this.deviceProperty)
            {
                this.PropertyService.UnRegisterCallback("FDT", contextId, item.Key);
            }
        }

        [EventSubscriptionAttribute("InformationChanged", ThreadOption.Background)]
        public void InformationChanged(object sender, MelteRel.Infrastructure.Interface.EventArgs<KeyValuePair<string, string>> args)
        {
            if (args != null)
            {
                // Keys not already in the table are ignored, so events for other properties
                // neither grow the table nor fire topics.
                if (this.deviceProperty.ContainsKey(args.Data.Key))
                {
                    // The value is stored before the event fires, so a subscriber that calls
                    // GetProperty while handling it sees the new value.
                    this.deviceProperty[args.Data.Key] = args.Data.Value;
                    switch (args.Data.Key)
                    {
                        case DevicePropertyConstants.IsSynchronized:
                            {
                                // The sync event carries only the new value, while the address
                                // event below carries both key and value.
                                this.WorkItem.EventTopics["DeviceSynchronizedChanged"].Fire(this, new DeviceSyncEventArgs(this.deviceProperty[args.Data.Key]), this.WorkItem, PublicationScope.Global);
                                break;
                            }
                        case DevicePropertyConstants.AddressUsedByDTM:
                            {
                                this.WorkItem.EventTopics["AddressUsedByDTMChanged"].Fire(this, new DevicePropertyEventArgs(args.Data.Key, this.deviceProperty[args.Data.Key]), this.WorkItem, PublicationScope.Global);
                                break;
                            }

                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// An unknown name returns string.Empty rather than null, so callers cannot tell an unknown
        /// property from an empty address.
        /// </summary>
        public string GetProperty(string propertyName)
        {
            string result = string.Empty;

            if (this.deviceProperty.ContainsKey(propertyName))
            {
                result = this.deviceProperty[propertyName];
            }

            return result;
        }
    }

    public class DevicePropertyConstants
    {
        public const string IsSynchronized = "isSynchronized";
        public const string IsSynchronized_Yes = "YES";
        public const string IsSynchronized_No = "NO";
        public const string AddressUsedByDTM = "AddressUsedByDTM";
    }
}
