using System;
using System.Security;
using System.Text;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Xml;
using System.Xml;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.Modbus.Views;

namespace MelteRel.Modbus
{
    /// <summary>
    /// Class having common utilities for Modbus 
    /// </summary>
    public class ModbusHelper
    {
        #region Constants
        /// <summary>
        /// Each mode constant is the text value that parameter MODE_PARAMETER holds, and it is
        /// matched as a string. A device reply of "03" would therefore not match BLUETOOTH_MODE.
        /// </summary>
        public const string BLUETOOTH_MODE = "3";
        public const string MODBUS_MONOPOINT = "0";
        public const string MODE_PARAMETER = "217";
        public const string MODBUS_REMOTE_GATEWAY = "1";
        #endregion Constants

        #region Property
        /// <summary>
        /// This static field is shared by every device in the process. SaveActiveMonoDropType
        /// overwrites it, and nothing here reads it back.
        /// </summary>
        public static MonoDropType SelectedMonoDropType;
        #endregion Property

        #region Public Method
        /// <summary>
        /// Reads a device parameter from the DTM instance data.
        /// </summary>
        /// <param name="deviceBase">
        /// DeviceBase object
        /// </param>
        /// <param name="parameterID">
        /// ID of a device parameter i.e. 610
        /// </param>
        /// <returns>
        /// The device parameter value. Null if reading the DTM instance date 
        /// is unsuccessful.
        /// </returns>
        public static string GetDeviceParameter(IDeviceBase deviceBase, string parameterID)
        {
            // The DTM proxy is disposed when the using block ends, so each call opens and closes
            // the DTM once. A loop of reads costs one open per parameter.
            using (IDTMProxy dtmProxy = deviceBase.DTMListItem.OpenDTM())
            {
                // create the xml doc structure to retrieve a DTM specific item   
                StringBuilder strBuilder = new StringBuilder();
                strBuilder.Append("<?xml version=\"1.0\"?>");
                // The braces in this template are string.Format slots: {0} is the item-list
                // schema, {1} the data-types schema and {2} the parameter ID. A literal brace in
                // the template would therefore need doubling.
                strBuilder.Append("<FDT xmlns='{0}' xmlns:fdt='{1}'>");
                strBuilder.Append("<DtmItemSelectionList><DtmItemSelection fdt:id='{2}'/></DtmItemSelectionList></FDT>");
                

                DTMItemSelectionListXml itemSelections = new DTMItemSelectionListXml(
                    string.Format(strBuilder.ToString(), "x-schema:DTMItemListSchema.xml",
                    "x-schema:FDTDataTypesSchema.xml", parameterID));

                // The reply and its DOM are checked before use, so an empty reply gives null,
                // as in GetDeviceParameter2.
                DTMItemListXml dtmItemListXml = dtmProxy.ReadDTMInstanceData(itemSelections);
                if (dtmItemListXml == null || dtmItemListXml.FDTXml == null)
                {
                    return null;
                }
                XmlDocument instanceXml = dtmItemListXml.FDTXmlDOMDocument;
                if (instanceXml == null)
                {
                    return null;
                }

                XmlNamespaceManager nsmgr = new XmlNamespaceManager(instanceXml.NameTable);
                nsmgr.AddNamespace("defaultNS", "x-schema:DTMItemListSchema.xml");
                nsmgr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");

                // Only a NumberData child is looked at. A parameter the DTM returns as StringData
                // yields null here, so use GetDeviceParameter2 for those.
                string tempXPath = "/defaultNS:FDT/defaultNS:DtmItemList/defaultNS:DtmItem[@fdt:id='{0}']/fdt:Variant/fdt:NumberData";
                tempXPath = string.Format(tempXPath, parameterID);
                // An itemError on any item, not just the requested one, makes the whole read
                // return null. This check runs before the value lookup, so an error wins even when
                // a value is present.
                XmlElement checkError = instanceXml.SelectSingleNode("/defaultNS:FDT/defaultNS:DtmItemList/defaultNS:DtmItem/itemError", nsmgr) as XmlElement;
                if (checkError != null)
                {
                    //Invalid device is plugged in
                    return null;
                }
                XmlElement node = instanceXml.SelectSingleNode(tempXPath, nsmgr) as XmlElement;
                if (node != null)
                {
                    XmlAttribute attr = node.Attributes["number"];
                    if (attr != null)
                    {
                        return attr.Value;
                    }
                }
            }
            // Null covers several cases: no matching item, no NumberData element, or no "number"
            // attribute. Callers cannot tell these apart.
            return null;
        }

