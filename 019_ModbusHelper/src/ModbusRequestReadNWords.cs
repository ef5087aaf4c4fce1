/*
 * Reads ReadCount consecutive 16-bit registers from the given address with function 0x03 and
 * stores them in Values.
 */
using System;
using System.Collections.Generic;
using ModbusHelper;

namespace ModbusHelper
{
    public class ModbusRequestReadNWords:ModbusRequest
    {
        #region Constructeurs
        public ModbusRequestReadNWords(byte UnitID,ushort AdlAdr,ushort ReadCount):base(UnitID)
        {
            m_LogicalAddress = AdlAdr;
            m_ReadCount = ReadCount;
        }
        #endregion
        #region Variables
        private ushort m_LogicalAddress;
        private ushort m_ReadCount;
        private ushort[] m_Values;
        public ushort[] Values
        {
            get{return m_Values;}
        }
        #endregion
        #region Methodes surchargï¿½es
        public override List<byte> GetRequestData()
        {
            // After the unit id come the function code, the address and the count, each 16-bit
            // value high byte first; address 3201 and count 2 give 03 0C 81 00 02.
            m_TxData.Add(REQCODE_READ_N_WORD);
            m_TxData.Add((byte)(m_LogicalAddress >> 8));
            m_TxData.Add((byte)(m_LogicalAddress & 0x00ff));
            m_TxData.Add((byte)(m_ReadCount >> 8));
            m_TxData.Add((byte)(m_ReadCount & 0x00ff));

            return m_TxData;
        }
        public override EResult AnalyzeResponse(List<byte> RxData)
        {
			m_RxData = RxData;
            m_Result = EResult.E_OK;
            if (m_RxData.Count < 3)
            {
                return EResult.E_INVALIDSIZE;
            }
            if(IsErrorResponse() == true)
            {
                return EResult.E_EXCEPTION;
            }
            // The reply needs the unit id, function code and byte count plus two bytes per word,
            // so two words need at least 7 bytes.
            if(m_RxData.Count < ((m_ReadCount << 1)+ 3))
            {
                return EResult.E_INVALIDSIZE;
            }
            //Move fct+sizebyte
            m_RxData.RemoveRange(0,2);
            if(m_RxData.Count < 2)
            {
                return EResult.E_INVALIDSIZE;
            }
            // The unit id and function code were removed above, and this drops the device's byte
            // count; the number of words read comes from ReadCount, so F8 03 04 00 0A 00 0B gives
            // Values {10, 11}.
            GetU08AndMove();// 1 Byte for Size               
            m_Values = new ushort[m_ReadCount];
            for(int i=0;i<m_ReadCount;i++)
            {
                m_Values[i] = GetU16AndMove();
            }
            return m_Result;
        }
        #endregion

    }
}
