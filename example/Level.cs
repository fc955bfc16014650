// The host's part of Unity's editor: the level prefabs (lev_N), the plane (planeglobal) and the
// landing and pickup triggers, built in code with blank art.
using System;
using UnityEngine;

public static partial class Scene
{
    /// <summary>
    /// Height of the ground's top: above the plane's "Waterlogged" floor (2.448), and below where
    /// free play first puts the plane (the saved last good position, the origin at first, raised 5).
    /// </summary>
    const float groundHeight = 4;

    static void RegisterLevels()
    {
        Level(0, d => { d.isTutorial = true; d.doShowTutorial = true; });
        for (int i = 1; i <= 39; i++)
        {
            int id = i;
            Level(id, d => Mission(id, d));
        }
        Level(LevelManager.freeplayID, d => { });
        Level(41, d => d.isDrive = true);
        Prefab("planeglobal", Plane);
        Prefab("trig_landing", go => Trigger(go, true));
        Prefab("trig_pickup", go => Trigger(go, false));
        Prefab("parachuter", go => go.AddComponent<Parachuter>());
        Prefab("missile", Missile);
    }

    /// <summary>The shore: west of it (-x) the ground drops under a lake whose top (2) lies below the floor.</summary>
    const float shore = -80;

    /// <summary>
    /// A level: DeleteTestStuff with the level's mode, ground on layer ground_terrain with a lake
    /// to the west, the start point on it, the end point ahead along +z, the mid point (pickup
    /// zone) on the way at z 40, the drop point at z 80, the camera's shots of them, a few boxes
    /// beside the way, and a KaboomTrigger behind the start. Level 7 (shown 8, windy in the loading
    /// hint) has a wind from the west.
    /// </summary>
    static void Level(int id, Action<DeleteTestStuff> mode)
    {
        Prefab("lev_" + id, go =>
        {
            DeleteTestStuff d = go.AddComponent<DeleteTestStuff>();
            Box("ground", go.transform, new Vector3((2000 + shore) / 2, groundHeight - 5, 0), new Vector3(2000 - shore, 10, 4000), "ground_terrain");
            Box("lakebed", go.transform, new Vector3((shore - 2000) / 2, -5, 0), new Vector3(2000 + shore, 10, 4000), "ground_terrain");
            Box("water", go.transform, new Vector3((shore - 2000) / 2, 1, 0), new Vector3(2000 + shore, 2, 4000), "Water").tag = "Water";
            Make("startpoint", go.transform).transform.localPosition = new Vector3(0, groundHeight, 0);
            float end = 120 + 10 * (id % 20);
            GameObject endpoint = Make("endpoint", go.transform);
            endpoint.transform.localPosition = new Vector3(0, groundHeight, end);
            GameObject midpoint = Make("midpoint", go.transform);
            midpoint.transform.localPosition = new Vector3(0, groundHeight, 40);
            d.droppoint = Make("droppoint", go.transform);
            d.droppoint.transform.localPosition = new Vector3(0, groundHeight, 80);
            Shot(d, "intro", midpoint);
            Shot(d, "dropping", d.droppoint);
            Shot(d, "dropzone", d.droppoint);
            Shot(d, "exit", endpoint);
            for (int i = 1; i <= 3; i++)
                Box("box" + i, go.transform, new Vector3(i % 2 == 0 ? 20 : -20, groundHeight + 2 * i, end * i / 4), new Vector3(10, 4 * i, 10), "based");
            GameObject kaboom = Box("kaboom", go.transform, new Vector3(0, groundHeight + 15, -60), new Vector3(20, 30, 20), "Default");
            kaboom.GetComponent<BoxCollider>().isTrigger = true;
            kaboom.AddComponent<KaboomTrigger>().reasonString = "Kaboom!";
            if (id == 7)
            {
                GameObject wind = Make("windpoint", go.transform);
                wind.transform.forward = Vector3.right;
                wind.transform.localScale = new Vector3(0.2f, 1, 1);
            }
            mode(d);
        });
    }

    /// <summary>A camera shot of the level (intro, dropping, dropzone, exit): the object, seen from above and behind.</summary>
    static void Shot(DeleteTestStuff d, string shot, GameObject look)
    {
        GameObject position = Make("cam_" + shot + "_targpos", d.transform);
        position.transform.position = look.transform.position + new Vector3(0, 30, -40);
        typeof(DeleteTestStuff).GetField("cam_" + shot + "_looktarg").SetValue(d, look);
        typeof(DeleteTestStuff).GetField("cam_" + shot + "_targpos").SetValue(d, position);
    }

