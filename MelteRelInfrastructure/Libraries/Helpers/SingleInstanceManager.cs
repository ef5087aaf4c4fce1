// This program's own infrastructure layer: one running copy of the launcher per user.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace MelteRel.Infrastructure.Libraries.Helpers
{
    /// <summary>
    /// The first copy listens on a loopback port made from the name and the user name; a later
    /// copy finds that port taken, is not the first instance, and talks to the first one there:
    /// FocusFirstInstance brings its window forward, SendInstanceMessage queues a message (a file
    /// path) and raises InstanceMessageReceived, on the window's thread once SetWindow gave one.
    /// </summary>
    public class SingleInstanceManager : IDisposable
    {
        const string FocusRequest = "FOCUS";
        const string MessageRequest = "MSG ";
        const string Answer = "MelteRel.SingleInstance";
        readonly int port;
        readonly Queue<string> pending = new Queue<string>();
        readonly TcpListener listener;
        Form window;
        volatile bool disposed;

        public SingleInstanceManager(string name)
        {
            uint hash = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(name + "|" + Environment.UserName)) hash = (hash ^ b) * 16777619;
            port = 20000 + (int)(hash % 10000);
            try
            {
                listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
                IsFirstInstance = true;
                new Thread(Listen) { IsBackground = true, Name = "SingleInstanceManager " + name }.Start();
            }
            catch (SocketException)
            {
                listener = null;
            }
        }

        public event EventHandler InstanceMessageReceived;

        public bool IsFirstInstance { get; private set; }

        /// <summary>True when the first copy answered (and was asked to come forward).</summary>
        public bool FocusFirstInstance()
        {
            return Send(FocusRequest);
        }

        public bool SendInstanceMessage(string message)
        {
            return Send(MessageRequest + message);
        }

        /// <summary>The messages received since the last call, oldest first.</summary>
        public string[] GetPendingInstanceMessages()
        {
            lock (pending)
            {
                string[] messages = pending.ToArray();
                pending.Clear();
                return messages;
            }
        }

        /// <summary>The window brought forward and whose thread raises InstanceMessageReceived (null: none).</summary>
        public void SetWindow(Form window)
        {
            this.window = window;
        }

        /// <summary>Gives the name up: the port is freed, so a later copy is the first instance again.</summary>
        public void Dispose()
        {
            disposed = true;
            if (listener != null) listener.Stop();
        }

        bool Send(string request)
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, port);
                    NetworkStream stream = client.GetStream();
                    stream.ReadTimeout = 5000;
                    byte[] data = Encoding.UTF8.GetBytes(request);
                    stream.Write(data, 0, data.Length);
                    client.Client.Shutdown(SocketShutdown.Send);
                    return ReadAll(stream) == Answer;
                }
            }
            catch (SocketException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
        }

        static string ReadAll(Stream stream)
        {
            MemoryStream buffer = new MemoryStream();
            stream.CopyTo(buffer);
            return Encoding.UTF8.GetString(buffer.ToArray());
        }

        void Listen()
        {
            while (true)
            {
                string request;
                try
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        NetworkStream stream = client.GetStream();
                        stream.ReadTimeout = 5000;
                        request = ReadAll(stream);
                        byte[] answer = Encoding.UTF8.GetBytes(Answer);
                        stream.Write(answer, 0, answer.Length);
                    }
                }
                catch (Exception) when (disposed)
                {
                    return;
                }
                catch (IOException)
                {
                    continue;
                }
                catch (SocketException)
                {
                    continue;
                }

                if (request == FocusRequest)
                {
                    OnWindow(w =>
                    {
                        if (w.WindowState == FormWindowState.Minimized) w.WindowState = FormWindowState.Normal;
                        w.Activate();
                    });
                }
                else if (request.StartsWith(MessageRequest, StringComparison.Ordinal))
                {
                    lock (pending) pending.Enqueue(request.Substring(MessageRequest.Length));
                    EventHandler handler = InstanceMessageReceived;
                    if (handler != null && !OnWindow(w => handler(this, EventArgs.Empty))) handler(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>Runs the step on the window's thread; false when there is no live window.</summary>
        bool OnWindow(Action<Form> step)
        {
            Form w = window;
            if (w == null || w.IsDisposed || !w.IsHandleCreated) return false;
            w.BeginInvoke(step, w);
            return true;
        }
    }

    public static class InstanceManager
    {
        /// <summary>Holds the calling thread for the given time (the launcher waits once every module has loaded).</summary>
        public static void LockThread(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }
    }
}
