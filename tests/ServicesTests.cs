using System;
using System.Text;
using Example;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    public class ServicesTests
    {
        [Fact]
        public void FacebookLoginUploadsTheSaveAndAnotherDeviceRestoresIt()
        {
            Environment.SetEnvironmentVariable("FB_USER_ID", "user" + Guid.NewGuid().ToString("N"));
            try
            {
                Game.NewDataDir();
                Game.StartToMenu();
                Program.Execute("call MenuScene.OnClick Facebook");
                Program.Run(2f);
                Assert.True(Social.Init.IsSocialLogon);
                Assert.Equal(2, GameDataManager.GameData.state);
                GameDataManager.Init.GoldIncomeAndExpenses(4321, "Test");
                Program.Run(3f);

                Game.NewDataDir();
                Game.StartToMenu();
                Program.Execute("call MenuScene.OnClick Facebook");
                Program.Execute("call ChooseDataScript.OnClick web");
                Program.Run(3f);
                Assert.Equal(1000 + 4321, GameDataManager.GameData.Gold);
                Assert.Empty(Engine.Errors);
            }
            finally
            {
                Environment.SetEnvironmentVariable("FB_USER_ID", null);
            }
        }

        [Fact]
        public void LoginWithoutAnAccountIsCancelled()
        {
            Game.NewDataDir();
            Game.StartToMenu();
            Program.Execute("call MenuScene.OnClick Facebook");
            Assert.False(Social.Init.IsSocialLogon);
            Assert.Equal(0, GameDataManager.GameData.state);
        }

        [Fact]
        public void DiamondPackPurchaseAnswersUnpaidUnlessTheTestPays()
        {
            Game.NewDataDir();
            Game.StartToMenu();
            int diamonds = GameDataManager.GameData.Diamond;
            IAPInterface.Init.Buy("100Diamond");
            Program.Run(0.5f);
            Assert.Equal(diamonds, GameDataManager.GameData.Diamond);
            BillingStandIn.NextPurchaseSucceeds = true;
            IAPInterface.Init.Buy("100Diamond");
            Program.Run(0.5f);
            Assert.Equal(diamonds + 100, GameDataManager.GameData.Diamond);
        }

        [Fact]
        public void QueuedReportSurvivesARestartAndIsRemovedOnceSent()
        {
            Game.NewDataDir();
            Game.StartToMenu();
            ReportManager.Init.AddData(Encoding.UTF8.GetBytes("a=1"), "queued-report", 5, "test");
            Game.Quit();
            Assert.Contains("queued-report", CryptoPrefs.GetString("PostData", ""));
            Game.StartToMenu();
            Program.Run(12f);
            Assert.DoesNotContain("queued-report", CryptoPrefs.GetString("PostData", ""));
        }
    }
}
