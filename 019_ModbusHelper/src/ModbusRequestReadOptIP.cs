/*
 * Builds the same fixed 0x33-function body as ModbusRequestReadIP except for its last byte, 0x02
 * instead of 0x01, and decodes the reply the same way. A 28-byte reply, unit id included, yields
 * the mode from index 15 and dotted IP, mask and gateway strings from indices 16–19, 20–23 and
 * 24–27. Any other length stores E_INVALIDSIZE and leaves the strings as they were.
 */
using System;
using System.Collections.Generic;
using ModbusHelper;

namespace ModbusHelper
{
    public class ModbusRequestReadOptIP:ModbusRequest
    {
        #region Variables
        private string m_IP = string.Empty;
        private string m_Mask = string.Empty;
        private string m_Gateway = string.Empty;
        private byte m_Mode;
        private byte m_InterfaceID =0x00;
        #endregion
        #region Accesseurs
        /// <summary>
        /// Adresse IP lu
        /// </summary>
        public string IP
        {
            get{return m_IP;}
        }
        /// <summary>
        /// Masque lu
        /// </summary>
        public string Mask
        {
            get{return m_Mask;}
        }
        /// <summary>
        /// Gateway lu
        /// </summary>
        public string Gateway
        {
            get{return m_Gateway;}
        }
        public byte Mode
        {
            get{return m_Mode;}
        }
        #endregion

        #region Constructeurs
        public ModbusRequestReadOptIP(byte UnitID,byte InterfaceID ):base(UnitID)
        {
            m_InterfaceID = InterfaceID;
        }
        #endregion
        #region Methodes surchargï¿½es
        public override List<byte> GetRequestData()
        {
            byte[] b ={0x33 , //Fonction reseau
                       0x04,
                       0x08,// Param1 Dï¿½but config
                       0x08,// Param2 Configuration reseau
                       0x00,
                       0x00,
                       0x00,
                       0x04,//Taille de la requete
                       0x00,
                       0x01,//Ethernet
                       0x00,
                       0x03,//Specific Get function
                       0x02,//Write
                    };
            // Appended after the unit id from the base constructor, so m_TxData holds 14 bytes.
            m_TxData.AddRange(b);
            return m_TxData;
        }
        public override EResult AnalyzeResponse(List<byte> RxData)
        {
            m_RxData = RxData;
            // Only the 28-byte branch stores E_OK; the early returns leave E_NOTOK here.
            m_Result = EResult.E_NOTOK;
            // Fewer than three bytes is refused before IsErrorResponse, which reads index 2.
            if (m_RxData.Count < 3)
            {
                return EResult.E_INVALIDSIZE;
            }
            if(IsErrorResponse() == true)
            {
                // The device's exception code is left in ErroCode and ResultStr.
                return EResult.E_EXCEPTION;
            }
            else if(m_RxData.Count == 28)//Check size
            {
                //Read Infos
                m_Mode = m_RxData[15];
                int i = 16;// IP Address 
                m_IP = m_RxData[i].ToString() + "."
                     + m_RxData[i+1].ToString() + "."
                     + m_RxData[i+2].ToString() + "."
                     + m_RxData[i+3].ToString();//Mask
                i = 20;
                m_Mask = m_RxData[i].ToString() + "."
                       + m_RxData[i+1].ToString() + "."
                       + m_RxData[i+2].ToString() + "."
                       + m_RxData[i+3].ToString();//Gateway
                i = 24;
                m_Gateway =  m_RxData[i].ToString() + "."
                          +  m_RxData[i+1].ToString() + "."
                          +  m_RxData[i+2].ToString() + "."
                          +  m_RxData[i+3].ToString();
                m_Result = EResult.E_OK;
            }
            else
            {
                m_Result = EResult.E_INVALIDSIZE;
            }
            return m_Result;
        }
        #endregion
    }
}
