using UnityEngine;

/// <summary>
/// Keeps the target in front of the plane that a missile falls back to when no target is central
/// on screen. Nothing is drawn.
/// </summary>
public static class TargetDisplay
{
	public static Game_Missile lastValidMissileTarget;

	/// <summary>
	/// Picks the live target within 90 degrees of forward that lies closest to it; with none in
	/// front, the previous choice stays unless it has been destroyed.
	/// </summary>
	public static void showTargets( GameObject plane, Vector3 forward, Vector3 down )
	{
		Game_Missile targ = TargetLocator.nearestToAxis( plane.transform.position, forward, 90f );
		if( targ != null )
		{
			lastValidMissileTarget = targ;
		}
		else if( lastValidMissileTarget != null && lastValidMissileTarget.bombed )
		{
			lastValidMissileTarget = null;
		}
	}

	public static void cleanup()
	{
		lastValidMissileTarget = null;
	}
}
