namespace MelteRel.ApplicationBase.Module.ProjectManagement
{
    using MelteRel.ApplicationBase.Interface.PropertyManagement;
    using MelteRel.ApplicationBase.Interface.Services;

    using ZallanexElectric.Cet.FrameDtm;

    using Microsoft.Practices.CompositeUI;
    using System.Collections.Generic;
    using Microsoft.Practices.CompositeUI.Utility;

    /// <summary>
    /// Summary description for DevicePropertyProviderProxy.
    /// </summary>
	public class DevicePropertyProviderProxy: IPropertyProvider
	{
        private ICetFrame frameCallBackHandle;

        private IPropertyService propertyService;

        private OEMFDTContainer.Runtime.IDTMListItem dtmHandle;

        private const string PROPERTY_LIST = "PropertyList";

        /// <summary>
        /// Property Service Receives the injection of the Property object.
        /// </summary>
        [ServiceDependency]
        public IPropertyService PropertyService
        {
            set
            {
                propertyService = value;
                // The callback handle is this same property service cast to ICetFrame. It is null
                // if the injected service does not implement that interface, and it must be set
                // before DTM is assigned.
                frameCallBackHandle = propertyService as ICetFrame;
            }
        }

        /// <summary>
        /// Gets/Sets the DTM list item and registers the frame callback with it.
        /// </summary>
        public OEMFDTContainer.Runtime.IDTMListItem DTM
        {
            get
            {
                return dtmHandle;
            }
            set
            {
                this.dtmHandle = value;
                if (this.dtmHandle != null)
                {
                    // The frame callback is registered each time DTM is set. A non-zero result
                    // from SetFrameCallback is ignored.
                    using (OEMFDTContainer.Runtime.IDTMProxy dtmProxy = dtmHandle.OpenDTM())
                    {
                        ICetDtmCore dtmCore = dtmProxy.FDTDTM as ICetDtmCore;

                        if (dtmCore != null)
                        {
                            int result = dtmCore.SetFrameCallback(dtmProxy.DTMID, frameCallBackHandle);
                            if (result == 0)
                            {
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DevicePropertyProviderProxy"/> class.
        /// </summary>
        public DevicePropertyProviderProxy()
        {

        }
        /// <summary>
        /// Initializes a new instance of the <see cref="DevicePropertyProviderProxy"/> class.
        /// </summary>
        /// <param name="dtmListItem">The DTM list item.</param>
        public DevicePropertyProviderProxy(OEMFDTContainer.Runtime.IDTMListItem dtmListItem) 
		{
            // This constructor stores the handle without registering the frame callback; only the
            // DTM setter does that.
            dtmHandle = dtmListItem;
		}

        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <param name="propertyID">The property ID.</param>
        /// <returns></returns>
		public string GetProperty(string propertyID)
		{
            string retVal = string.Empty;

            // Each call opens the DTM and disposes the proxy afterwards. If the DTM does not
            // expose ICetDtmCore, an empty string is returned. dtmHandle must be set or this
            // throws.
            using (OEMFDTContainer.Runtime.IDTMProxy dtmProxy = dtmHandle.OpenDTM())
            {
                ICetDtmCore dtmCore = dtmProxy.FDTDTM as ICetDtmCore;

                if (dtmCore != null)
                {
                    int result = dtmCore.GetProperty(propertyID, out retVal);
                }
            }

		    return retVal;
		}

        /// <summary>
        /// Adds the property.
        /// </summary>
        /// <remarks>
        /// This method is not used in case of DevicePropertyProviderProxy.
        /// </remarks>
        /// <param name="propertyID">The property ID.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
		public bool AddProperty(string propertyID, string value)
		{
            throw new System.NotImplementedException();
		}

        /// <summary>
        /// Removes the property.
        /// </summary>
        /// <remarks>
        /// This method is not used in case of DevicePropertyProviderProxy.
        /// </remarks>
        /// <param name="propertyID">The property ID.</param>
        /// <returns></returns>
		public bool RemoveProperty(string propertyID)
		{
            throw new System.NotImplementedException();            
		}

        /// <summary>
        /// Sets the property.
        /// </summary>
        /// <remarks>
        /// This method is not used in case of DevicePropertyProviderProxy.
        /// </remarks>
        /// <param name="propertyID">The property ID.</param>
        /// <param name="value">The value.</param>
		public void SetProperty(string propertyID, string value)
		{
            throw new System.NotImplementedException();

		}

        /// <summary>
        /// Subscribes to the specified property ID.
        /// </summary>
        /// <param name="propertyID">The property ID.</param>
        /// <returns></returns>
		public bool Subscribe(string propertyID)
		{            
            using (OEMFDTContainer.Runtime.IDTMProxy dtmProxy = dtmHandle.OpenDTM())
            {
                ICetDtmCore dtmCore = dtmProxy.FDTDTM as ICetDtmCore;

                if (dtmCore != null)
                {
                    // The frame handle must also implement ICetEventable, otherwise the cast
                    // throws. The result is ignored and true is always returned.
                    dtmCore.Subscribe("FDT", propertyID, (ICetEventable)frameCallBackHandle);
                }
            }
		    
            return true;
		}

        /// <summary>
        /// Unsubscribes the specified property ID.
        /// </summary>
        /// <param name="propertyID">The property ID.</param>
        /// <returns></returns>
		public bool UnSubscribe(string propertyID)
		{
            using (OEMFDTContainer.Runtime.IDTMProxy dtmProxy = dtmHandle.OpenDTM())
            {
                ICetDtmCore dtmCore = dtmProxy.FDTDTM as ICetDtmCore;

                if (dtmCore != null)
                {
                    dtmCore.Unsubscribe("FDT",propertyID);
                }
            }
		    
            return true;
		}

        /// <summary>
        /// Notifies the change.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="propertyID">The property ID.</param>
        /// <param name="value">The value.</param>
		public void NotifyChange(string source, string propertyID, string value)
		{
            using (OEMFDTContainer.Runtime.IDTMProxy dtmProxy = dtmHandle.OpenDTM())
            {
                ICetDtmCore dtmCore = dtmProxy.FDTDTM as ICetDtmCore;

                if (dtmCore != null)
                {
                    dtmCore.Event(source, propertyID, value);
                }
            }

		}
        /// <summary>
        /// Properties this instance.
        /// </summary>
        /// <remarks>
        /// This method is not used in case of DevicePropertyProviderProxy.
        /// </remarks>
        /// <returns></returns>
        public List<IProperty> Properties()
        {
            return null;
        }
	}
}
