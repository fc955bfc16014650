/*
 * Controls all menus under this object. Start registers the MooMenu on each direct child and
 * publishes this instance through the static self, which every static helper checks before use.
 * Menus are looked up by name without regard to case. Showing one hides the current menu, makes
 * the new one current and records where it was opened from, so showLastMenu can step back. Hiding
 * is always forced, so a hidden menu is deactivated at once, and the message box helpers fill the
 * shared "moo_messagebox" menu before showing it.
 */
using UnityEngine;
using System.Collections.Generic;

public class MooManager : MonoBehaviour
{

    public static float defaultScaleX = 40;
    public static float defaultScaleY = 32;
    /// <summary>
    /// This array is filled once in Start from direct children only, so menus nested deeper are
    /// never found by getMenu.
    /// </summary>
    MooMenu[] menuList;

    public MooMenu _currentMenu;
    public MooMenu currentMenu
    {
        get
        {
            return _currentMenu;
        }
        set
        {
            _currentMenu = value;
            if (_currentMenu != null)
            {
            }
        }
    }

    /// <summary>
    /// This is true when any registered menu is in a state other than state_down, including one
    /// still popping up or down.
    /// </summary>
    public static bool activeMenus
    {
        get
        {
            if (self == null)
            {
                return false;
            }
            foreach (MooMenu f in self.menuList)
            {
                if (f.state != MooMenu.stateType.state_down)
                {
                    return true;
                }
            }
            return false;
        }
    }
    public static List<MooMenu> activeMenuList
    {
        get
        {
            if (self == null)
            {
                return null;
            }
            List<MooMenu> list = new List<MooMenu>();
            foreach (MooMenu f in self.menuList)
            {
                if (f.state != MooMenu.stateType.state_down)
                {
                    list.Add(f);
                }
            }

            // When nothing is open this returns null rather than an empty list, so callers must
            // check for null.
            if (list.Count > 0)
            {
                return list;
            }

            return null;
        }
    }


    public static MooManager self;

    // Use this for initialization
    void Start()
    {
        self = this;

        List<MooMenu> tempList = new List<MooMenu>();
        foreach (Transform t in transform)
        {
            MooMenu s = t.GetComponent<MooMenu>();
            if (s != null)
            {
                tempList.Add(s);
            }
        }
        menuList = tempList.ToArray();
    }

    // Update is called once per frame
    void Update()
    {
    
    }

    public void messageBoxOK(string inTitle, string inBody, Moo_MessageBox.okFunction inOKFunction)
    {
        // The same message box menu serves both kinds of box; it is prepared before showMenu so
        // its content is in place when it pops up.
        Moo_MessageBox box = getMenu("moo_messagebox") as Moo_MessageBox;
        box.prepareOKBox(inTitle, inBody, inOKFunction);
        showMenu("moo_messagebox");
    }
    public void messageBoxYesNo(string inTitle, string inBody, Moo_MessageBox.noFunction inNoFunction, Moo_MessageBox.yesFunction inYesFunction)
    {
        Moo_MessageBox box = getMenu("moo_messagebox") as Moo_MessageBox;
        box.prepareYesNoBox(inTitle, inBody, inNoFunction, inYesFunction);
        showMenu("moo_messagebox");
    }

    public static void show(string menuName)
    {
        if (self != null)
        {
            self.showMenu(menuName);
        }
    }


    public string getCurrentMenuName()
    {


        if (currentMenu != null)
        {
            // The name is lower-cased to match the case-insensitive naming used by getMenu.
            return currentMenu.name.ToLower();
        }
        return string.Empty;
    }



    public MooMenu getMenu(string menuName)
    {
        MooMenu foundMenu = null;
        foreach (MooMenu m in menuList)
        {
            if (m != null)
            {

                // When names are duplicated, the last match in child order wins, after a log line.
                if (m.name.ToLower() == menuName.ToLower())
                {
                    if (foundMenu != null)
                    {
                        Debug.Log("getMenu multiple matches: " + m.name);
                    }

                    foundMenu = m;
                }
            } else
            {
                Debug.Log("there's a null menu in your menu list thingie");
            }
        }

        if (foundMenu != null)
        {

        } else
        {
            Debug.Log("No such menu: " + menuName);
        }
        return foundMenu;
    }

    //go to the previous menu from the current one
    public void showLastMenu()
    {
        // An empty lastOpenedBy falls back to the intro screen, and so does having no current
        // menu.
        if (currentMenu != null && currentMenu.lastOpenedBy != string.Empty)
        {
            showMenu(currentMenu.lastOpenedBy, true);
        } else
        { 
            show("moo_intro"); //just go to the intro screen
        }
    }
    public void showMenu(string menuName, bool isReturningFromBackButton = false, string overridePrevious = "")
    {
        string previousMenu = string.Empty;
        if (currentMenu != null)
        {
            previousMenu = currentMenu.name;
        }
        // This lets a caller set the back target explicitly instead of using the menu that is open
        // now.
        if (overridePrevious != string.Empty)
        {
            previousMenu = overridePrevious;
        }

        MooMenu inMenu = getMenu(menuName);
        if (inMenu != null)
        {
            showMenu(inMenu, isReturningFromBackButton, previousMenu);
        } else
        {
            Debug.Log("No such menu: " + menuName);
        }

    }
    private void showMenu(MooMenu inMenu, bool isReturningFromBackButton = false, string inPreviousMenu = "")
    {
        if (inMenu != null)
        {
            // Showing the menu that is already current does not hide it first.
            if (currentMenu != inMenu)
            {
                hideMenu(currentMenu);
            }
            currentMenu = inMenu;

            // Back navigation leaves the stored back target untouched; otherwise going from A to B
            // and then back to A would make A point back to B.
            if (!isReturningFromBackButton && inPreviousMenu != null)
            {
                inMenu.lastOpenedBy = inPreviousMenu;
            }
            // This marks the menu as opened by the manager; without it, MooMenu.Update switches
            // the menu off on its next frame.
            inMenu.set_popped_by_manager();
            inMenu.popUp();
        } else
        {
            Debug.Log("showMenu() - null menu");
        }
    }

    public static void hideEverythign()
    {
        clearEverything();
    }
    public static void hideAllMenus()
    {
        clearEverything();
    }

    public static void clearEverything()
    {
        if (self != null)
        {
            foreach (MooMenu m in self.menuList)
            {
                self.hideMenu(m);
            }
            // currentMenu is reset after the loop because hideMenu only clears it for the one menu
            // that matched.
            self.currentMenu = null;
        }
    }
    /// <summary>
    /// this is different to show()
    /// </summary>
    /// <param name="inMenu"></param>
    public void hideMenu(MooMenu inMenu)
    {
        if (inMenu != null)
        {
            if (inMenu == currentMenu)
            {
                currentMenu = null;
            }
            // The close is forced, so the menu drops to state_down and is deactivated in this call
            // rather than after a closing transition.
            inMenu.popDown(true);
        }
    }

    public static void menu_did_close(MooMenu inMenu)
    {
    }
}
