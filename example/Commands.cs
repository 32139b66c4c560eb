// The player's side of the start: one text command a line drives input, the UI and the player loop.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static void Start()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("boot");
        Engine.Frame();
    }

    public static void Execute(string line, TextWriter output)
    {
        // Surrounding spaces are dropped first, so an indented "# note" is skipped as a comment
        // too. Only the first space splits the line: "type Name  Mona" gives cmd "type" and rest
        // "Name  Mona", trimmed at both ends. Any exception thrown by Run is written as "error:
        // <line>: <message>", so one bad line never ends Program's read loop.
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#"))
            return;
        int space = line.IndexOf(' ');
        string cmd = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        try
        {
            Run(cmd, rest, line, output);
        }
        catch (System.Exception e)
        {
            output.WriteLine("error: " + line + ": " + e.Message);
        }
    }

    static void Run(string cmd, string rest, string line, TextWriter output)
    {
        // Commands that change input or UI leave the switch with break and reach the single
        // Engine.Frame() at the end, so their effect is processed before the next line is read.
        // wait, show, where and unknown commands return without that extra frame.
        switch (cmd)
        {
            case "wait":
                // Seconds are converted at 30 frames per second and rounded: "wait 1.5" runs 45
                // frames. A zero or negative time runs none, and the loop stops early once a quit
                // is requested.
                int frames = (int)System.Math.Round(float.Parse(rest, Inv) * 30);
                for (int i = 0; i < frames && !Engine.quitRequested; i++)
                    Engine.Frame();
                return;
            case "key":
                // The key name is matched case-insensitively, so "key space" and "key Space" both
                // give KeyCode.Space.
                Input.PressKey(System.Enum.Parse<KeyCode>(rest, true));
                break;
            case "mouse":
                // RemoveEmptyEntries lets extra spaces sit between x and y. A line with fewer than
                // two numbers throws, and Execute reports it.
                var xy = rest.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
                Input.SetMousePosition(new Vector3(float.Parse(xy[0], Inv), float.Parse(xy[1], Inv), 0));
                break;
            case "aim":
                Input.SetMousePosition(ScreenPoint(Active(rest)));
                break;
            case "down":
            case "up":
                // rest is the mouse button index. "down" holds the button and "up" releases it.
                Input.SetMouseButton(int.Parse(rest), cmd == "down");
                break;
            case "click":
                // The button is held for one frame and released. The frame after the switch then
                // processes the release.
                Input.SetMouseButton(int.Parse(rest), true);
                Engine.Frame();
                Input.SetMouseButton(int.Parse(rest), false);
                break;
            case "press":
                // onClick is invoked directly, so the pointer position and mouse buttons play no
                // part.
                Find<Button>(rest).onClick.Invoke();
                break;
            case "type":
                int cut = rest.IndexOf(' ');
                // The first word names the field and the text after it is taken as written: "type
                // Price 120" sets Price to "120", and "type Price" empties it. Field names
                // therefore cannot contain spaces.
                Find<InputField>(cut < 0 ? rest : rest.Substring(0, cut)).text = cut < 0 ? "" : rest.Substring(cut + 1);
                break;
            case "slide":
                int last = rest.LastIndexOf(' ');
                // The last space separates the name from the value, so a slider name may contain
                // spaces. Without any space LastIndexOf gives -1, Substring throws, and the error
                // is reported.
                Find<Slider>(rest.Substring(0, last)).value = float.Parse(rest.Substring(last + 1), Inv);
                break;
            case "show":
                Show(output);
                return;
            case "where":
                output.WriteLine(rest + ": " + Active(rest).transform.position);
                return;
            default:
                output.WriteLine("unknown command: " + line);
                return;
        }
        Engine.Frame();
    }

    /// <summary>
    /// activeInHierarchy leaves out objects that are switched off themselves and objects under an
    /// inactive parent.
    /// </summary>
    static IEnumerable<GameObject> Shown() => Engine.LiveObjects().Where(g => g.activeInHierarchy);

    static GameObject Active(string name)
    {
        // The first active object with exactly this name is used. When none exists, the exception
        // message reaches the output through Execute.
        return Shown().FirstOrDefault(g => g.name == name) ?? throw new System.Exception("no active object " + name);
    }

    static T Find<T>(string name) where T : Component
    {
        // The lookup skips same-named objects that lack a T, so a button and a label may share a
        // name.
        return Shown().Where(g => g.name == name).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null)
            ?? throw new System.Exception("no active " + typeof(T).Name + " " + name);
    }

    // Where the main camera (or the overlay canvas, whose world is screen pixels) shows the object.
    static Vector3 ScreenPoint(GameObject go)
    {
        var rect = go.transform as RectTransform;
        // A RectTransform under a Canvas gives the world position of its rect centre, with z
        // dropped. Any other object uses its box collider's centre, or its pivot if it has no box,
        // projected through Camera.main.
        if (rect != null && go.GetComponentInParent<Canvas>() != null)
        {
            Vector3 p = rect.TransformPoint(rect.rect.center);
            return new Vector3(p.x, p.y, 0);
        }
        var box = go.GetComponent<BoxCollider>();
        Vector3 world = box != null ? go.transform.TransformPoint(box.center) : go.transform.position;
        return Camera.main.WorldToScreenPoint(world);
    }

    static void Show(TextWriter output)
    {
        foreach (var go in Shown())
        {
            foreach (var text in go.GetComponents<Text>())
                output.WriteLine("text " + go.name + ": " + string.Join(" | ", (text.text ?? "").TrimEnd('\r', '\n').Replace("\r\n", "\n").Split('\n')));
            foreach (var field in go.GetComponents<InputField>())
                output.WriteLine("field " + go.name + ": " + field.text);
            foreach (var slider in go.GetComponents<Slider>())
                output.WriteLine("slider " + go.name + ": " + slider.value.ToString(Inv));
        }
        // These three lines appear only when their singletons exist, so their presence depends on
        // which scene is loaded.
        if (UISystem.instance != null)
            output.WriteLine("panels: " + UISystem.instance.panelStates);
        if (DayCycle.instance != null)
            output.WriteLine("time: " + DayCycle.instance.currentDateTime.ToString("yyyy-MM-dd HH:mm", Inv));
        if (Player.inst != null && Player.inst.economy != null)
            output.WriteLine("money: " + Player.inst.economy.money);
    }
}
