// The example: the host's part that the Unity player plays around the game. It registers the
// start's scenes, runs the stand-in's frames, reads typed commands from standard input and prints
// the screen as text. PlayerPrefs are kept in playerprefs.json in the working directory.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Game;
using GlobalManagers;
using Scenes;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        // Invariant culture makes float.Parse accept "0.5" and makes printed numbers use a dot on
        // any locale; the default covers threads started later, and the current thread is set
        // directly.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Startup.RegisterScenes();
        // The path is set before the first scene loads, because scene components read PlayerPrefs
        // as they wake (AudioManager reads "Muted" in Awake).
        Host.PlayerPrefsPath = Path.Combine(Environment.CurrentDirectory, "playerprefs.json");
        // A first argument names the scene to open; without one the splash scene starts.
        Host.LoadScene(args.Length > 0 ? args[0] : Startup.SplashSceneName);
        // One Step runs before any command is read, so even a first "show" reports a scene that
        // has stepped once.
        Host.Step();

        string line;
        // Reading stops at end of input, when ReadLine returns null, or once the game has quit,
        // for example after "quit" calls Application.Quit.
        while (!Host.HasQuit && (line = Console.ReadLine()) != null)
        {
            // Runs of spaces collapse, so "wait  2" still reads as two words.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are skipped without an echo, so command
            // scripts can carry comments.
            if (words.Length == 0 || words[0].StartsWith("#"))
                continue;
            Console.WriteLine("> " + line.Trim());
            try
            {
                Run(words);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                // Only malformed input is reported here: a missing word raises
                // IndexOutOfRangeException, a bad number FormatException, and an unknown key name
                // or command ArgumentException. Any other exception leaves Main.
                Console.WriteLine("? " + e.Message + " (commands: wait S, key NAME, touch X, untouch, pointer down|drag|up X Y, click NAME [N], focus off|on, pause on|off, show, quit)");
            }
        }
        // Saved once after the loop, whether it ended by quit or by end of input.
        PlayerPrefs.Save();
        return 0;
    }

    private static void Run(string[] words)
    {
        switch (words[0])
        {
            case "wait": Host.Wait(float.Parse(words[1])); break;
            // Key names match KeyCode case-insensitively, so "key space" works. Unlike the other
            // commands, this one steps a frame right after the press.
            case "key": Host.PressKey(Enum.Parse<KeyCode>(words[1], true)); Host.Step(); break;
            case "touch": Host.Touch(float.Parse(words[1])); break;
            case "untouch": Host.Untouch(); break;
            case "pointer": Host.Pointer(words[1], float.Parse(words[2]), float.Parse(words[3])); break;
            // Any word other than "on" counts as off, for focus and pause alike.
            case "focus": Host.Focus(words[1] == "on"); break;
            case "pause": Host.Pause(words[1] == "on"); break;
            case "show": Show(); break;
            case "quit": Application.Quit(); break;
            case "click":
                // A caption may hold spaces; a last word that is a number picks among same-named buttons.
                int n;
                // At least three words are needed, so "click 3" clicks a button captioned "3"
                // instead of being read as an index.
                bool numbered = words.Length > 2 && int.TryParse(words[words.Length - 1], out n);
                // Example: "click Buy now 2" gives name "Buy now" and index 2. A caption that
                // itself ends in a number, such as "Level 3", needs an explicit index: "click
                // Level 3 1".
                string name = string.Join(" ", words.Skip(1).Take(words.Length - (numbered ? 2 : 1)));
                if (!Host.Click(name, numbered ? int.Parse(words[words.Length - 1]) : 1))
                    Console.WriteLine("? no active, interactable button or GUI caption named " + name);
                break;
            // Caught in Main, which prints the message followed by the list of commands.
            default: throw new ArgumentException("unknown command " + words[0]);
        }
    }

    private static void Show()
    {
        // "-" is printed when the active scene has no GameManager.
        string state = GameManager.instance != null ? GameManager.instance.CurrentGameState.ToString() : "-";
        Console.WriteLine($"scene {Host.ActiveScene} | state {state} | time {Time.time:0.00}s | timeScale {Time.timeScale}");
        if (GameManager.instance != null)
            Console.WriteLine($"score {ScoreManager.instance.Score} | coins {GameCurrencyManager.instance.CurrencyAmount}");
        // The car line is skipped while the car is inactive, which is how GameScene leaves it
        // after building it.
        if (CarController.instance != null && CarController.instance.gameObject.activeInHierarchy)
        {
            var car = CarController.instance;
            Console.WriteLine($"car at {car.transform.position} heading {car.transform.eulerAngles.z:0}deg | speed {car.GetComponent<Rigidbody2D>().velocity.magnitude:0.00} | fuel {car.FuelVolume:0.00}");
        }
        if (Camera.main != null && Utilities.ObjectPool.instance != null)
        {
            // The band covers one view height below the top edge. With the camera at y 3 and
            // orthographic size 5, it keeps pieces strictly between y -2 and y 8.
            float viewTop = Camera.main.transform.position.y + Camera.main.orthographicSize;
            // Pool children are listed bottom to top with "(Clone)" removed. "+$" marks a piece
            // carrying a DollarController, such as a barrier with its dollar.
            Console.WriteLine("road in view: " + string.Join(" | ", Utilities.ObjectPool.instance.transform.Cast<Transform>()
                .Where(t => t.gameObject.activeSelf && t.position.y < viewTop && t.position.y > viewTop - 2 * Camera.main.orthographicSize)
                .OrderBy(t => t.position.y)
                .Select(t => t.name.Replace("(Clone)", "") + (t.GetComponentsInChildren<DollarController>().Length > 0 ? "+$" : "") + " at " + t.position)));
        }
        Console.WriteLine("texts: " + string.Join(" | ", UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>()
            .Where(t => t.enabled && Host.OnScreen(t)).Select(t => $"{t.name} \"{t.text.Replace("\n", "\\n")}\"")));
        // The sprite name is added in brackets only when it differs from the object's name.
        Console.WriteLine("images: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Image>()
            .Where(i => i.enabled && i.sprite != null && Host.OnScreen(i)).Select(i => i.sprite.name == i.name ? i.name : $"{i.name}({i.sprite.name})")));
        Console.WriteLine("sliders: " + string.Join(" | ", UnityEngine.Object.FindObjectsOfType<Slider>().Where(Host.OnScreen).Select(s => $"{s.name} {s.value:0.00}")));
        // Non-interactable buttons are still listed, marked "(off)", although Click does not
        // accept them.
        Console.WriteLine("buttons: " + string.Join(", ", Host.Buttons().Select(b => b.interactable ? b.name : b.name + " (off)")));
        // Every animator is printed, on screen or not, with its integer parameters followed by its
        // triggers and their counts.
        foreach (Animator animator in UnityEngine.Object.FindObjectsOfType<Animator>())
            Console.WriteLine($"animator {animator.name}: " + string.Join(", ", animator.integers.Select(i => $"{i.Key}={i.Value}")
                .Concat(animator.triggers.Select(t => $"{t.Key} (trigger x{t.Value})"))));
        // This line appears only when immediate-mode labels or buttons exist; buttons are
        // bracketed to tell them apart from labels.
        if (Host.GuiLabels.Count + Host.GuiButtons.Count > 0)
            Console.WriteLine("gui: " + string.Join(" | ", Host.GuiLabels.Concat(Host.GuiButtons.Select(b => "[" + b + "]"))));
    }
}
