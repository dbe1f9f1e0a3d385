/*
 * Startup tests covering the path from splash to menu, the save kept across launches, and the
 * loading in XmlConfigManager. The loading tests check that loading ends when the bundle list
 * changes, that bundles fall back to StreamingAssets, and that the cache version decides between
 * cached and bundled config. Reflection sets a private counter and a property to recreate an order
 * of events that plain play does not easily reach.
 */
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsThroughSplashToMenu()
        {
            Game.NewDataDir();
            Game.StartToMenu();
            Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Empty(Engine.Errors);
            // In a normal start the server is reachable, so the clock syncs.
            Assert.True(TimeManager.Init.Sync);
            // The default config gives 1000 starting gold, the base that other tests add to.
            Assert.Equal(1000, XmlConfigManager.Init._XmlConfig.Common.SetUpGoldCount);
            Assert.Equal("Guest", Program.Find("cvs_Main/portrait/bg/Name_Text").GetComponent<UnityEngine.UI.Text>().text);
            Program.Execute("back");
            Assert.True(Program.Find("cvs_Main/Quit").activeSelf);
        }

        [Fact]
        public void SaveIsKeptAcrossStarts()
        {
            Game.NewDataDir();
            Game.StartToMenu();
            // LaunchCount counts starts on one data directory: 1, and then 2 after Quit and a
            // restart.
            Assert.Equal(1, GameDataManager.GameData.LaunchCount);
            GameDataManager.GameData.Name = "Kept";
            Game.Quit();
            Game.StartToMenu();
            Assert.Equal(2, GameDataManager.GameData.LaunchCount);
            Assert.Equal("Kept", GameDataManager.GameData.Name);
        }

        [Fact]
        public void LoadingEndsWhenTheServerBundleListReplacesTheLocalOneFirst()
        {
            Game.NewDataDir();
            Game.StartToMenu();
            XmlConfigManager config = XmlConfigManager.Init;
            // The private counter is reset to 0 and Loading is set, so Load runs as on a first
            // load.
            typeof(XmlConfigManager).GetField("assetLoadCounter", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(config, 0);
            Global.Loading = true;
            config.Load();
            // The downloaded list, one bundle longer, arrives before the bundles' callbacks.
            AssetBundleSetting downloaded = new AssetBundleSetting { abList = config._AssetBundleSetting.abList.GetRange(0, 5) };
            // The replacement list holds five copied entries plus one extra, so it no longer
            // matches the bundles being loaded. Loading must still end with progress at 1.
            downloaded.abList.Add(new ab { name = "extra", version = 1 });
            // The property is set through reflection, so its setter need not be public.
            typeof(XmlConfigManager).GetProperty("_AssetBundleSetting").SetValue(config, downloaded);
            Program.Run(1f);
            Assert.False(Global.Loading);
            Assert.Equal(1f, Global.LoadingProgress);
        }

        [Fact]
        public void BundlesTheServerCannotGiveLoadFromStreamingAssetsBeforeTheMenuOpens()
        {
            Game.NewDataDir();
            // A bundle list saved from the server names versions the server then fails to give.
            CryptoPrefs.SetString("ABSettingConfig", "<AssetBundleSetting><ab name=\"cueprefab\" version=\"1\"/><ab name=\"sprite_cloth\" version=\"1\"/><ab name=\"sprite_cushion\" version=\"1\"/><ab name=\"portrait\" version=\"1\"/><ab name=\"level\" version=\"1\"/></AssetBundleSetting>");
            // Cache version 100 makes the saved list be used. Bundles the server then does not
            // give must load from StreamingAssets with no engine error.
            CryptoPrefs.SetInt("ABSettingCacheVersion", 100);
            Game.StartToMenu();
            Assert.Empty(Engine.Errors);
            Assert.Equal(1f, Global.LoadingProgress);
        }

        [Fact]
        public void ConfigComesFromEncryptedResourceUnlessCacheVersionIs100()
        {
            Game.NewDataDir();
            Game.StartToMenu();
            XmlConfigManager config = XmlConfigManager.Init;
            CryptoPrefs.SetString("TestConfig", "<XmlConfig><Common><SetUpGoldCount>7</SetUpGoldCount></Common></XmlConfig>");
            CryptoPrefs.SetInt("TestVersion", 99);
            // With version 99 the cached XML is ignored and the encrypted resource
            // DataConfig/config1 gives 1000. With version 100 the cached XML and its 7 are used.
            Assert.Equal(1000, config.ParseCacheConfig<XmlConfig>("TestConfig", "DataConfig/config1", "TestVersion").Common.SetUpGoldCount);
            CryptoPrefs.SetInt("TestVersion", 100);
            Assert.Equal(7, config.ParseCacheConfig<XmlConfig>("TestConfig", "DataConfig/config1", "TestVersion").Common.SetUpGoldCount);
        }
    }
}
