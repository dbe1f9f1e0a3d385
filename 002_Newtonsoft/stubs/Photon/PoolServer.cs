// Plain stand-in for the game's Photon master and game servers: lobbies, matchmaking, the game relay and time-outs, for the peers
// of this process and, once started, for those of other hosts connecting on loopback (Start; ExitGames.Client.Photon.Wire).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;
using PoolBall.Common.Contracts.ClientEvents.Codes;
using PoolBall.Common.Contracts.ClientOperations.Codes;
using UnityEngine;

namespace Server
{
    public static class PoolServer
    {
        /// <summary>Seconds a peer waits for the other side before its time-out event, on its own game's clock
        /// (Time.realtimeSinceStartup of its host, which a connection's messages carry).</summary>
        private const float Timeout = 30f;

        /// <summary>
        /// These three arrays are read by index together: "Paris" at index 3 needs 500 gold and
        /// charges 50.
        /// </summary>
        private static readonly string[] lobbies = { "Berlin", "Las Vegas", "London", "Paris", "Sydney" };
        private static readonly int[] requiredGold = { 1000, 2000, 5000, 500, 10000 };
        private static readonly int[] fareGold = { 100, 200, 500, 50, 1000 };
        private static readonly List<Client> clients = new List<Client>();
        /// <summary>
        /// Counts paired matches; each pair's game id is the new count as text, starting at "1".
        /// </summary>
        private static int games;
        private static TcpListener listener;

        /// <summary>All state is guarded by the lock on clients: a connection's thread and the game's frames both come here.</summary>
        private class Client
        {
            /// <summary>
            /// Null for a remote connection, which is reached only through Deliver.
            /// </summary>
            public PhotonPeer Peer;
            public Action<object> Deliver;
            /// <summary>
            /// The clock of the host this peer runs on. Wait records it, and Expire compares
            /// against it.
            /// </summary>
            public float Now;
            public string Lobby, GameId;
            public Dictionary<byte, object> Match;
            public Client Other;
            /// <summary>
            /// Since is the Now at which a wait began; -1 means the client is not waiting for
            /// anything.
            /// </summary>
            public bool Ready, Rematch;
            public float Since = -1;
            public ClientEventCode TimeoutEvent;
        }

