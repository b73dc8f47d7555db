// Not a Unity API: the host surface of this stand-in, for the example and the tests. It registers
// and loads scenes, steps frames, presses keys, holds a touch, sends pointer events, focus and
// pause, clicks a Button or a GUI caption by name, and collects what the stand-ins print.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace StandIn
{
    public static class Host
    {
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static bool dragging;

        /// <summary>Where printed lines go as they happen (standard output by default).</summary>
        public static TextWriter Output { get; set; } = Console.Out;
        public static List<string> Lines { get; } = new List<string>();
        public static List<string> Errors { get; } = new List<string>();
        public static bool HasQuit { get; internal set; }

        public static string ActiveScene => Engine.activeScene;
        public static IReadOnlyList<string> GuiLabels => GUI.shownLabels;
        public static IReadOnlyList<string> GuiButtons => GUI.shownButtons;

        /// <summary>The PlayerPrefs file, read now and written by Save; null keeps them in memory only.</summary>
        public static string PlayerPrefsPath
        {
            get { return PlayerPrefs.FilePath; }
            set { PlayerPrefs.FilePath = value; }
        }

        internal static void Print(string line)
        {
            Lines.Add(line);
            Output.WriteLine(line);
        }

        /// <summary>A fresh process: no objects, scenes, time, prefs (in memory) or premium; seeded randomness.</summary>
        public static void Reset(int seed = 1)
        {
            Engine.Reset();
            scenes.Clear();
            PlayerPrefs.FilePath = null;
            VoodooSauce.Reset();
            UnityEngine.Random.InitState(seed);
            Input.touchPosition = null;
            Input.pressedKeys.Clear();
            Lines.Clear();
            Errors.Clear();
            HasQuit = false;
            dragging = false;
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Loads at once, as the player does when it starts.</summary>
        public static void LoadScene(string name) => Engine.LoadScene(name);

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
                Engine.Frame();
        }

        /// <summary>Steps the frames of that many seconds (60 a second).</summary>
        public static void Wait(float seconds) => Step(Math.Max(1, (int)Math.Round(seconds * 60)));

        /// <summary>Input.GetKeyDown sees the key in the next frame.</summary>
        public static void PressKey(KeyCode key) => Input.pressedKeys.Add(key);

        /// <summary>Holds one touch at x (0 to 1) of the screen width, halfway up.</summary>
        public static void Touch(float x) => Input.touchPosition = new Vector2(x * Screen.width, Screen.height / 2f);

        public static void Untouch() => Input.touchPosition = null;

        /// <summary>Sends a pointer event at (x, y), fractions of the screen, to every active handler.</summary>
        public static void Pointer(string kind, float x, float y)
        {
            var data = new PointerEventData { pointerId = 0, position = new Vector2(x * Screen.width, y * Screen.height) };
            var handlers = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>();
            switch (kind)
            {
                case "down":
                    foreach (var handler in handlers.OfType<IPointerDownHandler>())
                        handler.OnPointerDown(data);
                    break;
                case "drag":
                    dragging = true;
                    foreach (var handler in handlers.OfType<IDragHandler>())
                        handler.OnDrag(data);
                    break;
                case "up":
                    foreach (var handler in handlers.OfType<IPointerUpHandler>())
                        handler.OnPointerUp(data);
                    foreach (var handler in handlers.OfType<IEndDragHandler>().Where(h => dragging))
                        handler.OnEndDrag(data);
                    foreach (var handler in handlers.OfType<IPointerClickHandler>().Where(h => !dragging))
                        handler.OnPointerClick(data);
                    dragging = false;
                    break;
                default:
                    throw new ArgumentException("pointer down, drag or up");
            }
        }

        public static void Focus(bool hasFocus) => Engine.BroadcastToAll("OnApplicationFocus", hasFocus);
        public static void Pause(bool isPaused) => Engine.BroadcastToAll("OnApplicationPause", isPaused);

        /// <summary>
        /// Active buttons that a click reaches (not under a canvas group that lets clicks through), in
        /// creation order; the host's name for each is its object's name.
        /// </summary>
        public static Button[] Buttons() =>
            UnityEngine.Object.FindObjectsOfType<Button>().Where(b => !AnyGroupAbove(b, g => !g.blocksRaycasts)).ToArray();

        /// <summary>Whether a player sees the UI object: no canvas group above it is faded out.</summary>
        public static bool OnScreen(Component component) => !AnyGroupAbove(component, g => g.alpha <= 0f);

        private static bool AnyGroupAbove(Component component, Func<CanvasGroup, bool> condition)
        {
            for (Transform t = component.transform; t != null; t = t.parent)
                if (t.GetComponent<CanvasGroup>() is CanvasGroup group && condition(group))
                    return true;
            return false;
        }

        /// <summary>
        /// Clicks the n-th active Button of that name (when interactable), or else the GUI button
        /// with that caption, which takes the next frame. Tells whether anything was clicked.
        /// </summary>
        public static bool Click(string name, int n = 1)
        {
            Button button = Buttons().Where(b => b.name == name).Skip(n - 1).FirstOrDefault();
            if (button != null)
            {
                bool interactable = button.interactable;
                if (interactable)
                    button.onClick.Invoke();
                return interactable;
            }
            GUI.pendingClick = name;
            Step();
            return GUI.clickTaken;
        }
    }
}
