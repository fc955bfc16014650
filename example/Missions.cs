// The host's part of Unity's editor: the mission of each level from 1 to 39, one mode a level in
// turn, with the objects that its code uses, laid out on the way from the start (+z) between the
// pickup zone (z 40) and the drop point (z 80).
using UnityEngine;

public static partial class Scene
{
    /// <summary>The mission modes in the order the levels take them: level 1 rescue ... level 8 seaplane, level 9 rescue again.</summary>
    public static readonly string[] missions = { "rescue", "transport", "magnet", "nudge", "hoops", "missile", "herc", "seaplane" };

    /// <summary>The first level of each mode shows its tutorial shots; level 23 is a herc level with a drop point.</summary>
    static void Mission(int id, DeleteTestStuff d)
    {
        // Each object below is parented under this transform, so it is created and destroyed along
        // with the level.
        Transform level = d.transform;
        // Only the first pass through the modes shows tutorials. With eight modes, levels 1 to 8
        // get true and level 9 onward gets false.
        d.doShowTutorial = id <= missions.Length;
        // The mode cycles every eight levels. For example, level 9 gives (9 - 1) % 8 = 0, which is
        // rescue, and level 23 gives 22 % 8 = 6, which is herc. The id must be at least 1, because
        // in C# the remainder of a negative number is negative and would fall outside the array.
        switch (missions[(id - 1) % missions.Length])
        {
            case "rescue":
                d.isRescue = true;
                d.instructionText = "营救所有人,然后到达降落区域!";
                // Three passengers stand 3 apart at x -3, 0 and 3, at z 42, just past the pickup
                // zone.
                for (int k = 0; k < 3; k++)
                {
                    GameObject passenger = Make("passenger" + k, level);
                    passenger.transform.localPosition = new Vector3(3 * k - 3, groundHeight, 42);
                    passenger.AddComponent<Animation>();
                    passenger.AddComponent<Game_Passenger>();
                }
                break;
            case "transport":
                d.isTransport = true;
                d.instructionText = "把物体带到降落区,然后安全着陆!";
                // The crate is raised by half of its unit size, so a unit box centred there rests
                // on the ground. It sits at z 44, inside the stretch from pickup to drop.
                GameObject crate = Box("crate", level, new Vector3(0, groundHeight + 0.5f, 44), Vector3.one, "Default");
                crate.AddComponent<Rigidbody>();
                Game_Grabbing grabbable = crate.AddComponent<Game_Grabbing>();
                grabbable.landingObject = Make("landing", level);
                // The landing object sits at z 84, four units beyond the drop point at z 80.
                grabbable.landingObject.transform.localPosition = new Vector3(0, groundHeight + 0.5f, 84);
                d.targetObjects.Add(crate);
                break;
            case "magnet":
                d.isMagnet = true;
                d.instructionText = "收集所有东西,进入降落区,然后安全着陆!";
                for (int k = 0; k < 3; k++)
                {
                    // The three pins line up on x 0 at z 40, 43 and 46, starting at the pickup
                    // zone.
                    GameObject pin = Box("pin" + k, level, new Vector3(0, groundHeight + 0.5f, 40 + 3 * k), Vector3.one, "Default");
                    pin.AddComponent<Rigidbody>();
                    pin.AddComponent<Game_Magnet>();
                }
                break;
            case "nudge":
                d.isNudge = true;
                d.instructionText = "推动所有任务对象,然后安全着陆!";
                for (int k = 0; k < 2; k++)
                {
                    // Each block is 3 high and is raised by half that, 1.5. The two blocks stand
                    // 10 apart, at z 44 and 54.
                    GameObject block = Box("nudge" + k, level, new Vector3(0, groundHeight + 1.5f, 44 + 10 * k), new Vector3(2, 3, 2), "Default");
                    block.AddComponent<Rigidbody>();
                    Game_Nudge nudge = block.AddComponent<Game_Nudge>();
                    // Tags 0 and 1 tell the two blocks apart.
                    nudge.myTag = k;
                    nudge.mySmokeObject = Make("smoke" + k, level);
                    // The smoke takes the block's world position, not its local one, so it has to
                    // come after Box has placed the block.
                    nudge.mySmokeObject.transform.position = block.transform.position;
                }
                break;
            case "hoops":
                d.isHoopy = true;
                d.instructionText = "穿过所有圆环,然后安全着陆!";
                for (int k = 0; k < 3; k++)
                {
                    GameObject hoop = Make("hoop" + k, level);
                    // Hoops are 20 apart, at z 30, 50 and 70, centred 5 above ground. The 10-high
                    // trigger box therefore reaches from the ground up to 10.
                    hoop.transform.localPosition = new Vector3(0, groundHeight + 5, 30 + 20 * k);
                    BoxCollider ring = hoop.AddComponent<BoxCollider>();
                    ring.isTrigger = true;
                    ring.size = new Vector3(10, 10, 2);
                    LoopScript loop = hoop.AddComponent<LoopScript>();
                    loop.id = k;
                    loop.alwaysOff = false;
                    loop.largeScale = false;
                    // An empty array is given here rather than leaving the field null.
                    loop.hoopQuads = new GameObject[0];
                }
                break;
            case "missile":
                d.isMissile = true;
                d.instructionText = "摧毁所有目标,然后安全降落!";
                for (int k = 0; k < 2; k++)
                {
                    // A target on its base, whose SnapTo names the truck that smokes when it dies.
                    GameObject stand = Make("base" + k, level);
                    // The two bases stand at x -20 and 20, at z 15.
                    stand.transform.localPosition = new Vector3(40 * k - 20, groundHeight, 15);
                    // The name is unique per level and target; for example, level 6, target 1
                    // gives truck6_1. SnapTo.bubbleNuts and the driver made below must carry the
                    // same string.
                    string truck = "truck" + id + "_" + k;
                    stand.AddComponent<SnapTo>().bubbleNuts = truck;
                    // The 3-high target is offset 1.5 up from its base, so it sits on it.
                    GameObject target = Box("target", stand.transform, new Vector3(0, 1.5f, 0), new Vector3(4, 3, 4), "Default");
                    target.AddComponent<MeshRenderer>();
                    target.AddComponent<Game_Missile>().myTag = k;
                    GameObject driver = Make(truck, level);
                    // Each truck shares its base's x and stands 5 nearer, at z 10.
                    driver.transform.localPosition = new Vector3(40 * k - 20, groundHeight, 10);
                    AIDriver ai = driver.AddComponent<AIDriver>();
                    ai.smoke = Make("smoke", driver.transform);
                    // The smoke starts off. AIDriver.setSmokeState(true) switches it on later.
                    ai.smoke.SetActive(false);
                }
                break;
            case "herc":
                d.isHerc = true;
                d.instructionText = "搭载乘客,飞往出口着陆区!";
                d.openDoorOnPickup = true;
                d.openDoorOnDropoff = true;
                // The herc levels are 7, 15, 23, 31 and 39. Of these, only level 23 uses the drop
                // point.
                d.hercUsesDropPoint = id == 23;
                for (int k = 0; k < 3; k++)
                {
                    GameObject passenger = Make("herc_passenger" + k, level);
                    // Herc passengers stand at x 10, 12 and 14, on the pickup line at z 40.
                    passenger.transform.localPosition = new Vector3(10 + 2 * k, groundHeight, 40);
                    passenger.AddComponent<Animation>();
                    passenger.AddComponent<Game_Herc>().myId = k;
                }
                break;
            case "seaplane":
                d.isSeaplane = true;
                // Seaplane levels set only the flag: no instruction text and no objects are
                // created here.
                break;
        }
    }
}
