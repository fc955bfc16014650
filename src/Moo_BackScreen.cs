/*
 * Exit confirmation menu: "yes" closes it and quits the application, and "no" closes it and hands
 * back through Persistent.hideBackScreen.
 */
using UnityEngine;

public class Moo_BackScreen : MooMenu
{
    public override void safeStart()
    {
        
    }

    bool advert1Done, advert2Done, advert3Done, allAdvertsDone;
    string advert1String = string.Empty;
    string advert2String = string.Empty;
    string advert3String = string.Empty;

    public override void safeUpdate()
    {
        
        if (!allAdvertsDone)
        {
           
            allAdvertsDone = true;
        } else
        {

        }
    }

    public override void popUp()
    {
        base.popUp();
        // The flag is cleared after opening, so the next safeUpdate sets it again once.
        allAdvertsDone = false;
    }

    public override void buttonPressed(string inString)
    {
        base.buttonPressed(inString);
        if (inString == "yes")
        {
            popDown();
            Application.Quit();
        }
        if (inString == "no")
        {
            popDown();
            Persistent.hideBackScreen();
        }
    }
    
}
