/*
 * Editor toggle: ticking createTerrain runs terrain creation once for the current TerrainComposer2
 * area's first terrain area, then clears itself.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CreateTerrain : MonoBehaviour 
{
	public bool createTerrain=false;

	void Update () 
	{
		if(createTerrain)
		{
			createTerrain=false;
			CreateTerrains();
		}
	}

	private void CreateTerrains()
	{
		TerrainComposer2.TC_Area2D area=TerrainComposer2.TC_Area2D.current;
		
		if(area==null)
			return;
		
		var subArea=area.terrainAreas[0];
		subArea.CreateTerrains();
	}
}
