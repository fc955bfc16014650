/*
 * Lets an editor user tick a box to move each direct child of this object vertically onto the
 * first collider a downward ray from it hits.
 */
using UnityEngine;


[ExecuteInEditMode]
public class TC_LevelWithTerrain : MonoBehaviour
{
    public bool levelChildren = false;

    void Update()
    {
        if (levelChildren)
        {
            // Clearing the flag before levelling makes each tick run the pass only once.
            levelChildren = false;
            LevelChildren();
        }
    }

    void LevelChildren()
    {
        Ray ray = new Ray();
        ray.direction = new Vector3(0, -1, 0);
        int terrainLayer = LayerMask.NameToLayer("Terrain");
        terrainLayer = ~terrainLayer;
        for(int i = 0, max = transform.childCount; i < max; i++)
        {
            Transform child = transform.GetChild(i);
            ray.origin = child.position;
            RaycastHit hit;
            // A child with nothing beneath it keeps its position.
            if(Physics.Raycast(ray, out hit))
            {
                child.position = new Vector3(child.position.x, hit.point.y, child.position.z);
            }
        }
    }
}
