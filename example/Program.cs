// The start: plays Unity's part for the game. It loads the game scene, runs frames at 60 a second
// and reads the player's input from standard input, one command a line (see README.md).
using System;
using System.Globalization;
using System.Linq;
using LANNETRA;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        PlayerPrefs.FilePath = args.Length > 0 ? args[0] : "lannetra.prefs";
        Player.Boot();
        Console.WriteLine(Player.Usage);
        string line;
        while ((line = Console.ReadLine()) != null && Player.Run(line))
        {
        }
    }
}

// The player's side of the engine: frames, touches, clicks, the shop's scroll, collisions and
// what the screen shows.
public static class Player
{
    public const float FrameTime = 1f / 60f;

    public const string Usage = "Commands: wait SECONDS | touch X Y | click NAME | scroll PIXELS | hit NAME | show | quit";

    public static void Boot()
    {
        Engine.LoadScene(GameScene.Build);
        Wait(1f);
    }

    // A mistyped command prints the usage line, and the next one is read.
    public static bool Run(string line)
    {
        try
        {
            return Command(line);
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            Console.WriteLine(Usage);
            return true;
        }
    }

    private static bool Command(string line)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
        switch (words.FirstOrDefault())
        {
            case "wait":
                Wait(Number(argument));
                break;
            case "touch":
                string[] point = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                Touch(Number(point[0]), Number(point[1]));
                break;
            case "click":
                Console.WriteLine(Click(argument) ? "clicked " + argument : argument + " cannot be clicked");
                break;
            case "scroll":
                Scroll(Number(argument));
                break;
            case "hit":
                Console.WriteLine(Hit(argument) ? "the ball met " + argument : "no " + argument + " to meet");
                break;
            case "show":
                Console.Write(Show());
                break;
            case "quit":
                return false;
            case null:
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
        return true;
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < Mathf.RoundToInt(seconds / FrameTime); i++)
        {
            Engine.Frame(FrameTime);
        }
    }

    public static void Touch(float x, float y)
    {
        Input.QueueTouch(new Vector2(x, y));
        Engine.Frame(FrameTime);
    }

    public static bool Click(string name)
    {
        GameObject target = Find(name);
        bool clicked = target != null && EventSystem.Click(target);
        Engine.Frame(FrameTime);
        return clicked;
    }

    // Drags the shop's list sideways, then lets it settle.
    public static void Scroll(float pixels)
    {
        ScrollRect scroll = UnityEngine.Object.FindObjectOfType<ScrollRect>();
        if (scroll != null)
        {
            scroll.content.localPosition += new Vector3(pixels, 0f);
        }
        Wait(0.5f);
    }

    // Delivers what the physics engine would when the ball meets the object: the trigger
    // messages, or a collision's enter and exit; a disabled collider is met by nothing.
    public static bool Hit(string name)
    {
        GameObject target = Find(name);
        MagnetBallController ball = MagnetBallController.Instance;
        Collider2D other = target == null ? null : target.GetComponent<Collider2D>();
        Collider other3D = target == null ? null : target.GetComponent<Collider>();
        if (target == null || ball == null || (other != null && !other.enabled) || (other3D != null && !other3D.enabled))
        {
            return false;
        }
        Collider2D ballCollider = ball.GetComponent<Collider2D>();
        if (other != null && other.isTrigger)
        {
            target.SendMessage("OnTriggerEnter2D", ballCollider, SendMessageOptions.DontRequireReceiver);
            ball.SendMessage("OnTriggerEnter2D", other, SendMessageOptions.DontRequireReceiver);
        }
        else if (other != null)
        {
            foreach (string message in new[] { "OnCollisionEnter2D", "OnCollisionExit2D" })
            {
                target.SendMessage(message, new Collision2D(), SendMessageOptions.DontRequireReceiver);
                ball.SendMessage(message, new Collision2D(), SendMessageOptions.DontRequireReceiver);
            }
        }
        if (other3D != null)
        {
            Collider ball3D = ball.GetComponent<Collider>();
            target.SendMessage(other3D.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter", other3D.isTrigger ? ball3D : (object)new Collision(ball3D), SendMessageOptions.DontRequireReceiver);
        }
        Engine.Frame(FrameTime);
        return true;
    }

    // The menu state, the counters, and every button and text that can be seen.
    public static string Show()
    {
        MagnetBallController ball = MagnetBallController.Instance;
        string text = string.Format(CultureInfo.InvariantCulture, "state {0} | gems {1} | distance {2} m | time {3} | ball {4} | camera {5}\n",
            MainMenuController.MenuState, GameManager.Instance.GemCount, ball == null ? 0 : ball.DistanceInLevel,
            GameTimer.Instance.RemainingTime, ball == null ? "none" : ball.transform.position.ToString(), Camera.main.transform.position);
        TextMeshPro countdown = UnityEngine.Object.FindObjectOfType<TextMeshPro>();
        if (countdown != null && countdown.enabled && countdown.GetComponent<MeshRenderer>().enabled && countdown.text.Length > 0)
        {
            text += "  countdown " + countdown.text + "\n";
        }
        GameObject canvas = GameObject.Find("Canvas");
        foreach (Graphic graphic in canvas == null ? new Graphic[0] : canvas.GetComponentsInChildren<Graphic>())
        {
            Button button = graphic.GetComponent<Button>();
            string label = graphic is Text label1 ? label1.text : graphic is TMP_Text label2 ? label2.text : null;
            if (Alpha(graphic) > 0.01f && (button != null || !string.IsNullOrEmpty(label)))
            {
                text += "  " + (button != null ? "[" + graphic.name + "]" + (button.IsInteractable() ? string.Empty : " (not interactable)") : graphic.name + ": " + label) + "\n";
            }
        }
        return text;
    }

    public static float Alpha(Graphic graphic)
    {
        float alpha = graphic.color.a;
        for (Transform t = graphic.transform; t != null; t = t.parent)
        {
            foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
            {
                alpha *= group.alpha;
            }
        }
        return alpha;
    }

    // An active object by name, or else the first whose name starts with it.
    public static GameObject Find(string name)
    {
        return GameObject.Find(name) ?? Engine.RootObjects.SelectMany(root => root.GetComponentsInChildren<Transform>())
            .Select(t => t.gameObject).FirstOrDefault(go => go.name.StartsWith(name, StringComparison.Ordinal));
    }

    private static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }
}
