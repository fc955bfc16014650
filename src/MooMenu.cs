/*
 * Base class for menus, kept in a four-step state cycle. popUp moves a down or closing menu to
 * popping_up and activates it, and Update moves it to state_up once its transform scale reads
 * above 0.99 on both axes. popDown reverses this down to state_down, and forced calls jump
 * straight there. Subclasses hook in through safeStart, safeUpdate, safeFixedUpdate, didPopUp,
 * didPopDown and buttonPressed; the per-frame hooks run only while the menu is up. A menu not
 * opened through MooManager switches itself off unless forcePopTest is set. On each transition the
 * optional "clickguard" child is rescaled and every collected MooNotify child is triggered.
 */
using UnityEngine;
using System.Collections.Generic;


public class MooMenu : MonoBehaviour
{

    public bool topBanner, botomBanner;

    public enum stateType : int
    {
        state_down,
        popping_up,
        state_up,
        popping_down
    }
    public stateType state = stateType.state_down;

    /// <summary>
    /// This flag is shared by all menus; while it is false no tweens are created and the click
    /// guard is set straight to full width.
    /// </summary>
    public static bool doAnimation = false;

    protected GameObject clickGuard;

    float scaleSpeed = 8;
    /// <summary>
    /// this is for the admob. if true it resizes/repositions it as 468 px wide instead of the standard 320
    /// </summary>
    public bool adHolderWideAdvert;


#region menu notifications

    //this allows menu notifications to happen if our menus have any in them, asynchronously after they pop up
    List<MooNotify> notifyComponents = new List<MooNotify>();
    /// <summary>
    /// This is set only by MooManager through set_popped_by_manager and is never cleared here.
    /// </summary>
    bool popped_up_by_menu_manager;
    public void set_popped_by_manager()
    {
        popped_up_by_menu_manager = true;
    }
    public bool shouldCheckNotify;

#endregion menu notifications


    Tweenie lastTweenie;

    // Use this for initialization
    public void Start()
    {
        checkForClickGuard();
        safeStart();
        if (shouldCheckNotify)
        {
            checkNotifyComponents();
        }
    }

    public void checkNotifyComponents()
    {
        // This runs from Start only when shouldCheckNotify is set. It looks at direct children
        // only, and calling it again would add the same components twice.
        findNotifyComponents(transform);
    }
    public void findNotifyComponents(Transform inTransform)
    {
        foreach (Transform t in inTransform)
        {
            MooNotify s = t.GetComponent<MooNotify>();
            if (s != null)
            {
                notifyComponents.Add(s);
            }
        }
    }


    void checkForClickGuard()
    {
        foreach (Transform t in gameObject.transform)
        {
            // The name is matched without case; if several children share it, the last one becomes
            // the click guard.
            if (t.name.ToLower() == "clickguard")
            {
                clickGuard = t.gameObject;
                if (doAnimation)
                {
                    clickGuard.transform.localScale = new Vector3(0, 1, 1);
                } else
                {
                    clickGuard.transform.localScale = new Vector3(2, 1, 1);
                }
            }

            if (t.name.ToLower() == "adholder")
            {

            }
        }
    }
    void callback_clickguard(float inVal)
    {
        if (clickGuard)
        {
            // The tween runs from 0 to 200, so dividing by 100 gives an x scale from 0 to 2; a
            // value of 100 gives 1.
            clickGuard.transform.localScale = new Vector3(inVal / 100, 1, 1);
        }
    }

    public bool forcePopTest;
    public string lastOpenedBy = "moo_intro";

    public virtual void safeStart()
    {

    }
    /// <summary>
    /// Subclasses call this base first, so "moregames" works from any menu.
    /// </summary>
    public virtual void buttonPressed(string inString)
    {
        if (inString == "moregames")
        {
            Application.OpenURL(StaticBits.moreGamesURL);
        }
    }

    void clearTweenie()
    {
        if (lastTweenie != null)
        {
            Destroy(lastTweenie.gameObject);
        }
    }

