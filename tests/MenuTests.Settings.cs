/*
 * Tests for the settings panel reached from the menu. Each test starts from a fresh data
 * directory, drives the game with Program.Execute command strings, and then checks the saved
 * GameData or the scene. The rate and contact buttons show their effect only as console output, so
 * that test reads a redirected Console.Out.
 */
using System;
using System.IO;
using Example;
using Xunit;

namespace Tests
{
    public partial class MenuTests
    {
        [Fact]
        public void SettingsToggleMusicAndSoundIntoTheSaveAndOfferNoTutorialAtTheTable()
        {
            Game.NewDataDir();
            Game.StartToMenu();
            Program.Execute("call MenuScene.OnClick btn_setting");
            Program.Execute("call SettingScript.OnClick btn_music");
            Program.Execute("call SettingScript.OnClick btn_sound");
            // One click on each toggle leaves it off in the save, and the save is read through the
            // Data helper in the other part of this partial class.
            Assert.False(Data.Music);
            Assert.False(Data.Sound);
            Program.Execute("call SettingScript.OnClick setting_close");
            Program.Execute("call MenuScene.OnClick Mode1");
            Program.Execute("call MenuScene.OnClick sec_mode2");
            // The same settings panel is opened here from the pool table, not from the menu, and
            // in that place its tutorial button must be inactive.
            Program.Execute("call PoolGameController.OnClick btn_setting");
            Assert.False(Program.Find("Setting(Clone)/bg/btn_tutorial").activeSelf);
        }

        [Fact]
        public void SwitchingTheLanguageReloadsTheTextsAndIsSaved()
        {
            Game.NewDataDir();
            Game.StartToMenu();
            Program.Execute("call MenuScene.OnClick btn_setting");
            Program.Execute("call SettingScript.OnClick btn_language");
            Program.Execute("call ChangeLanguageScript.OnLanguageClick ChineseSimplified");
            // Mode selection is opened after the switch, so the label checked is one built after
            // the texts were reloaded.
            Program.Execute("call MenuScene.OnClick Mode1");
            Assert.Equal("单人模式", TextOf("cvs_Main/SelectMode/bg/mode1/Text"));
            Assert.Equal("ChineseSimplified", Data.Language);
        }

        [Fact]
        public void RatingSendsItsAnalyticsEventAndFeedbackReachesThePackageManager()
        {
            Game.NewDataDir();
            Game.StartToMenu();
            Program.Execute("call MenuScene.OnClick btn_setting");
            // Console.Out is swapped for a StringWriter only around the two clicks and is put back
            // before the asserts, so later output goes to the real console.
            TextWriter stdout = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            Program.Execute("call SettingScript.OnClick btn_rate");
            Program.Execute("call SettingScript.OnClick btn_contact");
            Console.SetOut(stdout);
            Assert.Contains("Analytics: Rate Impression=Great", output.ToString());
            Assert.Contains("Fake ContactUs()", output.ToString());
        }
    }
}
