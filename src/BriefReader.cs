using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Brief texts, on the brief screen. stringSources holds three entries per level id, each with a
/// four-character prefix: "Mnn:" the kind, "Tnn:" the title, "Bnn:" the body. setValuesForLevel
/// puts a level's title and body into the screen's "title" and "body" labels, the body taken from
/// the mission mode of the level prefab when it can be loaded.
/// </summary>
public class BriefReader : MonoBehaviour
{
    public static BriefReader self;

    public const int NUM_LEVELS = 42;

    public static List<string> stringSources = makeStrings();

    static List<string> makeStrings()
    {
        List<string> list = new List<string>();
        for (int id = 0; id < NUM_LEVELS; id++)
        {
            string kind = "任务";
            string title = "关卡 " + (id + 1);
            string body = "完成任务,然后安全着陆!";
            if (id == 0)
            {
                kind = "教程";
                title = "教程";
                body = "学习飞行!";
            } else if (id == LevelManager.freeplayID)
            {
                kind = "自由飞行";
                title = "自由飞行";
                body = "自由飞行,寻找任务!";
            } else if (id == 41)
            {
                kind = "驾驶";
                title = "驾驶";
                body = "驾驶!";
            }
            string num = id.ToString("00");
            list.Add("M" + num + ":" + kind);
            list.Add("T" + num + ":" + title);
            list.Add("B" + num + ":" + body);
        }
        return list;
    }

    public static void setValuesForLevel(int id)
    {
        if (self == null || id < 0 || id >= NUM_LEVELS)
        {
            return;
        }
        string title = stringSources[id * 3 + 1].Substring(4);
        string body = stringSources[id * 3 + 2].Substring(4);

        GameObject levelPrefab = Resources.Load("lev_" + id, typeof(GameObject)) as GameObject;
        if (levelPrefab != null)
        {
            DeleteTestStuff level = levelPrefab.GetComponent<DeleteTestStuff>();
            if (level != null)
            {
                body = modeText(level, body);
            }
        }

        foreach (UILabel label in self.GetComponentsInChildren<UILabel>(true))
        {
            if (label.name == "title")
            {
                label.text = title;
            }
            if (label.name == "body")
            {
                label.text = body;
            }
        }
    }

    static string modeText(DeleteTestStuff level, string fallback)
    {
        if (level.isTutorial) return "学习飞行!";
        if (level.isHerc) return "搭载乘客,飞往出口着陆区!";
        if (level.isRescue) return "营救所有人,然后到达降落区域!";
        if (level.isTransport) return "把物体带到降落区,然后安全着陆!";
        if (level.isMagnet) return "收集所有东西,进入降落区,然后安全着陆!";
        if (level.isNudge) return "推动所有任务对象,然后安全着陆!";
        if (level.isMissile) return "摧毁所有目标,然后安全降落!";
        if (level.isHoopy) return "穿过所有圆环,然后安全着陆!";
        if (level.isDrive) return "驾驶!";
        return fallback;
    }
}
