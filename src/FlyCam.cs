/*
 * Flies the object endlessly around the shared WaypointCam waypoint list. It steers towards the
 * current waypoint while always moving forward at a constant speed.
 */
using UnityEngine;

public class FlyCam : MonoBehaviour {

	public float rotateSpeed = 1f;
	public float moveSpeed = 10f;
	
	public float magnitudeMax = 10f;
	
	int currentWaypoint = 0;
	
	void Update() {
		if (WaypointCam.waypoints.Length > 0) {
			Vector3 wNeedsToBeHere = new Vector3(WaypointCam.waypoints[currentWaypoint].position.x,
													WaypointCam.waypoints[currentWaypoint].position.y,
													WaypointCam.waypoints[currentWaypoint].position.z);
			Vector3 relativePos = transform.InverseTransformPoint(wNeedsToBeHere);
			
			Vector3 targ = new Vector3(WaypointCam.waypoints[currentWaypoint].position.x,
										WaypointCam.waypoints[currentWaypoint].position.y,
										WaypointCam.waypoints[currentWaypoint].position.z);
			Quaternion targetRotation = Quaternion.LookRotation(targ - transform.position);
			// A Slerp step of deltaTime times rotateSpeed turns the object gradually, so its path
			// curves instead of snapping at each waypoint.
			transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * rotateSpeed);
		
			Vector3 forward = transform.TransformDirection(Vector3.forward);
			transform.position += forward * moveSpeed * Time.deltaTime;
			
			// A waypoint counts as reached once it lies within magnitudeMax, measured before this
			// frame's move. The index wraps to 0 after the last waypoint.
			if (relativePos.magnitude < magnitudeMax)  {
				currentWaypoint += 1;
				if (currentWaypoint >= WaypointCam.waypoints.Length) {
					currentWaypoint = 0;
				}
			}
		
		
		}
	}
}
