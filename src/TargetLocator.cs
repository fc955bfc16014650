using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Registry of missile targets. Targets register in Start; an exploding missile damages every
/// live target near it, and once all are destroyed the mission's end is started.
/// </summary>
public static class TargetLocator
{
	// A blast hurts every live target within 30 units by 10, which is a target's full
	// startHealth, so one blast in range destroys it.
	const float blastRadius = 30f;
	const float blastDamage = 10f;

	public static List<Game_Missile> targets = new List<Game_Missile>();
	static int exploded = 0;

	public static void registerTarget( Game_Missile inTarget )
	{
		if( !targets.Contains( inTarget ) )
		{
			targets.Add( inTarget );
		}
	}

	public static int numTargs()
	{
		return targets.Count;
	}

	public static int numTargsExploded()
	{
		return exploded;
	}

	/// <summary>
	/// The live target with the smallest angle to the main camera's view, or null.
	/// </summary>
	public static Game_Missile most_central_target
	{
		get
		{
			Camera cam = Camera.main;
			if( cam == null )
			{
				return null;
			}
			return nearestToAxis( cam.transform.position, cam.transform.forward, 180f );
		}
	}

	/// <summary>
	/// The live target with the smallest angle between inAxis and the line from inOrigin to it,
	/// if that angle is at most inMaxAngle; otherwise null.
	/// </summary>
	public static Game_Missile nearestToAxis( Vector3 inOrigin, Vector3 inAxis, float inMaxAngle )
	{
		Game_Missile best = null;
		float bestAngle = inMaxAngle;
		foreach( Game_Missile t in targets )
		{
			if( t == null || t.bombed )
			{
				continue;
			}
			float angle = Vector3.Angle( inAxis, t.transform.position - inOrigin );
			if( angle <= bestAngle )
			{
				best = t;
				bestAngle = angle;
			}
		}
		return best;
	}

	public static void explosionAt( GameObject missile )
	{
		Vector3 pos = missile.transform.position;
		int before = exploded;
		foreach( Game_Missile t in targets )
		{
			if( t == null || t.bombed )
			{
				continue;
			}
			if( ( t.transform.position - pos ).magnitude <= blastRadius )
			{
				t.health = t.health - blastDamage;
				if( t.bombed )
				{
					exploded++;
				}
			}
		}
		// Only a blast that destroys the last target starts the end, so later blasts don't repeat it.
		if( exploded > before && exploded == targets.Count )
		{
			Game_Missile.preShowEnd();
		}
	}

	public static void cleanup()
	{
		foreach( Game_Missile t in targets )
		{
			if( t != null )
			{
				t.cleanup_self();
			}
		}
		targets.Clear();
		exploded = 0;
	}
}
