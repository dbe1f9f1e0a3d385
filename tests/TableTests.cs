/*
 * Drives the pool table through the test harness's command layer, with taps, drags, swipes and
 * forced pockets, then checks the game's state, the save data and the UI. Each test begins with
 * `Open`, which makes a fresh data directory, reaches the Menu, lets the test edit the save, and
 * picks a practice mode, so no test sees another's save. The helpers turn world positions into
 * screen taps through whichever camera the current view uses. `UntilTurn` advances frames until
 * the shot has settled before the test asserts. The tests cover cue buying and wear, practice
 * timing and rewards, 8-ball fouls and turn passing, shot controls, the score tray and the
 * first-run tutorial.
 */
using System.Linq;
using Example;
using GameStates;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class TableTests
    {
        /// <summary>Opens the practice mode from the Menu, with the save edited first.</summary>
        static PoolGameController Open(string mode, System.Action<GameData> edit = null)
        {
            // A fresh data directory gives each test a default save; the tests below rely on it
            // starting with 1000 gold.
            Game.NewDataDir();
            Game.StartToMenu();
            // The edit runs after the Menu has loaded the save but before a mode is chosen, so the
            // mode starts with the edited cue or best time.
            edit?.Invoke(GameDataManager.GameData);
            Program.Execute("call MenuScene.OnClick Mode1");
            Program.Execute("call MenuScene.OnClick " + mode);
            return PoolGameController.GameInstance;
        }

        static Transform Ball(PoolGameController game, string name)
        {
            // Passing true includes inactive children, so a ball that was pocketed and hidden can
            // still be found.
            return game.redBalls.GetComponentsInChildren<Transform>(true).First(t => t.name == name);
        }

        internal static void Tap(PoolGameController game, Transform ball)
        {
            Vector3 p = Screen(game, ball.position);
            // The invariant culture keeps a dot as the decimal separator, so the command parses
            // the same on any machine locale.
            Program.Execute(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y));
        }

        internal static void Strike()
        {
            // A full 400-pixel pull on the force bar takes the shot; the controls test shows that
            // a 10-pixel pull leaves the table waiting.
            Program.Execute("drag PoolGameController/controlBar/forceBar 0 -400");
        }

        static void Pocket(string balls)
        {
            Program.Execute("pocket " + balls);
        }

        static Vector3 Screen(PoolGameController game, Vector3 world)
        {
            // A view above 1 renders through the top camera, so taps must be projected through
            // that camera or they miss the ball.
            return (game.view > 1 ? game.topCamera : game.mainCamera).GetComponent<Camera>().WorldToScreenPoint(world);
        }

        internal static void UntilTurn(PoolGameController game)
        {
            // The loop stops on the first frame that is waiting for a strike or paused, such as at
            // game over. After 2000 frames it gives up quietly and leaves the following assertions
            // to fail.
            for (int i = 0; i < 2000 && !(game.currentState is WaitingForStrikeState || game.currentState is GamePauseState); i++)
            {
                Engine.Frame();
            }
        }

        /// <summary>The ball the cue ball meets first when aimed straight up the table (the rack's apex).</summary>
        static Transform Apex(PoolGameController game)
        {
            // Sorting by ascending z puts first the rack ball with the lowest z, which is nearest
            // the cue ball when aiming up the table.
            return game.redBalls.GetComponentsInChildren<SnookerBallController>().OrderBy(b => b.transform.position.z).First().transform;
        }

        [Fact]
        public void CueButtonOpensTheCueListWhereBuyingEquipsTheCueInGame()
        {
            PoolGameController game = Open("sec_mode1");
            // The gold is set after the mode has opened, so the entry cost has already been paid
            // and the price check starts from exactly 5000.
            GameDataManager.GameData.Gold = 5000;
            Program.Execute("call PoolGameController.OnClick btn_cue");
            // Opening the cue list pauses play.
            Assert.True(Global.Pause);
            Program.Execute("click ReplaceCue(Clone)/itemList/Item1/btn_buy");
            Assert.Equal(1, GameDataManager.GameData.currentCue);
            Assert.Equal(5000 - XmlConfigManager.Init._CueSetting.cueItem[1].price, GameDataManager.GameData.Gold);
            // The equipped cue's configured force, multiplied by ten, becomes the global shot
            // force.
            Assert.Equal(XmlConfigManager.Init._CueSetting.cueItem[1].force * 10, Global.Force);
        }

        [Fact]
        public void SinglePracticeShotMovesTheCueBallWearsTheCueAndRunsTheShotTimer()
        {
            PoolGameController game = Open("sec_mode1", d =>
            {
                d.Cue[1].Purchased = true;
                d.Cue[1].Durability = 5;
                d.currentCue = 1;
            });
            // The default save's 1000 gold has paid the single-practice cost when the mode opened.
            Assert.Equal(1000 - XmlConfigManager.Init._XmlConfig.Common.SingleCost, GameDataManager.GameData.Gold);
            // All 15 rack balls start beyond z = 5.8.
            Assert.Equal(15, game.redBalls.GetComponentsInChildren<SnookerBallController>().Count(b => b.transform.position.z > 5.8f));
            Vector3 start = game.cueBall.transform.position;
            Assert.True(game.CurrentPlayer.time < 30);
            Tap(game, Apex(game));
            Strike();
            UntilTurn(game);
            Assert.NotEqual(start, game.cueBall.transform.position);
            Assert.Equal(1, game.CurrentPlayer.Shot);
            // Single practice has one player, so the current and the other player are the same
            // object.
            Assert.Same(game.CurrentPlayer, game.OtherPlayer);
            Assert.Equal(4, GameDataManager.GameData.Cue[1].Durability);
            Assert.Empty(Engine.Errors);
            Game.StartToMenu();
            // Going back to the Menu reloads the save, so the durability loss was saved rather
            // than kept only in memory.
            Assert.Equal(4, GameDataManager.GameData.Cue[1].Durability);
        }

        [Fact]
        public void TheReadmeShotTwentyTimesTakesTwentyShotsAndTheCushionsKeepTheBallsOnTheCloth()
        {
            PoolGameController game = Open("sec_mode1");
            for (int i = 0; i < 20; i++)
            {
                // A fixed screen point is tapped instead of a ball, so each of the 20 shots aims
                // the same way whatever the earlier shots left on the table.
                Program.Execute("tap 360 848");
                Strike();
                UntilTurn(game);
            }
            Assert.Equal(20, game.CurrentPlayer.Shot);
            // Every active ball must stay within |x| ≤ 5.8 and |z| ≤ 12.1, the cloth's extent as
            // these bounds set it.
            Assert.All(Engine.Active<SnookerBallController>(), b => Assert.True(Mathf.Abs(b.transform.position.x) <= 5.8f && Mathf.Abs(b.transform.position.z) <= 12.1f));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ClearingTheTableEndsSinglePracticePaysTheNewBestTimeAndTheRatePromptSavesRated()
        {
            PoolGameController game = Open("sec_mode1", d => d.BestTime_Alone = 300f);
            int gold = GameDataManager.GameData.Gold;
            Tap(game, Apex(game));
            Strike();
            // Forcing all 15 balls into pockets during the shot clears the table without relying
            // on physics.
            Pocket(string.Join(" ", Enumerable.Range(1, 15).Select(i => "Ball" + i)));
            UntilTurn(game);
            float time = GameDataManager.GameData.BestTime_Alone;
            Assert.True(time < 300f);
            Assert.True(GameOverAloneScript.Instance.gameObject.activeSelf);
            // The game-over screen stops time by setting the time scale to zero.
            Assert.Equal(0f, Time.timeScale);
            // 5000·((400−t)/400)^4 − 5000·((400−old)/400)^4 + 10
            int reward = (int)(5000 * Mathf.Pow((400f - time) / 400f, 4) - 5000 * Mathf.Pow(100f / 400f, 4)) + 10;
            Assert.Equal(gold + reward, GameDataManager.GameData.Gold);
            Assert.Empty(Engine.Errors);
            Program.Execute("call RateScript.OnClick btn_rate");
            // Quitting and starting again makes the Rated flag come from the saved file.
            Game.Quit();
            Game.StartToMenu();
            Assert.True(GameDataManager.GameData.Rated);
        }

        [Fact]
        public void WrongFirstContactIsAFoulGivingBallInHandToTheOtherPlayer()
        {
            PoolGameController game = Open("sec_mode2");
            BasePlayer player1 = game.CurrentPlayer;
            Transform apex = Apex(game);
            bool solid = apex.GetComponent<SnookerBallController>().ballType == SnookerBallController.BallType.SOLID;
            // Player 1 gets the group opposite the apex ball, so striking the apex first is a
            // wrong first contact.
            player1.TargetBall = solid ? BasePlayer.Target.STRIPE : BasePlayer.Target.SOLID;
            game.OtherPlayer.TargetBall = solid ? BasePlayer.Target.SOLID : BasePlayer.Target.STRIPE;
            Tap(game, apex);
            Strike();
            UntilTurn(game);
            Assert.Same(player1, game.OtherPlayer);
            // The foul passes the turn with ball in hand of the generalNoReset kind, and player
            // 1's foul flag has been cleared.
            Assert.Equal(BasePlayer.FreeHitting.generalNoReset, game.CurrentPlayer.resetCueBall);
            Assert.False(player1.Foul);
        }

        [Fact]
        public void ShotTouchingNoBallIsAFoulGivingBallInHandToTheOtherPlayer()
        {
            PoolGameController game = Open("sec_mode2");
            BasePlayer player1 = game.CurrentPlayer;
            // A strike with nothing aimed does nothing, so the turn stays with player 1.
            Strike();
            Assert.Same(player1, game.CurrentPlayer);
            Tap(game, Apex(game));
            // A large trim drag swings the aim off every ball, so no hit ball is predicted and the
            // shot touches nothing.
            Program.Execute("drag PoolGameController/controlBar/minitrim 0 8000");
            Assert.Null(game.HitBall);
            Strike();
            UntilTurn(game);
            Assert.Same(player1, game.OtherPlayer);
            Assert.Equal(BasePlayer.FreeHitting.generalNoReset, game.CurrentPlayer.resetCueBall);
        }

        [Fact]
        public void PottingOwnBallKeepsTheTurnAndScratchingPassesItWithTheCueBallInHand()
        {
            PoolGameController game = Open("sec_mode2");
            BasePlayer player1 = game.CurrentPlayer;
            Vector3 spot = game.cueBall.transform.position;
            Tap(game, Apex(game));
            Strike();
            // While the groups are still open, potting Ball3 gives player 1 solids and the rival
            // stripes, scores one point and keeps the turn.
            Pocket("Ball3");
            UntilTurn(game);
            Assert.Same(player1, game.CurrentPlayer);
            Assert.Equal(BasePlayer.Target.SOLID, player1.TargetBall);
            Assert.Equal(BasePlayer.Target.STRIPE, game.OtherPlayer.TargetBall);
            Assert.Equal(1, player1.Points);
            Tap(game, Ball(game, "Ball1"));
            Strike();
            // Pocketing the cue ball is a scratch: the turn passes with general ball in hand and
            // the cue ball goes back to its starting spot.
            Pocket("CueBall");
            UntilTurn(game);
            Assert.Same(player1, game.OtherPlayer);
            Assert.Equal(BasePlayer.FreeHitting.general, game.CurrentPlayer.resetCueBall);
            Assert.Equal(spot, game.cueBall.transform.position);
            Program.Execute("tap 360 640");
            // In ball-in-hand, a 100-pixel leftward swipe from the table centre drags the cue ball
            // more than one unit toward negative x.
            Program.Execute("swipe 360 640 260 640");
            Vector3 placed = game.cueBall.transform.position;
            Assert.True(placed.x < spot.x - 1f);
            // The ball-in-hand frame follows the cue ball's projected screen position.
            Assert.Equal(Screen(game, placed), game.FreeBallFrame.transform.position);
            Tap(game, Apex(game));
            Strike();
            // Being able to strike shows that the placed ball is in play.
            Assert.NotEqual(placed, game.cueBall.transform.position);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PottingTheEightEndsTheMatchWonOnlyFromTheBlack(bool onBlack)
        {
            PoolGameController game = Open("sec_mode2");
            BasePlayer player1 = game.CurrentPlayer;
            // Only a player whose target is the black wins by potting the 8. Aiming at solids
            // makes the pot a losing foul, and FoulFailed records that.
            player1.TargetBall = onBlack ? BasePlayer.Target.Black : BasePlayer.Target.SOLID;
            Transform apex = Apex(game), eight = Ball(game, "Ball8");
            Vector3 front = apex.position;
            // Swapping the apex with the 8 puts the 8 at the front of the rack, so tapping it
            // gives a clean first contact.
            apex.position = eight.position;
            eight.position = front;
            Tap(game, eight);
            Strike();
            Pocket("Ball8");
            UntilTurn(game);
            // Either way, the match ends in the paused state with the game-over screen and the 8
            // removed.
            Assert.IsType<GamePauseState>(game.currentState);
            Assert.Equal(!onBlack, player1.FoulFailed);
            Assert.False(Ball(game, "Ball8").gameObject.activeSelf);
            Assert.True(GameOverScript.Instance.gameObject.activeSelf);
        }

        [Fact]
        public void ShotControlsAimTurnAndCancelBelowEightPercent()
        {
            PoolGameController game = Open("sec_mode1");
            Transform apex = Apex(game);
            Tap(game, apex);
            Vector3 aimed = game.strikeDirection;
            // A tap aims the cue at the tapped ball to within one degree and records it as the
            // ball to be hit.
            Assert.True(Vector3.Angle(aimed, apex.position - game.cueBall.transform.position) < 1f);
            Assert.Equal(apex, game.HitBall);
            Program.Execute("drag PoolGameController/controlBar/minitrim 0 200");
            Assert.True(Vector3.Angle(aimed, game.strikeDirection) > 0.1f);
            aimed = game.strikeDirection;
            Program.Execute("swipe 460 640 360 740");
            // This diagonal swipe around the table centre turns the aim by about 67 degrees.
            Assert.InRange(Vector3.Angle(aimed, game.strikeDirection), 66f, 68f);
            Program.Execute("drag PoolGameController/controlBar/forceBar 0 -10");
            Assert.IsType<WaitingForStrikeState>(game.currentState);
            // A 10-pixel pull is below the strike threshold, so the shot is cancelled and the cue
            // ball stays asleep.
            Assert.True(game.cueBall.GetComponent<Rigidbody>().IsSleeping());
            Program.Execute("call PoolGameController.OnClick btn_side");
            Strike();
            Program.Execute("drag PoolGameController/controlBar/side 40 0");
            UntilTurn(game);
            // A drag on the side control after the strike is stored unchanged as the cue ball's
            // side position.
            Assert.Equal(new Vector2(40f, 0f), game.cueBall.GetComponent<CueBallScript>().sidepos);
        }

        [Fact]
        public void EightBallComputerPlayerTakesTheTablesBallsAtItsStart()
        {
            PoolGameController game = Open("sec_mode1");
            AIPlayer8Ball ai = new GameObject("AI").AddComponent<AIPlayer8Ball>();
            // One frame lets the added component run its startup code, where it picks up the
            // table's ball container.
            Engine.Frame();
            Assert.Same(game.redBalls, ai.redBalls);
        }

        [Fact]
        public void ScoreTrayKeepsEmptySlotsEmptyWhenABallIsCollected()
        {
            Portrait8ballScript tray = Open("sec_mode1").CurrentPlayer.ScorePanel.GetComponent<Portrait8ballScript>();
            tray.SetBalls(new[] { 2, 3 });
            // Collecting ball 2 must not fill the ballbg1 slot, which keeps its background sprite.
            tray.Collect(2);
            Assert.Same(tray.sprite_bg, tray.transform.Find("Collect/ballbg1").GetComponent<Image>().sprite);
        }

        [Fact]
        public void CueBreakingOnItsLastShotPlaysOnAsCueZero()
        {
            PoolGameController game = Open("sec_mode1", d =>
            {
                d.Cue[2].Purchased = true;
                d.Cue[2].Durability = 1;
                d.currentCue = 2;
            });
            // The cue equipped from the save already sets the force when the table opens.
            Assert.Equal(5500, Global.Force);
            Tap(game, Apex(game));
            Strike();
            // The strike uses up the last point of durability, and the force drops back to cue 0's
            // configured force times ten.
            Assert.Equal(0, GameDataManager.GameData.Cue[2].Durability);
            Assert.Equal(XmlConfigManager.Init._CueSetting.cueItem[0].force * 10, Global.Force);
        }

        [Fact]
        public void NewUsersFirstStartPlaysTheTutorialWhoseEndOpensTheMenuAsNextStartsDo()
        {
            // The flag makes a new user's data directory, so the first start loads the Main scene
            // in tutorial mode instead of the Menu.
            Game.NewDataDir(true);
            Game.StartToMenu();
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            Assert.Equal(GameMode.teach, Global.Mode);
            PoolGameController game = PoolGameController.GameInstance;
            Transform red = Ball(game, "Red");
            // The tutorial table holds one ball, named Red.
            Assert.Single(game.redBalls.GetComponentsInChildren<SnookerBallController>());
            Assert.Equal(Teach.Start, game.TeachState);
            Tap(game, red);
            // Each tutorial step waits for one action. The first tap moves it to aiming, the
            // second to waiting for the shot, and a settled shot to the second lesson.
            Assert.Equal(Teach.WaitAim, game.TeachState);
            Tap(game, red);
            Assert.Equal(Teach.WaitShot, game.TeachState);
            Strike();
            UntilTurn(game);
            Assert.Equal(Teach.Start2, game.TeachState);
            Tap(game, red);
            Tap(game, red);
            // In the second lesson, two taps lead to the trim step, and the trim drag unlocks the
            // shot.
            Assert.Equal(Teach.WaitTrim, game.TeachState);
            Program.Execute("drag PoolGameController/controlBar/minitrim 0 100");
            Assert.Equal(Teach.WaitShot2, game.TeachState);
            Strike();
            Pocket("Red");
            Assert.Equal(Teach.End, game.TeachState);
            UntilTurn(game);
            // Running 0.1 seconds after the tutorial ends is enough for the game to load the Menu.
            Program.Run(0.1f);
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            Assert.Empty(Engine.Errors);
            // Once the tutorial is over, later starts go straight to the Menu.
            Game.StartToMenu();
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        }
    }
}
