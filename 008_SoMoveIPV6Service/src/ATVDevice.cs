/*
 * Talks to one drive over Modbus at the device's scoped IPv6 address. It fills the inherited
 * Device fields from register reads and writes names, IP settings and commands back.
 * OpenConnection creates and opens the single ModbusClient that the request methods share, and it
 * must succeed first because many of them use m_MdbClient directly. Each exchange runs under
 * objectLock; Monitor locks are reentrant, so WriteDeviceName can call MemoEEPROM and
 * ReadDeviceName while already holding it. Methods return 0 or -1, and many also set m_Status to
 * DISCONNECTED when a request fails. GetHMIText combines the strings cached by ReadHMIS, ReadFWST
 * and ReadFWDB.
 */
using ModbusHelper;

namespace SoMoveIPV6Service
{
	public class ATVDevice : Device
	{
		/// <summary>
		/// Created on demand by OpenConnection and reused by every request; set back to null when
		/// Open fails, so the next OpenConnection builds a new client.
		/// </summary>
		protected ModbusClient	 m_MdbClient;
		private string		 m_Productype = string.Empty;
		protected string		 m_HMIS = string.Empty;
		/// <summary>
		/// Starts at "NO", the one value ReadStatus treats as no firmware update, so status follows
		/// the fault bit until ReadFWST stores something else.
		/// </summary>
		protected string		 m_FWST = "NO";
		protected string		 m_FWDB = string.Empty;
		protected bool			 isOpened;
		/// <summary>
		/// 16 bytes of name fill 8 registers, matching MODBUS_REGNO_DEVICE_NAME_SIZE;
		/// WriteDeviceName cuts longer names to this length.
		/// </summary>
		private const byte		DEVICE_NAME_MAX_LENGTH = 16;

		private const byte		MODBUS_UNIT_ID = 248;
		private const ushort	MODBUS_REGNO_DEVICE_NAME = 3340;
		private const ushort	MODBUS_REGNO_DEVICE_NAME_SIZE = 8;
		private const ushort	MODBUS_REGNO_STATUS = 3201;
		private const ushort	MODBUS_REGNO_STATUS_SIZE = 1;
		private const ushort	MODBUS_REGNO_FW_VERSION = 3403;
		private const ushort	MODBUS_REGNO_FW_VERSION_SIZE = 1;
		private const ushort	MODBUS_REGNO_OPT_SN = 3601;
		private const ushort	MODBUS_REGNO_OPT_SN_SIZE = 1;
		private const ushort	MODBUS_REGNO_COMM_REF = 3320;
		private const ushort	MODBUS_REGNO_COMM_REF_SIZE = 18;
		private const ushort	MODBUS_REGNO_P_NETWORK_OPT_RSTR = 1500;
		private const ushort	MODBUS_REGNO_P_NETWORK_OPT_RSTR_SIZE = 1;
		private const ushort	MODBUS_REGNO_CMD_MEMO_EEPROM = 8504;
		private const ushort	MODBUS_REGNO_CMD_MEMO_EEPROM_SIZE = 1;
		private const ushort	MODBUS_REGNO_HMIS = 3240;
		private const ushort	MODBUS_REGNO_HMIS_SIZE = 1;
		private const ushort	MODBUS_REGNO_FWST = 65499;
		private const ushort	MODBUS_REGNO_FWST_SIZE = 1;
		private const ushort	MODBUS_REGNO_FWDB = 65499;
		private const ushort	MODBUS_REGNO_FWDB_SIZE = 1;
		private const ushort	MODBUS_REGNO_PRODUCT_TYPE = 2031;
		private const ushort	MODBUS_REGNO_PRODUCT_TYPE_SIZE = 1;
		private const int		MEMO_EEPROM_TIMEOUT_MS = 5000;

		private System.Threading.Thread m_Thread;
		private bool m_EndThread = false;

		/// <summary>
		/// Held around each request sequence so that calls from different threads do not interleave
		/// frames on m_MdbClient.
		/// </summary>
		private object objectLock;

		public ATVDevice()
		{
			this.objectLock = new object();
		}

