using System;
using SoMoveIPV6Service;
using System.Windows.Forms;
using OEMFDTContainer.Runtime;

namespace MelteRel.Modbus.src.Devices
{
    public class TeSysDevice : ATVDevice, IDisposable
    {
          #region Ctor
        public TeSysDevice()
        {
            OpenConnection();
        }
	    #endregion

        #region Overrides
        /// <summary>
        /// Opens the modbus connection
        /// </summary>
        public override void OpenConnection()
        {
            // Repeated calls do nothing once a connection is open. Port 502 is the standard Modbus
            // TCP port.
            if (!isOpened)
            {
                if (m_MdbClient == null)
                {
                    m_MdbClient = new global::ModbusHelper.ModbusClient(IP, 502);
                }
                if (m_MdbClient.Open() < 0)
                {
                    m_MdbClient = null; // important to set it to null, all other methods rely on this variable to check if the connection was opened before.
                    return;
                }
                isOpened = true;
            }
        }

        /// <summary>
        /// Localize the device
        /// </summary>
        /// <returns></returns>
        public override int LocalizeProduct()
        {
            // Returns 0 on success, and -1 when not connected or when the request fails. A failed
            // request also sets COMMERROR.
            if (m_MdbClient == null)
            { //not connected
                return -1;
            }
            int resVal = -1;
            // The lock keeps this request from interleaving with other code that locks the same
            // client.
            lock (m_MdbClient)
            {
                
                      global::ModbusHelper.ModbusTeSysRequestLocalize request = new global::ModbusHelper.ModbusTeSysRequestLocalize((byte)0xFF);
                      if (m_MdbClient.SendRequest(request) != global::ModbusHelper.ModbusRequest.EResult.E_OK)
                      {
                          m_Status = EStatus.DISCONNECTED;
                          resVal = -1;
                      }
                      else
                      {
                          resVal = 0;
                      }
                  
            }
            return resVal;
        }

        /// <summary>
        /// Dispose the object
        /// </summary>
        public override void Dispose()
        {
            // Closes only when a client is held, which after OpenConnection means the open
            // succeeded.
            if (m_MdbClient != null)
            {
                CloseConnection();
            }
        }

        #endregion
    }
}
