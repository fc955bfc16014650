using UnityEngine;

/// <summary>
/// Global singleton on the scene's "Persistent" object: holds scene references and the shared
/// settings flags, starts the pools, opens the first screen, shows toasts and runs the back
/// (exit) screen.
/// </summary>
public class Persistent : MonoBehaviour
{
    public static Persistent self;

    public GameObject fakePlane;
    public GameObject fakePlane2;
    public GameObject radar_quad;
    public Terrain mainTerrain;
    public Light light_high;
    public PhysicMaterial mat_notslippy;
    public GameObject sourceFire;

    public const int CRASH_REASON_CRASH = 1;
    public const int CRASH_REASON_TOOCLOSE = 2;
    public const int CRAASH_REASON_OOB = 3;
    public static int crash_reason = 0;

    public static bool frustration = false;
    // The phone is flown with the on-screen sticks, not the GUITexture buttons.
    public static bool analogue = true;
    public static bool isPausedForHint = false;
    public static bool inEditor = false;
    public static bool testing = false;
    public static bool debugButtons = false;
    public static bool debug_enable_levels = false;
    public static bool debug_disable_arrows = false;
    public static bool disableHints = false;
    public static bool forceTutorial = false;
    public static bool disableIntroHints = false;
    public static bool lowQuality = false;
    public static bool inBackScreen = false;

    /// <summary>
    /// The toast line the host prints; empty when no toast shows.
    /// </summary>
    public static string toastText = string.Empty;

    /// <summary>
    /// Seconds of real time before the current toast clears. Toast sets it, Update counts it down.
    /// </summary>
    public static float toastTimer = 0f;
    public const float TOAST_TIME = 3f;

    public const string BACK_SCREEN_NAME = "moo_backscreen";

    bool firstUpdate = true;

    void Awake()
    {
        self = this;
    }

    void Start()
    {
        PoolManager.init();
    }

    void Update()
    {
        // Done on the first frame so the Start of MooManager and ControlHandler has run.
        if (firstUpdate)
        {
            firstUpdate = false;
            if (PlayerPrefs.HasKey("tilt_enabled"))
            {
                ControlHandler.setTilt(PlayerPrefs.GetInt("tilt_enabled") == 1, false);
            }
            Moo_Intro.show();
        }

        if (toastTimer > 0f)
        {
            toastTimer -= Time.unscaledDeltaTime;
            if (toastTimer <= 0f)
            {
                toastTimer = 0f;
                toastText = string.Empty;
            }
        }
    }

    /// <summary>
    /// Shows a short message for TOAST_TIME seconds; "" or " " clears it.
    /// </summary>
    public static void Toast(string inText)
    {
        if (inText == null || inText.Trim() == string.Empty)
        {
            toastText = string.Empty;
            toastTimer = 0f;
            return;
        }
        toastText = inText;
        toastTimer = TOAST_TIME;
    }

    /// <summary>
    /// Opens the back screen on Escape (Android's back key) when it is allowed.
    /// </summary>
    public static void checkEscapeKeyForExitScreen()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !inBackScreen && StateManager.backscreenAvailable)
        {
            inBackScreen = true;
            FrameTicker.doBackScreen(true);
            StateManager.backScreenOpened();
            MooManager.show(BACK_SCREEN_NAME);
        }
    }

    /// <summary>
    /// Closes the back screen by force: back to the screen that was open behind it, or, in play,
    /// just away so play resumes.
    /// </summary>
    public static void hideBackScreen()
    {
        inBackScreen = false;
        FrameTicker.doBackScreen(false);
        StateManager.backScreenClosed();

        if (MooManager.self != null)
        {
            MooMenu backScreen = MooManager.self.getMenu(BACK_SCREEN_NAME);
            if (backScreen != null && backScreen.lastOpenedBy != string.Empty)
            {
                MooManager.self.showLastMenu();
            } else
            {
                MooManager.self.hideMenu(backScreen);
            }
        }
    }

    /// <summary>
    /// Meaning unsettled: ends a hint pause.
    /// </summary>
    public static void doHintPause()
    {
        isPausedForHint = false;
    }

    public static bool isMobile()
    {
        return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
    }
}
