/*
 * Exercises achievement progress through the game host against the live save. A daily claim raises
 * a counter and shows its unlock message once, and a reached tier pays once in the achievement
 * scene. CheckAchieve adds to the counter for accumulative and keeps the larger value for max.
 */
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class AchievementTests
    {
        /// <summary>
        /// Read anew on each use, so it reflects GameDataManager.GameData as it stands after each
        /// start.
        /// </summary>
        static PlayerAchieve Achieve => GameDataManager.GameData.PlayerAchieve;

        [Fact]
        public void DailyRewardRaisesProgressAndShowsTheUnlockMessageOnce()
        {
            // The save starts this counter at 2, so one Day1 claim must bring it to 3 and show the
            // Daily Player message.
            MenuTests.SecondLaunch(d => d.PlayerAchieve.Value[(int)AchieveType.Playeveryday] = 2);
            Program.Execute("call DailyManager.OnClick Day1");
            Assert.Equal(3, Achieve.Value[(int)AchieveType.Playeveryday]);
            AchieveMsgScript msg = Assert.Single(Engine.Active<AchieveMsgScript>());
            Assert.Equal("Daily Player", msg.transform.Find("Text").GetComponent<Text>().text);
            // Once three seconds have passed, another +1 on the same counter must not bring the
            // message back.
            Program.Run(3f);
            Global.CheckAchieve(AchieveType.Playeveryday, AchieveValueType.accumulative, 1);
            Program.Run(1f);
            Assert.Empty(Engine.Active<AchieveMsgScript>());
        }

        [Fact]
        public void AchievementSceneShowsProgressAndPaysAnAchievedTierOnce()
        {
            Game.NewDataDir();
            Game.StartToMenu();
            Global.CheckAchieve(AchieveType.GameMaster, AchieveValueType.accumulative, 10);
            Program.Execute("call MenuScene.OnClick Achievement");
            Assert.Equal("10/10", Program.Find("Achievement/Grid/GameMaster/Progress").GetComponent<Text>().text);
            int gold = GameDataManager.GameData.Gold;
            // Clicking twice must pay 200 only once; afterwards the row shows progress against the
            // next target, 50.
            Program.Execute("call AchievementScene.OnClick GameMaster");
            Program.Execute("call AchievementScene.OnClick GameMaster");
            Assert.Equal(gold + 200, GameDataManager.GameData.Gold);
            Assert.Equal("10/50", Program.Find("Achievement/Grid/GameMaster/Progress").GetComponent<Text>().text);
            Program.Execute("back");
            Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void OneTierPerCheckAccumulativeAddsAndMaxKeepsTheLarger()
        {
            Game.NewDataDir();
            Game.StartToMenu();
            // 60 passes both 10 and 50, yet only the first tier flag is set; the following +1,
            // making 61, sets the second.
            Global.CheckAchieve(AchieveType.GameMaster, AchieveValueType.accumulative, 60);
            Assert.Equal(new[] { true, false, false }, Achieve.LevelData[(int)AchieveType.GameMaster].IsAchieved);
            Global.CheckAchieve(AchieveType.GameMaster, AchieveValueType.accumulative, 1);
            Assert.Equal(61, Achieve.Value[(int)AchieveType.GameMaster]);
            Assert.Equal(new[] { true, true, false }, Achieve.LevelData[(int)AchieveType.GameMaster].IsAchieved);
            Global.CheckAchieve(AchieveType.Tycoon, AchieveValueType.max, 7000);
            Global.CheckAchieve(AchieveType.Tycoon, AchieveValueType.max, 3000);
            Assert.Equal(7000, Achieve.Value[(int)AchieveType.Tycoon]);
        }
    }
}