        /// <summary>
        /// Reads a device String parameter from the DTM instance data.
        /// </summary>
        /// <param name="deviceBase">
        /// DeviceBase object
        /// </param>
        /// <param name="parameterID">
        /// ID of a device parameter i.e. 4936
        /// </param>
        /// <returns>
        /// The device parameter value. Null if reading the DTM instance date 
        /// is unsuccessful.
        /// </returns>
        public static string GetDeviceParameter2(IDeviceBase deviceBase, string parameterID)
        {
            using (IDTMProxy dtmProxy = deviceBase.DTMListItem.OpenDTM())
            {
                // create the xml doc structure to retrieve a DTM specific item   
                StringBuilder strBuilder = new StringBuilder();
                strBuilder.Append("<?xml version=\"1.0\"?>");
                strBuilder.Append("<FDT xmlns='{0}' xmlns:fdt='{1}'>");
                strBuilder.Append("<DtmItemSelectionList><DtmItemSelection fdt:id='{2}'/></DtmItemSelectionList></FDT>");

                DTMItemSelectionListXml itemSelections = new DTMItemSelectionListXml(
                    string.Format(strBuilder.ToString(), "x-schema:DTMItemListSchema.xml",
                    "x-schema:FDTDataTypesSchema.xml", parameterID));
                
                DTMItemListXml dtmItemListXml = dtmProxy.ReadDTMInstanceData(itemSelections);
                // Both the reply and its FDTXml are checked before the DOM is read, so an empty
                // reply gives null rather than an exception.
                if (dtmItemListXml != null && dtmItemListXml.FDTXml != null)
                {
                    XmlDocument instanceXml = dtmItemListXml.FDTXmlDOMDocument;
                    if (instanceXml != null)
                    {
                        XmlNamespaceManager nsmgr = new XmlNamespaceManager(instanceXml.NameTable);
                        nsmgr.AddNamespace("defaultNS", "x-schema:DTMItemListSchema.xml");
                        nsmgr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");

                        string tempXPath = "/defaultNS:FDT/defaultNS:DtmItemList/defaultNS:DtmItem[@fdt:id='{0}']/fdt:Variant/fdt:StringData";
                        tempXPath = string.Format(tempXPath, parameterID);
                        XmlElement checkError = instanceXml.SelectSingleNode("/defaultNS:FDT/defaultNS:DtmItemList/defaultNS:DtmItem/itemError", nsmgr) as XmlElement;
                        if (checkError != null)
                        {
                            //Invalid device is plugged in
                            return null;
                        }
                        XmlElement node = instanceXml.SelectSingleNode(tempXPath, nsmgr) as XmlElement;
                        if (node != null)
                        {
                            // The value is returned exactly as the attribute holds it. An empty
                            // string means the device returned empty text, which is not the same
                            // as a failed read.
                            XmlAttribute attr = node.Attributes["string"];
                            if (attr != null)
                            {
                                return attr.Value;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Writes a device parameter to the DTM instance data.
        /// </summary>
        /// <param name="deviceBase">
        /// DeviceBase object
        /// </param>
        /// <param name="parameterID">
        /// ID of a device parameter i.e. 217
        /// </param>
        /// <param name="value">
        /// Value 
        /// </param>
        /// <returns>
        /// True if successful 
        /// </returns>
        public static bool WriteDeviceParameter(IDeviceBase deviceBase, string parameterID, string value)
        {
            using (IDTMProxy dtmProxy = deviceBase.DTMListItem.OpenDTM())
            {
                // The time stamp has no zone or offset and uses local time, for example
                // "2024-01-31T14:05:09".
                string timeStamp = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");

                // create the xml doc structure to write a DTM specific item   
                StringBuilder strBuilder = new StringBuilder();
                strBuilder.Append("<?xml version=\"1.0\"?>");
                strBuilder.Append("<FDT xmlns='{0}' xmlns:fdt='{1}'>");
                strBuilder.Append("<DtmItemList><DtmItem fdt:id='{2}'><TimeStamp fdt:time='{3}'/>");
                strBuilder.Append("<Quality  qualityBits='good'/>");
                // The data type is fixed as byte. A value outside 0-255, or one that is not a
                // number, still passes through here, and the DTM decides what happens to it.
                strBuilder.Append("<fdt:Variant xmlns:fdt='{1}' dataType='byte'>");
                strBuilder.Append("<fdt:NumberData number='{4}'/></fdt:Variant></DtmItem></DtmItemList></FDT>");

                // The value is inserted without escaping, so it must not contain quotes, '<' or
                // '&', or the XML becomes malformed. For example, 3 turns into number='3'.
                DTMItemListXml dtmItemListXml = new DTMItemListXml(string.Format(strBuilder.ToString(),
                    "x-schema:DTMItemListSchema.xml", "x-schema:FDTDataTypesSchema.xml", parameterID, timeStamp, value));
                dtmProxy.WriteDTMInstanceData(dtmItemListXml);
               
            }
            // True is returned whenever WriteDTMInstanceData does not throw. The device's
            // acceptance of the value is not checked.
            return true;
        }

        /// <summary>
        /// Writes a device parameter String to the DTM instance data.
        /// </summary>
        /// <param name="deviceBase">
        /// DeviceBase object
        /// </param>
        /// <param name="parameterID">
        /// ID of a device parameter i.e. 4936
        /// </param>
        /// <param name="value">
        /// Value 
        /// </param>
        /// <returns>
        /// True if successful 
        /// </returns>
        public static bool WriteDeviceParameter2(IDeviceBase deviceBase, string parameterID, string value)
        {
            using (IDTMProxy dtmProxy = deviceBase.DTMListItem.OpenDTM())
            {
                string timeStamp = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");

                // create the xml doc structure to write a DTM specific item   
                StringBuilder strBuilder = new StringBuilder();
                strBuilder.Append("<?xml version=\"1.0\"?>");
                // Double quotes are used here, unlike the single quotes in the other templates.
                // Together with SecurityElement.Escape, this lets text containing quotes be
                // written safely.
                strBuilder.Append("<FDT xmlns=\"{0}\" xmlns:fdt=\"{1}\">");
                strBuilder.Append("<DtmItemList><DtmItem fdt:id=\"{2}\"><TimeStamp fdt:time=\"{3}\"/>");
                strBuilder.Append("<Quality  qualityBits=\"good\"/>");
                strBuilder.Append("<fdt:Variant xmlns:fdt=\"{1}\" dataType=\"ascii\">");
                strBuilder.Append("<fdt:StringData string=\"{4}\"/></fdt:Variant></DtmItem></DtmItemList></FDT>");

                DTMItemListXml dtmItemListXml = new DTMItemListXml(string.Format(strBuilder.ToString(),
                    "x-schema:DTMItemListSchema.xml", "x-schema:FDTDataTypesSchema.xml", parameterID, timeStamp, SecurityElement.Escape(value)));
                dtmProxy.WriteDTMInstanceData(dtmItemListXml);

            }
            return true;
        }


        /// <summary>
        /// Writes a device parameter to the DTM instance data.
        /// </summary>
        /// <param name="deviceBase">
        /// DeviceBase object
        /// </param>
        /// <param name="xPath">
        /// XPath to the element i.e. "/ns:FDT/ns:DeviceInstantiationData/ns:DeviceList/ns:Device[@fdt:id="devid"]/fdt:Variant/fdt:NumberData"
        /// </param>
        /// <param name="value">
        /// Value 
        /// </param>
        /// <param name="attributeName">
        /// Name of the attribute
        /// </param>
        /// <returns>
        /// True if successful 
        /// </returns>
        public static bool WriteDeviceParameterXML(IDeviceBase deviceBase, string xPath, string value, string attributeName)
        {
            using (IDTMProxy dtmProxy = deviceBase.DTMListItem.OpenDTM())
            {
                // This reads the whole parameter document, changes one attribute and writes the
                // whole document back. Any other changes made to the DTM between the read and the
                // write are overwritten.
                string updatedXMLData = UpdateInstanceDataXML(dtmProxy.DTMParameters.FDTXml,
                        xPath, value, attributeName);

                // True is returned even when the XPath matched nothing. In that case the unchanged
                // XML is written back.
                dtmProxy.DTMParameters = new DTMParameterXml(updatedXMLData);
            }

            return true;
        }


        /// <summary>
        /// Updates an attribute of the element selected by the xpath
        /// in the instance data xml.
        /// </summary>
        /// <param name="xmlBuffer">
        /// FDT Xml
        /// </param>
        /// <param name="xPath">
        /// xpath to the device element
        /// ie. "/ns:FDT/ns:DeviceInstantiationData
        /// /ns:DeviceList/ns:Device[@fdt:id="devid"]
        /// /fdt:Variant/fdt:NumberData"
        /// </param>
        /// <param name="value">
        /// value to Update
        /// </param>
        /// <param name="attribName">
        /// Name of the attribute
        /// </param>
        /// <returns>
        /// The updated instance data xml string
        /// </returns>
        private static string UpdateInstanceDataXML(string xmlBuffer, string xPath,
            string value, string attribName)
        {
            string returnString = xmlBuffer;
            XmlDocument instanceData = new XmlDocument();

            // LoadXml throws on malformed input, and that exception reaches the caller of
            // WriteDeviceParameterXML.
            instanceData.LoadXml(xmlBuffer);
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(instanceData.NameTable);
            // Any XPath passed in must use the prefixes "ns" and "fdt". These differ from the
            // "defaultNS" prefix used by the read methods.
            nsmgr.AddNamespace("ns", "x-schema:DTMParameterSchema.xml");
            nsmgr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");

            XmlNode node = instanceData.SelectSingleNode(xPath, nsmgr);
            // Only an existing attribute is changed. A missing attribute is never created, and the
            // original buffer is returned unchanged.
            if ((node != null) && (node.Attributes[attribName] != null))
            {
                node.Attributes[attribName].Value = value;
                returnString = instanceData.InnerXml;
            }

            instanceData = null;

            return returnString;
        }

        /// <summary>
        /// Gets the current Communication Mode.
        /// </summary>
        /// <param name="deviceBase">Device Base Object.</param>
        /// <returns>Communication Mode.</returns>
        public static MonoDropType GetCommunicationMode(IDeviceBase deviceBase)
        {
            string currentModbusMode = GetDeviceParameter(deviceBase, MODE_PARAMETER);
            // A failed read (null) and any unknown value both fall to the default case and are
            // reported as ModbusSerial. A read failure therefore looks like monopoint mode.
            switch(currentModbusMode)
            {
                default:
                    return MonoDropType.ModbusSerial;
                case MODBUS_MONOPOINT:
                    return MonoDropType.ModbusSerial;
                case MODBUS_REMOTE_GATEWAY:
                    return MonoDropType.RemoteGateway;
                case BLUETOOTH_MODE:
                    return MonoDropType.Bluetooth;
            }
        }


        /// <summary>
        /// Sets the Current Communication Mode to.
        /// </summary>
        /// <param name="deviceBase">Device Base Object.</param>
        /// <param name="monoDropType">New Communication Mode.</param>
        /// <returns>True if successful.</returns>
        public static bool SetCommunicationMode(IDeviceBase deviceBase, MonoDropType monoDropType)
        {
            // Any MonoDropType without a case here leaves the value empty, and that empty string
            // is still written to the device.
            string newModbusMode = string.Empty;
            switch (monoDropType)
            {
                case MonoDropType.ModbusSerial:
                    newModbusMode = MODBUS_MONOPOINT;
                    break;
                case MonoDropType.Bluetooth:
                    newModbusMode = BLUETOOTH_MODE;
                    break;
                case MonoDropType.RemoteGateway:
                    newModbusMode = MODBUS_REMOTE_GATEWAY;
                    break;
            }

            return WriteDeviceParameter(deviceBase, MODE_PARAMETER, newModbusMode);
        }

        /// <summary>
        /// Saves the Active Mono drop type
        /// </summary>
        /// <param name="activeMonoDropType">Active Mono Dorp Type</param>
        public static void SaveActiveMonoDropType(MonoDropType activeMonoDropType)
        {
            SelectedMonoDropType = activeMonoDropType;
        }

        #endregion Public Method
    }
}
