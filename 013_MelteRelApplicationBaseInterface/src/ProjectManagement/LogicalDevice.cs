using System;
using System.Collections.Generic;
using MelteRel.ApplicationBase.Interface.PropertyManagement;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Xml;


namespace MelteRel.ApplicationBase.Interface.ProjectManagement
{

    ///<summary>
    ///<para>
    /// Base class for creating devices in a project or network system.
    /// Implementations of a custom device, should be a derived class of this class,
    /// rather than <see cref="DeviceBase"/>.
    /// </para>
    /// <para>
    /// An instance of this class represents a <b>logical device</b> in a network or project.
    /// The logical device instance is linked by an ID with a corresponding device DTM.
    /// The device DTM (DLL) implements a driver instance for a certain type of physical device.
    ///</para>
    ///<para>
    /// This class holds proxies for the interfaces a DTM supports.
    /// Use the <see cref="LogicalDevice.RegisterProxy"/> method to register a proxy
    /// and <see cref="LogicalDevice.GetImplementationProxy{T}"/> to retrieve it.
    ///</para>
    ///<para>
    /// Inside the project tree the device object, of the derived type, represents a single node in the tree.
    /// Multpile device objects can share a single device DTM instance.
    /// </para>
    /// </summary>
    public abstract class LogicalDevice : DeviceBase, ILogicalDevice
    {

        /// <summary>
        /// Dictionary holding the registered proxies, keyed by the type
        /// they are registered as.
        /// </summary>
        private readonly Dictionary<Type, object> proxies = new Dictionary<Type, object>();


        /// <summary>
        /// Constructor that creates a new device instance, based upon the FDT DTM
        /// list item.
        /// </summary>
        /// <param name="dtmListItem">
        /// FDT list providing identification for this device instance. 
        /// </param>
        protected LogicalDevice(IDTMListItem dtmListItem) : base(dtmListItem)
        {
            // empty
        }

        #region Menu Command IDs
        /// <summary>
        /// These names are matched against the function names the DTM publishes, ignoring case.
        /// They must equal those names apart from case, or the lookup returns FUNCTION_NOT_FOUND.
        /// </summary>
        private const string CREATE_TOPOLOGY = "Create topology (short)";
        private const string PARAMETER_LIST = "Edit parameters list (short)";
        private const string DEEP_IDENTIFY = "DeepIdentify";
        private const string PRINT_SETTINGS = "PrintSettings";
        /// <summary>
        /// Returned as a string whenever no function name matches, so callers compare the result
        /// against "-1".
        /// </summary>
        private const string FUNCTION_NOT_FOUND = "-1";
        #endregion


        /// <summary>
        /// Searches for the specific DTM menu command (Create topology (short)) name 
        /// and returns its functionId in a string.
        /// </summary>
        /// <returns></returns>
        public string GetTopologyFunctionID()
        {
            return GetDTMFunctionCode(CREATE_TOPOLOGY);
        }

        /// <summary>
        /// Searches for the specific DTM menu command (Parameter list) name 
        /// and returns its functionId in a string.
        /// </summary>
        /// <returns></returns>
        public string GetParameterFunctionID()
        {
            return GetDTMFunctionCode(PARAMETER_LIST);
        }

        /// <summary>
        /// Searches for the print settings function provided by the DTM.
        /// </summary>
        /// <returns>the ID string of the print settings command.</returns>
        public string GetPrintSettingsFunctionID()
        {
            return GetDTMFunctionCode(PRINT_SETTINGS);
        }


        /// <summary>
        /// Searches for the deep identification function provided by the DTM.
        /// </summary>
        /// <returns>the ID string of the DTMs deep identification command.</returns>
        public string GetDeepIdentificationID()
        {
            return GetDTMFunctionCode(DEEP_IDENTIFY);
        }

        #region ILogicalDevice Members

        /// <summary>
        /// The device DTM core item. 
        /// This object will still accessible even if the device is offline,
        /// unlike the <see cref="M:DTMProxyBase.DTMCoreItem"/> which is null when the device is offline.
        /// </summary>
        public IDTMListItem DTMCoreItem
        {
            get
            {
                // Returns the same object as DTMListItem; it exists only to satisfy
                // ILogicalDevice.
                return DTMListItem;
            }
        }

