/*
 * Plays level mode end to end through the host: picking a package and level, charging its cost,
 * laying out balls from level data, counting strokes or time, saving stars and paying the per-star
 * reward, then leaving or retrying. Helpers build a fresh save, mark earlier levels as played, and
 * shoot through TableTests. Results are then read from GameDataManager.GameData and the game-over
 * panel.
 */
using System.Globalization;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class LevelTests
    {
        /// <summary>Opens the package, marks the level before it played and picks the level in SelectScene.</summary>
        static PoolGameController Play(int package, int level)
        {
            Game.NewDataDir();
            Game.StartToMenu();
            // Unlock flags are indexed from 0, so package 1 is entry 0.
            GameDataManager.GameData.LevelPackagedUnLock[package - 1] = true;
            if (level > 1)
            {
                // A saved record for the level before, with star left at 0, is enough for
                // SelectScene to open this one.
                GameDataManager.GameData.LevelDataList.Add(new LevelData { package = package, id = level - 1 });
            }
            Program.Execute("call MenuScene.OnClick Mode2");
            Program.Execute("call SelectScene.OnClick LevelPackageBtn" + package);
            // The number after # picks the level's button counting from 1, as LevelButton does;
            // the second of run lets the Main scene load.
            Program.Execute("click Select/Panel/LevelBtn(Clone)#" + level);
            Program.Run(1f);
            return PoolGameController.GameInstance;
        }

        static Transform Ball(PoolGameController game, string name)
        {
            return game.redBalls.transform.Find(name);
        }

        /// <summary>Aims at the ball, strikes, delivers the pockets the engine would report and waits for the turn's end.</summary>
        static void Shot(PoolGameController game, Transform ball, params Transform[] pocketed)
        {
            TableTests.Tap(game, ball);
            TableTests.Strike();
            if (pocketed.Length > 0)
            {
                // Skipped when nothing is pocketed, which is how a missed shot is played.
                Program.Execute("pocket " + string.Join(" ", pocketed.Select(t => t.name)));
            }
            TableTests.UntilTurn(game);
        }

        static LevelData Saved(int package, int level)
        {
            // Single fails the test if the level has no saved record or more than one.
            return GameDataManager.GameData.LevelDataList.Single(d => d.package == package && d.id == level);
        }

        static LevelBtnScript LevelButton(int level)
        {
            // Buttons come back in hierarchy order, so level n is at index n − 1.
            return ((SelectScene)Engine.FindScript("SelectScene")).Panel.GetComponentsInChildren<LevelBtnScript>()[level - 1];
        }

        [Fact]
        public void PickingLevelOneChargesLaysOutTheLevelAndClearingItSavesPaysAndOpensTheNext()
        {
            Game.NewDataDir();
            Game.StartToMenu();
            Program.Execute("call MenuScene.OnClick Mode2");
            Program.Execute("call SelectScene.OnClick LevelPackageBtn1");
            Assert.True(LevelButton(1).unlock);
            Assert.False(LevelButton(2).unlock);
            // Level 2 is still locked, so clicking it keeps the Select scene and charges nothing.
            Program.Execute("click Select/Panel/LevelBtn(Clone)#2");
            Assert.Equal("Select", SceneManager.GetActiveScene().name);
            Program.Execute("click Select/Panel/LevelBtn(Clone)#1");
            Program.Run(1f);
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            // A fresh save holds 1000 gold and level 1 of package 1 costs 20.
            Assert.Equal(1000 - 20, GameDataManager.GameData.Gold);
            PoolGameController game = PoolGameController.GameInstance;
            Transform red = game.redBalls.transform.Cast<Transform>().Single();
            Assert.Equal("Red", red.name);
            // The single red is placed from the level's data.
            Assert.Equal(new Vector3(0f, 0.42f, 6f), red.position);
            Shot(game, red, red);
            Assert.True(GameOverLevelScript.Instance.gameObject.activeSelf);
            Assert.Equal(3, Saved(1, 1).star);
            // Default reward 30 + 20·package + 10·(level − 1), paid per star.
            Assert.Equal(1000 - 20 + 3 * 50, GameDataManager.GameData.Gold);
            Program.Execute("call GameOverLevelScript.OnClick btn_back");
            Assert.True(LevelButton(2).unlock);
            Assert.False(LevelButton(3).unlock);
            Program.Execute("click Select/Panel/LevelBtn(Clone)#2");
            Program.Run(1f);
            // Level 2 lays out two reds, and neither level start may log an engine error.
            Assert.Equal(2, PoolGameController.GameInstance.redBalls.transform.childCount);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ALevelLaysOutItsBallsWhereTheDeviceWritesACommaForTheDecimalPoint()
        {
            Game.NewDataDir();
            Game.StartToMenu();
            Program.Execute("call MenuScene.OnClick Mode2");
            Program.Execute("call SelectScene.OnClick LevelPackageBtn1");
            CultureInfo culture = CultureInfo.CurrentCulture;
            // German formatting writes 0,42; the layout must still read the level's numbers as
            // 0.42, and finally restores the culture so later tests are unaffected.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Program.Execute("click Select/Panel/LevelBtn(Clone)#1");
                Program.Run(1f);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Equal(new Vector3(0f, 0.42f, 6f), Ball(PoolGameController.GameInstance, "Red").position);
        }

        [Theory]
        [InlineData(7, false)]
        [InlineData(8, true)]
        public void ALockedPackageOpensForItsPriceOnceThePreviousHasTheStarsItAsks(int stars, bool opens)
        {
            Game.NewDataDir();
            Game.StartToMenu();
            // Hands out stars three per level: 7 gives levels of 3, 3 and 1, while 8 gives 3, 3
            // and 2. Package 2 opens at 8 but not at 7.
            for (int i = 1; stars > 0; i++, stars -= 3)
            {
                GameDataManager.GameData.LevelDataList.Add(new LevelData { package = 1, id = i, star = Mathf.Min(3, stars) });
            }
            Program.Execute("call MenuScene.OnClick Mode2");
            Program.Execute("call SelectScene.OnClick LevelPackageBtn2");
            Program.Execute("call SelectScene.OnClick btn_unlock");
            Assert.Equal(opens, GameDataManager.GameData.LevelPackagedUnLock[1]);
            // Opening takes 500 of the 1000 gold; a refused unlock takes nothing.
            Assert.Equal(opens ? 1000 - 500 : 1000, GameDataManager.GameData.Gold);
            // The unlock re-runs Start: still one back-key and one drag handler.
            SelectScene select = (SelectScene)Engine.FindScript("SelectScene");
            // A second entry here or a second drag delegate would mean the re-run Start registered
            // again.
            Assert.Single(BackKeyManager.Init.Stack, d => d.Func.Target is SelectScene);
            Assert.Single(select.transform.Find("DragPanel").GetComponent<EventTriggerListener>().onDrag.GetInvocationList());
        }

        [Theory]
        [InlineData(3, 1)]
        [InlineData(4, 0)]
        public void StarsComeFromTheStrokesUsedAgainstTheLevelsLimits(int strokes, int stars)
        {
            PoolGameController game = Play(1, 1);
            int gold = GameDataManager.GameData.Gold;
            // Penalties(strokes − 1) plus the potting shot make strokes in total: 3 leaves 1 star,
            // 4 none.
            game.CurrentPlayer.ScorePanel.GetComponent<PortraitLevelScript>().Penalties(strokes - 1);
            Transform red = Ball(game, "Red");
            Shot(game, red, red);
            Assert.Equal(stars, Saved(1, 1).star);
            Assert.Equal(gold + stars * 50, GameDataManager.GameData.Gold);
            // The stars start hidden and only an earned one fades in.
            Image star1 = GameOverLevelScript.Instance.transform.Find("bg/Secc/Star/Star1").GetComponent<Image>();
            // Alpha is reset to 0 so the run shows the fade: after two seconds it is 1 for an
            // earned star and 0 otherwise.
            star1.color = new Color(1f, 1f, 1f, 0f);
            Program.Run(2f);
            Assert.Equal(stars, star1.color.a);
        }

        [Theory]
        [InlineData("call GameOverLevelScript.OnClick btn_back")]
        [InlineData("back")]
        public void LeavingALevelWhoseTimeRanOutWithTheSpinPickerOpenLeavesPlayUnpaused(string leave)
        {
            Play(3, 1);
            // The spin picker stays open while 31 seconds run past the level's time limit.
            Program.Execute("call PoolGameController.OnClick btn_side");
            Program.Run(31f);
            Assert.True(GameOverLevelScript.Instance.transform.Find("bg/Fail").gameObject.activeSelf);
            Program.Execute(leave);
            Assert.Equal("Select", SceneManager.GetActiveScene().name);
            // Both ways out must end with Global.Pause cleared.
            Assert.False(Global.Pause);
        }

        [Fact]
        public void PottingTheNineWinsANineBallLevel()
        {
            PoolGameController game = Play(4, 2);
            Assert.Equal(1, game.Target_9Ball);
            int gold = GameDataManager.GameData.Gold;
            // Striking Ball1 and pocketing Ball9 wins outright.
            Shot(game, Ball(game, "Ball1"), Ball(game, "Ball9"));
            Assert.Equal(3, Saved(4, 2).star);
            // Reward per star is 30 + 20·4 + 10·(2 − 1) = 120, so 360 for three stars.
            Assert.Equal(gold + 3 * (30 + 80 + 10), GameDataManager.GameData.Gold);
        }

        [Theory]
        [InlineData(1)]
        [InlineData(3)]
        public void RunningOutOfStrokesOrTimeFailsAndAgainChargesTheCostAgain(int package)
        {
            PoolGameController game = Play(package, 1);
            // Package 3 fails on time; package 1 fails on strokes, three counted before a shot
            // that pots nothing.
            if (package == 3)
            {
                Program.Run(31f);
            }
            else
            {
                game.CurrentPlayer.ScorePanel.GetComponent<PortraitLevelScript>().Penalties(3);
                Shot(game, Ball(game, "Red"));
            }
            Assert.True(GameOverLevelScript.Instance.transform.Find("bg/Fail").gameObject.activeSelf);
            // The fail panel reports the one red still on the table.
            Assert.Equal("Remaining Balls", GameOverLevelScript.Instance.transform.Find("bg/line2l").GetComponent<Text>().text);
            Assert.Equal("1", GameOverLevelScript.Instance.transform.Find("bg/line2r").GetComponent<Text>().text);
            // A failed level is saved with star −1.
            Assert.Equal(-1, Saved(package, 1).star);
            int gold = GameDataManager.GameData.Gold;
            Program.Execute("call GameOverLevelScript.OnClick btn_again");
            // Again charges the package's configured cost once more; the list is indexed from 0.
            Assert.Equal(gold - XmlConfigManager.Init._LevelSetting.List[package - 1].cost, GameDataManager.GameData.Gold);
            // Retrying builds a new controller with the red laid out again.
            Assert.NotSame(game, PoolGameController.GameInstance);
            Assert.NotNull(Ball(PoolGameController.GameInstance, "Red"));
            Assert.Empty(Engine.Errors);
        }
    }
}
