/*
 * Sends a fixed body using function 0x33 and treats any reply of at least three bytes that is not
 * an exception response as E_OK, keeping nothing else from it.
 */
using System;
using System.Collections.Generic;
using ModbusHelper;

namespace ModbusHelper
{
    public class ModbusRequestLocalize:ModbusRequest
    {
        #region Constructeurs
        public ModbusRequestLocalize(byte UnitID):base(UnitID)
        {
        }
        #endregion
        #region Methodes surchargï¿½es
        public override List<byte> GetRequestData()
        {
            // Appended after the unit id placed by the base constructor, giving 14 bytes in all.
            byte[] b = {0x33, 0x0B, 0x08, 0x08, 0x00, 0x00, 0x00, 0x04, 0x00, 0x04, 0x03, 0x00, 0x00 };
            m_TxData.AddRange(b);
            return m_TxData;
        }
        public override EResult AnalyzeResponse(List<byte> RxData)
        {
            m_RxData = RxData;
            m_Result = EResult.E_NOTOK;
            if (m_RxData.Count < 3)
            {
                return EResult.E_INVALIDSIZE;
            }
            if(IsErrorResponse() == true)
            {
                return EResult.E_EXCEPTION;
            }
            return EResult.E_OK;
        }
        #endregion

    }
}
