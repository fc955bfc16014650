// The host: plays Unity's part. It builds the main scene, runs frames at a fixed rate and takes
// typed commands (from standard input, or from a file named as the first argument), printing the
// screen as text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Host
{
    /// <summary>What the game logged and reported since the screen was last printed.</summary>
    public static List<string> log = new List<string>();
    public static bool quit;

    /// <summary>
    /// Prints the first screen once the scene is built, then the output of each command until input
    /// runs out or quit is set; an empty output prints nothing, so hold, release, wait and blank
    /// lines stay silent.
    /// </summary>
    public static void Main(string[] args)
    {
        Start();
        Console.WriteLine(Screen());
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        string line;
        while (!quit && (line = input.ReadLine()) != null)
        {
            // When commands come from a file, each line is echoed with "$ " so the transcript
            // shows every command above its result.
            if (args.Length > 0) Console.WriteLine("$ " + line);
            string output = Command(line);
            if (output != "") Console.WriteLine(output);
        }
    }

    /// <summary>Sets up the engine, builds the scene and runs the first frames.</summary>
    public static void Start()
    {
        // Statics go back to their first values before the engine is reset and the scene is built,
        // so Build starts from the same state on every Start.
        ResetStatics();
        Engine.Reset();
        Engine.frameLength = 0.02f;
        log.Clear();
        fingers.Clear();
        quit = false;
        // The game's log lines and reports both land in log, which Screen prints and empties; a
        // report of "Quit" sets quit, which stops Frames at once and ends Main's loop.
        UnityEngine.Debug.output = s => log.Add(s);
        Application.report = s =>
        {
            log.Add("> " + s);
            if (s == "Quit") quit = true;
        };
        Scene.Build();
        // Ten frames let the scene's start-up run before anything is printed.
        Frames(10);
    }

    /// <summary>
    /// Each static field with its first value, recorded on the first call of ResetStatics and
    /// restored on every call.
    /// </summary>
    static Dictionary<System.Reflection.FieldInfo, object> statics;
    /// <summary>A new start of the app: the game's static fields go back to their first values.</summary>
    static void ResetStatics()
    {
        // The record is taken only once, at the first Start, before Scene.Build has run, so later
        // starts restore those values rather than whatever a game left behind.
        if (statics == null)
        {
            statics = new Dictionary<System.Reflection.FieldInfo, object>();
            // Fields of open generic types, of types in the UnityEngine namespace, and const or
            // readonly fields are not recorded, so they are never restored.
            foreach (Type t in typeof(Persistent).Assembly.GetTypes().Concat(typeof(UILabel).Assembly.GetTypes()))
                if (!t.ContainsGenericParameters && t.Namespace != "UnityEngine")
                    foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                        if (!f.IsLiteral && !f.IsInitOnly) statics[f] = Copy(f.GetValue(null));
        }
        // Each restore hands out a new copy, so a game that fills a restored list or array leaves
        // the recorded value unchanged for the next start.
        foreach (KeyValuePair<System.Reflection.FieldInfo, object> kv in statics) kv.Key.SetValue(null, Copy(kv.Value));
    }
    /// <summary>
    /// Arrays are cloned, and a generic collection is rebuilt by passing it to its own type's
    /// constructor (a List&lt;int&gt; {1, 2} becomes a new list {1, 2}); strings and every other
    /// value are returned as they are.
    /// </summary>
    static object Copy(object v)
    {
        if (v is Array a) return a.Clone();
        if (v is System.Collections.IEnumerable e && v.GetType().IsGenericType && !(v is string))
            return Activator.CreateInstance(v.GetType(), e);
        return v;
    }

    public static void Frames(int n)
    {
        // Stops early once quit is set, so the frame in which the game reports Quit is the last
        // one run.
        for (int i = 0; i < n && !quit; i++) Engine.Frame();
    }

    /// <summary>
    /// Short names for keys; "esc" and "back" both press Escape, and any other name goes to Key's
    /// Enum.Parse.
    /// </summary>
    static readonly Dictionary<string, KeyCode> keyNames = new Dictionary<string, KeyCode>
    {
        { "enter", KeyCode.Return }, { "esc", KeyCode.Escape }, { "back", KeyCode.Escape },
        { "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow }, { "left", KeyCode.LeftArrow }, { "right", KeyCode.RightArrow },
        { "shift", KeyCode.LeftShift }, { "1", KeyCode.Alpha1 }, { "2", KeyCode.Alpha2 }
    };
    static KeyCode Key(string name)
    {
        KeyCode k;
        if (keyNames.TryGetValue(name.ToLower(), out k)) return k;
        // Any KeyCode name, in any case, e.g. "space" for KeyCode.Space; an unknown name throws
        // ArgumentException, which Command turns into "can't read".
        return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
    }

    /// <summary>Runs one typed command and returns what it prints.</summary>
    public static string Command(string line)
    {
        // Empty entries are dropped, so "tap  start" gives two words and a blank line gives none.
        string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return "";
        try
        {
            // The on-screen control that the command names, if it names one.
            Component control = w.Length > 1 ? Control(w[1]) : null;
            // Only the command word is lower-cased; arguments keep their case for Tap, pick and
            // open, while control names match in any case.
            switch (w[0].ToLower())
            {
                case "tap":
                    // A MooClick control is pressed by a finger held for two frames; any other
                    // name is looked for as a MooButton's string.
                    if (control is MooClick)
                    {
                        Finger(control, true);
                        Frames(2);
                        Finger(control, false);
                    }
                    else if (!Tap(w[1])) return "no button '" + w[1] + "' on the screen";
                    Frames(10);
                    return Screen();
                case "key":
                    // Down for one frame, up for nine, so ten frames pass before the screen is
                    // printed, as with tap.
                    Input.SetKey(Key(w[1]), true);
                    Frames(1);
                    Input.SetKey(Key(w[1]), false);
                    Frames(9);
                    return Screen();
                case "hold":
                    // Holds until a matching release; no frames run here, so a wait is needed for
                    // the game to see it.
                    if (control != null) Finger(control, true);
                    else Input.SetKey(Key(w[1]), true);
                    return "";
                case "release":
                    if (control != null) Finger(control, false);
                    else Input.SetKey(Key(w[1]), false);
                    return "";
                case "stick":
                    UIJoystick stick = control as UIJoystick;
                    if (stick == null) return "no stick '" + w[1] + "' (joystick, throttleStick)";
                    Finger(stick, true);
                    // The stick is dragged from its current position to X Y, scaled by its radius:
                    // posx 0, radius 50 and X 0.5 give a drag of 25 in x; the finger stays down
                    // until a release.
                    stick.gameObject.SendMessage("OnDrag", new Vector2((float.Parse(w[2]) - stick.posx) * stick.radius,
                        (float.Parse(w[3]) - stick.posy) * stick.radius), SendMessageOptions.DontRequireReceiver);
                    return "";
                case "axis": Input.SetAxis(w[1], float.Parse(w[2])); return "";
                case "tilt": Input.acceleration = new Vector3(float.Parse(w[1]), float.Parse(w[2]), -1); return "";
                case "wait":
                    // "Ns" is turned into frames at the fixed frame length, truncated: "1s" at
                    // 0.02 gives 50 frames.
                    Frames(w[1].EndsWith("s") ? (int)(float.Parse(w[1].TrimEnd('s')) / Engine.frameLength) : int.Parse(w[1]));
                    return "";
                case "screen": return Screen();
                case "open":
                    if (w[1] == "ingamepanel") MooHud.showIngamePanel();
                    else MooManager.show(w[1]);
                    Frames(10);
                    return Screen();
                case "pick":
                    // The first popup list anywhere whose items contain the word exactly.
                    UIPopupList list = UnityEngine.Object.FindObjectsOfType<UIPopupList>().FirstOrDefault(p => p.items.Contains(w[1]));
                    if (list == null) return "no list with '" + w[1] + "' on the screen";
                    list.value = w[1];
                    Frames(10);
                    return Screen();
                case "minimap":
                    if (w[1] == "in") MinimapManager.Instance.ZoomIn();
                    else if (w[1] == "out") MinimapManager.Instance.ZoomOut();
                    else MinimapManager.Instance.CreateMarker(MinimapManager.MarkerType.Waypoint, new Vector3(float.Parse(w[1]), 0, float.Parse(w[2])));
                    Frames(10);
                    return Screen();
                case "quit": quit = true; return "";
                // Scene.Command returns null for words it doesn't know, which gives the "unknown
                // command" answer.
                default: return Scene.Command(w) ?? "unknown command '" + w[0] + "' (type help)";
                case "help":
                    return "tap BUTTON | key KEY | hold KEY | release KEY | hold CONTROL | release CONTROL | stick STICK X Y | axis NAME VALUE | tilt X Y | pick ITEM | open SCREEN | open ingamepanel | minimap in | minimap out | minimap X Z | wait N | wait Ns | screen | resize W H | look NAME | detail N | tool NAME ... | quit";
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            // A missing argument, a number that won't parse or an unknown key name gives this
            // answer; any other exception is not caught here.
            return "can't read '" + line + "' (type help)";
        }
    }

    /// <summary>Taps the visible button with this string, as NGUI's UICamera would: press, release, click.</summary>
    public static bool Tap(string str)
    {
        // The open screen's buttons first, as they lie on top.
        MooMenu menu = MooManager.self.currentMenu;
        // The open screen's buttons come first in the sequence, so when two buttons share a
        // string, the one on the open screen is tapped.
        MooButton[] onTop = menu == null ? new MooButton[0] : menu.GetComponentsInChildren<MooButton>();
        MooButton button = onTop.Concat(UnityEngine.Object.FindObjectsOfType<MooButton>()).FirstOrDefault(b => b.myString == str);
        if (button == null) return false;
        // Press, release, then click, in that order; a button without a receiver for one of them
        // is skipped without error.
        button.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        button.gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        button.gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        return true;
    }

    /// <summary>An on-screen control of ControlHandler (a MooClick button or a UIJoystick stick) by its name.</summary>
    static Component Control(string name)
    {
        // Null when there is no ControlHandler, so hold and release fall back to keys and tap to
        // buttons.
        if (ControlHandler.self == null) return null;
        // Inactive children are searched too, and the first MooClick or UIJoystick with the name
        // wins.
        return ControlHandler.self.GetComponentsInChildren<Component>(true)
            .FirstOrDefault(c => (c is MooClick || c is UIJoystick) && c.name.Equals(name, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// One touch for each held control; Input.touches is rebuilt from it after every change.
    /// </summary>
    static Dictionary<Component, Touch> fingers = new Dictionary<Component, Touch>();
    /// <summary>
    /// Puts a finger on the screen over the control, or lifts it, as the phone reports touches;
    /// a stick also gets NGUI's press and release.
    /// </summary>
    static void Finger(Component control, bool down)
    {
        // A second press on a control already held is ignored, so it keeps its touch and fingerId.
        if (down && !fingers.ContainsKey(control))
        {
            Vector3 p = MooCam.cam.WorldToScreenPoint(control.transform.position);
            // The id is one above the highest held, or 0 when none is held: with 0 and 1 held and
            // 0 lifted, the next finger gets 2.
            fingers[control] = new Touch { fingerId = fingers.Count == 0 ? 0 : fingers.Values.Max(f => f.fingerId) + 1, position = new Vector2(p.x, p.y), phase = TouchPhase.Stationary };
            if (control is UIJoystick) control.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        }
        // Remove is false for a control that wasn't held, so releasing it sends no OnPress.
        if (!down && fingers.Remove(control) && control is UIJoystick)
            control.gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        Input.touches = fingers.Values.ToArray();
    }

    /// <summary>The open screen with its labels and buttons, HUD, toast, instructor, plane and log.</summary>
    public static string Screen()
    {
        StringBuilder s = new StringBuilder();
        s.AppendLine(string.Format("--- frame {0}, {1:0.00}s", Time.frameCount, Time.time));
        MooMenu menu = MooManager.self == null ? null : MooManager.self.currentMenu;
        s.AppendLine("screen: " + (menu == null ? "(none)" : menu.name + " [" + menu.state + "]"));
        if (menu != null)
        {
            // A label straight under the screen on a line of its own; a button's labels on its line.
            foreach (var g in menu.GetComponentsInChildren<UILabel>().Where(l => Plain(l.text) != "")
                .GroupBy(l => l.transform.parent == menu.transform ? l.transform : l.transform.parent))
                s.AppendLine("  " + g.Key.name + ": " + string.Join(" ", g.Select(l => Plain(l.text))));
            foreach (UIPopupList l in menu.GetComponentsInChildren<UIPopupList>())
                s.AppendLine("  " + l.name + ": " + string.Join(" | ", l.items) + " = " + l.value);
            s.AppendLine("  buttons: " + string.Join(" ", menu.GetComponentsInChildren<MooButton>().Select(b => b.myString)));
        }
        if (Persistent.self != null && Persistent.self.fakePlane.activeInHierarchy) s.AppendLine("backdrop: planes shown");
        if (MooHud.self != null && MooHud.self.ingamePanel.activeInHierarchy)
            s.AppendLine("ingamepanel: " + string.Join(", ", MooHud.self.ingamePanel.GetComponentsInChildren<MooLevelButton>()
                .Select(b => b.myString + " " + string.Join(" ", b.GetComponentsInChildren<UILabel>().Select(l => Plain(l.text)).Where(t => t != "")))));
        if (MooHud.self != null && MooHud.self.topText.gameObject.activeInHierarchy && MooHud.self.topText.text != "")
            s.AppendLine("hud: " + Plain(MooHud.self.topText.text));
        if (Persistent.toastText != "") s.AppendLine("toast: " + Plain(Persistent.toastText));
        if (Instructor.currentText != "") s.AppendLine("instructor: " + Plain(Instructor.currentText));
        if (Motorcycle_Controller.self != null)
        {
            Transform p = Motorcycle_Controller.self.transform;
            s.AppendLine(string.Format("plane: at {0}, altitude {1:0.0}, speed {2:0.0}{3}", p.position, Motorcycle_Controller.altitude,
                Motorcycle_Controller.self.body.velocity.magnitude, Motorcycle_Controller.self.onGround ? ", on the ground" : ""));
        }
        // The playing detail shows only while a level is playing and no screen is open.
        if (LevelManager.playing && menu == null)
        {
            s.AppendLine("controls: " + string.Join(" ", ControlHandler.self.GetComponentsInChildren<MooClick>().Select(c => c.name)
                .Concat(ControlHandler.self.GetComponentsInChildren<UIJoystick>().Where(j => j.enabled)
                    .Select(j => string.Format("{0}({1:0.00},{2:0.00})", j.name, j.posx, j.posy)))));
            s.AppendLine(string.Format("gauges: altimeter {0:0}°, velo {1:0}°", Needle(MeshAltimeter.self.needleHolder), Needle(MeshVelo.self.needleHolder)));
            if (MooHud.self.fuel_quad.activeInHierarchy) s.AppendLine(string.Format("fuel: {0:0%}", FuelBar.self.mySlider.value));
            // "Camera:\n" is cut from the readout and double spaces are collapsed before the
            // camera's position is added.
            s.AppendLine(("camera: " + Plain(ControlHandler.self.camText.text).Replace("Camera:\n", "") + " at ").Replace("  ", " ") + CameraFollow2D.self.transform.position);
            s.AppendLine(Plain(Scene.WorldScreen()));
        }
        for (int i = 0, n; i < log.Count; i += n)
        {
            // Counts how many entries in a row equal log[i]; the outer loop then skips them, so
            // "a", "a", "b" prints "log: a (x2)" and "log: b".
            for (n = 1; i + n < log.Count && log[i + n] == log[i]; n++) { }
            s.AppendLine("log: " + log[i] + (n > 1 ? " (x" + n + ")" : ""));
        }
        // Emptied so that each screen shows only what happened since the last one.
        log.Clear();
        return s.ToString().TrimEnd();
    }

    /// <summary>A gauge's needle turn in degrees, -180..180.</summary>
    public static float Needle(GameObject needle)
    {
        float z = needle.transform.localEulerAngles.z;
        // Euler z comes back in 0..360; 350 becomes -10, while 180 stays 180.
        return z > 180 ? z - 360 : z;
    }

    /// <summary>A text without NGUI's colour tags, as a reader sees it.</summary>
    static string Plain(string text)
    {
        // Only [rrggbb] colour tags and [-] are removed: "[ff0000]Go[-]" reads "Go", while other
        // bracketed text stays.
        return System.Text.RegularExpressions.Regex.Replace(text, @"\[[0-9A-Fa-f]{6}\]|\[-\]", "");
    }
}
