/*
 * Tests for the Store scene, whose tabs build panels of cues, cloths and cushions from the
 * bundles, and for the Shop popup. The shop has coin and diamond tabs and a reward video. The
 * tests also cover cue repair and the daily cap on reward videos. Row finds a row through the
 * order of Panel(Clone) children under Store, since each opened tab adds one. Gold and Diamond
 * wrap the live save, and AdCoin reads the video reward from config.
 */
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class StoreTests
    {
        static int Gold { get { return GameDataManager.GameData.Gold; } set { GameDataManager.GameData.Gold = value; } }

        static int Diamond { get { return GameDataManager.GameData.Diamond; } set { GameDataManager.GameData.Diamond = value; } }

        static int AdCoin { get { return XmlConfigManager.Init._XmlConfig.Common.AD_Coin; } }

        /// <summary>A row of the store's n-th tab panel (in the order the tabs were opened).</summary>
        static Transform Row(int panel, int i)
        {
            // Panels are counted in child order, so panel must be lower than the number of tabs
            // opened so far, or ElementAt throws. Row i lives under Panel/Item{i}.
            return GameObject.Find("Store").transform.Cast<Transform>().Where(t => t.name == "Panel(Clone)").ElementAt(panel).Find("Panel/Item" + i);
        }

        [Fact]
        public void StoreBuildsRowsFromTheBundlesBuysAndEquipsAndSendsTheShortToTheShop()
        {
            Game.NewDataDir();
            Game.StartToMenu();
            Gold = 5000;
            // Owning cloth 2 beforehand lets the test equip it later without buying it.
            GameDataManager.GameData.Cloth.Add(2);
            Program.Execute("call MenuScene.OnClick Shop");
            // Using the unowned cue 1 does nothing, so currentCue stays 0.
            Program.Execute("click Store/Panel(Clone)/Panel/Item1/btn_use");
            Assert.Equal(0, GameDataManager.GameData.currentCue);
            // Buying cue 1 takes 2000 of the 5000 gold, sets its durability to 200 and equips it.
            // It also hides the repair button, adds one CueCollector step and shows one
            // achievement message.
            Program.Execute("click Store/Panel(Clone)/Panel/Item1/btn_buy");
            Assert.Equal(3000, Gold);
            Assert.True(GameDataManager.GameData.Cue[1].Purchased);
            Assert.Equal(200, GameDataManager.GameData.Cue[1].Durability);
            Assert.Equal(1, GameDataManager.GameData.currentCue);
            Assert.False(Row(0, 1).Find("Repair/btn").gameObject.activeSelf);
            Assert.Equal(1, GameDataManager.GameData.PlayerAchieve.Value[(int)AchieveType.CueCollector]);
            Assert.Single(Engine.Active<AchieveMsgScript>());
            // The 3000 gold left cannot buy cue 2. The gold stays the same and the shop opens on
            // its coin tab.
            Program.Execute("click Store/Panel(Clone)/Panel/Item2/btn_buy");
            Assert.Equal(3000, Gold);
            Assert.True(Program.Find("Shop/bg/mask_coin").activeSelf);
            Assert.False(Program.Find("Shop/bg/mask_diamond").activeSelf);
            // Button 0 closes the shop.
            Program.Execute("call ShopScript.OnClick 0");
            Assert.Null(Engine.FindScript("ShopScript"));
            Program.Execute("call StoreScene.ButtonClick btn_cloth");
            // The cloth tab's panel is the second clone. After a second, its Item2 equips cloth 2
            // and Global.clothTexture becomes cloth2.
            Program.Execute("click Store/Panel(Clone)#2/Panel/Item2/btn_use");
            Program.Execute("wait 1");
            Assert.Equal(2, GameDataManager.GameData.currentCloth);
            Assert.Equal("cloth2", Global.clothTexture.name);
            Program.Execute("call StoreScene.ButtonClick btn_cushion");
            // Once all three tabs are open, the Name labels, inactive ones included, list four
            // cues, four cloths and four cushions in tab order.
            Assert.Equal(new[] { "Classic Cue", "Oak Cue", "Carbon Cue", "Dragon Cue", "Classic Green", "Ocean Blue", "Midnight Purple", "Royal Red",
                "Classic Wood", "Walnut", "Silver Steel", "Golden Frame" },
                GameObject.Find("Store").GetComponentsInChildren<Text>(true).Where(t => t.name == "Name").Select(t => t.text));
        }

        [Fact]
        public void CountersOpenTheShopOnTheirTabAndTheTabButtonSwitchesIt()
        {
            Game.NewDataDir();
            Game.StartToMenu();
            // The diamond counter opens the shop on the diamond tab. Later the money counter opens
            // it on coin, and button 1 switches it to diamond.
            Program.Execute("click cvs_Main/diamond");
            Assert.True(Program.Find("Shop/bg/mask_diamond").activeSelf);
            Assert.False(Program.Find("Shop/bg/mask_coin").activeSelf);
            Program.Execute("call ShopScript.OnClick 0");
            Program.Execute("click cvs_Main/money");
            Program.Execute("call ShopScript.OnClick 1");
            Program.Execute("wait 1");
            Assert.True(Program.Find("Shop/bg/mask_diamond").activeSelf);
            Assert.False(Program.Find("Shop/bg/mask_coin").activeSelf);
        }

        [Fact]
        public void UsingABrokenCueOpensTheRepairAndRepairingRestoresIt()
        {
            Game.NewDataDir();
            Game.StartToMenu();
            GameDataManager.GameData.Cue[1].Purchased = true;
            Program.Execute("call MenuScene.OnClick Shop");
            Program.Execute("click Store/Panel(Clone)/Panel/Item1/btn_use");
            // The repair shows 300. Two clicks leave 700 of the 1000 gold, so only one repair is
            // charged, and durability is back to 200.
            Assert.Equal("300", Program.Find("Store/CueRepair(Clone)/Text").GetComponent<Text>().text);
            Program.Execute("call RepairScript.OnClick btn_repair");
            Program.Execute("call RepairScript.OnClick btn_repair");
            Assert.Equal(700, Gold);
            Assert.Equal(200, GameDataManager.GameData.Cue[1].Durability);
            Program.Execute("wait 1");
            // The repair dialog closes itself within the second.
            Assert.Null(Engine.FindScript("RepairScript"));
        }

        [Fact]
        public void ShopExchangesDiamondsForGoldSellsDiamondsUnpaidAndPaysTheVideo()
        {
            Game.NewDataDir();
            Game.StartToMenu();
            // With 25 diamonds, buy1 exchanges 20 for 2200 gold. The 5 left are too few for a
            // second exchange, which asks whether to get more.
            Diamond = 25;
            Program.Execute("call PropertyUIScript.OnClick");
            Program.Execute("click Shop/bg/mask_coin/container_coin/item1/buy1");
            Assert.Equal(5, Diamond);
            Assert.Equal(1000 + 2200, Gold);
            Assert.Equal("Purchase successful! Your coins have been added.", ((MessagePanel)Engine.FindScript("MessagePanel")).Content.Text.text);
            Program.Execute("call MessagePanel.OnClick 0");
            Program.Execute("click Shop/bg/mask_coin/container_coin/item1/buy1");
            Assert.Equal("Not enough diamonds. Get more in the shop?", ((MessagePanel)Engine.FindScript("MessagePanel")).Content.Text.text);
            // The diamond pack buy0 leaves the diamonds at 5, since the purchase is unpaid unless
            // BillingStandIn's flag is set.
            Program.Execute("click Shop/bg/mask_diamond/container_diamond/item0/buy0");
            Assert.Equal(5, Diamond);
            // Button 5 plays the video, which pays AdCoin and raises ADCPlayCount to 1.
            Program.Execute("call ShopScript.OnClick 5");
            Assert.Equal(1000 + 2200 + AdCoin, Gold);
            Assert.Equal(1, GameDataManager.GameData.ADCPlayCount);
        }

        [Fact]
        public void ShopHidesTheVideoButtonOnceTheDailyCapIsReached()
        {
            Game.NewDataDir();
            Game.StartToMenu();
            // One short of AD_Uplimit, the video button is still shown. That one video hides it,
            // and it stays hidden when the shop is reopened.
            GameDataManager.GameData.ADCPlayCount = XmlConfigManager.Init._XmlConfig.Common.AD_Uplimit - 1;
            Program.Execute("call PropertyUIScript.OnClick");
            GameObject video = ((ShopScript)Engine.FindScript("ShopScript")).btn_video;
            Assert.True(video.activeSelf);
            Program.Execute("call ShopScript.OnClick 5");
            Assert.False(video.activeSelf);
            Program.Execute("call ShopScript.OnClick 0");
            Program.Execute("call PropertyUIScript.OnClick");
            Assert.False(((ShopScript)Engine.FindScript("ShopScript")).btn_video.activeSelf);
        }

        [Fact]
        public void MenuVideoPaysAdCoinUpToTheDailyCapThenSaysSo()
        {
            Game.NewDataDir();
            Game.StartToMenu();
            // Six calls pay AdCoin only five times, and the last call shows the cap message
            // instead.
            for (int i = 0; i < 6; i++)
            {
                Program.Execute("call ADScript.Pupup");
            }
            Assert.Equal(1000 + 5 * AdCoin, Gold);
            Assert.Equal("You have watched all of today's videos. Come back tomorrow!", Engine.FindScript("ADCMsgBoxScript").transform.Find("Text").GetComponent<Text>().text);
        }

        [Fact]
        public void VideoCapResetsOnANewDay()
        {
            Game.NewDataDir();
            Game.StartToMenu();
            GameDataManager.GameData.ADCPlayCount = 5;
            // With count 5 and the last video yesterday, the new day resets the count, so this
            // video counts as 1 and is paid.
            GameDataManager.GameData.ADCLastTime = TimeManager.Init.Now().AddDays(-1);
            Program.Execute("call ADScript.Pupup");
            Assert.Equal(1, GameDataManager.GameData.ADCPlayCount);
            Assert.Equal(1000 + AdCoin, Gold);
        }
    }
}
