using System;
using MelteRel.ApplicationBase.Interface.PropertyManagement;
using MelteRel.ApplicationBase.Interface.Properties;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Exceptions;
using OEMFDTContainer.Runtime.Xml;

namespace MelteRel.ApplicationBase.Interface.ProjectManagement
{
    /// <summary>
    /// Base class for creating devices.
    /// Implementations of a custom physical device, must be a derived class from <see cref="LogicalDevice"/>
    /// rather than from this class.
    /// </summary>
    public abstract class DeviceBase : IDeviceBase
    {
        #region Fields

        /// <summary>
        /// Stays null until the project manager assigns comments; it is not read from the DTM list
        /// item.
        /// </summary>
        string comments = null;

        readonly IDTMListItem dtmListItem;

        #endregion

        #region Initialization

        /// <summary>
        /// Creates a device bound to the given DTM list item.
        /// </summary>
        protected DeviceBase(IDTMListItem dtmListItem)
        {
            // Id, Name, VendorName, DeviceTypeInformation and IsOnline all read through the list
            // item, so a device cannot be built without one.
            if (null == dtmListItem)
            {
                throw new ArgumentNullException("dtmListItem", Resources.Exception_DeviceItemisNull);
            }

            this.dtmListItem = dtmListItem;
        }

        #endregion

        #region IDeviceBase Members

        /// <summary>
        /// The device DTM core item. 
        /// This object will still accessible even if the device is offline,
        /// unlike the <see cref="M:DTMProxyBase.DTMCoreItem"/> which is null when the device is offline.
        /// </summary>
        public IDTMListItem DTMListItem
        {
            get
            {
                return dtmListItem;
            }
        }

        /// <summary>
        /// Returns the unique ID of this device.
        /// </summary>
        public string Id
        {
            get
            {
                return dtmListItem.DTMID;
            }
        }

        /// <summary>
        /// Returns the name of the device.
        /// </summary>
        public string Name
        {
            get
            {
                return dtmListItem.DTMDeviceTypeInfo.Name;
            }
        }

        /// <summary>
        /// Returns the name of the vendor.
        /// </summary>
        public string VendorName
        {
            get
            {
                return dtmListItem.DTMDeviceTypeInfo.Vendor;
            }
        }

        /// <summary>
        /// This property is used by the project manager to save the
        /// comments the user associated with this device.
        /// </summary>
        public string Comments
        {
            get
            {
                return comments;
            }
            set
            {
                comments = value;
            }
        }

        /// <summary>
        /// This property gives a reference to the information among
        /// the DTM's device type information.
        /// </summary>
        public DTMDeviceTypeInfo DeviceTypeInformation
        {
            get
            {
                return dtmListItem.DTMDeviceTypeInfo;
            }
        }

        /// <summary>
        /// Getter returns indication whether a device is online.
        /// </summary>
        public virtual bool IsOnline
        {
            get
            {
                // All four online sub-states count as online. Any other state, including values
                // added to the enum later, reads as offline.
                switch (dtmListItem.DTMState)
                {
                    case DTMStateEnum.DTMStateOnline:
                    case DTMStateEnum.DTMStateOnlineAlarm:
                    case DTMStateEnum.DTMStateOnlineDisabled:
                    case DTMStateEnum.DTMStateOnlineError:
                        return true;
                    default:
                        return false;    
                }
            }
        }

        /// <summary>
        /// Getter returns indication whether the device supports online functions.
        /// </summary>
        public bool SupportsOnlineFunctions
        {
            get
            {
                // Every read opens the DTM and disposes the proxy again, so this property costs a
                // full open and close each time.
                using (IDTMProxy dtmProxy = dtmListItem.OpenDTM())
                {
                    return dtmProxy.SupportsOnlineFunctions;
                }
            }
        }

        /// <summary>
        /// Execute a GUI function on a device.
        /// Allows the library to call a GUI function on the device.
        /// The GUI, depending on its implementation, may update device data as necessary to make the GUI current.
        /// <br/>
        /// If you want to perform a function, not associated with the GUI click, 
        /// call <see cref="M:ExecuteFunction"/>.
        /// <br/>
        /// a modal dialog will be shown by the DTM. 
        /// </summary>
        /// <param name="applicationID">Function applicationID as defined by FDT.</param>
        /// <returns></returns>
        public virtual bool ExecuteGUIFunction(DTMApplicationID applicationID)
        {
            bool result;
            // Passing true makes OpenGUI block until the dialog is closed. This keeps the proxy
            // from being disposed while the GUI is still showing.
            using (IDTMProxy dtmProxy = dtmListItem.OpenDTM())
            {
                result = dtmProxy.OpenGUI(applicationID, true); // wait for the dlg to be closed.
            }
            return result;
        }