		public override void OpenConnection()
		{
			// Returns early when already open, so repeated calls do not reopen the client.
			if (isOpened)
				return;

			lock (objectLock)
			{
				if (m_MdbClient == null)
				{
					m_MdbClient = new ModbusClient(this.IPV6AdrIntID, ModbusClient.MODBUS_PORT);
				}
				// A negative result from Open means failure; the client is dropped so isOpened
				// stays false and the next call constructs a fresh one.
				if (m_MdbClient.Open() < 0)
				{
					this.m_MdbClient = null;
					return;
				}
				else
				{
					isOpened = true;
				}
			}
		}

		// Ensure that the communication channel is established
		private bool OpenConn()
		{
			if (!isOpened)
			{
				this.OpenConnection();
			}
			return isOpened;
		}

		public override void CloseConnection()
		{
			lock (objectLock)
			{
				if (m_MdbClient != null)
				{
					m_MdbClient.Close();
					this.isOpened = false;
					m_MdbClient.Dispose();
				}
			}
		}


		public override void Dispose()
		{
			// Only drops the reference; CloseConnection is the path that closes and disposes the
			// client, so it has to run before this.
			this.m_MdbClient                = null;
			base.Dispose();
		}

		// Virtual Methods

		public override int ReadEmbIPSettings()
		{
			int ret = -1;

			lock (objectLock)
			{
				ModbusRequestReadIP request = new ModbusRequestReadIP(MODBUS_UNIT_ID, (byte)0);

				if (m_MdbClient.SendRequest(request) != ModbusRequest.EResult.E_OK)
				{
					m_Status = EStatus.DISCONNECTED;
					return -1;
				}

				// ReadEmbIPSettings and ReadOptIPSettings both store into m_IP, m_Mask, m_Gateway
				// and m_IPMode, so whichever ran last wins; a caller needing both sets copies them
				// out in between, as DeviceInfo's separate Emb_ and Opt_ members allow.
				m_IP        = request.IP;
				m_Mask      = request.Mask;
				m_Gateway   = request.Gateway;
				// The mode byte is cast straight to EIPMode with no range check.
				m_IPMode    = (EIPMode)request.Mode;
				ret         = 0;
			}

			return ret;
		}

		public override int ReadOptIPSettings()
		{
			int ret = -1;

			lock (objectLock)
			{
				ModbusRequestReadOptIP request = new ModbusRequestReadOptIP(MODBUS_UNIT_ID, (byte)0);

				if (m_MdbClient.SendRequest(request) != ModbusRequest.EResult.E_OK)
				{
					m_Status = EStatus.DISCONNECTED;
					return -1;
				}

				// Overwrites the same fields that ReadEmbIPSettings fills.
				m_IP        = request.IP;
				m_Mask      = request.Mask;
				m_Gateway   = request.Gateway;
				m_IPMode    = (EIPMode)request.Mode;
				ret         = 0;
			}

			return ret;
		}

		public override int WriteDeviceName(string deviceName)
		{
			string name = string.Empty;
			// A null deviceName throws here. Longer names are cut, so a 20-character name keeps
			// its first 16, and that cut name is the one compared with the readback.
			if (deviceName.Length > DEVICE_NAME_MAX_LENGTH)
			{
				name = deviceName.Substring(0, DEVICE_NAME_MAX_LENGTH);
			}
			else
			{
				name = deviceName;
			}

			int ret = -1;

			lock (objectLock)
			{
				// Convert the name in 16-bit words.
				ushort[] Wbuf = new ushort[DEVICE_NAME_MAX_LENGTH / 2];
				for (int i=0; i < DEVICE_NAME_MAX_LENGTH && i < name.Length; ++i)
				{
					// Two characters per register, the first in the high byte: "ATV" packs to
					// 0x4154 and 0x5600. Unused words stay 0, which ReadDeviceName reads as the
					// end of the name.
					if ((i %2) == 0)
					{
						Wbuf[i / 2]  =  (ushort)(name[i] << 8);
					}
					else
					{
						Wbuf[i / 2] |=  (ushort)name[i];
					}
				}

				// All eight registers are always written, so a shorter name also clears the tail
				// of an older, longer one.
				ModbusRequestWriteNWords request = new ModbusRequestWriteNWords(MODBUS_UNIT_ID, MODBUS_REGNO_DEVICE_NAME, (ushort)(DEVICE_NAME_MAX_LENGTH / 2), Wbuf);
				if (m_MdbClient.SendRequest(request) != ModbusRequest.EResult.E_OK)
				{
					m_Status = EStatus.DISCONNECTED;
					return -1;
				}

				// Saves the name to EEPROM; its result is not checked, so only the readback below
				// decides success.
				MemoEEPROM();

				System.Threading.Thread.Sleep(1000);

				// Now Read the name and check if it was written correctly
				ReadDeviceName();

				// DeviceName was just refreshed by ReadDeviceName; if that read failed, the old
				// name is compared instead and the result is -1 unless it already matched.
				if (name.Equals(DeviceName))
				{
					ret = 0;
				}
				else
				{
					ret = -1;
				}
			}

			return ret;
		}



