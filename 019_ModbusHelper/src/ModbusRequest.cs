/*
 * Base for the Modbus requests: a subclass appends its body to m_TxData in GetRequestData and
 * decodes the reply list in AnalyzeResponse. Replies arrive without the six-byte header, so index
 * 0 is the unit id and index 1 the function code. The Get helpers read big-endian values from the
 * front of m_RxData and remove them, so successive calls walk through the reply; the Put helpers
 * append big-endian values to m_TxData.
 */
using System;
using System.Collections.Generic;

namespace ModbusHelper
{
    public abstract class ModbusRequest
    {
        #region Codes d'erreurs
        /// <summary>
        /// E_NOTOK is 0 and E_OK is 1; the later values follow on from 2, so E_TIMEOUT is 2.
        /// </summary>
        public enum EResult
        {
            E_NOTOK = 0,            // Echec
            E_OK =1,                // OK
            E_TIMEOUT,              // Timout
            E_EXCEPTION,            // Exception
            E_CRCERROR,             // Erreur CRC
            E_INVALIDSIZE,          // Invalid size
            E_FATALERROR,           // Fatal error
            E_NOTWELLFORMED,        // Not well formed
            E_UMASERROR,            // Umas Errors
            E_NODATA,               // Response OK but no Data
            E_SVCERROR,             // "SVC"
        }
        #endregion
        #region Variables Membres
		/// <summary>
		/// 0xF8 stays only when the parameterless constructor runs, and that constructor puts
		/// nothing in m_TxData.
		/// </summary>
		private byte m_UnitID = 0xF8;
        protected string m_ResultStr = string.Empty;
        public string ResultStr
        {
            get{return m_ResultStr;}
        }
		protected EResult m_Result = EResult.E_TIMEOUT;
        protected List<byte> m_RxData = new List<byte>();
        protected List<byte> m_TxData = new List<byte>();

        protected const byte REQCODE_READ_N_WORD = 0x03;
        protected const byte REQCODE_WRITE_N_WORD = 0x10;

        protected byte m_ErrorCode = 0x00;
        public byte ErroCode
        {
            get{return m_ErrorCode;}
        }
        #endregion
        #region Methodes
        public ModbusRequest()
        {
			            m_Result = EResult.E_TIMEOUT;
        }

		public ModbusRequest(byte UnitID)
        {
			m_UnitID = UnitID;
            m_Result = EResult.E_TIMEOUT;
            // The unit id becomes the first byte of the frame, ahead of the body that
            // GetRequestData appends.
            m_TxData.Add(m_UnitID);
        }
        public abstract List<byte> GetRequestData();
        public abstract EResult AnalyzeResponse(List<byte> RxData);
        #endregion

        #region Utilitaires
        public bool IsErrorResponse()
        {
            if (m_RxData.Count < 3)
            {
                return false;
            }
            // A set high bit on the function code marks an exception reply; e.g. F8 83 02 gives
            // ErroCode 0x02 and ResultStr "Exception response: 0x02".
            if ((m_RxData[1] & 0x80) == 0x80)
            {
                m_ResultStr = string.Format("Exception response: 0x{0:X02}",m_RxData[2]);
                m_ErrorCode = m_RxData[2];
                return true;
            }
            return false;
        }
        public byte GetU08AndMove()
        {
            byte ret = m_RxData[0];
            m_RxData.RemoveRange(0,1);
            return ret;
        }
        public ushort GetU16AndMove()
        {
            // Bytes 0x12, 0x34 give 0x1234; with fewer than two bytes left, the list indexer
            // throws.
            ushort ret = (ushort)((m_RxData[0] << 8) + (m_RxData[1]));
            m_RxData.RemoveRange(0, 2);
            return ret;
        }

		public uint GetU32AndMove()
		{
			// The sum is built in an int, so a first byte of 0x80 or more makes it negative; the
			// cast to uint keeps the same bits.
			int ret = (m_RxData[0]<<24)+(m_RxData[1]<<16)+(m_RxData[2]<<8)+(m_RxData[3]);
			m_RxData.RemoveRange(0, 4);
			return (uint)ret;
		}

		public void PutU08AndMove (byte Val)
		{
			m_TxData.Add(Val);
		}

		public void PutU16AndMove (ushort Val)
		{
			m_TxData.Add((byte)(Val>>8));
			m_TxData.Add((byte)Val);
		}

		public void PutU32AndMove (uint Val)
		{
			m_TxData.Add((byte)(Val>>24));
			m_TxData.Add((byte)(Val>>16));
			m_TxData.Add((byte)(Val>>8));
			m_TxData.Add((byte)Val);
		}


		// useful to trace communications and debug
		public string GetRequestSr ()
		{
			string retStr="Tx: ";
			for (int i=0; i< m_TxData.Count;i++)
			{
				retStr+=string.Format("{0:X02} ", m_TxData[i]);
			}
			return retStr;
		}
		public string GetResponseStr ()
		{
			string retStr="Rx: ";
			for (int i=0; i< m_RxData.Count;i++)
			{
				retStr+=string.Format("{0:X02} ", m_RxData[i]);
			}
			return retStr;
		}

       #endregion

		public const ushort ADL_ETA    = 3201;
		public const ushort ADL_C1SV   = 3403;
		public const ushort ADL_PAN0   = 3340;
		public const ushort ADL_PCN0   = 3320;
		public const ushort ADL_MODE   = 1500;
		public const ushort ADL_CMI    = 8504;

		public const ushort ADL_HMIS   = 3240;
		public const ushort ADL_PWT    = 2031;

		public const ushort ADL_FWCD   = 65498;
		public const ushort ADL_FWST   = 65499;

    }
}
