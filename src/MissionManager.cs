/*
 * Exposes one static MissionHandler reference to any code through the class.
 */
using UnityEngine;

public class MissionManager : MonoBehaviour
{
	public static MissionHandler currentMission;
}