		public override int ReadStatus()
		{
			int ret = -1;

			lock (objectLock)
			{
				ModbusRequestReadNWords request = new ModbusRequestReadNWords(MODBUS_UNIT_ID, MODBUS_REGNO_STATUS, MODBUS_REGNO_STATUS_SIZE);
				if (m_MdbClient.SendRequest(request) == ModbusRequest.EResult.E_OK)
				{
					// A firmware update outranks the fault bit: any m_FWST other than "NO",
					// including "???", gives UPDATE. Otherwise bit 0x8 decides; 0x000C has it set
					// and gives FAULTY, while 0x0004 gives READY.
					if (m_FWST != "NO")
					{
						m_Status = EStatus.UPDATE;
					}
					else if ((request.Values[0] & 0x8) == 0x8)
					{
						m_Status = EStatus.FAULTY;
					}
					else
					{
						m_Status = EStatus.READY;
					}

					ret = 0;
				}
				else
				{
					m_Status = EStatus.DISCONNECTED;
					ret = -1;
				}
			}

			return ret;
		}

		public override int ReadSwVersion()
		{
			int ret = -1;

			lock (objectLock)
			{
				ModbusRequestReadNWords request = new ModbusRequestReadNWords(MODBUS_UNIT_ID, MODBUS_REGNO_FW_VERSION, MODBUS_REGNO_FW_VERSION_SIZE);
				if (m_MdbClient.SendRequest(request) == ModbusRequest.EResult.E_OK)
				{
					ushort v        = request.Values[0];
					// Four nibbles become major.minor, then "IE" and two digits: 0x1203 gives
					// "1.2IE03", and a nibble of 0xA prints as "10". A failed read leaves m_Status
					// unchanged.
					m_FirmwareVersion    = ((v >> 12) & 0xF).ToString() + "." + ((v >> 8) & 0xF).ToString() + "IE" + ((v >> 4) & 0xF).ToString() + (v & 0xF).ToString();
					ret = 0;
				}
				else
				{
					ret = -1;
				}
			}

			return ret;
		}

		public override bool IsOptionBoardPresent()
		{
			bool isOptionBoardPresent = false;
			lock (objectLock)
			{
				string serial_number = string.Empty;
				ModbusRequestReadNWords request = new ModbusRequestReadNWords(MODBUS_UNIT_ID, MODBUS_REGNO_OPT_SN, MODBUS_REGNO_OPT_SN_SIZE);
				// Any non-zero option serial word counts as present. A failed request also returns
				// false, so false does not separate a missing board from a lost connection.
				if (m_MdbClient.SendRequest(request) == ModbusRequest.EResult.E_OK && request.Values[0] != 0x00)
				{
					isOptionBoardPresent = true;
				}
			}
			return isOptionBoardPresent;
		}

