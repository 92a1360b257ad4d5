// The example host: registers the three scenes, loads the named one and runs typed commands from stdin.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static int Main(string[] args)
    {
        // Any other scene name, or none, prints the usage line and exits with 1 before anything is
        // registered or loaded.
        if (args.Length < 1 || (args[0] != "MainMenu" && args[0] != "Playground" && args[0] != "Carousels"))
        {
            Console.WriteLine("usage: dotnet run --project example -- <MainMenu|Playground|Carousels> [--seed N]");
            return 1;
        }
        // The seed is read only as the second and third arguments. A seed that is not a number
        // throws here, outside the command loop, so the program ends.
        if (args.Length >= 3 && args[1] == "--seed")
        {
            // Seeded before Start so that any random draws made while the scene is built come from
            // the seeded sequence, which makes runs repeatable.
            UnityEngine.Random.InitState(int.Parse(args[2], Inv));
        }

        Start(args[0]);

        string line;
        // The end of stdin gives null and ends the loop the same way "quit" does, so preferences
        // are still saved.
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit")
            {
                break;
            }
            // A bad command, such as an unparsable number or an unknown key name, prints its
            // exception and the session goes on.
            try
            {
                Command(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
            }
        }
        // As a player quitting the app: saved preferences are written.
        PlayerPrefs.Save();
        return 0;
    }

    // Registers the three scene builders and loads the named scene.
    public static void Start(string scene)
    {
        Host.RegisterScene("MainMenu", MainMenuScene.Build);
        Host.RegisterScene("Playground", PlaygroundScene.Build);
        Host.RegisterScene("Carousels", CarouselsScene.Build);
        SceneManager.LoadScene(scene);
        Host.Step();
    }

    // One typed command.
    public static void Command(string line)
    {
        // Repeated spaces give no empty words. A blank line gives no words at all and does
        // nothing.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
        {
        }
        else if (w[0] == "wait" && w.Length == 2)
        {
            Host.Run(Num(w[1]));
        }
        else if (w[0] == "tap" && w.Length == 3)
        {
            // X and Y are world coordinates at z 0. Touch converts them to screen points.
            Touch(new Vector3(Num(w[1]), Num(w[2]), 0), null, 0, "point " + w[1] + " " + w[2]);
        }
        else if (w[0] == "tap" && w.Length == 2)
        {
            GameObject go = Find(w[1]);
            if (go == null)
            {
                return;
            }
            // UI objects get a direct click. Everything else is touched at its world position
            // through the main camera.
            if (IsUI(go))
            {
                Host.Click(go);
                Host.Step();
            }
            else
            {
                Touch(go.transform.position, null, 0, w[1]);
            }
        }
        else if (w[0] == "drag" && w.Length == 4)
        {
            GameObject go = Find(w[1]);
            if (go != null)
            {
                Touch(go.transform.position, new Vector3(Num(w[2]), Num(w[3]), 0), 0, w[1]);
            }
        }
        else if (w[0] == "hold" && w.Length == 3)
        {
            GameObject go = Find(w[1]);
            if (go != null)
            {
                Touch(go.transform.position, null, Num(w[2]), w[1]);
            }
        }
        else if (w[0] == "key" && w.Length == 2)
        {
            // Key names match without regard to case. An unknown name throws, and Main reports it.
            Host.Key(Enum.Parse<KeyCode>(w[1], true));
            Host.Step();
        }
        else if (w[0] == "show" && w.Length == 2)
        {
            GameObject go = Find(w[1]);
            if (go != null)
            {
                Show(go);
            }
        }
        else
        {
            Console.WriteLine("unknown command: " + string.Join(" ", w)
                + " (wait S, tap NAME, tap X Y, drag NAME X Y, hold NAME S, key KEY, show NAME, quit)");
        }
    }

    private static float Num(string s)
    {
        // Invariant culture, so "0.5" parses the same whatever the machine's locale.
        return float.Parse(s, Inv);
    }

    // The active scene object of that name; when several have it, one on the screen with an enabled
    // collider, else one on the screen, else the last one found.
    private static GameObject Find(string name)
    {
        GameObject found = null;
        int best = -1;
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (t.name == name && t.gameObject.activeInHierarchy)
            {
                Collider2D c = t.GetComponent<Collider2D>();
                // Rank 0 is off the screen, 1 is on the screen, 2 is on the screen with an enabled
                // Collider2D. Because the test is ">=", the object found later wins a tie.
                int rank = !OnScreen(Camera.main.WorldToScreenPoint(t.position)) ? 0 : c != null && c.enabled ? 2 : 1;
                if (rank >= best)
                {
                    found = t.gameObject;
                    best = rank;
                }
            }
        }
        if (found == null)
        {
            Console.WriteLine("no active object named " + name);
        }
        return found;
    }

    private static bool IsUI(GameObject go)
    {
        foreach (Component c in go.GetComponents<Component>())
        {
            // A RectTransform alone is enough, so any object laid out as UI is clicked rather than
            // touched.
            if (c is Button || c is IPointerClickHandler || c is RectTransform)
            {
                return true;
            }
        }
        return false;
    }

    private static bool OnScreen(Vector3 screen)
    {
        // The edges count as on the screen.
        return screen.x >= 0 && screen.x <= Screen.width && screen.y >= 0 && screen.y <= Screen.height;
    }

    // A finger at world point from: down, then moved to world point to over thirty frames (if given),
    // held for hold seconds, then up.
    private static void Touch(Vector3 from, Vector3? to, float hold, string what)
    {
        Vector3 start = Camera.main.WorldToScreenPoint(from);
        Vector3 end = to.HasValue ? Camera.main.WorldToScreenPoint(to.Value) : start;
        // Both ends must be on the screen. Otherwise no down, move or up is sent at all.
        if (!OnScreen(start) || !OnScreen(end))
        {
            Console.WriteLine("refused: " + what + " is off the screen");
            return;
        }
        Host.TouchDown(start);
        Host.Step();
        if (to.HasValue)
        {
            // The count starts at 1, so the first move already leaves the start and the thirtieth
            // lands exactly on the end. For example, from x 0 to x 300 the finger moves 10 pixels
            // per step.
            for (int i = 1; i <= 30; i++)
            {
                Host.TouchMove(Vector3.Lerp(start, end, i / 30f));
                Host.Step();
            }
        }
        // A hold of zero or less lifts the finger on the very next step after the last down or
        // move.
        if (hold > 0)
        {
            Host.Run(hold);
        }
        Host.TouchUp();
        Host.Step();
    }

    private static void Show(GameObject go)
    {
        Transform t = go.transform;
        string s = go.name + ": active " + go.activeInHierarchy + ", position " + V(t.position) + ", scale " + V(t.localScale);
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        if (sr != null)
        {
            s += ", sprite " + (sr.sprite != null ? sr.sprite.name : "none") + ", color " + C(sr.color)
                + ", layer " + sr.sortingLayerName + " " + sr.sortingOrder;
        }
        Image image = go.GetComponent<Image>();
        if (image != null)
        {
            s += ", image " + (image.sprite != null ? image.sprite.name : "none") + ", color " + C(image.color)
                + ", fill " + image.fillAmount.ToString("0.##", Inv);
        }
        // Only track 0 is reported. The "?." gives null when there is no SkeletonAnimation, so
        // nothing is added.
        Spine.TrackEntry entry = go.GetComponent<Spine.Unity.SkeletonAnimation>()?.AnimationState.GetCurrent(0);
        if (entry != null)
        {
            s += ", animation " + entry.Animation.name;
        }
        Text text = go.GetComponent<Text>();
        if (text != null)
        {
            s += ", text \"" + text.text + "\"";
        }
        TextMesh mesh = go.GetComponent<TextMesh>();
        if (mesh != null)
        {
            s += ", text \"" + mesh.text + "\"";
        }
        Console.WriteLine(s);
        string children = "";
        // Children are marked by their own active flag, while the line above reports the object's
        // activeInHierarchy.
        foreach (Transform child in t)
        {
            children += " " + child.name + (child.gameObject.activeSelf ? "" : "(inactive)");
        }
        if (children != "")
        {
            Console.WriteLine("  children:" + children);
        }
    }

    private static string V(Vector3 v)
    {
        // The "0.##" format keeps at most two decimals and drops trailing zeros, so 1.5 prints as
        // "1.5" and 2.0 as "2". The point is always ".".
        return string.Format(Inv, "({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z);
    }

    private static string C(Color c)
    {
        return string.Format(Inv, "({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", c.r, c.g, c.b, c.a);
    }
}
