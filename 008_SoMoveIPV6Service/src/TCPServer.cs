/*
 * Accepts TCP connections on a local endpoint and hands each accepted socket to a
 * TCPSocketListener that relays its traffic to the client IP address given at construction.
 * StartServer starts the listener plus an accept thread and a lowest-priority purge thread. The
 * accept loop adds each new listener to a shared list under lock, and once a second the purge loop
 * stops and removes listeners that have marked themselves for deletion. StopServer sets the stop
 * flags, closes the listening socket so a blocked accept fails, joins both threads with time
 * limits and then stops every remaining listener.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;

namespace SoMoveIPV6Service
{
    public class TCPServer
    {
        /// <summary>
        /// Used only by the constructor without a port argument. Because it is a public static
        /// field, a change affects servers constructed afterwards.
        /// </summary>
        public static int     DEFAULT_PORT = 502; //default Modbus TCP port

        public EventHandler  OnServerStopped;
        private TcpListener  m_server;
        private bool         m_stopServer;
        private bool         m_stopPurging;
        private bool         m_stopMonitoring;    
        private Thread       m_serverThread;
        private Thread       m_purgingThread;
        private Thread       m_svrStatusMonitoringThread;
        private string       m_cltIpAddress = string.Empty;
        private string       m_svrIpAddress = string.Empty;
        private List<TCPSocketListener> m_socketListenersList;

        public TCPServer(IPAddress serverIP, string cltIpAddress)
        {
            this.Init(new IPEndPoint(serverIP, DEFAULT_PORT));
            m_cltIpAddress = cltIpAddress;
            m_svrIpAddress = serverIP.ToString();
        }
        public TCPServer(IPAddress serverIP, int port, string cltIpAddress)
        {
            this.Init(new IPEndPoint(serverIP, port));
            m_cltIpAddress = cltIpAddress;
            m_svrIpAddress = serverIP.ToString();
        }
        /// <summary>
        /// This overload sets neither address field, so ServerIPAddress and ClientIPAddress stay
        /// empty and listeners receive an empty forwarding address.
        /// </summary>
        public TCPServer(IPEndPoint ipNport)
        {
            this.Init(ipNport);
        }
        /// <summary>
        /// The finalizer stops the server if its owner did not; StopServer returns at once when
        /// m_server is already null.
        /// </summary>
        ~TCPServer()
        {
            this.StopServer();
        }
        /// <summary>
        /// Constructing a TcpListener does not bind the endpoint, and the listeners' file-store
        /// directory is created here as well. Any exception leaves m_server null, which turns
        /// StartServer and StopServer into no-ops.
        /// </summary>
        private void Init(IPEndPoint ipNport)
        {
            try
            {
                m_server = new TcpListener(ipNport);
                if (Directory.Exists(TCPSocketListener.DEFAULT_FILE_STORE_LOC) == false)
                {
                    Directory.CreateDirectory(TCPSocketListener.DEFAULT_FILE_STORE_LOC);
                }
            }
            catch (Exception e)
            {
                m_server = null;
            }
        }

        public string ServerIPAddress
        {
            get { return m_svrIpAddress; }
        }

        public string ClientIPAddress
        {
            get { return m_cltIpAddress; }
        }

        public void StartServer()
        {
            if (m_server != null)
            {
                // The list is recreated on every start because StopAllSocketListers sets it to
                // null.
                m_socketListenersList = new List<TCPSocketListener>();
                // Start binds and begins listening; if the endpoint is already in use it throws
                // here, before either worker thread exists.
                m_server.Start();
                m_serverThread = new Thread(new ThreadStart(this.ServerThreadStart));
                m_serverThread.Name = "ServerThread";
                m_serverThread.Start();
                m_purgingThread = new Thread(new ThreadStart(this.PurgingThreadStart));
                m_purgingThread.Name = "PurgingThread";
                m_purgingThread.Priority = ThreadPriority.Lowest;
                m_purgingThread.Start();
            }
        }

        private void ShutdownServer()
        {

        }

        public void StopServer()
        {
            if (m_server != null)
            {
                // The flag is set first so that once AcceptSocket throws or returns, the accept
                // loop sees it and exits.
                m_stopServer     = true;
                // Stopping the listener closes its socket, which makes a blocked AcceptSocket
                // throw SocketException and ends ServerThreadStart.
                m_server.Stop();
                if (m_server.Server.Connected == true)
                {
                    m_server.Server.Shutdown(SocketShutdown.Both);
                    m_server.Server.Disconnect(false);
                }
                m_server.Server.Close();

                if (m_serverThread != null)
                {
                    // Allows the accept thread up to 3 s to exit before aborting it.
                    m_serverThread.Join(3000);
                    if (m_serverThread.IsAlive)
                    {
                        m_serverThread.Abort();
                    }
                    m_serverThread = null;
                }
                // The purge loop is stopped only after the accept thread is gone; it then gets up
                // to 1 s before being aborted.
                m_stopPurging = true;
                if (m_purgingThread != null)
                {
                    m_purgingThread.Join(1000);
                    if (m_purgingThread.IsAlive)
                    {
                        m_purgingThread.Abort();
                    }
                    m_purgingThread = null;
                }
                // m_server is cleared before the listeners are stopped, so a repeated StopServer
                // call, for example from the finalizer, returns immediately.
                this.m_server = null;
                StopAllSocketListers();
                 
            }
        }

        private void StopAllSocketListers()
        {
            if (m_socketListenersList != null)
            {
                // Locks the same list object as the accept and purge threads, so neither can
                // change it while each listener is being stopped.
                lock (m_socketListenersList)
                {
                    foreach (TCPSocketListener sl in m_socketListenersList)
                    {
                        sl.StopSocketListener();
                    }
                    m_socketListenersList.Clear();
                }
            }
            m_socketListenersList = null;
        }

        private void ServerThreadStart()
        {
            TCPSocketListener sltmp = null;
            while (m_stopServer == false)
            {
                try
                {
                    // AcceptSocket blocks until a connection arrives, and each connection gets its
                    // own listener that forwards to m_cltIpAddress.
                    sltmp = new TCPSocketListener(m_server.AcceptSocket(), m_cltIpAddress);
                    lock (m_socketListenersList)
                    {
                        m_socketListenersList.Add(sltmp);
                    }
                    // The listener joins the list before its thread starts, so the purge thread
                    // can find it once it marks itself for deletion.
                    sltmp.StartSocketListener();
                }
                catch (SocketException)
                { // likely we killed the server
                    break;
                }
                // Each pass sleeps half a second after an accept, so at most about two connections
                // are taken per second.
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Checks once a second whether the listening socket still reports Connected, and stops the
        /// server when it does not or when m_stopMonitoring is set.
        /// </summary>
        private void ServerStatusMonitoringThreadStart()
        {
            while (m_stopMonitoring == false)
            {
                if (m_server != null)
                {
                    if (m_server.Server.Connected == false)
                    { // lost connection to Client, bail!
                        break;
                    }
                }
                Thread.Sleep(1000);
            }
            this.StopServer();
        }
           
        /// <summary>
        /// Finished listeners are gathered into tmp during the scan and removed afterwards, because
        /// removing from a List while enumerating it throws InvalidOperationException.
        /// </summary>
        private void PurgingThreadStart()
        {
            List<TCPSocketListener> tmp;
            while (m_stopPurging == false)
            {
                tmp = new List<TCPSocketListener>();
                lock (m_socketListenersList)
                {
                    foreach (TCPSocketListener sl in m_socketListenersList)
                    {
                        if (sl.IsMarkedForDeletion() == true)
                        {
                            tmp.Add(sl);
                            // By the time a listener marks itself, its relay thread has already
                            // closed and nulled its sockets, so this call only clears the
                            // listener's thread and socket fields.
                            sl.StopSocketListener();
                        }
                    }
                    for (int i = 0; i < tmp.Count; i++)
                    {
                        m_socketListenersList.Remove(tmp[i]);
                    }
                }
                tmp = null;
                Thread.Sleep(1000);
            }
        }

    }
}
