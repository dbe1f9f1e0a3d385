// Plain stand-in for Unity's runtime services: simulated Time, host-fed Input, Screen, Application, Debug, SystemInfo, PlayerPrefs, scenes.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Time values change only through Advance, so every script reading them between two calls sees
    /// the same deltaTime and time.
    /// </summary>
    public static class Time
    {
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }

        /// <summary>
        /// Scaled time follows timeScale and real time does not: with timeScale 0.5 and a frame of
        /// 0.02, deltaTime is 0.01, time grows by 0.01 and realtimeSinceStartup by 0.02; a
        /// timeScale of 0 stops time while real time still runs.
        /// </summary>
        internal static void Advance(float frame)
        {
            unscaledDeltaTime = frame;
            deltaTime = frame * timeScale;
            time += deltaTime;
            realtimeSinceStartup += frame;
        }
    }

    /// <summary>
    /// Edge flags (press, release, key up, button up) last until EndFrame clears them, while
    /// mouseHeld and mousePosition carry over from frame to frame.
    /// </summary>
    public static class Input
    {
        /// <summary>
        /// Names released in the current frame; only "Fire1" is ever added, on a mouse release.
        /// </summary>
        static readonly HashSet<string> buttonsUp = new HashSet<string>();
        /// <summary>
        /// Holds one key per frame: a second SimulateKeyUp before EndFrame replaces the first.
        /// </summary>
        static KeyCode? keyUp;
        static bool mouseDown, mouseHeld, mouseUp;

        public static Vector3 mousePosition;
        public static int touchCount { get { return 0; } }

        /// <summary>The host's pointer: press, move and release it over the coming frames.</summary>
        public static void SimulateMouse(Vector3 position, bool held)
        {
            mousePosition = position;
            // The edges compare against the previous mouseHeld, so mouseHeld must be updated only
            // after them: held true after false gives mouseDown true, and held true again gives
            // false.
            mouseDown = held && !mouseHeld;
            mouseUp = !held && mouseHeld;
            mouseHeld = held;
            // A release also counts as the Fire1 button going up, so GetButtonUp("Fire1") matches
            // GetMouseButtonUp(0) in that frame.
            if (mouseUp)
            {
                buttonsUp.Add("Fire1");
            }
        }

        public static void SimulateKeyUp(KeyCode key)
        {
            keyUp = key;
        }

        /// <summary>
        /// Clears only the one-frame edges; a held mouse stays held into the next frame.
        /// </summary>
        internal static void EndFrame()
        {
            keyUp = null;
            mouseDown = mouseUp = false;
            buttonsUp.Clear();
        }

        public static bool GetKeyUp(KeyCode key)
        {
            // False whenever no key was released this frame, as null never equals a key.
            return keyUp == key;
        }

        public static bool GetMouseButton(int button)
        {
            // Only button 0 is tracked; any other index is always false.
            return button == 0 && mouseHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && mouseUp;
        }

        public static bool GetButton(string buttonName)
        {
            return buttonName == "Fire1" && mouseHeld;
        }

        public static bool GetButtonUp(string buttonName)
        {
            return buttonsUp.Contains(buttonName);
        }

        public static float GetAxis(string axisName)
        {
            // No axis input exists, so every axis reads 0.
            return 0f;
        }

        public static Touch GetTouch(int index)
        {
            return new Touch();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is a fixed 720 by 1280 portrait, which the host uses for its drag start at
        /// the centre.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
        public static float dpi { get { return 320f; } }
    }

    public static class Application
    {
        public static bool runInBackground;
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        /// <summary>
        /// Follows Engine.activeScene, so it changes as soon as that value does.
        /// </summary>
        public static string loadedLevelName { get { return Engine.activeScene; } }

        public static string persistentDataPath
        {
            get
            {
                // GAME_DATA_DIR wins when set and non-empty; otherwise a gamedata folder under the
                // current directory is used.
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                dir = string.IsNullOrEmpty(dir) ? Path.Combine(Directory.GetCurrentDirectory(), "gamedata") : dir;
                // Runs on every read, so the folder exists before any caller writes into it; an
                // existing folder is left as it is.
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            // Only sets the flag; the host's loops check it and stop running frames.
            Engine.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class SystemInfo
    {
        public static string deviceName { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }

        public static string deviceUniqueIdentifier
        {
            get
            {
                // The identifier is made once and kept in the data folder, so later reads return
                // the same text; another GAME_DATA_DIR gives another identifier.
                string file = Path.Combine(Application.persistentDataPath, "device-id");
                if (!File.Exists(file))
                {
                    File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                }
                return File.ReadAllText(file);
            }
        }
    }

    public static class QualitySettings
    {
        public static void SetQualityLevel(int index)
        {
        }
    }

    public static class Caching
    {
        public static bool ready { get { return true; } }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Cache of the prefs file, reloaded whenever the data path differs from loadedFrom.
        /// </summary>
        static Dictionary<string, string> values;
        static string loadedFrom;

        static Dictionary<string, string> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "prefs.json");
                // A changed GAME_DATA_DIR makes the next read load the prefs of the new folder
                // instead of keeping the old values.
                if (values == null || loadedFrom != file)
                {
                    loadedFrom = file;
                    values = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            // Every set writes the whole dictionary back to disk at once.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int v;
            // A null default makes a missing key fail the parse: "12" gives 12, while "abc" or no
            // key gives defaultValue.
            return int.TryParse(GetString(key, null), out v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        public static void Save()
        {
            // The whole dictionary is written as one JSON object of string values.
            File.WriteAllText(loadedFrom ?? Path.Combine(Application.persistentDataPath, "prefs.json"), JsonConvert.SerializeObject(Values));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            // Without a mode the load replaces the current scene.
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Engine.RequestLoad(sceneName, mode);
        }

        public static bool UnloadScene(string sceneName)
        {
            Engine.UnloadScene(sceneName);
            // Returns true whatever Engine.UnloadScene did.
            return true;
        }

        public static Scene GetActiveScene()
        {
            // Each call builds a new Scene holding only the active scene's name.
            return new Scene { name = Engine.activeScene };
        }
    }
}
