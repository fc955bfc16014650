// Stand-in for NGUI: widgets that hold their values, the popup list with its onChange, the
// localization's languages, EventDelegate and NGUITools.AddChild. Input events reach widgets as
// UICamera would send them (the host sends OnPress, OnClick and OnDrag to the touched object).
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public float alpha { get { return color.a; } set { color.a = value; } }
}
public class UILabel : UIWidget { public string text = ""; }
public class UISprite : UIWidget { public string spriteName = ""; }
public class UITexture : UIWidget { public Rect uvRect = new Rect(0, 0, 1, 1); }
public class UISlider : MonoBehaviour
{
    public float value;
    public UIWidget foregroundWidget;
}

public class EventDelegate
{
    public delegate void Callback();
    Callback callback;
    public EventDelegate(Callback call) { callback = call; }
    public void Execute() { callback(); }
    public static void Add(List<EventDelegate> list, Callback call) { list.Add(new EventDelegate(call)); }
    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate d in list.ToArray()) d.Execute();
    }
}

/// <summary>Runs its onClick delegates when clicked, as the scene wires a button to any method.</summary>
public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    void OnClick() { EventDelegate.Execute(onClick); }
}

public class UIPopupList : UIWidget
{
    public static UIPopupList current;
    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    string mValue;
    public string value
    {
        get { return mValue; }
        set
        {
            if (mValue == value) return;
            mValue = value;
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }
}

public static class Localization
{
    public static string[] knownLanguages = { "English", "Chinese" };
    public static string language = "Chinese";
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        go.transform.SetParent(parent.transform, false);
        go.layer = parent.layer;
        return go;
    }
}
