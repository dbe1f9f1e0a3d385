/*
 * Menu scene tests that share the partial MenuTests class. Data and TextOf read the live save and
 * a UI label. SecondLaunch yields a restarted game with an edited save, which the gold refill and
 * daily reward tests need because those appear only on a later launch. The tests cover the refill
 * countdown and payout, the daily streak, the profile panel, and the back key with the quit
 * dialog. Each test resets the data directory first so no save carries over.
 */
using System;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public partial class MenuTests
    {
        /// <summary>
        /// An expression-bodied property that re-reads GameDataManager.GameData on every access, so
        /// after a restart it returns the new save and not the one loaded before the restart.
        /// </summary>
        static GameData Data => GameDataManager.GameData;

        static string TextOf(string path) => Program.Find(path).GetComponent<Text>().text;

        /// <summary>Starts twice (the first launch offers neither refill nor daily reward), editing the save in between; the daily check runs 1 s after the Menu.</summary>
        internal static void SecondLaunch(Action<GameData> edit)
        {
            Game.NewDataDir();
            Game.StartToMenu();
            // The edit goes into the first launch's save, and Game.Quit keeps it, so the second
            // start loads the edited values.
            edit(Data);
            Game.Quit();
            Game.StartToMenu();
            Program.Run(1f);
        }

        [Fact]
        public void GoldRefillCountsDownAndPaysOnceItsTimeHasPassed()
        {
            SecondLaunch(d => { });
            string shown = TextOf("cvs_Main/btn_salary/text_salary");
            // Two seconds later the countdown label must differ from the one read before.
            Program.Run(2f);
            Assert.NotEqual(shown, TextOf("cvs_Main/btn_salary/text_salary"));
            int gold = Data.Gold;
            // Clicking before the refill time has passed pays nothing.
            Program.Execute("call MenuScene.OnClick btn_salary");
            Program.Run(1f);
            Assert.Equal(gold, Data.Gold);
            // Moving SalaryTime back three minutes makes the refill due. The first payout uses
            // GRItem[0], and SalaryCount goes from 0 to 1.
            Data.SalaryTime -= TimeSpan.FromMinutes(3);
            Program.Execute("call MenuScene.OnClick btn_salary");
            Program.Run(1f);
            Assert.Equal(gold + XmlConfigManager.Init._XmlConfig.GoldRefill.GRItem[0].amount, Data.Gold);
            Assert.Equal(1, Data.SalaryCount);
        }

        [Fact]
        public void RefillStepIsClampedOnceEveryStepIsUsed()
        {
            Game.NewDataDir();
            Game.StartToMenu();
            // A SalaryCount equal to GRItem.Count is one past the last step. With SalaryTime two
            // hours back the refill would be due, yet the click must pay nothing and log no engine
            // error.
            Data.SalaryCount = XmlConfigManager.Init._XmlConfig.GoldRefill.GRItem.Count;
            Data.SalaryTime = TimeManager.Init.Now().AddHours(-2);
            int gold = Data.Gold;
            Program.Execute("call MenuScene.OnClick btn_salary");
            Program.Run(1f);
            Assert.Equal(gold, Data.Gold);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void DailyRewardOnTheNextDayPaysThatDayAndAdvancesTheStreak()
        {
            SecondLaunch(d =>
            {
                // A last claim yesterday with a counter of 2 makes today day 3, paid from
                // Daily.List[2]. A Facebook remind time in the past also brings up the
                // FacebookRemind popup.
                d.DailylReward_TheLastTime = TimeManager.Init.Now().Date.AddDays(-1);
                d.DailylReward_DayCounter = 2;
                d.FacebookRemindTime = DateTime.Now.AddDays(-1);
            });
            int gold = Data.Gold;
            Program.Execute("click cvs_Main/Daily/popup/Day3");
            Program.Run(2f);
            Assert.Equal(gold + XmlConfigManager.Init._XmlConfig.Daily.List[2].value, Data.Gold);
            Assert.Equal(3, Data.DailylReward_DayCounter);
            Assert.True(Program.Find("cvs_Main/FacebookRemind").activeSelf);
        }

        [Fact]
        public void MissedDayResetsTheStreak()
        {
            SecondLaunch(d =>
            {
                // A last claim three days back breaks the streak. Clicking Day5, the day the
                // streak would have reached, adds nothing. Day1 pays List[0] and resets the
                // counter to 1.
                d.DailylReward_TheLastTime = TimeManager.Init.Now().Date.AddDays(-3);
                d.DailylReward_DayCounter = 4;
            });
            int gold = Data.Gold;
            Program.Execute("call DailyManager.OnClick Day5");
            Program.Execute("call DailyManager.OnClick Day1");
            Program.Run(2f);
            Assert.Equal(gold + XmlConfigManager.Init._XmlConfig.Daily.List[0].value, Data.Gold);
            Assert.Equal(1, Data.DailylReward_DayCounter);
        }

        [Fact]
        public void DailyRewardClosedDuringItsWaitIsStillPaid()
        {
            SecondLaunch(d => d.DailylReward_TheLastTime = TimeManager.Init.Now().Date.AddDays(-1));
            int gold = Data.Gold;
            Program.Execute("click cvs_Main/Daily/popup/Day1");
            // Close comes right after the Day1 click and before the 2 s wait, yet the payout still
            // lands.
            Program.Execute("call DailyManager.OnClick Close");
            Program.Run(2f);
            Assert.Equal(gold + XmlConfigManager.Init._XmlConfig.Daily.List[0].value, Data.Gold);
        }

        [Fact]
        public void ProfileShowsStatsRenamesAndSavesThePortrait()
        {
            Game.NewDataDir();
            Game.StartToMenu();
            // 125.7 s is shown as 02:05, that is 2 minutes and 5 seconds, with the fraction
            // dropped.
            Data.BestTime_Alone = 125.7f;
            Program.Execute("call MenuScene.OnClick info");
            Assert.Equal("02:05", TextOf("cvs_Main/info/bg/Text_bestTime"));
            // The typed "Ann Lee" appears as AnnLee on the menu portrait, so the space is removed.
            Program.Execute("type cvs_Main/info/bg/portrait/NameInputField Ann Lee");
            Assert.Equal("AnnLee", TextOf("cvs_Main/portrait/bg/Name_Text"));
            // A name made only of punctuation, a space and an underscore is not taken, and the
            // saved name stays AnnLee.
            Program.Execute("type cvs_Main/info/bg/portrait/NameInputField ?. _");
            Assert.Equal("AnnLee", Data.Name);
            Program.Execute("call InfoManager.OnClick portrait");
            // Choosing the entry Port(Clone)#3 in the picker saves Portrait as 2.
            Program.Execute("click cvs_Main/info/choisePortrait/Port(Clone)#3");
            Assert.Equal(2, Data.Portrait);
        }

        [Fact]
        public void ProfileClosedWithThePickerOpenLeavesTheBackKeyToTheMenu()
        {
            Game.NewDataDir();
            Game.StartToMenu();
            Program.Execute("call MenuScene.OnClick info");
            Program.Execute("call InfoManager.OnClick portrait");
            // The profile is closed while the picker is still open. The following back must reach
            // the menu and open its Quit dialog.
            Program.Execute("call InfoManager.OnClick close");
            Program.Execute("back");
            Assert.True(Program.Find("cvs_Main/Quit").activeSelf);
        }

        [Fact]
        public void BackTwiceOpensAndClosesTheQuitDialogAndQuitEndsTheProgram()
        {
            Game.NewDataDir();
            Game.StartToMenu();
            Assert.False(Program.Find("cvs_Main/Quit").activeSelf);
            // On a first launch the salary button is hidden.
            Assert.False(Program.Find("cvs_Main/btn_salary").activeSelf);
            Program.Execute("back");
            Assert.True(Program.Find("cvs_Main/Quit").activeSelf);
            Program.Execute("back");
            Assert.False(Program.Find("cvs_Main/Quit").activeSelf);
            // btn_quit does not end the test process. It only sets Engine.QuitRequested.
            Program.Execute("call MenuScene.OnClick btn_quit");
            Assert.True(Engine.QuitRequested);
        }
    }
}
