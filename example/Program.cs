using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The host: plays Unity's part. Loads Splash, runs frames and reads the user's actions from standard input, one a line:
    /// click &lt;path&gt;, call &lt;Script&gt;.&lt;Method&gt; [arg], drag &lt;path&gt; &lt;dx&gt; &lt;dy&gt;, tap &lt;x&gt; &lt;y&gt;, back, wait &lt;seconds&gt;, look,
    /// pocket &lt;ball&gt;..., type &lt;path&gt; &lt;text&gt;, swipe &lt;x1&gt; &lt;y1&gt; &lt;x2&gt; &lt;y2&gt;. A path element name#n is the n-th of same-named siblings.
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
                case "pocket":
                    foreach (string ball in words.Skip(1))
                    {
                        Pocket(ball);
                    }
                    break;
                case "type":
                    Type(Find(words[1]), string.Join(" ", words.Skip(2)));
                    break;
                case "swipe":
                    Swipe(new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0), new Vector3(float.Parse(words[3]), float.Parse(words[4]), 0));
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

        /// <summary>An object by path: the first name is a root (or any active object), the rest a child path; name#n is the n-th of that name.</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            Transform t = Nth(parts[0], Engine.Active<Transform>(), GameObject.Find(parts[0])?.transform);
            for (int i = 1; i < parts.Length && t != null; i++)
            {
                t = Nth(parts[i], t.Cast<Transform>(), t.Find(parts[i]));
            }
            if (t == null)
            {
                Console.WriteLine("No object " + path);
            }
            return t?.gameObject;
        }

        /// <summary>For name#n the n-th (from 1) of the candidates with that name; for a plain name, the given first match.</summary>
        static Transform Nth(string part, IEnumerable<Transform> candidates, Transform first)
        {
            int hash = part.LastIndexOf('#');
            int n;
            if (hash < 0 || !int.TryParse(part.Substring(hash + 1), out n))
            {
                return first;
            }
            string name = part.Substring(0, hash);
            return candidates.Where(c => c.name == name).Skip(n - 1).FirstOrDefault();
        }

        /// <summary>A touch reaches only an active object, and a button only while it is enabled.</summary>
        static void Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return;
            }
            EventSystem.current.currentSelectedGameObject = go;
            PointerEventData data = new PointerEventData(EventSystem.current);
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is Button b && b.enabled)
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

        /// <summary>Drags from the middle of the screen by (dx, dy), in ten steps over ten frames; as a touch, only on an active object.</summary>
        static void Drag(GameObject go, float dx, float dy)
        {
            if (go == null || !go.activeInHierarchy)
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

        /// <summary>Calls a public method, as a button's event wired in the scene does.</summary>
        static void Call(string target, string argument)
        {
            string[] parts = target.Split('.');
            Component script = Engine.FindScript(parts[0]);
            MethodInfo method = script?.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == (argument == null ? 0 : 1));
            if (method == null)
            {
                Console.WriteLine("No method " + target);
                return;
            }
            try
            {
                object[] args = argument == null ? new object[0] : new[] { Convert.ChangeType(argument, method.GetParameters()[0].ParameterType) };
                method.Invoke(script, args);
            }
            catch (Exception e)
            {
                Engine.Report(e);
            }
        }

        /// <summary>The first ball of that name still on the table drops: its collision is delivered to a pocket, as the physics would.</summary>
        static void Pocket(string name)
        {
            Transform pockets = PoolGameController.GameInstance?.pocket.transform;
            SnookerBallController ball = Engine.Active<SnookerBallController>().FirstOrDefault(b => b.name == name && b.transform.parent != pockets);
            Component pocket = Engine.FindScript("PocketsController");
            if (ball == null || pocket == null)
            {
                Console.WriteLine("No ball " + name + " on the table");
                return;
            }
            Engine.Send(pocket, "OnCollisionEnter", new Collision(ball.gameObject));
        }

        /// <summary>Types into an InputField: its text (shown in its child Text), then the end of the edit.</summary>
        static void Type(GameObject go, string text)
        {
            InputField field = go?.GetComponent<InputField>();
            if (field != null && field.enabled && go.activeInHierarchy)
            {
                field.text = text;
                field.onEndEdit.Invoke(text);
            }
        }

        /// <summary>Presses at one screen point, moves to the other over ten frames and releases there.</summary>
        static void Swipe(Vector3 from, Vector3 to)
        {
            Input.SimulateMouse(from, true);
            Engine.Frame();
            for (int i = 1; i <= 10; i++)
            {
                Input.SimulateMouse(from + (to - from) * (i / 10f), true);
                Engine.Frame();
            }
            Input.SimulateMouse(to, false);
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