		public override int ReadDeviceName()
		{
			int ret = 0;
			lock (objectLock)
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				ModbusRequestReadNWords request = new ModbusRequestReadNWords(MODBUS_UNIT_ID, MODBUS_REGNO_DEVICE_NAME, MODBUS_REGNO_DEVICE_NAME_SIZE);
				// Read device name from the embeded Ethernet card.
				if (m_MdbClient.SendRequest(request) == ModbusRequest.EResult.E_OK)
				{
					// Convert the 16-bit words
					for (int i = 0; i < MODBUS_REGNO_DEVICE_NAME_SIZE; ++i)
					{
						// High byte first, then low byte. The first zero byte ends the name, so at
						// most 16 characters come back; 0x4154, 0x5600 gives "ATV".
						char c = (char)(request.Values[i] >> 8);

						if (c == 0)
							break;

						sb.Append(c);

						c = (char)(request.Values[i] & 0xFF);

						if (c == 0)
							break;

						sb.Append(c);
					}
					// TrimEnd with an empty array removes trailing white-space characters, so
					// padding spaces are dropped.
					this.m_DeviceName = sb.ToString().TrimEnd(new char[] { });
					ret = 0;
				}
				else
				{
					ret = -1;
				}
			}
			return ret;
		}

		public override int ReadCommercialRef()
		{
			int ret = -1;
			lock (objectLock)
			{
				string comRef = string.Empty;
				ModbusRequestReadNWords request = new ModbusRequestReadNWords(MODBUS_UNIT_ID, MODBUS_REGNO_COMM_REF, MODBUS_REGNO_COMM_REF_SIZE);

				if (m_MdbClient.SendRequest(request) == ModbusRequest.EResult.E_OK)
				{
					// Builds a 36-character string from 18 registers and keeps the embedded NUL
					// characters so that Split can find them.
					for (int i = 0; i < MODBUS_REGNO_COMM_REF_SIZE; ++i)
					{
						comRef += ((char)(request.Values[i] >> 8)).ToString();
						comRef += ((char)(request.Values[i] & 0xFF)).ToString();
					}

					// The reference is the second NUL-separated piece: "\0ABC123\0\0…" splits into
					// "", "ABC123", "", …, so ModelNumber becomes "ABC123". Text with no NUL gives
					// one piece and leaves ModelNumber as it was.
					string[] refString = comRef.Split(new char[] { '\0' });
					if (refString.Length > 1)
						this.ModelNumber = refString[1];

					ret = 0;
				}
				else
				{
					ret = -1;
				}
			}

			return ret;
		}

		public override int ResetDevice()
		{
			int ret = 0;
			lock (objectLock)
			{
				// Writes one fixed command word to MODBUS_REGNO_P_NETWORK_OPT_RSTR; 0 only means
				// the write was acknowledged.
				ModbusRequestWriteNWords request = new ModbusRequestWriteNWords(MODBUS_UNIT_ID, MODBUS_REGNO_P_NETWORK_OPT_RSTR, MODBUS_REGNO_P_NETWORK_OPT_RSTR_SIZE, new ushort[] { 0x5250 });

				if (m_MdbClient.SendRequest(request) != ModbusRequest.EResult.E_OK)
				{
					m_Status = EStatus.DISCONNECTED;
					return -1;
				}
			}
			return ret;
		}

		/// <summary>
		/// Writes 2 to the command register, then polls until the register no longer reads 2. A
		/// failed poll disconnects, and a drive still at 2 after MEMO_EEPROM_TIMEOUT_MS ends the
		/// wait; both return -1.
		/// </summary>
		public int MemoEEPROM()
		{
			// Returns -1 without sending when no client exists, either because OpenConnection
			// never succeeded or because Dispose ran.
			if (m_MdbClient == null)
			{
				return -1;
			}

			int ret = 0;

			lock (objectLock)
			{
				ModbusRequestWriteNWords request = new ModbusRequestWriteNWords(MODBUS_UNIT_ID, MODBUS_REGNO_CMD_MEMO_EEPROM, MODBUS_REGNO_CMD_MEMO_EEPROM_SIZE, new ushort[] { 0x0002});

				if (m_MdbClient.SendRequest(request) != ModbusRequest.EResult.E_OK)
				{
					m_Status = EStatus.DISCONNECTED;
					return -1;
				}

				int loop = 2;
				// The deadline is taken after the command write, 5000 ms ahead on the local clock.
				System.DateTime giveUp = System.DateTime.Now.AddMilliseconds(MEMO_EEPROM_TIMEOUT_MS);

				// Reads are sent back-to-back with no pause between them. Any value other than 2,
				// such as 0, ends the loop and returns 0.
				while(loop ==2)
				{
					ModbusRequestReadNWords request_state = new ModbusRequestReadNWords(MODBUS_UNIT_ID, MODBUS_REGNO_CMD_MEMO_EEPROM, MODBUS_REGNO_CMD_MEMO_EEPROM_SIZE);

					if (m_MdbClient.SendRequest(request_state) != ModbusRequest.EResult.E_OK)
					{
						m_Status = EStatus.DISCONNECTED;
						return -1;
					}

					loop = request_state.Values[0];
					if (loop == 2 && System.DateTime.Now > giveUp)
					{
						return -1;
					}
				}
			}

			return ret;
		}

