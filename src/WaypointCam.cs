using UnityEngine;

/// <summary>
/// The shared waypoint list FlyCam flies around: the children of the object this sits on, in
/// order, from its Awake on; empty until then.
/// </summary>
public class WaypointCam : MonoBehaviour
{
	public static Transform[] waypoints = new Transform[0];

	void Awake()
	{
		waypoints = new Transform[transform.childCount];
		for (int i = 0; i < waypoints.Length; i++)
		{
			waypoints[i] = transform.GetChild(i);
		}
	}
}