    static GameObject Box(string name, Transform parent, Vector3 position, Vector3 size, string layer)
    {
        GameObject go = Make(name, parent);
        go.layer = LayerMask.NameToLayer(layer);
        go.transform.localPosition = position;
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    /// <summary>
    /// A free-play mission starter: a trigger with the children that MissionStarter finds by name.
    /// They stand in the main scene, as the code keeps them (its list is never emptied, and every
    /// level but free play hides them), not in lev_40, whose objects go with the level.
    /// </summary>
    static void Starter(int levelId, Vector3 position)
    {
        GameObject go = Root("missionstarter_" + levelId);
        go.transform.position = position;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.center = new Vector3(0, 5, 0);
        box.size = new Vector3(20, 10, 20);
        go.AddComponent<MissionStarter>().myLevelID = levelId;
        foreach (string child in new[] { "info", "particle", "star1", "star2", "star3" }) Make(child, go.transform);
        Make("texte", go.transform).AddComponent<TextMesh>();
        Make("texte (1)", go.transform).AddComponent<TextMesh>();
    }

    /// <summary>
    /// The plane: Motorcycle_Controller and the root Rigidbody (its body), a body collider named
    /// Collider tagged Motorcycle, four wheel colliders whose bottoms are level with the root's
    /// origin (so the origin rests on the ground, as the controller's ground snap expects), engine
    /// sounds, and a blank child for every other object the controller holds.
    /// </summary>
    static void Plane(GameObject go)
    {
        Motorcycle_Controller plane = go.AddComponent<Motorcycle_Controller>();
        plane.body = go.AddComponent<Rigidbody>();
        // The mass at which doHelicopter's hover force (hoverVal * fixedDeltaTime) holds altitude.
        plane.body.mass = plane.hoverVal * Time.fixedDeltaTime / -Physics.gravity.y;
        // Low throttle gives a fraction of the hover force (0.7 to 0.99) times this: 1 lets it sink.
        plane.descentSpeed = 1;
        GameObject hull = Make("Collider", go.transform);
        hull.tag = "Motorcycle";
        // The player's vehicle layer, which a KaboomTrigger catches.
        hull.layer = LayerMask.NameToLayer("Jeep");
        BoxCollider box = hull.AddComponent<BoxCollider>();
        box.center = new Vector3(0, 1.4f, 0);
        box.size = new Vector3(3, 1.6f, 7);
        plane.wheel_front_left = Wheel("wheel_front_left", go.transform, -1, 2.5f);
        plane.wheel_front_right = Wheel("wheel_front_right", go.transform, 1, 2.5f);
        plane.wheel_rear_left = Wheel("wheel_rear_left", go.transform, -1.5f, -1.5f);
        plane.wheel_rear_right = Wheel("wheel_rear_right", go.transform, 1.5f, -1.5f);
        plane.propSource = Make("propSource", go.transform).AddComponent<AudioSource>();
        plane.propSource2 = Make("propSource2", go.transform).AddComponent<AudioSource>();
        plane.tracerMat = new Material();
        plane.camTargPos = Make("camTargPos", go.transform);
        plane.camTargPos.transform.localPosition = new Vector3(0, 6, -18);
        plane.camTargPosFixed = Make("camTargPosFixed", go.transform);
        plane.camTargPosFixed.tag = "Motorcycle";
        plane.camTargPosFixed.transform.localPosition = new Vector3(0, 6, -18);
        plane.camTargPosUP = Make("camTargPosUP", go.transform);
        plane.camTargPosUP.transform.localPosition = new Vector3(0, 10, -16);
        // The chain: two tops on ropes from inside the plane, two bottoms (the hooks) on ropes from
        // them, the wrecking ball on a rope from a hook and the magnet, which the code moves.
        plane.chainTopA = Link("chainTopA", plane.body, new Vector3(-0.5f, 0.5f, 0), 1.5f);
        plane.chainTopB = Link("chainTopB", plane.body, new Vector3(0.5f, 0.5f, 0), 1.5f);
        plane.chainBottomA = Link("chainBottomA", plane.chainTopA.GetComponent<Rigidbody>(), Vector3.zero, 2);
        plane.chainBottomB = Link("chainBottomB", plane.chainTopB.GetComponent<Rigidbody>(), Vector3.zero, 2);
        foreach (GameObject hook in new[] { plane.chainBottomA, plane.chainBottomB })
        {
            CapsuleCollider capsule = hook.AddComponent<CapsuleCollider>();
            capsule.radius = 0.2f;
            capsule.height = 1;
        }
        plane.wreckingBall = Link("wreckingBall", plane.chainBottomA.GetComponent<Rigidbody>(), Vector3.zero, 1);
        plane.wreckingBall.GetComponent<Rigidbody>().useGravity = false;
        plane.wreckingBall.AddComponent<SphereCollider>().radius = 0.8f;
        plane.magnetObject = Make("magnetObject", go.transform);
        plane.magnetObject.AddComponent<Rigidbody>().isKinematic = true;
        // The ends of the herc passengers' walk: inside the plane, and the foot of its ramp behind.
        plane.finalTargetObject = Make("finalTargetObject", go.transform);
        plane.finalTargetObject.transform.localPosition = new Vector3(0, 1, 0);
        plane.firstTartetObject = Make("firstTartetObject", go.transform);
        plane.firstTartetObject.transform.localPosition = new Vector3(0, 0, -8);
        Wire(plane);
    }

    /// <summary>A link of the chain: a light body of the plane, on a rope of this length from its anchor, where it starts.</summary>
    static GameObject Link(string name, Rigidbody anchor, Vector3 connectedAnchor, float length)
    {
        GameObject go = Make(name, anchor.transform.root);
        go.transform.position = anchor.transform.TransformPoint(connectedAnchor);
        go.AddComponent<Rigidbody>().mass = 0.05f;
        SpringJoint rope = go.AddComponent<SpringJoint>();
        rope.connectedBody = anchor;
        rope.connectedAnchor = connectedAnchor;
        rope.maxDistance = length;
        return go;
    }

    /// <summary>The missile: a light body with a trigger, which the code steers.</summary>
    static void Missile(GameObject go)
    {
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<SphereCollider>().isTrigger = true;
        go.AddComponent<Missile>().flightSpeed = 30;
    }

    static WheelCollider Wheel(string name, Transform plane, float x, float z)
    {
        GameObject go = Make(name, plane);
        WheelCollider wheel = go.AddComponent<WheelCollider>();
        wheel.radius = 0.4f;
        go.transform.localPosition = new Vector3(x, wheel.radius, z);
        return wheel;
    }

    /// <summary>A landing (exit) or pickup zone: BoardingTriggers on a trigger box.</summary>
    static void Trigger(GameObject go, bool isExit)
    {
        go.AddComponent<BoardingTriggers>().isExit = isExit;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.center = new Vector3(0, 5, 0);
        box.size = new Vector3(30, 10, 30);
    }
}