		public override int WriteEmbIPSettings(byte sIPMode, string sIP, string sMask, string sGateway)
		{
			if (m_MdbClient == null)
			{
				return -1;
			}
			int ret = 0;

			lock (objectLock)
			{
				// The mode and address strings are passed as given; ModbusRequestWriteIP turns
				// them into the request.
				ModbusRequestWriteIP request = new ModbusRequestWriteIP(MODBUS_UNIT_ID, sIPMode, sIP, sMask, sGateway);
				if (m_MdbClient.SendRequest(request) != ModbusRequest.EResult.E_OK)
				{
					m_Status = EStatus.DISCONNECTED;
					return -1;
				}
			}

			return ret;
		}

		public override int WriteOptIPSettings(byte sIPMode, string sIP, string sMask, string sGateway)
		{
			if (m_MdbClient == null)
			{
				return -1;
			}
			int ret = 0;

			lock (objectLock)
			{
				// Same flow as WriteEmbIPSettings, but the request goes through
				// ModbusRequestWriteOptIP.
				ModbusRequestWriteOptIP request = new ModbusRequestWriteOptIP(MODBUS_UNIT_ID, sIPMode, sIP, sMask, sGateway);
				if (m_MdbClient.SendRequest(request) != ModbusRequest.EResult.E_OK)
				{
					m_Status = EStatus.DISCONNECTED;
					return -1;
				}
			}

			return ret;
		}



		public int ReadHMIS()
		{
			if (m_MdbClient == null)
			{
				return -1;
			}
			int ret = 0;
			lock (objectLock)
			{
				string hmi = string.Empty; ;
				ModbusRequestReadNWords request = new ModbusRequestReadNWords(MODBUS_UNIT_ID, MODBUS_REGNO_HMIS, MODBUS_REGNO_HMIS_SIZE);

				if (m_MdbClient.SendRequest(request) == ModbusRequest.EResult.E_OK)
				{
						 // Maps the drive state code to short text; unlisted codes such as 10, 12
						 // or 16 give "???". Code 36 gives "FWUP", which makes GetHMIText show
						 // firmware status instead. A failed read leaves m_HMIS at its previous
						 // value.
						 if (request.Values[0] ==0 ) m_HMIS = "TUN";
					else if (request.Values[0] ==1 ) m_HMIS = "DCB";
					else if (request.Values[0] ==2 ) m_HMIS = "RDY";
					else if (request.Values[0] ==3 ) m_HMIS = "NST";
					else if (request.Values[0] ==4 ) m_HMIS = "RUN";
					else if (request.Values[0] ==5 ) m_HMIS = "ACC";
					else if (request.Values[0] ==6 ) m_HMIS = "DEC";
					else if (request.Values[0] ==7 ) m_HMIS = "CLI";
					else if (request.Values[0] ==8 ) m_HMIS = "FST";
					else if (request.Values[0] ==9 ) m_HMIS = "FLU";
					else if (request.Values[0] ==11) m_HMIS = "NLP";
					else if (request.Values[0] ==13) m_HMIS = "CTL";
					else if (request.Values[0] ==14) m_HMIS = "OBR";
					else if (request.Values[0] ==15) m_HMIS = "SOC";
					else if (request.Values[0] ==17) m_HMIS = "USA";
					else if (request.Values[0] ==18) m_HMIS = "TC";
					else if (request.Values[0] ==19) m_HMIS = "ST";
					else if (request.Values[0] ==20) m_HMIS = "FA";
					else if (request.Values[0] ==21) m_HMIS = "OK";
					else if (request.Values[0] ==22) m_HMIS = "EP";
					else if (request.Values[0] ==23) m_HMIS = "FLT";
					else if (request.Values[0] ==25) m_HMIS = "DCP";
					else if (request.Values[0] ==30) m_HMIS = "STO";
					else if (request.Values[0] ==35) m_HMIS = "IDLE";
					else if (request.Values[0] ==36) m_HMIS = "FWUP";
					else if (request.Values[0] ==37) m_HMIS = "URA";	// UnRun After Error
					else if (request.Values[0] ==38) m_HMIS = "ASA";  // Auto Stand By
					else if (request.Values[0] ==39) m_HMIS = "BSC";  // Brake Sequence
					else											m_HMIS = "???";
				}
				ret = 0;
			}
			return ret;
		}

