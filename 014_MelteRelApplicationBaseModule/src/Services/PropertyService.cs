namespace MelteRel.ApplicationBase.Module.Services
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Xml;

    using Microsoft.Practices.CompositeUI;

    using MelteRel.ApplicationBase.Interface.PropertyManagement;
    using MelteRel.ApplicationBase.Interface.Services;

    using ZallanexElectric.Cet.FrameDtm;

    /// <summary>
    /// Summary description for PropertyService.
    /// </summary>
    [Service(typeof(IPropertyService), AddOnDemand = true)]
    public sealed class PropertyService : IPropertyService, ICetFrame, ICetPropertyServer, ICetEventable, ICetFrameActiveXPresenter
    {
        /// <summary>
        /// Returned from GetProperty when the FDT context has no value for the property, so callers
        /// can tell "unsupported" apart from an empty string.
        /// </summary>
        private const int ResultUuidUnknown = 4;

        /// <summary>
        /// Returned both when the subscription key is already present and when the publisher
        /// context could not subscribe, so the caller cannot tell the two cases apart.
        /// </summary>
        private const int ResultUuidExists = 8;

        /// <summary>
        /// Keyed by "subscriber#publisher#property" (see GetKey), so each triple can be registered
        /// only once.
        /// </summary>
        private readonly Dictionary<string, PropertySubsciptionInfo> subscriptions = new Dictionary<string, PropertySubsciptionInfo>();

        private IContextService contextService;

        private ICetDtmActiveX activeX;

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyService"/> class.
        /// </summary>
        public PropertyService()
        {
        }

        /// <summary>
        /// Context service, which is injected into the property service. This allows the
        /// Property service to retrieve the context information for domains.
        /// </summary>
        [ServiceDependency]
        public IContextService ContextService
        {
            set
            {
                this.contextService = value;
            }
        }

        #region IPropertyService members

        /// <summary>
        /// Gets a value indicating whether is dirty.
        /// </summary>
        /// <value><c>true</c> if is dirty; otherwise, <c>false</c>.</value>
        public bool IsDirty
        {
            get
            {
                // The Dirty property is only read once a DTM ActiveX has been handed over through
                // GetActiveXPresenter; before that this always reports false.
                if (this.activeX != null)
                {
                    string returnedProperty = string.Empty;
                    if (contextService.GetNonFdtContext() != null)
                    {
                        returnedProperty = contextService.GetNonFdtContext().GetPropertyProvider().GetProperty("Dirty");
                        if (!string.IsNullOrEmpty(returnedProperty))
                        {
                            XmlDocument doc = new XmlDocument();
                            // The property value is expected to be XML such as <Dirty
                            // value="true"/>. A missing node or attribute counts as "false", but a
                            // value other than true or false makes bool.Parse throw.
                            doc.LoadXml(returnedProperty);
                            XmlNode node = doc.SelectSingleNode("Dirty");
                            return bool.Parse(node != null && node.Attributes["value"] != null ? node.Attributes["value"].Value : "false");
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// SubscribeChandeEvent - Subscribes and register for a change event for properties.
        /// </summary>
        /// <param name="subscriberDomain">The subscriber Property Domain.</param>
        /// <param name="publisherDomain">The publisher Property Domain.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>CET Result</returns>
        public int RegisterCallback(string subscriberDomain, string publisherDomain, string propertyName)
        {
            return RegisterCallback(subscriberDomain, publisherDomain, propertyName, null);
        }

        /// <summary>
        /// Registers the callback for Frame.
        /// </summary>
        /// <param name="subscriberDomain">The subscriber domain.</param>
        /// <param name="publisherDomain">The publisher domain.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="target">The target Eventable.</param>
        /// <returns>CET Result</returns>
        private int RegisterCallback(string subscriberDomain, string publisherDomain, string propertyName, ICetEventable target)
        {
            var info = new PropertySubsciptionInfo(subscriberDomain, publisherDomain, propertyName, target);
            var key = GetKey(subscriberDomain, publisherDomain, propertyName);
            // A duplicate triple leaves the existing entry and its target unchanged and skips the
            // subscribe call to the publisher.
            if (this.subscriptions.ContainsKey(key))
            {
                return ResultUuidExists;
            }

            // The entry is stored before the publisher is asked to subscribe, and is removed again
            // when that subscription fails and the method returns ResultUuidExists.
            this.subscriptions.Add(key, info);

            // Hack for performing pre-step change PropDomainNote.
            if (target != null && propertyName.Equals("ButtonPressed"))
            {
                return (int)CET_RESULT.S_OK;
            }

            var context = this.contextService.GetContext(publisherDomain);
            if (context != null && context.GetPropertyProvider().Subscribe(propertyName))
            {
                return (int)CET_RESULT.S_OK;
            }

            this.subscriptions.Remove(key);
            return ResultUuidExists;
        }

        /// <summary>
        /// UnregisterPropertyChange - Unregisters for propertychnage event.
        /// </summary>
        /// <param name="subscriberDomain">The subscriber domain.</param>
        /// <param name="publisherDomain">The publisher domain.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>CET Result</returns>
        public int UnRegisterCallback(string subscriberDomain, string publisherDomain, string propertyName)
        {
            var key = GetKey(subscriberDomain, publisherDomain, propertyName);
            if (this.subscriptions.ContainsKey(key))
            {
                this.subscriptions.Remove(key);
            }

            return (int)CET_RESULT.S_OK;
        }

        /// <summary>
        /// UnregisterPropertyChange - Unregisters for propertychnage event.
        /// </summary>
        /// <param name="subscriberDomain">The subscriber domain.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>CET Result</returns>
        public int UnRegisterCallback(string subscriberDomain, string propertyName)
        {
            // This overload assumes the publisher is always the "FDT" domain, matching Subscribe
            // and RegisterCallback from the ICetPropertyServer side.
            return UnRegisterCallback(subscriberDomain, "FDT", propertyName);
        }

        /// <summary>
        /// Performs the PerformSyncQueryProperty when the DTM or the Frame wishes to
        /// GetProperty value.
        /// </summary>
        /// <param name="domainId">The domain ID.</param>
        /// <param name="property">The property.</param>
        /// <returns>Returns the property value</returns>
        public string GetProperty(string domainId, string property)
        {
            var context = this.contextService.GetContext(domainId);
            if (context != null)
            {
                return context.GetPropertyProvider().GetProperty(property);
            }

            return string.Empty;
        }

        /// <summary>
        /// Report Property Change, NotifyChange.
        /// </summary>
        /// <param name="publisherDomain">The publisher domain.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="value">The value.</param>
        public void NotifyChange(string publisherDomain, string propertyName, string value)
        {
            // Every matching subscription gets the change twice over if it has both a subscriber
            // context and a target: once through the context's property provider and once through
            // the target's Event call.
            foreach (var subscriptioninfo in this.subscriptions.Values)
            {
                if (subscriptioninfo.PropertyID == propertyName && subscriptioninfo.Publisher == publisherDomain)
                {
                    IContext context = null;
                    context = this.contextService.GetContext(subscriptioninfo.Subscriber);
                    if (context != null)
                    {
                        context.GetPropertyProvider().NotifyChange(publisherDomain, propertyName, value);
                    }

                    if (subscriptioninfo.Target != null)
                    {
                        subscriptioninfo.Target.Event("FDT", propertyName, value);
                    }
                }
            }
        }
        #endregion

        #region ICetFrameActiveXPresenter Members

        /// <summary>
        /// Gets the ActiveX presenter and keeps the given ActiveX.
        /// </summary>
        /// <param name="DtmID">The DTM ID.</param>
        /// <param name="DtmFuncID">The DTM func ID.</param>
        /// <param name="ActiveX">The active X.</param>
        /// <param name="ActiveXID">The active X ID.</param>
        /// <param name="callback">The presenter.</param>
        /// <returns>Returns Cet Result</returns>
        public int GetActiveXPresenter(string DtmID, string DtmFuncID, ICetDtmActiveX ActiveX, out string ActiveXID, out ICetFrameActiveXPresenter callback)
        {
            callback = null;
            ActiveXID = string.Empty;
            // The service hands itself back as the presenter and keeps only the most recent
            // ActiveX; ActiveXID is always empty.
            callback = this;
            this.activeX = ActiveX;
            return (int)CET_RESULT.S_OK;
        }
        #endregion

        #region ICetPropertyServer Members

        /// <summary>
        /// Always reads from the "FDT" context. If that context is missing, the method returns S_OK
        /// with a null value.
        /// </summary>
        public int GetProperty(string propID, out string value)
        {
            var context = this.contextService.GetContext("FDT");
            value = null;
            if (context != null)
            {
                var returnvalue = context.GetPropertyProvider().GetProperty(propID);
                if (returnvalue == null)
                {
                    // Hack Since UN-Supported Property value cannot return null.
                    value = null;
                    return ResultUuidUnknown;
                }

                value = returnvalue;
            }

            return (int)CET_RESULT.S_OK;
        }

        public int Subscribe(string targetID, string propID, ICetEventable target)
        {
            var result = RegisterCallback(targetID, "FDT", propID, target);

            // "ShowArea" subscribers get an initial value right away. It is built by filling the
            // placeholders {0}, {1} and {2} in ShowArea.xml with "false", "true" and "true". This
            // happens whatever the registration returned.
            if ("ShowArea".Equals(propID))
            {
                var xml = string.Format(File.ReadAllText(Path.Combine(Application.StartupPath, "./data/Xml/ShowArea.xml")), "false", "true", "true");
                target.Event("FDT", "ShowArea", xml);
            }

            return result;
        }

        public int Unsubscribe(string targetID, string propID)
        {
            this.UnRegisterCallback(targetID, propID);
            return (int)CET_RESULT.S_OK;
        }
        #endregion

        #region ICetEventable Members

        public int Event(string sourceID, string eventID, string value)
        {
            this.NotifyChange(sourceID, eventID, value);
            return (int)CET_RESULT.S_OK;
        }
        #endregion

        /// <summary>
        /// Helper method for building up the Key.
        /// </summary>
        /// <param name="subscriber">The subscriber.</param>
        /// <param name="publisher">The publisher.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>Construct the Key for adding to the subscriptions hashtable</returns>
        private static string GetKey(string subscriber, string publisher, string propertyName)
        {
            // Example: subscriber "A", publisher "FDT", property "Dirty" gives "A#FDT#Dirty".
            // Names that contain '#' can produce the same key for different triples.
            return subscriber + "#" + publisher + "#" + propertyName;
        }
    }
}