        /// <summary>Serves other hosts on loopback (once) and answers the address they set as PHOTON_SERVER.</summary>
        public static string Start()
        {
            lock (clients)
            {
                if (listener == null)
                {
                    // Port 0 lets the system pick the port. Start reports that port as part of the
                    // address it returns.
                    listener = new TcpListener(IPAddress.Loopback, 0);
                    listener.Start();
                    new Thread(Accept) { IsBackground = true }.Start();
                }
                return "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            }
        }

        private static void Accept()
        {
            while (true)
            {
                TcpClient tcp = listener.AcceptTcpClient();
                // Nagle's delay is turned off so small messages are sent at once.
                tcp.NoDelay = true;
                new Thread(() => Serve(tcp.GetStream())) { IsBackground = true }.Start();
            }
        }

        /// <summary>A connection is one peer: each message sets its clock and runs its time-out; all but a Ping are answered.</summary>
        private static void Serve(NetworkStream stream)
        {
            // A remote client has no Peer, so Find never matches it and Tick skips it. Only its
            // own messages advance its clock and time-outs.
            Client c = new Client { Deliver = m => Write(stream, m) };
            lock (clients)
            {
                clients.Add(c);
            }
            Wire.ReadAll(new BinaryReader(stream), m =>
            {
                lock (clients)
                {
                    // The time-out check runs before the operation on the sender's clock, so a
                    // later Wait in Answer starts from that clock.
                    Expire(c, m.Clock);
                    if (m.Code != (byte)OperationCode.Ping)
                    {
                        Answer(c, m.Code, m.Parameters);
                    }
                }
            });
            // When the read loop returns, the connection counts as gone: its partner is told and
            // the client is dropped.
            lock (clients)
            {
                Leave(c);
                clients.Remove(c);
            }
            stream.Dispose();
        }

        private static void Write(Stream stream, object message)
        {
            try
            {
                // Events are written with kind 1 and responses with kind 0, each with its code and
                // parameters.
                if (message is EventData e)
                {
                    Wire.Write(stream, 1, e.Code, 0, e.Parameters);
                }
                else
                {
                    OperationResponse r = (OperationResponse)message;
                    Wire.Write(stream, 0, r.OperationCode, 0, r.Parameters);
                }
            }
            catch (IOException)
            {
            }
        }

        internal static void Attach(PhotonPeer peer)
        {
            lock (clients)
            {
                // Attaching the same peer twice adds only one client.
                if (Find(peer) == null)
                {
                    clients.Add(new Client { Peer = peer, Deliver = peer.Deliver });
                }
            }
        }

        internal static void Detach(PhotonPeer peer)
        {
            lock (clients)
            {
                Client c = Find(peer);
                if (c != null)
                {
                    // Leave runs before removal so a partner in a game still gets
                    // OneSideLeaveGame.
                    Leave(c);
                    clients.Remove(c);
                }
            }
        }

        /// <summary>An operation of a peer of this process, on this game's clock.</summary>
        internal static bool Receive(PhotonPeer peer, byte code, Dictionary<byte, object> parameters)
        {
            lock (clients)
            {
                Client c = Find(peer);
                if (c != null)
                {
                    c.Now = Time.realtimeSinceStartup;
                    Answer(c, code, parameters);
                }
                // False means the peer was never attached, and nothing was answered.
                return c != null;
            }
        }

        /// <summary>Answers an operation, sending the response and then any events.</summary>
        private static void Answer(Client c, byte code, Dictionary<byte, object> parameters)
        {
            OperationResponse response = new OperationResponse { OperationCode = code };
            if ((OperationCode)code == OperationCode.ListLobbyStats)
            {
                // Lobby names, the number of clients in each, the fares and the gold needed, all
                // in the same order. Clients of every host are counted.
                response.Parameters[255] = lobbies;
                response.Parameters[254] = lobbies.Select(l => clients.Count(x => x.Lobby == l)).ToArray();
                response.Parameters[253] = fareGold;
                response.Parameters[252] = requiredGold;
            }
            // The response goes out before any event this operation causes.
            c.Deliver(response);
            switch ((OperationCode)code)
            {
                case OperationCode.JoinLobby:
                    // The parameter at 255 must be a string; any other type throws
                    // InvalidCastException.
                    c.Lobby = (string)parameters[255];
                    break;
                case OperationCode.LeaveLobby:
                    Leave(c);
                    c.Lobby = null;
                    break;
                case OperationCode.StartMatchPlayer:
                    // Any earlier pairing or wait is dropped first, so a client is in at most one
                    // match request.
                    Leave(c);
                    c.Match = parameters;
                    // A partner must be another client with a match request, no partner yet and
                    // the same lobby. Two clients with no lobby also match.
                    Client waiting = clients.FirstOrDefault(x => x != c && x.Match != null && x.Other == null && x.Lobby == c.Lobby);
                    if (waiting == null)
                    {
                        Wait(c, ClientEventCode.MatchmakingServerTimeout);
                    }
                    else
                    {
                        string gameId = (++games).ToString();
                        // The client that waited gets firstHit true and the newcomer false. Both
                        // get the same game id.
                        Found(waiting, c, gameId, true);
                        Found(c, waiting, gameId, false);
                    }
                    break;
                case OperationCode.StopMatchPlayer:
                    Leave(c);
                    break;
                case OperationCode.MasterServerGameReady:
                    c.Ready = true;
                    // The pair is ready only when the partner has also sent its ready. Otherwise
                    // this client waits and may time out.
                    Both(c, c.Other != null && c.Other.Ready, ClientEventCode.MasterServerGameOk, ClientEventCode.WaitingForBothSideReadyTimeout);
                    break;
                case OperationCode.JoinGame:
                    c.GameId = (string)parameters[255];
                    // Pairing on the game server uses the game id alone, since the master pairing
                    // was already cleared by Both.
                    c.Other = clients.FirstOrDefault(x => x != c && x.GameId == c.GameId);
                    if (c.Other != null)
                    {
                        c.Other.Other = c;
                    }
                    Both(c, c.Other != null, ClientEventCode.GameServerGameOk, ClientEventCode.WaitingForOtherSideJoinTimeout);
                    break;
                case OperationCode.Gaming:
                    if (c.Other != null)
                    {
                        Send(c.Other, ClientEventCode.Gaming, parameters);
                    }
                    break;
                case OperationCode.Rematch:
                    // Asking for a rematch counts only while a partner is present.
                    c.Rematch = c.Other != null;
                    if (c.Rematch && c.Other.Rematch)
                    {
                        // Both flags are cleared first, so a further request starts a new round.
                        c.Rematch = c.Other.Rematch = false;
                        Send(c, ClientEventCode.BothSideAgreeRematch, null);
                        Send(c.Other, ClientEventCode.BothSideAgreeRematch, null);
                    }
                    else if (c.Rematch)
                    {
                        Send(c.Other, ClientEventCode.OneSideRematch, null);
                    }
                    break;
            }
        }

        /// <summary>Sends the time-out events due to this process's peers; a peer whose listener object is destroyed counts as gone.</summary>
        internal static void Tick()
        {
            lock (clients)
            {
                // A snapshot is used because Detach removes clients from the list during the loop.
                // Detach takes the same lock again, which the same thread may do.
                foreach (Client c in clients.Where(x => x.Peer != null).ToArray())
                {
                    // A listener that is a Unity object and now compares equal to null makes the
                    // peer count as detached.
                    if (c.Peer.Listener is UnityEngine.Object o && o == null)
                    {
                        Detach(c.Peer);
                    }
                    else
                    {
                        Expire(c, Time.realtimeSinceStartup);
                    }
                }
            }
        }

        private static void Expire(Client c, float now)
        {
            c.Now = now;
            // With Since at 10 and now 40.5, 30.5 is over 30 and the event fires. At exactly 40 it
            // does not fire yet.
            if (c.Since >= 0 && now - c.Since > Timeout)
            {
                ClientEventCode timeoutEvent = c.TimeoutEvent;
                // Leave resets Since to -1, so the event is sent once per wait; it also tells a
                // partner in a game.
                Leave(c);
                Send(c, timeoutEvent, null);
            }
        }

        private static Client Find(PhotonPeer peer)
        {
            return clients.FirstOrDefault(c => c.Peer == peer);
        }

        private static void Found(Client to, Client other, string gameId, bool firstHit)
        {
            to.Other = other;
            // Finding a partner cancels the matchmaking time-out.
            to.Since = -1;
            Dictionary<byte, object> parameters = new Dictionary<byte, object>
            {
                { 255, "GameServer" }, { 254, gameId }, { 253, firstHit }, { 252, new byte[0][] },
                { 250, other.Match[254] }, { 249, other.Match[253] }, { 248, other.Match[252] },
            };
            // Key 255 is optional in a match request. Keys 252 to 254 must be present, or a
            // KeyNotFoundException is thrown.
            if (other.Match.ContainsKey(255))
            {
                parameters[251] = other.Match[255];
            }
            Send(to, ClientEventCode.FoundMatchedPlayer, parameters);
        }

        /// <summary>When both sides are there, sends them the event and ends the pairing on the master; else c waits.</summary>
        private static void Both(Client c, bool both, ClientEventCode ok, ClientEventCode timeout)
        {
            if (!both)
            {
                Wait(c, timeout);
                return;
            }
            foreach (Client x in new[] { c, c.Other })
            {
                x.Since = -1;
                Send(x, ok, null);
            }
            if (ok == ClientEventCode.MasterServerGameOk)
            {
                // The partner is left first because Leave(c) clears c.Other. This ends the master
                // pairing, so JoinGame can pair by game id.
                Leave(c.Other);
                Leave(c);
            }
        }

        private static void Wait(Client c, ClientEventCode timeout)
        {
            c.Since = c.Now;
            c.TimeoutEvent = timeout;
        }

        private static void Leave(Client c)
        {
            // OneSideLeaveGame goes only to a partner in a game, meaning GameId is set; GameId
            // itself is never cleared here.
            if (c.Other != null && c.GameId != null)
            {
                Send(c.Other, ClientEventCode.OneSideLeaveGame, null);
            }
            if (c.Other != null)
            {
                // The partner's back-link is cleared too, so neither side points at the other
                // afterwards.
                c.Other.Other = null;
            }
            c.Other = null;
            c.Match = null;
            c.Ready = c.Rematch = false;
            c.Since = -1;
        }

        private static void Send(Client to, ClientEventCode code, Dictionary<byte, object> parameters)
        {
            // A null parameter set becomes an empty dictionary, so every event carries one.
            to.Deliver(new EventData { Code = (byte)code, Parameters = parameters ?? new Dictionary<byte, object>() });
        }
    }
}
