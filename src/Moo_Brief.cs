/*
 * Level briefing menu. show either loads the level straight away in testing mode or opens
 * "moo_brief". Opening hides the buttons and the HUD, starts a stamp that shrinks from four times
 * to normal size, and fills the brief for LevelManager.briefCache. The buttons appear two seconds
 * after the menu is fully up. "play" saves the tutorial flag and loads the level, and "back"
 * returns to the intro or the level select depending on the flag passed to show.
 */
using UnityEngine;

public class Moo_Brief : MooMenu
{
    
    static public bool backScreenGoesToMainMenu;
    static public bool showing;
    static public bool shownOneBrief;

    public UnityEngine.GameObject buttonHolder;
    public GameObject backButton;

    public float popupTime;
    
    static public void show(bool doesTheBackScreenGoToTheMainMenu = false)
    {
        backScreenGoesToMainMenu = doesTheBackScreenGoToTheMainMenu;
        if (Persistent.testing)
        {
            LevelManager.loadFromBrief();
        } else
        {
            MooManager.show("moo_brief");
            print("显示任务");
        }
    }

    bool gotStampInitial;

    public UnityEngine.Material previewMaterial;

    UnityEngine.Vector3 stampInitialPos = UnityEngine.Vector3.zero;
    UnityEngine.Vector3 stampInitialScale = UnityEngine.Vector3.zero;

    public UnityEngine.GameObject stamp;

    public override void popUp()
    {
        buttonHolder.gameObject.SetActive(false);

        showing = true;
        
        // The stamp's starting transform is stored once, so later openings multiply the original
        // scale and not one that was already changed.
        if (!gotStampInitial)
        {
            gotStampInitial = true;
            stampInitialPos = stamp.transform.localPosition;
            stampInitialScale = stamp.transform.localScale;
        }

        stamp.transform.localScale = stampInitialScale * 4f;

        Tweenie tweenie = Tweenie.makeTweenie();
        // The tween runs from 400 to 100, which stampCallback scales by 0.01 into a factor from 4
        // to 1; at 250 the stamp is 2.5 times its stored scale.
        tweenie.tween(400, 100, stampCallback, false, 4, string.Empty, true);
        tweenie.setInstant(true);
        MooHud.hideEverything(true);

        if (!shownOneBrief)
        {
            shownOneBrief = true;
        }


        // The reader is assigned before setValuesForLevel, so the static call fills this menu's
        // component.
        BriefReader.self = GetComponent<BriefReader>();



        BriefReader.setValuesForLevel(LevelManager.briefCache);

        base.popUp();
    }

    public override void safeUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Return))
        {
            buttonPressed("play");
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            buttonPressed("play");
        }


        // popupTime is set in didPopUp, which runs before the first safeUpdate, so the delay
        // counts from the moment the menu is up.
        if (!buttonHolder.activeSelf && Time.time > popupTime + 2f)
        {
            buttonHolder.SetActive(true);
            // The back button stays hidden when the brief is for the freeplay level.
            backButton.SetActive(LevelManager.briefCache != LevelManager.freeplayID);
        }
    }

    override public void didPopDown(bool forced = false)
    {
        base.didPopDown(forced);
        showing = false;
    }
    public override void popDown(bool forced = false)
    {
        base.popDown(forced);
        showing = false;
    }
    public override void didPopUp()
    {
        base.didPopUp();
        
        popupTime = Time.time;
    }
    void stampCallback(float outParam)
    {
        stamp.transform.localScale = (stampInitialScale * (outParam * 0.01f));

        if (outParam == 100)
        { }
    }

    public override void buttonPressed(string inString)
    {

        base.buttonPressed(inString);
        if (inString == "back")
        {
            if (backScreenGoesToMainMenu)
            {
                Moo_Intro.show();
            } else
            {
                Moo_LevelSelectSimple.forceSandbox(false);
            }
        }
        
        if (inString == "play")
        {
            UnityEngine.PlayerPrefs.SetInt("doneTutorial_2", 1);
            UnityEngine.PlayerPrefs.Save();

            LevelManager.loadFromBrief();
        }
    }
}
