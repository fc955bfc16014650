/*
 * Drives one level-select button. The button's slot number plus the current world picks a level
 * index, and a throttled refresh compares saved progress in PlayerPrefs against that index to show
 * the unlocked or locked look. A click goes through selectLevel, which opens the vehicle select
 * (in-game panel mode), the brief, a direct freeplay load or a locked message, and then forces a
 * refresh. Update also hides slots above 9 in world 1 by shifting them up, and puts them back when
 * the world changes.
 */
using UnityEngine;

public class MooLevelButton : MooButton
{
    public MooSubText text_title, text_locked;
    public GameObject sub_enabled, sub_disabled, sub_star;
    public int myID = -1;


    /// <summary>
    /// These hold the inputs seen at the last refresh; updateValues redraws only when one of them
    /// differs.
    /// </summary>
    int _lastWorld, _lastNumAvailableLevels, _lastNumStars;
    bool _isEnabled, _setOnce, _lastForceEnable;
    bool doIgnore, lastDoIgnore;

    Vector3 originalPos = Vector3.zero;


    public override void Start()
    {
        base.Start();

        // The position is captured once here, so the world-1 hide offset in Update can be undone
        // by restoring this exact position.
        originalPos = transform.localPosition;

    }

    public override void performClick()
    {
        selectLevel();
    }
    void selectLevel()
    {
        SoundHandler.playClip(SoundHandler.self.clip_button, true, 1f);
        if (hideIngamePanel)
        {
            if (_isEnabled)
            {
                LevelManager.levelCache = getID;
                Moo_VSelect.show();
            } else
            {
                Instructor.flash("未解锁!", string.Empty, false, false);
            }

            MooHud.hideIngamePanel();
        } else
        {
            if (_isEnabled)
            {

              
                // The freeplay level skips the brief and loads at once; every other unlocked level
                // goes to the brief first.
                if (getID != LevelManager.freeplayID)
                {
                    
                    //show the brief screen for these
                    LevelManager.ShowBrief(getID, false);
                } else
                {
                    //start free play directly
                    LevelManager.LoadLevel(getID); //load the level themselves
                }

            } else
            {
                SoundHandler.playClip(SoundHandler.self.clip_crash_2, true, 1f);
                MooManager.self.messageBoxOK("Locked!", "Play the previous level first!", returnToLevelSelect);
            }
        }


        


        updateValues(true);
    }
    private void returnToLevelSelect()
    {
        Moo_LevelSelectSimple.show(false, false);
    }
    int getID
    {
        get
        {
            // Each world holds 20 slots, so myID 3 in world 2 gives level 43, which the player
            // sees as 44.
            return myID + LevelManager.currentWorld * 20;
        }
    }


    float _nextUpdateTime = 0;
    public override void Update()
    {
        base.Update();

        // The refresh runs at most about four times a second; the field holds the time of the last
        // refresh.
        if (Time.time > _nextUpdateTime + 0.25f)
        {
            _nextUpdateTime = Time.time;
            updateValues();
        }


        if (!Moo_LevelSelectSimple.disableButtonUpdate)
        {
            // Only changes of this flag cause a move: the shift happens once when it turns on and
            // the reset once when it turns off, so the offset never stacks.
            doIgnore = LevelManager.currentWorld == 1 && myID > 9;
            if (doIgnore && !lastDoIgnore)
            {
                transform.localPosition += Vector3.up * 2000;
            }
            if (!doIgnore && lastDoIgnore)
            {
                transform.localPosition = originalPos;
            }
            lastDoIgnore = doIgnore;
        }
    }

    void updateValues(bool force = false)
    {
        bool doUpdate = force;
        if (_lastWorld != LevelManager.currentWorld)
        {
            doUpdate = true;
        }
        if (_lastNumAvailableLevels != PlayerPrefs.GetInt("levelMax", 0))
        {
            doUpdate = true;
        }
        if (_lastNumStars != PlayerPrefs.GetInt("completed_" + getID))
        {
            doUpdate = true;
        }
        if (_lastForceEnable != Persistent.debug_enable_levels)
        {
            doUpdate = true;
        }
        if (!_setOnce)
        {
            doUpdate = true;
        }

        if (doUpdate)
        {
            _setOnce = true;
            // A level is unlocked when the saved highest level reaches its index; with levelMax 5,
            // indices 0 to 5 are open and 6 is locked.
            _isEnabled = (PlayerPrefs.GetInt("levelMax", 0) >= getID) || Persistent.debug_enable_levels;
            sub_enabled.SetActive(_isEnabled);
            sub_disabled.SetActive(!_isEnabled);
            sub_star.SetActive(false);

            if (_isEnabled)
            {
                text_title.text = TT.white(string.Format("{0}", TT.blue((getID + 1).ToString())));
                text_locked.text = TT.white(string.Empty);
            } else
            {
                text_title.text = TT.white(string.Format("{0}", TT.red((getID + 1).ToString())));
                text_locked.text = TT.red("未解锁");
            }
        }

        // These values are stored after every call, forced or not, so the next comparison starts
        // from the current values.
        _lastNumAvailableLevels = PlayerPrefs.GetInt("levelMax", 0);
        _lastNumStars = PlayerPrefs.GetInt("completed_" + getID);
        _lastForceEnable = Persistent.debug_enable_levels;
        _lastWorld = LevelManager.currentWorld;


    }

}
