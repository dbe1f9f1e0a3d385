// Plain in-process stand-in for the game's Photon master and game servers: lobbies, matchmaking, the game relay and time-outs.
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using PoolBall.Common.Contracts.ClientEvents.Codes;
using PoolBall.Common.Contracts.ClientOperations.Codes;
using UnityEngine;

namespace Server
{
    public static class PoolServer
    {
        /// <summary>Seconds of Time.realtimeSinceStartup a peer waits for the other side before its time-out event.</summary>
        private const float Timeout = 30f;

        private static readonly string[] lobbies = { "Berlin", "Las Vegas", "London", "Paris", "Sydney" };
        private static readonly int[] requiredGold = { 1000, 2000, 5000, 500, 10000 };
        private static readonly int[] fareGold = { 100, 200, 500, 50, 1000 };
        private static readonly List<Client> clients = new List<Client>();
        private static int games;

        private class Client
        {
            public PhotonPeer Peer;
            public string Lobby, GameId;
            public Dictionary<byte, object> Match;
            public Client Other;
            public bool Ready, Rematch;
            public float Since = -1;
            public ClientEventCode TimeoutEvent;
        }

        internal static void Attach(PhotonPeer peer)
        {
            if (Find(peer) == null)
            {
                clients.Add(new Client { Peer = peer });
            }
        }

        internal static void Detach(PhotonPeer peer)
        {
            Client c = Find(peer);
            if (c != null)
            {
                Leave(c);
                clients.Remove(c);
            }
        }

        /// <summary>Answers an operation, queueing the response and then any events.</summary>
        internal static bool Receive(PhotonPeer peer, byte code, Dictionary<byte, object> p)
        {
            Client c = Find(peer);
            if (c == null)
            {
                return false;
            }
            OperationResponse response = new OperationResponse { OperationCode = code };
            peer.Deliver(response);
            switch ((OperationCode)code)
            {
                case OperationCode.ListLobbyStats:
                    response.Parameters[255] = lobbies;
                    response.Parameters[254] = lobbies.Select(l => clients.Count(x => x.Lobby == l)).ToArray();
                    response.Parameters[253] = fareGold;
                    response.Parameters[252] = requiredGold;
                    break;
                case OperationCode.JoinLobby:
                    c.Lobby = (string)p[255];
                    break;
                case OperationCode.LeaveLobby:
                    Leave(c);
                    c.Lobby = null;
                    break;
                case OperationCode.StartMatchPlayer:
                    Leave(c);
                    c.Match = p;
                    Client waiting = clients.FirstOrDefault(x => x != c && x.Match != null && x.Other == null && x.Lobby == c.Lobby);
                    if (waiting == null)
                    {
                        Wait(c, ClientEventCode.MatchmakingServerTimeout);
                    }
                    else
                    {
                        string gameId = (++games).ToString();
                        Found(waiting, c, gameId, true);
                        Found(c, waiting, gameId, false);
                    }
                    break;
                case OperationCode.StopMatchPlayer:
                    Leave(c);
                    break;
                case OperationCode.MasterServerGameReady:
                    c.Ready = true;
                    Both(c, c.Other != null && c.Other.Ready, ClientEventCode.MasterServerGameOk, ClientEventCode.WaitingForBothSideReadyTimeout);
                    break;
                case OperationCode.JoinGame:
                    c.GameId = (string)p[255];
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
                        Send(c.Other, ClientEventCode.Gaming, p);
                    }
                    break;
                case OperationCode.Rematch:
                    c.Rematch = c.Other != null;
                    if (c.Rematch && c.Other.Rematch)
                    {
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
            return true;
        }

        /// <summary>Sends the time-out events that are due; a peer whose listener object is destroyed counts as gone.</summary>
        internal static void Tick()
        {
            foreach (Client c in clients.ToArray())
            {
                if (c.Peer.Listener is Object o && o == null)
                {
                    Detach(c.Peer);
                }
                else if (c.Since >= 0 && Time.realtimeSinceStartup - c.Since > Timeout)
                {
                    ClientEventCode e = c.TimeoutEvent;
                    Leave(c);
                    Send(c, e, null);
                }
            }
        }

        private static Client Find(PhotonPeer peer)
        {
            return clients.FirstOrDefault(c => c.Peer == peer);
        }

        private static void Found(Client to, Client other, string gameId, bool firstHit)
        {
            to.Other = other;
            to.Since = -1;
            Dictionary<byte, object> e = new Dictionary<byte, object>
            {
                { 255, "GameServer" }, { 254, gameId }, { 253, firstHit }, { 252, new byte[0][] },
                { 250, other.Match[254] }, { 249, other.Match[253] }, { 248, other.Match[252] },
            };
            if (other.Match.ContainsKey(255))
            {
                e[251] = other.Match[255];
            }
            Send(to, ClientEventCode.FoundMatchedPlayer, e);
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
                Leave(c.Other);
                Leave(c);
            }
        }

        private static void Wait(Client c, ClientEventCode timeout)
        {
            c.Since = Time.realtimeSinceStartup;
            c.TimeoutEvent = timeout;
        }

        private static void Leave(Client c)
        {
            if (c.Other != null && c.GameId != null)
            {
                Send(c.Other, ClientEventCode.OneSideLeaveGame, null);
            }
            if (c.Other != null)
            {
                c.Other.Other = null;
            }
            c.Other = null;
            c.Match = null;
            c.Ready = c.Rematch = false;
            c.Since = -1;
        }

        private static void Send(Client to, ClientEventCode code, Dictionary<byte, object> parameters)
        {
            to.Peer.Deliver(new EventData { Code = (byte)code, Parameters = parameters ?? new Dictionary<byte, object>() });
        }
    }
}
