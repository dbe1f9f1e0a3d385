/*
 * Checks the host's call command. Calling InfoManager.Choice must leave the portrait chooser
 * closed, and an argument that cannot be converted records one InvalidCastException in
 * Engine.Errors while the same session still takes the pocket command.
 */
using System;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class HostTests
    {
        [Fact]
        public void CallReachesPublicMethodsOnlyAndAnArgumentItCannotConvertIsReportedWhileTheSessionGoesOn()
        {
            Game.NewDataDir();
            Game.StartToMenu();
            Program.Execute("call MenuScene.OnClick info");
            Program.Execute("call InfoManager.Choice");
            Assert.False(Program.Find("cvs_Main/info/choisePortrait").activeSelf);
            Program.Execute("call MenuScene.OnClick Mode1");
            Program.Execute("call MenuScene.OnClick sec_mode1");
            // OnCollisionEnter wants a collision, not a ball name.
            Program.Execute("call PocketsController.OnCollisionEnter Ball3");
            Assert.IsType<InvalidCastException>(Assert.Single(Engine.Errors));
            Program.Execute("pocket Ball3 Ball3");
            Assert.Equal("Ball3", PoolGameController.GameInstance.pocket.transform.Cast<Transform>().Single().name);
        }
    }
}
