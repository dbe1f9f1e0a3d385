/*
 * Tests for online services: Facebook login with cloud save, download retries, UTC time without a
 * time sync, URL building, purchases answered by BillingStandIn, and the queued report upload.
 * Process-wide settings are changed inside try/finally and restored, so later tests see their
 * earlier values. These settings are the FB_USER_ID, GAME_SERVER and TZ environment variables and
 * Console.Out.
 */
using System;
using System.Collections.Generic;
using System.IO;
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
            // A fresh Guid-based user id makes sure the server holds no earlier save for this
            // user.
            Environment.SetEnvironmentVariable("FB_USER_ID", "user" + Guid.NewGuid().ToString("N"));
            try
            {
                Game.NewDataDir();
                Game.StartToMenu();
                Program.Execute("call MenuScene.OnClick Facebook");
                Program.Run(2f);
                Assert.True(Social.Init.IsSocialLogon);
                // After a successful login the save's state reads 2, while a cancelled login
                // leaves it at 0.
                Assert.Equal(2, GameDataManager.GameData.state);
                GameDataManager.Init.GoldIncomeAndExpenses(4321, "Test");
                // The gold change is uploaded during these 3 s so that the second start can fetch
                // it.
                Program.Run(3f);

                // A new data directory with the same FB_USER_ID acts as a second device.
                Game.NewDataDir();
                Game.StartToMenu();
                Program.Execute("call MenuScene.OnClick Facebook");
                // Picking the web copy restores the uploaded save: the 1000 starting gold plus
                // 4321.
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
        public void FailedSaveDownloadIsRetriedAfterAPauseNotEveryFrame()
        {
            Environment.SetEnvironmentVariable("FB_USER_ID", "user" + Guid.NewGuid().ToString("N"));
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            TextWriter stdout = Console.Out;
            StringWriter output = new StringWriter();
            try
            {
                Game.NewDataDir();
                Game.StartToMenu();
                // The server is redirected only after start, so startup loads normally and only
                // the login download fails.
                Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:1");
                Console.SetOut(output);
                Program.Execute("call MenuScene.OnClick Facebook");
                Program.Run(2f);
            }
            finally
            {
                Console.SetOut(stdout);
                Environment.SetEnvironmentVariable("GAME_SERVER", server);
                Environment.SetEnvironmentVariable("FB_USER_ID", null);
            }
            // In 2 s of play exactly one failure line may appear, so a failed download is retried
            // after a pause and not on every frame.
            Assert.Single(output.ToString().Split('\n'), l => l.StartsWith("下载失败"));
        }

        [Fact]
        public void UtcTimeIsUtcWhenTheClockHasNeverSynced()
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            string zone = Environment.GetEnvironmentVariable("TZ");
            // Tokyo is not UTC, so a UtcNow that returned local time would be hours off.
            // ClearCachedData makes TimeZoneInfo read the new TZ.
            Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
            TimeZoneInfo.ClearCachedData();
            try
            {
                Game.NewDataDir();
                // The server is set before start so the time sync fails and Sync stays false.
                Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:1");
                Game.StartToMenu();
                Assert.False(TimeManager.Init.Sync);
                Assert.InRange((TimeManager.Init.UtcNow() - DateTime.UtcNow).TotalMinutes, -1, 1);
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAME_SERVER", server);
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void CreateUrlEscapesQueryValues()
        {
            string url = Http.CreateUrl("http://stats.example/v1/find", new Dictionary<string, string> { { "name", "Ann & Bob=1+2" }, { "n", "3" } });
            // A space becomes %20 and not +, and &, = and + are escaped so they cannot split or
            // end the value. The pairs are joined with & in the order given.
            Assert.Equal("http://stats.example/v1/find?name=Ann%20%26%20Bob%3D1%2B2&n=3", url);
        }

        [Fact]
        public void LoginWithoutAnAccountIsCancelled()
        {
            Game.NewDataDir();
            Game.StartToMenu();
            // FB_USER_ID is unset here, since the other tests clear it in finally, so the login is
            // cancelled and state stays 0.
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
            // Without NextPurchaseSucceeds the purchase is answered as unpaid and the diamonds do
            // not change.
            IAPInterface.Init.Buy("100Diamond");
            Program.Run(0.5f);
            Assert.Equal(diamonds, GameDataManager.GameData.Diamond);
            // The flag lets the next purchase succeed, adding 100 diamonds for the "100Diamond"
            // product.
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
            // At quit the queued report is kept under PostData in CryptoPrefs. After the restart
            // it is sent within 12 s and removed.
            Assert.Contains("queued-report", CryptoPrefs.GetString("PostData", ""));
            Game.StartToMenu();
            Program.Run(12f);
            Assert.DoesNotContain("queued-report", CryptoPrefs.GetString("PostData", ""));
        }
    }
}
