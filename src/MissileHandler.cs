/*
 * Tracks live missiles and fire effects in static lists so a level can clear them all at once.
 * fireAt clones the shared fire prefab and registers it, cleanUp destroys whatever still exists
 * and empties both lists, and missileFinished keeps Game_Missile's pending count at zero or above.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissileHandler : MonoBehaviour
{
	public static List<Missile> missileList = new List<Missile>();
	public static List<Fire> fireList = new List<Fire>();

	public static void registerMissile( Missile inMissile )
	{
		missileList.Add( inMissile );
	}

	public static void cleanUp()
	{
		// Entries already destroyed compare equal to null in Unity, so they are skipped rather
		// than destroyed twice.
		foreach( Missile m in missileList )
		{
			if( m != null )
			{
				Object.Destroy( m.gameObject );
			}
		}
		foreach( Fire f in fireList )
		{
			if( f != null )
			{
				Object.Destroy( f.gameObject );
			}
		}
		missileList.Clear();
		fireList.Clear();
	}

	public static void missileFinished( Missile inMissile )
	{
		Game_Missile.numPendingMissiles--;
		if( Game_Missile.numPendingMissiles < 0 )
		{
			Debug.Log( "Too many missile finishes..." );
			Game_Missile.numPendingMissiles = 0;
		}
		if( inMissile != null )
		{
			Object.Destroy( inMissile.gameObject );
		}
	}

	public static void registerFire( Fire inFire )
	{
		fireList.Add( inFire );
	}

	public static void fireAt( Vector3 inPos, Transform inParent = null )
	{
		GameObject fireObj = Object.Instantiate( Persistent.self.sourceFire ) as GameObject;
		fireObj.transform.position = inPos;
		// Assigning the parent keeps the world position just set; a null parent leaves the fire at
		// the scene root.
		fireObj.transform.parent = inParent;
		fireObj.SetActive( true );
		registerFire( fireObj.GetComponent<Fire>() );
	}
}
