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
        Level(0, d => d.isTutorial = true);
        for (int i = 1; i <= 19; i++) Level(i, d => { });
        Level(LevelManager.freeplayID, d => { });
        Level(41, d => d.isDrive = true);
        Prefab("planeglobal", Plane);
        Prefab("trig_landing", go => Trigger(go, true));
        Prefab("trig_pickup", go => Trigger(go, false));
        Prefab("parachuter", go => go.AddComponent<Parachuter>());
    }

    /// <summary>
    /// A level: DeleteTestStuff with the level's mode, a large ground box on layer ground_terrain,
    /// the start point on it, the end point ahead along +z, a mid point beside the way, and a few boxes.
    /// </summary>
    static void Level(int id, Action<DeleteTestStuff> mode)
    {
        Prefab("lev_" + id, go =>
        {
            mode(go.AddComponent<DeleteTestStuff>());
            Box("ground", go.transform, new Vector3(0, groundHeight - 5, 0), new Vector3(4000, 10, 4000), "ground_terrain");
            Make("startpoint", go.transform).transform.localPosition = new Vector3(0, groundHeight, 0);
            float end = 120 + 10 * (id % 20);
            Make("endpoint", go.transform).transform.localPosition = new Vector3(0, groundHeight, end);
            Make("midpoint", go.transform).transform.localPosition = new Vector3(-40, groundHeight, end / 2);
            for (int i = 1; i <= 3; i++)
                Box("box" + i, go.transform, new Vector3(i % 2 == 0 ? 20 : -20, groundHeight + 2 * i, end * i / 4), new Vector3(10, 4 * i, 10), "based");
        });
    }

    static void Box(string name, Transform parent, Vector3 position, Vector3 size, string layer)
    {
        GameObject go = Make(name, parent);
        go.layer = LayerMask.NameToLayer(layer);
        go.transform.localPosition = position;
        go.AddComponent<BoxCollider>().size = size;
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
        GameObject hull = Make("Collider", go.transform);
        hull.tag = "Motorcycle";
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
        Wire(plane);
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