    public void tweenMe(float start, float end)
    {
        // Any earlier scale tween is destroyed first, so a quick reopen or close never leaves two
        // running.
        clearTweenie();

        if (doAnimation)
        {
            lastTweenie = Tweenie.makeTweenie();
            // Tween values are kept at a hundred times the scale, so tweenMe(0, 1) runs from 0 to
            // 100.
            lastTweenie.tween(start * 100, end * 100, scaleCallback, false, scaleSpeed);
        }

        // tweenMe is called from both popUp and popDown, so notify components fire on opening and
        // on closing.
        foreach (MooNotify m in notifyComponents)
        {
            if (m != null)
            {
                m.doPopup();
            }
        }
    }
    public void scaleCallback(float inScale)
    {

    }


    bool didSafeUpdate;
    // Update is called once per frame
    public void Update()
    {
        // This runs every frame, so a menu made active by other means turns itself off at once.
        if (!popped_up_by_menu_manager && !forcePopTest)
        {
            gameObject.SetActive(false);
        }

        

        if (state == stateType.popping_up)
        {
            float x = getScale().x;
            float y = getScale().y;

            // Values past 0.99 snap to exactly 1, so the equality check below can end the opening.
            if (x > 0.99f)
            {
                x = 1;
            }
            if (y > 0.99f)
            {
                y = 1;
            }

            setScale(x, y);
            if (x == 1 && y == 1)
            {
                state = stateType.state_up;
                didPopUp();
            } else
            {

            }
        }
        if (state == stateType.popping_down)
        {
            float x = getScale().x;
            float y = getScale().y;

            if (x < 0.01f)
            {
                x = 0;
            }
            if (y < 0.01f)
            {
                y = 0;
            }

            setScale(x, y);
            if (x == 0 && y == 0)
            {
                state = stateType.state_down;
                MooManager.menu_did_close(this);
                didPopDown();
            } else
            {

            }
        }
        // This check comes after the transition checks, so safeUpdate first runs in the same frame
        // the menu reaches state_up, right after didPopUp.
        if (state == stateType.state_up)
        {
            safeUpdate();
        }
    }

    virtual public void safeUpdate()
    {
        // Subclasses that are ever shown override this; the base only logs.
        Debug.Log("unhandled safeupdate " + name);
    }

    void FixedUpdate()
    {
        if (state == stateType.state_up)
        {
            safeFixedUpdate();
        }
    }
    public virtual void safeFixedUpdate()
    {
    }

    public void setScale(float inX, float inY)
    {
    }
    public Vector2 getScale()
    {
        return new Vector2(gameObject.transform.localScale.x, gameObject.transform.localScale.y);
    }

    public virtual void didPopUp()
    {
        clearTweenie();
    }
    public virtual void didPopDown(bool forced = false)
    {
        if (state != MooMenu.stateType.state_down)
        {
            Debug.Log("didPopdown " + name);
        }
        gameObject.SetActive(false);
        clearTweenie();
    }
    public virtual void popUp()
    {
        // This has no effect on a menu that is up or already opening.
        if (state == MooMenu.stateType.popping_down || state == MooMenu.stateType.state_down)
        {

            if (!clickGuard)
            {
                checkForClickGuard();
            }

            if (clickGuard)
            {
                if (doAnimation)
                {
                    clickGuard.transform.localScale = new Vector3(0, 1, 1);
                    Tweenie.makeTweenie().tween(0, 200, callback_clickguard, true, 4, "clickguard:" + name);
                } else
                {
                    clickGuard.transform.localScale = new Vector3(2, 1, 1);
                }
            }

            updateAdMob();



            // The state is set down and then to popping_up, so the closing path is dropped before
            // the new opening starts.
            state = stateType.state_down;
            clearTweenie();
            setScale(0, 0);
            state = stateType.popping_up;
            gameObject.SetActive(true);
            tweenMe(0, 1);
        }
    }

    public void updateAdMob()
    {
        
    }


    public virtual void popDown(bool forced = false)
    {
        // A closing transition starts only from an open or opening menu.
        if (state == MooMenu.stateType.popping_up || state == MooMenu.stateType.state_up)
        {
            clearTweenie();
            state = stateType.popping_down;
            tweenMe(1, 0);
        }
        // A forced close sets state_down and deactivates the object even when the menu was already
        // down.
        if (forced)
        {
            state = stateType.state_down;
            didPopDown(forced);
        }
    }

}
