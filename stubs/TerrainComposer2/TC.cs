// Stand-in for TerrainComposer2: the area that builds the level's terrains. CreateTerrains adds a
// blank Terrain object under its terrain area, as the real tool adds each terrain it builds.
using UnityEngine;

namespace TerrainComposer2
{
    public class TC_TerrainArea : MonoBehaviour
    {
        public void CreateTerrains()
        {
            GameObject terrain = new GameObject("Terrain");
            terrain.transform.SetParent(transform, false);
            terrain.AddComponent<Terrain>();
        }
    }
    public class TC_Area2D : MonoBehaviour
    {
        public static TC_Area2D current;
        public TC_TerrainArea[] terrainAreas = new TC_TerrainArea[0];
        void Awake() { current = this; }
    }
}
