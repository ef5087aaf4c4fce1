/*
 * Exchanges one Modbus request at a time over a TCP connection. Callers build the client, call
 * Open, pass ModbusRequest objects to SendRequest, and end with Close or Dispose. SendRequest
 * takes the request's body and prefixes a six-byte header whose last two bytes hold the body
 * length. It then sends the frame, reads one reply frame with ReceiveFrame, strips those six bytes
 * and hands the rest to the request's AnalyzeResponse.
 */
using System;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Linq;

namespace ModbusHelper
{
    public class ModbusClient:IDisposable
    {
        public const ushort MODBUS_PORT = 502;
        private const byte MBAP_SIZE = 6;
        private TcpClient        m_TCPClient = null;
        private string           m_IP = string.Empty;
        private ushort           m_Port = MODBUS_PORT;
		/// <summary>
		/// Set true once a send succeeds; after a connection reset it is set to whether ReOpen
		/// reconnected.
		/// </summary>
		private bool			 isAvaialble = false;
		public bool IsAvaialble
		{
			get{return isAvaialble;}
		}
        private List<byte>       m_TxData = new List<byte>();
        private List<byte>       m_RxData = new  List<byte>();
        #region Methodes
        /// <summary>
        /// Contructeur
        /// </summary>
        /// <param name="IP">Adresse IP ou nom du serveur</param>
        /// <param name="Port">Port du serveur</param>
        public ModbusClient(string IP,ushort Port = MODBUS_PORT)
        {
            m_IP = IP;
            m_Port = Port;
        }

        public ModbusRequest.EResult SendRequest(ModbusRequest mdbReq)
        {
			// Every path that does not reach AnalyzeResponse returns this E_TIMEOUT value,
			// including a missing connection and any caught exception.
			ModbusRequest.EResult result = ModbusRequest.EResult.E_TIMEOUT;
			// The reply is read into this 1024-byte buffer until the length in its MBAP header
			// has arrived.
			byte[] buf = new byte[1024];
			if(m_TCPClient != null)
            {
                try
                {
                    // The list returned is the request's own m_TxData, so AddMBAP inserts the
                    // header into it and the request's GetRequestSr afterwards shows the header
                    // too.
                    m_TxData = mdbReq.GetRequestData();
                    AddMBAP(m_TxData.Count);
                    // Send and receive each wait up to 1000 ms; a receive that times out throws a
                    // SocketException, and the call then returns E_TIMEOUT.
                    m_TCPClient.Client.SendTimeout = 1000;
                    m_TCPClient.Client.Send(m_TxData.ToArray());
					isAvaialble = true;
                    m_TCPClient.Client.ReceiveTimeout = 1000;
                    int nb = ReceiveFrame(m_TCPClient.Client, buf);
                    if(nb < MBAP_SIZE)
                    {
                        return ModbusRequest.EResult.E_INVALIDSIZE;
                    }
                    List<byte> l = new List<byte>(buf);
                    l.RemoveRange(nb,buf.Length-nb);
                    //Remove MBAP 
                    RemoveMBAP(ref l);
                    result = mdbReq.AnalyzeResponse(l);
                }
                catch (SocketException sex)
                {
                    if (sex.SocketErrorCode == SocketError.ConnectionReset)
                    {
                        if (ReOpen() == 0)
                            isAvaialble = true;
                        else 
                            isAvaialble = false;
                    }   
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
                return result;
            }
            return result;
		
		}
        public int Open()
        {
            int ret = -1;
            try
            {
                m_TCPClient = new TcpClient(m_IP,m_Port);
                ret = 0;
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return ret;
        }
        public void Close()
        {
            if (m_TCPClient != null)
            {
                if (m_TCPClient.Connected == true)
                {
                    m_TCPClient.Client.Shutdown(SocketShutdown.Both);
                    m_TCPClient.Client.Disconnect(true);
                }
            }
        }
		/// <summary>
		/// Reads one Modbus TCP frame into buffer: after the first Receive it reads on until the
		/// length given in the MBAP header has arrived, the buffer is full or the peer closes.
		/// Returns the number of bytes read.
		/// </summary>
		public static int ReceiveFrame(Socket socket, byte[] buffer)
		{
			int received = socket.Receive(buffer);
			// With header bytes 4 and 5 equal to 0x00 and 0x05, reading goes on until 6 + 5 = 11
			// bytes are in the buffer.
			while (received > 0 && received < buffer.Length &&
			       (received < MBAP_SIZE || received < MBAP_SIZE + ((buffer[4] << 8) | buffer[5])))
			{
				int more = socket.Receive(buffer, received, buffer.Length - received, SocketFlags.None);
				if (more == 0)
					break;
				received += more;
			}
			return received;
		}
		public int ReOpen()
		{
			// Close shuts the old socket down only if it is connected; Open then replaces
			// m_TCPClient with a new connection and returns 0 or -1.
			Close();
			return Open();
		}
        #endregion
        #region Methodes Privï¿½es
        private void AddMBAP(int reqSize)
        {
            // For a 6-byte body the header is 00 00 00 00 00 06; the length includes the unit id
            // that the request put first.
            byte[] b = { 0x00, 0x00, 0x00, 0x00, (byte)(reqSize >> 8), (byte)(reqSize & 0xFF) };
            m_TxData.InsertRange(0, b);
        }
        private void RemoveMBAP(ref List<byte> rxData)
        {
            rxData.RemoveRange(0, MBAP_SIZE);
        }
        #endregion

        /// <summary>
        /// Closes the socket and drops the reference.
        /// </summary>
        public void Dispose()
        {
            if (m_TCPClient != null)
                m_TCPClient.Close();
            m_TCPClient = null;
        }
    }
}
