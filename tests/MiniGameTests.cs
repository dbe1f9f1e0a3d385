/*
 * Tests for the two mini-games reached through Mode5 on the menu: the slot machine and the HiLo
 * ball-guessing game. Open resets the save, enters a mode and returns that scene's script
 * component. The weighting tests reach its private members through reflection and sample thousands
 * of draws. Other tests change the live XmlConfigManager config in place before play, through
 * Round or the slot's Prob, so that wins and losses are forced.
 */
using System;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MiniGameTests
    {
        /// <summary>
        /// Binding flags for the private instance fields and methods that the reflection tests
        /// read, set or invoke.
        /// </summary>
        const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        static Component Open(string mode, string script)
        {
            Game.NewDataDir();
            Game.StartToMenu();
            Program.Execute("call MenuScene.OnClick Mode5");
            Program.Execute("call MenuScene.OnClick " + mode);
            return Engine.FindScript(script);
        }

        static int Gold { get { return GameDataManager.GameData.Gold; } set { GameDataManager.GameData.Gold = value; } }

        static int Diamond { get { return GameDataManager.GameData.Diamond; } }

        static HiLoRound Round(int stake, int round, ProbType type, int value)
        {
            // The round is read from the live HiLo config, and its ProbType and value are
            // overwritten before the game plays it. The tests rely on these edits reaching the
            // running game.
            HiLoRound r = XmlConfigManager.Init._XmlConfig.HiLo.Multiple[stake].List[round];
            r.ProbType = type;
            r.value = value;
            return r;
        }

        [Fact]
        public void SlotShowsThePaytableChargesEachMultiplePaysTheDrawnBonusAndSendsTheShortToTheShop()
        {
            Open("sec_mode1", "SlotManager");
            SlotBonus cfg = XmlConfigManager.Init._XmlConfig.Slot;
            Transform balls = Program.Find("slot/balls").transform;
            Program.Execute("call SlotManager.OnClick paytable");
            foreach (SlotItem item in cfg.SlotItem)
            {
                // Each paytable line shows "X" plus the item's Amount, under a node named after
                // the item's Bonus.
                Assert.Equal("X" + item.Amount, Program.Find("slot/paytable/bg/cutline_" + item.Bonus + "/text_m").GetComponent<Text>().text);
            }
            Program.Execute("call SlotManager.OnClick close_paytable");
            // The first bonus (B_888) is drawn for sure.
            cfg.SlotItem[0].Prob = cfg.probSum;
            // btn_1 to btn_3 pick multiple1 to multiple3. A spin costs cost times the multiple,
            // and the forced bonus pays Amount times the multiple times cost.
            int[] multiples = { cfg.multiple1, cfg.multiple2, cfg.multiple3 };
            for (int k = 0; k < 3; k++)
            {
                int gold = Gold - cfg.cost * multiples[k];
                Program.Execute("call SlotManager.OnClick btn_" + (k + 1));
                // Dragging the slot down starts a spin. The stake is taken at once, and the payout
                // comes only after the 10 s wait.
                Program.Execute("drag slot 0 -300");
                Assert.Equal(gold, Gold);
                Program.Execute("wait 10");
                Assert.Equal(gold + cfg.SlotItem[0].Amount * multiples[k] * cfg.cost, Gold);
                // Each spin adds one step to the GameMaster achievement, so after k+1 spins it
                // reads k+1.
                Assert.Equal(k + 1, GameDataManager.GameData.PlayerAchieve.Value[(int)AchieveType.GameMaster]);
                // Reel balls resting near local y = -3 are the ones on the win line. All three
                // must be Ball4 for the forced bonus.
                Assert.Equal(new[] { "Ball4", "Ball4", "Ball4" }, balls.Cast<Transform>()
                    .Where(t => Mathf.Abs(t.localPosition.y + 3) < 1).Select(t => t.name));
            }
            // 50 gold cannot cover this spin, so nothing is charged and the shop opens instead.
            Gold = 50;
            Program.Execute("drag slot 0 -300");
            Assert.Equal(50, Gold);
            Assert.NotNull(Engine.FindScript("ShopScript"));
        }

        [Fact]
        public void SlotDrawFollowsTheConfiguredWeights()
        {
            Component slot = Open("sec_mode1", "SlotManager");
            MethodInfo spin = slot.GetType().GetMethod("Spin", Private);
            FieldInfo bonus = slot.GetType().GetField("bonus", Private);
            // Spin is invoked directly 3000 times and the private bonus field is read after each
            // call. The ranges expect B_333 about a fifth of the time and no bonus about three
            // quarters of the time.
            Bonus[] draws = Enumerable.Range(0, 3000).Select(i => { spin.Invoke(slot, null); return (Bonus)bonus.GetValue(slot); }).ToArray();
            Assert.InRange(draws.Count(b => b == Bonus.B_333) / 3000.0, 0.17, 0.23);
            Assert.InRange(draws.Count(b => b == Bonus.NULL) / 3000.0, 0.70, 0.77);
        }

        [Fact]
        public void HiLoChargesTheStakeGuessesByTheRoundRuleChangesAndCashesOut()
        {
            Open("sec_mode2", "HiLoScene");
            Text light = Program.Find("HiLo/light_text").GetComponent<Text>();
            // Stake 1: round 0 is a sure win, round 1 a sure loss.
            HiLoRound first = Round(1, 0, ProbType.fixation, 10000);
            Round(1, 1, ProbType.fixation, 0);
            // btn_1 selects stake 1, whose rounds 0 and 1 were forced above.
            Program.Execute("call HiLoScene.OnClick btn_1");
            Program.Execute("call HiLoScene.OnClick btn_start");
            Program.Execute("wait 3");
            Program.Execute("call HiLoScene.OnClick change");
            Program.Execute("wait 3");
            // The expected 10 - 2 - 1 reads as 10 starting diamonds, minus 2 taken after the start
            // and 1 for the change.
            Assert.Equal(10 - 2 - 1, Diamond);
            Program.Execute("call HiLoScene.OnClick hi");
            Program.Execute("wait 9");
            Assert.Equal("Correct!", light.text);
            Program.Execute("call HiLoScene.OnClick lo");
            Program.Execute("wait 11");
            Assert.Equal("You lose!", light.text);
            Assert.Equal(10 - 2 - 1 - 2, Diamond);
            Program.Execute("call HiLoScene.OnClick btn_start");
            Program.Execute("wait 3");
            Program.Execute("call HiLoScene.OnClick hi");
            Program.Execute("wait 9");
            // Cashing out after the one sure win adds first.reward to the starting 1000 gold and
            // spawns the ChipErupt effect.
            Program.Execute("call HiLoScene.OnClick cashout");
            Assert.Equal(1000 + first.reward, Gold);
            Assert.NotNull(Engine.FindScript("ChipErupt"));
            // A guess during the payout is not taken.
            Program.Execute("call HiLoScene.OnClick hi");
            Assert.Equal(10 - 2 - 1 - 2 - 2, Diamond);
        }

        [Fact]
        public void TheTenthMiniGameUnlocksGameMasterWithItsMessageOnTheHiLoScreen()
        {
            Open("sec_mode2", "HiLoScene");
            // A counter of 9 makes the next game started the tenth.
            GameDataManager.GameData.PlayerAchieve.Value[(int)AchieveType.GameMaster] = 9;
            Program.Execute("call HiLoScene.OnClick btn_1");
            Program.Execute("call HiLoScene.OnClick btn_start");
            AchieveMsgScript msg = Assert.Single(Engine.Active<AchieveMsgScript>());
            // The message is created under HiLo/AchieveMsg, so it shows on the HiLo screen and not
            // the menu.
            Assert.Equal("HiLo/AchieveMsg/AchieveMsg(Clone)", Engine.PathOf(msg.gameObject));
            Assert.Equal("Game Master", msg.transform.Find("Text").GetComponent<Text>().text);
        }

        [Fact]
        public void HiLoRoundOddsFollowTheProbType()
        {
            Component hilo = Open("sec_mode2", "HiLoScene");
            // From ball 7, "hi" wins 7 of 14 by natural odds.
            hilo.GetType().GetField("currentBall", Private).SetValue(hilo, 7);
            MethodInfo draw = hilo.GetType().GetMethod("RandomBall", Private);
            FieldInfo win = hilo.GetType().GetField("win", Private);
            // Each call runs RandomBall 2000 times with true as its first argument and counts how
            // often win is set. The ranges fit natural ignoring the value (about 0.5), fixation
            // using the value as the win rate (0.2), and enhance raising 0.5 by 0.3 to about 0.8.
            Func<ProbType, float, double> rate = (type, value) =>
                Enumerable.Range(0, 2000).Count(i => { draw.Invoke(hilo, new object[] { true, type, value }); return (bool)win.GetValue(hilo); }) / 2000.0;
            Assert.InRange(rate(ProbType.natural, 0.3f), 0.45, 0.55);
            Assert.InRange(rate(ProbType.fixation, 0.2f), 0.15, 0.25);
            Assert.InRange(rate(ProbType.enhance, 0.3f), 0.75, 0.85);
        }
    }
}
