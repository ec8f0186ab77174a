// The host: plays the engine's and the device's part. It registers the scenes, loads "Home", and reads
// one typed command a line from standard input until its end (see README).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Sets up the Home scene under GAME_DATA, or a "save" folder in the working directory, then
    /// runs one command per input line. Blank lines are skipped. An exception from a command, such
    /// as an unparsable number or a missing argument, is printed after "! " and the loop goes on.
    /// </summary>
    public static void Main(string[] args)
    {
        Start(Environment.GetEnvironmentVariable("GAME_DATA") ?? System.IO.Path.Combine(Environment.CurrentDirectory, "save"));
        Console.WriteLine("Commands: click PATH, touch X, drag X, release, swipe PATH DX, back, pause, resume, wait SECONDS, ad skipped|failed|finished, screen");
        string line;
        // Engine.quit is tested before each read, so a command that sets it stops the loop without
        // waiting for more input.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "") continue;
            try { Console.Write(Command(line)); }
            catch (Exception e) { Console.WriteLine("! " + e.Message); }
        }
    }

    /// <summary>
    /// Resets the engine for the data path, registers the scene builders, loads "Home" and runs one
    /// frame. Registration comes before LoadScene because the scene is looked up by the name
    /// registered for it.
    /// </summary>
    public static void Start(string dataPath)
    {
        Engine.Reset(dataPath);
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Home");
        Engine.Frame();
    }

    // Runs one command and the frame after it; "screen" answers what the screen shows.
    public static string Command(string line)
    {
        // Words are split on single spaces, so two spaces in a row give an empty word. For
        // example, "click  X" looks for a path of "". Num parses with the invariant culture, so
        // "0.5" reads the same on any locale, and a missing word throws an index error that Main
        // reports.
        var w = line.Trim().Split(' ');
        float Num(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w[0])
        {
            case "click":
                var button = Find(w[1])?.GetComponent<Button>();
                // A button that is missing or not interactable gets the same answer, and no frame
                // runs.
                if (button == null || !button.interactable) return "no button at " + w[1] + "\n";
                // As in Unity, objects enabled in the last frame have had Start before a touch reaches them.
                Engine.StartPending();
                button.onClick.Invoke();
                break;
            case "touch": Input.Touch(Num(1)); break;
            case "drag": Input.Drag(Num(1)); break;
            case "release": Input.Release(); break;
            // Replays a drag on a scroll view: begin drag, shift the content by DX, end drag. For
            // example, "swipe Canvas/Themes/Scroll -300" moves the carousel panel 300 to the left
            // before EndDrag runs. A disabled ScrollRect still gets both drag events but does not
            // move. The EventTrigger and the ScrollRect must sit on the same object.
            case "swipe":
                var view = Find(w[1]);
                var drag = view?.GetComponent<EventTrigger>();
                if (drag == null) return "no scroll view at " + w[1] + "\n";
                drag.onBeginDrag.Invoke();
                var scroll = view.GetComponent<ScrollRect>();
                if (scroll.enabled) scroll.content.anchoredPosition += new Vector2(Num(2), 0);
                drag.onEndDrag.Invoke();
                break;
            case "back": Input.ReleaseKey(KeyCode.Escape); break;
            // These commands return at once, so no extra frame runs after them. "wait" advances
            // the engine by the given seconds.
            case "pause": Engine.Pause(true); return "";
            case "resume": Engine.Pause(false); return "";
            case "wait": Engine.Run(Num(1)); return "";
            // The name is matched without case, so "finished" gives ShowResult.Finished. An
            // unknown name throws, and Main reports it.
            case "ad": Advertisement.result = (ShowResult)Enum.Parse(typeof(ShowResult), w[1], true); return "";
            case "screen": return Screen();
            default: return "unknown command " + w[0] + "\n";
        }
        // Only click, touch, drag, release, swipe and back reach this point, and each is followed
        // by one frame.
        Engine.Frame();
        return "";
    }

    /// <summary>
    /// Joins the names from the root down with '/'. For example, the Songs menu button is
    /// "Canvas/Menu/Songs".
    /// </summary>
    public static string Path(GameObject go) => go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;

    // An active object by its path; "#N" picks the Nth of several with the same path.
    public static GameObject Find(string path)
    {
        // A suffix of "#2" skips the first active object with that path. "#0" also gives the first
        // one, because Skip with a negative count skips nothing. A suffix that is not a number
        // throws. Matches come in Engine.Objects order.
        var parts = path.Split('#');
        int n = parts.Length > 1 ? int.Parse(parts[1]) : 1;
        return Engine.Objects.Where(o => o.activeInHierarchy && Path(o) == parts[0]).Skip(n - 1).FirstOrDefault();
    }

    /// <summary>
    /// Builds the name that Find resolves back to this object. The "#N" suffix is added only when
    /// several active objects share the path, and N is the 1-based position in the same order Find
    /// uses.
    /// </summary>
    static string Unique(GameObject go)
    {
        var same = Engine.Objects.Where(o => o.activeInHierarchy && Path(o) == Path(go)).ToList();
        return same.Count > 1 ? Path(go) + "#" + (same.IndexOf(go) + 1) : Path(go);
    }

    /// <summary>
    /// Lists, in this order: the scene, each enabled non-empty Text (line breaks shown as " / "),
    /// each non-empty TextMesh, then every active Button or EventTrigger, then the score and ball
    /// lines while a GameController is set.
    /// </summary>
    public static string Screen()
    {
        var s = new StringBuilder("scene " + Engine.scene + "\n");
        var live = Engine.Objects.Where(o => o.activeInHierarchy).ToList();
        foreach (var t in live.Select(o => o.GetComponent<Text>()).Where(t => t != null && t.enabled && t.text != ""))
            s.Append("  " + Unique(t.gameObject) + ": " + t.text.Replace("\n", " / ") + "\n");
        foreach (var t in live.Select(o => o.GetComponent<TextMesh>()).Where(t => t != null && t.text != ""))
            s.Append("  " + Unique(t.gameObject) + ": " + t.text + "\n");
        s.Append("buttons:\n");
        foreach (var o in live.Where(o => o.GetComponent<Button>() != null || o.GetComponent<EventTrigger>() != null))
        {
            // Icons shown on a button (Lock, Selected, stars) and its sprite; a scroll view's content position.
            var icons = o.transform.Cast<Transform>().Select(t => t.gameObject)
                .Where(c => c.activeSelf && c.GetComponent<Text>() == null && c.GetComponent<Button>() == null).Select(c => c.name).ToList();
            var sprite = o.GetComponent<Image>()?.sprite;
            if (sprite != null) icons.Add(sprite.name);
            var scroll = o.GetComponent<ScrollRect>();
            s.Append("  " + Unique(o) + (icons.Count > 0 ? " [" + string.Join(", ", icons) + "]" : "")
                + (scroll != null ? " (swipe, content x " + scroll.content.anchoredPosition.x.ToString("F0") + ")" : "") + "\n");
        }
        if (GameController.controller != null)
        {
            s.Append("score " + GameController.controller.score + (GameController.controller.game ? ", playing" : "") + "\n");
            if (Ball.b != null && Ball.b.gameObject.activeSelf)
            {
                var ball = Ball.b.transform.position;
                // Gives the touch x that steers the ball one unit. For example, a width of 1080
                // and a FingerSpeed of 4 print "drag to x = 540 + 270 px per unit".
                s.Append("ball " + ball + ", drag to x = " + UnityEngine.Screen.width / 2 + " + " + (UnityEngine.Screen.width / RemoteVariables.FingerSpeed).ToString("F0") + " px per unit from where you touched\n");
                foreach (var p in NextPlatforms(3))
                    s.Append("  platform " + p.position + ", width " + (p.lossyScale.x * p.GetComponent<BoxCollider>().size.x).ToString("0.##") + "\n");
            }
        }
        return s.ToString();
    }

    /// <summary>
    /// Returns the nearest count active "Block" objects more than half a unit ahead of the ball in
    /// z, nearest first. Ball.b must be set; Screen checks it before calling.
    /// </summary>
    public static Transform[] NextPlatforms(int count) =>
        Engine.Objects.Where(o => o.activeInHierarchy && o.CompareTag("Block") && o.transform.position.z > Ball.b.transform.position.z + 0.5f)
            .Select(o => o.transform).OrderBy(t => t.position.z).Take(count).ToArray();
}
