// The start: does Unity's part for the game's scripts. It points the engine stand-in at the Resources
// folder and a data folder, sets the build scene list, puts the game's start component (GameStart) on
// a new GameObject, as Unity finds it in the first scene, and runs frames, reading one command a line
// from standard input and printing the game's log:
//   wait S               run frames for S seconds, in real time
//   tap T                a finger down and up on the screen point where target T is seen
//   hold T S             a finger held there for S seconds (on a UI object: pressed for as long as it is held)
//   drag T1 T2 [S] [H]   a finger held H seconds at T1 (default 0), then moved to T2 over S seconds (default 0.5)
//   pinch D              two fingers moving apart by D pixels (negative: together)
//   twist A              two fingers turning by A degrees around the screen centre
//   click PATH           the EventSystem's click on the UI object at PATH
//   icon-drag PATH T     a drag from the UI object at PATH to target T (UI drag events and a finger together)
//   text PATH            prints the texts shown on the object at PATH and its children (what the player reads)
//   key NAME             a key pressed for one frame (KeyCode name: Escape, Space, F, ...)
//   webview MESSAGE      the web view (GameObject "WebView") receives the page message
//   pause S              the application goes to the background for S seconds (no frames run, as on a device) and comes back
//   quit                 the application quits (the game saves) and the program ends
// A target T is a GameObject path (GameObject.Find), a world point x,y,z or a screen point @x,y (pixels from the
// bottom left). A path's last name may end in #N: the N-th active object of that name (Icon(Clone)#3). Lines
// starting with # are skipped.
// Usage: dotnet run --project examples/Play [-- DATA_FOLDER] < script.txt  (else $CUBES_DATA, else a temp folder)
using System;
using System.Globalization;
using System.Linq;
using DRARITEC.Cubes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Play
{
    public static class Program
    {
        /// <summary>The build list: the permission scene, the intro video, then the scenes the code loads by name.</summary>
        public static readonly string[] Scenes = { "Permission", "Video", "Start", "MainMenu", "Game", "GameAr", "Intro", "Outro" };

        private const float MoveSeconds = 0.5f;

        public static void Main(string[] args)
        {
            Host.Init(null, args.Length > 0 ? args[0] : null);
            UnityEngine.Random.InitState(0); // a script plays the same each time
            Host.Scenes = Scenes;
            new GameObject("GameStart").AddComponent<GameStart>();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                try
                {
                    if (!Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
                    {
                        return;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + e.Message);
                }
            }
        }

        /// <summary>Runs one command; false after quit.</summary>
        private static bool Run(string[] a)
        {
            switch (a[0])
            {
                case "wait":
                    // In real time, as Unity runs: downloads and servers answer meanwhile.
                    for (int i = Frames(Number(a[1])); i > 0; i--)
                    {
                        Host.Frame();
                        System.Threading.Thread.Sleep((int)(Host.FrameStep * 1000));
                    }
                    break;
                case "tap":
                    Finger(Point(a[1]), Point(a[1]), 0f);
                    break;
                case "hold":
                    Finger(Point(a[1]), Point(a[1]), Number(a[2]), 0f, UiObject(a[1]));
                    break;
                case "drag":
                    Finger(Point(a[1]), Point(a[2]), a.Length > 3 ? Number(a[3]) : MoveSeconds, a.Length > 4 ? Number(a[4]) : 0f);
                    break;
                case "pinch":
                    TwoFingers(Number(a[1]), 0f);
                    break;
                case "twist":
                    TwoFingers(0f, Number(a[1]));
                    break;
                case "click":
                    Console.WriteLine(EventSystem.current.Click(Find(a[1])) ? "clicked" : "! no click handler took the click");
                    Host.Frame();
                    break;
                case "icon-drag":
                    IconDrag(Find(a[1]), Point(a[2]));
                    break;
                case "text":
                    Console.WriteLine(string.Join(" | ", Find(a[1]).GetComponentsInChildren<Text>().Select(t => t.text)));
                    break;
                case "key":
                    Input.SetKeyDown(Enum.Parse<KeyCode>(a[1], true));
                    Host.Frame();
                    break;
                case "webview":
                    Find("WebView").GetComponent<UniWebView>().ReceiveMessage(string.Join(" ", a.Skip(1)));
                    Host.Frame();
                    break;
                case "pause":
                    Host.Pause(true);
                    System.Threading.Thread.Sleep((int)(Number(a[1]) * 1000));
                    Host.Pause(false);
                    Host.Frame();
                    break;
                case "quit":
                    Host.Quit();
                    return false;
                default:
                    Console.WriteLine("! unknown command " + a[0]);
                    break;
            }
            return true;
        }

        private static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        private static GameObject Find(string path)
        {
            string[] nth = path.Split('#');
            GameObject go = nth.Length == 1 ? GameObject.Find(path) : Nth(nth[0], int.Parse(nth[1]));
            if (go == null)
            {
                throw new ArgumentException("no active GameObject " + path);
            }
            return go;
        }

        /// <summary>The n-th (from 1) active object named by the path's last name, under the object its other names find.</summary>
        private static GameObject Nth(string path, int n)
        {
            int slash = path.LastIndexOf('/');
            string name = path.Substring(slash + 1);
            Transform parent = slash < 0 ? null : Find(path.Substring(0, slash)).transform;
            var all = parent == null ? UnityEngine.Object.FindObjectsOfType<Transform>() : Enumerable.Range(0, parent.childCount).Select(parent.GetChild);
            return all.Where(t => t.name == name && t.gameObject.activeInHierarchy).Select(t => t.gameObject).ElementAtOrDefault(n - 1);
        }

        /// <summary>The UI object (one with a RectTransform) that a path target names, else null.</summary>
        private static GameObject UiObject(string target)
        {
            GameObject go = IsPath(target) ? Find(target) : null;
            return go != null && go.transform is RectTransform ? go : null;
        }

        /// <summary>The screen point where the target is seen: a UI object's centre, else the camera's projection; @x,y is the screen point itself.</summary>
        private static Vector2 Point(string target)
        {
            string[] xyz = target.TrimStart('@').Split(',');
            if (target.StartsWith("@"))
            {
                return new Vector2(Number(xyz[0]), Number(xyz[1]));
            }
            if (!IsPath(target))
            {
                return Camera.main.WorldToScreenPoint(new Vector3(Number(xyz[0]), Number(xyz[1]), Number(xyz[2])));
            }
            GameObject go = Find(target);
            return go.transform is RectTransform ? EventSystem.ScreenPointOf(go) : (Vector2)Camera.main.WorldToScreenPoint(go.transform.position);
        }

        private static bool IsPath(string target) =>
            !target.StartsWith("@") && !(target.Split(',').Length == 3 && float.TryParse(target.Split(',')[0], NumberStyles.Float, CultureInfo.InvariantCulture, out _));

        private static Touch Touch(int finger, Vector2 position, TouchPhase phase) => new Touch { fingerId = finger, position = position, phase = phase };

        private static int Frames(float seconds) => Math.Max(1, (int)Math.Ceiling(seconds / Host.FrameStep - 1e-4));

        /// <summary>One finger: down at from, held still for hold seconds, moved to to over the seconds (held still when from is to), lifted;
        /// with a UI object, the EventSystem's pointer is pressed on it meanwhile.</summary>
        public static void Finger(Vector2 from, Vector2 to, float seconds, float hold = 0f, GameObject ui = null)
        {
            if (ui != null)
            {
                EventSystem.current.PointerDown(ui);
            }
            Input.SetTouches(Touch(0, from, TouchPhase.Began));
            Host.Frame();
            for (int i = Frames(hold); hold > 0f && i > 0; i--)
            {
                Input.SetTouches(Touch(0, from, TouchPhase.Stationary));
                Host.Frame();
            }
            int n = Frames(seconds);
            for (int i = 1; seconds > 0f && i <= n; i++)
            {
                if (from != to)
                {
                    Input.SetTouches(Touch(0, Vector2.Lerp(from, to, (float)i / n), TouchPhase.Moved));
                }
                Host.Frame();
            }
            if (ui != null)
            {
                EventSystem.current.PointerUp();
            }
            Input.SetTouches(Touch(0, to, TouchPhase.Ended));
            Host.Frame();
        }

        /// <summary>Two fingers around the screen centre: their distance grows by spread pixels and they turn by degrees.</summary>
        private static void TwoFingers(float spread, float degrees)
        {
            var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
            const float Radius = 100f;
            Func<int, float, Vector2> at = (finger, t) =>
            {
                float angle = (degrees * t + (finger == 0 ? 180f : 0f)) * Mathf.Deg2Rad;
                float r = Radius + spread * t / 2f;
                return centre + new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * r;
            };
            Input.SetTouches(Touch(0, at(0, 0f), TouchPhase.Began), Touch(1, at(1, 0f), TouchPhase.Began));
            Host.Frame();
            int n = Frames(MoveSeconds);
            for (int i = 1; i <= n; i++)
            {
                float t = (float)i / n;
                Input.SetTouches(Touch(0, at(0, t), TouchPhase.Moved), Touch(1, at(1, t), TouchPhase.Moved));
                Host.Frame();
            }
            Input.SetTouches(Touch(0, at(0, 1f), TouchPhase.Ended), Touch(1, at(1, 1f), TouchPhase.Ended));
            Host.Frame();
        }

        /// <summary>A drag that starts on a UI object and ends at the target: the EventSystem's drag events and the finger together.</summary>
        public static void IconDrag(GameObject icon, Vector2 to)
        {
            Vector2 from = EventSystem.ScreenPointOf(icon);
            EventSystem.current.BeginDrag(icon);
            Input.SetTouches(Touch(0, from, TouchPhase.Began));
            Host.Frame();
            int n = Frames(MoveSeconds);
            for (int i = 1; i <= n; i++)
            {
                Vector2 p = Vector2.Lerp(from, to, (float)i / n);
                EventSystem.current.Drag(p);
                Input.SetTouches(Touch(0, p, TouchPhase.Moved));
                Host.Frame();
            }
            EventSystem.current.EndDrag(to);
            Input.SetTouches(Touch(0, to, TouchPhase.Ended));
            Host.Frame();
        }
    }
}
