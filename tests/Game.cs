using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Starts the game through the host, in a data folder of its own.</summary>
    public static class Game
    {
        public static string NewDataDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "billiards-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
            return dir;
        }

        /// <summary>Starts afresh (keeping the data folder) and runs until the Menu is open.</summary>
        public static void StartToMenu()
        {
            Engine.Reset();
            Program.Start();
            for (int i = 0; i < 500 && Engine.FindScript("MenuScene") == null; i++)
            {
                Engine.Frame();
            }
            Program.Run(1f);
        }

        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit");
        }
    }
}
