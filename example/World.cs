// The host's part of Unity's editor: the world that every level is flown over (packages, props,
// a fence and a tree, culled by distance) and the minimap, built in code with blank art; and the
// lines of the screen print that show them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scene
{
    static GameObject world;

    /// <summary>
    /// The world, in the main scene as the code keeps it (a package's model and the counts outlive
    /// a level, ManageObject gathers its objects once in Awake, and the pickups are hidden in every
    /// level but free play). Its course lies ahead of the start along +z, beyond the tutorial's
    /// exit: two packages, a fence, a tree and a coin, with a crate by the start and far props.
    /// </summary>
    static void BuildWorld()
    {
        world = Root("World");
        world.AddComponent<CollectableManager>();
        world.AddComponent<CObjectManager>();
        world.AddComponent<ManageObject>();
        for (int g = 0; g < CollectableManager.numTypes; g++)
            foreach (string state in new[] { "_new", "_collected" })
                Prefab("package_" + g + state, go => go.AddComponent<MeshRenderer>());
        Package("package1", 0, new Vector3(0, groundHeight, 160));
        Package("package2", 1, new Vector3(0, groundHeight, 200));
        Package("package3", 0, new Vector3(60, groundHeight, 400));
        Prop<CObject>("crate", new Vector3(20, groundHeight, 20));
        Prop<CObject>("barn", new Vector3(-20, groundHeight, 330));
        Prop<CNetworkCoin>("coin", new Vector3(10, groundHeight + 4, 170)).m_spins = true;
        Prop<DistanceObject>("tower", new Vector3(50, groundHeight, 750));
        Prop<DistanceObjectMini>("sign", new Vector3(-10, groundHeight, 300));
        // The fence carries its own body, which its Start parks as kinematic.
        Fence("fence", 180, new Vector3(8, 8, 0.5f)).gameObject.AddComponent<Rigidbody>();
        Fence("tree", 230, new Vector3(2, 24, 2)).isTree = true;

        GameObject minimap = Root("MinimapManager");
        MinimapManager m = minimap.AddComponent<MinimapManager>();
        m.MinimapContainer = Make("MinimapContainer", minimap.transform);
        m.IconTemplate = Engine.BuildAsset("marker", go => go.AddComponent<UISprite>());
        m.MarkerSpriteNames = new List<string>(Enum.GetNames(typeof(MinimapManager.MarkerSprites)));
    }

    /// <summary>A package: a trigger box around the height the plane flies at.</summary>
    static Collectable Package(string name, int group, Vector3 position)
    {
        Collectable c = Prop<Collectable>(name, position);
        c.myName = name;
        c.myGroup = group;
        BoxCollider box = c.gameObject.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(8, 12, 8);
        return c;
    }

    /// <summary>A fence or tree on the course at x 0, its box standing just clear of the ground.</summary>
    static FenceCollider Fence(string name, float z, Vector3 size)
    {
        FenceCollider f = Prop<FenceCollider>(name, new Vector3(0, groundHeight, z));
        BoxCollider box = f.gameObject.AddComponent<BoxCollider>();
        box.center = new Vector3(0, size.y / 2 + 0.05f, 0);
        box.size = size;
        return f;
    }

    static T Prop<T>(string name, Vector3 position) where T : Component
    {
        GameObject go = Make(name, world.transform);
        go.transform.position = position;
        return go.AddComponent<T>();
    }

    /// <summary>The radar, props, packages, pool and minimap, as the screen print shows them in play.</summary>
    public static string WorldScreen()
    {
        var props = world.GetComponentsInChildren<Component>(true).Where(c => c is CObject || c is DistanceObject || c is DistanceObjectMini)
            .Select(c => (shown: c is CObject o ? o.currentlyEnabled : c.gameObject.activeSelf, name: c.name + (c is FenceCollider f && f.isFalling ? " (down)" : "")));
        IEnumerable<int> groups = Enumerable.Range(0, CollectableManager.numTypes).Where(g => CollectableManager.getMaxCache(g) > 0);
        Transform minimap = MinimapCamera.Instance.transform;
        return "radar: blips " + List(MeshRadar.targetList.Where(t => t != null).Select(t => t.name))
            + "; needle " + (MeshRadar.self.needleBit.transform.localScale.x > 0 ? Host.Needle(MeshRadar.self.needleBit).ToString("0") + "°" : "off")
            + "\nprops shown: " + List(props.Where(p => p.shown).Select(p => p.name)) + "; hidden: " + List(props.Where(p => !p.shown).Select(p => p.name))
            + "\npackages: " + List(groups.Select(g => CollectableManager.nameForCollectableType(g) + " " + CollectableManager.getCollCache(g) + " of " + CollectableManager.getMaxCache(g)), ", ")
            + "\npool: kept " + List(PoolManager.pooledNames.Where((n, i) => PoolManager.pooledObjects[i].Count > 0)) + "; puffs out " + UnityEngine.Object.FindObjectsOfType<Puff>().Length
            + "\nminimap: over " + minimap.position + string.Format(", size {0:0.0}; markers shown: ", MinimapCamera.Instance.SelfCamera.orthographicSize)
            + List(MinimapManager.Instance.MinimapContainer.GetComponentsInChildren<UISprite>().Select(u => string.Format("({0:0}, {1:0})", u.transform.localPosition.x, u.transform.localPosition.y)));
    }
    static string List(IEnumerable<string> items, string separator = " ")
    {
        return items.Any() ? string.Join(separator, items) : "none";
    }
}
