using UnityEngine;

/// <summary>
/// this class makes an object tween to it's final position after it's preset position
/// </summary>
public class MooNotifyTweenIn : MooNotify
{
    bool gotStartPos;
    Vector3 startPos;
    public bool xMode = true;
    public bool yMode = false;

    // Use this for initialization
    public override void Start()
    {
        base.Start();
        if (!gotStartPos)
        {
            getStartPos();
        }
    }

    void getStartPos()
    {
        startPos = transform.localPosition;
        gotStartPos = true;

    }

    /// <summary>
    /// Slides in from a 10 unit offset back to the recorded position; tween values are in
    /// hundredths.
    /// </summary>
    public override void doPopupInternal()
    {
        if (!gotStartPos)
        {
            getStartPos();
        }

        base.doPopupInternal();

        if (xMode)
        {
            // Jumps left first so the first frame is not at the final spot before the tween
            // starts.
            transform.localPosition = transform.localPosition + Vector3.right * -10f;

            Tweenie tweenie = Tweenie.makeTweenie();

            tweenie.tween((startPos.x - 10f) * 100, (startPos.x) * 100, callBackX, false, 4, string.Empty, true);
            tweenie.setInstant(true);
        }

        if (yMode)
        {
            transform.localPosition = transform.localPosition + Vector3.up * 10f;

            Tweenie tweenie = Tweenie.makeTweenie();

            // Y starts 10 above and tweens down, while x starts 10 left of start.
            tweenie.tween((startPos.y + 10f) * 100, (startPos.y) * 100, callBackY, false, 4, string.Empty, true);
            tweenie.setInstant(true);
        }

        if (!xMode && !yMode)
        {

        }
    }

    void callBackX(float outParam)
    {
        // Converts the hundredths tween value back to local units.
        transform.localPosition = new Vector3(outParam * 0.01f, transform.localPosition.y, transform.localPosition.z);
    }
    void callBackY(float outParam)
    {
        transform.localPosition = new Vector3(transform.localPosition.x, outParam * 0.01f, transform.localPosition.z);
    }
}