		public int ReadFWST()
		{
			if (m_MdbClient == null)
			{
				return -1;
			}
			int ret = 0;
			lock (objectLock)
			{
				string FWST = string.Empty; ;
				ModbusRequestReadNWords request = new ModbusRequestReadNWords(MODBUS_UNIT_ID, MODBUS_REGNO_FWST, MODBUS_REGNO_FWST_SIZE);

				if (m_MdbClient.SendRequest(request) == ModbusRequest.EResult.E_OK)
				{
						 // Code 4 maps to "NO", the only value that lets ReadStatus report READY
						 // or FAULTY. Every other code, including unknown ones stored as "???",
						 // makes it report UPDATE. A failed read keeps the previous m_FWST.
						 if (request.Values[0] ==0 ) m_FWST = "CHECK";
					else if (request.Values[0] ==1 ) m_FWST = "POWER";
					else if (request.Values[0] ==2 ) m_FWST = "PEND";
					else if (request.Values[0] ==3 ) m_FWST = "RDY";
					else if (request.Values[0] ==4 ) m_FWST = "NO";
					else if (request.Values[0] ==5 ) m_FWST = "SUCCD";
					else if (request.Values[0] ==6 ) m_FWST = "FAILED";
					else if (request.Values[0] ==7 ) m_FWST = "PROG";
					else if (request.Values[0] ==8 ) m_FWST = "RQSTD";
					else if (request.Values[0] ==9 ) m_FWST = "TRLD";
					else if (request.Values[0] ==10) m_FWST = "TROK";
					else if (request.Values[0] ==11) m_FWST = "CLEAR";
					else if (request.Values[0] ==12) m_FWST = "SUCWR";
					else if (request.Values[0] ==13) m_FWST = "FLSTA";
					else if (request.Values[0] ==14) m_FWST = "FLPKG";
					else if (request.Values[0] ==15) m_FWST = "SAVE";
					else if (request.Values[0] ==16) m_FWST = "POST";
					else											m_FWST = "???";
				}
				ret = 0;
			}
			return ret;
		}

		public int ReadFWDB()
		{
			if (m_MdbClient == null)
			{
				return -1;
			}
			int ret = 0;
			lock (objectLock)
			{
				string FWDB = string.Empty; ;
				ModbusRequestReadNWords request = new ModbusRequestReadNWords(MODBUS_UNIT_ID, MODBUS_REGNO_FWDB, MODBUS_REGNO_FWDB_SIZE);

				if (m_MdbClient.SendRequest(request) == ModbusRequest.EResult.E_OK)
				{
						 // Code 0 gives "NO" and unknown codes give "???". This text only appears
						 // through GetHMIText while the HMI state is "FWUP". A failed read keeps
						 // the previous m_FWDB.
						 if (request.Values[0] ==0)  m_FWDB = "NO";
					else if (request.Values[0] ==1)  m_FWDB = "LOCK";
					else if (request.Values[0] ==2)  m_FWDB = "MD5";
					else if (request.Values[0] ==3)  m_FWDB = "COMP";
					else if (request.Values[0] ==4)  m_FWDB = "ASK";
					else if (request.Values[0] ==5)  m_FWDB = "NTBAS";
					else if (request.Values[0] ==6)  m_FWDB = "RESET";
					else if (request.Values[0] ==7)  m_FWDB = "SAVE";
					else if (request.Values[0] ==8)  m_FWDB = "LOAD";
					else if (request.Values[0] ==9)  m_FWDB = "SCP";
					else if (request.Values[0] ==10) m_FWDB = "NOK";
					else if (request.Values[0] ==11) m_FWDB = "DES";
					else if (request.Values[0] ==12) m_FWDB = "NTOPT";
					else if (request.Values[0] ==13) m_FWDB = "IFO";
					else if (request.Values[0] ==14) m_FWDB = "LOG";
					else if (request.Values[0] ==15) m_FWDB = "PKG";
					else if (request.Values[0] ==16) m_FWDB = "PWR";
					else if (request.Values[0] ==17) m_FWDB = "MDATA";
					else if (request.Values[0] ==18) m_FWDB = "CVERS";
					else											m_FWDB = "???";
				}
				ret = 0;
			}
			return ret;
		}