        /// <summary>
        /// This properties checks whether the project object contains either a standard, or 
        /// Zallanex-specific device.
        /// </summary>
        /// <remarks>This method must return true <b>only</b> for Zallanex DTMs.</remarks>
        /// <returns> Returns true if the device contains a Zallanex standard
        /// (vendor specific) DTM. Returns false for all other DTMs.</returns>
        public virtual bool IsZallanexDevice()
        {
            return false;
        }

        #endregion


        #region IContext Members

        /// <summary>
        /// Returns the unique id for this object, which is the same as the
        /// DTM network id.
        /// </summary>
        public string ContextId
        {
            get { return DTMListItem.DTMID; }
        }

        /// <summary>
        /// Always null: a logical device has no child contexts, and callers must handle null rather
        /// than an empty dictionary.
        /// </summary>
        public Dictionary<string, IContext> ChildContexts
        {
            get
            {
                return null;
            }
        }

        #endregion


        #region IProxyContext Members

        /// <summary>
        /// Method used to retrieve a registered proxy by its type. 
        /// </summary>
        /// <typeparam name="T">The type of the interface implemented by the proxy</typeparam>
        /// <returns>a generic object representing the proxy implementation; the return type always 
        /// needs to be cast to the specific interface with the interface operation in order to be 
        /// able to use it.</returns>
        public object GetImplementationProxy<T>()
        {
            // Lookup is by exact type, not assignability. If nothing was registered under
            // typeof(T), this throws KeyNotFoundException.
            return proxies[typeof(T)];
        }

        /// <summary>
        /// This method should be called for every proxy required in support of specific device 
        /// behavior. 
        /// 
        /// E.g.:
        /// <code> 
        /// MyDeviceProxy proxy = new MyDeviceProxy( myDTM );
        /// RegisterProxy(typeof(MyDeviceProxy), proxy); 
        /// </code>
        /// </summary>
        /// <param name="registerAs">the concrete type of the object which is returned</param>
        /// <param name="obj">the proxy object to be returned at request of its registered type</param>
        public void RegisterProxy(Type registerAs, object obj)
        {
            // Dictionary.Add throws ArgumentException if a type is registered twice, so each type
            // can be registered only once per device.
            proxies.Add(registerAs, obj);
        }

        #endregion

        public virtual IPropertyProvider GetPropertyProvider()
        {
            // Needs a proxy registered under exactly IPropertyProvider, or the lookup throws. If
            // the registered object does not implement it, "as" yields null.
            return GetImplementationProxy<IPropertyProvider>() as IPropertyProvider;
        }

        #region comm/channel and modem support
        /// <summary>
        /// The field bus address of the device.
        /// </summary>
        private string _fieldBusAddress = string.Empty;
        /// <summary>
        /// Returns and sets the Field Bus address of the device
        /// </summary>
        public string FieldBusAddress
        {
            get { return _fieldBusAddress; }
            set { _fieldBusAddress = value; }
        }

        #endregion



        /// <summary>
        /// Private helper to iterate through all DTMFunctions and find a specific function by its name,
        /// compared case-insensitively.
        /// </summary>
        /// <param name="functionName">The name of the function</param>
        /// <returns>the function's assiciated ID, or -1 upon error i.e. the function wasn't found.
        /// </returns>
        private string GetDTMFunctionCode(string functionName)
        {
            // Opens the DTM for every lookup. The first function whose name matches wins, and an
            // empty function list gives FUNCTION_NOT_FOUND.
            using (IDTMProxy dtmProxy = DTMListItem.OpenDTM())
            {
                // check for value within the function list
                DTMFunctionXml dtmMenuListItem = dtmProxy.DTMFunctions;
                int dtmListItemCount = dtmMenuListItem.Functions.Length;

                for (int i = 0; i < dtmListItemCount; i++)
                {
                    DTMFunction menuCommand = dtmMenuListItem.Functions[i];

                    if ( 0 == string.Compare(menuCommand.Name, functionName, StringComparison.OrdinalIgnoreCase))
                    {
                        return menuCommand.FunctionID.ToString();
                    }
                }
            }

            return FUNCTION_NOT_FOUND;
        }
    }
}
