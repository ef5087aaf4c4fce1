/*
 * Puts its own fixed eight-byte body after the unit id in place of the parent's, and keeps the
 * parent's reply check.
 */
using System.Collections.Generic;
using ModbusHelper;

namespace ModbusHelper
{
    public class ModbusTeSysRequestLocalize :ModbusRequestLocalize
    {
        public ModbusTeSysRequestLocalize(byte UnitID):base(UnitID)
        {

        }

		public override List<byte> GetRequestData()
        {
            byte[] b = { 0x10, 0x21, 0x37, 0x00, 0x01, 0x02, 0x00, 0x08 };
            m_TxData.AddRange(b);
            return m_TxData;
        }
    }
}
