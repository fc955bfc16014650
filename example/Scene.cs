// The host's part of Unity's editor: builds the game's main scene in code (the objects that the
// scripts look up or hold in their fields) and registers the prefabs that the code loads by name.
// Art is blank: objects carry only the components and values that the code dereferences.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scene
{
    /// <summary>
    /// This holds every object made by Root in the current Build, including those made in the other
    /// parts of this class. All of them are switched on together at the end.
    /// </summary>
    static List<GameObject> roots;

    /// <summary>
    /// Builds the main scene with every root inactive, so that fields are set before Awake as in
    /// Unity, then switches the roots on.
    /// </summary>
    public static void Build()
    {
        // Starting a fresh list means only this build's roots get switched on.
        roots = new List<GameObject>();
        RegisterPrefabs();

        GameObject persistent = Root("Persistent");
        Persistent p = persistent.AddComponent<Persistent>();
        p.fakePlane = Make("fakePlane", persistent.transform);
        p.fakePlane2 = Make("fakePlane2", persistent.transform);
        p.sourceFire = Make("sourceFire", persistent.transform);
        p.sourceFire.AddComponent<Fire>();
        // The object is a child, so it stays off when its root is switched on: activating a parent
        // does not change a child's own active flag.
        p.sourceFire.SetActive(false);
        p.mat_notslippy = new PhysicMaterial();
        persistent.AddComponent<LevelManager>();
        persistent.AddComponent<FrameTicker>();
        persistent.AddComponent<PoolManager>();
        persistent.AddComponent<FontManager>();

        GameObject sound = Root("SoundHandler");
        sound.AddComponent<AudioSource>();
        SoundHandler sh = sound.AddComponent<SoundHandler>();
        // GetFields() returns public fields only. Each public field of type AudioClip receives a
        // blank clip named after that field.
        foreach (System.Reflection.FieldInfo f in typeof(SoundHandler).GetFields())
            if (f.FieldType == typeof(AudioClip)) f.SetValue(sh, new AudioClip { name = f.Name });

        Root("Instructor").AddComponent<Instructor>();

        GameObject cam = Root("CAM_Main");
        // Camera.main finds the camera that carries this tag.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        CameraFollow2D follow = cam.AddComponent<CameraFollow2D>();
        // With a null parent, this object and the two below sit at the top of the scene. They are
        // not in roots and are never made inactive.
        follow.camPosFixed = Make("camPosFixed", null).transform;
        follow.camPosFixed.tag = "Motorcycle";
        follow.camLookTarget = Make("camLookTarget", null).transform;
        follow.camPosTarget = Make("camPosTarget", null).transform;
        follow.windEmitter = Make("windEmitter", cam.transform);
        follow.m_particleAnimator = follow.windEmitter.AddComponent<ParticleAnimator>();
        follow.m_particleEmitter = follow.windEmitter.AddComponent<ParticleEmitter>();
        follow.m_particleRenderer = follow.windEmitter.AddComponent<ParticleRenderer>();
        follow.rainEmitter = Make("rainEmitter", cam.transform);
        // Both arrays are set to empty rather than left null.
        follow.screenieComponents = new Behaviour[0];
        follow.behaviours = new Behaviour[0];

        // The menu and controls camera, far above the ceiling (300) that the plane is held under,
        // so that its rays meet the on-screen controls alone.
        GameObject ui = Root("MooCam");
        // This places the menu camera at y 1000. The controls are placed relative to the same
        // point.
        ui.transform.position = uiPosition;
        ui.AddComponent<Camera>().orthographic = true;
        ui.AddComponent<MooCam>();

        GameObject minimap = Root("MinimapCamera");
        // The minimap camera script points at the Camera on its own object.
        minimap.AddComponent<MinimapCamera>().SelfCamera = minimap.AddComponent<Camera>();

        // This makes starters 1 to 3 at x -30, 0 and 30 on the pickup line at z 40, and starter 41
        // at x 0, z 80.
        for (int i = 1; i <= 3; i++) Starter(i, new Vector3(30 * (i - 2), groundHeight, 40));
        Starter(41, new Vector3(0, groundHeight, 80));

        BuildHud();
        BuildControls();
        BuildMenus();
        BuildHelpers();
        BuildWorld();

        // Fields were set while every root was inactive, so the Awake calls run only from here.
        foreach (GameObject r in roots) r.SetActive(true);
    }

    static readonly Vector3 uiPosition = new Vector3(0, 1000, 0);

    static GameObject Root(string name)
    {
        GameObject go = new GameObject(name);
        // The object is switched off before anything is added to it, and it stays off until Build
        // ends.
        go.SetActive(false);
        roots.Add(go);
        return go;
    }
    static GameObject Make(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the local values, so a new child sits at its parent's origin. A null
        // parent leaves the object at the top of the scene.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }
    static MooSubText Text(string name, Transform parent, string text = "")
    {
        GameObject go = Make(name, parent);
        go.AddComponent<UILabel>().text = text;
        MooSubText t = go.AddComponent<MooSubText>();
        // The text wrapper points at the label on its own object.
        t.ngMesh = go.GetComponent<UILabel>();
        return t;
    }
    /// <summary>A button that sends its string to the screen above it when tapped.</summary>
    static MooButton Button(string str, Transform parent)
    {
        GameObject go = Make("btn_" + str, parent);
        // The collider lets rays from the menu camera hit the button.
        go.AddComponent<BoxCollider>();
        MooButton b = go.AddComponent<MooButton>();
        b.myString = str;
        return b;
    }
    static MooClick Click(string name, Transform parent)
    {
        GameObject go = Make(name, parent);
        go.AddComponent<BoxCollider>();
        return go.AddComponent<MooClick>();
    }
    static T Menu<T>(Transform manager, string name, params string[] buttons) where T : MooMenu
    {
        GameObject go = Make(name, manager);
        T m = go.AddComponent<T>();
        // One child button is made per string, each named "btn_" plus that string.
        foreach (string b in buttons) Button(b, go.transform);
        return m;
    }

    static void BuildHud()
    {
        GameObject hud = Root("MooHud");
        MooHud h = hud.AddComponent<MooHud>();
        h.topText = Text("topText", hud.transform);
        h.fuel_quad = Make("fuel_quad", hud.transform);
        h.velo_quad = Make("velo_quad", hud.transform);
        h.altimeter_quad = Make("altimeter_quad", hud.transform);
        h.radar_quad = Make("radar_quad", hud.transform);
        MeshRadar radar = h.radar_quad.AddComponent<MeshRadar>();
        radar.needleBit = Make("needleBit", h.radar_quad.transform);
        radar.otherNeedleBit = Make("otherNeedleBit", h.radar_quad.transform);
        radar.planeOverlay = Make("planeOverlay", h.radar_quad.transform);
        radar.subRotate = Make("subRotate", h.radar_quad.transform);
        // Both objects are children of subRotate, so they turn with it.
        radar.counterRotate = Make("counterRotate", radar.subRotate.transform);
        radar.blipPanel = Make("blipPanel", radar.subRotate.transform);
        radar.mat_yellow = new Material(); radar.mat_green = new Material(); radar.mat_white = new Material();
        radar.mat_red = new Material(); radar.mat_grey = new Material(); radar.prerenderedMaterial = new Material();
        radar.prerenderedTexture = Make("prerendered", h.radar_quad.transform).AddComponent<UITexture>();
        UISlider fuel = h.fuel_quad.AddComponent<UISlider>();
        fuel.foregroundWidget = Make("foreground", h.fuel_quad.transform).AddComponent<UISprite>();
        h.fuel_quad.AddComponent<FuelBar>();
        // The gauges are meshes of their own that place themselves on the screen, apart from the
        // quads that the HUD hides.
        MeshAltimeter altimeter = Make("altimeter", hud.transform).AddComponent<MeshAltimeter>();
        altimeter.needleHolder = Make("needleHolder", altimeter.transform);
        MeshVelo velo = Make("velo", hud.transform).AddComponent<MeshVelo>();
        velo.needleHolder = Make("needleHolder", velo.transform);
        // The in-game level panel, hidden until shown: its buttons open the hangar.
        h.ingamePanel = Make("ingamePanel", hud.transform);
        // This panel's buttons get hideIngamePanel set to true.
        LevelButtons(h.ingamePanel.transform, true);
        // The panel is switched off only after its children exist. It stays off when the HUD root
        // comes on.
        h.ingamePanel.SetActive(false);
    }

    /// <summary>The 20 level buttons of a world; those of the in-game panel open the hangar.</summary>
    static void LevelButtons(Transform parent, bool hideIngamePanel)
    {
        for (int i = 0; i < 20; i++)
        {
            // Shown one-based, as the button's own title is: level1 is myID 0.
            GameObject go = Make("level" + (i + 1), parent);
            go.AddComponent<BoxCollider>();
            MooLevelButton b = go.AddComponent<MooLevelButton>();
            b.myID = i;
            // The string equals the object name, for example "level5" for myID 4.
            b.myString = go.name;
            b.hideIngamePanel = hideIngamePanel;
            b.text_title = Text("title", go.transform);
            b.text_locked = Text("locked", go.transform);
            b.sub_enabled = Make("enabled", go.transform);
            b.sub_disabled = Make("disabled", go.transform);
            b.sub_star = Make("star", go.transform);
        }
    }

    static void BuildControls()
    {
        // The on-screen controls lie in a row in front of the menu camera, where a finger on the
        // screen finds them.
        GameObject controls = Root("ControlHandler");
        // The row sits 10 in front of the menu camera, at (0, 1000, 10).
        controls.transform.position = uiPosition + new Vector3(0, 0, 10);
        ControlHandler c = controls.AddComponent<ControlHandler>();
        controls.AddComponent<TiltQuat>();
        Transform t = controls.transform;
        int place = 0;
        // Each public instance field of type MooClick, GUITexture or UIJoystick gets a child named
        // after the field, placed on a grid. Reflection does not promise any field order, so the
        // order of GetFields decides which field lands in which cell.
        foreach (System.Reflection.FieldInfo f in typeof(ControlHandler).GetFields())
        {
            // A static field belongs to no single handler, so it gets no child.
            if (f.IsStatic) continue;
            Component made = null;
            if (f.FieldType == typeof(MooClick)) made = Click(f.Name, t);
            else if (f.FieldType == typeof(GUITexture)) made = Make(f.Name, t).AddComponent<GUITexture>();
            else if (f.FieldType == typeof(UIJoystick))
            {
                GameObject go = Make(f.Name, t);
                go.AddComponent<UISprite>();
                made = go.AddComponent<UIJoystick>();
            }
            // Fields of other types are left as they are.
            if (made == null) continue;
            f.SetValue(c, made);
            // The grid has 11 cells per row, 1.5 apart, starting from (-7.5, -4). For example,
            // place 12 gives column 1 and row 1, which is (-6, -2.5).
            made.transform.localPosition = new Vector3(-7.5f + 1.5f * (place % 11), -4 + 1.5f * (place / 11), 0);
            place++;
        }
        // The fields set by hand below have types the loop does not handle.
        c.btnExit = Button("global_exit", t);
        c.btnOtherOver = Make("btnOtherOver", t);
        c.controlDialogue = Make("controlDialogue", t);
        c.camText = Text("camText", t);
        c.shakeStick = Make("shakeStick", t).AddComponent<MooJoystick>();
    }

    static void BuildMenus()
    {
        GameObject manager = Root("MooManager");
        manager.AddComponent<MooManager>();
        Transform m = manager.transform;
        Menu<Moo_Intro>(m, "moo_intro", "play", "jeep", "tutorial", "options", "shop", "moregames");
        Moo_Brief brief = Menu<Moo_Brief>(m, "moo_brief");
        brief.buttonHolder = Make("buttonHolder", brief.transform);
        Button("play", brief.buttonHolder.transform);
        // The back button is kept as its GameObject, not as its MooButton.
        brief.backButton = Button("back", brief.buttonHolder.transform).gameObject;
        brief.gameObject.AddComponent<BriefReader>();
        // The title and body texts are children of the brief and are stored in no field here.
        Text("title", brief.transform);
        Text("body", brief.transform);
        Menu<Moo_LoadingScreen>(m, "moo_loading");

        Moo_LevelSelectSimple select = Menu<Moo_LevelSelectSimple>(m, "moo_levelselectsimple",
            "back", "debug", "reset", "noarrows", "jeep", "sandbox", "freeplay", "goright", "goleft");
        select.midThing = Make("midThing", select.transform);
        // Buttons on the level select leave the in-game panel alone.
        LevelButtons(select.midThing.transform, false);

        Moo_LevelPassed passed = Menu<Moo_LevelPassed>(m, "moo_levelpassed", "nextlevel", "shop");
        passed.shouldCheckNotify = true;
        // The banner waits three frames.
        Make("banner", passed.transform).AddComponent<MooNotifyTweenIn>().delayFrames = 3;
        Menu<Moo_LevelPassed_Last>(m, "moo_levelpassed_last");
        Menu<Moo_LevelFailed>(m, "moo_levelfailed", "retry", "shop");
        Moo_MessageBox box = Menu<Moo_MessageBox>(m, "moo_messagebox");
        box.btn_yes = Button("yes", box.transform);
        box.btn_no = Button("no", box.transform);
        box.btn_ok = Button("ok", box.transform);
        Menu<Moo_RateScreen>(m, "moo_ratescreen", "yes", "no");
        GameObject tilt = Menu<Moo_TiltSelect>(m, "moo_tiltselect", "tilt", "touch").gameObject;
        GameObject language = Make("language", tilt.transform);
        language.AddComponent<UIPopupList>();
        language.AddComponent<LanguageSelection>();

        Moo_VSelect vselect = Menu<Moo_VSelect>(m, "moo_vselect", "next", "prev", "back", "shop");
        vselect.btn_play = Button("play", vselect.transform).gameObject;
        vselect.hangar = Make("hangar", vselect.transform);
        GameObject display = Make("displayPlane", vselect.hangar.transform);
        // Switching the object off before adding the controller keeps the display plane off after
        // the roots come on. It also lets isFake be set before that controller can wake.
        display.SetActive(false);
        vselect.displayPlane = display.AddComponent<Motorcycle_Controller>();
        vselect.displayPlane.isFake = true;
        vselect.sub_unavailable = Make("sub_unavailable", vselect.transform);
        vselect.txt_unavailable = Text("txt_unavailable", vselect.sub_unavailable.transform);
        Menu<Moo_WorldSelect>(m, "moo_worldselect", "back", "one", "two", "hi", "three");
        Menu<Moo_NGUITest>(m, "moo_nguitest", "play", "jeep", "sandbox", "options", "shop");
        // No shop logic exists: a plain screen whose back button the scene wires to the manager.
        MooButton shopBack = Button("back", Menu<MooMenu>(m, "moo_shop").transform);
        // The lambda reads MooManager.self at click time, not while the scene is being built.
        shopBack.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(() => MooManager.self.showLastMenu()));
        Menu<Moo_BackScreen>(m, Persistent.BACK_SCREEN_NAME, "yes", "no");
        // Wire fills only null fields, so it must run after all the hand wiring above. Every
        // direct child of the manager was made by Menu, so each one has a MooMenu.
        foreach (Transform screen in m) Wire(screen.GetComponent<MooMenu>());
    }

    /// <summary>
    /// Gives each object, text or transform field that the component's own class declares and
    /// that is still empty a blank child of that name (an object array, an empty array).
    /// </summary>
    static void Wire(Component c)
    {
        foreach (System.Reflection.FieldInfo f in c.GetType().GetFields())
        {
            // This skips static fields, fields inherited from a base class, and fields already
            // set.
            if (f.IsStatic || f.DeclaringType != c.GetType() || f.GetValue(c) != null) continue;
            if (f.FieldType == typeof(GameObject)) f.SetValue(c, Make(f.Name, c.transform));
            else if (f.FieldType == typeof(GameObject[])) f.SetValue(c, new GameObject[0]);
            else if (f.FieldType == typeof(Transform)) f.SetValue(c, Make(f.Name, c.transform).transform);
            else if (f.FieldType == typeof(MooSubText)) f.SetValue(c, Text(f.Name, c.transform));
        }
    }

    /// <summary>The prefabs that the code loads with Resources.Load, as the jobs need them.</summary>
    static void RegisterPrefabs()
    {
        Prefab("radarsphere", go => { go.AddComponent<UISprite>(); go.AddComponent<MeshRenderer>(); });
        Prefab("sparkle_star", go => go.AddComponent<MeshRenderer>());
        Prefab("planehoop", go => go.AddComponent<MeshRenderer>());
        foreach (string puff in new[] { "puff_wide", "puff_cone", "puff_sphere" })
            Prefab(puff, go => go.AddComponent<Puff>().subObjectRenderer = go.AddComponent<MeshRenderer>());
        RegisterLevels();
    }
    static void Prefab(string name, Action<GameObject> build)
    {
        // Registering under the same name lets Resources.Load find the asset by that name.
        Resources.Register(name, Engine.BuildAsset(name, build));
    }
}
