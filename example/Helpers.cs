// The host's part of Unity's editor for the camera helpers, the small components and the editor
// tools: the scene objects that carry them (where the code names no place, the place their code
// fits, said at each), and their typed commands: resize, look and detail.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scene
{
    /// <summary>What each camera drew at its last render, by its name.</summary>
    static Dictionary<string, string> drawn = new Dictionary<string, string>();

    static GameObject RootNamed(string name) { return roots.Find(r => r.name == name); }
    /// <summary>The screen's width against a 4:3 screen of its height, as MooCamPosHorz reckons it.</summary>
    static float Aspect43() { return Screen.width * 3f / 4f / Screen.height; }

    static void BuildHelpers()
    {
        // The level's terrain and the sun, whose trees and shadows Foggy turns off for the minimap
        // camera: a map drawn from above needs neither.
        Persistent p = RootNamed("Persistent").GetComponent<Persistent>();
        p.mainTerrain = Make("mainTerrain", p.transform).AddComponent<Terrain>();
        p.light_high = Root("light_high").AddComponent<Light>();
        p.light_high.shadows = LightShadows.Soft;
        RootNamed("MinimapCamera").AddComponent<Foggy>().enableFog = false;
        drawn.Clear();
        Engine.drawing = cam => drawn[cam.name] = "trees " + (p.mainTerrain.drawTreesAndFoliage ? "on" : "off") + ", shadows " + p.light_high.shadows;

        // The on-screen controls keep their place across screen shapes (MooCamPosHorz, from where
        // they lie on this one); behind them a backdrop, turned a quarter so that its height spans
        // the screen's width, keeps the screen's ratio (FixRatio); over them the touch readout that
        // MooClick resets (LastTouch).
        foreach (Component c in RootNamed("ControlHandler").GetComponentsInChildren<Component>(true).Where(c => c is MooClick || c is UIJoystick))
            c.gameObject.AddComponent<MooCamPosHorz>().horzVal = c.transform.localPosition.x / Aspect43();
        Transform ui = RootNamed("MooCam").transform;
        GameObject backdrop = Make("backdrop", ui);
        backdrop.transform.localPosition = new Vector3(0, 0, 20);
        backdrop.transform.localEulerAngles = new Vector3(0, 0, 90);
        backdrop.transform.localScale = new Vector3(10, 10, 1);
        backdrop.AddComponent<FixRatio>();
        GameObject touch = Make("LastTouch", ui);
        touch.AddComponent<GUIText>();
        touch.AddComponent<LastTouch>();

        // A fly-through (FlyCam) round a loop of waypoints over the level (WaypointCam, at the
        // loop's middle), whose camera looks at that middle (LookAtTarget).
        GameObject loop = Root("WaypointCam");
        loop.transform.position = new Vector3(0, groundHeight, 120);
        loop.AddComponent<WaypointCam>();
        Vector3[] points = { new Vector3(0, 40, 60), new Vector3(60, 40, 120), new Vector3(0, 40, 180), new Vector3(-60, 40, 120) };
        for (int i = 0; i < points.Length; i++) Make("waypoint" + (i + 1), loop.transform).transform.position = points[i];
        GameObject fly = Root("FlyCam");
        fly.transform.position = points[0];
        fly.AddComponent<FlyCam>();
        GameObject flyView = Make("flyView", fly.transform);
        flyView.AddComponent<Camera>();
        flyView.AddComponent<LookAtTarget>().target = loop.transform;

        // The free-play mission starters' titles take the player's camera's turn (CopyCat), so
        // that they read flat on the screen as the info panel turns to it.
        Transform view = RootNamed("CAM_Main").transform;
        foreach (GameObject s in roots.Where(r => r.GetComponent<MissionStarter>() != null))
        {
            s.transform.Find("texte").gameObject.AddComponent<CopyCat>().target = view;
            s.transform.Find("texte (1)").gameObject.AddComponent<CopyCat>().target = view;
        }

        // The last level-passed screen, whose code has no buttons, starts the game's scene anew.
        Button("restart", RootNamed("MooManager").transform.Find("moo_levelpassed_last")).gameObject
            .AddComponent<LoadLevelOnClick>().levelName = "main";
    }

    /// <summary>The helpers' typed commands; null for any other command.</summary>
    public static string Command(string[] w)
    {
        switch (w[0].ToLower())
        {
            case "resize":
                Screen.width = int.Parse(w[1]);
                Screen.height = int.Parse(w[2]);
                Host.Frames(10);
                return "screen " + Screen.width + "x" + Screen.height;
            case "look":
                GameObject go = GameObject.Find(w[1]);
                if (go == null) return "nothing called '" + w[1] + "' in the scene";
                Transform t = go.transform;
                string s = string.Format("{0}: at {1}, turned {2}, scale {3}", go.name, t.position, t.eulerAngles, t.localScale);
                if (go.GetComponent<GUIText>() != null) s += "\n  text: " + go.GetComponent<GUIText>().text.TrimEnd().Replace("\n", " / ");
                if (go.GetComponent<Camera>() != null && drawn.ContainsKey(go.name)) s += "\n  draws " + drawn[go.name];
                return s;
            case "detail":
                Moo_Detect.setQuality(int.Parse(w[1]));
                return "detail level " + Moo_Detect.detailLevel;
        }
        return null;
    }
}
