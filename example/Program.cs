// The host: plays the engine's part for the game's scripts. It loads the menu, then reads commands
// one a line and runs frames of 1/50 s.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;

public static class Program
{
    /// <summary>
    /// Equals the engine's fixed physics step, so each frame the host runs holds exactly one
    /// FixedUpdate and one physics step.
    /// </summary>
    public const float FrameTime = 0.02f;

    public static void Main()
    {
        Start();
        string line;
        // Runs until the input ends; words split on spaces and empty ones are dropped, so a blank
        // line gives no words.
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                // A missing or unparsable argument only reports the line and goes on; other
                // exceptions, such as one a clicked method throws (reflection wraps it), end the
                // program.
                Command(words);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("bad command: " + line);
            }
        }
    }

    // Loads the menu and runs its first frame.
    public static void Start()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        // Two frames: the first ends by building the menu from the pending load, and the second
        // starts the menu's behaviours and updates them.
        Wait(2 * FrameTime);
    }

    public static void Wait(float seconds)
    {
        // Seconds round to whole frames: 1 gives 50 frames, and less than half a frame gives none.
        for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
        {
            Engine.Frame(FrameTime);
        }
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static void Command(string[] words)
    {
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "press":
                // Only x is set, and y and z are 0; the down edge lasts until the next frame that
                // runs has ended.
                Input.mousePosition = new Vector3(Number(words[1]), 0, 0);
                Input.SetMouseButton(true);
                break;
            case "drag":
                Input.mousePosition = new Vector3(Number(words[1]), 0, 0);
                break;
            case "release":
                Input.SetMouseButton(false);
                break;
            case "wait":
                Wait(Number(words[1]));
                break;
            case "click":
                // Words after the method name parse as ints, so "click Name 2" passes the int 2.
                Click(words[1], words.Skip(2).Select(w => (object)int.Parse(w)).ToArray());
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    // A button: the public method of that name on a behaviour of the active scene.
    public static void Click(string method, params object[] args)
    {
        // Root objects are searched in creation order, each with its active descendants depth
        // first. The first behaviour whose own class declares a public instance method of that
        // name, with as many parameters as given, is called. Inherited methods are not seen, and
        // the match goes by the count alone.
        foreach (MonoBehaviour behaviour in Engine.Active().Where(g => g.transform.parent == null).SelectMany(g => g.transform.GetComponentsInChildren<MonoBehaviour>()))
        {
            MethodInfo found = behaviour.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (found != null && found.GetParameters().Length == args.Length)
            {
                found.Invoke(behaviour, args);
                return;
            }
        }
        Console.WriteLine("no button calls " + method);
    }

    /// <summary>
    /// Names from the root down, for example MainUI/DrivingPanel.
    /// </summary>
    static string Path(Transform t) => t.parent == null ? t.gameObject.name : Path(t.parent) + "/" + t.gameObject.name;

    static void Show()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
        foreach (GameObject g in Engine.Active())
        {
            // A Text comes first; if it is missing or its text is null, a TextMesh's text is used.
            string text = g.GetComponent<Text>()?.text ?? g.GetComponent<TextMesh>()?.text;
            if (text != null)
            {
                Console.WriteLine($"  {Path(g.transform)}: {text}");
            }
            if (g.GetComponent<ScoreRequired>() != null)
            {
                // Yellow only when all four parts equal Color.yellow; any other colour prints as
                // white.
                string colour = g.GetComponent<Image>().color == Color.yellow ? "yellow" : "white";
                Console.WriteLine($"  star {Path(g.transform)} over {g.GetComponent<ScoreRequired>().score}: {colour}");
            }
        }
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            Console.WriteLine("  player at " + player.transform.position);
        }
        Console.WriteLine("  camera at " + Camera.main.transform.position);
        Console.WriteLine("  cars on the road: " + Engine.Active().Count(g => g.GetComponent<NPCBehaviorScript>() != null));
    }
}
