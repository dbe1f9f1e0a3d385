/*
 * Tests online play against a second player that the test drives itself. `RawPeer` connects a raw
 * Photon peer to an in-process server and waits in a lobby. Each operation it sends is followed by
 * a lobby-list request, so it can block until the server has answered both. Game-side steps run
 * through the harness's wait, tap and click commands, so the two sides take turns on one thread.
 * The relay commands the peer sends stand in for a rival's shots. The events it collects show what
 * the game sent, and the tests check matchmaking, lobby listing, the turn timer, quitting and gold
 * stakes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Example;
using ExitGames.Client.Photon;
using GameStates;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class VSTests
    {
        /// <summary>A second player: a raw peer on a connection to this process's Photon server, as a second host's, driven by the test.</summary>
        class RawPeer : IPhotonPeerListener
        {
            public readonly PhotonPeer Peer;
            public readonly List<EventData> Events = new List<EventData>();
            /// <summary>
            /// Counts operation responses; Op compares it before and after sending to know when
            /// both of its requests have been answered.
            /// </summary>
            int answers;

            /// <summary>Connects and waits for a match in Paris.</summary>
            public RawPeer()
            {
                // The server address is set only around Connect, so this peer connects to the
                // in-process server started here.
                Environment.SetEnvironmentVariable("PHOTON_SERVER", Server.PoolServer.Start());
                Peer = new PhotonPeer(this, ConnectionProtocol.Udp);
                Peer.Connect("", "MasterServer");
                Environment.SetEnvironmentVariable("PHOTON_SERVER", null);
                Op(8, new Dictionary<byte, object> { { 255, "Paris" } });
                Op(22, new Dictionary<byte, object> { { 254, "Rival" }, { 252, 2 }, { 253, "3" } });
            }

            /// <summary>Sends an operation, then a lobby list, and waits for the list: the server has then done the operation and
            /// what it sent this peer before has arrived.</summary>
            public void Op(byte code, Dictionary<byte, object> parameters = null)
            {
                int seen = answers;
                Peer.OpCustom(code, parameters ?? new Dictionary<byte, object>(), true);
                Peer.OpCustom(7, new Dictionary<byte, object>(), true);
                // Each request gets one response, so two more means both have arrived. Service
                // pumps the peer's callbacks on this thread. After about 1000 one-millisecond
                // sleeps the loop gives up without failing.
                for (int i = 0; i < 1000 && answers < seen + 2; i++)
                {
                    Thread.Sleep(1);
                    Peer.Service();
                }
            }

            public void DebugReturn(DebugLevel level, string message)
            {
            }

            public void OnOperationResponse(OperationResponse operationResponse)
            {
                answers++;
            }

            public void OnStatusChanged(StatusCode statusCode)
            {
            }

            public void OnEvent(EventData eventData)
            {
                Events.Add(eventData);
            }

            /// <summary>Sends an in-game command to the relay and lets the game take it.</summary>
            public void Gaming(string command, string data = null, float[][] balls = null)
            {
                Op(11, new Dictionary<byte, object> { { 255, command }, { 254, data }, { 252, balls } });
                // The wait lets the game process the relayed command before the test asserts.
                Program.Execute("wait 0.1");
            }

            public List<string> Commands()
            {
                // The round trip through Op makes sure every event sent before it has arrived.
                // Events with code 7 are the game's in-game commands, read from their 255
                // parameter.
                Op(7);
                return Events.Where(e => e.Code == 7).Select(e => (string)e.Parameters[255]).ToList();
            }
        }

        static void StartToRooms()
        {
            Game.NewDataDir();
            Game.StartToMenu();
            Program.Execute("call MenuScene.OnClick Mode3");
        }

        /// <summary>Matches the player with a rival in Paris (the rival breaks) and both join the game.</summary>
        static RawPeer Match()
        {
            // The rival connects first, so it is already waiting in the lobby when the player
            // selects it.
            RawPeer rival = new RawPeer();
            StartToRooms();
            Program.Execute("call RoomMoBe.Select");
            Program.Execute("wait 2");
            rival.Op(24);
            Program.Execute("wait 1");
            // The value sent back comes from the first event the rival received.
            rival.Op(10, new Dictionary<byte, object> { { 255, rival.Events[0].Parameters[254] } });
            Program.Execute("wait 0.1");
            return rival;
        }

        static void AssertText(string key, string path)
        {
            // The expected text is looked up under the VSCommon key, so the check does not depend
            // on the language in use.
            Assert.Equal(Language.LanguageService.Instance.GetFromFile("VSCommon", key), Program.Find(path).GetComponent<Text>().text);
        }

        [Fact]
        public void MenuOpensLobbyListOfServerLobbiesAndBackReturns()
        {
            StartToRooms();
            Assert.Equal("VSSelectRoom", SceneManager.GetActiveScene().name);
            // Five lobbies are listed in ascending minimum-chip order.
            Assert.Equal(new[] { "500", "1000", "2000", "5000", "10000" }, Engine.Active<RoomMoBe>().Select(r => r.MinChipText.text));
            Program.Execute("back");
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
        }

        [Fact]
        public void ARefreshedListScalesItsOwnRoomsOnScrollAndFewerLobbiesKeepTheFixedOrder()
        {
            StartToRooms();
            ScrollRect scroll = Engine.Active<RoomManageMoBe>().Single().RoomScrollRect;
            // Scrolling rescales the room entries. After a reset and a refetch of lobby stats, the
            // same scroll must give the same scales.
            scroll.onValueChanged.Invoke(Vector2.zero);
            float[] scales = Engine.Active<RoomMoBe>().Select(r => r.transform.localScale.x).ToArray();
            Program.Execute("call RoomManageMoBe.Intial");
            Program.Execute("call RoomManageMoBe.LobbyStatsGet");
            Program.Execute("wait 0.1");
            scroll.onValueChanged.Invoke(Vector2.zero);
            Assert.Equal(scales, Engine.Active<RoomMoBe>().Select(r => r.transform.localScale.x));
            Program.Execute("call RoomManageMoBe.Intial");
            // Lobby stats come in as parallel arrays. Given London at 5000 and Paris at 500, the
            // list still shows 500 before 5000, its fixed order rather than the order received.
            VSSelectRoomController.Instance.OnLobbyStats(new[] { "London", "Paris" }, new[] { 0, 0 }, new[] { 5000, 500 }, new[] { 250, 50 });
            Assert.Equal(new[] { "500", "5000" }, Engine.Active<RoomMoBe>().Select(r => r.MinChipText.text));
        }

        [Fact]
        public void RoomNeedingMoreGoldShowsNeedGoldTip()
        {
            StartToRooms();
            // 100 gold is below the lowest listed minimum of 500, so the room cannot be entered
            // and the scene stays.
            GameDataManager.GameData.Gold = 100;
            Program.Execute("call RoomMoBe.Select");
            Assert.True(Program.Find("cvs_Tip/Tip_NeedChips").activeSelf);
            Assert.Equal("VSSelectRoom", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void WaitingPeerInSameLobbyIsMatchedAndBothLoadMain()
        {
            RawPeer rival = new RawPeer();
            StartToRooms();
            Program.Execute("call RoomMoBe.Select");
            // Selecting the room matches at once with the waiting rival, who takes the first hit.
            Assert.Equal("Rival", Global.otherName);
            Assert.False(PhotonPeerBaseBehaviour.IsFirstHitUser);
            Program.Execute("wait 2");
            AssertText("matched", "cvs_VSMatch/tipText");
            Assert.True(Program.Find("cvs_VSMatch/Center/Player/icon").activeSelf);
            rival.Op(24);
            Program.Execute("wait 1");
            rival.Op(7);
            rival.Peer.Disconnect();
            // The rival must have received exactly two events, with codes 1 and 5 in that order.
            Assert.Equal(new byte[] { 1, 5 }, rival.Events.Select(e => e.Code));
            Assert.True((bool)rival.Events[0].Parameters[253]);
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            Assert.Equal(GameMode.VS, Global.Mode);
            // The local player's name goes on Player1's score panel and the rival's on Player2's.
            Assert.Equal(new[] { GameDataManager.GameData.Name, "Rival" }, new[] { "Player1", "Player2" }.Select(p => Program.Find("PoolGameController/" + p + "/ScorePanel/PlayName_Tex").GetComponent<Text>().text));
        }

        [Fact]
        public void MatchmakingWithoutSecondPeerTimesOutIntoNoMatchTip()
        {
            StartToRooms();
            Program.Execute("call RoomMoBe.Select");
            // With no second peer, 31 seconds outlast the matchmaking timeout.
            Program.Execute("wait 31");
            AssertText("MatchFail", "cvs_Tip/Tip/bg/Text");
            Program.Execute("click cvs_Tip/Tip/bg/btn_left");
            Assert.Equal("VSSelectRoom", SceneManager.GetActiveScene().name);
            Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
        }
    
        [Fact]
        public void StrikeAndItsResultReachTheOtherSideThroughTheRelay()
        {
            RawPeer rival = Match();
            PoolGameController game = PoolGameController.GameInstance;
            Assert.IsType<WaitingState>(game.currentState);
            rival.Gaming("EndStrike");
            rival.Gaming("BallPocket", "Ball3");
            // The last three values of the ball row become the cue ball's position, as the
            // assertion below checks.
            rival.Gaming("BallsMove", null, new[] { new[] { 0f, 1f, 0.42f, -8f } });
            rival.Gaming("ChangePlayer", "general");
            // The rival's pot of Ball3 scores for the rival and leaves the local player on
            // stripes, and ChangePlayer gives the local player the turn.
            Assert.Equal(1, game.OtherPlayer.Points);
            Assert.Equal(BasePlayer.Target.STRIPE, game.CurrentPlayer.TargetBall);
            Assert.Equal(new Vector3(1f, 0.42f, -8f), game.cueBall.transform.position);
            Assert.True(game.CurrentPlayer.IsMe);
            Assert.IsType<WaitingForStrikeState>(game.currentState);
            Vector3 p = game.mainCamera.GetComponent<Camera>().WorldToScreenPoint(game.redBalls.transform.Find("Ball1").position);
            Program.Execute(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y));
            Program.Execute("drag PoolGameController/controlBar/forceBar 0 -400");
            // 20 seconds let the local shot settle and its results go out through the relay.
            Program.Execute("wait 20");
            List<string> commands = rival.Commands();
            // At least one CueAim command carried a positive value at index 3 of its 253 array.
            Assert.Contains(rival.Events, e => e.Code == 7 && (string)e.Parameters[255] == "CueAim" && ((float[])e.Parameters[253])[3] > 0f);
            Assert.Contains("EndStrike", commands);
            // A finished shot ends with the ball positions and then the turn change.
            Assert.Equal(new[] { "BallsMove", "ChangePlayer" }, commands.Skip(commands.Count - 2));
            Assert.IsType<WaitingState>(game.currentState);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ThreeOwnTimeoutsForfeitAndBackReturnsToTheRooms()
        {
            RawPeer rival = Match();
            int gold = GameDataManager.GameData.Gold;
            for (int i = 0; i < 3; i++)
            {
                rival.Gaming("ChangePlayer", "general");
                // Each turn is handed to the local player, and 31 seconds run out its turn timer.
                // The third timeout forfeits the match.
                Program.Execute("wait 31");
            }
            Assert.Equal("EndMatch", rival.Commands().Last());
            Assert.Equal("FoulFailedLeave", rival.Events.Last().Parameters[254]);
            Assert.True(GameOverScript.Instance.gameObject.activeSelf);
            // Gold is read after the stake was taken, so an unchanged value means the forfeit pays
            // nothing.
            Assert.Equal(gold, GameDataManager.GameData.Gold);
            Program.Execute("call GameOverScript.OnClick btn_vsback");
            Assert.Equal("VSSelectRoom", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void BackOnTheTableAsksToQuitAndQuittingLeavesForTheRoomsAndTheOtherSideIsTold()
        {
            RawPeer rival = Match();
            Program.Execute("back");
            AssertText("VSQuitTip", "cvs_Tip/Tip/bg/Text");
            // The left button cancels the quit prompt; the right button confirms and leaves for
            // the rooms.
            Program.Execute("click cvs_Tip/Tip/bg/btn_left");
            Assert.False(TipController.IsShow);
            Program.Execute("back");
            Program.Execute("click cvs_Tip/Tip/bg/btn_right");
            Assert.Equal("VSSelectRoom", SceneManager.GetActiveScene().name);
            rival.Op(7);
            Assert.Contains(rival.Events, e => e.Code == (byte)PoolBall.Common.Contracts.ClientEvents.Codes.ClientEventCode.OneSideLeaveGame);
        }

        [Fact]
        public void PlayStartTakesTheStakeTheWinPaysTwiceTheStakeLessTheFareAndRematchStakesAgain()
        {
            RawPeer rival = Match();
            PoolGameController game = PoolGameController.GameInstance;
            // Entering the 500-chip room takes a 500 stake from the default 1000 gold.
            Assert.Equal(1000 - 500, GameDataManager.GameData.Gold);
            rival.Gaming("BallPocket", "Ball8");
            rival.Gaming("EndMatch", "FoulFailed");
            // The win pays twice the stake less a fare of 50: 500 + 1000 − 50 = 1450.
            Assert.Equal(500 + 2 * 500 - 50, GameDataManager.GameData.Gold);
            rival.Op(13);
            Program.Execute("wait 0.1");
            // The rival's request shows the rematch prompt on the game-over screen.
            Assert.True(Program.Find("GameOver/vs_say2").activeSelf);
            Program.Execute("call GameOverScript.OnClick btn_vsagain");
            Program.Execute("wait 0.1");
            Assert.NotSame(game, PoolGameController.GameInstance);
            Assert.IsType<WaitingState>(PoolGameController.GameInstance.currentState);
            // The rematch builds a new table and takes another 500 stake: 1450 − 500 = 950.
            Assert.Equal(1450 - 500, GameDataManager.GameData.Gold);
            Assert.Empty(Engine.Errors);
        }
    }
}
