using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The host: plays Unity's part. Loads Splash, runs frames and reads the user's actions from standard input, one a line:
    /// click &lt;path&gt;, call &lt;Script&gt;.&lt;Method&gt; [arg], drag &lt;path&gt; &lt;dx&gt; &lt;dy&gt;, tap &lt;x&gt; &lt;y&gt;, back, wait &lt;seconds&gt;, look.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Start();
            Run(1f);
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                Execute(line);
            }
            Run(1f);
            Engine.Broadcast("OnApplicationQuit");
            return 0;
        }

        /// <summary>Starts the web and Photon server stand-ins (unless GAME_SERVER, PHOTON_SERVER are set) and loads the first scene.</summary>
        public static void Start()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER")))
            {
                Environment.SetEnvironmentVariable("GAME_SERVER", Server.WebServer.Start());
                Console.WriteLine("Web server: " + Environment.GetEnvironmentVariable("GAME_SERVER"));
            }
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PHOTON_SERVER")))
            {
                Console.WriteLine("Photon server: " + Server.PoolServer.Start());
            }
            Scenes.Install();
            Engine.LoadScene("Splash");
        }

        /// <summary>Runs frames for the given game seconds, or until the game quits.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds && !Engine.QuitRequested; t += Engine.FrameLength)
            {
                Engine.Frame();
            }
        }

        public static void Execute(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return;
            }
            Console.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "click":
                    Click(Find(words[1]));
                    break;
                case "call":
                    Call(words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : null);
                    break;
                case "drag":
                    Drag(Find(words[1]), float.Parse(words[2]), float.Parse(words[3]));
                    break;
                case "tap":
                    Vector3 p = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
                    Input.SimulateMouse(p, true);
                    Engine.Frame();
                    Input.SimulateMouse(p, false);
                    break;
                case "back":
                    Input.SimulateKeyUp(KeyCode.Escape);
                    break;
                case "wait":
                    Run(float.Parse(words[1]));
                    return;
                case "look":
                    Look();
                    return;
                default:
                    Console.WriteLine("Unknown command: " + words[0]);
                    return;
            }
            Run(0.5f);
        }

        /// <summary>An active object by path: the first name is a root (or any active object), the rest a child path.</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/', 2);
            GameObject go = GameObject.Find(parts[0]);
            Transform t = go == null || parts.Length == 1 ? go?.transform : go.transform.Find(parts[1]);
            if (t == null)
            {
                Console.WriteLine("No object " + path);
            }
            return t?.gameObject;
        }

        static void Click(GameObject go)
        {
            if (go == null)
            {
                return;
            }
            EventSystem.current.currentSelectedGameObject = go;
            PointerEventData data = new PointerEventData(EventSystem.current);
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is Button b)
                {
                    b.onClick.Invoke();
                }
                else if (c is EventTrigger trigger)
                {
                    trigger.OnPointerDown(data);
                    trigger.OnPointerUp(data);
                    trigger.OnPointerClick(data);
                }
            }
        }

        /// <summary>Drags from the middle of the screen by (dx, dy), in ten steps over ten frames.</summary>
        static void Drag(GameObject go, float dx, float dy)
        {
            if (go == null)
            {
                return;
            }
            Vector2 start = new Vector2(Screen.width / 2, Screen.height / 2);
            PointerEventData data = new PointerEventData(EventSystem.current) { position = start };
            EventTrigger[] triggers = go.GetComponents<EventTrigger>();
            foreach (EventTrigger trigger in triggers)
            {
                trigger.OnBeginDrag(data);
            }
            for (int i = 1; i <= 10; i++)
            {
                data.position = start + new Vector2(dx, dy) * (i / 10f);
                foreach (EventTrigger trigger in triggers)
                {
                    trigger.OnDrag(data);
                }
                Engine.Frame();
            }
            foreach (EventTrigger trigger in triggers)
            {
                trigger.OnEndDrag(data);
            }
        }

        static void Call(string target, string argument)
        {
            string[] parts = target.Split('.');
            Component script = Engine.FindScript(parts[0]);
            MethodInfo method = script?.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == (argument == null ? 0 : 1));
            if (method == null)
            {
                Console.WriteLine("No method " + target);
                return;
            }
            object[] args = argument == null ? new object[0] : new[] { Convert.ChangeType(argument, method.GetParameters()[0].ParameterType) };
            try
            {
                method.Invoke(script, args);
            }
            catch (Exception e)
            {
                Engine.Report(e);
            }
        }

        /// <summary>Prints every active Text with its path: the screen.</summary>
        public static void Look()
        {
            foreach (Text text in Engine.Active<Text>())
            {
                Console.WriteLine(Engine.PathOf(text.gameObject) + ": " + text.text);
            }
        }
    }
}