		public int ReadProductType()
		{
			if (m_MdbClient == null)
			{
				return -1;
			}
			int ret = 0;
			lock (objectLock)
			{
				string type = string.Empty;
				ModbusRequestReadNWords request = new ModbusRequestReadNWords(MODBUS_UNIT_ID, MODBUS_REGNO_PRODUCT_TYPE, MODBUS_REGNO_PRODUCT_TYPE_SIZE);

				if (m_MdbClient.SendRequest(request) == ModbusRequest.EResult.E_OK)
				{
						 // Code 0 and any unlisted code both give "UNK", so m_Productype cannot
						 // tell them apart.
						 if (request.Values[0] == 0)   m_Productype = "UNK";
					else if (request.Values[0] == 1)   m_Productype = "N3";
					else if (request.Values[0] == 2)   m_Productype = "R3C";
					else if (request.Values[0] == 3)   m_Productype = "R3B";
					else if (request.Values[0] == 4)   m_Productype = "NERA";
					else if (request.Values[0] == 5)   m_Productype = "OPAL";
					else if (request.Values[0] == 6)   m_Productype = "NEDS";
					else if (request.Values[0] == 7)   m_Productype = "BEIDOU";
					else if (request.Values[0] == 8)   m_Productype = "NEAFE";
					else if (request.Values[0] == 9)   m_Productype = "NEDSAF";
					else if (request.Values[0] == 10)  m_Productype = "INDUST";
					else if (request.Values[0] == 11)  m_Productype = "INDS";
					else if (request.Values[0] == 12)  m_Productype = "INAFE";
					else if (request.Values[0] == 13)  m_Productype = "INDSAF";
					else if (request.Values[0] == 14)  m_Productype = "BUIL";
					else if (request.Values[0] == 15)  m_Productype = "NEFSP";
					else if (request.Values[0] == 16)  m_Productype = "BAFE";
					else if (request.Values[0] == 17)  m_Productype = "BU";
					else if (request.Values[0] == 18)  m_Productype = "LANCER";
					else if (request.Values[0] == 19)  m_Productype = "INDFSP";
					else if (request.Values[0] == 20)  m_Productype = "INDINV";
					else if (request.Values[0] == 21)  m_Productype = "SUAFE";
					else if (request.Values[0] == 22)  m_Productype = "SUREC";
					else											 m_Productype = "UNK";
				}
				ret = 0;
			}

			return ret;
		}

		public override int LocalizeProduct()
		{
			int ret = -1;

			lock (objectLock)
			{
				ModbusRequestLocalize request = new ModbusRequestLocalize(MODBUS_UNIT_ID);

				if (m_MdbClient.SendRequest(request) != ModbusRequest.EResult.E_OK)
				{
					m_Status = EStatus.DISCONNECTED;
					return -1;
				}
				ret         = 0;
			}

			return ret;
		}

		public override string GetHMIText()
		{
			// During a firmware update it returns "<FWST>/<FWDB>", e.g. "PROG/LOAD"; otherwise it
			// returns the HMI state itself, which is empty until ReadHMIS succeeds. All three
			// strings are whatever the last successful reads cached, so callers refresh them
			// first.
			if (m_HMIS == "FWUP")
			{
				return m_FWST + "/" + m_FWDB;
			}
			else
			{
				return m_HMIS;
			}
		}
	}
}
