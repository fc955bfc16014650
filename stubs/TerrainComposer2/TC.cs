// Stand-in for TerrainComposer2: the area that builds the level's terrains. Building terrain is
// the editor tool's work; here CreateTerrains only counts that it was asked.
using UnityEngine;

namespace TerrainComposer2
{
    public class TC_TerrainArea : MonoBehaviour
    {
        public int createdCount;
        public void CreateTerrains() { createdCount++; }
    }
    public class TC_Area2D : MonoBehaviour
    {
        public static TC_Area2D current;
        public TC_TerrainArea[] terrainAreas = new TC_TerrainArea[0];
        void Awake() { current = this; }
    }
}
