/*
 * Relays one accepted tool-side connection to a device. On its own thread it connects to the
 * device address on port 502, then loops: it reads a request from the accepted socket, sends it to
 * the device, reads the device's framed reply and writes that back. The loop ends when the
 * accepted socket closes or yields zero bytes, when the device connection drops, or when any
 * exception is thrown. The finally block then closes both sockets and sets the deletion mark that
 * TCPServer's purge thread polls. Along the way it updates the shared IPV6Gateway connection and
 * byte counters.
 */
using System;
using ModbusHelper;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Net.NetworkInformation;

namespace SoMoveIPV6Service
{
    public class TCPSocketListener
    {
        public enum STATE
        {
            FILE_NAME_READ = 0,
            DATA_READ,
            FILE_CLOSED,
        }
        /// <summary>
        /// TCPServer.Init also reads this path and creates the directory before any listener
        /// exists.
        /// </summary>
        public static string DEFAULT_FILE_STORE_LOC = @"C:\TCP\";
        private const int MAX_EMPTY_PASS_THRU = 300;

        private string m_clientIP = "";

        private TcpClient m_tcpClient;

        private StringBuilder m_oneLineBuf = new StringBuilder();
        public EventHandler OnServerSocketDisconnected;
        private Socket m_tcpServer;

        private  bool m_stopClient;
        private Thread m_clientListenerThread;
        private bool      m_markedForDeletion;
        private STATE     m_processState;
        private long      m_totalClientDataSize;
        private StreamWriter m_cfgFile;
        private DateTime  m_lastReceiveDateTime;
        private DateTime  m_currentReceiveDateTime;
        private TimeSpan lastTransactionOccurred;
        /// <summary>
        /// Taken from the remote endpoint's port, which tells apart listeners for several
        /// connections from the same host.
        /// </summary>
        private readonly int _listenerId;

        // Constructor.
        public TCPSocketListener(Socket clientSocket, string ipAddress)
        {
            this.m_tcpServer = clientSocket;
            this.m_clientIP = ipAddress;
            // The cast holds for sockets returned by TcpListener.AcceptSocket, whose remote
            // endpoint is an IPEndPoint.
            this._listenerId = ((IPEndPoint)clientSocket.RemoteEndPoint).Port;
        }
        /// <summary>
        /// The finalizer releases the accepted socket and the relay thread if StopSocketListener
        /// was never called.
        /// </summary>
        ~TCPSocketListener()
        {
            this.StopSocketListener();
        }

