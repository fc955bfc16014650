using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Settings of the loaded level, on the root of each lev_N prefab: its mission mode and options,
/// intro text, drop point, camera marks and targets. The live one is current; it reports the load
/// to LevelManager and ticks the level's rules each physics step.
/// </summary>
public class DeleteTestStuff : MonoBehaviour
{
    public static DeleteTestStuff current;
    public static DeleteTestStuff pending;

    public static Vector3 lastGoodPosition;
    public static Vector3 lastGoodRotation;
    public static bool resetPositionWhenReturningToFreeplay = false;

    // Per-level copies of doShowTutorial, doForceShowExit and doForceShowDropzone.
    public static bool showTutorial = false;
    public static bool forceShowExit = false;
    public static bool forceShowDropzone = false;

    // Mission modes.
    public bool isTutorial;
    public bool isRescue;
    public bool isMissile;
    public bool isSeaplane;
    public bool isHerc;
    public bool isHoopy;
    public bool isTransport;
    public bool isMagnet;
    public bool isNudge;
    public bool isDrive;

    // Mission options.
    public bool hercUsesDropPoint;
    public bool hercAlsoMissile;
    public bool openDoorOnPickup;
    public bool openDoorOnDropoff;
    public bool fasterTransportDrops;
    public bool useAlternatePickupMessage;
    public string alternatePickupMessage = string.Empty;

    // Intro and camera shots.
    public string instructionText = string.Empty;
    public bool doShowIntro;
    public bool doShowTutorial;
    public bool doForceShowExit;
    public bool doForceShowDropzone;
    public bool doHeavy_intro;
    public bool doHeavy_dropping;
    public bool doHeavy_dropzone;
    public bool doHeavy_land;

    // Heavy camera return; the radius is compared with a squared flat distance.
    public bool heavyReturn;
    public float heavyReturnHeight;
    public float heavyReturnRaidus;
    public bool doingHeavyReturn;
    public bool backWithinHeavyReturnDistance;

    // Level objects.
    public GameObject droppoint;
    public GameObject cam_intro_looktarg;
    public GameObject cam_intro_targpos;
    public GameObject cam_exit_looktarg;
    public GameObject cam_exit_targpos;
    public GameObject cam_dropping_looktarg;
    public GameObject cam_dropping_targpos;
    public GameObject cam_dropzone_looktarg;
    public GameObject cam_dropzone_targpos;
    public List<GameObject> targetObjects = new List<GameObject>();
    public List<GameObject> altDropPoints = new List<GameObject>();

    void Awake()
    {
        current = this;
        showTutorial = doShowTutorial;
        forceShowExit = doForceShowExit;
        forceShowDropzone = doForceShowDropzone;
    }

    /// <summary>
    /// Reported in Start, not Awake: LevelManager stores the level instance only once Instantiate
    /// has returned, and RegisterLevelDidLoad reads it.
    /// </summary>
    void Start()
    {
        if (current == this)
        {
            LevelManager.RegisterLevelDidLoad();
        }
    }

    void FixedUpdate()
    {
        if (current != this)
        {
            return;
        }
        LevelScript.fixedTick();
        if (!LevelScript.validState())
        {
            return;
        }
        // The mode ticks LevelScript does not run; each returns unless its mode is on.
        Game_Grabbing.fixedTick();
        Game_Magnet.fixedTick();
        Game_Nudge.fixedTick();
        Game_Hoopy.fixedTick();
    }

    /// <summary>
    /// Resets the per-level statics before the level is destroyed. current is left alone: the
    /// level's destruction right after makes it compare equal to null, while code that still runs
    /// in between (the camera) may read it.
    /// </summary>
    public static void cleanup()
    {
        showTutorial = false;
        forceShowExit = false;
        forceShowDropzone = false;
        pending = null;
    }

    /// <summary>
    /// Frees the named object from whatever carries it.
    /// </summary>
    public static void unparentJeep(string inName)
    {
        GameObject go = GameObject.Find(inName);
        if (go != null)
        {
            go.transform.parent = null;
        }
    }

    /// <summary>
    /// Makes the object's Rigidbody kinematic (static) or free.
    /// </summary>
    public static void enableStatic(GameObject go, bool isStatic)
    {
        Rigidbody body = go.GetComponent<Rigidbody>();
        if (body != null)
        {
            body.isKinematic = isStatic;
        }
    }
}
