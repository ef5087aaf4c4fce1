/*
 * Sends the same frame as ModbusRequestWriteIP except that the byte after 0x03 in the header is
 * 0x02 rather than 0x01: header, mode byte, then IP, mask and gateway as four bytes each. The
 * addresses are parsed when GetRequestData runs, and any string that fails yields null instead of
 * a frame. A reply of at least three bytes that is not an exception response counts as E_OK.
 */
using System;
using System.Collections.Generic;
using ModbusHelper;

namespace ModbusHelper
{
    public class ModbusRequestWriteOptIP:ModbusRequest
    {
        #region Variables
        private string m_IP = string.Empty;
        private string m_Mask = string.Empty;
        private string m_Gateway = string.Empty;
        private byte m_Mode;
        #endregion
        #region Constructeurs
        public ModbusRequestWriteOptIP(byte UnitID,byte Mode,string IP,string Mask, string Gateway):base(UnitID)
        {
            m_IP = IP;
            m_Mask = Mask;
            m_Gateway = Gateway;
            m_Mode = Mode;
        }
        #endregion
        #region Methodes surchargï¿½es
        public override List<byte> GetRequestData()
        {
            byte[] ip = CheckIP(m_IP);
            byte[] mask = CheckIP(m_Mask);
            byte[] gateway = CheckIP(m_Gateway);
            // Parsing all three before appending means a bad string leaves m_TxData with just the
            // unit id.
            if(ip == null || mask == null || gateway == null)
            {
                return null;
            }
            byte[] od ={
                        0x33 , //Fonction reseau
                        0x05,
                        0x08,// Param1 Dï¿½but config
                        0x08,// Param2 Configuration reseau
                        0x00,
                        0x00,
                        0x00,
                        0x13,//Taille de la requete
                        0x00,
                        0x01,//Ethernet
                        0x00,
                        0x03,//Specific Get function
                        0x02,//Write
                        0x00,
                        0x0d,//Data Size >= 13
                      };

            m_TxData.AddRange(od);//Entï¿½te          
            // The 0x0d data size matches what follows: one mode byte and 12 address bytes, making
            // 29 bytes with the 15-byte header and the unit id.
            m_TxData.Add(m_Mode);//Mode
            for(int i=0;i<4;i++)//IP
            {
                m_TxData.Add(ip[i]);
            }
            for(int i=0;i<4;i++)//Mask
            {
                m_TxData.Add(mask[i]);
            }
            for(int i=0;i<4;i++)//Gateway
            {
                m_TxData.Add(gateway[i]);
            }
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
        #region Methodes privï¿½es
        private byte[] CheckIP(string IP)
        {
            byte[] ip = new byte[4];
            string[] sip = IP.Split('.');
            if(sip.Length != 4)
            {
                return null;
            }
            for(int i=0;i<4;i++)
            {
                if(!byte.TryParse(sip[i],out ip[i]))
                {
                    return null;
                }
            }
            return ip;
        }
        #endregion
    }
}
