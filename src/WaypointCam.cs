using UnityEngine;

/// <summary>
/// The shared waypoint list FlyCam flies around; empty until something fills it.
/// </summary>
public static class WaypointCam
{
	public static Transform[] waypoints = new Transform[0];
}