        /// <summary>
        /// Executes a function associated with a DTM.
        /// This methods calls the DTM's ExecuteFunction
        /// ( modal = false )
        /// </summary>
        /// <param name="functionID">The function's unique ID</param>
        /// <returns>Returns true if the function is executed and false upon error.</returns>
        public virtual bool ExecuteFunction(string functionID)
        {
            return ExecuteFunction(functionID, false);
        }

        /// <summary>
        /// Executes a function associated with a DTM, but which isn't assigned to any type of operation.
        /// In generally this means executing a Windows.Form dialog.
        /// </summary>
        /// <param name="functionID">The function's unique ID</param>
        /// <param name="modal">If true the dialog will be shown as a modal</param>
        /// <returns>Returns true if the function is executed and false upon error.</returns>
        public virtual bool ExecuteFunction(string functionID, bool modal)
        {
            // Only RuntimeFrameException is turned into false. Any other exception from the DTM
            // propagates to the caller.
            using (IDTMProxy dtmProxy = dtmListItem.OpenDTM())
            {
                try
                {
                    dtmProxy.ExecuteFunction(functionID, modal);
                    return true;
                }
                catch (RuntimeFrameException)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Write data value to the device
        /// </summary>
        /// <param name="dataItemId">The id attribute of the dtm element to modify</param>
        /// <param name="data">The new data value in string format.</param>
        /// <param name="dataType">The data type with which to write the data value to the device.</param>
        /// <param name="dataHolderType">The XML element in which the data should be written (i.e.: StringData)</param>
        /// <returns>Always true.</returns>
        public bool WriteData(string dataItemId, string data, Data.FdtDataType dataType,string dataHolderType)
        {
            using (IDTMProxy dtmProxy = dtmListItem.OpenDTM())
            {
                // Local time on a 24-hour clock with no zone, e.g. 2:05:09 pm on 3 March 2021
                // gives "2021-03-03T14:05:09".
                string timeStamp = DateTime.Now.ToString(@"yyyy-MM-ddTHH:mm:ss");

                System.Text.StringBuilder xmlTemplate = new System.Text.StringBuilder();
                // Placeholders: {0} is the default namespace, {1} the fdt namespace, {2} the item
                // id, {3} the timestamp and {4} the value. dataType and dataHolderType are
                // concatenated before String.Format runs, so a brace in either would be read as a
                // format item.
                xmlTemplate.Append(@"<?xml version=""1.0""?>");
                xmlTemplate.Append(@"<FDT xmlns='{0}' xmlns:fdt='{1}'>");
                xmlTemplate.Append(@"<DtmItemList><DtmItem fdt:id='{2}'><TimeStamp fdt:time='{3}'/>");
                xmlTemplate.Append(@"<Quality  qualityBits='good'/>");
                xmlTemplate.Append(@"<fdt:Variant xmlns:fdt='{1}' dataType='" + dataType.ToString() + "'>");
                // The value is written to a "string" attribute for StringData, bare or fdt:, and to
                // a "number" attribute for any other element name dataHolderType supplies.
                string valueAttribute = dataHolderType == Data.FdtDataTypeHolders.StringData || dataHolderType == "StringData" ? "string" : "number";
                xmlTemplate.Append(@"<" + dataHolderType + " " + valueAttribute + "='{4}'/></fdt:Variant></DtmItem></DtmItemList></FDT>");
                
                DTMItemListXml dtmInstanceData = new DTMItemListXml(String.Format(xmlTemplate.ToString(),
                    "x-schema:DTMItemListSchema.xml",
                    "x-schema:FDTDataTypesSchema.xml",
                    dataItemId,
                    timeStamp,
                    System.Security.SecurityElement.Escape(data)));

                dtmProxy.WriteDTMInstanceData(dtmInstanceData);
            }
            // Reaching this line only means WriteDTMInstanceData did not throw. Failures surface
            // as exceptions, never as false.
            return true;
        }

        /// <summary>
        /// Reads the string value of a data item by id.
        /// </summary>
        /// <param name="dataItemId">The id of the data item</param>
        /// <returns>Returns the string value of the data item, or null if it has an error or was not found.</returns>
        /// <exception cref="M:OEMFDTContainer.Runtime.IDTMProxyBase.ReadDTMInstanceData"/>
        public string ReadData(string dataItemId)
        {
            using (IDTMProxy dtmProxy = dtmListItem.OpenDTM())
            {
                System.Text.StringBuilder xmlTemplate = new System.Text.StringBuilder();
                xmlTemplate.Append(@"<?xml version=""1.0""?>");
                xmlTemplate.Append(@"<FDT xmlns='{0}' xmlns:fdt='{1}'>");
                xmlTemplate.Append(@"<DtmItemSelectionList><DtmItemSelection fdt:id='{2}'/></DtmItemSelectionList></FDT>");

                // These two namespace URIs must match the ones registered on nsManager below, or
                // the XPath queries find nothing.
                DTMItemSelectionListXml readDtmItemList = new DTMItemSelectionListXml(String.Format(
                    xmlTemplate.ToString(),
                    "x-schema:DTMItemListSchema.xml",
                    "x-schema:FDTDataTypesSchema.xml",
                    dataItemId));

                //contains the resulting xml data
                DTMItemListXml instanceData = dtmProxy.ReadDTMInstanceData(readDtmItemList);
                System.Xml.XmlDocument doc = instanceData == null ? null : instanceData.FDTXmlDOMDocument;
                if (doc == null)
                {
                    return null;
                }

                // XPath 1.0 cannot address the default namespace without a prefix, so it is bound
                // to "defaultNS" here.
                System.Xml.XmlNamespaceManager nsManager = new System.Xml.XmlNamespaceManager(doc.NameTable);
                nsManager.AddNamespace("defaultNS", "x-schema:DTMItemListSchema.xml");
                nsManager.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");

                string xpath = @"/defaultNS:FDT/defaultNS:DtmItemList/defaultNS:DtmItem[@fdt:id='{0}']/fdt:Variant/fdt:StringData";
                xpath = String.Format(xpath, dataItemId);

                // DtmItem error
                if (doc.SelectSingleNode(@"/defaultNS:FDT/defaultNS:DtmItemList/defaultNS:DtmItem/itemError", nsManager) is System.Xml.XmlElement)
                {
                    // Returns null if any DtmItem in the response carries an itemError, not only
                    // the requested one.
                    return null;
                }

                // Only a StringData element's "string" attribute is read. Items returned as
                // number, time or binary data give null.
                System.Xml.XmlElement xmlElement = doc.SelectSingleNode(xpath, nsManager) as System.Xml.XmlElement;
                if (xmlElement != null)
                {
                    System.Xml.XmlAttribute attributeNode = xmlElement.Attributes["string"];
                    if (attributeNode != null)
                    {
                        return attributeNode.Value;
                    }
                }
            }
            return null;
        }

        #region Online

        /// <summary>
        /// This function should most likely be used by an "outside" client 
        /// that hasn't started the online process with this device.
        /// <br/>
        /// Upon a successfull call of this method
        /// the "Online" state is entered. CommChannels and Modem DTMs
        /// are setup for online funtions and physical dial up or hard wired communication can begin.
        /// If the DTM is a communication DTM it's Physical Bus can be processed.
        /// The online state for device is the only state who know allows the downloading of data from a physical device.
        /// </summary>
        public void GoOnline()
        {
            GoOnline(null);
        }

        /// <summary>
        /// This function should most likely be called by an "outside" client
        /// that hasn't started the online process with this device already.
        /// <br/>
        /// Upon a successfull call of this method
        /// the "Online" state is entered. CommChannels and Modem DTMs
        /// are setup for online funtions and physical dial up or hard wired communication can begin.
        /// If the DTM is a communication DTM it's Physical Bus can be processed.
        /// The online state for device is the only state who know allows the downloading of data from a physical device.
        /// Errors reported by the runtime frame are ignored.
        /// </summary>
        /// <param name="parentNodeID">The ID of the parent node.
        /// This ID needs to be provided until the Host has implemented the tree node &lt;-&gt; item relation.</param>
        public void GoOnline(string parentNodeID)
        {
            using (IDTMProxy dtmProxy = dtmListItem.OpenDTM())
            {
                try
                {
                    // From FDT 1.20 the DTM doesn't allow the explicit call anymore if its already in the request state
                    // So prevent the following error when calling again.
                    if (dtmProxy.IsOnline)
                    {
                        return;
                    }

                    // A null or empty parent id selects the parameterless overload.
                    if (string.IsNullOrEmpty(parentNodeID))
                    {
                        dtmProxy.GoOnline();
                    }
                    else
                    {
                        dtmProxy.GoOnline(parentNodeID);
                    }
                }
                catch (RuntimeFrameException)
                {
                }
            }
        }

        /// <summary>
        /// This function can be used to signal the libary or subsystem that no further access to the physical device is needed. 
        /// This functions allows the device to properly free all its underlying communication connections 
        /// and behaves the user only went online to start some device specific operations that are now finished. 
        /// This function can for example be called by the device DTM in case online functionality is no longer needed or available 
        /// (e.g. when all device specific windows are closed). It is upto the caller to make sure the last window 
        /// which needed the physical device is properly closed. As a general rule: after every GoOnline there 
        /// should be a GoOffline call and after every request state there should be a release state.
        /// </summary>
        /// <param name="force">indication whether to force or not the change</param>
        public void GoOffline(bool force)
        {
            using (IDTMProxy dtmProxy = dtmListItem.OpenDTM())
            {
                try
                {
                    // Skipped when the DTM is already offline, mirroring the IsOnline check in
                    // GoOnline. Runtime-frame errors are swallowed, so the caller cannot tell
                    // whether the device went offline.
                    if (dtmProxy.IsOnline)
                        dtmProxy.GoOffline(force);
                }
                catch (RuntimeFrameException)
                {
                }
            }
        }

        #endregion

        #endregion // IDeviceBase Members
    }
}
