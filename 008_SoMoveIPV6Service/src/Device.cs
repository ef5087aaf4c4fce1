/*
 * Base device model: identity, network and status values live in protected fields behind public
 * properties, next to virtual operations whose defaults do nothing and report failure with -1,
 * false or "". ATVDevice overrides these with Modbus traffic and writes results straight into the
 * protected fields. The properties therefore show whatever the last successful device read stored.
 * Status and HMI are meaningful only after the matching reads have run.
 */
using System;
using DiscoveryService;

namespace SoMoveIPV6Service
{
	public class Device : IDPWSDevice, IDisposable
	{
		protected EIPMode m_IPMode;
		/// <summary>
		/// IPMode, IP, Mask and Gateway hold a single IP configuration; ATVDevice's embedded and
		/// option-card reads both store into it.
		/// </summary>
		public EIPMode IPMode
		{
			get { return m_IPMode; }
			set { this.m_IPMode = value; }
		}

		public string IP
		{
			get { return m_IP; }
			set { this.m_IP = value; }
		}

		public string Mask
		{
			get { return m_Mask; }
			set { this.m_Mask = value; }
		}

		public string Gateway
		{
			get { return m_Gateway; }
			set { this.m_Gateway = value; }
		}

		protected EStatus m_Status;
		/// <summary>
		/// There is no setter, so only subclasses change the status through m_Status; until then it
		/// holds the enum's default.
		/// </summary>
		public EStatus Status
		{
			get { return m_Status; }
		}

		public string HMI
		{
			// Delegates to the virtual GetHMIText, so the text comes from the subclass; the base
			// version returns "".
			get
			{
				return GetHMIText();
			}
		}

		public string IPV6AdrIntID 
		{ 
			get 
			{
				// Joins address and interface with "%", the zone-index form of a scoped IPv6
				// address; ATVDevice passes this string to ModbusClient. With both fields empty
				// the result is just "%".
				return IPV6Address + "%" + InterfaceID;
			}
		}

		public string IPV6Address
		{ 
			get 
			{ 
				return m_IPV6Address;
			}
			set
			{
				m_IPV6Address = value;
			}
		}

		public string InterfaceID
		{
			get
			{
				return m_InterfaceID;
			}

			set
			{
				m_InterfaceID = value;
			}
		}


		public string Manufacturer         { get { return this.m_Manufacturer; } set { this.m_Manufacturer = value; } }
		public string ManufacturerURL      { get { return this.m_ManufacturerUrl; } set { this.m_ManufacturerUrl = value; } }
		public string ModelName            { get { return this.m_ModelName; } set { this.m_ModelName = value; } }
		public string ModelNumber          { get { return this.m_ModelNumber; } set { this.m_ModelNumber = value; } }
		public string ModelURL             { get { return this.m_ModelUrl; } set { this.m_ModelUrl = value; } }
		public string PresentationURL      { get { return this.m_PresentationUrl; } set { this.m_PresentationUrl = value; } }
		public string FriendlyName         { get { return this.m_FriendlyName; } set { this.m_FriendlyName = value; } }
		public string DeviceName           { get { return this.m_DeviceName; } set { this.m_DeviceName = value; } }
		public string FirmwareVersion      { get { return this.m_FirmwareVersion; } set { this.m_FirmwareVersion = value; } }
		public string SerialNumber         { get { return this.m_SerialNumber; } set { this.m_SerialNumber = value; } }
		public string Localize             { get { return this.m_Localize; } set { this.m_Localize = value; } }

		/// <summary>
		/// Every string field starts empty rather than null, so a property returns null only if a
		/// setter stored null.
		/// </summary>
		protected string m_Manufacturer        = string.Empty;
		protected string m_ManufacturerUrl     = string.Empty;
		protected string m_ModelName           = string.Empty;
		protected string m_ModelNumber         = string.Empty;
		protected string m_ModelUrl            = string.Empty;
		protected string m_PresentationUrl     = string.Empty;
		protected string m_FriendlyName        = string.Empty;
		protected string m_FirmwareVersion     = string.Empty;
		protected string m_SerialNumber        = string.Empty;
		protected string m_Localize            = string.Empty;
		protected string m_IPV6Address         = string.Empty;
		protected string m_InterfaceID         = string.Empty;
		protected string m_DeviceName	         = string.Empty;
		protected string m_IP                  = string.Empty;
		protected string m_Mask                = string.Empty;
		protected string m_Gateway             = string.Empty;

		public Device()
		{
			this.IPMode  = EIPMode.DHCP;
			this.m_IP       = "0.0.0.0";
			this.m_Mask     = "0.0.0.0";
			this.m_Gateway  = "0.0.0.0";
		}

		// Virtual Methods
		public virtual int WriteDeviceName(string deviceName)
		{
			// The base versions return -1, the same code subclasses use for failure, so an
			// operation a subclass does not support looks like a failed one.
			return -1;
		}

		public virtual int ReadDeviceName()
		{
			return -1;
		}

		public virtual int ReadCommercialRef()
		{
			return -1;
		}

		public virtual int ReadSwVersion()
		{
			return -1;
		}

		public virtual int WriteEmbIPSettings(byte sIPMode, string sIP, string sMask, string sGateway)
		{
			return -1;
		}

		public virtual int WriteOptIPSettings(byte sIPMode, string sIP, string sMask, string sGateway)
		{
			return -1;
		}

		public virtual int ReadEmbIPSettings()
		{
			return -1;
		}

		public virtual int ReadOptIPSettings()
		{
			return -1;
		}

		/// <summary>
		/// StartThread and EndThread do nothing here, and ATVDevice does not override them.
		/// </summary>
		public virtual void StartThread()
		{
		}

		public virtual void EndThread()
		{
		}

		public virtual int LocalizeProduct()
		{
			return -1;
		}

		public virtual int ApplyFirmware()
		{
			return -1;
		}

		public virtual int ClearFirmware()
		{
			return -1;
		}

		public virtual int ResetDevice()
		{
			return -1;
		}

		public virtual string GetHMIText()
		{
			return "";
		}

		public virtual bool IsOptionBoardPresent()
		{
			return false;
		}

		public virtual int ReadStatus()
		{
			return -1;
		}

		public virtual void OpenConnection()
		{
		}

		public virtual void CloseConnection()
		{
		}

		public virtual void Dispose()
		{
		}
	}
}
