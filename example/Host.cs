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

    public static void Main(string[] args)
    {
        Start();
        Console.WriteLine(Screen());
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        string line;
        while (!quit && (line = input.ReadLine()) != null)
        {
            if (args.Length > 0) Console.WriteLine("$ " + line);
            string output = Command(line);
            if (output != "") Console.WriteLine(output);
        }
    }

    /// <summary>Sets up the engine, builds the scene and runs the first frames.</summary>
    public static void Start()
    {
        Engine.Reset();
        Engine.frameLength = 0.02f;
        log.Clear();
        quit = false;
        UnityEngine.Debug.output = s => log.Add(s);
        Application.report = s =>
        {
            log.Add("> " + s);
            if (s == "Quit") quit = true;
        };
        Scene.Build();
        Frames(10);
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n && !quit; i++) Engine.Frame();
    }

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
        return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
    }

    /// <summary>Runs one typed command and returns what it prints.</summary>
    public static string Command(string line)
    {
        string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return "";
        try
        {
            switch (w[0].ToLower())
            {
                case "tap":
                    if (!Tap(w[1])) return "no button '" + w[1] + "' on the screen";
                    Frames(10);
                    return Screen();
                case "key":
                    Input.SetKey(Key(w[1]), true);
                    Frames(1);
                    Input.SetKey(Key(w[1]), false);
                    Frames(9);
                    return Screen();
                case "hold": Input.SetKey(Key(w[1]), true); return "";
                case "release": Input.SetKey(Key(w[1]), false); return "";
                case "axis": Input.SetAxis(w[1], float.Parse(w[2])); return "";
                case "tilt": Input.acceleration = new Vector3(float.Parse(w[1]), float.Parse(w[2]), -1); return "";
                case "wait":
                    Frames(w[1].EndsWith("s") ? (int)(float.Parse(w[1].TrimEnd('s')) / Engine.frameLength) : int.Parse(w[1]));
                    return "";
                case "screen": return Screen();
                case "quit": quit = true; return "";
                case "help":
                    return "tap BUTTON | key KEY | hold KEY | release KEY | axis NAME VALUE | tilt X Y | wait N | wait Ns | screen | quit";
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            return "can't read '" + line + "' (type help)";
        }
        return "unknown command '" + w[0] + "' (type help)";
    }

    /// <summary>Taps the visible button with this string, as NGUI's UICamera would: press, release, click.</summary>
    public static bool Tap(string str)
    {
        MooButton button = UnityEngine.Object.FindObjectsOfType<MooButton>().FirstOrDefault(b => b.myString == str);
        if (button == null) return false;
        button.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        button.gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        button.gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        return true;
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
            foreach (UILabel l in menu.GetComponentsInChildren<UILabel>())
                if (l.text != "") s.AppendLine("  " + l.name + ": " + l.text);
            s.AppendLine("  buttons: " + string.Join(" ", menu.GetComponentsInChildren<MooButton>().Select(b => b.myString)));
        }
        if (Persistent.self != null && Persistent.self.fakePlane.activeInHierarchy) s.AppendLine("backdrop: planes shown");
        if (MooHud.self != null && MooHud.self.topText.gameObject.activeInHierarchy && MooHud.self.topText.text != "")
            s.AppendLine("hud: " + MooHud.self.topText.text);
        if (Persistent.toastText != "") s.AppendLine("toast: " + Persistent.toastText);
        if (Instructor.currentText != "") s.AppendLine("instructor: " + Instructor.currentText);
        if (Motorcycle_Controller.self != null)
        {
            Transform p = Motorcycle_Controller.self.transform;
            s.AppendLine(string.Format("plane: at {0}, altitude {1:0.0}, speed {2:0.0}", p.position, p.position.y,
                Motorcycle_Controller.self.body == null ? 0 : Motorcycle_Controller.self.body.velocity.magnitude));
        }
        foreach (string l in log) s.AppendLine("log: " + l);
        log.Clear();
        return s.ToString().TrimEnd();
    }
}
