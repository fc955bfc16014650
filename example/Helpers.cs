// The host's part of Unity's editor for the camera helpers, the small components and the editor
// tools: the scene objects that carry them (where the code names no place, the place their code
// fits, said at each), and their typed commands: resize, look, detail and tool.
using System.Collections.Generic;
using System.Globalization;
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
            case "tool": return Tool(w);
        }
        return null;
    }

    /// <summary>Runs an editor tool once, as the editor would, and tells what it did.</summary>
    static string Tool(string[] w)
    {
        switch (w[1])
        {
            case "CreateTerrain":
                // A TerrainComposer2 area with one terrain area, and the tool with its box ticked.
                GameObject tc = new GameObject("TerrainComposer2");
                TerrainComposer2.TC_Area2D area = tc.AddComponent<TerrainComposer2.TC_Area2D>();
                area.terrainAreas = new[] { Make("TerrainArea", tc.transform).AddComponent<TerrainComposer2.TC_TerrainArea>() };
                tc.AddComponent<CreateTerrain>().createTerrain = true;
                Host.Frames(1);
                return "TerrainArea: " + string.Join(", ", area.terrainAreas[0].GetComponentsInChildren<Terrain>().Select(x => x.name));
            case "TC_LevelWithTerrain":
                // Three props in the air behind the start, levelled onto what lies under them.
                GameObject props = new GameObject("props");
                for (int i = 1; i <= 3; i++) Make("prop" + i, props.transform).transform.position = new Vector3(10 * i, 20 * i, -20);
                props.AddComponent<TC_LevelWithTerrain>().levelChildren = true;
                Host.Frames(1);
                return string.Join("\n", props.transform.Cast<Transform>().Select(c => c.name + ": at " + c.position));
            case "MeshBounds":
                GameObject mesh = new GameObject("terrain_mesh");
                mesh.transform.localScale = new Vector3(2, 1, 3);
                mesh.AddComponent<MeshFilter>();
                mesh.AddComponent<MeshBounds>();
                Host.Frames(1);
                return "terrain_mesh: bounds size " + mesh.GetComponent<MeshFilter>().sharedMesh.bounds.size;
            case "MeshCore_Settings":
                // The editor's records of a mesh part; updateSubMeshes is what the editor runs on them.
                GameObject part = new GameObject("mesh_part");
                MeshCore_Settings settings = part.AddComponent<MeshCore_Settings>();
                Meshcore_Position position = part.AddComponent<Meshcore_Position>();
                settings.updateSubMeshes();
                return string.Format("mesh_part: originalName {0}, originalTag {1}, isProcessed {2}; originalLocalPosition {3}, wasSet {4}",
                    settings.originalName, settings.originalTag, settings.isProcessed, position.originalLocalPosition, position.wasSet);
            case "Min":
                // An inspector field marked [Min(MIN)] takes the typed VALUE, as a float and as an int.
                MinAttribute min = new MinAttribute(Number(w[2]));
                return string.Format("Min({0}): {1} -> {2}, int {3} -> {4}", w[2], w[3], min.GetValue(Number(w[3])), (int)Number(w[3]), min.GetValue((int)Number(w[3])));
            case "Triangulate":
                // The outline's x y pairs, triangulated.
                Vector3[] outline = Enumerable.Range(0, (w.Length - 2) / 2).Select(i => new Vector3(Number(w[2 + 2 * i]), Number(w[3 + 2 * i]), 0)).ToArray();
                int[] tris = PrinoDex.Utilities.Triangulate.Edge(outline);
                return "triangles: " + string.Join(" | ", Enumerable.Range(0, tris.Length / 3).Select(i => tris[3 * i] + " " + tris[3 * i + 1] + " " + tris[3 * i + 2]));
        }
        return "no tool '" + w[1] + "' (CreateTerrain, TC_LevelWithTerrain, MeshBounds, MeshCore_Settings, Min, Triangulate)";
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
