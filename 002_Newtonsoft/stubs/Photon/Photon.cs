// Plain stand-in for the Photon client (ExitGames.Client.Photon): a peer talks to the in-process Server.PoolServer, or, with the
// setting PHOTON_SERVER (host:port), to the one another host serves on loopback (Wire below is that connection's encoding).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// The peer's constructor takes a protocol but does not keep it, so this value only fills the
    /// parameter.
    /// </summary>
    public enum ConnectionProtocol
    {
        Udp
    }

    public enum DebugLevel
    {
    }

    /// <summary>
    /// Connect, Disconnect and Exception are the only values the peer below queues.
    /// </summary>
    public enum StatusCode
    {
        Connect,
        Disconnect,
        Exception,
        DisconnectByServer,
        DisconnectByServerUserLimit,
        DisconnectByServerLogic,
        TimeoutDisconnect
    }

    public interface IPhotonPeerListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnOperationResponse(OperationResponse operationResponse);
        void OnStatusChanged(StatusCode statusCode);
        void OnEvent(EventData eventData);
    }

    /// <summary>
    /// Responses built from a connection carry only OperationCode and Parameters; ReturnCode and
    /// DebugMessage keep their defaults.
    /// </summary>
    public class OperationResponse
    {
        public byte OperationCode;
        public short ReturnCode;
        public string DebugMessage;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();
    }

    public class EventData
    {
        public byte Code;
        public Dictionary<byte, object> Parameters;
    }

    public class PhotonPeer
    {
        internal readonly IPhotonPeerListener Listener;
        /// <summary>
        /// Both the game thread and, for a remote server, the reader thread add to this queue, so
        /// it must be concurrent; Service is the one reader.
        /// </summary>
        private readonly ConcurrentQueue<object> inbox = new ConcurrentQueue<object>();
        /// <summary>
        /// Non-null only while a remote connection is open; OpCustom and Service check it to choose
        /// between the wire and Server.PoolServer.
        /// </summary>
        private Stream server;

        public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType)
        {
            Listener = listener;
        }

        /// <summary>The given address is unused: the server is this process's, or the one PHOTON_SERVER names.</summary>
        public virtual bool Connect(string serverAddress, string applicationName)
        {
            // The setting is read on every call, so whether this peer uses the in-process server
            // or a remote one depends on the environment at connect time.
            string address = Environment.GetEnvironmentVariable("PHOTON_SERVER");
            if (string.IsNullOrEmpty(address))
            {
                Server.PoolServer.Attach(this);
            }
            else if (server == null)
            {
                // A repeated Connect while a remote connection is open opens no second socket, yet
                // still queues another Connect status below.
                try
                {
                    // Only SocketException is caught; the setting must split at ':' into a host
                    // and an integer port.
                    TcpClient tcp = new TcpClient(address.Split(':')[0], int.Parse(address.Split(':')[1])) { NoDelay = true };
                    server = tcp.GetStream();
                }
                catch (SocketException)
                {
                    // The failure reaches the listener as an Exception status on its next Service,
                    // not as a thrown exception.
                    inbox.Enqueue(StatusCode.Exception);
                    return false;
                }
                BinaryReader reader = new BinaryReader(server);
                // A background thread does not keep the process alive. Kind 0 becomes an
                // OperationResponse and any other kind an EventData, both queued for Service.
                new Thread(() => Wire.ReadAll(reader, m => inbox.Enqueue(m.Kind == 0
                    ? new OperationResponse { OperationCode = m.Code, Parameters = m.Parameters }
                    : new EventData { Code = m.Code, Parameters = m.Parameters }))) { IsBackground = true }.Start();
            }
            // Queued rather than raised, so the listener learns of the connection on the game
            // thread during its next Service.
            inbox.Enqueue(StatusCode.Connect);
            return true;
        }

        public virtual void Disconnect()
        {
            // Detach is called in both modes. A Disconnect status is queued even if no connection
            // was open.
            Server.PoolServer.Detach(this);
            server?.Dispose();
            server = null;
            inbox.Enqueue(StatusCode.Disconnect);
        }

        public virtual bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
        {
            if (server != null)
            {
                return Send(customOpCode, customOpParameters);
            }
            // The in-process server gets an empty dictionary in place of null, and its result is
            // returned.
            return Server.PoolServer.Receive(this, customOpCode, customOpParameters ?? new Dictionary<byte, object>());
        }

        /// <summary>Runs the server's timers (a remote server's with a Ping carrying this game's clock), then hands what was queued
        /// before this call to the listener: responses and events reach the game on its own thread, as with Photon.</summary>
        public virtual void Service()
        {
            if (server != null)
            {
                // Code 0 with no parameters acts as the ping that carries the clock; if it fails,
                // Send marks the connection lost.
                Send(0, null);
            }
            else
            {
                Server.PoolServer.Tick();
            }
            // The count is taken first, so messages queued while listeners run wait for the next
            // Service. With 3 queued and a listener adding one, this call hands over exactly 3.
            for (int n = inbox.Count; n > 0 && inbox.TryDequeue(out object message); n--)
            {
                if (message is EventData e)
                {
                    Listener.OnEvent(e);
                }
                else if (message is OperationResponse r)
                {
                    Listener.OnOperationResponse(r);
                }
                else
                {
                    // Anything that is neither an event nor a response is a boxed StatusCode.
                    Listener.OnStatusChanged((StatusCode)message);
                }
            }
        }

        internal void Deliver(object message)
        {
            inbox.Enqueue(message);
        }

        /// <summary>Sends an operation stamped with this game's clock; a connection the server closed counts as lost.</summary>
        private bool Send(byte code, Dictionary<byte, object> parameters)
        {
            try
            {
                // Kind 0 marks an operation; the clock is seconds since the game started.
                Wire.Write(server, 0, code, UnityEngine.Time.realtimeSinceStartup, parameters);
                return true;
            }
            catch (IOException)
            {
                server = null;
                // The queued Disconnect tells the listener on its next Service, and server is now
                // null, so OpCustom and Service take their in-process branches.
                inbox.Enqueue(StatusCode.Disconnect);
                return false;
            }
        }
    }

    /// <summary>
    /// The stand-in's protocol on a connection: a message is its kind (0 an operation or its response, 1 an event), code, the
    /// sender's clock (the server sends 0) and parameters; a value is a type tag (an array: 255 and its element's tag, null: 254)
    /// and its data. It carries the types the game and the server send.
    /// </summary>
    internal static class Wire
    {
        /// <summary>
        /// One decoded message. The peer's handler uses Kind, Code and Parameters; it reads Clock
        /// but does not use it.
        /// </summary>
        internal struct Message
        {
            public byte Kind, Code;
            public float Clock;
            public Dictionary<byte, object> Parameters;
        }

        /// <summary>
        /// A value's tag is its type's index in this array, for example int is 1 and byte is 4, so
        /// readers must keep the same order.
        /// </summary>
        private static readonly Type[] types = { typeof(string), typeof(int), typeof(bool), typeof(float), typeof(byte) };
        private static readonly Func<BinaryReader, object>[] readers =
        {
            r => r.ReadString(), r => r.ReadInt32(), r => r.ReadBoolean(), r => r.ReadSingle(), r => r.ReadByte()
        };

        internal static void Write(Stream stream, byte kind, byte code, float clock, Dictionary<byte, object> parameters)
        {
            // The whole message is built in memory and written with one stream call.
            MemoryStream buffer = new MemoryStream();
            BinaryWriter w = new BinaryWriter(buffer);
            w.Write(kind);
            w.Write(code);
            w.Write(clock);
            // The count is a single byte and so are keys, so a message holds at most 255
            // parameters.
            w.Write((byte)(parameters?.Count ?? 0));
            foreach (KeyValuePair<byte, object> p in parameters ?? new Dictionary<byte, object>())
            {
                w.Write(p.Key);
                WriteValue(w, p.Value);
            }
            stream.Write(buffer.GetBuffer(), 0, (int)buffer.Length);
        }

        /// <summary>Hands each message read to the handler until the connection ends.</summary>
        internal static void ReadAll(BinaryReader r, Action<Message> handler)
        {
            // The loop ends only when the stream fails or is disposed, which is how Disconnect's
            // Dispose stops the reader thread.
            try
            {
                while (true)
                {
                    // Fields are read in the order Write wrote them: kind, code, clock, then the
                    // parameter count.
                    Message m = new Message { Kind = r.ReadByte(), Code = r.ReadByte(), Clock = r.ReadSingle(), Parameters = new Dictionary<byte, object>() };
                    for (int n = r.ReadByte(); n > 0; n--)
                    {
                        m.Parameters[r.ReadByte()] = ReadValue(r);
                    }
                    handler(m);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
            }
        }

        private static void WriteValue(BinaryWriter w, object value)
        {
            // The type tag comes first, then the data. A null writes only tag 254, since no case
            // below matches it.
            WriteType(w, value?.GetType());
            switch (value)
            {
                case string s: w.Write(s); break;
                case int i: w.Write(i); break;
                case bool b: w.Write(b); break;
                case float f: w.Write(f); break;
                case byte b: w.Write(b); break;
                // An array writes its length, then each element with its own tag, so int[] {7, 8}
                // becomes 255, 1, length 2, then 1 and 7, then 1 and 8.
                case Array a:
                    w.Write(a.Length);
                    foreach (object x in a)
                    {
                        WriteValue(w, x);
                    }
                    break;
            }
        }

        private static void WriteType(BinaryWriter w, Type t)
        {
            if (t != null && t.IsArray)
            {
                w.Write((byte)255);
                // This recurses for nested arrays, so int[][] writes 255, 255, 1.
                WriteType(w, t.GetElementType());
            }
            else
            {
                w.Write(t == null ? (byte)254 : (byte)Array.IndexOf(types, t));
            }
        }

        private static Type ReadType(BinaryReader r)
        {
            byte tag = r.ReadByte();
            // This mirrors WriteType: each 255 wraps the type read after it in one array level.
            return tag == 255 ? ReadType(r).MakeArrayType() : tag == 254 ? null : types[tag];
        }

        private static object ReadValue(BinaryReader r)
        {
            Type t = ReadType(r);
            if (t == null || !t.IsArray)
            {
                // A scalar is read by the reader at its type's index in types.
                return t == null ? null : readers[Array.IndexOf(types, t)](r);
            }
            // The array is created with the element type named by its tag, so it comes back typed,
            // for example as int[] and not object[].
            Array a = Array.CreateInstance(t.GetElementType(), r.ReadInt32());
            for (int i = 0; i < a.Length; i++)
            {
                a.SetValue(ReadValue(r), i);
            }
            return a;
        }
    }
}
