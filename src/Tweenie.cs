using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Moves a value from one number to another over 1/speed seconds on its own GameObject, handing
/// each step to a callback; the last step delivers exactly the end value, then the object goes.
/// Destroying the GameObject (or this component) cancels it.
/// </summary>
public class Tweenie : MonoBehaviour
{
    public delegate void callBackMethod(float inVal);

    static Dictionary<string, Tweenie> tweensById = new Dictionary<string, Tweenie>();

    float fromValue;
    float toValue;
    float duration;
    float elapsed;
    callBackMethod callBack;
    bool useRealTime;
    bool running;

    public static Tweenie makeTweenie()
    {
        return new GameObject("tweenie").AddComponent<Tweenie>();
    }

    /// <summary>
    /// Starts the tween. With a or b set it runs on unscaled time, so it also moves while the game
    /// is paused. A new tween with the same non-empty id replaces the old one.
    /// </summary>
    public Tweenie tween(float from, float to, callBackMethod cb, bool a, float speed, string id = "", bool b = false)
    {
        fromValue = from;
        toValue = to;
        callBack = cb;
        useRealTime = a || b;
        duration = speed > 0f ? 1f / speed : 0f;
        elapsed = 0f;
        running = true;

        if (id != string.Empty)
        {
            Tweenie old;
            if (tweensById.TryGetValue(id, out old) && old != null && old != this)
            {
                old.running = false;
                Destroy(old.gameObject);
            }
            tweensById[id] = this;
        }
        return this;
    }

    /// <summary>
    /// When true, the start value is handed over at once, so the object is never seen where it
    /// was for the frame before the tween's first update.
    /// </summary>
    public Tweenie setInstant(bool inInstant)
    {
        if (inInstant)
        {
            callBack(fromValue);
        }
        return this;
    }

    void Update()
    {
        if (!running)
        {
            return;
        }
        elapsed += useRealTime ? Time.unscaledDeltaTime : Time.deltaTime;
        bool finished = elapsed >= duration;
        float value = finished ? toValue : Mathf.Lerp(fromValue, toValue, elapsed / duration);
        if (finished)
        {
            running = false;
        }

        callBack(value);

        // The callback may already have destroyed this tween's GameObject.
        if (finished && this != null)
        {
            Destroy(gameObject);
        }
    }
}
