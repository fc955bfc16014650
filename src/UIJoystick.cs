using UnityEngine;

/// <summary>
/// On-screen stick on an NGUI sprite. posx and posy run -1..1 and follow the finger dragged over
/// it. The steering stick rests at the centre and springs back when let go; the throttle stick
/// (ControlHandler's throttleStick) rests at the bottom and stays where the finger leaves it.
/// </summary>
public class UIJoystick : MonoBehaviour
{
    public float posx = 0f;
    public float posy = 0f;
    public bool fingerDown = false;

    /// <summary>
    /// Screen pixels of drag for the stick's full travel from the centre.
    /// </summary>
    public float radius = 100f;

    bool isThrottle
    {
        get
        {
            return ControlHandler.self != null && ControlHandler.self.throttleStick == this;
        }
    }

    void OnPress(bool isDown)
    {
        fingerDown = isDown;
        if (!isDown && !isThrottle)
        {
            reset();
        }
    }

    void OnDrag(Vector2 delta)
    {
        posx = Mathf.Clamp(posx + delta.x / radius, -1f, 1f);
        posy = Mathf.Clamp(posy + delta.y / radius, -1f, 1f);
    }

    /// <summary>
    /// Raises the stick: true to the middle (throttle 0.5, the hover band), false to the top.
    /// </summary>
    public void pushup(bool toMiddle)
    {
        posy = toMiddle ? 0f : 1f;
    }

    /// <summary>
    /// Just above the throttle's dead band at -0.84, so a little throttle stays on.
    /// </summary>
    public void almostDOwn()
    {
        posy = -0.8f;
    }

    public void reset()
    {
        posx = 0f;
        posy = isThrottle ? -1f : 0f;
    }
}
