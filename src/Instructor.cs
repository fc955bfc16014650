using UnityEngine;

/// <summary>
/// On-screen instruction banner. Flashes hold a text for a number of fixed ticks, a timed flash
/// also keeps the instructor busy for its duration (even with no text), and setText shows a
/// passing status line that does not count as a flash.
/// </summary>
public class Instructor : MonoBehaviour
{
    public static Instructor self;

    /// <summary>
    /// The banner text and icon the host prints; empty when nothing shows.
    /// </summary>
    public static string currentText = string.Empty;
    public static string currentIcon = string.Empty;

    public const int FLASH_TICKS = 90;
    public const int TEXT_TICKS = 90;

    public Material mat_loop_enabled;
    public Material mat_loop_disabled;

    /// <summary>
    /// Fixed ticks left on the current flash, -1 when no flash shows.
    /// </summary>
    public int textCount = -1;
    int busyCount = 0;
    int plainTextCount = 0;

    void Awake()
    {
        self = this;
    }

    void FixedUpdate()
    {
        if (busyCount > 0)
        {
            busyCount--;
        }
        if (textCount > 0)
        {
            textCount--;
            if (textCount == 0)
            {
                textCount = -1;
                clearText();
            }
        }
        if (plainTextCount > 0)
        {
            plainTextCount--;
            if (plainTextCount == 0 && textCount == -1)
            {
                clearText();
            }
        }
    }

    public static bool isBusy
    {
        get
        {
            return self != null && self.busyCount > 0;
        }
    }

    public static bool isFlashing
    {
        get
        {
            return self != null && self.textCount != -1;
        }
    }

    /// <summary>
    /// Shows a text for FLASH_TICKS; repeating it only restarts the count. The two bools'
    /// meaning is unsettled and they are not used.
    /// </summary>
    public static void flash(string inText, string inIcon, bool option1 = false, bool option2 = false)
    {
        showFlash(inText, inIcon, FLASH_TICKS);
    }

    /// <summary>
    /// Keeps the instructor busy for duration fixed ticks, showing the text meanwhile if there is
    /// one.
    /// </summary>
    public static void flashTimed(string inText, int duration, string inIcon = "")
    {
        if (self == null)
        {
            return;
        }
        self.busyCount = duration;
        if (inText != null && inText != string.Empty)
        {
            showFlash(inText, inIcon, duration);
        }
    }

    /// <summary>
    /// Shows a text until it is hidden.
    /// </summary>
    public static void flashIndefinite(string inText, string inIcon)
    {
        showFlash(inText, inIcon, int.MaxValue);
    }

    public static void setText(string inText)
    {
        if (self == null)
        {
            return;
        }
        currentText = inText;
        currentIcon = string.Empty;
        self.plainTextCount = TEXT_TICKS;
    }

    /// <summary>
    /// Removes every text and ends any busy time.
    /// </summary>
    public static void hideAll()
    {
        hideAllInstruction();
        if (self != null)
        {
            self.busyCount = 0;
        }
    }

    /// <summary>
    /// Removes every text but leaves the busy time running, so a held camera shot goes on.
    /// </summary>
    public static void hideAllInstruction()
    {
        if (self != null)
        {
            self.textCount = -1;
            self.plainTextCount = 0;
        }
        clearText();
    }

    static void showFlash(string inText, string inIcon, int ticks)
    {
        if (self == null)
        {
            return;
        }
        currentText = inText;
        currentIcon = inIcon;
        self.textCount = ticks;
    }

    static void clearText()
    {
        currentText = string.Empty;
        currentIcon = string.Empty;
    }
}
