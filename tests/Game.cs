using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Starts the game through the host, in a data folder of its own.</summary>
    public static class Game
    {
        /// <summary>
        /// A data folder of its own. Unless newUser, it holds a save that has finished the tutorial, written as the game
        /// writes its save (GameDataManager.SaveData), so starts open the Menu.
        /// </summary>
        public static string NewDataDir(bool newUser = false)
        {
            string dir = Path.Combine(Path.GetTempPath(), "billiards-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
            if (!newUser)
            {
                CryptoPrefs.SetString("Guest", new SerializeHelper<GameData>().SerializeObjectToString(new GameData { Teach = true }).Substring(2));
            }
            return dir;
        }

        /// <summary>
        /// Starts afresh as a new process would (keeping the data folder and the server) and runs until the Menu is open
        /// (for a save that has not finished the tutorial, the tutorial's table).
        /// </summary>
        public static void StartToMenu()
        {
            Engine.Reset();
            ResetStatics();
            Program.Start();
            for (int i = 0; i < 500 && Engine.FindScript("MenuScene") == null && Engine.FindScript("PoolGameController") == null; i++)
            {
                Engine.Frame();
            }
            Program.Run(1f);
        }

        static Dictionary<FieldInfo, object> initial;

        /// <summary>Puts the game assembly's static fields back to their start values, except the web server's (values, strings and nulls; readonly ones stay).</summary>
        static void ResetStatics()
        {
            if (initial == null)
            {
                initial = new Dictionary<FieldInfo, object>();
                foreach (Type type in typeof(GameDataManager).Assembly.GetTypes())
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (type.Namespace != "Server" && type != typeof(Engine) && !type.ContainsGenericParameters && !field.IsLiteral && !field.IsInitOnly)
                        {
                            initial[field] = field.GetValue(null);
                        }
                    }
                }
            }
            foreach (KeyValuePair<FieldInfo, object> pair in initial)
            {
                if (pair.Value == null || pair.Value is string || pair.Key.FieldType.IsValueType)
                {
                    pair.Key.SetValue(null, pair.Value);
                }
            }
        }

        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit");
        }
    }
}