        //Address of the device the traffic is forwarded to
        public string ClientIP
        {
            get { return m_clientIP; }
        }
        /// <summary>
        /// Does nothing once the accepted socket has been released, either by a finished relay or
        /// by StopSocketListener.
        /// </summary>
        public void      StartSocketListener()
        {
            if (m_tcpServer != null)
            {
                m_clientListenerThread = new Thread(new ThreadStart(this.SocketListenerThreadStart));
                m_clientListenerThread.Name = "StartSocketListner";
                m_clientListenerThread.Start();
            }
        }
        private void      SocketListenerThreadStart()
        {


            // Both buffers hold 1024 bytes, so one Receive forwards at most 1024 bytes of a
            // request and a reply is capped at the same size.
            byte[] inBuffer = new byte[1024];
            byte[] outBuffer = new byte[1024];
            TcpClient tcpClient = null;
            int sent = 0;
            int received = 0;
            int emptyInBuffer = 0;



            try
            {
                // Incremented on entry and decremented at the end of the method, after both
                // sockets have been closed.
                IPV6Gateway.cnxCount++;
                // Always connects to port 502 on the device, whatever port the server listens on.
                // If the connect fails it throws into the catch, and the accepted socket is closed
                // at once.
                tcpClient = new TcpClient(m_clientIP, 502);
                if (tcpClient != null)
                {
                    while (!this.m_stopClient)
                    {

                        // Both sockets are also in the write list, and a connected socket with
                        // send-buffer space counts as writable, so Select usually returns without
                        // waiting; the blocking Receive below is where the thread actually waits.
                        Socket.Select(new List<Socket> { m_tcpServer, tcpClient.Client }, new List<Socket> { m_tcpServer, tcpClient.Client }, null, -1);

                        #region TCP SERVER
                        if (!m_tcpServer.Connected)
                        {
                            break;
                        }
                        var aDataHasBeenSent = false;
                        // A request must arrive within 10 s; otherwise Receive throws
                        // SocketException and the relay shuts down.
                        this.m_tcpServer.ReceiveTimeout = 10000;

                        received = m_tcpServer.Receive(inBuffer);

                        IPV6Gateway.rxCount += received;
                        if (received != 0)
                        {
                            //forward the request to the device
                            sent = tcpClient.Client.Send(inBuffer, received, SocketFlags.None);
                            aDataHasBeenSent = true;
                            this.m_currentReceiveDateTime = DateTime.UtcNow;
                            emptyInBuffer = 0;

                        }
                        // Zero bytes means the tool side has shut down its sending direction, so
                        // the relay ends.
                        if (received == 0)
                        {
                            emptyInBuffer++;
                            break;
                        }
                        // Ends the relay if the device connection has dropped since the request
                        // was sent.
                        if (!tcpClient.Connected && !tcpClient.Client.Connected)
                        {
                            break;
                        }
                        #endregion

                        #region Modbus server
                        if (aDataHasBeenSent)
                        {
                            // The device gets 10 s to reply before the read throws and the relay
                            // shuts down.
                            tcpClient.Client.ReceiveTimeout = 10000;

                            // The reply is read until the length given in its Modbus TCP header
                            // has arrived, up to 1024 bytes.
                            received = ModbusClient.ReceiveFrame(tcpClient.Client, outBuffer);
                            if (received != 0)
                            {
                                sent = m_tcpServer.Send(outBuffer, received, SocketFlags.None);
                            }
                            this.m_currentReceiveDateTime = DateTime.UtcNow;
                            IPV6Gateway.txCount += sent;
                            emptyInBuffer = 0;
                        }


                        #endregion

                    }
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                #region TCP Client
                if (tcpClient != null)
                {
                    // close the connection to the device
                    try
                    {
                        // DontLinger lets Close return without waiting for unsent data to be
                        // delivered.
                        tcpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, true);
                        tcpClient.Client.Shutdown(SocketShutdown.Both);
                        tcpClient.Client.Disconnect(false);
                        tcpClient.Client.Close();
                        tcpClient.Close();
                        
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                        // The error is logged so that the tool-socket cleanup and the deletion
                        // mark below still run.
                    }
                    finally
                    {
                        tcpClient.Client = null;
                        tcpClient = null;
                    }
                   
                }
                #endregion

                #region TCP SERVER
                // Shutdown and Disconnect are attempted only while the socket is still connected,
                // because both throw on a socket that is not.
                if (m_tcpServer != null)
                {
                    try
                    {
                        if (m_tcpServer.Connected == true)
                        {
                            m_tcpServer.Shutdown(SocketShutdown.Both);
                            m_tcpServer.Disconnect(false);
                        }
                        m_tcpServer.Close();
                        
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                        
                    }
                    finally
                    {
                        // Clearing the field makes a later StopSocketListener skip its
                        // shutdown-and-join branch.
                        m_tcpServer = null;
                    }
                }

                #endregion
                // Set last, after both sockets are closed, so the purge thread never removes a
                // listener whose sockets are still open.
                this.m_markedForDeletion = true;
            }

            IPV6Gateway.cnxCount--;
        }
        /// <summary>
        /// Closes the accepted socket from another thread so the relay thread's blocking Select or
        /// Receive fails, then waits up to 3 s for that thread before aborting it. Any exception
        /// returns quietly, and both fields are cleared either way.
        /// </summary>
        public void      StopSocketListener()
        {
            try
            {
                if (m_tcpServer != null)
                {
                    m_tcpServer.Shutdown(SocketShutdown.Both);
                    m_tcpServer.Disconnect(false);
                    m_tcpServer.Close();

                    m_clientListenerThread.Join(3000);
                    if (m_clientListenerThread.IsAlive)
                    {
                        m_clientListenerThread.Abort();
                    }
                }
                return;
            }
            catch (Exception e)
            {
                return;
            }
            finally
            {
                this.m_clientListenerThread = null;
                this.m_tcpServer = null;
            }
        }

        /// <summary>
        /// Polled by TCPServer's purge thread, and true only after the relay thread's cleanup has
        /// run.
        /// </summary>
        public bool      IsMarkedForDeletion()
        {
            return this.m_markedForDeletion;
        }

    }
}
