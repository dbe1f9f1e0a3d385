// Plain stand-in for the Photon client (ExitGames.Client.Photon): a peer talks to the in-process Server.PoolServer and dials nothing.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol
    {
        Udp
    }

    public enum DebugLevel
    {
    }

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
        private readonly Queue<object> inbox = new Queue<object>();

        public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType)
        {
            Listener = listener;
        }

        public virtual bool Connect(string serverAddress, string applicationName)
        {
            Server.PoolServer.Attach(this);
            inbox.Enqueue(StatusCode.Connect);
            return true;
        }

        public virtual void Disconnect()
        {
            Server.PoolServer.Detach(this);
            inbox.Enqueue(StatusCode.Disconnect);
        }

        public virtual bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
        {
            return Server.PoolServer.Receive(this, customOpCode, customOpParameters ?? new Dictionary<byte, object>());
        }

        /// <summary>Runs the server's timers, then hands what was queued before this call to the listener.</summary>
        public virtual void Service()
        {
            Server.PoolServer.Tick();
            for (int n = inbox.Count; n > 0; n--)
            {
                object message = inbox.Dequeue();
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
                    Listener.OnStatusChanged((StatusCode)message);
                }
            }
        }

        internal void Deliver(object message)
        {
            inbox.Enqueue(message);
        }
    }
}
