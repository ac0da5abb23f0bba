/*
 * Carries protocol messages between debugger endpoints. The abstract base sets the
 * Valid/Update/Send/Dispose contract and turns a byte range into a message. The socket-backed
 * subclass frames each message as a 4-byte big-endian length followed by its serialized bytes.
 * Socket callbacks rebuild frames across reads and queue decoded messages under a lock, and
 * Update, called by the owner, drains that queue into onReceive on the calling thread. Each
 * complete incoming frame, even an empty one, refreshes LastPing; once none arrives for 30 seconds
 * Valid turns false and Send and Ping do nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Timers;
using System.Threading;
using Behave.Assets;
using System.Linq;

namespace Behave.Debugger
{
    /// <summary>
    /// Generic interface for sending or receiving protocol messages, either locally
    /// or over a remote network.
    /// </summary>
    internal abstract class Interface : IDisposable
    {
        public abstract bool Valid { get; }

        protected virtual void OnReceive(ProtocolMessage message) { }

        public virtual void Update() { }

        public virtual void Send(ProtocolMessage message) { }

        public virtual void Dispose() { }

        public static ProtocolMessage CreateMessage(byte[] data, int offset, int length)
        {
            using (var ms = new MemoryStream(data, offset, length))
            {
                // Decodes only the given slice as a MessageContainer and returns its inner
                // message, so bytes beyond length in an oversized buffer are ignored.
                return ((MessageContainer)new Serializer().Deserialize(ms, null, typeof(MessageContainer))).Message;
            }
        }
    }

    /// <summary>
    /// Message interface class for communicating over a remote network.
    /// </summary>
    internal class RemoteInterface : Interface
    {
        /// <summary>
        /// Seconds without a complete incoming frame before Valid turns false.
        /// </summary>
        public const float kRemoteInterfaceTimeout = 30f;

        private const int kBufferSize = 1024;
        private string m_Name;
        private Socket m_Socket;
        /// <summary>
        /// Reused by every read; a frame longer than this spans several callbacks.
        /// </summary>
        private byte[] m_Buffer = new byte[kBufferSize];
        private MemoryStream m_MessageStream;
        /// <summary>
        /// Payload length of the frame being read, or -1 while its 4-byte header is still being
        /// collected.
        /// </summary>
        private int m_MessageTarget = -1;
        /// <summary>
        /// Keeps header bytes across reads, since a read may end partway through the prefix.
        /// </summary>
        private MemoryStream m_MessageTargetStream;
        private DateTime m_LastPing;
        private System.Threading.Timer m_PingTimer;
        private Queue<ProtocolMessage> m_IncomingQueue = new Queue<ProtocolMessage>();
        /// <summary>
        /// Holds a prefix and its payload together so frames sent from different threads never
        /// interleave.
        /// </summary>
        private readonly object m_SendLock = new object();

        public ProtocolMessageHandler onReceive;

        public RemoteInterface(Socket socket, ProtocolMessageHandler receiveHandler = null, bool keepAlive = false)
        {
            m_Socket = socket;
            onReceive = receiveHandler;
            try
            {
                // The peer's host name or first alias becomes the display name; a failed lookup
                // falls back to a fixed label.
                var client = Dns.GetHostEntry(((IPEndPoint)m_Socket.RemoteEndPoint).Address);
                m_Name = string.Format("{0}:{1}", client.Aliases.Length > 0 ? client.Aliases[0] : client.HostName,
                                        ((IPEndPoint)m_Socket.RemoteEndPoint).Port);
            }
            catch (SocketException)
            {
                m_Name = "Unconnected interface";
            }
            m_MessageStream = new MemoryStream();
            m_MessageTargetStream = new MemoryStream(4);
            // Starts the timeout clock, so a new interface stays Valid for 30 seconds before any
            // traffic arrives.
            LastPing = DateTime.Now;
            BeginReceive();
            if (keepAlive)
                BeginPing();
        }


        public DateTime LastPing
        {
            get
            {
                // Locked because the receive callback writes this while other threads read it
                // through Valid.
                lock (m_Socket)
                    return m_LastPing;
            }
            private set
            {
                lock (m_Socket)
                    m_LastPing = value;
            }
        }

        public override bool Valid
        {
            get { return m_Socket.Connected && (DateTime.Now - LastPing).TotalSeconds < kRemoteInterfaceTimeout; }
        }

        private void BeginReceive()
        {
            m_Socket.BeginReceive(m_Buffer, 0, kBufferSize, SocketFlags.None, OnThreadedReceive, m_Socket);
        }

        private void BeginPing()
        {
            const int milliseconds = 10000;
            // Fires after 10 seconds and then every 10 seconds, well inside the 30-second timeout.
            m_PingTimer = new System.Threading.Timer(DoPing, null, milliseconds, milliseconds);
        }

        private void DoPing(object state)
        {
            // Once invalid, the timer stops itself and is never restarted.
            if (!Valid)
            {
                m_PingTimer.Dispose();
                return;
            }
            // Goes through Send, so it is framed like any other message, unlike the empty frame
            // written by Ping().
            Send(new Ping());
        }

        private void OnThreadedReceive(IAsyncResult result)
        {
            if (!result.IsCompleted)
                return;

            int sizeRead;
            // No new receive is posted after an exception or a zero-byte read, so input stops for
            // good.
            try { sizeRead = m_Socket.EndReceive(result); } catch (Exception) { return; } // closed or reset: stop receiving
            if (sizeRead <= 0)
                return;
            var offset = 0;
            var byteCount = 0;
            while (offset < sizeRead)
            {
                if (m_MessageTarget < 0)
                {
                    // Takes only what the header still needs: with 2 header bytes already held and
                    // a 9-byte read, this takes 2 and leaves 7 for the payload.
                    byteCount = Math.Min(sizeRead - offset, 4 - (int)m_MessageTargetStream.Position);
                    m_MessageTargetStream.Write(m_Buffer, offset, byteCount);
                    if (m_MessageTargetStream.Position == 4)
                    {
                        m_MessageTarget = IPAddress.NetworkToHostOrder(
                            BitConverter.ToInt32(m_MessageTargetStream.GetBuffer(), 0));
                        m_MessageTargetStream.Position = 0;
                        // A negative length is treated as a broken stream and ends the connection.
                        if (m_MessageTarget < 0)
                        {
                            m_Socket.Close();
                            return;
                        }
                    }
                }
                else
                {
                    // For a zero-length frame this takes no bytes and the frame completes at once,
                    // only refreshing LastPing.
                    byteCount = Math.Min(sizeRead - offset, m_MessageTarget - (int)m_MessageStream.Position);
                    m_MessageStream.Write(m_Buffer, offset, byteCount);
                    if (m_MessageStream.Position == m_MessageTarget)
                    {
                        if (m_MessageTarget > 0)
                        {
                            // GetBuffer may be longer than the payload, so exactly m_MessageTarget
                            // bytes are decoded before the stream is emptied for the next frame.
                            PushIncoming(m_MessageStream.GetBuffer(), 0, m_MessageTarget);
                            m_MessageStream.Position = 0;
                            m_MessageStream.SetLength(0);
                        }
                        m_MessageTarget = -1;
                        LastPing = DateTime.Now;
                    }
                }
                offset += byteCount;
            }
            // Re-armed only after the whole chunk is parsed, so callbacks never overlap on the
            // shared buffer and framing state.
            BeginReceive();
        }

        private void PushIncoming(ProtocolMessage message)
        {
            lock (m_IncomingQueue)
                m_IncomingQueue.Enqueue(message);
        }

        private void PushIncoming(byte[] data, int offset, int length)
        {
            PushIncoming(CreateMessage(data, offset, length));
        }

        private ProtocolMessage PullIncoming()
        {
            lock (m_IncomingQueue)
                if (m_IncomingQueue.Count > 0)
                    return m_IncomingQueue.Dequeue();
            return null;
        }

        public override void Update()
        {
            // Pulls until the queue is empty, so messages queued by the callback during this loop
            // are handled in the same call.
            for (var message = PullIncoming(); message != null; message = PullIncoming())
                OnReceive(message);
        }

        protected override void OnReceive(ProtocolMessage message)
        {
            if (onReceive != null)
                onReceive(message, this);
        }

        public override void Send(ProtocolMessage message)
        {
            // Messages sent while invalid are silently dropped.
            if (!Valid)
                return;
            var data = message.GetBytes();
            lock (m_SendLock)
            {
                // Network byte order, matching what OnThreadedReceive reads; a 300-byte payload
                // sends 00 00 01 2C.
                m_Socket.Send(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(data.Length)));
                m_Socket.Send(data, 0, data.Length, SocketFlags.None);
            }
        }

        public void Ping()
        {
            if (!Valid)
                return;
            lock (m_SendLock)
                m_Socket.Send(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(0)));
        }

        public override void Dispose()
        {
            m_Socket.Close();
        }

        public override string ToString()
        {
            return m_Name + (Valid ? string.Empty : " (invalid)");
        }
    }
}
