/*
 * Title menu. show clears any loaded level, turns on the two planes held by Persistent and opens
 * "moo_intro". Button names from the screen lead to the shop, options, tutorial, jeep and level
 * select, and Enter or Space act as "play".
 */
using UnityEngine;

public class Moo_Intro : MooMenu
{
    public GameObject followObj, lookObj;
    bool didPreload;

    public override void safeStart()
    {
        if (Persistent.testing)
        {
            // In testing mode these saved values reset every time the menu starts.
            PlayerPrefs.SetInt("shownRateScreen", 0);
            PlayerPrefs.SetInt("medal", 0);
            PlayerPrefs.SetFloat("best", 0);
            PlayerPrefs.Save();
        }
    }

    public override void safeUpdate()
    {
        if (Persistent.testing)
        {
        }

        if (Input.GetKeyDown(KeyCode.Return))
        {
            buttonPressed("play");
        }
        
        if (Input.GetKeyDown(KeyCode.Space))
        {
            buttonPressed("play");
        }

        // The escape key is checked every frame while the menu is up, so the exit screen can open
        // from here.
        Persistent.checkEscapeKeyForExitScreen();

    }

    public override void didPopUp()
    {
        base.didPopUp();
        delayedAdLoad();
    }

    public void delayedAdLoad()
    {
    }

    void gogoTutorial()
    {
        // The tutorial opens the sandbox with the second flag set, while "play" passes only false.
        Moo_LevelSelectSimple.forceSandbox(true, true); 
    }
 
    static public void show()
    {
        LevelManager.ClearLevel(false);
        Persistent.self.fakePlane.gameObject.SetActive(true);
        Persistent.self.fakePlane2.gameObject.SetActive(true);

      MooManager.show("moo_intro");

      }
   
    public override void buttonPressed(string inString)
    {
        base.buttonPressed(inString);
        
        if (inString == "jeep")
        {
            Moo_LevelSelectSimple.attemptJeep(false);
        }
        

        if (inString == "tutorial")
        {
            gogoTutorial();
        }
        
        if (inString == "options")
        {
            Moo_TiltSelect.show();
        }


        if (inString == "play")
        {
            Moo_LevelSelectSimple.forceSandbox(false);
        }

        if (inString == "shop")
        {
            MooManager.show("moo_shop");
        }
        
    }
}
