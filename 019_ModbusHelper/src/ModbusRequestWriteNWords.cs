/*
 * Writes the Values array to consecutive 16-bit registers from the given address with function
 * 0x10, then checks that the device echoes back the same address and count.
 */
using System;
using System.Collections.Generic;
using ModbusHelper;

namespace ModbusHelper
{
    public class ModbusRequestWriteNWords:ModbusRequest
    {
        #region Constructeurs
        public ModbusRequestWriteNWords(byte UnitID,ushort AdlAdr,ushort WriteCount,ushort[] Values):base(UnitID)
        {
            m_Values = Values;
            m_LogicalAddress = AdlAdr;
            m_WriteCount = WriteCount;
        }
        #endregion
        #region Variables
        private ushort m_LogicalAddress;
        private ushort m_WriteCount;
        private ushort[] m_Values;
        public ushort[] Values
        {
            get{return m_Values;}
        }
        #endregion
        #region Methodes surchargï¿½es
        public override List<byte> GetRequestData()
        {
            m_TxData.Add(REQCODE_WRITE_N_WORD);
            m_TxData.Add((byte)(m_LogicalAddress >> 8));
            m_TxData.Add((byte)(m_LogicalAddress & 0x00ff));
            m_TxData.Add((byte)(m_WriteCount >> 8));
            m_TxData.Add((byte)(m_WriteCount & 0x00ff));
            // The byte count is twice WriteCount cast to a byte, so 2 words gives 4.
            m_TxData.Add((byte)(m_WriteCount << 1));
            // Every element of Values is sent, whatever WriteCount holds; address 1500, count 1
            // and value 0x1234 give 10 05 DC 00 01 02 12 34.
            foreach(ushort v in Values)
            {
                m_TxData.Add((byte)(v>>8));
                m_TxData.Add((byte)(v & 0x00ff));
            }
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
            // A normal reply is exactly the unit id, function, address and count: six bytes, e.g.
            // F8 10 05 DC 00 01.
            if(m_RxData.Count != 6)
            {
                return EResult.E_INVALIDSIZE;
            }
            //Move fct+sizebyte
            m_RxData.RemoveRange(0,2);
            // The first two bytes were dropped above, so these reads take the echoed address and
            // then the echoed count.
            if(GetU16AndMove() != m_LogicalAddress)
            {
                return EResult.E_NOTWELLFORMED;
            }
            if(GetU16AndMove() != m_WriteCount)
            {
                return EResult.E_NOTWELLFORMED;
            }
            return m_Result;
        }
        #endregion

    }
}
